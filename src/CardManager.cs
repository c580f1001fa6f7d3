/*
 * Reveals cards one at a time on click and then replays the numbers they revealed. A click on an
 * object named "card" plays its open animation and a chain of three sounds. When the animation
 * completes, a number sprite for the current click count grows above the card's parent, the card
 * is destroyed, and ActionItemComplete receives the parent's "item" child. After studyNum cards,
 * the numbers shrink away in order, each with its dub, and then ActionCompleteCard fires. clickNum
 * is shared by both phases and is reset to 0 between them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DragonBones;

public class CardManager : MonoBehaviour {
	[HideInInspector]
	public int studyNum;

	public float numScale = 1f;
	public float numOffsetY = 1.17f;

	public Action ActionCompleteCard;
	public Action<GameObject> ActionItemComplete;

	private int clickNum;
	private IList<GameObject> cardList;
	private GameObject clickCard;
	private GameObject chooseItem;
	/// <summary>
	/// OpenCard is blocked while either flag is set. playingAnim clears when the number has fully
	/// grown and playingDub when the dub clip ends, so the next card opens only after both.
	/// </summary>
	private bool playingAnim;

	private AudioSource audioEffects;
	private AudioSource audioDub;
	private bool playingDub;

	void Start () {
		clickNum = 0;
		playingAnim = false;
		playingDub = false;
		audioEffects = GameObject.Find("AudioEffects").GetComponent<AudioSource>();
		audioDub = GameObject.Find("AudioDub").GetComponent<AudioSource>();
	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit2D touch = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);

			if (touch.collider != null && touch.collider.gameObject.name == "card") {
				OpenCard (touch.collider.gameObject);
			}
		}
	}

	void OpenCard(GameObject card) {
		if (playingAnim) {
			return;
		}
		if (playingDub) {
			return;
		}
		// Counted up before use, so the first card loads tipsnum1, names its sprite num1 and plays
		// dub_num1.
		++clickNum;
		playingAnim = true;
		playingDub = true;
		clickCard = card;

		UnityArmatureComponent cardAnim = card.GetComponent<UnityArmatureComponent>();
		cardAnim.animation.Play("2", -1);
		cardAnim.AddEventListener(EventObject.COMPLETE, CardEventHandler);

		// Each sound starts after the previous clip's length has elapsed: click_card, then
		// open_card, then dub_num{clickNum}.
		PlayAudioEffectAndCallback(audioEffects, "common/click_card", () => {
			PlayAudioEffectAndCallback("common/open_card", () => {
				PlayAudioDubAndCallback("common/dub_num" + clickNum, () => {
					playingDub = false;
				});
			});
		});
	}

	void CardEventHandler(string type, EventObject eventObject) {
		if (type == EventObject.COMPLETE) {
			Sprite numSprite = Resources.Load<Sprite>("Sprites/tipsnum" + clickNum);
			GameObject num = new GameObject("num" + clickNum);
			SpriteRenderer numRenderer = num.AddComponent<SpriteRenderer>();
			GameObject parent = clickCard.transform.parent.gameObject;
			numRenderer.sprite = numSprite;
			num.transform.parent = gameObject.transform;
			// The number is parented to this manager but placed at the card parent's
			// localPosition, raised by numOffsetY. It starts at zero scale so the 0.8 s tween
			// grows it to numScale.
			num.transform.localPosition = new Vector3(parent.transform.localPosition.x, parent.transform.localPosition.y + numOffsetY, 0f);
			num.transform.localScale = new Vector3(0f, 0f, 0f);
			chooseItem = parent.transform.Find("item").gameObject;
			Destroy(clickCard);
			iTweenUtil.ScaleTo(num, gameObject, new Vector3(numScale, numScale, numScale), 0.8f, 0f, "ShowNum", iTween.EaseType.linear, iTween.LoopType.none);
		}
	}

	void iTweenOncomplete(string param) {
		if (param == "ShowNum") {
			if (ActionItemComplete != null) {
				ActionItemComplete(chooseItem);
			}
			playingAnim = false;
			// The last card's number has appeared, so the hide phase starts.
			if (clickNum == studyNum) {
				StartCoroutine(BeginHideNum());
			}
		} else if (param == "HideNum") {
			if (clickNum == studyNum) {
				// Invoked without a null check, so it must be assigned before the last number is
				// hidden. With studyNum 3, this runs after num3 has shrunk, and dub_num2 and
				// dub_num3 play after num1 and num2.
				ActionCompleteCard();
			} else {
				PlayAudioDub("common/dub_num" + (clickNum + 1));
				HideNum();
			}
		}
	}

	IEnumerator BeginHideNum() {
		yield return new WaitForSeconds(0.5f);
		// Resetting to 0 makes HideNum's increment target num1 first. dub_num1 is skipped when
		// only one card is studied.
		clickNum = 0;
		if (studyNum != 1) {
			PlayAudioDub("common/dub_num" + (clickNum + 1));
		}
		HideNum();
	}

	void HideNum() {
		// Incremented before the lookup; with clickNum 1, num2 is shrunk. That child must exist or
		// Find returns null.
		++clickNum;
		iTweenUtil.ScaleTo(gameObject.transform.Find("num" + clickNum).gameObject, gameObject, new Vector3(0f, 0f, 1f), 0.8f, 0f, "HideNum", iTween.EaseType.linear, iTween.LoopType.none);
	}

	void PlayAudioEffect(string audioPath, bool loop = false) {
		PlayAudioEffect(audioEffects, audioPath, loop);
	}

	void PlayAudioDub(string audioPath, bool loop = false) {
		PlayAudioEffect(audioDub, audioPath, loop);
	}

	void PlayAudioEffect(AudioSource audioSource, string audioPath, bool loop = false) {
		audioSource.Stop();
		audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
		audioSource.loop = loop;
		audioSource.Play();
	}

	void PlayAudioDubAndCallback(string audioPath, Action callback) {
		PlayAudioEffectAndCallback(audioDub, audioPath, callback);
	}

	void PlayAudioEffectAndCallback(string audioPath, Action callback) {
		PlayAudioEffectAndCallback(audioEffects, audioPath, callback);
	}

	void PlayAudioEffectAndCallback(AudioSource audioSource, string audioPath, Action callback) {
		audioSource.Stop();
		audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
		audioSource.Play();
		audioSource.loop = false;
		// The callback fires after the clip's full length, even if the source is stopped or reused
		// sooner.
		StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
	}

	IEnumerator AudioEffectCallback(float time, Action callback) {
		yield return new WaitForSeconds(time);
		callback();
	}
}
