// Stand-in for LeanTween: tweens of scale, height and rotation that really change the object over time
// (scaled time) with their easing, loop when asked and call setOnComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack, easeInOutBack, easeInElastic,
    easeOutElastic, easeOutBounce, punch
}

public class LTDescr
{
    internal GameObject target;
    internal float duration, elapsed;
    internal Action<float> apply;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal bool loop;
    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setLoopClamp() { loop = true; return this; }

    internal bool Advance(float dt)
    {
        if (target == null) return false;
        elapsed += dt;
        float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        apply(Ease(ease, t));
        if (t < 1) return true;
        if (loop) { elapsed = 0; return true; }
        onComplete?.Invoke();
        return false;
    }

    static float Ease(LeanTweenType e, float t)
    {
        const float c1 = 1.70158f, c3 = c1 + 1;
        switch (e)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1 - (1 - t) * (1 - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
            case LeanTweenType.easeInExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
            case LeanTweenType.easeOutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack: return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
            case LeanTweenType.easeInElastic:
                return t == 0 || t == 1 ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
            case LeanTweenType.easeOutBounce:
                const float n1 = 7.5625f, d1 = 2.75f;
                if (t < 1 / d1) return n1 * t * t;
                if (t < 2 / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
                if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
                t -= 2.625f / d1; return n1 * t * t + 0.984375f;
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween()
    {
        Host.onFrame += dt => { foreach (var t in tweens.ToArray()) if (!t.Advance(dt)) tweens.Remove(t); };
        Host.onReset += () => tweens.Clear();
    }
    static LTDescr Add(GameObject g, float time, Action<float> apply)
    {
        var d = new LTDescr { target = g, duration = time, apply = apply };
        tweens.Add(d);
        return d;
    }
    public static LTDescr scale(GameObject g, Vector3 to, float time)
    {
        Vector3 from = g.transform.localScale;
        return Add(g, time, k => g.transform.localScale = Vector3.LerpUnclamped(from, to, k));
    }
    public static LTDescr scale(RectTransform r, Vector3 to, float time) => scale(r.gameObject, to, time);
    public static LTDescr moveY(GameObject g, float to, float time)
    {
        float from = g.transform.position.y;
        return Add(g, time, k => { var p = g.transform.position; p.y = from + (to - from) * k; g.transform.position = p; });
    }
    public static LTDescr rotateAround(GameObject g, Vector3 axis, float add, float time)
    {
        Quaternion from = g.transform.localRotation;
        return Add(g, time, k => g.transform.localRotation = from * Quaternion.AngleAxis(add * k, axis));
    }
}
