// Layouts of the tracing scenes Write_6 to Write_10 and the turnip prefab. Every number is drawn
// around the middle of the screen; each stroke is a band collider along its centre line (nodes in
// world units, area1 sits at the origin), its move path a band of the same line on the Path layer.
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterNumbers6To10()
        {
            EngineHost.RegisterScene("Write_6", Write6To10);
            EngineHost.RegisterScene("Write_7", Write7To10);
            EngineHost.RegisterScene("Write_8", Write8To10);
            EngineHost.RegisterScene("Write_9", Write9To10);
            EngineHost.RegisterScene("Write_10", Write10To10);
            EngineHost.RegisterPrefab("Prefabs/turnip", () => { GameObject t = Obj("turnip"); Add<SpriteRenderer>(t); return t; });
        }

        // The part every number scene shares: camera, background with area1 (returned, grown in after
        // the teaching) and area2 (the card area, one screen to the right), parts and teaching on the
        // canvas, the walking number, the audio sources, the statistics and the scene's manager.
        static GameObject NumberSceneBase6To10<T>(int n, int strokes, out GameObject parts) where T : BaseNumManager
        {
            MainCamera();
            GameObject bg = Obj("num_bg");
            GameObject area1 = Obj("area1", 0, 0, bg);
            area1.transform.localScale = Vector3.zero;
            GameObject area2 = Obj("area2", 16.64f, 0, bg);
            Add<CardManager>(area2);
            for (int i = 0; i < n; i++)
            {
                GameObject slot = Obj("card" + (i + 1), -6 + 3 * (i % 5), i < 5 ? 1.2f : -1.6f, area2);
                GameObject card = Obj("card", 0, 0, slot);
                Armature(card);
                Box(card, 1.6f, 2);
                Armature(Obj("item", 0, -0.6f, slot));
            }
            GameObject canvas = Canvas();
            parts = Ui("parts", 0, 0, 1664, 768, canvas);
            GameObject teaching = Ui("teaching", 0, 0, 400, 400, canvas);
            Add<Image>(teaching);
            for (int i = 0; i < strokes; i++)
            {
                GameObject stroke = Ui("teaching" + (i + 1), 0, 0, 100, 300, teaching);
                Add<Image>(stroke).fillAmount = 0;
                Add<WritePath>(stroke);
            }
            Armature(Obj("number", -10, -2.33f));
            Audio("AudioBg");
            Audio("AudioEffects");
            Audio("AudioDub");
            Add<UmengCaculate>(Obj("UmengCaculate"))._GameName = "Write_" + n;
            Add<T>(Obj("manager"));
            return area1;
        }

        static Vector2 At6To10(float[] xy, int i) { return new Vector2(xy[2 * i], xy[2 * i + 1]); }

        // An object under parent holding a polygon band of half-width w around the polyline x1, y1, ...
        static GameObject Band6To10(string name, GameObject parent, float w, params float[] xy)
        {
            GameObject go = Obj(name, 0, 0, parent);
            int n = xy.Length / 2;
            float[] pts = new float[4 * n];
            for (int i = 0; i < n; i++)
            {
                Vector2 p = At6To10(xy, i), d1 = (p - At6To10(xy, Math.Max(i - 1, 0))).normalized, d2 = (At6To10(xy, Math.Min(i + 1, n - 1)) - p).normalized;
                if (i == 0) d1 = d2;
                if (i == n - 1) d2 = d1;
                Vector2 n1 = new Vector2(-d1.y, d1.x), m = (n1 + new Vector2(-d2.y, d2.x)).normalized;
                m = m * (w / Math.Max(0.4f, m.x * n1.x + m.y * n1.y));
                pts[2 * i] = p.x + m.x;
                pts[2 * i + 1] = p.y + m.y;
                pts[4 * n - 2 - 2 * i] = p.x - m.x;
                pts[4 * n - 1 - 2 * i] = p.y - m.y;
            }
            Poly(go, pts);
            return go;
        }

        // A radial move path (its band on the Path layer) moving item towards or away from (cx, cy).
        static RadialMovePath Radial6To10(string name, GameObject parent, GameObject item, float cx, float cy, params float[] xy)
        {
            RadialMovePath path = Add<RadialMovePath>(PathBand6To10(name, parent, xy));
            path.moveItem = item;
            path.targetPoint = new Vector2(cx, cy);
            path.layerName = "Path";
            path.bothway = true;
            return path;
        }

        static GameObject PathBand6To10(string name, GameObject parent, params float[] xy)
        {
            GameObject go = Band6To10(name, parent, 0.45f, xy);
            go.layer = 8;
            return go;
        }

        // The end of a move path: a small box on the Path layer.
        static void PathEnd6To10(GameObject parent, float x, float y)
        {
            GameObject end = Obj("movePathEnd", x, y, parent);
            end.layer = 8;
            Box(end, 0.3f, 0.3f);
        }

        static float[] Slice6To10(float[] xy, int from, int to)
        {
            float[] s = new float[2 * (to - from + 1)];
            Array.Copy(xy, 2 * from, s, 0, s.Length);
            return s;
        }

        // count objects named prefix+first.. placed evenly along the path from percent a to b.
        static GameObject[] Along6To10(GameObject parent, string prefix, int first, int count, float[] xy, float a, float b, float scale)
        {
            Vector3[] nodes = new Vector3[xy.Length / 2];
            for (int i = 0; i < nodes.Length; i++) nodes[i] = At6To10(xy, i);
            GameObject[] items = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 p = iTween.PointOnPath(nodes, a + (b - a) * i / Math.Max(1, count - 1));
                items[i] = Obj(prefix + (first + i), p.x, p.y, parent);
                items[i].transform.localScale = Vector3.one * scale;
            }
            return items;
        }

        static GameObject Hidden6To10(string name, float x, float y, GameObject parent)
        {
            GameObject go = Obj(name, x, y, parent);
            go.transform.localScale = Vector3.zero;
            return go;
        }

        // 6: one stroke from the top right, down the left, round the loop to its middle; traced twice
        // (the lights appear, then light up).
        static readonly float[] Six6To10 = { 1.23f, 1.36f, 0.2f, 1.9f, -0.8f, 1.2f, -1.1f, -0.3f, -0.6f, -1.5f, 0.5f, -1.5f, 1f, -0.6f, 0.4f, 0.1f, -0.5f, -0.2f };

        static void Write6To10()
        {
            GameObject parts, area1 = NumberSceneBase6To10<Num6Manager>(6, 1, out parts);
            float[] xy = Six6To10;
            Circle(Obj("start1", 1.23f, 1.36f, area1), 0.3f);
            Band6To10("strokes1", area1, 0.35f, Slice6To10(xy, 0, 3));
            Band6To10("strokes2", area1, 0.35f, Slice6To10(xy, 3, 6));
            Band6To10("strokes3", area1, 0.35f, Slice6To10(xy, 6, 8));
            GameObject end = Obj("end", -0.5f, -0.2f, area1);
            Box(end, 0.13f, 0.33f);
            Add<Num6End>(end);
            GameObject lights = Obj("lights", 0, 0, area1);
            // light22..light26 along the closing part, their colliders off until it is reached.
            foreach (GameObject l in Along6To10(lights, "light", 1, 21, xy, 0, 0.87f, 0).Concat(Along6To10(lights, "light", 22, 5, xy, 0.91f, 1, 0)))
            {
                Armature(l);
                Add<Num6Light>(l);
                Circle(l, 0.1f);
            }
            GameObject moveItem = Hidden6To10("moveItem", 1.23f, 1.36f, area1);
            Circle(moveItem, 0.25f);
            Add<Rigidbody2D>(moveItem);
            PathEnd6To10(area1, 1f, -0.6f);
            Radial6To10("movePath1", area1, moveItem, 0, 0, Slice6To10(xy, 0, 6));
            Radial6To10("movePath2", area1, moveItem, 0, -0.5f, Slice6To10(xy, 6, 8));
            TweenPath(Obj("guidePath", 0, 0, area1), "guidePath", xy);
            Obj("line", 0, 0, area1);
            Add<SpriteRenderer>(Obj("line2", 0, 0, area1)).color = new Color(1, 1, 1, 0);
        }

        // 7: the top bar from the left, then the slant down; traced twice (leaves grow with grapes,
        // then the hand picks the grapes).
        static readonly float[] Seven6To10 = { -0.91f, 1.63f, 1.1f, 1.63f, -0.3f, -1.9f };

        static void Write7To10()
        {
            GameObject parts, area1 = NumberSceneBase6To10<Num7Manager>(7, 1, out parts);
            float[] xy = Seven6To10;
            Circle(Obj("start", -0.91f, 1.63f, area1), 0.3f);
            Circle(Obj("end", -0.3f, -1.9f, area1), 0.3f);
            Band6To10("collider", area1, 0.35f, xy);
            PathEnd6To10(area1, 1.1f, 1.63f);
            LinearMovePath[] paths = { Add<LinearMovePath>(PathBand6To10("movePath1", area1, Slice6To10(xy, 0, 1))),
                Add<LinearMovePath>(PathBand6To10("movePath2", area1, Slice6To10(xy, 1, 2))) };
            paths[1].moveType = LinearMovePath.LinearMoveType.Vertical;
            GameObject leafs = Obj("leafs", 0, 0, area1), hand = Hidden6To10("hand", -0.91f, 1.63f, area1);
            GameObject[] items = Along6To10(leafs, "item", 0, 10, xy, 0.05f, 0.95f, 0);
            for (int i = 0; i < items.Length; i++)
            {
                Add<Num7Leaf>(items[i]);
                if (i % 2 == 1) Add<Num7Grape>(items[i]);
            }
            foreach (LinearMovePath p in paths) { p.moveItem = hand; p.layerName = "Path"; }
            Obj("frame", 0, 0, area1);
            TweenPath(Obj("guidePath", 0, 0, area1), "guidePath", xy);
        }

        // 8: from the waist up round the top loop, across the waist, round the bottom loop and back
        // up to the start; traced twice (the hand blows the clouds away, then the ship the stars).
        static readonly float[] Eight6To10 = { 0.58f, 0.32f, 0.75f, 1.2f, 0, 1.85f, -0.75f, 1.2f, -0.1f, 0.1f, 0.8f, -0.9f, 0, -1.9f, -0.8f, -0.9f, 0.1f, 0.1f, 0.58f, 0.32f };

        static void Write8To10()
        {
            GameObject parts, area1 = NumberSceneBase6To10<Num8Manager>(8, 1, out parts);
            float[] xy = Eight6To10;
            Poly(Obj("start", 0.58f, 0.32f, area1), -0.3f, -0.3f, 0.3f, -0.3f, 0.3f, 0.3f, -0.3f, 0.3f);
            Poly(Obj("end", 0.58f, 0.32f, area1), -0.3f, -0.3f, 0.3f, -0.3f, 0.3f, 0.3f, -0.3f, 0.3f);
            int[] cut = { 0, 2, 4, 7, 9 };
            for (int i = 0; i < 4; i++) Band6To10("strokes" + (i + 1), area1, 0.35f, Slice6To10(xy, cut[i], cut[i + 1]));
            GameObject hand = Hidden6To10("hand", 0.58f, 0.32f, area1), ship = Hidden6To10("ship", 0.58f, 0.32f, area1);
            PathEnd6To10(area1, -0.75f, 1.2f);
            PathEnd6To10(area1, 0, -1.9f);
            Radial6To10("movePath1", area1, hand, 0, 1.1f, Slice6To10(xy, 0, 3));
            Radial6To10("movePath2", area1, hand, 0, -0.9f, Slice6To10(xy, 3, 6));
            Radial6To10("movePath3", area1, hand, 0, -0.9f, Slice6To10(xy, 6, 9));
            foreach (GameObject c in Along6To10(Obj("clouds", 0, 0, area1), "cloud", 1, 8, xy, 0.05f, 0.95f, 1)) Add<Num8Cloud>(c);
            foreach (GameObject s in Along6To10(Obj("stars", 0, 0, area1), "star", 1, 8, xy, 0.05f, 0.95f, 0)) { Armature(s); Add<Num8Star>(s); }
            TweenPath(Obj("path", 0, 0, area1), "path", xy);
        }

        // 9: round the loop from its right side, then down the stem; traced twice (the kettle waters
        // the turnips, then the hand pulls them into the basket).
        static readonly float[] Nine6To10 = { 0.7f, 0.9f, 0.5f, 1.55f, 0, 1.8f, -0.55f, 1.55f, -0.75f, 1, -0.55f, 0.45f, 0, 0.2f, 0.55f, 0.45f, 0.75f, 1, 0.7f, -0.5f, 0.5f, -1.9f };

        static void Write9To10()
        {
            GameObject parts, area1 = NumberSceneBase6To10<Num9Manager>(9, 1, out parts);
            float[] xy = Nine6To10;
            Circle(Obj("start", 0.7f, 0.9f, area1), 0.3f);
            Circle(Obj("end", 0.5f, -1.9f, area1), 0.3f);
            Band6To10("collider1", area1, 0.35f, Slice6To10(xy, 0, 4));
            Band6To10("collider2", area1, 0.35f, Slice6To10(xy, 4, 8));
            Band6To10("collider3", area1, 0.35f, Slice6To10(xy, 8, 10));
            GameObject kettle = Obj("kettle", 0.67f, 0.88f, area1), hand = Hidden6To10("hand", 0.96f, 0.85f, area1);
            Armature(Obj("kettleAnim", 0, 0, kettle));
            PathEnd6To10(area1, -0.75f, 1);
            PathEnd6To10(area1, 0.75f, 1);
            Radial6To10("movePath1", area1, kettle, 0, 1, Slice6To10(xy, 0, 4));
            Radial6To10("movePath2", area1, kettle, 0, 1, Slice6To10(xy, 4, 8));
            Radial6To10("movePath3", area1, kettle, 3, 0, Slice6To10(xy, 8, 10));
            foreach (GameObject t in Along6To10(Obj("items", 0, 0, area1), "item", 0, 8, xy, 0.05f, 0.95f, 1)) { Armature(t); Add<Num9Turnip>(t); }
            Obj("frameTurnip", 0, 0, area1);
            Obj("frame", 0, 0, area1);
            TweenPath(Obj("guidePath", 0, 0, area1), "guidePath", xy);
        }

        // 10: the one from the top down, then the zero round from its top; traced twice (clouds, then
        // brushes), each time filling the parts' strokes.
        static void Write10To10()
        {
            GameObject parts, area1 = NumberSceneBase6To10<Num10Manager>(10, 2, out parts);
            float[] one = { -1.2f, 1.5f, -1.2f, -1.5f }, zero = new float[50];
            for (int i = 0; i < 25; i++)
            {
                zero[2 * i] = 1.2f - 1.3f * Mathf.Sin(i * 15 * Mathf.Deg2Rad);
                zero[2 * i + 1] = 1.3f * Mathf.Cos(i * 15 * Mathf.Deg2Rad);
            }
            Circle(Obj("start1", -1.2f, 1.5f, area1), 0.3f);
            Circle(Obj("start2", 1.2f, 1.3f, area1), 0.3f);
            Band6To10("strokes1", area1, 0.35f, one);
            Band6To10("strokes2", area1, 0.35f, zero);
            for (int i = 0; i < 4; i++)
            {
                GameObject part = Ui("part" + (i + 1), i % 2 == 0 ? -120 : 120, 0, i % 2 == 0 ? 60 : 300, 300, parts);
                Add<Image>(part).fillAmount = 0;
                part.GetComponent<Image>().fillClockwise = false;
                part.GetComponent<Image>().fillOrigin = 2;
                Add<WritePath>(part).fillMethod = i % 2 == 0 ? WritePath.FillMethod.Linear : WritePath.FillMethod.Radial;
            }
            GameObject paths = Obj("paths");
            TweenPath(Obj("path1", 0, 0, paths), "path1", one);
            TweenPath(Obj("path2", 0, 0, paths), "path2", zero);
            foreach (string name in new[] { "cloudMove", "cloudMove2", "brush", "brush2" }) Hidden6To10(name, 0, 0, area1);
        }
    }
}
