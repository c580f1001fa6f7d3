/*
 * Accepts only an object whose name contains "pin_2" when it enters this trigger. It freezes that
 * object's physics, then starts a coroutine that slides it onto this object and plays the success
 * clip. Last, the coroutine raises the shared finish counters in Write_Pin and Write_Pin_1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pin_Collision_2 : MonoBehaviour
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
		// The clip plays 0.3 s in, while the 0.5 s slide is still running, and the counters rise
		// at 0.8 s, after the slide has ended.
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
		if (!isFinished && (c.gameObject.name.Contains ("pin_2"))) {
			c.gameObject.GetComponent<Rigidbody2D> ().simulated = false;
			c.gameObject.GetComponent<CircleCollider2D> ().enabled = false;
			StartCoroutine (FinishAction (c.gameObject));
			Write_Pin.isFinished = true;
		}
	}

	bool isFinished;
}
