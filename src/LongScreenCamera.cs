/*
 * Shifts the camera sideways on Awake by half the gap between the design width and the scaled
 * screen width, keeping the content centered.
 */
using UnityEngine;

/// <summary>
/// 长屏主摄像机适配
/// </summary>
public class LongScreenCamera : MonoBehaviour
{
    private void Awake()
    {
        var scaleFactor = ApplicationUtil.GetScaleFactor();
        var offsetX = (ApplicationUtil.DesignWidth - Screen.width * scaleFactor) * 0.5f;
        transform.localPosition = new Vector3(-offsetX / 100f, 0, -10f);
    }

    private void Update()
    {
        
    }
}
