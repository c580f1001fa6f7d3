/*
 * Shows the privacy page in a web view. Agreeing saves a PlayerPrefs flag, broadcasts
 * "Msg_ResetAlert" and removes the panel; rejecting hides it behind a message box.
 */
using UnityEngine;
using QMCommon;

public class PrivacyBehaviour : MonoBehaviour
{
	public UniWebView webView;


	// Use this for initialization
	void Start()
	{
		webView.CleanCache();
		webView.Load("http://www.appsite.example/privacy_hanzi.html");
	}

    public void ClickReject()
    {
		this.gameObject.SetActive(false);

		var canvas = GameObject.Find("Canvas");
        var panel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PanelMessage"));
        panel.transform.parent = canvas.transform;
        panel.transform.localScale = Vector3.one;
        panel.transform.localPosition = Vector3.zero;
        // The box's cancel callback shows this panel again, so rejecting only returns the user to
        // the policy.
        panel.GetComponent<MessageBoxBehaviour>().ShowMsgBox("您阅读并同意《隐私政策》后，方可使用本软件", () =>
        {
            this.gameObject.SetActive(true);
        });
    }

	public void ClickAgree ()
	{
		PlayerPrefs.SetInt("UserDefaultKey_AgreePrivacy", 1);

		Messenger.Broadcast ("Msg_ResetAlert");

		Destroy (this.gameObject);
	}
}
