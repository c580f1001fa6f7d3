// Jobs 1-8 and 22 (Write_Learn): the menu scenes played through the host's layouts.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The wait after a tap that turns a book page, before the next step may act on the new
        /// page.
        /// </summary>
        const string Turn = "wait 2.5";

        // Write_Main with the privacy consent given and the first tag shown.
        static Play Menu()
        {
            return new Play("Write_Main").Run("button ClickAgree", "wait 1.5");
        }

        // The right answer of the parental gate on screen.
        static string Answer()
        {
            // The gate shows a product and one of its factors; the answer is the other factor, for
            // example 12 and 3 give "button OnClickAnswer 4".
            int product = int.Parse(GameObject.Find("textQuestion1").GetComponent<Text>().text);
            return "button OnClickAnswer " + product / int.Parse(GameObject.Find("textQuestion2").GetComponent<Text>().text);
        }

        /// <summary>
        /// Each page turn prints this animation line once, so the count tells whether a tap reached
        /// the book or was taken by a panel.
        /// </summary>
        static int Turns(Play p) { return p.Lines.Count(l => l == "anim OpeningBook 1"); }

        [Fact]
        public void SplashLoadsTheMenu()
        {
            Play p = new Play("NumStart").Run("wait 0.9");
            // At 0.9 s only the splash animation has played; by 1.1 s the menu scene is requested.
            Assert.True(p.Has("anim qidong 1") && !p.Has("scene Write_Main"));
            p.Run("wait 0.2");
            Assert.True(p.Has("scene Write_Main"));
        }

        [Fact]
        public void PrivacyPanelHoldsTheMenuUntilAgreed()
        {
            Play p = new Play("Write_Main").Run("wait 1.5", "tap 0 0", "button ClickReject", "look textMsg");
            Assert.True(p.Has("url http://www.appsite.example/privacy_hanzi.html"));
            Assert.Contains(p.Lines, l => l.StartsWith("look textMsg") && l.Contains("《隐私政策》"));
            p.Run("button OnClickCancel", "tap 0 0", "look PanelPrivacy(Clone)");
            Assert.Contains(p.Lines, l => l.StartsWith("look PanelPrivacy(Clone)"));
            // No tag is logged while the privacy panel is up, so the menu has not started.
            Assert.False(p.Has("log tag_1"));
            p.Run("button ClickAgree", "tap 0 0");
            Assert.True(p.Has("audio Audios/num_title/title_1"));
            p.Run("wait 2.1");
            Assert.True(p.Has("scene Write_Learn"));
            // The tap at (-7.75, 2.52) is the return picture of Write_Learn, giving the second
            // load of Write_Main.
            p.Run("tap -7.75 2.52", "wait 2");
            Assert.Equal(2, p.Lines.Count(l => l == "scene Write_Main"));
            // The privacy page is opened only once, by the first reject, not by the cancel or the
            // later visits.
            Assert.Single(p.Lines, "url http://www.appsite.example/privacy_hanzi.html");
            Assert.Empty(p.Errors);
        }

        [Fact]
        public void BookPagesWrapAndTheSavedPageShowsFirst()
        {
            // Tapping the left page on page 1 wraps round to page 10.
            Play p = Menu().Run("tap -5 0", Turn, "look tag_10", "look page_num");
            Assert.True(p.Has("look page_num at (0, -3) scale (1, 1) sprite Sprites/page_10"));
            Assert.Contains(p.Lines, l => l.StartsWith("look tag_10"));
            p.Run("tap 5 0", Turn, "look page_num", "tap -5 0", Turn);
            Assert.True(p.Has("look page_num at (0, -3) scale (1, 1) sprite Sprites/page_1"));
            // Restarting the menu must show the saved page 10 and its tag again, so each appears
            // twice in all.
            Host.Start("Write_Main", 1);
            p.Run("wait 1.5", "look tag_10", "look page_num");
            Assert.Equal(2, p.Lines.Count(l => l.StartsWith("look tag_10")));
            Assert.Equal(2, p.Lines.Count(l => l == "look page_num at (0, -3) scale (1, 1) sprite Sprites/page_10"));
        }

        [Fact]
        public void TappingTheTagLearnsItsNumber()
        {
            // Tapping right turns to tag 2; tapping the middle plays its title and goes through
            // Write_Loading first.
            Play p = Menu().Run("tap 5 0", Turn, "tap 0 0", "wait 1.1");
            Assert.True(p.Has("audio Audios/num_title/title_2") && p.Has("scene Write_Loading"));
            Assert.False(p.Has("scene Write_Learn"));
            p.Run("wait 1.1");
            // Write_Learn comes after the second 1.1 s, and the scene starts before its begin
            // audio for number 2.
            Assert.True(p.IndexOf("scene Write_Learn") < p.IndexOf("audio Audios/learn/begin_2"));
        }

        [Fact]
        public void SettingsBehindTheGate()
        {
            Play p = Menu().Run("button OnClickSetting");
            // While the settings panel is open, the tap at (5, 0) opens the privacy page and does
            // not turn the book.
            p.Run(Answer(), "wait 0.3", "tap 5 0", "wait 0.1");
            Assert.True(p.Has("url http://www.appsite.example/privacy_nologin.html"));
            Assert.Equal(1, Turns(p));
            p.Run("button ClickClose", "tap 5 0", Turn);
            Assert.Equal(2, Turns(p));
            // After answer 9 the gate closes, and the next tap turns the page again.
            p.Run("button OnClickSetting", "button OnClickAnswer 9", "wait 0.3", "tap 5 0", Turn);
            Assert.Equal(3, Turns(p));
            p.Run("button OnClickSetting", "button OnBtnClose", "wait 0.1", "tap 5 0", Turn);
            Assert.Equal(4, Turns(p));
            Assert.Empty(p.Errors);
        }

        [Fact]
        public void HelpBehindTheGate()
        {
            Play p = Menu().Run("button ShowHelp", "tap 5 0");
            Assert.Equal(1, Turns(p));
            // After the right answer, the tap at (5, 0) opens the chat link, and the page count
            // reaches 2.
            p.Run(Answer(), "wait 0.3", "tap 5 0");
            Assert.True(p.Has("url mqq://im/chat?chat_type=wpa&uin=123456789& version=1&src_type=web"));
            Assert.Equal(2, Turns(p));
        }

        [Fact]
        public void LoadingLoadsTheNamedSceneAfterASecond()
        {
            // The static name is set before the scene starts, because the scene reads it to choose
            // what to load.
            Write_Loading.curGameName = "Write_Main";
            Play p = new Play("Write_Loading").Run("wait 0.9");
            Assert.False(p.Has("scene Write_Main"));
            p.Run("wait 0.2");
            Assert.True(p.Has("scene Write_Main"));
        }

        [Fact]
        public void LearnPatrolsThenTeachesAndLeavesForItsScene()
        {
            // Index 2 stands for number 3, as the names ani_num_3, step_3_1 and Write_3 below
            // show.
            Write_Learn.showNumIndex = 2;
            Play p = new Play("Write_Learn").Run("wait 0.5", "tap 0 0", "wait 0.6", "look ani_num_3", "wait 0.3", "look ani_num_3");
            Assert.False(p.Has("audio Audios/learn/ao"));
            Assert.Equal(2, p.Lines.Where(l => l.StartsWith("look ani_num_3")).Distinct().Count());
            p.Run("tap 0 0", "wait 10.5");
            foreach (string step in new[] { "audio Audios/learn/ao", "audio Audios/learn/step_3_1", "anim class_1_5 3", "audio Audios/learn/step_3_2", "audio Audios/learn/learn_again", "scene Write_Loading" })
                Assert.True(p.Has(step), step);
            // Write_3 is not yet requested when the teaching ends; Write_Loading takes another 1.1
            // s to load it.
            Assert.DoesNotContain(p.Lines, l => l.Contains("Write_3"));
            p.Run("wait 1.1");
            Assert.True(p.Has("scene Write_3"));
        }

        [Fact]
        public void LearnReturnPictureLoadsTheMenu()
        {
            Play p = new Play("Write_Learn").Run("tap -7.75 2.52");
            Assert.True(p.Has("scene Write_Main"));
        }
    }
}
