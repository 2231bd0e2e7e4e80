using UnityEngine;

/// <summary>
/// Widgets of the CXL_TiLiBuZu dialog (体力/银币/次数... 不足), looked up under its "auto" child by
/// Get. Made with new by TiLiBuZuBehaviour, so it is a plain class.
/// </summary>
public class BuZuData
{
    /// <summary>Message label.</summary>
    public UILabel text;
    /// <summary>Left button (b-buy-bt) and its caption sprite.</summary>
    public GameObject leftbt;
    public UISprite zi_left;
    /// <summary>Right button (b-use-bt) and its caption sprite.</summary>
    public GameObject rightbt;
    public UISprite zi_right;
    public GameObject closebt;
    /// <summary>Item icon; its parent holds the icon row.</summary>
    public UISprite icon;
    /// <summary>"已拥有" (owned) and price labels.</summary>
    public UILabel have;
    public UILabel jiaGe;

    public void Get(Transform root)
    {
        text = getComponent<UILabel>(root, "text");
        leftbt = getObject(root, "b-buy-bt");
        zi_left = getComponent<UISprite>(root, "b-buy-bt/text");
        rightbt = getObject(root, "b-use-bt");
        zi_right = getComponent<UISprite>(root, "b-use-bt/text");
        closebt = getObject(root, "close-bt");
        icon = getComponent<UISprite>(root, "icon/icon");
        have = getComponent<UILabel>(root, "have");
        jiaGe = getComponent<UILabel>(root, "jiaGe");
    }

    private static GameObject getObject(Transform root, string path)
    {
        if (root == null)
        {
            return null;
        }
        Transform tf = root.Find(path);
        return tf != null ? tf.gameObject : null;
    }

    private static T getComponent<T>(Transform root, string path) where T : Component
    {
        if (root == null)
        {
            return null;
        }
        Transform tf = root.Find(path);
        return tf != null ? tf.GetComponent<T>() : null;
    }
}
