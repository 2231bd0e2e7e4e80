using System;
using System.Collections.Generic;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;

/// <summary>
/// One run of the game for a test: a clean scene, the game-server stand-in answering from the
/// test's replies, and the game's addresses pointed at it.
/// </summary>
public sealed class GameHarness : IDisposable
{
    public readonly ReplyServer Server;

    public GameHarness(string replies)
    {
        EngineLoop.Echo = false;
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        AndroidJavaObject.Calls.Clear();
        AndroidJavaObject.PayResult = "0";
        ResetStatics();
        Server = new ReplyServer(replies.Replace(" => ", "\t"));
        Server.Start(0);
        Constant.get_url = Server.Url;
        Constant.wcf_url = Server.Url;
    }

    static readonly Dictionary<FieldInfo, object> start = new Dictionary<FieldInfo, object>();
    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>The game's statics as the test assembly finds them, before any test runs.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void KeepStartStatics()
    {
        foreach (Type t in typeof(MainBehaviour).Assembly.GetTypes())
            if (!t.IsGenericTypeDefinition)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) start[f] = Copy(f.GetValue(null));
    }

    /// <summary>A fresh copy of a start value, so that what a test changes in it doesn't last.</summary>
    static object Copy(object v)
    {
        if (v == null || v is string || v is Delegate || v.GetType().IsValueType || v is UnityEngine.Object) return v;
        if (v is Array) return ((Array)v).Clone();
        if (v is System.Collections.ICollection) return Activator.CreateInstance(v.GetType(), v);
        return memberwiseClone.Invoke(v, null);
    }

    /// <summary>Every static of the game back as at the program's start.</summary>
    static void ResetStatics()
    {
        foreach (KeyValuePair<FieldInfo, object> kv in start) kv.Key.SetValue(null, Copy(kv.Value));
    }

    public static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    public void Load(string scene)
    {
        Application.LoadLevel(scene);
        EngineLoop.Step();
    }

    public void Run(float seconds) { EngineLoop.Run(seconds); }

    /// <summary>The object at a path of names from a root object, or null.</summary>
    public GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject root in EngineLoop.Roots())
        {
            if (root.name != names[0]) continue;
            Transform t = root.transform;
            for (int i = 1; i < names.Length && t != null; i++)
            {
                Transform next = null;
                foreach (Transform c in t) if (c.name == names[i]) next = c;
                t = next;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>A tap, as NGUI's UICamera sends it.</summary>
    public void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) throw new Exception("no object at " + path);
        Tap(go);
    }

    /// <summary>A tap on an object, refused as the player refuses it where the object's collider is off.</summary>
    public static void Tap(GameObject go)
    {
        if (go.transform.collider != null && !go.transform.collider.enabled) throw new Exception(go.name + "'s collider is off");
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The text of the newest toast on screen, or null.</summary>
    public string Toast()
    {
        string text = null;
        foreach (Transform t in Camera.main.transform)
            if (t.name == "DQ_showMsgToast(Clone)") text = t.GetComponent<UILabel>().text;
        return text;
    }

    public List<string> Requests { get { lock (Server.Requests) return new List<string>(Server.Requests); } }

    public void Dispose() { Server.Stop(); }
}
