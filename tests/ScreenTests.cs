// ApplicationUtil, LongScreenCamera and TouchUtil at the design screen of 1664x768.
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ScreenTests : EngineTest
    {
        [Fact]
        public void ApplicationUtilMeasuresTheDesignScreen()
        {
            // At 1664x768 no device check is true, and the view measures 7.68 by 16.64 world
            // units, the pixel counts over 100.
            Assert.False(ApplicationUtil.IsIpad() || ApplicationUtil.IsPad() || ApplicationUtil.IsIphoneX());
            Assert.Equal(1f, ApplicationUtil.GetScaleFactor());
            Assert.Equal(7.68f, ApplicationUtil.GetFrustumHeight(), 4);
            Assert.Equal(16.64f, ApplicationUtil.GetFrustumWidth(), 4);
        }

        [Fact]
        public void LongScreenCameraCentresOnTheDesign()
        {
            // Adding the component moves the camera at once, without a frame step.
            Camera.transform.position = new Vector3(3, 2, 0);
            Camera.AddComponent<LongScreenCamera>();
            Assert.Equal(new Vector3(0, 0, -10), Camera.transform.position);
        }

        [Fact]
        public void TouchUtilGivesThePointerInTheWorld()
        {
            // Pixel (932, 584) is 100 and 200 pixels from the centre (832, 384), giving (1, 2) at
            // 100 pixels a unit. Moving the camera to x -1 shifts the result by -1.
            EngineHost.SetPointer(new Vector2(932, 584));
            Assert.Equal(new Vector3(1, 2, 0), TouchUtil.GetCurrentPlatformClickPosition(Camera.GetComponent<Camera>()));
            Camera.transform.position = new Vector3(-1, 0, -10);
            Assert.Equal(new Vector3(0, 2, 0), TouchUtil.GetCurrentPlatformClickPosition(Camera.GetComponent<Camera>()));
        }
    }
}
