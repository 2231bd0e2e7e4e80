/*
 * Makes an object bob while running. startWalk loops a hop of 20 units at scale 1.1 and then a hop
 * of 10 units at scale 1.05, timed from FightBehaviour.FramePerSecond. stopWalk clears the flag,
 * and when the loop ends the object returns to the position saved in Awake at scale rote.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 奔跑状态动画；
/// </summary>

public class WalkAnim : MonoBehaviour {
    Vector3 old_v3;
    Transform mTrans;
    bool flag = true;
    float rote = 1f;
    void Awake()
    {
        mTrans = transform;
        old_v3 = mTrans.localPosition;
    }
    //开始奔跑动画；
    public void startWalk()
    {
        flag = true;
        StartCoroutine(_walkAnim());
    }

    public void stopWalk()
    {
        flag = false;
    }

    IEnumerator _walkAnim()
    {
        // flag is checked only at the top of the loop, so stopWalk lets the current cycle finish
        // before the reset.
        while (flag)
        {
            // Example: at 20 fps durtion is 0.05 s, so each cycle waits 0.1 s and then four steps
            // of 0.05 s, 0.3 s in all. Each tween takes half a step, so it lands before the next
            // one starts from the current position.
            float durtion = 1f / FightBehaviour.FramePerSecond;
            yield return new WaitForSeconds(durtion * 2);
            TweenPosition.Begin(mTrans.gameObject, durtion / 2, mTrans.localPosition + Vector3.up * 20);
            TweenScale.Begin(mTrans.gameObject, durtion / 2, Vector3.one * rote * 1.1f);
            yield return new WaitForSeconds(durtion);
            TweenPosition.Begin(mTrans.gameObject, durtion / 2, mTrans.localPosition + Vector3.down * 20);
            TweenScale.Begin(mTrans.gameObject, durtion / 2, Vector3.one * rote);
            yield return new WaitForSeconds(durtion);


            TweenScale.Begin(mTrans.gameObject, durtion / 2, Vector3.one * rote * 1.05f);
            TweenPosition.Begin(mTrans.gameObject, durtion / 2, mTrans.localPosition + Vector3.up * 10);
            yield return new WaitForSeconds(durtion);
            TweenPosition.Begin(mTrans.gameObject, durtion / 2, mTrans.localPosition + Vector3.down * 10);
            TweenScale.Begin(mTrans.gameObject, durtion / 2, Vector3.one * rote);
            yield return new WaitForSeconds(durtion);
        }
        mTrans.transform.localPosition = old_v3;
        mTrans.transform.localScale = Vector3.one * rote;
        StopCoroutine("_walkAnim");
    }
}
