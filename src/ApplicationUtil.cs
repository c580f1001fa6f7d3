/*
 * Static screen and camera helpers: fixed device and platform strings, exact-resolution pad
 * checks, and a scale factor and orthographic view size that are each computed on first call and
 * then cached in static fields for the rest of the run.
 */
using UnityEngine;

public class ApplicationUtil
{
    static float scaleFactor;
    static float frustumHeight;
    static float frustumWidth;
    public static string GetDevice()
    {
        return "mobile";
    }
    public static string GetPlatform()
    {
        return "android";
    }

    //判断是否为ipad
    public static bool IsIpad()
    {
        // Only these exact landscape pixel sizes match, so a portrait screen such as 768 by 1024
        // returns false; IsPad gives the same result.
        float width = Screen.width;
        float height = Screen.height;
        if (width == 1024 && height == 768) return true;    //ipad 1~2
        if (width == 2048 && height == 1536) return true;   //ipad 3~4
        if (width == 2732 && height == 2048) return true;   //ipad pro
        return false;
    }

    public static bool IsIphoneX()
    {
        return false;
    }

    public static float GetScaleFactor()
    {
        // Zero means not yet computed, and the first result is kept even if the screen size later
        // changes: a 1536-pixel-high screen gives 768 / 1536 = 0.5.
        if (scaleFactor > 0)
            return scaleFactor;
        scaleFactor = DesignHeight / Screen.height;
        return scaleFactor;
    }

    public static float DesignHeight
    {
        get {
            return 768f;
        }
    }
    public static float DesignWidth
    {
        get
        {
            return 1664;
        }
    }

    public static float GetFrustumHeight()
    {
        if (frustumHeight > 0)
            return frustumHeight;
        // Full visible height in world units is twice the orthographic half-size, so size 5 gives
        // 10.
        frustumHeight = Camera.main.GetComponent<Camera>().orthographicSize * 2;
        return frustumHeight;
    }

    public static float GetFrustumWidth()
    {
        if (frustumWidth > 0)
            return frustumWidth;
        // Scales the cached height by the screen's aspect ratio: height 10 on 1024 by 768 gives
        // about 13.33.
        frustumWidth = GetFrustumHeight() / Screen.height * Screen.width;
        return frustumWidth;
    }

    public static bool IsPad()
    {
        float width = Screen.width;
        float height = Screen.height;
        if (width == 1024 && height == 768) return true;    //ipad 1~2
        if (width == 2048 && height == 1536) return true;   //ipad 3~4
        if (width == 2732 && height == 2048) return true;   //ipad pro
        return false;
    }
}
