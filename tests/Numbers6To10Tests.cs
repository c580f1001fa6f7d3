// The tracing scenes Write_6 to Write_10: each played from its load to the puzzle scene's load, and
// an early release (and leaving the stroke) putting a stroke back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class Numbers6To10Tests
    {
        // Drags along the polyline x1, y1, x2, y2, ..., a move about every 0.2 units, still pressed.
        static string[] Drags(params float[] xy)
        {
            List<string> list = new List<string>();
            // Each pair of neighbouring points becomes one drag command, so n points give n - 1
            // drags, and an odd trailing value is ignored.
            for (int i = 2; i + 1 < xy.Length; i += 2)
            {
                double d = Math.Sqrt(Math.Pow(xy[i] - xy[i - 2], 2) + Math.Pow(xy[i + 1] - xy[i - 1], 2));
                // Steps are the length over 0.2 rounded up, with at least 3. The 1e-4 stops an
                // exact multiple from rounding up, so a 3-unit line gets 15 steps, not 16.
                list.Add(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3} {4}", xy[i - 2], xy[i - 1], xy[i], xy[i + 1], Math.Max(3, (int)Math.Ceiling(d / 0.2 - 1e-4))));
            }
            return list.ToArray();
        }

        static string[] Ten()
        {
            float[] zero = new float[26];
            for (int i = 0; i < 13; i++)
            {
                // Thirteen points lie on a circle of radius 1.3 round (1.2, 0), every 30°,
                // starting at the top (1.2, 1.3), going left first and closing back at the top.
                // They are rounded to two places, and each chord of about 0.67 takes 4 steps.
                zero[2 * i] = (float)Math.Round(1.2 - 1.3 * Math.Sin(i * Math.PI / 6), 2);
                zero[2 * i + 1] = (float)Math.Round(1.3 * Math.Cos(i * Math.PI / 6), 2);
            }
            // The 1 is one upright drag at x -1.2, released before the 0 starts; PlayScene adds
            // the release after the 0.
            return Drags(-1.2f, 1.5f, -1.2f, -1.5f).Concat(new[] { "up", "wait 0.5" }).Concat(Drags(zero)).ToArray();
        }

        // Waits for the guide, traces the number twice, taps the n cards and waits for the puzzle.
        static Play PlayScene(int n, float first, float between, string[] trace, params string[] expected)
        {
            // Reset as in the 1-5 tests, so the final checks see this run's value.
            Write_Pin.NumIndex = Write_Pin_1.NumIndex = -1;
            Play p = new Play("Write_" + n);
            // first waits out the start of the scene before tracing; between is the pause after
            // the first trace is released.
            p.Run("wait " + first.ToString(CultureInfo.InvariantCulture)).Run(trace).Run("up", "wait " + between.ToString(CultureInfo.InvariantCulture)).Run(trace).Run("up", "wait 10");
            for (int i = 1; i <= n; i++) p.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} 0.3", (i - (n + 1) / 2f) * 1.5f), "wait 3.2");
            p.Run("wait 25");
            // Unlike the 1-5 tests, an error anywhere in the run fails the test.
            Assert.Empty(p.Errors);
            foreach (string line in expected) Assert.Contains(line, p.Lines);
            Assert.True(p.IndexOf("audio Audios/common/dub_card") < p.IndexOf("audio Audios/common/dub_num" + n));
            Assert.True(p.Has("android StartLevel Write_" + n));
            int finish = p.IndexOf("android FinishLevel Write_" + n), loading = p.IndexOf("scene Write_Loading");
            Assert.True(p.IndexOf("log CompleteLevel") < finish && finish < loading);
            // A puzzle scene must be printed after the loading scene.
            Assert.Contains(p.Lines.Skip(loading), l => l == "scene Write_Ping" || l == "scene Write_Ping1");
            Assert.Equal(n - 1, Write_Pin.NumIndex);
            Assert.Equal(n - 1, Write_Pin_1.NumIndex);
            return p;
        }

        [Fact]
        public void Write6LightsTheSixTwiceToThePuzzle()
        {
            Play p = PlayScene(6, 9.1f, 1.5f, Drags(1.23f, 1.36f, 0.2f, 1.9f, -0.8f, 1.2f, -1.1f, -0.3f, -0.6f, -1.5f, 0.5f, -1.5f, 1, -0.6f, 0.4f, 0.1f, -0.5f, -0.2f),
                "log StopGuide", "audio Audios/num6/num6_dub2", "audio Audios/num6/num6_dub3");
            // One EndTrigger per trace.
            Assert.Equal(2, p.Lines.Count(l => l == "log EndTrigger"));
            // The trailing space stops light1 from matching light10 to light19.
            for (int i = 1; i <= 26; i++) Assert.Contains(p.Lines, l => l.StartsWith("anim light" + i + " "));
        }

        [Fact]
        public void Write7GrowsLeavesThenPicksGrapesToThePuzzle()
        {
            PlayScene(7, 9.3f, 2, Drags(-0.91f, 1.63f, 1.1f, 1.63f, -0.3f, -1.9f), "log ShowHand", "audio Audios/num7/num7_dub3");
        }

        [Fact]
        public void Write8ClearsCloudsThenStarsToThePuzzle()
        {
            PlayScene(8, 8.7f, 1, Drags(0.58f, 0.32f, 0.75f, 1.2f, 0, 1.85f, -0.75f, 1.2f, -0.1f, 0.1f, 0.8f, -0.9f, 0, -1.9f, -0.8f, -0.9f, 0.1f, 0.1f, 0.58f, 0.32f),
                "audio Audios/num8/num8_dub2", "anim star4 2", "audio Audios/num8/num8_dub3");
        }

        [Fact]
        public void Write9WatersThenPullsTurnipsToThePuzzle()
        {
            PlayScene(9, 9.1f, 2.5f, Drags(0.7f, 0.9f, 0.5f, 1.55f, 0, 1.8f, -0.55f, 1.55f, -0.75f, 1, -0.55f, 0.45f, 0, 0.2f, 0.55f, 0.45f, 0.75f, 1, 0.7f, -0.5f, 0.5f, -1.9f),
                "audio Audios/num9/num9_dub2", "anim item7 5", "audio Audios/num9/num9_dub3");
        }

        [Fact]
        public void Write10FillsOneAndZeroTwiceToThePuzzle()
        {
            PlayScene(10, 10.3f, 0.5f, Ten(), "audio Audios/num10/num10_dub2", "audio Audios/num10/num10_dub3");
        }

        [Fact]
        public void EarlyReleaseOrLeavingPutsTheStrokeBackAndTheReturnPictureLeaves()
        {
            // Write_10 is played directly while the 1's fill image is watched.
            Play p = new Play("Write_10");
            Image part1 = GameObject.Find("part1").GetComponent<Image>();
            p.Run("wait 10.3", "drag -1.2 1.5 -1.2 0 6");
            // Halfway down the 1 (1.5 of 3 units), the fill is near one half.
            Assert.InRange(part1.fillAmount, 0.4f, 0.6f);
            p.Run("up", "wait 1");
            Assert.Equal(0, part1.fillAmount);
            // The second drag stays pressed and goes on to x -3, off the stroke.
            p.Run("drag -1.2 1.5 -1.2 0 6", "drag -1.2 0 -3 0 4");
            p.Run("wait 1");
            Assert.Equal(0, part1.fillAmount);
            // Tapping the return picture finishes the level and goes straight to the main scene.
            p.Run("up", "wait 1", "tap -7.75 2.52");
            Assert.True(p.Has("android FinishLevel Write_10"));
            Assert.True(p.Has("scene Write_Main"));
        }
    }
}
