// Replaces the LeanTween tweening library (own code, written from the calls in src/): tweens of
// position, scale and alpha, advanced by the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeOutSine,
    easeOutExpo,
    easeInExpo
}

public class LTDescr
{
    internal GameObject target;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Vector3 from, to;
    internal float time, delay, passed;
    internal bool started;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    /// <summary>Advances the tween; true once it has landed on its target.</summary>
    internal bool Advance(float deltaTime)
    {
        passed += deltaTime;
        if (passed < delay) return false;
        if (!started)
        {
            // The tween starts from wherever the value stands once the delay is over.
            started = true;
            from = get();
        }
        float t = time > 0 ? Math.Min(1f, (passed - delay) / time) : 1f;
        set(t >= 1f ? to : from + (to - from) * Ease(t));
        return t >= 1f;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
            default: return t;
        }
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    internal static bool pending => tweens.Count > 0;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        add(gameObject, () => gameObject.transform.position, v => gameObject.transform.position = v, to, time);

    /// <summary>
    /// This stub tweens localPosition; LeanTween's own move for a RectTransform tweens
    /// anchoredPosition3D instead, which differs whenever anchors or pivot are not centred.
    /// </summary>
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time) => moveLocal(rectTransform.gameObject, to, time);

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) =>
        add(gameObject, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, to, time);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        add(gameObject, () => gameObject.transform.localScale, v => gameObject.transform.localScale = v, to, time);

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) => scale(rectTransform.gameObject, to, time);

    /// <summary>The alpha of the Image on that object.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time) => fade(rectTransform.GetComponent<Image>(), to, time);

    /// <summary>The alpha of the Text on that object.</summary>
    public static LTDescr alphaText(RectTransform rectTransform, float to, float time) => fade(rectTransform.GetComponent<Text>(), to, time);

    public static bool isTweening(GameObject gameObject) => tweens.Exists(t => t.target == gameObject);

    static LTDescr fade(Graphic graphic, float to, float time) =>
        add(graphic.gameObject, () => new Vector3(graphic.color.a, 0, 0), v => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, v.x), new Vector3(to, 0, 0), time);

    static LTDescr add(GameObject target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
    {
        var tween = new LTDescr { target = target, get = get, set = set, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    /// <summary>One frame of every tween; those of destroyed objects are dropped without onComplete.</summary>
    internal static void update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.target.destroyed)
            {
                tweens.Remove(tween);
            }
            else if (tween.Advance(deltaTime))
            {
                tweens.Remove(tween);
                try
                {
                    tween.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    EngineLoop.Error(e);
                }
            }
        }
    }
}
