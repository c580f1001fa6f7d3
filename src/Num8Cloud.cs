/*
 * Clouds are tested against a 1-by-1 touch area. When a touch covers a cloud, it reports itself
 * through ItemTrigger and shrinks to nothing. ResetItem makes it touchable again and grows it back
 * to full scale.
 */
using QMCommon;
using UnityEngine;

public class Num8Cloud : MonoBehaviour
{
    //描边触碰
    bool isTouched;
    //点击区域
    Vector2 rectSize;

    int itemStatus;

    void Start()
    {
        itemStatus = 0;
        rectSize = new Vector2(1f, 1f);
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
        // Because the Rect starts with zero size, this sets its corner at touchPoint minus 0.5.
        // The 1-by-1 area is therefore centered on touchPoint.
        rect.center = (Vector2)touchPoint - rectSize / 2;
        rect.size = rectSize;

        if (rect.Contains(gameObject.transform.position))
        {
            Messenger<GameObject>.Broadcast("ItemTrigger", gameObject);
            // Setting itemStatus to 1 stops CheckItem from reporting this cloud twice before a
            // reset.
            itemStatus = 1;
            iTweenUtil.ScaleTo(gameObject, gameObject, new Vector3(0f, 0f, 0f), 0.5f, 0, "", iTween.EaseType.linear, iTween.LoopType.none);
        }
    }

    public void ResetItem()
    {
        itemStatus = 0;
        iTweenUtil.ScaleTo(gameObject, gameObject, new Vector3(1f, 1f, 1f), 0.5f, 0, "", iTween.EaseType.linear, iTween.LoopType.none);
    }

}
