using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 自动查找控件: sits on the root of a screen, dialog or list item and finds the widgets under it
/// by object name, however deep they are, so a script need not spell out their paths. Names are
/// looked up among all objects under the root, inactive ones too; where a name occurs more than
/// once the first in hierarchy order wins.
/// </summary>
public class AutoFindWidget : MonoBehaviour
{
    private Transform mTrans;
    private Dictionary<string, Transform> mWidgets;
    private UIEventListener.VoidDelegate mCallBack;

    /// <summary>
    /// The finder on this object, added the first time it is asked for.
    /// </summary>
    public static AutoFindWidget Get(GameObject go)
    {
        AutoFindWidget[] finders = go.GetComponents<AutoFindWidget>();
        AutoFindWidget afw = finders.Length > 0 ? finders[0] : null;
        if (afw == null)
        {
            afw = go.AddComponent<AutoFindWidget>();
        }
        return afw;
    }

    void Awake()
    {
        if (mWidgets == null)
        {
            GetAllComponents();
        }
    }

    /// <summary>
    /// 重新收集: scans the objects under the root again, for objects added, renamed or removed
    /// since the last scan.
    /// </summary>
    public void GetAllComponents()
    {
        mTrans = transform;
        mWidgets = new Dictionary<string, Transform>();
        collect(mTrans);
    }

    private void collect(Transform tf)
    {
        if (!mWidgets.ContainsKey(tf.name))
        {
            mWidgets.Add(tf.name, tf);
        }
        for (int i = 0; i < tf.childCount; i++)
        {
            collect(tf.GetChild(i));
        }
    }

    /// <summary>
    /// 设置点击回调: every object under the root calls the handler when tapped (those NGUI can tap
    /// are the ones with colliders), and the handler tells the buttons apart by name. A later call
    /// replaces the handler. Objects found later by name for the first time get it too.
    /// </summary>
    public void setCallBack(UIEventListener.VoidDelegate callBack)
    {
        mCallBack = callBack;
        if (mWidgets == null)
        {
            GetAllComponents();
        }
        foreach (Transform tf in mWidgets.Values)
        {
            if (tf != null && tf != mTrans)
            {
                UIEventListener.Get(tf.gameObject).onClick = callBack;
            }
        }
    }

    /// <summary>
    /// 按名字获取组件: the T on the object of this name under the root (the Transform itself for
    /// T = Transform); null when there is no such object.
    /// </summary>
    public T MyGetComponentByName<T>(string name) where T : Component
    {
        Transform tf = findByName(name);
        if (tf == null)
        {
            return null;
        }
        if (typeof(T) == typeof(Transform))
        {
            return tf as T;
        }
        return tf.GetComponent<T>();
    }

    private Transform findByName(string name)
    {
        if (mWidgets == null)
        {
            GetAllComponents();
        }
        Transform tf;
        if (mWidgets.TryGetValue(name, out tf) && isValid(tf, name))
        {
            return tf;
        }
        // Not seen yet, renamed or destroyed since the last scan: look again.
        GetAllComponents();
        if (mWidgets.TryGetValue(name, out tf))
        {
            return tf;
        }
        // A direct child by that name, as Transform.Find gives it.
        tf = mTrans.Find(name);
        if (tf != null)
        {
            mWidgets[name] = tf;
            if (mCallBack != null)
            {
                UIEventListener.Get(tf.gameObject).onClick = mCallBack;
            }
        }
        return tf;
    }

    private bool isValid(Transform tf, string name)
    {
        if (tf == null || tf.name != name)
        {
            return false;
        }
        for (Transform t = tf; t != null; t = t.parent)
        {
            if (t == mTrans)
            {
                return true;
            }
        }
        return false;
    }
}
