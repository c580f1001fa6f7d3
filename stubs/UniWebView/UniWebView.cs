// Stand-in for the UniWebView plug-in (a web view): loading a page prints its address.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public void CleanCache() { }

    public void Load(string url) { EngineHost.Print("url " + url); }
}
