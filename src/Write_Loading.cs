/*
 * Keeps the screen awake, waits one second, then asynchronously loads the scene named by the
 * static curGameName, which the learn scene sets to the chosen tracing exercise before switching
 * here.
 */
using System.Collections;
using UnityEngine;

public class Write_Loading : MonoBehaviour
{
    private AsyncOperation async;
    public static string curGameName = "Write_Main";

    private void Start()
    {
        Screen.sleepTimeout=SleepTimeout.NeverSleep;
        StartCoroutine(delayTimer());
    }

    private IEnumerator delayTimer()
    {
        yield return new WaitForSeconds(1f);
        StartCoroutine(loadScene());
        yield return null;
    }

    private IEnumerator loadScene()
    {
        async = Application.LoadLevelAsync(Write_Loading.curGameName);
        yield return async;
    }

    private void Update()
    {
    }
}
