/*
 * Runs the number-10 tracing exercise as four strokes drawn in order. Each stroke is a WritePath
 * from the children of parts, paired with a moving item (cloud or brush) that rides an iTween path
 * in step with the stroke's fill amount. writeIndex selects the stroke, item and path, and
 * OnFillComplete advances it. After the fourth stroke the item shrinks, a final dub plays and
 * PlayNextArea runs. While a stroke is idle, a guide coroutine keeps demonstrating a partial fill
 * until the child drags on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class Num10Manager : BaseNumManager {
	private GameObject items;
	private GameObject touchObject;
	private bool isTouched;
	private bool reseting;
	private int writeIndex;
	private GameObject curPart;
	private bool writeEnd;
	private UnityArmatureComponent armatureMoveItem;

	protected string ItemIdleAnimName;
	protected string ItemMoveAnimName;

	private string startName;
	private string strokesName;

	private IList<WritePath> partList;
	private WritePath writePath;
	private GameObject moveItem;

	private GameObject cloudMove;
	private GameObject cloudMove2;
	private GameObject brush;
	private GameObject brush2;

	private LayerMask defaultLayer;

	private GameObject paths;
	private IList<Vector3[]> pathList;
	private int pathIndex;

	private bool isGuideing;

	void Start() {
		BaseStart(10);

		cloudMove = GameObject.Find("cloudMove");
		cloudMove2 = GameObject.Find("cloudMove2");
		brush = GameObject.Find("brush");
		brush2 = GameObject.Find("brush2");

		// Bit mask so the raycasts below only hit colliders on the Default layer.
		defaultLayer = 1 << LayerMask.NameToLayer("Default");



		partList = new List<WritePath>();
		for (int i = 0; i < parts.transform.childCount; ++i) {
			WritePath _wPath = parts.transform.GetChild(i).gameObject.GetComponent<WritePath>();
			if (_wPath != null) {
				_wPath.OnFillComplete = OnFillComplete;
				_wPath.OnResetComplete = OnResetComplete;
				_wPath.OnReset = OnReset;
			}
			// Null entries are kept so list positions match child order, which writeIndex relies
			// on.
			partList.Add(_wPath);
		}

		pathList = new List<Vector3[]>();
		paths = GameObject.Find("paths");
		for (int i = 0; i < paths.transform.childCount; i++) {
			iTweenPath _path = paths.transform.GetChild(i).gameObject.GetComponent<iTweenPath>();
			if (_path != null) {
				// Only children with an iTweenPath are added, so pathIndex counts those children,
				// not all children.
				pathList.Add(_path.nodes.ToArray());
			}
		}

		writeIndex = 0;
		startName = "start1";
		strokesName = "strokes1";
	}

	protected override void BeginPlay() {
		Play();
		// Play has already called Guide. StartCoroutine runs AutoFillCoroutine up to its first
		// yield at once, setting isGuideing, so this second call returns.
		Guide();
		PlayAudioDub("num10/num10_dub1");
	}

	void Play() {
		writePath = partList[writeIndex];
		writePath.EnableFill = true;

		switch (writeIndex) {
			case 0:
				moveItem = cloudMove;
				pathIndex = 0;
				break;
			case 1:
				moveItem = cloudMove2;
				pathIndex = 1;
				break;
			case 2:
				moveItem = brush;
				pathIndex = 0;
				break;
			case 3:
				moveItem = brush2;
				pathIndex = 1;
				PlayAudioDub("num10/num10_dub2");
				break;
		}

		iTweenUtil.ScaleTo(moveItem, gameObject, new Vector3(1f, 1f, 1f), 0.3f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);

		reseting = false;
		Guide();
	}

	void Guide() {
		if (isGuideing) {
			return;
		}
		// The stroke at index 1 gets no demo.
		if (writeIndex != 1 && writeIndex != 4) {
			StartCoroutine(AutoFillCoroutine());
		}
	}

	void StopGuide() {
		isGuideing = false;
		// StopAllCoroutines halts every coroutine on this component, not only the guide.
		StopAllCoroutines();
	}

	IEnumerator AutoFillCoroutine() {
		isGuideing = true;
		yield return new WaitForSeconds(1.5f);
		writePath.Fill(0f);
		// The demo fills from 0 to 0.2 in 0.01 steps and drains back in 0.02 steps, moving the
		// item along its path. It then waits 1.5 s and restarts by yielding a nested run, until
		// StopGuide ends it.
		while (writePath.fillAmount < 0.2f) {
			writePath.fillAmount += 0.01f;
			writePath.Fill(writePath.fillAmount);
			if (writePath.fillAmount > 0f) {
				iTween.PutOnPath(moveItem, pathList[pathIndex], writePath.fillAmount);
			}
			yield return new WaitForSeconds(0.001f);
		}
		while (writePath.fillAmount > 0f) {
			writePath.fillAmount -= 0.02f;
			writePath.Fill(writePath.fillAmount);
			if (writePath.fillAmount > 0f) {
				iTween.PutOnPath(moveItem, pathList[pathIndex], writePath.fillAmount);
			}
			yield return new WaitForSeconds(0.001f);
		}
		yield return new WaitForSeconds(1.5f);
		yield return AutoFillCoroutine();
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			if (isTeaching) {
				return;
			}
			if (isTouched) {
				return;
			}
			if (reseting) {
				return;
			}
			if (playNextArea) {
				return;
			}
			RaycastHit2D touch = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, defaultLayer);
			// A press counts only if it begins on the current stroke's start collider.
			if (touch.collider != null && touch.collider.gameObject.name == startName) {
				isTouched = true;
				PlayAudioEffect("num10/drawing", true);
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			if (isTeaching) {
				return;
			}
			if (isTouched) {
				GoOriginal();
			}
			isTouched = false;
			if (writeIndex < 4) {
				audioEffects.Stop();
			}
		}

		if (isTouched) {
			if (reseting) {
				return;
			}
			RaycastHit2D touch = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, defaultLayer);
			if (touch.collider != null) {
				// Dragging over the start or stroke collider fills toward the pointer. Leaving
				// both falls through to a reset.
				if (touch.collider.gameObject.name == startName || touch.collider.gameObject.name == strokesName) {
					if (isGuideing) {
						StopGuide();
					}
					Vector3 mousePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					writePath.Fill(mousePoint);
					iTween.PutOnPath(moveItem, pathList[pathIndex], writePath.fillAmount);
					return;
				}
			}
			if (!reseting) {
				GoOriginal();
			}
		}
	}

	void GoOriginal() {
		if (writePath.completed) {
			return;
		}
		if (!writePath.completed) {
			// reseting blocks input until OnResetComplete clears it and restarts the guide.
			reseting = true;
			writePath.Reset();
		}
	}

	void OnFillComplete(GameObject o) {
		isTouched = false;
		// Start and stroke collider names alternate: after index 0 or 2 the next stroke uses set
		// 2, and after index 1 it uses set 1.
		if (writeIndex == 0 || writeIndex == 2) {
			startName = "start2";
			strokesName = "strokes2";
		} else {
			if (writeIndex == 3) {
				// The last stroke sets playNextArea to block further presses and does not advance
				// writeIndex.
				playNextArea = true;
				iTweenUtil.ScaleTo(moveItem, gameObject, new Vector3(0f, 0f, 0f), 0.3f, 0f, "ScaleZeroForComplete", iTween.EaseType.linear, iTween.LoopType.none);
				return;
			} else {
				startName = "start1";
				strokesName = "strokes1";
			}
		}
		// This tween targets the current moveItem before Play replaces it, so the outgoing item
		// shrinks while the next one grows.
		iTweenUtil.ScaleTo(moveItem, gameObject, new Vector3(0f, 0f, 0f), 0.3f, 0f, "ScaleZeroMoveItem", iTween.EaseType.linear, iTween.LoopType.none);
		++writeIndex;
		Play();
	}

	void OnReset(float fillAmount) {
		// Keeps the item on its path as the stroke's fill runs backward.
		iTween.PutOnPath(moveItem, pathList[pathIndex], fillAmount);
	}

	void OnResetComplete(GameObject o) {
		reseting = false;
		Guide();
	}

	void iTweenOncomplete(string param) {
		if (param == "ScaleZeroForComplete") {
			CompleteWrite();
			return;
		}
		// Any other tween name is passed to the base class handler.
		iTweenComplete(param);
	}

	void CompleteWrite() {
		PlayAudioDubAndCallback("num10/num10_dub3", () => {
		StartCoroutine(PlayNextArea());
		});
	}
}
