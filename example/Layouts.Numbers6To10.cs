// Layouts of the tracing scenes Write_6 to Write_10 and the turnip prefab, on the number-scene helpers
// of Layouts.Numbers1To5.cs. Each number is drawn round the middle of the screen: its strokes are
// bands along node lists (world units, area1 at the origin), its move paths segments along them, all
// on the one Path layer as before (Num8Manager starts its second tracing on the last segment, which
// then must find the whole track).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterNumbers6To10()
        {
            EngineHost.RegisterScene("Write_6", Write6);
            EngineHost.RegisterScene("Write_7", Write7);
            EngineHost.RegisterScene("Write_8", Write8);
            EngineHost.RegisterScene("Write_9", Write9);
            EngineHost.RegisterScene("Write_10", Write10);
            EngineHost.RegisterPrefab("Prefabs/turnip", () => { GameObject t = Obj("turnip"); Add<SpriteRenderer>(t); return t; });
        }

        // The nodes x1, y1, x2, y2, ... as they are.
        static List<Vector3> Nodes(params float[] xy)
        {
            List<Vector3> nodes = new List<Vector3>();
            for (int i = 0; i + 1 < xy.Length; i += 2) nodes.Add(new Vector3(xy[i], xy[i + 1], 0));
            return nodes;
        }

        // count objects named prefix+first.. evenly along the nodes from fraction a to b of their length.
        static GameObject[] Along(GameObject parent, string prefix, int first, int count, List<Vector3> nodes, float a, float b)
        {
            GameObject[] items = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 p = iTween.PointOnPath(nodes.ToArray(), a + (b - a) * i / Mathf.Max(1, count - 1));
                items[i] = Obj(prefix + (first + i), p.x, p.y, parent);
            }
            return items;
        }

        // 6: one stroke from the top right, down the left, round the loop to its middle; traced twice
        // (the lights appear, then light up).
        static void Write6()
        {
            GameObject canvas, area1 = NumberSceneBase(6, out canvas);
            NumberTeaching(canvas, 1);
            List<Vector3> a = Nodes(1.23f, 1.36f, 0.2f, 1.9f, -0.8f, 1.2f, -1.1f, -0.3f), b = Nodes(-1.1f, -0.3f, -0.6f, -1.5f, 0.5f, -1.5f, 1, -0.6f);
            List<Vector3> c = Nodes(1, -0.6f, 0.4f, 0.1f, -0.5f, -0.2f), six = Join(a, b, c);
            Circle(Obj("start1", 1.23f, 1.36f, area1), 0.3f);
            Band(Obj("strokes1", 0, 0, area1), 0.7f, a);
            Band(Obj("strokes2", 0, 0, area1), 0.7f, b);
            Band(Obj("strokes3", 0, 0, area1), 0.7f, c);
            GameObject end = Obj("end", -0.5f, -0.2f, area1);
            Box(end, 0.13f, 0.33f);
            Add<Num6End>(end);
            GameObject lights = Obj("lights", 0, 0, area1);
            // light22..light26 along the closing part, their colliders off until it is reached.
            foreach (GameObject l in Along(lights, "light", 1, 21, six, 0, 0.87f).Concat(Along(lights, "light", 22, 5, six, 0.91f, 1)))
            {
                Armature(Scaled0(l));
                Add<Num6Light>(l);
                Circle(l, 0.1f);
            }
            GameObject moveItem = Scaled0(Obj("moveItem", 1.23f, 1.36f, area1));
            Circle(moveItem, 0.25f);
            Add<Rigidbody2D>(moveItem);
            RadialSegment(area1, "movePath1", "Path", moveItem, 0, 0, Join(a, b)).bothway = true;
            RadialSegment(area1, "movePath2", "Path", moveItem, 0, -0.5f, c).bothway = true;
            Add<iTweenPath>(Obj("guidePath", 0, 0, area1)).nodes.AddRange(six);
            Obj("line", 0, 0, area1);
            Add<SpriteRenderer>(Obj("line2", 0, 0, area1)).color = new Color(1, 1, 1, 0);
            Add<Num6Manager>(Obj("Num6Manager"));
        }

        // 7: the top bar from the left, then the slant down; traced twice (leaves grow with grapes,
        // then the hand picks the grapes).
        static void Write7()
        {
            GameObject canvas, area1 = NumberSceneBase(7, out canvas);
            NumberTeaching(canvas, 1);
            List<Vector3> bar = Line(-0.91f, 1.63f, 1.1f, 1.63f), slant = Line(1.1f, 1.63f, -0.3f, -1.9f), seven = Join(bar, slant);
            Circle(Obj("start", -0.91f, 1.63f, area1), 0.3f);
            Circle(Obj("end", -0.3f, -1.9f, area1), 0.3f);
            Band(Obj("collider", 0, 0, area1), 0.7f, seven);
            GameObject hand = Scaled0(Obj("hand", -0.91f, 1.63f, area1));
            LinearSegment(area1, "movePath1", "Path", hand, LinearMovePath.LinearMoveType.Horizontal, bar);
            LinearSegment(area1, "movePath2", "Path", hand, LinearMovePath.LinearMoveType.Vertical, slant);
            GameObject[] items = Along(Obj("leafs", 0, 0, area1), "item", 0, 10, seven, 0.05f, 0.95f);
            for (int i = 0; i < items.Length; i++)
            {
                Add<Num7Leaf>(Scaled0(items[i]));
                if (i % 2 == 1) Add<Num7Grape>(items[i]);
            }
            Obj("frame", 0, 0, area1);
            Add<iTweenPath>(Obj("guidePath", 0, 0, area1)).nodes.AddRange(seven);
            Add<Num7Manager>(Obj("Num7Manager"));
        }

        // 8: from the waist up round the top loop, across the waist, round the bottom loop and back
        // up to the start; traced twice (the hand blows the clouds away, then the ship the stars).
        static void Write8()
        {
            GameObject canvas, area1 = NumberSceneBase(8, out canvas);
            NumberTeaching(canvas, 1);
            List<Vector3> eight = Nodes(0.58f, 0.32f, 0.75f, 1.2f, 0, 1.85f, -0.75f, 1.2f, -0.1f, 0.1f, 0.8f, -0.9f, 0, -1.9f, -0.8f, -0.9f, 0.1f, 0.1f, 0.58f, 0.32f);
            foreach (string name in new[] { "start", "end" }) Poly(Obj(name, 0.58f, 0.32f, area1), -0.3f, -0.3f, 0.3f, -0.3f, 0.3f, 0.3f, -0.3f, 0.3f);
            int[] cut = { 0, 2, 4, 7, 9 };
            for (int i = 0; i < 4; i++) Band(Obj("strokes" + (i + 1), 0, 0, area1), 0.7f, eight.GetRange(cut[i], cut[i + 1] - cut[i] + 1));
            GameObject hand = Scaled0(Obj("hand", 0.58f, 0.32f, area1));
            Scaled0(Obj("ship", 0.58f, 0.32f, area1));
            for (int i = 0; i < 3; i++) RadialSegment(area1, "movePath" + (i + 1), "Path", hand, 0, i == 0 ? 1.1f : -0.9f, eight.GetRange(3 * i, 4)).bothway = true;
            foreach (GameObject c in Along(Obj("clouds", 0, 0, area1), "cloud", 1, 8, eight, 0.05f, 0.95f)) Add<Num8Cloud>(c);
            foreach (GameObject s in Along(Obj("stars", 0, 0, area1), "star", 1, 8, eight, 0.05f, 0.95f)) Add<Num8Star>(Armature(Scaled0(s)).gameObject);
            Add<iTweenPath>(Obj("path", 0, 0, area1)).nodes.AddRange(eight);
            Add<Num8Manager>(Obj("Num8Manager"));
        }

        // 9: round the loop from its right side, then down the stem; traced twice (the kettle waters
        // the turnips, then the hand pulls them into the basket).
        static void Write9()
        {
            GameObject canvas, area1 = NumberSceneBase(9, out canvas);
            NumberTeaching(canvas, 1);
            List<Vector3> nine = Nodes(0.7f, 0.9f, 0.5f, 1.55f, 0, 1.8f, -0.55f, 1.55f, -0.75f, 1, -0.55f, 0.45f, 0, 0.2f, 0.55f, 0.45f, 0.75f, 1, 0.7f, -0.5f, 0.5f, -1.9f);
            Circle(Obj("start", 0.7f, 0.9f, area1), 0.3f);
            Circle(Obj("end", 0.5f, -1.9f, area1), 0.3f);
            for (int i = 0; i < 3; i++) Band(Obj("collider" + (i + 1), 0, 0, area1), 0.7f, nine.GetRange(4 * i, i < 2 ? 5 : 3));
            GameObject kettle = Obj("kettle", 0.67f, 0.88f, area1);
            Scaled0(Obj("hand", 0.96f, 0.85f, area1));
            Armature(Obj("kettleAnim", 0, 0, kettle));
            for (int i = 0; i < 3; i++) RadialSegment(area1, "movePath" + (i + 1), "Path", kettle, i < 2 ? 0 : 3, i < 2 ? 1 : 0, nine.GetRange(4 * i, i < 2 ? 5 : 3)).bothway = true;
            foreach (GameObject t in Along(Obj("items", 0, 0, area1), "item", 0, 8, nine, 0.05f, 0.95f)) Add<Num9Turnip>(Armature(t).gameObject);
            Obj("frameTurnip", 0, 0, area1);
            Obj("frame", 0, 0, area1);
            Add<iTweenPath>(Obj("guidePath", 0, 0, area1)).nodes.AddRange(nine);
            Add<Num9Manager>(Obj("Num9Manager"));
        }

        // 10: the one from the top down, then the zero anticlockwise round (1.2, 0) from its top;
        // traced twice (clouds, then brushes), each time filling the parts' strokes.
        static void Write10()
        {
            GameObject canvas, area1 = NumberSceneBase(10, out canvas);
            NumberTeaching(canvas, 2);
            List<Vector3> one = Line(-1.2f, 1.5f, -1.2f, -1.5f), zero = Arc(1.2f, 0, 1.3f, 90, 450);
            Circle(Obj("start1", -1.2f, 1.5f, area1), 0.3f);
            Circle(Obj("start2", 1.2f, 1.3f, area1), 0.3f);
            Band(Obj("strokes1", 0, 0, area1), 0.7f, one);
            Band(Obj("strokes2", 0, 0, area1), 0.7f, zero);
            GameObject parts = Ui("parts", 0, 0, 1664, 768, canvas);
            for (int i = 1; i <= 4; i += 2)
            {
                LinearStroke(parts, "part" + i, -1.2f, 1.5f, -1.2f, -1.5f);
                RadialStroke(parts, "part" + (i + 1), 1.2f, 0, 2, 0.85f, false);
            }
            NumberPaths(area1, one, zero);
            foreach (string name in new[] { "cloudMove", "cloudMove2", "brush", "brush2" }) Scaled0(Obj(name, 0, 0, area1));
            Add<Num10Manager>(Obj("Num10Manager"));
        }
    }
}
