/*
 * A lamp that lights when a collider named "moveItem" enters it and reports itself through
 * "ItemTrigger"; ResetItem turns it back off.
 */
using UnityEngine;

public class Num6Light : MonoBehaviour
{

    private DragonBones.UnityArmatureComponent armatureLight;
    /// <summary>
    /// 0 grows the lamp to full size when lit and shrinks it to zero on reset; 1 plays armature
    /// animations instead.
    /// </summary>
    public int showType;
    /// <summary>
    /// While set, entering colliders are ignored.
    /// </summary>
    [HideInInspector]
    public bool IsGoOriginal;
    // Use this for initialization
    void Start()
    {
        armatureLight = this.gameObject.GetComponent<DragonBones.UnityArmatureComponent>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (IsGoOriginal)
            return;
        if (other.name == "moveItem")
        {
            //摸到灯, 设置为已点亮
            QMCommon.Messenger<GameObject>.Broadcast("ItemTrigger", this.gameObject);
            if (showType == 0)
            {
                iTweenUtil.ScaleTo(this.gameObject, this.gameObject, new Vector3(1, 1, 1), 0.3f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
            }
            else if (showType == 1)
            {
                // Integer Range excludes the upper bound, so this picks "2", "3" or "4".
                int animIndex = UnityEngine.Random.Range(2, 5);
                armatureLight.animation.Play(animIndex.ToString(), -1);
            }
        }
    }

    public void ResetItem()
    {
        if (showType == 0)
        {
            iTweenUtil.ScaleTo(this.gameObject, this.gameObject, new Vector3(0, 0, 0), 0.3f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
        }
        else if (showType == 1)
        {
            armatureLight.animation.Play("1", -1);
        }
    }
}
