/*
 * On start, clears the web view's cache, then loads a fixed page.
 */
using UnityEngine;

public class SettingAbout : MonoBehaviour {

    public UniWebView webView;

    // Use this for initialization
    void Start()
    {
        webView.CleanCache();
        webView.Load("http://www.appsite.example/privacy_nologin.html");
    }
}
