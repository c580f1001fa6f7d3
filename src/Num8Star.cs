/*
 * Marks one star as hit when a checked position comes close: it broadcasts ItemTrigger with
 * itself, plays animation 2 and ignores further checks until ResetItem plays 1 and re-arms it.
 */
using UnityEngine;
using QMCommon;
using System;
using DragonBones;

public class Num8Star : MonoBehaviour
{

    private bool isTouched;
    [HideInInspector]
    public int itemStatus; //0未命中 1命中
    Vector2 rectSize;
    private Vector3 originalPosition;

    private UnityArmatureComponent armature;

    void Start()
    {
        itemStatus = 0;
        rectSize = new Vector2(1, 1);
        armature = this.gameObject.GetComponent<UnityArmatureComponent>();
    }

    public void CheckItem(Vector3 touchPoint)
    {
        if (itemStatus == 0)
        {
            CheckInTouch(touchPoint);
        }
    }

    /// <summary>
    /// Example: touch (2, 3) gives a unit rect centered at (1.5, 2.5), spanning x 1 to 2 and y 2 to
    /// 3; the star is hit when its position lies inside.
    /// </summary>
    private void CheckInTouch(Vector3 touchPoint)
    {
        Rect r = new Rect();
        r.center = (Vector2)touchPoint - rectSize / 2;
        r.size = rectSize;
        if (r.Contains(this.gameObject.transform.position))
        {
            Messenger<GameObject>.Broadcast("ItemTrigger", this.gameObject); //命中了目标
            itemStatus = 1;
            armature.animation.Play("2");
        }
    }

    public void ResetItem()
    {
        itemStatus = 0;
        armature.animation.Play("1");
    }
}
