/*
 * Waits for the armature on the object named qidong to finish its animation 1, then loads the
 * Write_Main scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using DragonBones;

public class NumStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		//起动动画
		GameObject.Find("qidong").GetComponent<UnityArmatureComponent>().AddEventListener(EventObject.COMPLETE, QiDongAnimationEventHandler);
	}

	//起动动画计时
	void QiDongAnimationEventHandler(string type, EventObject eventObject)
	{
		if (type == EventObject.COMPLETE && eventObject.animationState.name == "1")
		{
			StartCoroutine(gameStart());
		}
	}

	IEnumerator gameStart()
	{
		// The coroutine only waits on this load and does nothing after it completes.
		AsyncOperation async = Application.LoadLevelAsync ("Write_Main");
		yield return async;
	}

	// Update is called once per frame
	void Update ()
	{

	}

}
