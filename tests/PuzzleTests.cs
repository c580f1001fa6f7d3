// Jobs 20-22: the magic-box and rocket puzzles, played from load back to the book.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PuzzleTests
    {
        // Each piece lies at (1.5 + i, -3); its slot is around the outline at (-3, 0.5).
        static readonly string[] Pieces =
        {
            "drag 1.5 -3 -3.5 1", "up", "drag 2.5 -3 -2.5 1", "up",
            "drag 3.5 -3 -3.5 0", "up", "drag 4.5 -3 -2.5 0", "up",
        };

        static int Count(Play p, string line) { return p.Lines.Count(l => l == line); }

        /// <summary>
        /// Back to the book means both the loading scene and the main scene were printed.
        /// </summary>
        static bool BackToBook(Play p)
        {
            return p.Has("scene Write_Loading") && p.Has("scene Write_Main");
        }

        // Plays the four pieces in, checks one end object comes a second, taps the first, waits for all to pop.
        static void PlayThrough(Play p, float openAfter, float endsAfter, string endName, string pop)
        {
            // Pieces are dragged only after openAfter seconds, and each is released at once. After
            // 0.9 s, all four have made the right sound.
            p.Run("wait " + openAfter);
            p.Run(Pieces);
            p.Run("wait 0.9");
            Assert.Equal(4, Count(p, "audio Audios/pin/touch_right"));
            Assert.True(p.Has("audio Audios/pin/finish_effect"));
            p.Run("wait " + endsAfter);
            // Counts the end objects before and after one more second, to see exactly one new one.
            int shown = EngineHost.Objects.Count(o => o.name == endName);
            p.Run("wait 1");
            Assert.Equal(shown + 1, EngineHost.Objects.Count(o => o.name == endName));
            // A tap at (-0.5, -3) pops once within 2 s and the scene stays. 45 s later, 25 pops
            // have sounded and the book is loaded.
            p.Run("tap -0.5 -3", "wait 2");
            Assert.Equal(1, Count(p, pop));
            Assert.False(p.Has("scene Write_Loading"));
            p.Run("wait 45");
            Assert.Equal(25, Count(p, pop));
            Assert.True(BackToBook(p));
            // ShowIndex is 1 after finishing but 0 after the return picture; PlayerPrefs was
            // cleared when the Play started.
            Assert.Equal(1, PlayerPrefs.GetInt("ShowIndex"));
            Assert.Empty(p.Errors);
        }

        [Fact]
        public void MagicBoxPuzzlePlaysBackToTheBook()
        {
            // Both full runs use seed 3; the other tests use the default of 1.
            Play p = new Play("Write_Ping", 3);
            PlayThrough(p, 10, 7, "EndGift(Clone)", "audio Audios/pin/au_pang");
            // The opening animation plays before any piece is placed.
            Assert.True(p.IndexOf("anim MagicBox 6") < p.IndexOf("audio Audios/pin/touch_right"));
        }

        [Fact]
        public void RocketPuzzlePlaysBackToTheBook()
        {
            Play p = new Play("Write_Ping1", 3);
            PlayThrough(p, 4, 11.5f, "EndRocket(Clone)", "audio Audios/gift/au_pao");
            Assert.True(p.IndexOf("audio Audios/pin/leidian") < p.IndexOf("audio Audios/pin/touch_right"));
        }

        [Fact]
        public void PieceDroppedAwayStaysUnfixedAndCanBeDraggedAgain()
        {
            Play p = new Play("Write_Ping");
            // Piece 1 dropped at (0, 2), away from its slot, stays there without the right sound.
            // It can then be picked up from there and placed.
            p.Run("wait 10", "drag 1.5 -3 0 2", "up", "wait 1");
            Assert.Equal(new Vector2(0, 2), (Vector2)GameObject.Find("pin_1").transform.position);
            Assert.False(p.Has("audio Audios/pin/touch_right"));
            p.Run("drag 0 2 -3.5 1", "up", "wait 1");
            Assert.True(p.Has("audio Audios/pin/touch_right"));
            Assert.Equal(new Vector2(-3.5f, 1), (Vector2)GameObject.Find("pin_1").transform.position);
        }

        [Fact]
        public void ReturnPictureLoadsTheBook()
        {
            // The return picture is at (-7.75, 2.72) in both puzzle scenes.
            foreach (string scene in new[] { "Write_Ping", "Write_Ping1" })
            {
                Play p = new Play(scene);
                p.Run("wait 1", "tap -7.75 2.72", "wait 1.5");
                Assert.True(BackToBook(p));
                Assert.Equal(0, PlayerPrefs.GetInt("ShowIndex"));
            }
        }
    }
}
