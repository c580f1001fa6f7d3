/*
 * Drives one gift that is pushed upward, waits to be popped, then bursts into confetti and removes
 * itself. Awake gives it a random push and attaches a stopped confetti effect as a child. Start
 * plays a random idle animation and sound. A click or a 20-second timeout runs the same pop
 * sequence, and isExplred lets only the first of them act. Update keeps the gift's tilt within 45
 * degrees.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class GiftTouched : MonoBehaviour {
	UnityArmatureComponent ani;
	int aniNum;
	bool isExplred;

	ParticleSystem effect;

	void Awake() {
		isExplred = false;
		ani = gameObject.GetComponent<UnityArmatureComponent>();
		gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-100, 100), Random.Range(30, 200)));

		effect = Resources.Load<ParticleSystem>("Prefabs/ConfettiBlast_1");
		effect = Object.Instantiate(effect, transform.position, Quaternion.identity);
		effect.gameObject.transform.parent = transform;
		effect.Stop();
	}

	void Start() {
		StartCoroutine(showAction());
	}

	void OnMouseDown() {
		StartCoroutine(touching());
	}

	IEnumerator touching() {
		if (!isExplred) {
			isExplred = true;

			AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/au_pang"), new Vector3(0, 0, -10f));
			ani.animation.Play((aniNum + 1) + "", -1);
			// Physics is turned off so the gift stays still while the pop plays.
			ani.gameObject.GetComponent<Rigidbody2D>().simulated = false;

			yield return new WaitForSeconds(0.3f);

			effect.Play();

			yield return new WaitForSeconds(1.5f);
			// Both static counters rise once per gift, just before it is destroyed.
			Write_Pin.effectFinishCount++;
			Write_Pin_1.effectFinishCount++;
			Destroy(gameObject);
		}

		yield return null;
	}

	IEnumerator showAction() {
		// Integer Random.Range excludes its maximum, so aniNum is 3, 5 or 7 and the pop animation
		// aniNum + 1 is 4, 6 or 8.
		aniNum = Random.Range(1, 4) * 2 + 1;
		ani.animation.Play(aniNum + "", -1);
		int i = Random.Range(0, 5);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/gift/show_gift_" + i), new Vector3(0, 0, -5f));

		yield return new WaitForSeconds(20f);

		if (!isExplred) {
			isExplred = true;

			AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/au_pang"), new Vector3(0, 0, -10f));
			ani.animation.Play((aniNum + 1) + "", -1);
			ani.gameObject.GetComponent<Rigidbody2D>().simulated = false;

			yield return new WaitForSeconds(0.3f);

			effect.Play();

			yield return new WaitForSeconds(1.5f);
			Write_Pin.effectFinishCount++;
			Write_Pin_1.effectFinishCount++;
			Destroy(gameObject);
		}

		yield return null;
	}

	void Update() {
		Debug.Log(gameObject.transform.localEulerAngles.z);
		// DeltaAngle maps the 0–360 angle into ±180. For example, 300 becomes -60, which is past
		// -45, so the rotation snaps back to zero.
		float angleZ = Mathf.DeltaAngle(0f, gameObject.transform.localEulerAngles.z);
		if (angleZ > 45f || angleZ < -45f) {
			gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0);
		}
	}
}
