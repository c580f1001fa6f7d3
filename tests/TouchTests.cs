// The drag-and-drop helpers no scene uses: MoveTargetTouch with MoveTargetObject, MoveTouch and
// ClickTouch, driven by the pointer.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TouchTests : EngineTest
    {
        /// <summary>
        /// Callbacks record here in the order they fire.
        /// </summary>
        readonly List<string> events = new List<string>();

        static GameObject Piece(string name, float x, float y)
        {
            GameObject go = Obj(name, x, y);
            Box(go, 1, 1);
            // Pieces get a box and a Rigidbody2D; the slot gets only a box.
            go.AddComponent<Rigidbody2D>();
            return go;
        }

        // A piece at (-2,0), a slot at (2,0) taking pieces, and the touch script.
        MoveTargetTouch Board(bool accept, bool copy = false)
        {
            Piece("piece", -2, 0);
            GameObject slot = Obj("slot", 2, 0);
            Box(slot, 1, 1);
            slot.AddComponent<MoveTargetObject>().triggerName = "piece";
            MoveTargetTouch touch = Obj("board", 0, 0).AddComponent<MoveTargetTouch>();
            touch.IsCopy = copy;
            // Condition takes any name starting with piece, so the copy named piece(Clone) passes
            // too. CheckCorrect returns the fixed accept flag.
            touch.Condition = go => go.name.StartsWith("piece");
            touch.CheckCorrect = (go, target) => accept;
            touch.MoveTargetCompleteCallback = (go, target) => events.Add("target " + go.name + " " + target.name);
            touch.MoveOriginCompleteCallback = go => events.Add("origin " + go.name);
            // Runs one frame before the pointer drives the board.
            EngineHost.Step();
            return touch;
        }

        void Drag(float x1, float x2)
        {
            EngineHost.PointerDown(Screen(x1, 0));
            // Five even moves from x1 to x2 along y = 0, between the press and the release.
            for (int i = 1; i <= 5; i++) EngineHost.PointerMove(Screen(x1 + (x2 - x1) * i / 5, 0));
            EngineHost.PointerUp();
        }

        [Fact]
        public void AcceptedDropMovesOntoTheTarget()
        {
            Board(true);
            GameObject piece = GameObject.Find("piece");
            // x 1.7 is inside the slot box (1.5 to 2.5). Nothing is reported at the release; the
            // callback fires once the piece has slid onto (2, 0).
            Drag(-2, 1.7f);
            Assert.Empty(events);
            EngineHost.Wait(1);
            Near(new Vector3(2, 0, 0), piece.transform.position);
            Assert.Equal(new[] { "target piece slot" }, events);
        }

        [Fact]
        public void DropBesideOrRefusedReturnsToOrigin()
        {
            MoveTargetTouch touch = Board(false);
            GameObject piece = GameObject.Find("piece");
            // Dropped in the open at x 0, and then on the slot with CheckCorrect refusing, the
            // piece goes back to (-2, 0) both times.
            Drag(-2, 0);
            EngineHost.Wait(1);
            Near(new Vector3(-2, 0, 0), piece.transform.position);
            Drag(-2, 1.7f);
            EngineHost.Wait(1);
            Near(new Vector3(-2, 0, 0), piece.transform.position);
            // After a refused drop, a drop in the open, with the check now accepting, goes home.
            touch.CheckCorrect = (go, target) => true;
            Drag(-2, 0);
            EngineHost.Wait(1);
            Near(new Vector3(-2, 0, 0), piece.transform.position);
            // A piece whose home is the world origin goes home too, and the pointer lets it go.
            piece.transform.position = Vector3.zero;
            Drag(0, -1);
            // The pointer move after the release must not drag the piece.
            EngineHost.PointerMove(Screen(-3, 0));
            EngineHost.Wait(1);
            Near(Vector3.zero, piece.transform.position);
            // Each of the four drops reports only its return.
            Assert.Equal(new[] { "origin piece", "origin piece", "origin piece", "origin piece" }, events);
        }

        [Fact]
        public void CopyIsDraggedAndDestroyedOnItsReturn()
        {
            Board(false, true);
            GameObject piece = GameObject.Find("piece");
            // With IsCopy, pressing and moving drags a clone named piece(Clone) to the pointer
            // while the original stays at (-2, 0). The return callback names the clone.
            EngineHost.PointerDown(Screen(-2, 0));
            EngineHost.PointerMove(Screen(0, 0));
            GameObject copy = GameObject.Find("piece(Clone)");
            Assert.NotNull(copy);
            Near(new Vector3(0, 0, 0), copy.transform.position);
            Near(new Vector3(-2, 0, 0), piece.transform.position);
            EngineHost.PointerUp();
            EngineHost.Wait(1);
            Assert.Equal(new[] { "origin piece(Clone)" }, events);
            // copy == null uses Unity's equality, which is true once the object is destroyed.
            Assert.True(copy == null);
            Assert.Null(GameObject.Find("piece(Clone)"));
        }

        [Fact]
        public void MoveTouchMovesWhatConditionAccepts()
        {
            GameObject piece = Piece("piece", -2, 0), rock = Piece("rock", 2, 0);
            MoveTouch touch = Obj("board", 0, 0).AddComponent<MoveTouch>();
            touch.MoveObjectZ = -1;
            touch.Condition = go => go.name == "piece";
            touch.MouseDownCallback = go => events.Add("down " + go.name);
            touch.MouseUpCallback = () => events.Add("up");
            // rock fails Condition, so it does not move and no down is reported, but the release
            // still calls MouseUpCallback.
            EngineHost.PointerDown(Screen(2, 0));
            EngineHost.PointerMove(Screen(1, 1));
            Near(new Vector3(2, 0, 0), rock.transform.position);
            EngineHost.PointerUp();
            EngineHost.PointerDown(Screen(-2, 0));
            EngineHost.PointerMove(Screen(-1, 1));
            // The piece follows the pointer with its z set to MoveObjectZ.
            Near(new Vector3(-1, 1, -1), piece.transform.position);
            EngineHost.PointerUp();
            EngineHost.PointerMove(Screen(0, -2));
            // After the release, a pointer move leaves the piece where it was.
            Near(new Vector3(-1, 1, -1), piece.transform.position);
            Assert.Equal(new[] { "up", "down piece", "up" }, events);
        }

        [Fact]
        public void ClickTouchReportsDownAndUp()
        {
            Piece("piece", -2, 0);
            ClickTouch touch = Obj("board", 0, 0).AddComponent<ClickTouch>();
            touch.MouseDownCallback = go => events.Add("down " + go.name);
            touch.MouseUpCallback = () => events.Add("up");
            // (-2, 0.4) is still inside the piece's unit box, so down names it. A press on empty
            // space gives only up.
            EngineHost.PointerDown(Screen(-2, 0.4f));
            EngineHost.PointerUp();
            EngineHost.PointerDown(Screen(0, 0));
            EngineHost.PointerUp();
            Assert.Equal(new[] { "down piece", "up", "up" }, events);
        }
    }
}
