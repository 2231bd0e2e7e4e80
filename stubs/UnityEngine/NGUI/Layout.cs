// Stand-in for NGUI's layout and scrolling parts: grids and tables that place their children,
// scroll views and bars, centring on a child, and the spring that moves a panel.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }
    public delegate void OnReposition();
    public Arrangement arrangement;
    public Sorting sorting;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool hideInactive = true;
    /// <summary>
    /// Repositions at once here; NGUI's grid only flags a reposition and runs it on its next
    /// update.
    /// </summary>
    public bool repositionNow { get { return false; } set { if (value) Reposition(); } }
    public OnReposition onReposition;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    /// <summary>Places the children on the grid's cells, in order.</summary>
    public virtual void Reposition()
    {
        int i = 0;
        foreach (Transform t in GetChildList())
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * cell, -cellHeight * line, t.localPosition.z)
                : new Vector3(cellWidth * line, -cellHeight * cell, t.localPosition.z);
            i++;
        }
        if (onReposition != null) onReposition();
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }
    public Direction direction = Direction.Down;
    public Vector2 padding;
    public bool hideInactive = true;
    public void Reposition()
    {
        float y = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(0, direction == Direction.Down ? y : -y, 0);
            // Stacks children in one column by the height of one widget on each child; NGUI's
            // table measures each child's full widget bounds and supports columns.
            UIWidget w = (UIWidget)t.gameObject.Find(typeof(UIWidget));
            y -= (w != null ? w.height : 0) + padding.y;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }
    public delegate void OnDragNotification();
    public Movement movement;
    public Vector3 currentMomentum;
    public OnDragNotification onDragFinished;
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>Moves the content back to its start.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        transform.localPosition = Vector3.zero;
        p.clipOffset = Vector2.zero;
    }
    /// <summary>
    /// This and UpdateScrollbars are empty in this stub; NGUI's scroll view moves its content to
    /// the drag amount and updates its scroll bars.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
    }
    public void UpdateScrollbars() { }
    /// <summary>A press on the view: while pressed it doesn't spring back.</summary>
    public void Press(bool pressed) { if (pressed) DisableSpring(); }
    public void DisableSpring() { SpringPanel sp = (SpringPanel)gameObject.Find(typeof(SpringPanel)); if (sp != null) sp.enabled = false; }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            UIProgressBar previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
    public float alpha = 1f;
}

public class UIScrollBar : UIProgressBar
{
}

public class UIDragScrollView : MonoBehaviour { public UIScrollView scrollView; }

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;
    GameObject mCenteredObject;

    /// <summary>Centres the first active child.</summary>
    public void Recenter()
    {
        foreach (Transform t in transform)
            if (t.gameObject.activeInHierarchy) { CenterOn(t); return; }
    }

    public void CenterOn(Transform target)
    {
        if (target == null) return;
        mCenteredObject = target.gameObject;
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv != null)
        {
            Vector3 offset = -target.localPosition;
            SpringPanel.Begin(sv.gameObject, offset, springStrength).onFinished = onFinished;
        }
        else if (onFinished != null) onFinished();
        if (onCenter != null) onCenter(mCenteredObject);
    }
}

/// <summary>Moves a scroll view's panel to a target position over a few frames.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, strength * Time.deltaTime * 3f);
        if ((after - target).sqrMagnitude < 0.01f) after = target;
        UIScrollView sv = (UIScrollView)gameObject.Find(typeof(UIScrollView));
        if (sv != null) sv.MoveRelative(after - before); else transform.localPosition = after;
        if (after == target)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        // No SpringPanel is added here, so a game object without one gives a null reference,
        // unlike NGUI, which adds the component.
        SpringPanel sp = go.GetComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
