// Stand-in for iTween: MoveTo / ScaleTo add an iTween component to the target that animates it in Update and,
// when done, sends the "oncomplete" method name to the target with SendMessage. Stop removes them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInSine, easeOutSine, easeInOutSine }
    public enum LoopType { none, pingPong }

    static readonly global::EaseType[] eases = { global::EaseType.SineIn, global::EaseType.SineOut, global::EaseType.SineInOut };
    bool scaling, ignoreTimeScale, begun, stopped;
    Vector3 from, to;
    float time = 1f, delay, elapsed;
    EaseType ease;
    LoopType loop = LoopType.none;
    string onComplete;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i]] = args[i + 1];
        return h;
    }

    // Nothing needs warming up here.
    public static void Init(GameObject target) { }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    public static void Stop(GameObject target)
    {
        foreach (var tw in target.GetComponents<iTween>())
            tw.Kill();
    }

    // A new tween replaces a running one of the same kind on the same object.
    static void Launch(GameObject target, Hashtable args, bool scale)
    {
        foreach (var old in target.GetComponents<iTween>())
            if (old.scaling == scale)
                old.Kill();
        var tw = target.AddComponent<iTween>();
        tw.scaling = scale;
        tw.to = (Vector3)args[scale ? "scale" : "position"];
        if (args["time"] != null) tw.time = Convert.ToSingle(args["time"]);
        if (args["delay"] != null) tw.delay = Convert.ToSingle(args["delay"]);
        // With no easetype the ease stays easeInSine here, unlike iTween, whose default is
        // easeOutExpo.
        if (args["easetype"] is EaseType e) tw.ease = e;
        if (args["looptype"] is LoopType l) tw.loop = l;
        tw.ignoreTimeScale = args["ignoretimescale"] is bool b && b;
        tw.onComplete = args["oncomplete"] as string;
    }

    void Kill()
    {
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped)
            return;
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay)
            return;
        var t = transform;
        if (!begun)
        {
            from = scaling ? t.localScale : t.position;
            begun = true;
        }
        float p = time > 0f ? (elapsed - delay) / time : 1f;
        bool done = loop == LoopType.none && p >= 1f;
        if (done)
            p = 1f;
        else if (loop != LoopType.none)
        {
            int n = (int)p;
            p -= n;
            if (n % 2 == 1)
                p = 1f - p;
        }
        Vector3 v = Go.lerp(from, to, Go.ease(eases[(int)ease], p));
        if (scaling) t.localScale = v; else t.position = v;
        if (done)
        {
            Kill();
            if (!string.IsNullOrEmpty(onComplete))
                gameObject.SendMessage(onComplete);
        }
    }
}
