// Stand-in for the LeanTween plug-in (the screens, the HUD and the loading screen): tweens that move
// a RectTransform, scale a GameObject, run a value or wait, each frame on scaled time or on real
// time when told to ignore the time scale, and call their completion once.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four of LeanTween's ease types are kept here.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeOutCirc,
    easeOutBack
}

public class LTDescr
{
    internal GameObject m_Target;
    internal float m_Time;
    internal float m_Delay;
    internal float m_Passed;
    internal bool m_IgnoreTimeScale;
    internal LeanTweenType m_Ease = LeanTweenType.linear;
    internal Action m_OnComplete;
    internal Func<Vector3> m_GetFrom;
    internal Vector3? m_From;
    internal Vector3 m_To;
    internal Action<Vector3> m_Apply;
    internal bool m_Started;

    public LTDescr setEase(LeanTweenType easeType)
    {
        m_Ease = easeType;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        m_IgnoreTimeScale = useUnScaledTime;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        return this;
    }

    /// <summary>Starts every axis from this value instead of the current one.</summary>
    public LTDescr setFrom(float from)
    {
        m_From = new Vector3(from, from, from);
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        m_Delay = delay;
        return this;
    }

    internal static float Ease(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutCubic:
                return 1 - Mathf.Pow(1 - t, 3);
            case LeanTweenType.easeOutCirc:
                return Mathf.Sqrt(1 - (t - 1) * (t - 1));
            case LeanTweenType.easeOutBack:
                const float c1 = 1.70158f;
                return 1 + (c1 + 1) * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
            default:
                return t;
        }
    }

    /// <summary>Advances the tween; true once it has finished.</summary>
    internal bool Tick()
    {
        if (!ReferenceEquals(m_Target, null) && !m_Target)
            return true;
        float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (m_Delay > 0)
        {
            m_Delay -= dt;
            if (m_Delay > 0)
                return false;
            dt = -m_Delay;
        }
        if (!m_Started)
        {
            m_Started = true;
            if (!m_From.HasValue)
                m_From = m_GetFrom != null ? m_GetFrom() : Vector3.zero;
        }
        m_Passed += dt;
        float t = m_Time > 0 ? Mathf.Clamp01(m_Passed / m_Time) : 1;
        float e = Ease(m_Ease, t);
        var from = m_From.Value;
        m_Apply?.Invoke(from + (m_To - from) * e);
        if (t < 1)
            return false;
        m_OnComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    static bool s_Hooked;

    static LTDescr Add(GameObject target, float time, Func<Vector3> from, Vector3 to, Action<Vector3> apply)
    {
        if (!s_Hooked)
        {
            s_Hooked = true;
            Engine.onFrame += Update;
        }
        var tween = new LTDescr { m_Target = target, m_Time = time, m_GetFrom = from, m_To = to, m_Apply = apply };
        s_Tweens.Add(tween);
        return tween;
    }

    static void Update()
    {
        foreach (var tween in s_Tweens.ToArray())
        {
            try
            {
                if (!tween.Tick())
                    continue;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            s_Tweens.Remove(tween);
        }
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, time, () => new Vector3(rectTrans.anchoredPosition.y, 0, 0), new Vector3(to, 0, 0),
            v => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, v.x));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, () => gameObject.transform.localScale, to, v => gameObject.transform.localScale = v);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, null, new Vector3(to, 0, 0), v => callOnUpdate(v.x)).setFrom(from);
    }

    /// <summary>Runs a colour from one value to another; with no listener, nothing shows it.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        // Both colours are ignored in this stub: the tween only times a run from 0 to one and
        // applies nothing, whereas LeanTween blends the colour.
        return Add(gameObject, time, null, Vector3.one, null).setFrom(0);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null, Vector3.zero, null).setFrom(0).setOnComplete(callback);
    }
}
