// Stand-in for the Unity player, the host's part: loads scene Main, then reads commands from
// standard input, one a line, runs frames between them and prints what the game logs. With
// --replies FILE it also starts the game-server stand-in on this machine, at port 8642, where the
// game's addresses (Constant) point, and, once the game knows its area, the chat-server stand-in
// where the chat screen connects: the (3,15) reply's address (Constant.ltip), when it is a
// loopback one, and port 6001 + area - 100.
using System;
using System.Collections.Generic;
using System.Text;
using GameServerStandIn;
using UnityEngine;

public static class Player
{
    /// <summary>Frames run after each command, so replies and next-frame messages arrive.</summary>
    const int FramesPerCommand = 10;

    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        ReplyServer server = null;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--replies") { server = ReplyServer.FromFile(args[i + 1]); server.Start(8642); }

        Application.LoadLevel("Main");
        EngineLoop.Run(FramesPerCommand * EngineLoop.FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (server != null) StartChat();
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
            if (Application.quitRequested) break;
        }
        if (server != null) server.Stop();
        if (chat != null) chat.Stop();
        return 0;
    }

    static ChatServer chat;

    /// <summary>Starts the chat-server stand-in, or moves it, where the chat screen would connect now.</summary>
    static void StartChat()
    {
        int area;
        System.Net.IPAddress ip;
        if (!int.TryParse(ApplicationData.AreaID, out area) || !System.Net.IPAddress.TryParse(Constant.ltip, out ip)
            || !System.Net.IPAddress.IsLoopback(ip)) return;
        int port = 6001 + area - 100;
        if (chat != null && chat.EndPoint.Address.Equals(ip) && chat.EndPoint.Port == port) return;
        if (chat != null) chat.Stop();
        chat = null;
        try { chat = new ChatServer(); chat.Start(ip.ToString(), port); Console.WriteLine("[chat] listening on " + chat.EndPoint); }
        catch (Exception e) { chat = null; Console.WriteLine("! chat: " + e.Message); }
    }

    static void Run(string line)
    {
        List<string> a = Split(line);
        string cmd = a[0];
        switch (cmd)
        {
            case "load": Application.LoadLevel(a[1]); break;
            case "click": Click(Resolve(a[1])); break;
            case "type":
                Resolve(a[1]).GetComponent<UIInput>().value = a.Count > 2 ? a[2] : "";
                break;
            case "wait": EngineLoop.Run(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture)); return;
            case "show": Show(a.Count > 1 ? a[1] : null); return;
            case "add":
                if (Resolve(a[1]).AddComponent(a[2]) == null) Console.WriteLine("! no script " + a[2]);
                break;
            case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); break;
            case "send":
                string target = a[1], method = a[2], arg = a.Count > 3 ? a[3] : null;
                EngineLoop.Post(() =>
                {
                    GameObject go = GameObject.Find(target);
                    if (go == null) Console.WriteLine("! no object " + target);
                    else go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
                });
                break;
            default: Console.WriteLine("! commands: load, click, type, wait, show, add, key, send"); return;
        }
        EngineLoop.Run(FramesPerCommand * EngineLoop.FrameTime);
    }

    /// <summary>A tap, as NGUI's UICamera sends it: refused while the game has locked input or the
    /// object's collider is off.</summary>
    static void Click(GameObject go)
    {
        if (!go.activeInHierarchy) { Console.WriteLine("! " + go.name + " is not active"); return; }
        if (go.transform.collider != null && !go.transform.collider.enabled) { Console.WriteLine("! " + go.name + "'s collider is off"); return; }
        UICamera uc = Camera.main.GetComponent<UICamera>();
        if (uc.eventReceiverMask == 0) { Console.WriteLine("! input is locked"); return; }
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The object at a path of names from a root object.</summary>
    static GameObject Resolve(string path)
    {
        string[] names = path.Trim('/').Split('/');
        foreach (GameObject root in EngineLoop.Roots())
        {
            if (root.name != names[0]) continue;
            Transform t = root.transform;
            for (int i = 1; i < names.Length && t != null; i++) t = Child(t, names[i]);
            if (t != null) return t.gameObject;
        }
        throw new Exception("no object at " + path);
    }

    /// <summary>The child of that name, an active one first; NAME[N] is the Nth of that name.</summary>
    static Transform Child(Transform t, string name)
    {
        int b = name.LastIndexOf('['), n;
        if (b > 0 && name.EndsWith("]") && int.TryParse(name.Substring(b + 1, name.Length - b - 2), out n))
        {
            foreach (Transform c in t) if (c.name == name.Substring(0, b) && --n == 0) return c;
            return null;
        }
        Transform inactive = null;
        foreach (Transform c in t)
            if (c.name == name) { if (c.gameObject.activeSelf) return c; inactive = inactive ?? c; }
        return inactive;
    }

    static void Show(string path)
    {
        if (path == null) foreach (GameObject root in EngineLoop.Roots()) Print(root, 0);
        else Print(Resolve(path), 0);
    }

    static void Print(GameObject go, int depth)
    {
        if (!go.activeSelf) return;
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is UILabel) sb.Append("  label \"").Append(((UILabel)c).text).Append('"');
            else if (c is UISprite) sb.Append("  sprite ").Append(((UISprite)c).spriteName);
            else if (c is UIInput) sb.Append("  input \"").Append(((UIInput)c).value).Append('"');
            else if (c is UIToggle) sb.Append("  toggle ").Append(((UIToggle)c).value ? "on" : "off");
            else if (c is UIPopupList) sb.Append("  popup \"").Append(((UIPopupList)c).value).Append("\" [").Append(string.Join(", ", ((UIPopupList)c).items)).Append(']');
            else if (c is MonoBehaviour && c.GetType().Assembly != typeof(Component).Assembly) sb.Append("  {").Append(c.GetType().Name).Append('}');
        }
        Console.WriteLine(sb.ToString());
        foreach (Transform t in go.transform) Print(t.gameObject, depth + 1);
    }

    /// <summary>Words of a command; a word in double quotes may hold spaces.</summary>
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (line[i] == ' ') { i++; continue; }
            int end;
            if (line[i] == '"') { end = line.IndexOf('"', i + 1); if (end < 0) end = line.Length; words.Add(line.Substring(i + 1, end - i - 1)); i = end + 1; }
            else { end = line.IndexOf(' ', i); if (end < 0) end = line.Length; words.Add(line.Substring(i, end - i)); i = end; }
        }
        return words;
    }
}
