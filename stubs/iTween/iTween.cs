// Stand-in for the iTween plug-in (the tween library), written from its callers in src/ and the
// library's public documentation: a small tween engine whose tweens are components on the tweened
// object, advanced by the frame loop. Ease is linear; paths are straight lines between the nodes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }
    public enum LoopType { none, pingPong }

    string type;                // move, scale, rotate, fade, value, shakeScale or shakeRotation
    string method;              // to, by or add (move, scale, rotate)
    Hashtable args;             // the caller's arguments, names matched without regard to case
    bool started;
    bool stopped;
    bool goingBack;             // pingPong on its way back
    LoopType loopType;
    float time;
    float runningTime;
    Vector3[] path;             // move: the nodes followed
    Vector3 from, to;           // scale, rotate: start and end; shakes: start and amount
    float fromValue, toValue;   // value: start and end; fade: the end alpha
    Component[] graphics;       // fade: the SpriteRenderers and UI Graphics faded
    float[] alphas;             // fade: their alphas at the start

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hashtable[args[i]] = args[i + 1];
        return hashtable;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "to");
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Vector3 position = target.transform.position;
        target.transform.position = ReadVector(args, "position", position);
        args["position"] = position;
        Launch(target, args, "move", "to");
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "by");
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "to");
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Vector3 scale = target.transform.localScale;
        target.transform.localScale = ReadVector(args, "scale", scale);
        args["scale"] = scale;
        Launch(target, args, "scale", "to");
    }

    public static void ScaleAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "add");
    }

    public static void ScaleBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "by");
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "to");
    }

    public static void RotateFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Vector3 rotation = target.transform.eulerAngles;
        target.transform.eulerAngles = ReadVector(args, "rotation", rotation);
        args["rotation"] = rotation;
        Launch(target, args, "rotate", "to");
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "add");
    }

    // The amount is in whole turns: each axis is multiplied by 360 degrees.
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "by");
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "fade", "to");
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Component[] found = Graphics(target);
        float alpha = found.Length > 0 ? GetAlpha(found[0]) : 1;
        foreach (Component graphic in found)
            SetAlpha(graphic, System.Convert.ToSingle(args["alpha"]));
        args["alpha"] = alpha;
        Launch(target, args, "fade", "to");
    }

    // Sends "onupdate" with the current value (a float) every frame.
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value", "to");
    }

    public static void ShakeScale(GameObject target, Hashtable args)
    {
        Launch(target, args, "shakeScale", null);
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, "shakeRotation", null);
    }

    // Stops the object's tweens where they are, without "oncomplete".
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            if (!tween.stopped) tween.Dispose();
    }

    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        target.transform.position = PointOnPath(path, percent);
    }

    // The point at percent (0..1) of the path's length, along straight lines between its nodes.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        float distance = PathLength(path) * Mathf.Clamp01(percent);
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (segment > 0 && distance <= segment)
                return path[i - 1] + (path[i] - path[i - 1]) * (distance / segment);
            distance -= segment;
        }
        return path[path.Length - 1];
    }

    static float PathLength(Vector3[] path)
    {
        float length = 0;
        for (int i = 1; i < path.Length; i++)
            length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }

    // A new tween replaces the running one of the same type on the object.
    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        foreach (iTween running in target.GetComponents<iTween>())
            if (!running.stopped && running.type == type) running.Dispose();
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.method = method;
        tween.args = Clean(args);
    }

    static Hashtable Clean(Hashtable args)
    {
        return new Hashtable(args, System.StringComparer.OrdinalIgnoreCase);
    }

    // The vector under key if given, else the vector passed in with any "x", "y", "z" put in its place.
    static Vector3 ReadVector(Hashtable args, string key, Vector3 vector)
    {
        if (args.Contains(key)) return (Vector3)args[key];
        if (args.Contains("x")) vector.x = System.Convert.ToSingle(args["x"]);
        if (args.Contains("y")) vector.y = System.Convert.ToSingle(args["y"]);
        if (args.Contains("z")) vector.z = System.Convert.ToSingle(args["z"]);
        return vector;
    }

    // The SpriteRenderers and UI Graphics (Image, Text) of the object and of all its children.
    static Component[] Graphics(GameObject target)
    {
        List<Component> found = new List<Component>();
        AddGraphics(target.transform, found);
        return found.ToArray();
    }

    static void AddGraphics(Transform t, List<Component> found)
    {
        SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
        if (sprite != null) found.Add(sprite);
        Graphic graphic = t.GetComponent<Graphic>();
        if (graphic != null) found.Add(graphic);
        for (int i = 0; i < t.childCount; i++)
            AddGraphics(t.GetChild(i), found);
    }

    static float GetAlpha(Component graphic)
    {
        SpriteRenderer sprite = graphic as SpriteRenderer;
        return sprite != null ? sprite.color.a : ((Graphic)graphic).color.a;
    }

    static void SetAlpha(Component graphic, float alpha)
    {
        SpriteRenderer sprite = graphic as SpriteRenderer;
        if (sprite != null)
        {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
        else
        {
            Graphic ui = (Graphic)graphic;
            Color color = ui.color;
            color.a = alpha;
            ui.color = color;
        }
    }

    void Update()
    {
        if (stopped) return;
        if (!started) Begin();
        runningTime += Time.deltaTime;
        if (runningTime >= time)
        {
            if (loopType == LoopType.none)
            {
                Apply(1);
                Dispose();
                Send("oncomplete", args["oncompleteparams"]);
                return;
            }
            // pingPong: turns round, keeping the time run past the end.
            runningTime = time > 0 ? runningTime % time : 0;
            goingBack = !goingBack;
        }
        float percent = time > 0 ? runningTime / time : 1;
        Apply(goingBack ? 1 - percent : percent);
    }

    // Reads the start values when the tween starts, as the library does, and the time it takes:
    // "time" (1 s if not given) or the distance to go divided by "speed".
    void Begin()
    {
        started = true;
        Transform t = transform;
        if (args.Contains("looptype")) loopType = (LoopType)args["looptype"];
        float distance = 0;
        switch (type)
        {
            case "move":
                if (args.Contains("path"))
                {
                    // From where the object is to the path's first node, then along the path.
                    Vector3[] nodes = (Vector3[])args["path"];
                    path = new Vector3[nodes.Length + 1];
                    path[0] = t.position;
                    nodes.CopyTo(path, 1);
                }
                else if (method == "to")
                    path = new Vector3[] { t.position, ReadVector(args, "position", t.position) };
                else
                    path = new Vector3[] { t.position, t.position + t.rotation * ReadVector(args, "amount", Vector3.zero) };
                distance = PathLength(path);
                break;
            case "scale":
                from = t.localScale;
                if (method == "to") to = ReadVector(args, "scale", from);
                else if (method == "add") to = from + ReadVector(args, "amount", Vector3.zero);
                else to = Vector3.Scale(from, ReadVector(args, "amount", Vector3.one));
                distance = Vector3.Distance(from, to);
                break;
            case "rotate":
                from = t.eulerAngles;
                if (method == "to")
                {
                    // The shorter way round on each axis.
                    Vector3 end = ReadVector(args, "rotation", from);
                    to = from + new Vector3(Mathf.DeltaAngle(from.x, end.x), Mathf.DeltaAngle(from.y, end.y), Mathf.DeltaAngle(from.z, end.z));
                }
                else if (method == "add") to = from + ReadVector(args, "amount", Vector3.zero);
                else to = from + ReadVector(args, "amount", Vector3.zero) * 360;
                distance = Vector3.Distance(from, to);
                break;
            case "fade":
                graphics = Graphics(gameObject);
                alphas = new float[graphics.Length];
                toValue = System.Convert.ToSingle(args["alpha"]);
                for (int i = 0; i < graphics.Length; i++)
                {
                    alphas[i] = GetAlpha(graphics[i]);
                    distance = Mathf.Max(distance, Mathf.Abs(toValue - alphas[i]));
                }
                break;
            case "value":
                fromValue = System.Convert.ToSingle(args["from"]);
                toValue = System.Convert.ToSingle(args["to"]);
                distance = Mathf.Abs(toValue - fromValue);
                break;
            case "shakeScale":
                from = t.localScale;
                to = ReadVector(args, "amount", Vector3.zero);
                break;
            case "shakeRotation":
                from = t.eulerAngles;
                to = ReadVector(args, "amount", Vector3.zero);
                break;
        }
        if (args.Contains("speed"))
            time = distance / System.Convert.ToSingle(args["speed"]);
        else
            time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1;
    }

    void Apply(float percent)
    {
        switch (type)
        {
            case "move":
                transform.position = PointOnPath(path, percent);
                break;
            case "scale":
                transform.localScale = from + (to - from) * percent;
                break;
            case "rotate":
                transform.eulerAngles = from + (to - from) * percent;
                break;
            case "fade":
                for (int i = 0; i < graphics.Length; i++)
                    if (graphics[i] != null) SetAlpha(graphics[i], alphas[i] + (toValue - alphas[i]) * percent);
                break;
            case "value":
                Send("onupdate", fromValue + (toValue - fromValue) * percent);
                break;
            case "shakeScale":
                transform.localScale = Shake(percent);
                break;
            case "shakeRotation":
                transform.eulerAngles = Shake(percent);
                break;
        }
    }

    // The start value moved at random by up to the amount, less and less as the shake runs out;
    // the start value itself at the end.
    Vector3 Shake(float percent)
    {
        if (percent >= 1) return from;
        Vector3 offset = new Vector3(Random.Range(-to.x, to.x), Random.Range(-to.y, to.y), Random.Range(-to.z, to.z));
        return from + offset * (1 - percent);
    }

    // Sends the callback named under "oncomplete" or "onupdate" to its "...target" object, else to
    // the tweened object.
    void Send(string callback, object value)
    {
        if (!args.Contains(callback)) return;
        GameObject receiver = args.Contains(callback + "target") ? (GameObject)args[callback + "target"] : gameObject;
        if (receiver != null) receiver.SendMessage((string)args[callback], value);
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }
}
