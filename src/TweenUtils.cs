/*
 * Static helpers that run NGUI tweens on a GameObject. The three two-stage helpers split one
 * duration between two tweens of the same type. The first tween runs for rote of the time, from
 * the start value to an intermediate value. The second waits that long, then runs the rest of the
 * time to the final value. Both reuse the object's first two tweens of that type, adding any that
 * are missing. Other helpers run a single position tween or an alpha tween, or pause a tween by
 * disabling it.
 */
using UnityEngine;


public class TweenUtils
{

    public static void startScaleAnim(GameObject obj, float duration, Vector3 from, Vector3 to, float guoduNum, float rote = 0.5f)
    {
        // Only the first two components are used. With exactly one, a second is added; with none,
        // both are added.
        TweenScale[] twScale = obj.GetComponents<TweenScale>();
        TweenScale tw1;
        TweenScale tw2;
        if (twScale != null && twScale.Length > 0)
        {
            tw1 = twScale[0];
            if (twScale.Length == 1)
            {
                tw2 = obj.AddComponent<TweenScale>(); 
            }
            else
            {
                tw2 = twScale[1]; 
            }
        }
        else
        {
            tw1 = obj.AddComponent<TweenScale>();
            tw2 = obj.AddComponent<TweenScale>();
        }

        tw1.from = from;
        // The intermediate value is to times guoduNum. With to (1,1,1) and guoduNum 1.2, the
        // object grows to 1.2, then settles back to 1.
        tw1.to = to * guoduNum;
        // With duration 1 and rote 0.3, tw1 takes 0.3 s and tw2 takes 0.7 s after a 0.3 s delay.
        tw1.duration = duration * rote;
        // Resetting the factor to 0 makes a reused tween start again from its beginning.
        tw1.tweenFactor = 0;
        tw1.PlayForward();

        tw2.from = to * guoduNum; ;
        tw2.to = to;
        tw2.tweenFactor = 0;
        tw2.duration = duration * (1 - rote);
        tw2.delay = duration * rote;
        tw2.PlayForward();
    }

    public static void startTweenPositionWFAnim(GameObject obj, float duration, Vector3 from, Vector3 to, Vector3 guoduV3, float rote = 0.5f)
    {
        TweenPosition[] twObjs = obj.GetComponents<TweenPosition>();
        TweenPosition tw1;
        TweenPosition tw2;
        if (twObjs != null && twObjs.Length > 0)
        {
            tw1 = twObjs[0];
            if (twObjs.Length == 1)
            {
                tw2 = obj.AddComponent<TweenPosition>();
            }
            else
            {
                tw2 = twObjs[1];
            }
        }
        else
        {
            tw1 = obj.AddComponent<TweenPosition>();
            tw2 = obj.AddComponent<TweenPosition>();
        }

        // Places the object at from right away, so it does not show its old position before the
        // first tween updates.
        tw1.transform.localPosition = tw1.from = from;
        tw1.to = guoduV3;
        tw1.duration = duration * rote;
        tw1.tweenFactor = 0;
        tw1.PlayForward();

        tw2.from = guoduV3; ;
        tw2.to = to;
        tw2.duration = duration * (1 - rote);
        tw2.tweenFactor = 0;
        tw2.delay = duration * rote;
        tw2.PlayForward();
    }

    public static void startTweenRotationWFAnim(GameObject obj, float duration, Vector3 from, Vector3 to, Vector3 guoduV3, float rote = 0.5f)
    {
        TweenRotation[] twObjs = obj.GetComponents<TweenRotation>();
        TweenRotation tw1;
        TweenRotation tw2;
        if (twObjs != null && twObjs.Length > 0)
        {
            tw1 = twObjs[0];
            if (twObjs.Length == 1)
            {
                tw2 = obj.AddComponent<TweenRotation>();
            }
            else
            {
                tw2 = twObjs[1];
            }
        }
        else
        {
            tw1 = obj.AddComponent<TweenRotation>();
            tw2 = obj.AddComponent<TweenRotation>();
        }

        // Same split as the position version, with guoduV3 used as an intermediate rotation.
        tw1.from = from;
        tw1.to = guoduV3;
        tw1.duration = duration * rote;
        tw1.tweenFactor = 0;
        tw1.PlayForward();

        tw2.from = guoduV3; ;
        tw2.to = to;
        tw2.duration = duration * (1 - rote);
        tw2.tweenFactor = 0;
        tw2.delay = duration * rote;
        tw2.PlayForward();
    }

  

    public static TweenPosition startOnceTweenPositionAnim(GameObject obj, float duration, Vector3 from, Vector3 to, float delay_time)
    {
        // Reuses only the first TweenPosition, adding one if none exists.
        TweenPosition tw1 = obj.GetComponent<TweenPosition>();
        if (tw1 == null)
        {
            tw1=obj.AddComponent<TweenPosition>();
        }
        tw1.from = from;
        tw1.to = to;
        tw1.duration = duration;
        tw1.delay = delay_time;
        tw1.tweenFactor = 0;
        tw1.PlayForward();
        return tw1;
    }

    public static void startTweenAlphaAnim(GameObject obj, float duration = 1f, float from = 0, float to = 1, float delay_time = 0, UITweener.Style style = UITweener.Style.Once)
    {
        // Begin gets or adds the TweenAlpha. Its target of 1 is then replaced by the caller's from
        // and to before replaying.
        TweenAlpha twAlpht = TweenAlpha.Begin(obj, duration, 1);
        twAlpht.from = from;
        twAlpht.to = to;
        twAlpht.delay = delay_time;
        twAlpht.style = style;
        twAlpht.PlayForward();
    }

    public static void PauseAnim<T>(GameObject obj) where T : UITweener
    {
        T tw = obj.GetComponent<T>();
        if (tw != null)
        {
            // Disables only the first tween of type T, which stops it updating. A missing
            // component is ignored.
            tw.enabled = false;
        }
    }
}
