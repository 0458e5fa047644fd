// Stand-in for iTween, a third-party Unity tweening script that no registry serves, written from the
// game's calls: Hash, ValueTo, ScaleTo, ScaleFrom, MoveTo and RotateTo. Each tween is a component on
// its target, so it runs on scaled time and ends with its object. Easing is linear.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds one iTween component to its target; Update waits out the delay, fixes both ends
/// on its first running frame, writes each step and removes itself at the end.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four ease types exist here, where iTween defines many more; none of them changes the
    /// curve.
    /// </summary>
    public enum EaseType { linear, spring, easeOutQuad, easeOutElastic }

    Hashtable args;
    string kind;
    float delay, duration, elapsed;
    Vector3 from, to;
    bool running, fixedEnds;

    public static Hashtable Hash(params object[] pairs)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
        return table;
    }

    /// <summary>Calls "onupdate" on "onupdatetarget" every frame with the value; the last call passes exactly "to".</summary>
    public static void ValueTo(GameObject target, Hashtable args) =>
        Launch(target, args, "value", new Vector3(Number(args["from"]), 0, 0), new Vector3(Number(args["to"]), 0, 0));
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale");
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate");

    /// <summary>Sets the given scale and tweens back to the object's own.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 own = target.transform.localScale;
        target.transform.localScale = Goal(args, own, "scale");
        Launch(target, args, "scale", target.transform.localScale, own);
    }

    static void Launch(GameObject target, Hashtable args, string kind, Vector3? from = null, Vector3? to = null)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.kind = kind;
        tween.delay = Number(args["delay"] ?? 0);
        tween.fixedEnds = from.HasValue;
        tween.from = from ?? Vector3.zero;
        tween.to = to ?? Vector3.zero;
    }

    static float Number(object value) => Convert.ToSingle(value);

    static Vector3 Goal(Hashtable args, Vector3 current, string vectorKey)
    {
        if (args[vectorKey] is Vector3 v) return v;
        if (args.ContainsKey("x")) current.x = Number(args["x"]);
        if (args.ContainsKey("y")) current.y = Number(args["y"]);
        if (args.ContainsKey("z")) current.z = Number(args["z"]);
        return current;
    }

    bool Local => args["islocal"] is bool b && b;

    Vector3 Read() => kind switch
    {
        "scale" => transform.localScale,
        "move" => Local ? transform.localPosition : transform.position,
        _ => transform.rotation.eulerAngles,
    };

    void Write(Vector3 v)
    {
        switch (kind)
        {
            case "value": ((args["onupdatetarget"] as GameObject) ?? gameObject).SendMessage((string)args["onupdate"], v.x); break;
            case "scale": transform.localScale = v; break;
            case "move": if (Local) transform.localPosition = v; else transform.position = v; break;
            default: transform.rotation = Quaternion.Euler(v.x, v.y, v.z); break;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running)
        {
            running = true;
            if (!fixedEnds) { from = Read(); to = Goal(args, from, kind == "move" ? "position" : kind == "scale" ? "scale" : "rotation"); }
            duration = args.ContainsKey("speed") ? (to - from).magnitude / Number(args["speed"]) : Number(args["time"] ?? 1f);
        }
        float t = duration <= 0 ? 1 : Mathf.Clamp((elapsed - delay) / duration, 0, 1);
        Write(t >= 1 ? to : from + (to - from) * t);
        if (t < 1) return;
        Destroy(this);
        // The completion message always gets null here, where iTween passes the "oncompleteparams"
        // value.
        if (args["oncomplete"] is string done) ((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage(done, null);
    }
}
