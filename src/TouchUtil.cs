/*
 * Returns the pointer's world position flattened to z = 0, using the first touch on mobile and the
 * mouse elsewhere.
 */
using UnityEngine;

/// <summary>
/// 根据当前平台获取点击的位置
/// </summary>
public class TouchUtil
{
    public static Vector3 GetCurrentPlatformClickPosition(Camera camera)
    {
        Vector3 touch = Vector3.zero;
        if (Application.isMobilePlatform)
        {
            // With no active touch, the screen origin is converted instead.
            if (Input.touchCount != 0)
            {
                touch = Input.GetTouch(0).position;
            }
        }
        else
        {
            touch = Input.mousePosition;
        }
        touch = camera.ScreenToWorldPoint(touch);
        touch.z = 0;
        return touch;
    }
}
