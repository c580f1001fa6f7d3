// Stand-in only (no such class in Unity): the frame loop and the scene's bookkeeping that the real
// engine does inside, plus the few members a host program and the tests use to register scene and
// prefab layouts, load a scene, set the pointer and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        // Where the event lines go (scene, log, audio, anim, url, android, error).
        public static Action<string> Print = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading, buildingPrefab;
        static readonly Dictionary<string, KeyValuePair<string, Action>> scenes = new Dictionary<string, KeyValuePair<string, Action>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        static readonly HashSet<Component> awake = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> destroyLater = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        internal static Vector3 pointer;
        internal static bool pointerDown, pointerUp;

        public static string SceneName { get; private set; }

        // The objects of the loaded scene, active or not.
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = new KeyValuePair<string, Action>(name, build); }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
        public static void RegisterLayer(string name, int layer) { layers[name] = layer; }
        internal static int LayerOf(string name) { int l; return name != null && layers.TryGetValue(name, out l) ? l : -1; }

        // Loads a scene at once (the game's own loads wait for the next frame).
        public static void LoadScene(string name)
        {
            pendingScene = null;
            // No object in the scene list outlives a load here: every root object is destroyed and
            // the list is emptied. Unity, unlike this stub, keeps objects marked
            // DontDestroyOnLoad.
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            destroyLater.Clear();
            touching.Clear();
            KeyValuePair<string, Action> scene;
            if (!scenes.TryGetValue(name, out scene))
            {
                Print("error scene " + name + " has no layout");
                SceneName = name;
                return;
            }
            SceneName = scene.Key;
            Print("scene " + scene.Key);
            loading = true;
            try { scene.Value(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.activeSelf) Activate(go);
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        public static void SetPointer(Vector2 screen) { pointer = new Vector3(screen.x, screen.y, 0); }
        public static void PointerDown(Vector2 screen) { SetPointer(screen); pointerDown = true; Step(); }
        public static void PointerMove(Vector2 screen) { SetPointer(screen); Step(); }
        public static void PointerUp() { pointerUp = true; Step(); }

        public static void Wait(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Step();
        }

        // One frame, in Unity's order.
        public static void Step()
        {
            // Each frame advances Time.time by the fixed FrameTime. This step never calls
            // FixedUpdate or LateUpdate, both of which Unity calls around Update.
            Time.frameCount++;
            Time.time += FrameTime;
            foreach (MonoBehaviour m in Scripts())
                if (!m.started && Live(m))
                {
                    m.started = true;
                    Invoke(m, "Start", null);
                }
            if (pointerDown) MouseDown();
            UpdateTriggers();
            foreach (MonoBehaviour m in Scripts()) if (Live(m)) Invoke(m, "Update", null);
            RunCoroutines();
            foreach (MonoBehaviour m in Scripts()) if (Live(m)) Invoke(m, "OnGUI", null);
            foreach (KeyValuePair<Object, float> d in destroyLater.ToArray())
                if (d.Value <= Time.time && destroyLater.Remove(d)) MarkForDestroy(d.Key);
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (!o.destroyed) DestroyNow(o);
            }
            pointerDown = pointerUp = false;
            if (pendingScene != null)
            {
                AsyncOperation op = pendingOperation;
                LoadScene(pendingScene);
                if (op != null) op.isDone = true;
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        static bool Live(MonoBehaviour m)
        {
            return !m.destroyed && m.enabled && awake.Contains(m) && m.gameObject.activeInHierarchy;
        }

        internal static bool IsAwake(Component c) { return awake.Contains(c); }

        // The object has become active in the hierarchy: Awake (once) and OnEnable down its tree.
        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            go.awoken = true;
            foreach (Component c in go.components.ToArray()) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return;
            if (awake.Add(c)) Invoke(c, "Awake", null);
            if (((MonoBehaviour)c).enabled && !c.destroyed) Invoke(c, "OnEnable", null);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && awake.Contains(c))
                {
                    StopCoroutines((MonoBehaviour)c);
                    if (((MonoBehaviour)c).enabled) Invoke(c, "OnDisable", null);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void MarkForDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
        internal static void MarkForDestroy(Object o, float time) { destroyLater.Add(new KeyValuePair<Object, float>(o, time)); }

        static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        /// <summary>
        /// An enabled script on an active object gets only OnDestroy here. Unity calls OnDisable on
        /// it first.
        /// </summary>
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)c);
                if (awake.Remove(c)) Invoke(c, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        // Calls a script message by name, private and inherited ones too; an exception is printed.
        internal static object Invoke(Component target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator && target is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
            methods[key] = found;
            return found;
        }

        static void Report(Exception e)
        {
            Print("error " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
            coroutines.RemoveAll(co => co.done);
        }

        static void Advance(Coroutine co)
        {
            co.waiting = null;
            co.resumeAt = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                co.waiting = current;
                if (current is WaitForSeconds)
                    co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
        }

        static void RunCoroutines()
        {
            int frame = Time.frameCount;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) continue;
                object w = co.waiting;
                bool ready;
                if (w is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-4f;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else ready = co.resumeAt < frame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
        }

        static void MouseDown()
        {
            Vector3 world = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Vector3.zero;
            Collider2D hit = Physics2D.OverlapPointAll(world).OrderBy(c => c.transform.position.z).FirstOrDefault();
            if (hit != null) hit.gameObject.SendMessage("OnMouseDown");
        }

        static void UpdateTriggers()
        {
            List<Collider2D> all = Physics2D.Colliders().ToList();
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.Bounds().Overlaps(b.Bounds())) now.Add(Tuple.Create(a, b));
                }
            foreach (Tuple<Collider2D, Collider2D> p in now)
                if (!touching.Contains(p)) Tell(p, "OnTriggerEnter2D");
            foreach (Tuple<Collider2D, Collider2D> p in touching)
                if (!now.Contains(p) && p.Item1 && p.Item2) Tell(p, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell(Tuple<Collider2D, Collider2D> p, string message)
        {
            if (p.Item1 && p.Item2) p.Item1.gameObject.SendMessage(message, p.Item2);
            if (p.Item1 && p.Item2) p.Item2.gameObject.SendMessage(message, p.Item1);
        }

        internal static GameObject Prefab(string path)
        {
            GameObject go;
            if (prefabs.TryGetValue(path, out go)) return go;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { go = build(); }
            finally { buildingPrefab = was; }
            prefabs[path] = go;
            return go;
        }

        // Instantiate: a deep copy of the hierarchy with its components, references inside the copy
        // pointing at the copy; scripts keep their public fields, as Unity's serialization does.
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool was = buildingPrefab;
            buildingPrefab = true;
            GameObject copy;
            try { copy = CopyTree(source, map); }
            finally { buildingPrefab = was; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is GameObject)
                {
                    ((GameObject)o).inScene = true;
                    objects.Add((GameObject)o);
                }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!loading && copy.activeInHierarchy) Activate(copy);
            return original is Component ? map[original] : copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = copy;
                    copy.components.Add(n);
                    map[c] = n;
                }
            foreach (Transform child in source.transform.children)
                if (!child.destroyed) CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name == "children" || f.Name == "parentTransform") continue;
                    // Of a game script, only public fields are copied. Unity also copies private
                    // fields marked SerializeField, and it makes fresh copies of serializable
                    // plain classes. Here, any value that is neither an engine object nor a list
                    // or array is shared by reference with the original, dictionaries included,
                    // which Unity does not serialize at all.
                    if (!engine && !f.IsPublic) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            IList list = value as IList;
            if (list == null) return value;
            IList copy = value is Array ? (IList)Array.CreateInstance(value.GetType().GetElementType(), list.Count) : (IList)Activator.CreateInstance(value.GetType());
            for (int i = 0; i < list.Count; i++)
                if (value is Array) copy[i] = Remap(list[i], map); else copy.Add(Remap(list[i], map));
            return copy;
        }
    }
}
