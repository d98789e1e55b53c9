// Stand-in for the LeanTween tweening library: moves/scales the transform over scaled time and calls setOnComplete at the end.
using System;
using UnityEngine;

/// <summary>
/// Only two of LeanTween's ease types exist here.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInOutCubic
}

public class LTDescr
{
    private const float Step = 0.02f;

    private readonly GameObject target;
    private readonly float duration;
    private readonly float startTime;
    private readonly Action<float> apply;
    private Action onComplete;
    private LeanTweenType ease = LeanTweenType.linear;

    internal LTDescr(GameObject target, float duration, Action<float> apply)
    {
        this.target = target;
        this.duration = duration;
        this.apply = apply;
        startTime = Time.time;
        // Updates are scheduled at Step intervals through EngineLoop.After rather than once per
        // frame as in LeanTween.
        EngineLoop.After(Mathf.Min(Step, duration), false, Tick);
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    private void Tick()
    {
        if (target == null)
        {
            return;
        }
        float t = duration <= 0f ? 1f : Mathf.Clamp01((Time.time - startTime) / duration);
        if (ease == LeanTweenType.easeInOutCubic)
        {
            apply(t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f);
        }
        else
        {
            apply(t);
        }
        if (t < 1f)
        {
            EngineLoop.After(Step, false, Tick);
        }
        else if (onComplete != null)
        {
            onComplete();
        }
    }
}

public static class LeanTween
{
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = tr.localScale;
        return new LTDescr(gameObject, time, k => tr.localScale = from + (to - from) * k);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform;
        float from = tr.localPosition.y;
        return new LTDescr(gameObject, time, k =>
        {
            Vector3 p = tr.localPosition;
            p.y = from + (to - from) * k;
            tr.localPosition = p;
        });
    }
}
