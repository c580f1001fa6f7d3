/*
 * Thin wrappers that turn positional arguments into the Hashtable iTween expects and start the
 * tween on go. Every tween built here asks iTween to call a method named iTweenOncomplete on
 * target when it finishes, passing completeparams. That is how MoveTargetTouch learns which of its
 * moves ended, and it means target must carry a component with that method. ValueTo also sends
 * per-step updates to iTweenOnUpdate on target.
 */
using System.Collections;
using UnityEngine;

public class iTweenUtil
{
    /// <summary>
    /// Example: MoveTo(obj, owner, p, 0.5f, 0, "MoveTarget") tweens obj to p over half a second,
    /// then calls iTweenOncomplete("MoveTarget") on owner.
    /// </summary>
    public static void MoveTo(GameObject go, GameObject target, Vector3 position, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("position", position);
        iTween.MoveTo(go, hashtable);
    }
    
    /// <summary>
    /// The From variants animate from the given value back to the object's current one.
    /// </summary>
    public static void MoveFrom(GameObject go, GameObject target, Vector3 position, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("position", position);
        iTween.MoveFrom(go, hashtable);
    }

    /// <summary>
    /// Uses iTween.MoveTo with a "path" key instead of "position", so the object travels through
    /// the nodes in order.
    /// </summary>
    public static void MoveToPath(GameObject go, GameObject target, Vector3[] pathNode, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("path", pathNode);
        iTween.MoveTo(go, hashtable);
    }

    public static void ScaleTo(GameObject go, GameObject target, Vector3 scale, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("scale", scale);
        iTween.ScaleTo(go, hashtable);
    }

    public static void ScaleFrom(GameObject go, GameObject target, Vector3 scale, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("scale", scale);
        iTween.ScaleFrom(go, hashtable);
    }

    /// <summary>
    /// The Add and By variants pass an "amount" key, a change relative to the current value, rather
    /// than an absolute target.
    /// </summary>
    public static void ScaleAdd(GameObject go, GameObject target, Vector3 amount, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("amount", amount);
        iTween.ScaleAdd(go, hashtable);
    }

    public static void ScaleBy(GameObject go, GameObject target, Vector3 amount, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("amount", amount);
        iTween.ScaleBy(go, hashtable);
    }

    public static void RotateTo(GameObject go, GameObject target, Vector3 rotation, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("rotation", rotation);
        iTween.RotateTo(go, hashtable);
    }

    public static void RotateFrom(GameObject go, GameObject target, Vector3 rotation, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("rotation", rotation);
        iTween.RotateFrom(go, hashtable);
    }

    public static void RotateAdd(GameObject go, GameObject target, Vector3 amount, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("amount", amount);
        iTween.RotateAdd(go, hashtable);
    }

    public static void RotateBy(GameObject go, GameObject target, Vector3 amount, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("amount", amount);
        iTween.RotateBy(go, hashtable);
    }

    /// <summary>
    /// Alpha is the only tweened value; time, speed, easing and completion come from GetHashtable
    /// as for the other wrappers.
    /// </summary>
    public static void FadeTo(GameObject go, GameObject target, float alpha, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("alpha", alpha);
        iTween.FadeTo(go, hashtable);
    }

    public static void FadeFrom(GameObject go, GameObject target, float alpha, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = GetHashtable(target, time, speed, completeparams, easeType, loopType);
        hashtable.Add("alpha", alpha);
        iTween.FadeFrom(go, hashtable);
    }

    /// <summary>
    /// Speed and time are never sent together: a positive speed is sent and time is dropped,
    /// otherwise time is sent. For example, time 0.5 with speed 0 gives "time" 0.5, while time 0.5
    /// with speed 2 gives only "speed" 2.
    /// </summary>
    private static Hashtable GetHashtable(GameObject target, float time = 1, float speed = 0, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = new Hashtable();
        hashtable.Add("easeType", easeType);
        if (speed > 0)
        {
            hashtable.Add("speed", speed);
        }
        else
        {
            hashtable.Add("time", time);
        }
        hashtable.Add("loopType", loopType);
        // The callback name is fixed, so each target receives every completion through the same
        // method and must tell tweens apart by completeparams.
        hashtable.Add("oncomplete", "iTweenOncomplete");
        hashtable.Add("oncompleteparams", completeparams);
        // The callback goes to target, not to the animated object, so one controller can receive
        // completions for objects it moves.
        hashtable.Add("oncompletetarget", target);
        return hashtable;
    }

    /// <summary>
    /// Builds its own table instead of using GetHashtable, so it is always time-based. It tweens a
    /// float from "from" to "to" and adds onupdate entries alongside the same completion callback.
    /// </summary>
    public static void ValueTo(GameObject go, GameObject target, float from, float to, float time = 1, string completeparams = "", iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
    {
        var hashtable = new Hashtable();
        hashtable.Add("easeType", easeType);
        hashtable.Add("time", time);
        hashtable.Add("from", from);
        hashtable.Add("to", to);
        hashtable.Add("loopType", loopType);
        hashtable.Add("onupdate", "iTweenOnUpdate");
        hashtable.Add("onupdatetarget", target);
        // go itself is passed as the update parameter, so the receiver of iTweenOnUpdate can tell
        // which object the value belongs to.
        hashtable.Add("onupdateparams", go);
        hashtable.Add("oncomplete", "iTweenOncomplete");
        hashtable.Add("oncompleteparams", completeparams);
        hashtable.Add("oncompletetarget", target);
        iTween.ValueTo(go, hashtable);
    }
}
