// Stand-in for NGUI's helper classes NGUITools and NGUIText.
using System.Text;
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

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

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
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

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void SetActiveChildren(GameObject go, bool state) { foreach (Transform t in go.transform) t.gameObject.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static void SetActiveSelf(GameObject go, bool state) { go.SetActive(state); }

    public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }
    public static T FindInParents<T>(Transform t) where T : Component { return t == null ? null : t.gameObject.GetComponentInParent<T>(); }
    public static GameObject GetRoot(GameObject go) { return go.transform.root.gameObject; }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject) ((GameObject)obj).transform.parent = null;
        Object.Destroy(obj);
    }
    public static void DestroyImmediate(Object obj) { if (obj != null) Object.DestroyImmediate(obj); }
    public static AudioSource PlaySound(AudioClip clip) { return null; }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }
    public static void MarkParentAsChanged(GameObject go) { }
    public static BoxCollider AddWidgetCollider(GameObject go) { return go.GetComponent<BoxCollider>(); }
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
    public static string EncodeColor(Color c)
    {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }
}
