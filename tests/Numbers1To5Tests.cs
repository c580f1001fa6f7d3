// The tracing scenes Write_1 … Write_5 played through the host from their load to the puzzle's
// load (jobs 9-13 with the cards, the statistics and NumIndex), and an early release or leaving the
// stroke putting the stroke and its items back.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a fresh Play, which clears PlayerPrefs and restarts the host at the scene,
    /// then feeds it text commands; the checks mostly compare where printed lines fall with
    /// IndexOf.
    /// </summary>
    public class Numbers1To5Tests
    {
        // One move a frame along the circle round (cx, cy) of radius r, from angle a0 to a1 by `step` degrees.
        static IEnumerable<string> Arc(float cx, float cy, float r, float a0, float a1, float step)
        {
            // The move count is the span over the step, rounded: Arc(0, 1.48, 1, 180, -100, 20)
            // gives 280 / 20 = 14 moves, clockwise because a1 lies below a0.
            int n = (int)System.Math.Round(System.Math.Abs(a1 - a0) / step);
            // Counting from 1 leaves out the start angle, so callers press there first; "down -1
            // 1.48" is the 180° point of a unit circle round (0, 1.48). The last move lands on a1
            // exactly.
            for (int i = 1; i <= n; i++)
            {
                double a = (a0 + (a1 - a0) * i / n) * System.Math.PI / 180;
                // The invariant culture keeps a dot as the separator on any machine, and two
                // decimals give lines such as "move 1.00 1.48" for the 0° point.
                yield return string.Format(CultureInfo.InvariantCulture, "move {0:0.00} {1:0.00}", cx + r * System.Math.Cos(a), cy + r * System.Math.Sin(a));
            }
        }

        /// <summary>
        /// Wraps plain commands as a sequence so they can sit beside Arc results in PlayScene's
        /// params array.
        /// </summary>
        static IEnumerable<string> Lines(params string[] lines) { return lines; }

        // Plays the scene with the input, then taps its n cards and waits; checks the way out.
        static Play PlayScene(int n, params IEnumerable<string>[] input)
        {
            // NumIndex is static, so setting -1 first lets the checks at the end prove that this
            // run set it.
            Write_Pin.NumIndex = Write_Pin_1.NumIndex = -1;
            Play p = new Play("Write_" + n);
            p.Run(input.SelectMany(i => i).ToArray());
            p.Run("wait 13");
            for (int i = 1; i <= n; i++)
                p.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} 0.3", (i - (n + 1) / 2f) * 1.5f), "wait 3.5");
            p.Run("wait 20");
            int loading = p.IndexOf("scene Write_Loading");
            Assert.True(loading > 0, "no Write_Loading");
            // Only the lines printed before the loading scene are checked for errors.
            Assert.DoesNotContain(p.Lines.Take(loading), l => l.StartsWith("error"));
            Assert.True(p.IndexOf("android StartLevel Write_" + n) > 0);
            // The card prompt is heard before the number's own dub, CompleteLevel is logged before
            // FinishLevel, and FinishLevel comes before the loading scene.
            Assert.True(p.IndexOf("audio Audios/common/dub_card") < p.IndexOf("audio Audios/common/dub_num" + n));
            Assert.True(p.IndexOf("log CompleteLevel") < p.IndexOf("android FinishLevel Write_" + n));
            Assert.True(p.IndexOf("android FinishLevel Write_" + n) < loading);
            Assert.Contains(EngineHost.SceneName, new[] { "Write_Ping", "Write_Ping1" });
            // Both puzzle counters end zero-based, so Write_3 leaves 2.
            Assert.Equal(n - 1, Write_Pin.NumIndex);
            Assert.Equal(n - 1, Write_Pin_1.NumIndex);
            return p;
        }

        [Fact]
        public void Write1_DrawTheOneThenCreamTheCake()
        {
            // The first drag traces the 1 from top to bottom in 12 steps. The second drag is still
            // held when cream3 is looked at.
            Play p = PlayScene(1, Lines("wait 6.5", "drag 0 2.4 0 -1.2 12", "wait 0.5", "up", "wait 1",
                "drag 0 2.5 0 -1.8 14", "wait 1", "look cream3", "up"));
            Assert.True(p.Has("log OnFillComplete") && p.Has("log 到达最后"));
            Assert.True(p.Has("look cream3 at (0, -1.1) scale (1, 1)"));
            Assert.True(p.Has("audio Audios/num1/eatcake2"));
        }

        [Fact]
        public void Write2_DrillTheTwoThenLayTheRail()
        {
            // The 2 is traced twice: a clockwise arc from 180° to -100°, a diagonal to (-1.1,
            // -1.2), then the base to the right. The second pass pauses at 0° and again before the
            // base.
            Play p = PlayScene(2, Lines("wait 6.5", "down -1 1.48"), Arc(0, 1.48f, 1, 180, -100, 20),
                Lines("move -0.2 0.2", "move -0.4 -0.1", "move -0.6 -0.4", "move -0.8 -0.75", "move -1.1 -1.2",
                    "move -0.7 -1.2", "move -0.3 -1.2", "move 0.1 -1.2", "move 0.5 -1.2", "move 0.9 -1.2", "move 1.3 -1.2",
                    "look stones", "look stone7", "up", "wait 1", "down -1 1.48"),
                Arc(0, 1.48f, 1, 180, 0, 30), Lines("wait 1"), Arc(0, 1.48f, 1, 0, -90, 30),
                Lines("wait 1.5", "move -0.3 0.02", "move -0.6 -0.4", "move -0.9 -0.9", "move -1.1 -1.2", "wait 0.5",
                    "move -0.6 -1.2", "move -0.1 -1.2", "move 0.4 -1.2", "move 1 -1.2", "wait 1", "up"));
            // stone7 prints no look line at all, while stones sits at the origin at full scale.
            Assert.True(p.Has("look stones at (0, 0) scale (1, 1)") && !p.Lines.Any(l => l.StartsWith("look stone7")));
            Assert.True(p.IndexOf("audio Audios/num2/num2_dub2") < p.IndexOf("anim hct 1"));
            Assert.True(p.Has("audio Audios/num2/connect"));
        }

        [Fact]
        public void Write3_DigThenWaterTheThree()
        {
            // Two bowls of radius 0.9 meet at (0, 0.2). The upper one runs round (0, 1.1) from
            // 180° to -90°; after a fresh press, the lower one runs round (0, -0.7) from 90° to
            // -180°.
            Play p = PlayScene(3, Lines("wait 8", "down -0.9 1.1"), Arc(0, 1.1f, 0.9f, 180, 0, 30), Lines("wait 1"),
                Arc(0, 1.1f, 0.9f, 0, -90, 30), Lines("wait 1.5", "up", "down 0 0.2"), Arc(0, -0.7f, 0.9f, 90, 0, 30),
                Lines("wait 1.5"), Arc(0, -0.7f, 0.9f, 0, -180, 30), Lines("wait 1", "up"));
            Assert.True(p.IndexOf("audio Audios/num3/num3_dub2") < p.IndexOf("anim flower 2"));
            Assert.True(p.Has("audio Audios/num3/num3_dub3"));
        }

        [Fact]
        public void Write4_SnowThenSleighTheFour()
        {
            string[] across = { "move -1 -0.4", "move -0.5 -0.4", "move 0 -0.4", "move 0.5 -0.4", "move 1 -0.4", "move 1.3 -0.4" };
            // stroke1 is the slanted line, across is the bar at y -0.4, and stroke2 is the upright
            // at x 0.66. The second round repeats them and looks at sleigh before the bar is
            // released.
            string[] stroke1 = { "drag -0.2 1.9 -1.3 -0.4 8", "wait 0.5" }, stroke2 = { "drag 0.66 1.76 0.66 -1.7 8", "wait 0.5", "up", "wait 1" };
            Play p = PlayScene(4, Lines("wait 8"), stroke1, across, Lines("wait 0.5", "up"), stroke2,
                stroke1, across, Lines("look sleigh", "wait 0.5", "up", "wait 1"), stroke2);
            Assert.True(p.IndexOf("audio Audios/num4/num4_dub2") < p.IndexOf("look sleigh at (1, -0.4) scale (1, 1)"));
            Assert.True(p.Has("audio Audios/num4/num4_dub3"));
        }

        [Fact]
        public void Write5_SowThenHarvestTheFive()
        {
            // The upright from (-0.4, 2) to (-0.4, 0.55) runs into an arc round (0.1, -0.4). The
            // arc starts at its 120° point, about (-0.4, 0.47), and takes 285 / 15 = 19 moves. The
            // top bar then runs from x -0.4 to 1.4.
            IEnumerable<string> strokes = Lines("down -0.4 2", "move -0.4 1.7", "move -0.4 1.4", "move -0.4 1.1", "move -0.4 0.8", "move -0.4 0.55")
                .Concat(Arc(0.1f, -0.4f, 1, 120, -165, 15))
                .Concat(Lines("up", "wait 0.5", "down -0.4 2", "move -0.2 2", "move 0 2", "move 0.2 2", "move 0.4 2", "move 0.6 2",
                    "move 0.8 2", "move 1 2", "move 1.2 2", "move 1.4 2", "up", "wait 2")).ToList();
            // strokes was made into a list once, so both passes send the same commands.
            Play p = PlayScene(5, Lines("wait 8"), strokes, strokes);
            Assert.True(p.IndexOf("anim item5 1") < p.IndexOf("audio Audios/num5/num5_dub2"));
            Assert.True(p.IndexOf("audio Audios/num5/harvester") < p.IndexOf("audio Audios/num5/num5_dub3"));
        }

        [Fact]
        public void Write1_EarlyReleaseOrLeavingPutsTheStrokeBack()
        {
            // Played without PlayScene, so no cards are tapped and NumIndex is not checked.
            Play p = new Play("Write_1");
            // A half drag is looked at while held and again after its release. A second half drag
            // slides out to x 2 before its look. Then come the full stroke and a short cream drag
            // released at 0.3.
            p.Run("wait 6.5", "drag 0 2.4 0 0.5 6", "look imgPath", "up", "wait 1", "look imgPath",
                "drag 0 2.4 0 0.5 6", "move 2 0.5", "wait 1", "look imgPath", "up",
                "drag 0 2.4 0 -1.2 12", "wait 0.5", "up", "wait 1", "drag 0 2.5 0 0.3 8", "look cream1", "up", "wait 1.5", "look cream", "look cream1");
            string fill = "look imgPath at (0, 0.4) scale (0.01, 0.01) fill ";
            // imgPath's fill reads 0.47 while held partway, 0 after the release, and 0 after
            // leaving the stroke while still pressed.
            Assert.Equal(new[] { fill + "0.47", fill + "0", fill + "0" }, p.Lines.Where(l => l.StartsWith(fill)));
            Assert.True(p.Has("log OnFillComplete"));
            // cream1 has grown to 0.27 during the short drag. After the release, cream is back at
            // (0, 2.51) and cream1 has shrunk to 0.
            Assert.Equal(new[] { "look cream1 at (0, 0.7) scale (0.27, 0.27)", "look cream at (0, 2.51) scale (1, 1)", "look cream1 at (0, 0.7) scale (0, 0)" },
                p.Lines.Where(l => l.StartsWith("look cream")));
            Assert.Empty(p.Errors);
        }
    }
}
