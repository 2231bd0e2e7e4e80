using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 循环Grid: a grid that shows a long list with a small pool of item objects. Each item stands for
/// one row of data and is named after its data index ("0000", "0001", ...); as the scroll view
/// moves, items that leave the visible area on one side are moved to the other and take the next
/// indices, and Call fills them. Items stand for indices 0 to maxCount - 1 only: none is moved
/// past either end, and one whose index is beyond the data is hidden.
/// </summary>
public class UIBetterGrid : UIGrid
{
    public delegate void OnChangeItem(GameObject go);

    /// <summary>Fills an item with the data of the index its name gives.</summary>
    public OnChangeItem Call;

    /// <summary>How many rows of data there are.</summary>
    public int maxCount;

    private List<Transform> mItems = new List<Transform>();
    private UIScrollView mScrollView;
    private UIPanel mPanel;

    /// <summary>
    /// 按名字排序: takes the children as the pool in the order of their names, puts them at the
    /// first indices, then fits them to where the list is scrolled now. Each item is filled.
    /// </summary>
    public void SortAlphabetically()
    {
        mItems.Clear();
        Transform tf = transform;
        for (int i = 0; i < tf.childCount; i++)
        {
            mItems.Add(tf.GetChild(i));
        }
        mItems.Sort(delegate(Transform a, Transform b)
        {
            return string.CompareOrdinal(a.name, b.name);
        });
        resetChildren();
        wrap();
    }

    /// <summary>
    /// 重置: scrolls the list back to its start and puts the items at the first indices, each filled.
    /// </summary>
    public void ResetPosition()
    {
        findView();
        if (mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
        if (mItems.Count == 0)
        {
            SortAlphabetically();
            return;
        }
        cleanItems();
        mItems.Sort(delegate(Transform a, Transform b)
        {
            return IndexOf(a).CompareTo(IndexOf(b));
        });
        resetChildren();
    }

    /// <summary>
    /// 刷新循环: moves the items that are out of view to the indices that are in view now, and fills
    /// those that moved.
    /// </summary>
    public void WrapContent()
    {
        wrap();
    }

    /// <summary>Places every item at the position of the index its name gives.</summary>
    public override void Reposition()
    {
        if (mItems.Count == 0)
        {
            base.Reposition();
            return;
        }
        cleanItems();
        for (int i = 0; i < mItems.Count; i++)
        {
            mItems[i].localPosition = PositionOf(this, IndexOf(mItems[i]), mItems[i].localPosition.z);
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }

    void LateUpdate()
    {
        if (mItems.Count > 0)
        {
            wrap();
        }
    }

    private void resetChildren()
    {
        cleanItems();
        for (int i = 0; i < mItems.Count; i++)
        {
            setIndex(mItems[i], i);
        }
        for (int i = 0; i < mItems.Count; i++)
        {
            fill(mItems[i]);
        }
    }

    private void setIndex(Transform item, int index)
    {
        SetIndex(this, item, index, maxCount);
    }

    private void fill(Transform item)
    {
        if (Call != null && IndexOf(item) < maxCount)
        {
            Call(item.gameObject);
        }
    }

    /// <summary>
    /// Moves items out of view by the pool's length, as long as their new index stays inside the
    /// data, until every item is as near the view as it can be; those moved are filled.
    /// </summary>
    private void wrap()
    {
        cleanItems();
        findView();
        if (mPanel == null || mItems.Count == 0)
        {
            return;
        }
        foreach (Transform item in Wrap(this, mPanel, mItems, maxCount))
        {
            fill(item);
        }
    }

    /// <summary>
    /// The pool's turn for a grid of either kind (this one, or the grid of a LoopScrollView): moves
    /// its items out of view by the pool's length, as long as their new index stays below count,
    /// until every item is as near the view as it can be. Returns those moved; the pool is then in
    /// the order of the indices.
    /// </summary>
    internal static List<Transform> Wrap(UIGrid grid, UIPanel panel, List<Transform> items, int count)
    {
        List<Transform> moved = new List<Transform>();
        bool vertical = IsVerticalLines(grid);
        int perLine = grid.maxPerLine > 0 ? grid.maxPerLine : 1;
        int lines = (items.Count + perLine - 1) / perLine;
        float lineSize = vertical ? grid.cellHeight : grid.cellWidth;
        if (lineSize <= 0f)
        {
            return moved;
        }
        float extents = lines * lineSize * 0.5f;
        int step = lines * perLine;

        Vector4 clip = panel.baseClipRegion;
        Vector3 center = new Vector3(clip.x + panel.clipOffset.x, clip.y + panel.clipOffset.y, 0f);
        center = grid.transform.InverseTransformPoint(panel.transform.TransformPoint(center));

        bool changed = true;
        int guard = 0;
        while (changed && guard++ < 1000)
        {
            changed = false;
            for (int i = 0; i < items.Count; i++)
            {
                Transform item = items[i];
                int index = IndexOf(item);
                // The distance along the list, positive when the item is ahead of the view (above
                // it for a list going down, left of it for a list going right).
                float dist = vertical ? item.localPosition.y - center.y : center.x - item.localPosition.x;
                int newIndex = index;
                if (dist > extents)
                {
                    newIndex = index + step;
                }
                else if (dist < -extents)
                {
                    newIndex = index - step;
                }
                if (newIndex != index && newIndex >= 0 && newIndex < count)
                {
                    SetIndex(grid, item, newIndex, count);
                    if (!moved.Contains(item))
                    {
                        moved.Add(item);
                    }
                    changed = true;
                }
            }
        }
        if (moved.Count > 0)
        {
            items.Sort(delegate(Transform a, Transform b)
            {
                return IndexOf(a).CompareTo(IndexOf(b));
            });
        }
        return moved;
    }

    /// <summary>Whether the lines of a grid follow each other downwards (else to the right).</summary>
    internal static bool IsVerticalLines(UIGrid grid)
    {
        if (grid.maxPerLine > 0)
        {
            return grid.arrangement == Arrangement.Horizontal;
        }
        return grid.arrangement == Arrangement.Vertical;
    }

    /// <summary>Where the item of a data index sits, as UIGrid lays cells out.</summary>
    internal static Vector3 PositionOf(UIGrid grid, int index, float z)
    {
        int line = grid.maxPerLine > 0 ? index / grid.maxPerLine : 0;
        int cell = grid.maxPerLine > 0 ? index % grid.maxPerLine : index;
        if (grid.arrangement == Arrangement.Horizontal)
        {
            return new Vector3(grid.cellWidth * cell, -grid.cellHeight * line, z);
        }
        return new Vector3(grid.cellWidth * line, -grid.cellHeight * cell, z);
    }

    /// <summary>Names an item after its data index and puts it at its cell; one past count hides.</summary>
    internal static void SetIndex(UIGrid grid, Transform item, int index, int count)
    {
        item.name = Utils.getFourStrByZero(index);
        if (grid != null)
        {
            item.localPosition = PositionOf(grid, index, item.localPosition.z);
        }
        bool show = index < count;
        if (item.gameObject.activeSelf != show)
        {
            item.gameObject.SetActive(show);
        }
    }

    internal static int IndexOf(Transform item)
    {
        return Utils.str2Int(item.name);
    }

    /// <summary>Drops from the pool the items that are gone or no longer under parent.</summary>
    internal static void CleanItems(List<Transform> items, Transform parent)
    {
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i] == null || items[i].parent != parent)
            {
                items.RemoveAt(i);
            }
        }
    }

    private void cleanItems()
    {
        CleanItems(mItems, transform);
    }

    private void findView()
    {
        FindView(transform, ref mScrollView, ref mPanel);
    }

    /// <summary>The scroll view and panel that a grid at t sits in, where they aren't known yet.</summary>
    internal static void FindView(Transform t, ref UIScrollView scrollView, ref UIPanel panel)
    {
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(t.gameObject);
            // The grid sits right under its scroll view.
            if (scrollView == null && t.parent != null)
            {
                scrollView = t.parent.GetComponent<UIScrollView>();
            }
        }
        if (panel == null)
        {
            panel = scrollView != null ? scrollView.panel : NGUITools.FindInParents<UIPanel>(t.gameObject);
        }
    }
}
