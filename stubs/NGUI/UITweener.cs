// Stand-in for NGUI (UI library not available here): tweens and event delegates.
// A tween runs while enabled, advancing every frame on the frame's time; a Once tween that reaches its end
// disables itself and executes onFinished (the game's flows continue there).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    private Callback m_callback;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public void Execute()
    {
        if (m_callback != null)
            m_callback();
    }

    public override bool Equals(object obj)
    {
        if (obj is EventDelegate)
            return Equals(m_callback, ((EventDelegate)obj).m_callback);
        if (obj is Callback)
            return Equals(m_callback, obj);
        return obj == null && m_callback == null;
    }

    public override int GetHashCode()
    {
        return m_callback != null ? m_callback.GetHashCode() : 0;
    }

    // Runs every delegate of the list in order; delegates may change the list while it runs; oneShot ones are removed.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                    break;
                if (list[i] != del)
                    continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        Add(list, del);
        return del;
    }

    // Adds unless an equal delegate is already there.
    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null || del == null)
            return;
        foreach (EventDelegate d in list)
        {
            if (d != null && d.Equals(del))
                return;
        }
        list.Add(del);
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        Set(list, del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null)
            return;
        list.Clear();
        list.Add(del);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// NGUI also offers BounceIn and BounceOut; this stub has only these four easing methods.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool m_started;
    private float m_startTime;
    private float m_factor;
    private float m_direction = 1f;

    // Position of the tween between its start (0) and its end (1).
    public float tweenFactor
    {
        get { return m_factor; }
        set { m_factor = Mathf.Clamp01(value); }
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void SetOnFinished(EventDelegate del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void Play()
    {
        Play(true);
    }

    // Runs toward the end (forward) or back toward the start; the tween plays while enabled.
    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        // Play only enables the tween here, so its first step waits for the next frame; NGUI's
        // Play also calls Update at once, so there the first step is taken in the same call.
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Back to the start of the current direction (0 forward, 1 reverse), delay counted again.
    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = m_direction < 0f ? 1f : 0f;
        Sample(m_factor, false);
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!m_started)
        {
            m_started = true;
            m_startTime = time + delay;
        }
        if (time < m_startTime)
            return;

        m_factor += (duration > 0f ? 1f / duration : 1000f) * m_direction * delta;
        if (style == Style.Loop)
        {
            if (m_factor > 1f)
                m_factor -= Mathf.Floor(m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = 1f - (m_factor - Mathf.Floor(m_factor));
                m_direction = -m_direction;
            }
            else if (m_factor < 0f)
            {
                m_factor = -m_factor;
                m_factor -= Mathf.Floor(m_factor);
                m_direction = -m_direction;
            }
        }

        if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            Sample(m_factor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            Sample(m_factor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        else if (method == Method.EaseOut)
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        else if (method == Method.EaseInOut)
            val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
        if (animationCurve != null && animationCurve.length > 0)
            val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    private UIRect m_rect;

    public float value
    {
        // This stub drives only a UIRect found in the children; with none, the tween changes
        // nothing and value reads 1. NGUI's TweenAlpha also falls back to a SpriteRenderer or a
        // renderer's material.
        get { return Rect != null ? Rect.alpha : 1f; }
        set { if (Rect != null) Rect.alpha = value; }
    }

    private UIRect Rect
    {
        get
        {
            if (m_rect == null)
                m_rect = GetComponentInChildren<UIRect>();
            return m_rect;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    private UIWidget m_widget;

    public Color value
    {
        // This stub tints only a UIWidget found in the children; with none, nothing changes and
        // value reads white. NGUI's TweenColor also drives a SpriteRenderer, a Light or a
        // renderer's material.
        get { return Widget != null ? Widget.color : Color.white; }
        set { if (Widget != null) Widget.color = value; }
    }

    private UIWidget Widget
    {
        get
        {
            if (m_widget == null)
                m_widget = GetComponentInChildren<UIWidget>();
            return m_widget;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}

// from/to are Euler angles in degrees.
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
}
