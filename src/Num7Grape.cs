/*
 * Grapes react to a 1-by-1 touch area. When a touch covers a grape, it reports itself through
 * ItemTrigger and tweens toward a randomly offset point. ResetItem shrinks it, then the
 * ScaleZeroForGrape callback puts it back at its starting local position and grows it again.
 */
using QMCommon;
using UnityEngine;

public class Num7Grape : MonoBehaviour
{
    //描边触碰
    bool isTouched;
    //点击区域
    Vector2 rectSize;

    /// <summary>
    /// 0 means the grape can still be picked; 1 means it has been picked and is ignored until
    /// ResetItem.
    /// </summary>
    int itemStatus;
    //原始位置
    private Vector3 originalPosition;

    void Start()
    {
        itemStatus = 0;
        rectSize = new Vector2(1f, 1f);
        originalPosition = gameObject.transform.localPosition;
    }

    public void CheckItem(Vector3 touchPoint)
    {
        if (itemStatus == 0)
        {
            CheckInTouch(touchPoint);
        }
    }

    private void CheckInTouch(Vector3 touchPoint)
    {
        Rect rect = new Rect();
        // A new Rect has zero size, so setting center here fixes its corner at touchPoint minus
        // 0.5. Setting size keeps that corner, so the area covers touchPoint ±0.5 on each axis.
        rect.center = (Vector2)touchPoint - rectSize / 2;
        rect.size = rectSize;

        if (rect.Contains(gameObject.transform.position))
        {
            Messenger<GameObject>.Broadcast("ItemTrigger", gameObject);
            itemStatus = 1;
            // The target x falls between 2.53 and 3.94, so picked grapes spread out instead of
            // stacking.
            float offset = UnityEngine.Random.Range(0f, 1.41f);
            iTweenUtil.MoveTo(gameObject, gameObject, new Vector3(2.53f + offset, -2.74f, 1f), 0f, 6f, "MoveGrapeForGrape", iTween.EaseType.linear, iTween.LoopType.none);
        }
    }

    public void ResetItem()
    {
        itemStatus = 0;
        iTweenUtil.ScaleTo(gameObject, gameObject, new Vector3(0f, 0f, 0f), 0.5f, 0, "ScaleZeroForGrape", iTween.EaseType.linear, iTween.LoopType.none);
    }

    void iTweenOncomplete(string param)
    {
        switch (param)
        {
            case "ScaleZeroForGrape":
                // The local position is restored only after the shrink finishes, so the grape
                // never visibly jumps back.
                gameObject.transform.localPosition = originalPosition;
                iTweenUtil.ScaleTo(gameObject, gameObject, new Vector3(1f, 1f, 1f), 0.5f, 0, "ResetScaleForGrape", iTween.EaseType.linear, iTween.LoopType.none);
                break;
        }
    }


}
