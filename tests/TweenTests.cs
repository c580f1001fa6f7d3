// iTweenUtil: each call tweens its object and reports to the target's iTweenOncomplete.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Receives each completion parameter through the message method iTweenOncomplete and keeps
    /// them in order.
    /// </summary>
    public class Receiver : MonoBehaviour
    {
        public readonly List<string> Got = new List<string>();
        void iTweenOncomplete(string parameter) { Got.Add(parameter); }
    }

    public class TweenTests : EngineTest
    {
        [Fact]
        public void MoveScaleAndRotateReachTheirEndsAndReport()
        {
            GameObject go = Obj("item", 0, 0);
            Receiver target = Obj("target", 0, 0).AddComponent<Receiver>();
            iTweenUtil.MoveTo(go, target.gameObject, new Vector3(2, 1, 0), 0.5f, 0, "moved");
            iTweenUtil.ScaleTo(go, target.gameObject, new Vector3(2, 2, 1), 1, 0, "scaled");
            // The checks below find the move done by 0.6 s and the scale by 1.5 s. The rotation is
            // near 45° at 1.5 s and at 90° by 3.5 s, about 30 degrees a second.
            iTweenUtil.RotateTo(go, target.gameObject, new Vector3(0, 0, 90), 0, 30, "rotated");
            EngineHost.Wait(0.3f);
            // At 0.3 s nothing has reported, and the move is part way, with x between 0.5 and 1.5
            // of 2.
            Assert.Empty(target.Got);
            Assert.InRange(go.transform.position.x, 0.5f, 1.5f);
            EngineHost.Wait(0.3f);
            // The move ends exactly on its target, not just near it.
            Assert.Equal(new Vector3(2, 1, 0), go.transform.position);
            Assert.Equal(new[] { "moved" }, target.Got);
            EngineHost.Wait(0.9f);
            Assert.Equal(new[] { "moved", "scaled" }, target.Got);
            Assert.Equal(new Vector3(2, 2, 1), go.transform.localScale);
            Assert.InRange(go.transform.eulerAngles.z, 40, 50);
            EngineHost.Wait(2);
            Assert.Equal(90, go.transform.eulerAngles.z, 2);
            Assert.Equal(new[] { "moved", "scaled", "rotated" }, target.Got);
        }
    }
}
