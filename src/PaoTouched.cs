/*
 * Drives a gift object that is pushed in a random direction on wake, plays its appear animation
 * and a random gift sound, and explodes when clicked or after 20 seconds. Both paths share
 * isExplred, so only the first one to run plays the burst sound, the explode animation and the
 * particle effect, then increments the effectFinishCount counters on Write_Pin and Write_Pin_1.
 */
using UnityEngine;
using System.Collections;
using DragonBones;

public class PaoTouched : MonoBehaviour {
	UnityArmatureComponent ani;
	int aniNum;
	
	bool isExplred;
	
	ParticleSystem effect;
	
	void Awake()
	{
		isExplred = false;
		
		ani = gameObject.GetComponent<UnityArmatureComponent> ();
		
		gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (Random.Range (-100, 100), Random.Range (30, 200)));
		
		// The switch value is fixed at 1, so the ConfettiBlast prefab is the one loaded.
		switch (1) {
		case 1:
			effect = Resources.Load<ParticleSystem> ("Prefabs/ConfettiBlast");
			break;
		case 2:
			effect = Resources.Load<ParticleSystem> ("Prefabs/FireworkPurple");
			break;
		case 3:
			effect = Resources.Load<ParticleSystem> ("Prefabs/FireworkRed");
			break;
		default:
			effect = Resources.Load<ParticleSystem> ("Prefabs/FireworkYellow");
			break;
		}
		
		// The prefab is cloned here, parented so it follows the object, and stopped until the
		// explosion plays it.
		effect = Instantiate (effect, transform.position, Quaternion.identity);
		
		effect.gameObject.transform.parent = transform;
		
		effect.Stop ();
	}

	// Use this for initialization
	void Start () {
		StartCoroutine (showAction ());
	}
	
	void OnMouseDown()
	{
		StartCoroutine (touching ());
	}
	
	IEnumerator touching()
	{
		if (!isExplred) 
		{
			isExplred = true;
			
			AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Audios/gift/au_pao"), new Vector3 (0, 0, -10));
			
			// The explode animation is named one above the appear animation, so with aniNum 1 this
			// plays "2".
			ani.animation.Play (aniNum + 1 + "");
			
			ani.gameObject.GetComponent<Rigidbody2D>().simulated = false;
			
			yield return new WaitForSeconds (0.8f);
			
			effect.Play ();
			
			yield return new WaitForSeconds (1.5f);
			
			Write_Pin.effectFinishCount ++;
			
			Write_Pin_1.effectFinishCount ++;
		}
		
		yield return null;
	}
	
	IEnumerator showAction()
	{
		aniNum = 1;
		
		ani.animation.Play (aniNum + "");
		
		int num = Random.Range (0, 5);
		
		AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Audios/gift/show_gift_" + num), new Vector3 (0, 0, -5));
		
		yield return new WaitForSeconds (20f);
		
		if (!isExplred) 
		{
			isExplred = true;
			
			AudioSource.PlayClipAtPoint (Resources.Load<AudioClip> ("Audios/gift/au_pao"), new Vector3 (0, 0, -10));
			
			ani.animation.Play (aniNum + 1 + "");
			
			ani.gameObject.GetComponent<Rigidbody2D>().simulated = false;
			
			yield return new WaitForSeconds (0.8f);
			
			effect.Play ();
			
			yield return new WaitForSeconds (1.5f);
			
			Write_Pin.effectFinishCount ++;
			
			Write_Pin_1.effectFinishCount ++;
		}
		
		yield return null;
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log (gameObject.transform.localEulerAngles.z);
		
		// DeltaAngle maps the 0 to 360 reading to -180 to 180, so 350 becomes -10 and is kept,
		// while 300 becomes -60 and is reset upright.
		float angleZ = Mathf.DeltaAngle (0f, gameObject.transform.localEulerAngles.z);
		
		if (angleZ > 45f || angleZ < -45f) 
		{
			gameObject.transform.localEulerAngles = new Vector3 (0, 0, 0);
		}
	}
}
