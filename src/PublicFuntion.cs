using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 公共方法: the callback types the screens pass each other, and the small NGUI helpers they share
/// (fades, grays, button binding, anchors and grid ordering). Static, so GetOrAddComp also works as
/// an extension on GameObject.
/// </summary>
public static class PublicFuntion
{
    /// <summary>回调: no argument (a dialog closed, an animation ended, a payment went through).</summary>
    public delegate void CallGetNull();

    /// <summary>回调 with a string result: "0"/"1" from a buy dialog, the data a shortage dialog returns.</summary>
    public delegate void CallGetString(string str);

    /// <summary>回调 with a number, such as the points left after an exchange.</summary>
    public delegate void CallGetInt(int num);

    /// <summary>扫荡券 (sweep ticket) goods ID in the goods table.</summary>
    public const string SDQ_ID = "4015";

    /// <summary>置灰: the tint of a locked stage, button or icon.</summary>
    public static readonly Color Gray = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>隐藏: white with no alpha; a widget tinted with it is invisible until its alpha is raised.</summary>
    public static readonly Color Vanish = new Color(1f, 1f, 1f, 0f);

    /// <summary>The screen size the UI was laid out for (UIRoot's 960 x 640).</summary>
    private const float DesignWidth = 960f;
    private const float DesignHeight = 640f;

    /// <summary>
    /// 获得组件: the T on the object, added when it has none.
    /// </summary>
    public static T GetOrAddComp<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// 渐变透明度: fades the object's widget or panel from one alpha to another over the duration,
    /// starting from 'from' at once. With isRemove the TweenAlpha is removed once the fade is done,
    /// so the alpha is left free for the screen to set.
    /// </summary>
    public static void BeginTweenAlpha(GameObject go, float from, float to, float duration, bool isRemove = false)
    {
        if (go == null)
        {
            return;
        }
        TweenAlpha ta = TweenAlpha.Begin(go, duration, to);
        ta.from = from;
        ta.to = to;
        if (duration > 0f)
        {
            ta.value = from;
        }
        if (isRemove)
        {
            if (duration > 0f)
            {
                ta.AddOnFinished(delegate()
                {
                    Object.Destroy(ta);
                });
            }
            else
            {
                Object.Destroy(ta);
            }
        }
    }

    /// <summary>
    /// 设置按钮点击: every direct child of the parent (the buttons of a bar, the items of a grid)
    /// calls the handler when tapped. The handler tells them apart by name.
    /// </summary>
    public static void setButtonClick(Transform parent, UIEventListener.VoidDelegate call)
    {
        if (parent == null)
        {
            return;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            UIEventListener.Get(parent.GetChild(i).gameObject).onClick = call;
        }
    }

    /// <summary>
    /// 屏幕比例: how much wider the screen is than the layout's 960 x 640 (1 on a 3:2 screen, about
    /// 1.19 on 16:9).
    /// </summary>
    public static float getRote()
    {
        if (Screen.height <= 0)
        {
            return 1f;
        }
        return ((float)Screen.width / (float)Screen.height) / (DesignWidth / DesignHeight);
    }

    /// <summary>
    /// 停止滚动: drops the scroll view's momentum and its spring, so it stays where it is now.
    /// </summary>
    public static void stopScroll(UIScrollView view)
    {
        if (view == null)
        {
            return;
        }
        view.currentMomentum = Vector3.zero;
        view.DisableSpring();
    }

    /// <summary>
    /// 设置Panel位置: moves a clipped panel to pos while keeping its clip window where it is on the
    /// screen, the way a scroll view moves its panel (the clip offset takes the opposite move).
    /// </summary>
    public static void setPanelPos(UIPanel panel, Vector2 pos)
    {
        if (panel == null)
        {
            return;
        }
        Transform tf = panel.transform;
        Vector3 before = tf.localPosition;
        Vector3 after = new Vector3(pos.x, pos.y, before.z);
        tf.localPosition = after;
        panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
    }

    /// <summary>
    /// 去掉控件锚点: the widget stops following its anchors and stays where they last put it.
    /// </summary>
    public static void removeWidgetAnchor(UIWidget widget)
    {
        if (widget == null)
        {
            return;
        }
        disableAnchors(widget.gameObject);
    }

    /// <summary>
    /// 去掉Panel锚点: the panel stops following its anchors and stays where they last put it.
    /// </summary>
    public static void removePanelAnchor(UIPanel panel)
    {
        if (panel == null)
        {
            return;
        }
        disableAnchors(panel.gameObject);
    }

    private static void disableAnchors(GameObject go)
    {
        UIAnchor[] anchors = go.GetComponents<UIAnchor>();
        for (int i = 0; i < anchors.Length; i++)
        {
            anchors[i].enabled = false;
        }
    }

    /// <summary>
    /// 清空子节点: destroys every child of the transform. They leave the parent at once, so a grid
    /// filled again in the same frame does not count them.
    /// </summary>
    public static void trimChild(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            NGUITools.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 横向排列: lays the grid's active children out in one row, cellWidth apart, in the order of
    /// their names ("0000", "0001", ... or "Tab_0", "Tab_1", ...).
    /// </summary>
    public static void SortHengGridChild(UIGrid grid)
    {
        if (grid == null)
        {
            return;
        }
        Transform tf = grid.transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < tf.childCount; i++)
        {
            Transform child = tf.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        list.Sort(delegate(Transform a, Transform b)
        {
            return string.CompareOrdinal(a.name, b.name);
        });
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 pos = list[i].localPosition;
            list[i].localPosition = new Vector3(grid.cellWidth * i, 0f, pos.z);
        }
    }

    /// <summary>
    /// 设置状态图片: a tab or button shown normal (white) when open and gray when locked; it stays
    /// tappable either way, so a locked one can still say why.
    /// </summary>
    public static void setStateSprite(UISprite sprite, bool isOpen)
    {
        if (sprite == null)
        {
            return;
        }
        Color color = isOpen ? Color.white : Gray;
        sprite.color = color;
        UIButtonColor[] buttons = sprite.GetComponents<UIButtonColor>();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].defaultColor = color;
        }
    }

    /// <summary>
    /// 添加子节点: moves an existing object under the parent, keeping its local position, at unit
    /// scale and on the parent's layer.
    /// </summary>
    public static void AddChild(GameObject parent, GameObject child)
    {
        if (parent == null || child == null)
        {
            return;
        }
        Transform tf = child.transform;
        Vector3 pos = tf.localPosition;
        tf.parent = parent.transform;
        tf.localPosition = pos;
        tf.localRotation = Quaternion.identity;
        tf.localScale = Vector3.one;
        child.layer = parent.layer;
    }

    /// <summary>
    /// 内丹排序 for the pick list: higher quality (KismetLV) first, then higher grade
    /// (Kismetgrade), then by base ID and own ID, so equal stones keep a fixed order.
    /// </summary>
    public static int NdSort(MingGeInfo a, MingGeInfo b)
    {
        int flag = Utils.str2Int(b.KismetLV).CompareTo(Utils.str2Int(a.KismetLV));
        if (flag != 0)
        {
            return flag;
        }
        flag = Utils.str2Int(b.Kismetgrade).CompareTo(Utils.str2Int(a.Kismetgrade));
        if (flag != 0)
        {
            return flag;
        }
        flag = Utils.str2Int(a.KismetID).CompareTo(Utils.str2Int(b.KismetID));
        if (flag != 0)
        {
            return flag;
        }
        return string.CompareOrdinal(a.ID, b.ID);
    }

    /// <summary>
    /// 释放资源: the prefabs the animation system keeps are no longer needed; unused assets are
    /// unloaded and memory collected (the callers' own references are cleared by them).
    /// </summary>
    public static void ResetNullOnUseRes(params Object[] res)
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
