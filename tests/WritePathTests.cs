// WritePath: the fill level a touch gives, completion with its auto-fill, and Reset.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WritePathTests : EngineTest
    {
        /// <summary>
        /// Image of the stroke most recently built by Stroke; the tests read its fillAmount to see
        /// what WritePath drew.
        /// </summary>
        Image image;

        WritePath Stroke(WritePath.FillMethod method, float x, float y)
        {
            GameObject go = Obj("stroke", x, y, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(1, 10);
            image = go.AddComponent<Image>();
            // Starting from empty means every level asserted later was set by WritePath.
            image.fillAmount = 0;
            WritePath path = go.AddComponent<WritePath>();
            path.EnableFill = true;
            path.fillMethod = method;
            return path;
        }

        // Bottom origin, clockwise: below the centre is 0, left a quarter, top a half, right three
        // quarters; the accepted angle widens a quarter at a time, so a jump to the top is refused.
        [Fact]
        public void RadialFillFollowsTheQuarters()
        {
            WritePath path = Stroke(WritePath.FillMethod.Radial, 0, 0);
            // The touch lies past the first accepted quarter, so the image stays at 0.
            path.Fill(new Vector3(0, 1, 0));
            Assert.Equal(0f, image.fillAmount);
            float[] expected = { 0.25f, 0.5f, 0.75f };
            Vector3[] touches = { new Vector3(-1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0) };
            for (int i = 0; i < 3; i++)
            {
                path.Fill(touches[i]);
                // Precision 3 compares to three decimal places.
                Assert.Equal(expected[i], image.fillAmount, 3);
                Assert.Equal(expected[i], path.fillAmount, 3);
            }
            // Reaching three quarters does not complete the stroke.
            Assert.False(path.completed);
        }

        // The file's example: origin (0,0), target (0,10), a touch at (3,4) fills 0.4.
        [Fact]
        public void LinearFillMeasuresTheClampedTouch()
        {
            WritePath path = Stroke(WritePath.FillMethod.Linear, 0, 5);
            path.linearFlip = true;
            path.Fill(new Vector3(3, 4, 0));
            Assert.Equal(0.4f, image.fillAmount, 3);
            // A touch beyond the target clamps to a full fill of 1.
            path.Fill(new Vector3(0, 20, 0));
            Assert.Equal(1f, path.fillAmount, 3);
        }

        [Fact]
        public void PastCompleteOffsetItFillsItselfThenResetEmptiesIt()
        {
            WritePath path = Stroke(WritePath.FillMethod.Linear, 0, 5);
            path.linearFlip = true;
            List<string> events = new List<string>();
            List<float> levels = new List<float>();
            path.OnFillComplete = go => events.Add("filled " + go.name);
            path.OnReset = levels.Add;
            path.OnResetComplete = go => events.Add("reset " + go.name);

            // 8 of 10 gives 0.8, not yet complete; 9 gives 0.9, which completes it.
            path.Fill(new Vector3(0, 8, 0));
            Assert.False(path.completed);
            path.Fill(new Vector3(0, 9, 0));
            Assert.True(path.completed);
            EngineHost.Step();
            // Once completed, a lower touch leaves path.fillAmount at 0.9 while the image keeps
            // filling on its own.
            path.Fill(new Vector3(0, 1, 0));
            Assert.Equal(0.9f, path.fillAmount, 3);
            Assert.True(image.fillAmount > 0.9f);
            Assert.Empty(events);
            // Within a second the image reaches 1 and OnFillComplete fires once with the object.
            EngineHost.Wait(1);
            Assert.Equal(1f, image.fillAmount);
            Assert.Equal(new[] { "filled stroke" }, events);

            path.Reset();
            Assert.False(path.completed);
            EngineHost.Step();
            // A touch during the reset does not complete the stroke again.
            path.Fill(new Vector3(0, 9, 0));
            Assert.False(path.completed);
            // Over three seconds the image drains to 0, OnReset reports at least 50 strictly
            // falling levels ending at 0, then OnResetComplete fires.
            EngineHost.Wait(3);
            Assert.Equal(0f, image.fillAmount);
            Assert.True(levels.Count >= 50);
            for (int i = 1; i < levels.Count; i++) Assert.True(levels[i] < levels[i - 1]);
            Assert.Equal(0f, levels[levels.Count - 1]);
            Assert.Equal(new[] { "filled stroke", "reset stroke" }, events);

            // After the reset, filling starts again from empty: 3 of 10 gives 0.3.
            path.Fill(new Vector3(0, 3, 0));
            Assert.Equal(0.3f, image.fillAmount, 3);
        }
    }
}
