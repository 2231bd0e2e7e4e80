// Stand-in for iTween's MoveTo, MoveFrom and Hash: a world-space move over game time, with its
// delay and "oncomplete" message, as the game calls them.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float delay, time = 1f, elapsed;
    string oncomplete;
    GameObject oncompletetarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    static float F(Hashtable h, string key, float fallback) { return h.Contains(key) ? System.Convert.ToSingle(h[key]) : fallback; }

    static Vector3 Target(Transform t, Hashtable args)
    {
        Vector3 p = args.Contains("position") ? (Vector3)args["position"] : t.position;
        return new Vector3(F(args, "x", p.x), F(args, "y", p.y), F(args, "z", p.z));
    }

    static void Launch(GameObject target, Vector3 from, Vector3 to, Hashtable args)
    {
        iTween tw = target.AddComponent<iTween>();
        tw.from = from; tw.to = to;
        tw.time = F(args, "time", 1f);
        tw.delay = F(args, "delay", 0f);
        tw.oncomplete = args["oncomplete"] as string;
        tw.oncompletetarget = (args["oncompletetarget"] as GameObject) ?? target;
        target.transform.position = from;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, target.transform.position, Target(target.transform, args), args); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, Target(target.transform, args), target.transform.position, args); }

    void Update()
    {
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        elapsed += Time.deltaTime;
        float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        // The move here is linear, and easetype, islocal and other iTween keys are not read,
        // whereas iTween eases its moves, with easeOutExpo by default.
        transform.position = from + (to - from) * f;
        if (f < 1f) return;
        Destroy(this);
        if (!string.IsNullOrEmpty(oncomplete) && oncompletetarget != null)
            oncompletetarget.SendMessage(oncomplete, null, SendMessageOptions.DontRequireReceiver);
    }
}
