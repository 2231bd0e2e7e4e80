using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 循环ScrollView: sits on the grid of a scroll view and shows a long list with the grid's
/// children as a fixed pool. Each child stands for one data index and is named after it ("0000",
/// "0001", ...). While the list scrolls, children that leave the view on one side move to the
/// other and take the next indices; for each, the target object gets the message named in Init
/// with the child, and fills it from its name. Children whose index is past the data are hidden.
/// </summary>
public class LoopScrollView : MonoBehaviour
{
    /// <summary>The scroll view the grid scrolls in.</summary>
    public UIScrollView mScrollView;

    private UIGrid mGrid;
    private UIPanel mPanel;
    private GameObject mTarget;
    private string mMethodName;
    private UIWidget.Pivot mPivot = UIWidget.Pivot.Top;
    private int mCount;
    private List<Transform> mItems = new List<Transform>();

    void Awake()
    {
        findView();
    }

    /// <summary>
    /// 初始化: takes the grid's children as the pool, in their order. When a child is given a new
    /// index, target gets the message methodName with it. pivot is where a line is put in the view
    /// when the list is moved to it (DwLine): its top or its centre.
    /// </summary>
    public void Init(GameObject target, string methodName, UIWidget.Pivot pivot = UIWidget.Pivot.Top)
    {
        mTarget = target;
        mMethodName = methodName;
        mPivot = pivot;
        findView();
        mItems.Clear();
        Transform tf = transform;
        for (int i = 0; i < tf.childCount; i++)
        {
            mItems.Add(tf.GetChild(i));
        }
    }

    /// <summary>
    /// 更新列表: the list now has count rows. The children take the first indices in their order,
    /// at their places on the grid; those past count are hidden.
    /// </summary>
    public void UpdateList(int count)
    {
        mCount = count;
        cleanItems();
        if (mItems.Count == 0 || mItems.Count != transform.childCount)
        {
            mItems.Clear();
            Transform tf = transform;
            for (int i = 0; i < tf.childCount; i++)
            {
                mItems.Add(tf.GetChild(i));
            }
        }
        for (int i = 0; i < mItems.Count; i++)
        {
            setIndex(mItems[i], i);
        }
    }

    /// <summary>
    /// The pool's widgets in the order of their data indices (the first one shows the lowest).
    /// </summary>
    public List<UIWidget> GetList()
    {
        cleanItems();
        List<UIWidget> list = new List<UIWidget>();
        for (int i = 0; i < mItems.Count; i++)
        {
            list.Add(mItems[i].GetComponent<UIWidget>());
        }
        return list;
    }

    /// <summary>
    /// 定位行: scrolls the list so that the given line (0 based, clamped to the list) sits at the
    /// top or the centre of the view, as the pivot given to Init says, and fits the pool to it.
    /// </summary>
    public void DwLine(int line)
    {
        findView();
        if (mPanel == null || mGrid == null)
        {
            return;
        }
        int perLine = mGrid.maxPerLine > 0 ? mGrid.maxPerLine : 1;
        int lastLine = mCount > 0 ? (mCount - 1) / perLine : 0;
        line = Mathf.Clamp(line, 0, Mathf.Max(lastLine, 0));
        bool vertical = UIBetterGrid.IsVerticalLines(mGrid);
        float lineSize = vertical ? mGrid.cellHeight : mGrid.cellWidth;

        Vector3 linePos = UIBetterGrid.PositionOf(mGrid, line * perLine, 0f);
        Vector3 p = mPanel.transform.InverseTransformPoint(transform.TransformPoint(linePos));
        Vector4 clip = mPanel.baseClipRegion;
        Vector2 center = new Vector2(clip.x + mPanel.clipOffset.x, clip.y + mPanel.clipOffset.y);
        Vector3 delta;
        if (vertical)
        {
            float anchor = mPivot == UIWidget.Pivot.Center ? center.y : center.y + clip.w * 0.5f - lineSize * 0.5f;
            delta = new Vector3(0f, anchor - p.y, 0f);
        }
        else
        {
            float anchor = mPivot == UIWidget.Pivot.Center ? center.x : center.x - clip.z * 0.5f + lineSize * 0.5f;
            delta = new Vector3(anchor - p.x, 0f, 0f);
        }
        if (mScrollView != null)
        {
            mScrollView.MoveRelative(delta);
        }
        else
        {
            Transform panelTf = mPanel.transform;
            panelTf.localPosition = panelTf.localPosition + delta;
            mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - delta.x, mPanel.clipOffset.y - delta.y);
        }
        wrap();
    }

    void LateUpdate()
    {
        if (mItems.Count > 0)
        {
            wrap();
        }
    }

    /// <summary>
    /// Moves children out of view by the pool's length while their new index stays inside the
    /// list, until each is as near the view as it can be; the target is told of each one moved.
    /// </summary>
    private void wrap()
    {
        cleanItems();
        findView();
        if (mPanel == null || mGrid == null || mItems.Count == 0)
        {
            return;
        }
        foreach (Transform item in UIBetterGrid.Wrap(mGrid, mPanel, mItems, mCount))
        {
            if (mTarget != null && !string.IsNullOrEmpty(mMethodName) && UIBetterGrid.IndexOf(item) < mCount)
            {
                mTarget.SendMessage(mMethodName, item.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void setIndex(Transform item, int index)
    {
        UIBetterGrid.SetIndex(mGrid, item, index, mCount);
    }

    private void cleanItems()
    {
        UIBetterGrid.CleanItems(mItems, transform);
    }

    private void findView()
    {
        if (mGrid == null)
        {
            UIGrid[] grids = GetComponents<UIGrid>();
            mGrid = grids.Length > 0 ? grids[0] : null;
        }
        UIBetterGrid.FindView(transform, ref mScrollView, ref mPanel);
    }
}
