/*
 * Acts as a target for objects whose name contains pin_1: the first one to enter the trigger is
 * frozen, moved onto this target over 0.5 seconds with a success sound, then counted in
 * finishCount on Write_Pin and Write_Pin_1.
 */
using UnityEngine;

public class Pin_Collision_1 : MonoBehaviour {
	bool isFinished;
	// Use this for initialization
	void Start () {
		isFinished = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	System.Collections.IEnumerator FinishAction(GameObject _obj)
	{
		// This is set before the first yield, so it takes effect within the triggering call and
		// later entries are ignored.
		isFinished = true;
		
		_obj.transform.rotation = Quaternion.identity;
		
		iTween.MoveTo (_obj, iTween.Hash ("position", gameObject.transform.position, "easeType", iTween.EaseType.linear, "time", 0.5f));
		
		yield return new WaitForSeconds (0.3f);
		
		AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Audios/pin/touch_right"), new Vector3 (0, 0, -10));
		
		yield return new WaitForSeconds (0.5f);
		
		Write_Pin.finishCount ++;
		
		Write_Pin_1.finishCount ++;
		
		yield return null;
	}

	
	void OnTriggerEnter2D(Collider2D c)
	{
		Debug.Log (c.gameObject.name);

		if (!isFinished && c.gameObject.name.Contains ("pin_1")) 
		{
			c.gameObject.GetComponent<Rigidbody2D> ().simulated = false;
			
			c.gameObject.GetComponent<CircleCollider2D> ().enabled = false;
			
			StartCoroutine (FinishAction (c.gameObject));
			
			Write_Pin.isFinished = true;
		}
	}
}
