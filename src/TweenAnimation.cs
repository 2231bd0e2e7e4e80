using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 列表入场动画: sits on a list's grid. Play fades the list's panel in from transparent and pops
/// the items in one after another (each grows from a smaller scale to its own), on game time. A
/// recycling grid (UIBetterGrid) is first put back at its start, so its items show their data from
/// the top. toFuntion is called once the animation is over.
/// </summary>
public class TweenAnimation : MonoBehaviour
{
    /// <summary>Only the items inside the panel's clip area take part; the rest stay as they are.</summary>
    public bool mIsCull = false;

    /// <summary>Called each time an animation ends.</summary>
    public PublicFuntion.CallGetNull toFuntion;

    private const float ItemDuration = 0.25f;
    private const float ItemDelay = 0.05f;
    private const float PanelDuration = 0.3f;
    private const float StartScale = 0.6f;

    private List<Transform> mItems = new List<Transform>();
    private List<Vector3> mScales = new List<Vector3>();
    private UIPanel mPanel;
    private bool mIsScale;
    private bool mIsAlpha;
    private bool mIsPlaying;
    private float mTime;
    private float mTotal;

    /// <summary>
    /// 播放: isScale pops the items in one by one, isAlpha fades the panel from 0 to 1.
    /// </summary>
    public void Play(bool isScale = true, bool isAlpha = true)
    {
        if (mIsPlaying)
        {
            restoreItems();
        }
        UIBetterGrid[] grids = GetComponents<UIBetterGrid>();
        if (grids.Length > 0)
        {
            grids[0].ResetPosition();
        }

        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        // A grid sits right under the scroll view whose panel clips it.
        if (mPanel == null && transform.parent != null)
        {
            mPanel = transform.parent.GetComponent<UIPanel>();
        }
        mIsScale = isScale;
        mIsAlpha = isAlpha;
        mItems.Clear();
        mScales.Clear();

        if (isScale)
        {
            List<Transform> list = new List<Transform>();
            Transform tf = transform;
            for (int i = 0; i < tf.childCount; i++)
            {
                Transform child = tf.GetChild(i);
                if (child.gameObject.activeSelf && (!mIsCull || isInClip(child)))
                {
                    list.Add(child);
                }
            }
            // Top to bottom, then left to right, as the player reads the list.
            list.Sort(delegate(Transform a, Transform b)
            {
                int flag = b.localPosition.y.CompareTo(a.localPosition.y);
                return flag != 0 ? flag : a.localPosition.x.CompareTo(b.localPosition.x);
            });
            for (int i = 0; i < list.Count; i++)
            {
                mItems.Add(list[i]);
                mScales.Add(list[i].localScale);
                list[i].localScale = list[i].localScale * StartScale;
            }
        }

        mTotal = Mathf.Max(isAlpha ? PanelDuration : 0f, mItems.Count > 0 ? (mItems.Count - 1) * ItemDelay + ItemDuration : 0f);
        mTime = 0f;
        mIsPlaying = true;
        enabled = true;
        if (isAlpha && mPanel != null)
        {
            mPanel.alpha = 0f;
        }
        if (mTotal <= 0f)
        {
            finish();
        }
    }

    void Update()
    {
        if (!mIsPlaying)
        {
            return;
        }
        mTime += Time.deltaTime;
        if (mTime >= mTotal)
        {
            finish();
            return;
        }
        sample();
    }

    void OnDisable()
    {
        // A list hidden mid-animation is left in its final state, not half grown.
        if (mIsPlaying)
        {
            restoreItems();
            if (mIsAlpha && mPanel != null)
            {
                mPanel.alpha = 1f;
            }
            mIsPlaying = false;
        }
    }

    private void sample()
    {
        if (mIsAlpha && mPanel != null)
        {
            mPanel.alpha = Mathf.Clamp01(mTime / PanelDuration);
        }
        for (int i = 0; i < mItems.Count; i++)
        {
            if (mItems[i] == null)
            {
                continue;
            }
            float t = Mathf.Clamp01((mTime - i * ItemDelay) / ItemDuration);
            // Ease out: fast at first, settling on the item's own scale.
            t = 1f - (1f - t) * (1f - t);
            mItems[i].localScale = mScales[i] * Mathf.Lerp(StartScale, 1f, t);
        }
    }

    private void finish()
    {
        restoreItems();
        if (mIsAlpha && mPanel != null)
        {
            mPanel.alpha = 1f;
        }
        mIsPlaying = false;
        if (toFuntion != null)
        {
            toFuntion();
        }
    }

    private void restoreItems()
    {
        for (int i = 0; i < mItems.Count; i++)
        {
            if (mItems[i] != null)
            {
                mItems[i].localScale = mScales[i];
            }
        }
        mItems.Clear();
        mScales.Clear();
    }

    /// <summary>Whether the item's centre is inside the panel's clip area (always, without clipping).</summary>
    private bool isInClip(Transform item)
    {
        if (mPanel == null || mPanel.clipping == UIPanel.Clipping.None)
        {
            return true;
        }
        Vector4 clip = mPanel.baseClipRegion;
        Vector3 pos = mPanel.transform.InverseTransformPoint(item.position);
        float cx = clip.x + mPanel.clipOffset.x;
        float cy = clip.y + mPanel.clipOffset.y;
        return Mathf.Abs(pos.x - cx) <= clip.z * 0.5f && Mathf.Abs(pos.y - cy) <= clip.w * 0.5f;
    }
}
