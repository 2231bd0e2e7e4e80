// Stand-in for NGUI's tweens: each runs on the game clock from its start value to its end value and,
// once done, calls its onFinished delegates and its event receiver, as NGUI's do.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public static UITweener current;
    public Style style;
    public float delay, duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;
    [NonSerialized] float mFactor, mStartTime = -1f;
    [NonSerialized] bool mForward = true;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); Sample(mFactor, false); } }
    public float amountPerDelta { get { return duration > 0f ? (mForward ? 1f : -1f) / duration : (mForward ? 1000f : -1000f); } }

    protected virtual void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (mStartTime < 0f) mStartTime = Time.time + delay;
        if (Time.time < mStartTime) return;
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mForward = false; }
            else if (mFactor < 0f) { mFactor = -mFactor; mForward = true; }
        }
        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener previous = current;
            current = this;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            current = previous;
        }
        else Sample(mFactor, false);
    }

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    /// <summary>
    /// Samples linearly here; NGUI's tweener first passes the factor through its easing method and
    /// animation curve.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void Play(bool forward)
    {
        mForward = forward;
        mStartTime = -1f;
        enabled = true;
    }
    public void Play() { Play(true); }
    public void ResetToBeginning() { mStartTime = -1f; mFactor = mForward ? 0f : 1f; Sample(mFactor, false); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.style = Style.Once;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mForward = true;
        comp.mStartTime = -1f;
        comp.delay = 0f;
        comp.onFinished.Clear();
        comp.enabled = true;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    UIRect Rect { get { return (UIRect)gameObject.Find(typeof(UIRect)); } }
    public float value
    {
        get { UIRect r = Rect; return r != null ? r.alpha : 1f; }
        set { UIRect r = Rect; if (r != null) r.alpha = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) comp.value = alpha;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;
    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) comp.value = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f) comp.value = scale;
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = Quaternion.Euler(from * (1f - f) + to * f); }
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        if (duration <= 0f) comp.value = rot;
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    UIWidget Widget { get { return (UIWidget)gameObject.Find(typeof(UIWidget)); } }
    public Color value
    {
        get { UIWidget w = Widget; return w != null ? w.color : Color.white; }
        set { UIWidget w = Widget; if (w != null) w.color = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = Color.Lerp(from, to, f); }
}
