/*
 * Lets a touch select an item while it is in its initial state: a hit switches it to the normal
 * state, plays the hit animation for its showType (3 or 5) and broadcasts ItemTrigger with this
 * object. ResetItem returns it to the initial state's animation.
 */
using UnityEngine;
using QMCommon;
using DragonBones;

public class Num9Turnip : MonoBehaviour
{
    [HideInInspector]
    public bool	IsGoOriginal;

    private UnityArmatureComponent armature;
    private int showType;
    private Vector2 rectSize;
    private int itemStatus;			//0——初始状态,可以拖  1——正常状态

	// Use this for initialization
	void Start ()
	{
		armature = gameObject.GetComponent<UnityArmatureComponent>();
		armature.AddEventListener(EventObject.COMPLETE, eventHandler);

		// 初始状态为可拖状态
		itemStatus = 0;

        // 拖动区域
        rectSize = new Vector2(0.75f, 0.75f);
	}
	
	public void ResetItem()
	{
		itemStatus = 0;
		if (showType == 0)
		{
			armature.animation.Play("2");
		}
		else if (showType == 1)
		{
			armature.animation.Play("4");
		}
	}

	public void SetShowType(int show)
	{
		showType = show;
		
		itemStatus = 0;
	}

	void eventHandler(string type, EventObject eventObject)
	{
		if (type == EventObject.COMPLETE && eventObject.animationState.name == "3")
		{
			armature.animation.Play("4");
		}
	}

	public void CheckItem(Vector3 touchPoint)
	{
		if (itemStatus == 0)
		{
			CheckInTouch(touchPoint);
		}
	}

	//判断有没有选中玩具
	void CheckInTouch(Vector3 touchPoint)
	{
		//设定选中区域
		Rect touchArea = new Rect();
        // Size is still zero here, so this sets the corner to touchPoint minus half the size; the
        // next line keeps that corner, which gives a 0.75 square centred on the touch.
        touchArea.center = (Vector2)touchPoint - rectSize / 2;
		touchArea.size = rectSize;
		
		//判断触摸点是否在选中区域
		if (touchArea.Contains(gameObject.transform.position))
		{
			itemStatus = 1;

			if (showType == 0)
			{
				armature.animation.Play("3");
			}
			else if (showType == 1)
			{
				armature.animation.Play("5");
			}

			Messenger<GameObject>.Broadcast("ItemTrigger",gameObject);
		}
	}
}
