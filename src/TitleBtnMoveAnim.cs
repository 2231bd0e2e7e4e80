using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 标题按钮动画: sits on a screen's row of title buttons. playAnim drops the buttons (the children
/// that are widgets or have colliders) in from above one after another, each settling at its own
/// place, on game time; mCall is called when the last one is in place. The scene manager plays it when a screen is left (and switches screens from
/// mCall) and again on the screen that appears.
/// </summary>
public class TitleBtnMoveAnim : MonoBehaviour
{
    /// <summary>Called each time the animation ends.</summary>
    public PublicFuntion.CallGetNull mCall;

    private const float Offset = 120f;
    private const float ItemDuration = 0.2f;
    private const float ItemDelay = 0.05f;

    private List<Transform> mButtons;
    private List<Vector3> mPlaces;
    private bool mIsPlaying;

    /// <summary>
    /// 播放: the buttons drop in from above, then mCall is called.
    /// </summary>
    public void playAnim()
    {
        if (mIsPlaying)
        {
            StopCoroutine("Move");
            restore();
        }
        mButtons = new List<Transform>();
        mPlaces = new List<Vector3>();
        Transform tf = transform;
        for (int i = 0; i < tf.childCount; i++)
        {
            Transform child = tf.GetChild(i);
            if (child.gameObject.activeSelf && isButton(child.gameObject))
            {
                mButtons.Add(child);
                mPlaces.Add(child.localPosition);
            }
        }
        if (!gameObject.activeInHierarchy)
        {
            // Nothing to see on a hidden screen: the buttons are already in place.
            end();
            return;
        }
        mIsPlaying = true;
        StartCoroutine("Move");
    }

    private IEnumerator Move()
    {
        float total = mButtons.Count > 0 ? (mButtons.Count - 1) * ItemDelay + ItemDuration : 0f;
        float time = 0f;
        while (time < total)
        {
            for (int i = 0; i < mButtons.Count; i++)
            {
                if (mButtons[i] == null)
                {
                    continue;
                }
                float t = Mathf.Clamp01((time - i * ItemDelay) / ItemDuration);
                // Ease out: fast at first, settling on the place.
                t = 1f - (1f - t) * (1f - t);
                mButtons[i].localPosition = mPlaces[i] + Vector3.up * (Offset * (1f - t));
            }
            yield return null;
            time += Time.deltaTime;
        }
        end();
    }

    void OnDisable()
    {
        // Hidden mid-way, the buttons are left in place.
        if (mIsPlaying)
        {
            restore();
            mIsPlaying = false;
        }
    }

    /// <summary>A title button is drawn (a widget) or tapped (a collider); other children stay put.</summary>
    private static bool isButton(GameObject go)
    {
        return go.GetComponents<UIWidget>().Length > 0 || go.GetComponents<BoxCollider>().Length > 0;
    }

    private void end()
    {
        restore();
        mIsPlaying = false;
        if (mCall != null)
        {
            mCall();
        }
    }

    private void restore()
    {
        if (mButtons == null)
        {
            return;
        }
        for (int i = 0; i < mButtons.Count; i++)
        {
            if (mButtons[i] != null)
            {
                mButtons[i].localPosition = mPlaces[i];
            }
        }
    }
}
