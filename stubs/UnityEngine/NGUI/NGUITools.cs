// Stand-in for NGUI's helper classes NGUITools and NGUIText.
using System.Text;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("GameObject");
        if (parent != null) Attach(parent, go);
        return go;
    }

    /// <summary>A copy of the prefab under the parent, named as the prefab, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null) Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject) ((GameObject)obj).transform.parent = null;
        Object.Destroy(obj);
    }
}

public static class NGUIText
{
    /// <summary>Escapes '[' so that the text shows as typed rather than as colour codes.</summary>
    public static string EscapeSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder();
        foreach (char c in text)
        {
            if (c == '[') sb.Append("[[]");
            else sb.Append(c);
        }
        return sb.ToString();
    }
}
