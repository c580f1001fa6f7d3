// Layouts of the tracing scenes Write_1 to Write_5, and the helpers every number scene can share.
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterNumbers1To5()
        {
            // A move path of several segments puts each on a layer of its own, so that one segment's
            // movePathEnd cannot end the next one too (set the layers by NameToLayer, not by number).
            for (int i = 1; i <= 3; i++) EngineHost.RegisterLayer("Path" + i, 8 + i);
            EngineHost.RegisterScene("Write_1", Write1);
            EngineHost.RegisterScene("Write_2", Write2);
            EngineHost.RegisterScene("Write_3", Write3);
            EngineHost.RegisterScene("Write_4", Write4);
            EngineHost.RegisterScene("Write_5", Write5);
        }

        // ---- Shared by the number scenes Write_1 … Write_10 ----

        // What BaseNumManager and CardManager look up: the camera, the scene's UmengCaculate, the audio
        // sources AudioBg, AudioEffects and AudioDub, num_bg holding area1 (scale 0 until the teaching
        // is over) and area2 (the card area one screen to the right: CardManager and item1..itemN, each
        // with its "card" to tap, at (NumberCardX(n, i), 0.3) once moved in, and its "item"), the
        // number off-screen left, and a Canvas (0.01 world units a pixel) for teaching and parts.
        // Returns area1, where the scene's own objects go.
        static GameObject NumberSceneBase(int n, out GameObject canvas)
        {
            MainCamera();
            Add<UmengCaculate>(Obj("UmengCaculate"))._GameName = "Write_" + n;
            Audio("AudioBg");
            Audio("AudioEffects");
            Audio("AudioDub");
            GameObject bg = Obj("num_bg");
            GameObject area1 = Obj("area1", 0, 0, bg);
            area1.transform.localScale = Vector3.zero;
            GameObject area2 = Obj("area2", 16.64f, 0, bg);
            Add<CardManager>(area2);
            for (int i = 1; i <= n; i++)
            {
                GameObject item = Obj("item" + i, NumberCardX(n, i), 0.3f, area2);
                Box(Armature(Obj("card", 0, 0, item)).gameObject, 1.2f, 1.6f);
                Armature(Obj("item", 0, -1.4f, item));
            }
            Armature(Obj("number", -9, -2.33f));
            canvas = Canvas();
            return area1;
        }

        // World x of card i (1..n) once the card area has moved in.
        static float NumberCardX(int n, int i) { return (i - (n + 1) / 2f) * 1.5f; }

        // The teaching strokes BaseNumManager fills one after the other before fading them out.
        static void NumberTeaching(GameObject canvas, int strokes)
        {
            GameObject teaching = Ui("teaching", 0, 0, 400, 400, canvas);
            Add<Image>(teaching);
            for (int i = 1; i <= strokes; i++) NumberStroke(teaching, "teaching" + i, 0, 0, 400, 400, 0);
        }

        // A stroke to trace: an empty Image at world (x, y), w x h pixels turned by angle, with its WritePath.
        static WritePath NumberStroke(GameObject parent, string name, float x, float y, float w, float h, float angle)
        {
            GameObject go = Ui(name, x * 100, y * 100, w, h, parent);
            go.transform.localEulerAngles = new Vector3(0, 0, angle);
            Add<Image>(go).fillAmount = 0;
            return Add<WritePath>(go);
        }

        // A stroke round (cx, cy) filling clockwise (or not) from origin (0 bottom, 1 right, 2 top,
        // 3 left), done at `complete` of a full turn.
        static WritePath RadialStroke(GameObject parent, string name, float cx, float cy, int origin, float complete, bool clockwise = true)
        {
            WritePath path = NumberStroke(parent, name, cx, cy, 200, 200, 0);
            path.GetComponent<Image>().fillOrigin = origin;
            path.GetComponent<Image>().fillClockwise = clockwise;
            path.fillMethod = WritePath.FillMethod.Radial;
            path.completeOffset = complete;
            return path;
        }

        // A straight stroke filling from (x1, y1) to (x2, y2).
        static WritePath LinearStroke(GameObject parent, string name, float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1, dy = y2 - y1;
            WritePath path = NumberStroke(parent, name, (x1 + x2) / 2, (y1 + y2) / 2, 40,
                100 * Mathf.Sqrt(dx * dx + dy * dy), Mathf.Atan2(dy, dx) * Mathf.Rad2Deg + 90);
            path.fillMethod = WritePath.FillMethod.Linear;
            return path;
        }

        // Nodes about `step` apart on the line from (x1, y1) to (x2, y2), both ends included.
        static List<Vector3> Line(float x1, float y1, float x2, float y2, float step = 0.3f)
        {
            List<Vector3> nodes = new List<Vector3>();
            int n = Mathf.Max(1, (int)System.Math.Ceiling(Vector2.Distance(new Vector2(x1, y1), new Vector2(x2, y2)) / step));
            for (int i = 0; i <= n; i++) nodes.Add(new Vector3(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n, 0));
            return nodes;
        }

        // Nodes every 20 degrees or less on the circle round (cx, cy) of radius r, from angle a0 to a1
        // (degrees from +x; a1 < a0 runs clockwise).
        static List<Vector3> Arc(float cx, float cy, float r, float a0, float a1)
        {
            List<Vector3> nodes = new List<Vector3>();
            int n = Mathf.Max(1, (int)System.Math.Ceiling(Mathf.Abs(a1 - a0) / 20));
            for (int i = 0; i <= n; i++)
            {
                float a = (a0 + (a1 - a0) * i / n) * Mathf.Deg2Rad;
                nodes.Add(new Vector3(cx + r * Mathf.Cos(a), cy + r * Mathf.Sin(a), 0));
            }
            return nodes;
        }

        // The node lists one after the other, each junction node once.
        static List<Vector3> Join(params List<Vector3>[] parts)
        {
            List<Vector3> nodes = new List<Vector3>(parts[0]);
            for (int i = 1; i < parts.Length; i++) nodes.AddRange(parts[i].GetRange(1, parts[i].Count - 1));
            return nodes;
        }

        // A polygon band `width` wide along the nodes (world units; the object's parents at the origin).
        static PolygonCollider2D Band(GameObject go, float width, List<Vector3> nodes)
        {
            int n = nodes.Count;
            float[] xy = new float[4 * n];
            for (int i = 0; i < n; i++)
            {
                Vector3 d = nodes[Mathf.Min(i + 1, n - 1)] - nodes[Mathf.Max(i - 1, 0)];
                Vector2 side = new Vector2(-d.y, d.x).normalized * (width / 2);
                int j = 2 * n - 1 - i;
                xy[2 * i] = nodes[i].x + side.x;
                xy[2 * i + 1] = nodes[i].y + side.y;
                xy[2 * j] = nodes[i].x - side.x;
                xy[2 * j + 1] = nodes[i].y - side.y;
            }
            return Poly(go, xy);
        }

        // "paths" with one iTweenPath child a node list (path1, path2, ...).
        static void NumberPaths(GameObject parent, params List<Vector3>[] lists)
        {
            GameObject paths = Obj("paths", 0, 0, parent);
            for (int i = 0; i < lists.Length; i++)
                Add<iTweenPath>(Obj("path" + (i + 1), 0, 0, paths)).nodes.AddRange(lists[i]);
        }

        // One segment of a move path on its own layer: first the box "movePathEnd" 0.25 past the last
        // node (so it wins where they overlap), then the track, a band along the nodes.
        static GameObject MoveSegment(GameObject parent, string name, string layer, List<Vector3> track)
        {
            GameObject segment = Obj(name, 0, 0, parent);
            Vector3 last = track[track.Count - 1], end = last + (last - track[track.Count - 2]).normalized * 0.25f;
            GameObject[] parts = { segment, Box(Obj("movePathEnd", end.x, end.y, segment), 0.5f, 0.5f).gameObject, Obj("track", 0, 0, segment) };
            Band(parts[2], 0.6f, track);
            foreach (GameObject go in parts) go.layer = LayerMask.NameToLayer(layer);
            return segment;
        }

        // A LinearMovePath segment moving item along the track's nodes.
        static LinearMovePath LinearSegment(GameObject parent, string name, string layer, GameObject item, LinearMovePath.LinearMoveType type, List<Vector3> track)
        {
            LinearMovePath path = Add<LinearMovePath>(MoveSegment(parent, name, layer, track));
            path.moveItem = item;
            path.moveType = type;
            path.layerName = layer;
            return path;
        }

        // A RadialMovePath segment moving item along the track's nodes, towards or away from (cx, cy).
        static RadialMovePath RadialSegment(GameObject parent, string name, string layer, GameObject item, float cx, float cy, List<Vector3> track)
        {
            RadialMovePath path = Add<RadialMovePath>(MoveSegment(parent, name, layer, track));
            path.moveItem = item;
            path.targetPoint = new Vector2(cx, cy);
            path.layerName = layer;
            return path;
        }

        // The object at scale 0 (grown in by the scripts).
        static GameObject Scaled0(GameObject go)
        {
            go.transform.localScale = Vector3.zero;
            return go;
        }

        // ---- The scenes ----

        // A "1" from (0, 2.3) down to (0, -1.5): draw it, then drag the cream down it onto the cake.
        static void Write1()
        {
            GameObject canvas, area1 = NumberSceneBase(1, out canvas);
            NumberTeaching(canvas, 1);
            LinearStroke(canvas, "imgPath", 0, 2.3f, 0, -1.5f).EnableFill = true;
            Box(Obj("end", 0, -1.65f, area1), 1, 0.7f).enabled = false;
            Box(Obj("pathBegin", 0, 2.4f, area1), 1, 0.6f);
            Box(Obj("path", 0, 0.4f, area1), 0.8f, 3.6f);
            GameObject cream = Obj("cream", 0, 2.51f, area1);
            Box(cream, 0.8f, 0.8f);
            Scaled0(Obj("ny", 0, 0.4f, area1));
            GameObject creams = Obj("creams", 0, 0, area1);
            for (int i = 0; i < 4; i++) Add<Num1Cream>(Scaled0(Obj("cream" + i, 0, 1.6f - 0.9f * i, creams)));
            LinearSegment(area1, "movePath1", "Path", cream, LinearMovePath.LinearMoveType.Vertical, Line(0, 2.7f, 0, -2.2f));
            Add<Num1Manager>(Obj("Num1Manager"));
        }

        // A "2": an arc round (0, 1.48) from (-1, 1.48) over the top to (0, 0.48), a diagonal to
        // (-1.1, -1.2) and a base to (1, -1.2). The drill digs it first (stones on the way), then the
        // rail is traced in four parts.
        static void Write2()
        {
            GameObject canvas, area1 = NumberSceneBase(2, out canvas);
            NumberTeaching(canvas, 1);
            List<Vector3> arc1 = Arc(0, 1.48f, 1, 180, 0), arc2 = Arc(0, 1.48f, 1, 0, -90);
            List<Vector3> diagonal = Line(0, 0.48f, -1.1f, -1.2f), bottom = Line(-1.1f, -1.2f, 1, -1.2f);
            Box(Obj("start", -1, 1.48f, area1), 0.6f, 0.6f);
            GameObject drill = Scaled0(Obj("drill", -1, 1.48f, area1));
            Box(drill, 0.4f, 0.4f);
            Add<Rigidbody2D>(drill);
            GameObject stones = Obj("stones", 0, 0, area1);
            List<Vector3> route = Join(arc1, arc2, diagonal, bottom);
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = route[2 + 3 * i];
                Box(Add<Num2Stone>(Obj("stone" + i, p.x, p.y, stones)).gameObject, 0.3f, 0.3f);
            }
            Add<iTweenPath>(Obj("path", 0, 0, area1)).nodes.AddRange(route);
            Add<SpriteRenderer>(Obj("pathway", 0, 0, area1));
            Armature(Obj("hct", 0, 0, Obj("locomotives", 3, -2, area1)));
            Armature(Obj("huoche", 0, 0, Obj("train", -12, -2.925f)));
            GameObject parts = Ui("parts", 0, 0, 1664, 768, canvas);
            RadialStroke(parts, "part1", 0, 1.48f, 3, 0.45f);
            RadialStroke(parts, "part2", 0, 1.48f, 1, 0.22f);
            LinearStroke(parts, "part3", 0, 0.48f, -1.1f, -1.2f);
            LinearStroke(parts, "part4", -1.1f, -1.2f, 1, -1.2f);
            RadialSegment(area1, "movePath1", "Path1", drill, 0, 1.48f, arc1);
            RadialSegment(area1, "movePath2", "Path2", drill, 0, 1.48f, arc2);
            LinearSegment(area1, "movePath3", "Path3", drill, LinearMovePath.LinearMoveType.Vertical, Join(diagonal, bottom));
            Add<Num2Manager>(Obj("Num2Manager"));
        }

        // A "3": two arcs of radius 0.9, round (0, 1.1) from its left over the top to (0, 0.2), then
        // round (0, -0.7) from (0, 0.2) by the right and the bottom to its left; two parts each.
        static void Write3()
        {
            GameObject canvas, area1 = NumberSceneBase(3, out canvas);
            NumberTeaching(canvas, 2);
            Band(Obj("collider", 0, 0, area1), 0.6f, Arc(0, 1.1f, 0.9f, 180, -90));
            Band(Obj("collider", 0, 0, area1), 0.6f, Arc(0, -0.7f, 0.9f, 90, -180));
            Armature(Obj("flower", 1.8f, -1.5f, area1));
            Obj("moveItem", -0.9f, 1.1f, area1).SetActive(false);
            NumberPaths(area1, Arc(0, 1.1f, 0.9f, 180, -180), Arc(0, 1.1f, 0.9f, 0, -360));
            GameObject parts = Ui("parts", 0, 0, 1664, 768, canvas);
            RadialStroke(parts, "part1", 0, 1.1f, 3, 0.45f);
            RadialStroke(parts, "part2", 0, 1.1f, 1, 0.22f);
            RadialStroke(parts, "part3", 0, -0.7f, 2, 0.22f);
            RadialStroke(parts, "part4", 0, -0.7f, 1, 0.45f);
            Add<Num3Manager>(Obj("Num3Manager"));
        }

        // A "4": strokes1 from (-0.2, 1.9) down to (-1.3, -0.4) and across to (1.3, -0.4), strokes2
        // from (0.66, 1.76) down to (0.66, -1.7). Traced once with snow, then again with the sleigh.
        static void Write4()
        {
            GameObject canvas, area1 = NumberSceneBase(4, out canvas);
            NumberTeaching(canvas, 2);
            List<Vector3> a1 = Line(-0.2f, 1.9f, -1.3f, -0.4f), a2 = Line(-1.3f, -0.4f, 1.3f, -0.4f), b = Line(0.66f, 1.76f, 0.66f, -1.7f);
            Box(Obj("start1", -0.2f, 1.9f, area1), 0.6f, 0.6f);
            Box(Obj("start2", 0.66f, 1.76f, area1), 0.6f, 0.6f).enabled = false;
            Band(Obj("strokes1", 0, 0, area1), 0.6f, Join(a1, a2));
            Band(Obj("strokes2", 0, 0, area1), 0.6f, b).enabled = false;
            Armature(Scaled0(Obj("sleigh", -0.2f, 1.9f, area1))).transform.localEulerAngles = new Vector3(0, 0, -16.41f);
            NumberPaths(area1, a1, a2, b);
            GameObject parts = Ui("parts", 0, 0, 1664, 768, canvas);
            for (int i = 0; i < 6; i += 3)
            {
                LinearStroke(parts, "part" + (i + 1), -0.2f, 1.9f, -1.3f, -0.4f);
                LinearStroke(parts, "part" + (i + 2), -1.3f, -0.4f, 1.3f, -0.4f);
                LinearStroke(parts, "part" + (i + 3), 0.66f, 1.76f, 0.66f, -1.7f);
            }
            Add<Num4Manager>(Obj("Num4Manager"));
        }

        // A "5": stroke 1 from (-0.4, 2) down to (-0.4, 0.47), then round (0.1, -0.4) by the right and
        // the bottom to about (-0.77, -0.9); stroke 2 the bar from (-0.4, 2) to (1.2, 2). Sown once with
        // the seeder, then harvested.
        static void Write5()
        {
            GameObject canvas, area1 = NumberSceneBase(5, out canvas);
            NumberTeaching(canvas, 2);
            List<Vector3> down = Line(-0.4f, 2, -0.4f, 0.47f, 0.4f), belly = Arc(0.1f, -0.4f, 1, 120, -150), bar = Line(-0.4f, 2, 1.2f, 2, 0.23f);
            List<Vector3> stroke1 = Join(down, belly);
            Box(Obj("start1", -0.4f, 2, area1), 0.5f, 0.5f);
            Box(Obj("start2", -0.4f, 2, area1), 0.5f, 0.5f).enabled = false;
            Band(Obj("collider1", 0, 0, area1), 0.6f, stroke1);
            Box(Obj("collider2", 0.4f, 2, area1), 1.6f, 0.6f).enabled = false;
            Armature(Obj("moveItem1", 0.05f, 2.42f, area1));
            Armature(Scaled0(Obj("moveItem2", -0.53f, 2.14f, area1)));
            GameObject follower = Obj("virtualMoveItem", 10, 10);
            NumberPaths(area1, stroke1, bar);
            List<Vector3>[] crops = { stroke1, bar };
            for (int s = 0; s < 2; s++)
            {
                GameObject strokes = Obj("strokes" + (s + 1), 0, 0, area1);
                for (int i = 0; 2 + 3 * i < crops[s].Count; i++)
                {
                    Vector3 p = crops[s][2 + 3 * i];
                    Armature(Obj("item" + i, p.x, p.y, strokes)).gameObject.AddComponent<Num5Wheat>();
                }
            }
            LinearSegment(area1, "movePath1", "Path1", follower, LinearMovePath.LinearMoveType.Vertical, Line(-0.4f, 2.2f, -0.4f, 0.8f));
            RadialSegment(area1, "movePath2", "Path2", follower, 0.1f, -0.4f, belly);
            LinearSegment(area1, "movePath3", "Path3", follower, LinearMovePath.LinearMoveType.Horizontal, Line(-0.6f, 2, 1.2f, 2));
            Add<Num5Manager>(Obj("Num5Manager"));
        }
    }
}
