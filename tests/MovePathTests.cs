// LinearMovePath and RadialMovePath: the item goes to where a ray from the touch meets a path
// collider on the named layer; meeting the collider named "movePathEnd" completes the move.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MovePathTests : EngineTest
    {
        readonly List<string> completed = new List<string>();

        static GameObject PathPiece(string name, float x, float y, float w, float h)
        {
            GameObject go = Obj(name, x, y);
            go.layer = 8;
            Box(go, w, h);
            return go;
        }

        // A vertical path at x = 0 (y -2..2) ending in "movePathEnd" above it; a collider on the
        // Default layer between the touch and the path is passed through.
        [Fact]
        public void LinearItemFollowsThePathToItsEnd()
        {
            PathPiece("path", 0, 0, 0.2f, 4);
            PathPiece("movePathEnd", 0, 2.5f, 0.2f, 0.5f);
            Box(Obj("decoy", 0.3f, 1), 0.1f, 0.1f);
            GameObject item = Obj("item", 0, -2);
            LinearMovePath mover = Obj("mover", 0, 0).AddComponent<LinearMovePath>();
            mover.moveItem = item;
            mover.layerName = "Path";
            mover.moveType = LinearMovePath.LinearMoveType.Vertical;
            mover.OnMoveComplete = go => completed.Add(go.name);
            EngineHost.Step();

            mover.Move(new Vector3(0.5f, 1, 0));
            Near(new Vector3(0.1f, 1, 1), item.transform.position);
            mover.Move(new Vector3(-0.6f, -1, 0));
            Near(new Vector3(-0.1f, -1, 1), item.transform.position);
            Assert.Empty(completed);
            mover.Move(new Vector3(0.5f, 2.5f, 0));
            Assert.Equal(new[] { "mover" }, completed);
            Near(new Vector3(-0.1f, -1, 1), item.transform.position);
        }

        // Rays from the touch towards the centre (0,0), then away from it, meet a bar at y = 1
        // (0.9..1.1); an end post at x = 1 completes.
        [Fact]
        public void RadialItemFollowsThePathToItsEnd()
        {
            PathPiece("path", 0, 1, 1, 0.2f);
            PathPiece("movePathEnd", 1, 0, 0.2f, 1);
            GameObject item = Obj("item", 0, -2);
            RadialMovePath mover = Obj("mover", 0, 0).AddComponent<RadialMovePath>();
            mover.moveItem = item;
            mover.layerName = "Path";
            mover.OnMoveComplete = go => completed.Add(go.name);
            EngineHost.Step();

            mover.Move(new Vector3(0, 1.8f, 0));
            Near(new Vector3(0, 1.1f, 1), item.transform.position);
            mover.Move(new Vector3(0, 0.5f, 0));
            Near(new Vector3(0, 0.9f, 1), item.transform.position);
            Assert.Empty(completed);
            mover.Move(new Vector3(1.8f, 0, 0));
            Assert.Equal(new[] { "mover" }, completed);
            Near(new Vector3(0, 0.9f, 1), item.transform.position);
        }
    }
}
