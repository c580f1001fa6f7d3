// The host's commands (see README): world coordinates in, touches, button presses and frames out.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the engine from text commands: each Run line turns world coordinates into screen
    /// points and calls EngineHost's pointer, wait, print and step methods.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Set on the first Start so that Layouts.Register runs once, however many scenes are
        /// started.
        /// </summary>
        static bool registered;

        public static void Start(string scene, int? seed)
        {
            if (!registered)
            {
                Layouts.Register();
                registered = true;
            }
            // The seed is applied before the scene loads, so random draws made while it builds
            // repeat from run to run; without a seed the generator is left as it was.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            EngineHost.LoadScene(scene);
        }

        static Vector2 Screen(string x, string y)
        {
            // World units to pixels: 100 pixels a unit, with world (0, 0) at pixel (832, 384); for
            // example x "1.5", y "-2" gives (982, 184).
            return new Vector2(832 + 100 * F(x), 384 + 100 * F(y));
        }

        /// <summary>
        /// Invariant culture, so "1.5" reads the same whatever the machine's locale.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public static void Run(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so
            // repeated spaces and tabs are fine.
            string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            switch (a[0])
            {
                case "down": EngineHost.PointerDown(Screen(a[1], a[2])); break;
                case "move": EngineHost.PointerMove(Screen(a[1], a[2])); break;
                case "up": EngineHost.PointerUp(); break;
                case "tap":
                    EngineHost.PointerDown(Screen(a[1], a[2]));
                    EngineHost.PointerUp();
                    break;
                case "drag":
                    Vector2 from = Screen(a[1], a[2]), to = Screen(a[3], a[4]);
                    // The drag moves in n equal steps and leaves the pointer down; with n = 2 from
                    // (0, 0) to (1, 0) it moves to (0.5, 0) and then (1, 0), so the last move
                    // lands exactly on the target.
                    int n = a.Length > 5 ? int.Parse(a[5]) : 10;
                    EngineHost.PointerDown(from);
                    for (int i = 1; i <= n; i++) EngineHost.PointerMove(from + (to - from) * ((float)i / n));
                    break;
                case "wait": EngineHost.Wait(F(a[1])); break;
                // A second argument is parsed as an int and boxed; without it the method is
                // invoked with no arguments.
                case "button": Button(a[1], a.Length > 2 ? (object)int.Parse(a[2]) : null); break;
                case "look": Look(a.Length > 1 ? a[1] : null); break;
                default: EngineHost.Print("error unknown command " + a[0]); break;
            }
        }

        // What a UI button wired to the method does: calls it on the active script that has it.
        static void Button(string method, object arg)
        {
            // Only the first enabled script with a public instance method of that name is called,
            // on the first active object in EngineHost.Objects order; an exception from the call
            // is printed instead of thrown, and one Step follows either way.
            foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy))
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                {
                    MethodInfo mi = m.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
                    if (mi == null || !m.enabled) continue;
                    try { mi.Invoke(m, arg == null ? null : new[] { arg }); }
                    catch (TargetInvocationException e) { EngineHost.Print("error " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
                    EngineHost.Step();
                    return;
                }
            EngineHost.Print("error no active button for " + method);
        }

        static void Look(string name)
        {
            // With no name every active object is printed; a name matches every active object of
            // that name.
            foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy && (name == null || o.name == name)))
            {
                Transform t = go.transform;
                string s = string.Format(CultureInfo.InvariantCulture, "look {0} at ({1:0.##}, {2:0.##}) scale ({3:0.##}, {4:0.##})",
                    go.name, t.position.x, t.position.y, t.lossyScale.x, t.lossyScale.y);
                Text text = go.GetComponent<Text>();
                if (text != null) s += " text \"" + text.text + "\"";
                Image image = go.GetComponent<Image>();
                if (image != null) s += string.Format(CultureInfo.InvariantCulture, " fill {0:0.##}", image.fillAmount);
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                if (sr != null && sr.sprite != null) s += " sprite " + sr.sprite.name;
                UnityArmatureComponent arm = go.GetComponent<UnityArmatureComponent>();
                if (arm != null && arm.animation.isPlaying) s += " anim " + arm.animation.lastAnimationName;
                EngineHost.Print(s);
            }
        }
    }
}
