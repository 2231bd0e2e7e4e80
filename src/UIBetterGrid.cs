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
            return indexOf(a).CompareTo(indexOf(b));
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
            mItems[i].localPosition = positionOf(indexOf(mItems[i]), mItems[i].localPosition.z);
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
        item.name = Utils.getFourStrByZero(index);
        item.localPosition = positionOf(index, item.localPosition.z);
        bool show = index < maxCount;
        if (item.gameObject.activeSelf != show)
        {
            item.gameObject.SetActive(show);
        }
    }

    private void fill(Transform item)
    {
        if (Call != null && indexOf(item) < maxCount)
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
        bool vertical = isVerticalLines();
        int perLine = maxPerLine > 0 ? maxPerLine : 1;
        int lines = (mItems.Count + perLine - 1) / perLine;
        float lineSize = vertical ? cellHeight : cellWidth;
        if (lineSize <= 0f)
        {
            return;
        }
        float span = lines * lineSize;
        float extents = span * 0.5f;
        int step = lines * perLine;

        Vector4 clip = mPanel.baseClipRegion;
        Vector3 center = new Vector3(clip.x + mPanel.clipOffset.x, clip.y + mPanel.clipOffset.y, 0f);
        center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(center));

        List<Transform> moved = new List<Transform>();
        bool changed = true;
        int guard = 0;
        while (changed && guard++ < 1000)
        {
            changed = false;
            for (int i = 0; i < mItems.Count; i++)
            {
                Transform item = mItems[i];
                int index = indexOf(item);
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
                if (newIndex != index && newIndex >= 0 && newIndex < maxCount)
                {
                    setIndex(item, newIndex);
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
            mItems.Sort(delegate(Transform a, Transform b)
            {
                return indexOf(a).CompareTo(indexOf(b));
            });
        }
        for (int i = 0; i < moved.Count; i++)
        {
            fill(moved[i]);
        }
    }

    /// <summary>Whether the lines of the list follow each other downwards (else to the right).</summary>
    private bool isVerticalLines()
    {
        if (maxPerLine > 0)
        {
            return arrangement == Arrangement.Horizontal;
        }
        return arrangement == Arrangement.Vertical;
    }

    /// <summary>Where the item of a data index sits, as UIGrid lays cells out.</summary>
    private Vector3 positionOf(int index, float z)
    {
        int line = maxPerLine > 0 ? index / maxPerLine : 0;
        int cell = maxPerLine > 0 ? index % maxPerLine : index;
        if (arrangement == Arrangement.Horizontal)
        {
            return new Vector3(cellWidth * cell, -cellHeight * line, z);
        }
        return new Vector3(cellWidth * line, -cellHeight * cell, z);
    }

    private static int indexOf(Transform item)
    {
        return Utils.str2Int(item.name);
    }

    private void cleanItems()
    {
        for (int i = mItems.Count - 1; i >= 0; i--)
        {
            if (mItems[i] == null || mItems[i].parent != transform)
            {
                mItems.RemoveAt(i);
            }
        }
    }

    private void findView()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            // The grid sits right under its scroll view.
            if (mScrollView == null && transform.parent != null)
            {
                mScrollView = transform.parent.GetComponent<UIScrollView>();
            }
        }
        if (mPanel == null)
        {
            mPanel = mScrollView != null ? mScrollView.panel : NGUITools.FindInParents<UIPanel>(gameObject);
        }
    }
}
