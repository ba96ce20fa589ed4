// Stand-in for GoKit (tweens): Go.to / Tween / TweenChain move properties over the frames through one hidden
// driver MonoBehaviour (scaled Time.deltaTime) and call onComplete once all iterations end.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum EaseType { Linear, SineIn, SineOut, SineInOut, BackIn, BackOut, BounceOut, QuadIn, QuadOut, QuadInOut }
public enum LoopType { RestartFromBeginning, PingPong }
public enum TweenState { Running, Paused, Complete, Destroyed }
public enum LookAtType { None }
public enum ShakeType { Position }

public static class Go
{
    static readonly List<AbstractTween> tweens = new List<AbstractTween>();
    static GoDriver driver;

    public static Tween to(object target, float duration, TweenConfig config)
    {
        var tween = new Tween(target, duration, config);
        tween.play();
        return tween;
    }

    internal static void add(AbstractTween tween)
    {
        if (driver == null)
            driver = new GameObject("GoKit").AddComponent<GoDriver>();
        if (!tweens.Contains(tween))
            tweens.Add(tween);
    }

    internal static void update(float dt)
    {
        foreach (var tween in tweens.ToArray())
            if (tween.state == TweenState.Running)
                tween.step(dt);
        tweens.RemoveAll(t => t.state != TweenState.Running);
    }

    internal static float ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.SineIn: return 1f - MathF.Cos(t * MathF.PI / 2f);
            case EaseType.SineOut: return MathF.Sin(t * MathF.PI / 2f);
            case EaseType.SineInOut: return 0.5f * (1f - MathF.Cos(t * MathF.PI));
            case EaseType.BackIn: return t * t * ((s + 1f) * t - s);
            case EaseType.BackOut: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.QuadIn: return t * t;
            case EaseType.QuadOut: return t * (2f - t);
            case EaseType.QuadInOut: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.BounceOut:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }

    internal static Vector3 lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
}

sealed class GoDriver : MonoBehaviour
{
    void Update() { Go.update(Time.deltaTime); }
}

public abstract class AbstractTween
{
    public TweenState state { get; protected set; } = TweenState.Paused;
    public float totalDuration { get; protected set; }
    public float totalElapsedTime { get; protected set; }

    public void play()
    {
        if (state == TweenState.Destroyed)
            return;
        if (state != TweenState.Running)
            begin();
        Go.add(this);
    }

    public void destroy() { state = TweenState.Destroyed; }

    public void complete()
    {
        if (state == TweenState.Complete || state == TweenState.Destroyed)
            return;
        if (state == TweenState.Paused)
            begin();
        finish();
    }

    internal void begin()
    {
        state = TweenState.Running;
        totalElapsedTime = 0f;
        reset();
    }

    protected abstract void reset();
    // Advances by dt; returns the time left over once the tween has ended, or -1 while it runs.
    internal abstract float step(float dt);
    protected abstract void finish();
}

public class Tween : AbstractTween
{
    public object target { get; private set; }
    public EaseType easeType;
    readonly float duration, delay;
    readonly int iterations;
    readonly LoopType loopType;
    readonly List<Func<object, Action<float>>> props;
    readonly Action<AbstractTween> onDone;
    List<Action<float>> setters;
    float elapsed;

    public Tween(object target, float duration, TweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        easeType = config.ease;
        delay = config.delay;
        iterations = config.iterations;
        loopType = config.loopType;
        props = config.props;
        onDone = config.done;
        totalDuration = iterations < 0 ? float.PositiveInfinity : duration * iterations;
    }

    protected override void reset()
    {
        elapsed = 0f;
        setters = null;
    }

    internal override float step(float dt)
    {
        if (target is UnityEngine.Object o && o == null)
        {
            state = TweenState.Destroyed;
            return dt;
        }
        elapsed += dt;
        if (elapsed < delay)
            return -1f;
        float t = elapsed - delay;
        totalElapsedTime = Math.Min(t, totalDuration);
        if (iterations >= 0 && t >= totalDuration)
        {
            finish();
            return t - totalDuration;
        }
        int n = duration > 0f ? (int)(t / duration) : 0;
        float p = duration > 0f ? t / duration - n : 1f;
        apply(loopType == LoopType.PingPong && n % 2 == 1 ? 1f - p : p);
        return -1f;
    }

    protected override void finish()
    {
        apply(loopType == LoopType.PingPong && iterations > 0 && iterations % 2 == 0 ? 0f : 1f);
        totalElapsedTime = totalDuration;
        state = TweenState.Complete;
        onDone?.Invoke(this);
    }

    void apply(float p)
    {
        if (setters == null)
            setters = props.ConvertAll(prop => prop(target));
        float e = Go.ease(easeType, p);
        foreach (var set in setters)
            set(e);
    }
}

public class TweenChain : AbstractTween
{
    readonly List<AbstractTween> items = new List<AbstractTween>();
    int index;

    public TweenChain append(AbstractTween tween)
    {
        items.Add(tween);
        totalDuration += tween.totalDuration;
        return this;
    }

    public TweenChain appendDelay(float delay) { return append(new DelayTween(delay)); }

    protected override void reset()
    {
        index = 0;
        if (items.Count > 0)
            items[0].begin();
    }

    internal override float step(float dt)
    {
        totalElapsedTime += dt;
        while (index < items.Count)
        {
            float left = items[index].state == TweenState.Destroyed ? dt : items[index].step(dt);
            if (left < 0f)
                return -1f;
            dt = left;
            if (++index < items.Count)
                items[index].begin();
        }
        state = TweenState.Complete;
        return dt;
    }

    protected override void finish()
    {
        for (; index < items.Count; index++)
        {
            if (items[index].state == TweenState.Complete)
                items[index].begin();
            items[index].complete();
        }
        state = TweenState.Complete;
    }

    sealed class DelayTween : AbstractTween
    {
        float elapsed;
        public DelayTween(float delay) { totalDuration = delay; }
        protected override void reset() { elapsed = 0f; }
        internal override float step(float dt)
        {
            elapsed += dt;
            if (elapsed < totalDuration)
                return -1f;
            state = TweenState.Complete;
            return elapsed - totalDuration;
        }
        protected override void finish() { state = TweenState.Complete; }
    }
}

public class TweenConfig
{
    internal readonly List<Func<object, Action<float>>> props = new List<Func<object, Action<float>>>();
    internal float delay;
    internal EaseType ease = EaseType.Linear;
    internal int iterations = 1;
    internal LoopType loopType;
    internal Action<AbstractTween> done;
    static readonly System.Random random = new System.Random();

    static Transform tr(object o) { return o as Transform ?? (o as Component)?.transform ?? (o as GameObject)?.transform; }

    TweenConfig add(Func<object, Action<float>> prop)
    {
        props.Add(prop);
        return this;
    }

    public TweenConfig localPosition(Vector3 end, bool isRelative = false)
    {
        return add(o => { var t = tr(o); var a = t.localPosition; var b = isRelative ? a + end : end; return e => t.localPosition = Go.lerp(a, b, e); });
    }

    public TweenConfig position(Vector3 end, bool isRelative = false)
    {
        return add(o => { var t = tr(o); var a = t.position; var b = isRelative ? a + end : end; return e => t.position = Go.lerp(a, b, e); });
    }

    public TweenConfig scale(Vector3 end, bool isRelative = false)
    {
        return add(o => { var t = tr(o); var a = t.localScale; var b = isRelative ? a + end : end; return e => t.localScale = Go.lerp(a, b, e); });
    }

    public TweenConfig scale(float end, bool isRelative = false) { return scale(new Vector3(end, end, end), isRelative); }

    public TweenConfig localRotation(Vector3 endEuler, bool isRelative = false)
    {
        return add(o => { var t = tr(o); var a = t.localEulerAngles; var b = isRelative ? a + endEuler : endEuler; return e => t.localRotation = Quaternion.Euler(Go.lerp(a, b, e)); });
    }

    public TweenConfig colorProp(string name, Color end, bool isRelative = false)
    {
        return add(o =>
        {
            var p = o.GetType().GetProperty(name);
            var f = p == null ? o.GetType().GetField(name) : null;
            var a = (Color)(p != null ? p.GetValue(o) : f.GetValue(o));
            var b = isRelative ? new Color(a.r + end.r, a.g + end.g, a.b + end.b, a.a + end.a) : end;
            return e =>
            {
                object c = new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
                if (p != null) p.SetValue(o, c); else f.SetValue(o, c);
            };
        });
    }

    public TweenConfig positionPath(GoSpline path, bool isRelative = false, LookAtType lookAtType = LookAtType.None, Transform lookTarget = null)
    {
        return add(o => { var t = tr(o); var a = t.position; return e => t.position = isRelative ? a + path.at(e) : path.at(e); });
    }

    public TweenConfig shake(Vector3 amount, ShakeType shakeType = ShakeType.Position, int frequency = 1, bool useLocalProperties = false)
    {
        return add(o =>
        {
            var t = tr(o);
            var a = useLocalProperties ? t.localPosition : t.position;
            int frame = 0;
            return e =>
            {
                if (e < 1f && frame++ % Math.Max(1, frequency) != 0)
                    return;
                float k = Math.Max(0f, 1f - e);
                var v = new Vector3(a.x + r() * amount.x * k, a.y + r() * amount.y * k, a.z + r() * amount.z * k);
                if (useLocalProperties) t.localPosition = v; else t.position = v;
            };
        });
    }

    static float r() { return (float)(random.NextDouble() * 2.0 - 1.0); }

    public TweenConfig setDelay(float seconds) { delay = seconds; return this; }
    public TweenConfig setEaseType(EaseType easeType) { ease = easeType; return this; }
    public TweenConfig setIterations(int count, LoopType type) { iterations = count; loopType = type; return this; }
    public TweenConfig onComplete(Action<AbstractTween> handler) { done = handler; return this; }
}

public class GoSpline
{
    readonly Vector3[] nodes;
    readonly bool straight;

    public GoSpline(Vector3[] nodes, bool useStraightLines = false)
    {
        this.nodes = nodes;
        straight = useStraightLines;
    }

    // Three nodes make a quadratic Bezier curve (start, control, end); otherwise straight lines join the nodes.
    internal Vector3 at(float t)
    {
        // Unlike GoKit, four nodes give no cubic Bezier and longer lists give no Catmull-Rom
        // curve. They take the straight-line path below, where each segment gets an equal share of
        // t whatever its length; GoKit shares t by length instead. For example, nodes at x = 0, 1,
        // 2 and 10 with t = 0.5 give x = 1.5.
        if (nodes.Length == 3 && !straight)
            return Go.lerp(Go.lerp(nodes[0], nodes[1], t), Go.lerp(nodes[1], nodes[2], t), t);
        float x = Math.Clamp(t, 0f, 1f) * (nodes.Length - 1);
        int i = Math.Min((int)x, Math.Max(0, nodes.Length - 2));
        return nodes.Length == 1 ? nodes[0] : Go.lerp(nodes[i], nodes[i + 1], x - i);
    }
}

public static class GoKitTweenExtensions
{
    public static Tween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new TweenConfig().localPosition(endValue, isRelative));
    }
}
