// Stand-in for the Unity engine's runtime services: time, input, screen, GUI buttons, the camera,
// scene loading, resources with blank placeholders for the missing art, audio, particles,
// sprites, PlayerPrefs, the log, the application and the Android call bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static int frameCount;
        public static float deltaTime { get { return EngineHost.FrameTime; } }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineHost.pointer; } }
        /// <summary>
        /// This stub always reports no touches, unlike Unity, which counts the fingers on the
        /// screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && EngineHost.pointerUp; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1664 by 768 in this stub, unlike Unity, which reports the
        /// real window or display size.
        /// </summary>
        public static int width { get { return 1664; } }
        public static int height { get { return 768; } }
        public static int sleepTimeout;
    }

    public class GUIStyle { }

    public static class GUI
    {
        // True in the frame the pointer goes down inside the rect (GUI space: from the top left).
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Vector2 p = new Vector2(EngineHost.pointer.x, Screen.height - EngineHost.pointer.y);
            return EngineHost.pointerDown && position.Contains(p);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 3.84f;
        public float farClipPlane = 1000f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Texture : Object
    {
        public int width = 64, height = 64;
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public void Play()
        {
            if (clip != null) EngineHost.Print("audio " + clip.name);
        }

        /// <summary>
        /// Stop does nothing in this stub, unlike Unity, which halts playback; Play only prints the
        /// clip's name.
        /// </summary>
        public void Stop() { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null) EngineHost.Print("audio " + clip.name);
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing in this stub, unlike Unity, which starts and stops the
        /// emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load<Object>(path); }

        // The art is missing: clips, sprites and textures are blank placeholders named by their
        // path, a particle effect is a placeholder prefab holding one, a GameObject is the
        // prefab the host registered for that path.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return EngineHost.Prefab(path) as T;
            string key = typeof(T).Name + ":" + path;
            Object o;
            if (!cache.TryGetValue(key, out o))
            {
                if (typeof(T) == typeof(ParticleSystem))
                {
                    bool was = EngineHost.buildingPrefab;
                    EngineHost.buildingPrefab = true;
                    o = new GameObject(path.Substring(path.LastIndexOf('/') + 1)).AddComponent<ParticleSystem>();
                    EngineHost.buildingPrefab = was;
                }
                else if (typeof(T) == typeof(AudioClip) || typeof(T) == typeof(Object)) o = new AudioClip();
                else if (typeof(T) == typeof(Sprite)) o = new Sprite();
                else if (typeof(T) == typeof(Texture)) o = new Texture();
                else return null;
                if (!(o is ParticleSystem)) o.name = path;
                cache[key] = o;
            }
            return (T)o;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values are kept in memory only, unlike Unity, which stores them across runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print("log " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub, unlike Unity on a phone.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }
        public static void OpenURL(string url) { EngineHost.Print("url " + url); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.RequestScene(name, op);
            return op;
        }
    }

    // A plain stand-in for the Android activity: GetStatic gives the activity, Call prints the call.
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            EngineHost.Print("android " + methodName + " " + string.Join(" ", args));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// The field name is ignored and a new object is returned, unlike Unity, which reads the
        /// Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() { return new T(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, null); }
    }
}
