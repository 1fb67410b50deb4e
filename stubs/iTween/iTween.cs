// Replacement for the iTween library, on the DOTween stand-in's tween core. Keys are read without
// regard to case, as iTween does; a new tween of one kind replaces the running one of that kind on
// the same object; "oncomplete" sends the named message to "oncompletetarget" (default: the tweened
// object), which does nothing when no script there has that method.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public static class iTween
{
    public enum LoopType { none, loop, pingPong }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }

    /// <summary>Turns by "amount" (or x, y, z) whole turns about the object's own axes.</summary>
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotateby", args); }

    /// <summary>Stops every iTween in the scene.</summary>
    public static void Stop()
    {
        Tween.KillAll(t => t.id != null && t.id.StartsWith("iTween."));
    }

    /// <summary>Stops one object's iTweens of one kind ("move", "scale", or "rotate", which takes in
    /// RotateBy).</summary>
    public static void Stop(GameObject target, string type)
    {
        Tween.KillAll(t => t.id != null && t.id.StartsWith("iTween." + type.ToLowerInvariant()) && t.onlyWhileActive == target);
    }

    static void Launch(GameObject target, string kind, Hashtable raw)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in raw) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        string id = "iTween." + kind;
        Tween.KillAll(t => t.id == id && t.onlyWhileActive == target);

        Transform tr = target.transform;
        bool local = a.Contains("islocal") && (bool)a["islocal"];
        Vector3 start = Vector3.zero, end = Vector3.zero;
        Quaternion startRotation = Quaternion.identity;
        Tween tw = new Tween(target, Number(a, "time", 1f));
        tw.id = id;
        tw.onlyWhileActive = target;
        tw.delay = Number(a, "delay", 0f);
        tw.ease = EaseOf(a["easetype"]);
        tw.startup = () =>
        {
            switch (kind)
            {
                case "move": start = local ? tr.localPosition : tr.position; end = Target(a, "position", start); break;
                case "scale": start = tr.localScale; end = Target(a, "scale", start); break;
                case "rotate":
                    start = local ? tr.localEulerAngles : tr.eulerAngles;
                    end = Target(a, "rotation", start);
                    end = start + new Vector3(Mathf.LerpAngle(0f, end.x - start.x, 1f), Mathf.LerpAngle(0f, end.y - start.y, 1f), Mathf.LerpAngle(0f, end.z - start.z, 1f));
                    break;
                default: startRotation = tr.localRotation; end = Target(a, "amount", Vector3.zero) * 360f; break;
            }
        };
        tw.apply = v =>
        {
            Vector3 p = start + (end - start) * v;
            switch (kind)
            {
                case "move": if (local) tr.localPosition = p; else tr.position = p; break;
                case "scale": tr.localScale = p; break;
                case "rotate": if (local) tr.localEulerAngles = p; else tr.eulerAngles = p; break;
                default: tr.localRotation = startRotation * Quaternion.Euler(p); break;
            }
        };

        object loop = a["looptype"];
        string loopName = loop == null ? "none" : loop.ToString().ToLowerInvariant();
        if (loopName != "none")
        {
            tw.loops = -1;
            tw.loopType = loopName == "pingpong" ? DG.Tweening.LoopType.Yoyo
                : kind == "rotateby" ? DG.Tweening.LoopType.Incremental : DG.Tweening.LoopType.Restart;
        }

        string method = a["oncomplete"] as string;
        if (method != null)
        {
            GameObject receiver = a["oncompletetarget"] as GameObject ?? target;
            object param = a["oncompleteparams"];
            tw.onComplete = () =>
            {
                if (receiver != null && receiver.activeInHierarchy) EngineHost.Send(receiver, method, param);
            };
        }
    }

    static float Number(Hashtable a, string key, float fallback)
    {
        return a.Contains(key) ? Convert.ToSingle(a[key]) : fallback;
    }

    /// <summary>The end value: a Vector3 or a Transform's value under the key, then any of x, y, z.</summary>
    static Vector3 Target(Hashtable a, string key, Vector3 current)
    {
        Vector3 v = current;
        object o = a[key];
        Transform t = o as Transform;
        if (o is Vector3) v = (Vector3)o;
        else if (t != null) v = key == "position" ? t.position : key == "scale" ? t.localScale : t.eulerAngles;
        if (a.Contains("x")) v.x = Number(a, "x", 0f);
        if (a.Contains("y")) v.y = Number(a, "y", 0f);
        if (a.Contains("z")) v.z = Number(a, "z", 0f);
        return v;
    }

    /// <summary>iTween's ease names ("linear", "easeInOutSine", ...); easeOutExpo when none is given.</summary>
    static Ease EaseOf(object value)
    {
        string name = value == null ? "easeOutExpo" : value.ToString();
        if (name.StartsWith("ease", StringComparison.OrdinalIgnoreCase)) name = name.Substring(4);
        Ease ease;
        return Enum.TryParse(name, true, out ease) && ease != Ease.Unset ? ease : Ease.OutExpo;
    }
}
