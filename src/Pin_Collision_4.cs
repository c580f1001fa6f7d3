/*
 * Same flow as the other pin targets, but only objects whose names contain "pin_4" are taken, and
 * each one adds one to both shared counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pin_Collision_4 : MonoBehaviour
{
	// Start is called before the first frame update
	void Start ()
	{
		isFinished = false;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	IEnumerator FinishAction (GameObject _obj)
	{
		// This is set before the first yield, and StartCoroutine runs the coroutine up to that
		// yield at once. So the flag is already true when OnTriggerEnter2D returns, and a later
		// match is refused.
		isFinished = true;
		_obj.transform.rotation = Quaternion.identity;
		iTween.MoveTo (_obj, iTween.Hash ("position", this.gameObject.transform.position, "easeType", iTween.EaseType.linear, "time", 0.5f));
		yield return new WaitForSeconds (0.3f);
		AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Audios/pin/touch_right"), new Vector3 (0, 0, -10));
		yield return new WaitForSeconds (0.5f);
	Write_Pin.finishCount++;
	Write_Pin_1.finishCount++;
		yield return null;
	}

	private void OnTriggerEnter2D (Collider2D c)
	{
		Debug.Log (c.gameObject.name);
		if (!isFinished && (c.gameObject.name.Contains ("pin_4"))) {
			c.gameObject.GetComponent<Rigidbody2D> ().simulated = false;
			c.gameObject.GetComponent<CircleCollider2D> ().enabled = false;
			StartCoroutine (FinishAction (c.gameObject));
			Write_Pin.isFinished = true;
		}
	}

	bool isFinished;
}
