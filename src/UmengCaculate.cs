/*
 * When _GameName is non-empty, calls StartLevel on the current Android activity at Start and
 * FinishLevel with the same name when the object is destroyed, so the two calls bracket this
 * object's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UmengCaculate : MonoBehaviour {
	public string _GameName;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(Statistics());
	}
	
	IEnumerator Statistics ()
	{
		if(_GameName != "")
		{
			AndroidJavaClass jc= new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
			
			AndroidJavaObject jo=jc.GetStatic<AndroidJavaObject>("currentActivity");  
			
			jo.Call("StartLevel",(_GameName));
		}
		yield return null;
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	
	void OnDestroy()
	{
		if(_GameName != "")
		{
			AndroidJavaClass jc= new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
			
			AndroidJavaObject jo=jc.GetStatic<AndroidJavaObject>("currentActivity");  
			
			jo.Call("FinishLevel",(_GameName));
		}
	}
}
