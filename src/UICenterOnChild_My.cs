using UnityEngine;

/// <summary>
/// 拖动后居中: sits on the grid of a paged scroll view. When a drag of the scroll view ends, the
/// page nearest the middle of the view is sprung to the middle, and once it is there sendDelegate
/// gets that page and its index (its place on the grid, counted from 0).
/// </summary>
public class UICenterOnChild_My : MonoBehaviour
{
    public delegate void SendDelegate(GameObject centerObj, int index);

    /// <summary>Told which page the view settled on.</summary>
    public SendDelegate sendDelegate;

    private const float SpringStrength = 8f;

    private UIScrollView mScrollView;

    void OnEnable()
    {
        findView();
        if (mScrollView != null)
        {
            mScrollView.onDragFinished -= OnDragFinished;
            mScrollView.onDragFinished += OnDragFinished;
        }
    }

    void OnDisable()
    {
        if (mScrollView != null)
        {
            mScrollView.onDragFinished -= OnDragFinished;
        }
    }

    private void OnDragFinished()
    {
        if (enabled)
        {
            recenter();
        }
    }

    /// <summary>Springs the active child nearest the middle of the view to the middle.</summary>
    private void recenter()
    {
        findView();
        if (mScrollView == null)
        {
            return;
        }
        UIPanel panel = mScrollView.panel;
        Transform panelTf = panel.transform;
        Vector3 center = clipCenter(panel);

        Transform closest = null;
        float min = float.MaxValue;
        Transform tf = transform;
        for (int i = 0; i < tf.childCount; i++)
        {
            Transform child = tf.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            float dist = (panelTf.InverseTransformPoint(child.position) - center).sqrMagnitude;
            if (dist < min)
            {
                min = dist;
                closest = child;
            }
        }
        if (closest == null)
        {
            return;
        }

        Vector3 offset = panelTf.InverseTransformPoint(closest.position) - center;
        if (mScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            offset.y = 0f;
        }
        else if (mScrollView.movement == UIScrollView.Movement.Vertical)
        {
            offset.x = 0f;
        }
        offset.z = 0f;

        GameObject target = closest.gameObject;
        int index = indexOf(closest);
        SpringPanel sp = SpringPanel.Begin(mScrollView.gameObject, panelTf.localPosition - offset, SpringStrength);
        sp.onFinished = delegate()
        {
            if (sendDelegate != null)
            {
                sendDelegate(target, index);
            }
        };
    }

    /// <summary>The centre of the panel's clip area, in the panel's own space.</summary>
    private static Vector3 clipCenter(UIPanel panel)
    {
        Vector4 clip = panel.baseClipRegion;
        return new Vector3(clip.x + panel.clipOffset.x, clip.y + panel.clipOffset.y, 0f);
    }

    /// <summary>
    /// The page's place on the grid: its distance from the grid's origin in cells, along the way
    /// the view scrolls; without grid cells, its place among the active children.
    /// </summary>
    private int indexOf(Transform child)
    {
        UIGrid[] grids = GetComponents<UIGrid>();
        if (grids.Length > 0)
        {
            UIGrid grid = grids[0];
            bool horizontal = mScrollView.movement != UIScrollView.Movement.Vertical;
            float cell = horizontal ? grid.cellWidth : grid.cellHeight;
            if (cell > 0f)
            {
                float pos = horizontal ? child.localPosition.x : -child.localPosition.y;
                return Mathf.Max(0, Mathf.RoundToInt(pos / cell));
            }
        }
        int index = 0;
        Transform tf = transform;
        for (int i = 0; i < tf.childCount; i++)
        {
            Transform c = tf.GetChild(i);
            if (c == child)
            {
                return index;
            }
            if (c.gameObject.activeInHierarchy)
            {
                index++;
            }
        }
        return index;
    }

    private void findView()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
    }
}
