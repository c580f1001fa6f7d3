// Test helper: an empty scene with a main camera, for tests that make their objects themselves.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public abstract class EngineTest
    {
        protected readonly List<string> Lines = new List<string>();
        protected readonly GameObject Camera;

        protected EngineTest()
        {
            // Every line the host prints (audio, log, url, android) is collected, so tests can
            // assert on the order of events.
            EngineHost.Print = Lines.Add;
            // A scene whose builder makes nothing is registered and loaded, so each test makes its
            // own objects.
            EngineHost.RegisterScene("Empty", () => { });
            EngineHost.RegisterLayer("Path", 8);
            EngineHost.LoadScene("Empty");
            // A fixed seed makes the random values repeat from run to run.
            Random.InitState(1);
            Camera = new GameObject("Main Camera") { tag = "MainCamera" };
            // With the camera at x and y 0, screen centre (832, 384) is the world origin, and 2 ×
            // 3.84 / 768 = 0.01 world units per pixel is the 100 pixels per unit the Screen helper
            // uses.
            Camera.transform.position = new Vector3(0, 0, -10);
            Camera.AddComponent<Camera>();
        }

        // World point (x, y) to screen pixels under the main camera at (0, 0, -10).
        protected static Vector2 Screen(float x, float y) { return new Vector2(832 + 100 * x, 384 + 100 * y); }

        protected static GameObject Obj(string name, float x, float y, params System.Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        protected static BoxCollider2D Box(GameObject go, float w, float h)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            return box;
        }

        /// <summary>
        /// The default tolerance of 0.02 world units is two pixels under this camera.
        /// </summary>
        protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.02f)
        {
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
        }
    }
}
