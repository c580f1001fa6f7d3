/*
 * Closing broadcasts "Msg_ResetAlert", then this object destroys itself.
 */
using UnityEngine;
using QMCommon;

public class Setting : MonoBehaviour {
	// Use this for initialization
	void Start () {
    }

	public void ClickClose()
	{
		Messenger.Broadcast ("Msg_ResetAlert");

		Destroy (this.gameObject);
	}
}
