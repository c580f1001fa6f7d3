/*
 * Same flow as the other pin targets, but only objects whose names contain "pin_3" are taken. The
 * local isFinished flag limits this target to one accepted pin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pin_Collision_3 : MonoBehaviour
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
		if (!isFinished && (c.gameObject.name.Contains ("pin_3"))) {
			// Turning off simulation and the collider keeps gravity and contacts from fighting the
			// tween. It also stops this pin from raising further trigger events.
			c.gameObject.GetComponent<Rigidbody2D> ().simulated = false;
			c.gameObject.GetComponent<CircleCollider2D> ().enabled = false;
			StartCoroutine (FinishAction (c.gameObject));
			Write_Pin.isFinished = true;
		}
	}

	bool isFinished;
}
