/*
 * A crop that triggers once when a 1x1 touch box reaches it. It reports itself through the
 * "ItemTrigger" message and then either shrinks away or plays animation "1" followed by "2".
 * ResetItem shows it again and lets it trigger once more.
 */
using UnityEngine;

public class Num5Wheat : MonoBehaviour
{
    private bool isTouched;
    private Vector2 rectSize;
    /// <summary>
    /// 0 means ready to trigger; 1 means already triggered, which makes CheckItem skip it.
    /// </summary>
    private int itemStatus;
    private DragonBones.UnityArmatureComponent armature;
    // Use this for initialization
    void Start()
    {
        itemStatus = 0;
        rectSize = new Vector2(1, 1);
        armature = this.gameObject.GetComponent<DragonBones.UnityArmatureComponent>();
        armature.AddEventListener(DragonBones.EventObject.COMPLETE, eventHandler);
    }

    public void CheckItem(Vector3 touchPoint, bool scaleZero)
    {
        if (itemStatus == 0)
            CheckInTouch(touchPoint, scaleZero);
    }

    private void CheckInTouch(Vector3 touchPoint, bool scaleZero)
    {
        Rect rect = new Rect();
        // Same 1x1 box centred on the touch point as the manager uses.
        rect.center = (Vector2)touchPoint - rectSize / 2;
        rect.size = rectSize;
        if (rect.Contains(this.gameObject.transform.position))
        {
            if (scaleZero)
            {
                QMCommon.Messenger<GameObject>.Broadcast("ItemTrigger", this.gameObject);
                iTweenUtil.ScaleTo(this.gameObject, this.gameObject, new Vector3(0, 0, 0), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            }
            else
            {
                //播放摸到消失动画
                QMCommon.Messenger<GameObject>.Broadcast("ItemTrigger", this.gameObject);
                armature.animation.Play("1", -1);
            }
            itemStatus = 1;
        }
    }

    public void ResetItem(bool scaleZero)
    {
        if (scaleZero)
        {
            iTweenUtil.ScaleTo(this.gameObject, this.gameObject, new Vector3(1, 1, 1), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
        }
        else
        {
            // Animation "3" brings back a crop that was hidden by animation rather than by
            // scaling.
            armature.animation.Play("3", -1);
        }
        itemStatus = 0;
    }

    public void ResetItemStatus()
    {
        // Clears only the flag and leaves the crop's look unchanged.
        itemStatus = 0;
    }

    private void eventHandler(string type, DragonBones.EventObject eventObject)
    {
        if (type == DragonBones.EventObject.COMPLETE)
        {
            // When "1" finishes, "2" takes over.
            if (eventObject.animationState.name == "1")
            {
                armature.animation.Play("2", -1);
            }
        }
    }
}
