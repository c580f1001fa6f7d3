// The message box and the parental gate, made in the test as their prefabs hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Panels are built by hand with the children and sprites their behaviours read; calls records
    /// the callbacks in order.
    /// </summary>
    public class UiTests : EngineTest
    {
        readonly List<string> calls = new List<string>();
        MessageBoxBehaviour box;

        GameObject Child(GameObject parent, string name)
        {
            // A RectTransform child kept at its local place under the parent.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        MessageBoxBehaviour Box()
        {
            GameObject panel = new GameObject("PanelMessage", typeof(RectTransform));
            // The panel starts inactive, so the box stays hidden until a Show call activates it.
            panel.SetActive(false);
            box = panel.AddComponent<MessageBoxBehaviour>();
            box.Title = Child(panel, "Title");
            box.textMsg = Child(panel, "Text").AddComponent<Text>();
            box.btnCancel = Child(panel, "Cancel");
            box.btnConfirm = Child(panel, "Confirm");
            box.btnCancel2 = Child(panel, "Cancel2");
            // Images on the title and buttons let the tests read back the sprite each Show call
            // sets.
            foreach (GameObject go in new[] { box.Title, box.btnCancel, box.btnConfirm, box.btnCancel2 }) go.AddComponent<Image>();
            // The checks compare sprite names with these resource paths.
            box.sTitle = Resources.Load<Sprite>("ui/title");
            box.sConfirm = Resources.Load<Sprite>("ui/ok");
            box.sCancel = Resources.Load<Sprite>("ui/no");
            return box;
        }

        void Shown(string text, bool cancel, bool confirm, bool cancel2)
        {
            Assert.True(box.gameObject.activeSelf && box.IsShowMsgBox);
            Assert.Equal(text, box.textMsg.text);
            Assert.Equal(new[] { cancel, confirm, cancel2 }, new[] { box.btnCancel.activeSelf, box.btnConfirm.activeSelf, box.btnCancel2.activeSelf });
        }

        static string SpriteOf(GameObject go) { return go.GetComponent<Image>().sprite.name; }

        [Fact]
        public void MsgBoxAndErrShowOneButtonThatCancels()
        {
            // A plain message shows only Cancel, placed at (0, -180) with the ok sprite. It uses
            // the chosen alignment and the title sprite loaded from the given path.
            Box().ShowMsgBox("hello", () => calls.Add("cancel"), TextAnchor.UpperLeft, null, "ui/special");
            Shown("hello", true, false, false);
            Assert.Equal(TextAnchor.UpperLeft, box.textMsg.alignment);
            Assert.Equal(new Vector3(0, -180, 0), box.btnCancel.transform.localPosition);
            Assert.Equal("ui/ok", SpriteOf(box.btnCancel));
            Assert.Equal("ui/special", SpriteOf(box.Title));
            // Cancel hides the panel, clears IsShowMsgBox and calls the cancel callback once.
            box.OnClickCancel();
            Assert.False(box.gameObject.activeSelf || box.IsShowMsgBox);
            Assert.Equal(new[] { "cancel" }, calls);

            // ShowErr shows the same single button with the default title, and its cancel adds no
            // call.
            box.ShowErr("oops", "detail");
            Shown("oops", true, false, false);
            Assert.Equal("ui/title", SpriteOf(box.Title));
            box.OnClickCancel();
            Assert.False(box.gameObject.activeSelf);
            Assert.Equal(new[] { "cancel" }, calls);
        }

        [Fact]
        public void ConfirmBoxShowsTwoButtonsEachCallingBack()
        {
            // A confirm box hides Cancel and shows Confirm with the given sprite and Cancel2 with
            // the no sprite.
            Box().ShowConfirmBox("sure?", () => calls.Add("confirm"), () => calls.Add("cancel"), TextAnchor.MiddleCenter, "ui/yes");
            Shown("sure?", false, true, true);
            Assert.Equal("ui/yes", SpriteOf(box.btnConfirm));
            Assert.Equal("ui/no", SpriteOf(box.btnCancel2));
            box.OnClickConfirm();
            Assert.False(box.gameObject.activeSelf || box.IsShowMsgBox);
            // Shown again with default arguments, Cancel calls the cancel callback, so calls holds
            // confirm then cancel.
            box.ShowConfirmBox("again", () => calls.Add("confirm"), () => calls.Add("cancel"));
            box.OnClickCancel();
            Assert.Equal(new[] { "confirm", "cancel" }, calls);
        }

        [Fact]
        public void EmptyMessageShowsNothing()
        {
            // Empty and null messages both leave the panel hidden and only log. The first printed
            // line is skipped.
            Box().ShowMsgBox("");
            box.ShowConfirmBox(null, () => calls.Add("confirm"));
            Assert.False(box.gameObject.activeSelf || box.IsShowMsgBox);
            Assert.Equal(new[] { "log ShowMsgBox(string msg):msg is empty", "log ShowConfirmBox(string msg):msg is empty" }, Lines.ToArray()[1..]);
        }

        // The gate asks "Q1 / Q2 = ?" with a one-digit answer.
        ParentalgateBehaviour Gate(out int answer)
        {
            GameObject go = new GameObject("ParentalgateUI", typeof(RectTransform));
            // Stays inactive until ShowParentalgate activates it.
            go.SetActive(false);
            ParentalgateBehaviour gate = go.AddComponent<ParentalgateBehaviour>();
            gate.textQuestion1 = Child(go, "Q1").AddComponent<Text>();
            gate.textQuestion2 = Child(go, "Q2").AddComponent<Text>();
            gate.textAnswer = Child(go, "A").AddComponent<Text>();
            gate.ShowParentalgate(() => calls.Add("correct"), () => calls.Add("cancel"));
            Assert.True(go.activeSelf && gate.IsShowParentalgate);
            // The answer is the integer quotient of the two shown numbers, checked to be one digit
            // from 1 to 9.
            answer = int.Parse(gate.textQuestion1.text) / int.Parse(gate.textQuestion2.text);
            Assert.InRange(answer, 1, 9);
            return gate;
        }

        [Fact]
        public void GateRightAnswerCallsBackAndCloses()
        {
            int answer;
            ParentalgateBehaviour gate = Gate(out answer);
            // The pressed digit is shown. After 0.5 s the correct callback has run and the gate
            // object is destroyed, which gate == null detects.
            gate.OnClickAnswer(answer);
            Assert.Equal(answer.ToString(), gate.textAnswer.text);
            EngineHost.Wait(0.5f);
            Assert.Equal(new[] { "correct" }, calls);
            Assert.True(gate == null);
        }

        [Fact]
        public void GateWrongAnswerOrCloseCancels()
        {
            int answer;
            ParentalgateBehaviour gate = Gate(out answer);
            // answer % 9 + 1 is never the answer for 1 to 9 (9 gives 1, 3 gives 4). A wrong answer
            // hides the gate but leaves it in place.
            gate.OnClickAnswer(answer % 9 + 1);
            EngineHost.Wait(0.5f);
            Assert.False(gate.gameObject.activeSelf || gate.IsShowParentalgate);
            Assert.Equal(new[] { "cancel" }, calls);

            gate = Gate(out answer);
            // Close takes one frame to destroy the gate, and it calls cancel.
            gate.OnBtnClose();
            EngineHost.Step();
            Assert.True(gate == null);
            Assert.Equal(new[] { "cancel", "cancel" }, calls);
        }
    }
}
