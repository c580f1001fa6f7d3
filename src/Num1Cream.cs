/*
 * Marks an item as found when a touch lands near it. CheckItem tests only while itemStatus is 0. A
 * hit broadcasts ItemTrigger and grows the item to full size, and ResetItem shrinks it and re-arms
 * the check.
 */
using UnityEngine;

public class Num1Cream : MonoBehaviour {
	private Vector2 rectSize;
	private int itemStatus;

	void Start () {
		itemStatus = 0;
		rectSize = new Vector2(1f, 1.5f);
	}

	public void CheckItem(Vector3 touchPoint) {
		if (itemStatus == 0) {
			CheckInTouch(touchPoint);
		}
	}

	void CheckInTouch(Vector3 touchPoint) {
		Rect touchRect = new Rect();
		// A touch at (2, 3) gives a 1 by 1.5 box centred at (1.5, 2.25).
		touchRect.center = (Vector2)touchPoint - (rectSize / 2f);
		touchRect.size = rectSize;
		if (touchRect.Contains(gameObject.transform.position)) {
			if (itemStatus == 1) {
				return;
			}
			QMCommon.Messenger<GameObject>.Broadcast("ItemTrigger", gameObject);
			itemStatus = 1;
			iTweenUtil.ScaleTo(gameObject, gameObject, new Vector3(1f, 1f, 1f), 0.5f, 0f, "ScaleNormal", iTween.EaseType.linear, iTween.LoopType.none);
		}
	}

	public void ResetItem() {
		itemStatus = 0;
		iTweenUtil.ScaleTo(gameObject, gameObject, new Vector3(0f, 0f, 0f), 1f, 0f, "ScaleZero", iTween.EaseType.linear, iTween.LoopType.none);
	}
}
