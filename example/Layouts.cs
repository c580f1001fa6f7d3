// The layouts the host registers: each scene the game loads and each prefab it loads, with just the
// objects the scripts look up. Plain shapes, no art. Positions are world units unless noted.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        public static void Register()
        {
            EngineHost.RegisterLayer("Path", 8);
            RegisterMenu();
            RegisterNumbers1To5();
            RegisterNumbers6To10();
            RegisterPuzzles();
        }

        static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        // A UI object (RectTransform) of w x h pixels; under the Canvas a pixel is 0.01 world units.
        static GameObject Ui(string name, float x, float y, float w, float h, GameObject parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        static GameObject Canvas()
        {
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            return canvas;
        }

        static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

        static GameObject MainCamera()
        {
            GameObject go = Obj("Main Camera", 0, 0);
            go.transform.localPosition = new Vector3(0, 0, -10);
            go.tag = "MainCamera";
            Add<Camera>(go);
            Add<LongScreenCamera>(go);
            return go;
        }

        static BoxCollider2D Box(GameObject go, float w, float h)
        {
            BoxCollider2D box = Add<BoxCollider2D>(go);
            box.size = new Vector2(w, h);
            return box;
        }

        static CircleCollider2D Circle(GameObject go, float radius)
        {
            CircleCollider2D circle = Add<CircleCollider2D>(go);
            circle.radius = radius;
            return circle;
        }

        // Points as x1, y1, x2, y2, ... in the object's local space.
        static PolygonCollider2D Poly(GameObject go, params float[] xy)
        {
            PolygonCollider2D poly = Add<PolygonCollider2D>(go);
            poly.points = new Vector2[xy.Length / 2];
            for (int i = 0; i < poly.points.Length; i++) poly.points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
            return poly;
        }

        static UnityArmatureComponent Armature(GameObject go, string animationName = null)
        {
            UnityArmatureComponent armature = Add<UnityArmatureComponent>(go);
            armature.animationName = animationName;
            return armature;
        }

        static AudioSource Audio(string name, GameObject parent = null)
        {
            return Add<AudioSource>(Obj(name, 0, 0, parent));
        }

        // Nodes as x1, y1, x2, y2, ... in world units.
        static iTweenPath TweenPath(GameObject go, string pathName, params float[] xy)
        {
            iTweenPath path = Add<iTweenPath>(go);
            path.pathName = pathName;
            for (int i = 0; i + 1 < xy.Length; i += 2) path.nodes.Add(new Vector3(xy[i], xy[i + 1], 0));
            return path;
        }
    }
}
