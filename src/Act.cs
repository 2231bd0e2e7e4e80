/*
 * Defines the lookup table and plain data holders for act animations. A static dictionary maps an
 * act key to a JSON file name and the act name inside that file, and Init fills it. The remaining
 * classes hold per-bone values, per-frame values, per-act frame lists keyed by string, and a table
 * of replacement vectors keyed by int.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActData : MonoBehaviour
{
    /// <summary>
    /// Shared by every ActData instance and filled only by Init; lookups by key return the JSON
    /// file name and the act name within it.
    /// </summary>
    public static Dictionary<string, ActInfo> actInfoDic = new Dictionary<string, ActInfo>();

    public static bool isInit = false;
    public class ActInfo
    {
        public string jsonFileName;
        public string actNameInJson;

        public ActInfo(string jN, string aN)
        {
            jsonFileName = jN;
            actNameInJson = aN;
        }
    }

    public static void Init()
    {
        // Init uses Dictionary.Add, so a second call would throw ArgumentException on the
        // duplicate keys; isInit lets callers check first.
        isInit = true;

        actInfoDic.Add("0", new ActInfo("act0", "hit"));
        actInfoDic.Add("dz_luzi", new ActInfo("dz_luzi", "Animation1"));
    }
}

public class ActBoneInfo
{
    public float rotation1;
    public Vector2 scale1 = new Vector2();
}

public class ActFrameMeta
{
    public Vector3 pos;
    public Vector2 scale1;
    public Vector2 scale2;
    public Color color;
    public float rotation;
    public int fi;
    public string evt;
    public bool hide;
    public bool tweenFrame = true;

    public ActFrameMeta() { }

    /// <summary>
    /// Copies every field. Vector, Color, float, int and bool fields are value types, so the copy's
    /// geometry can be changed without touching the source; evt is an immutable string, so sharing
    /// it is harmless.
    /// </summary>
    public ActFrameMeta(ActFrameMeta meta)
    {
        pos = meta.pos;
        scale1 = meta.scale1;
        scale2 = meta.scale2;
        color = meta.color;
        rotation = meta.rotation;
        fi = meta.fi;
        evt = meta.evt;
        tweenFrame = meta.tweenFrame;
        hide = meta.hide;
    }
}

public class ActMeta
{
    public int dr;
    public float fps = 60;
    public Dictionary<string, List<ActFrameMeta>> frameMetaDic = new Dictionary<string, List<ActFrameMeta>>();
}

public class JsonMetaAct
{
    public Dictionary<string, ActMeta> actDic = new Dictionary<string, ActMeta>();
}

public class ReplaceActData
{
    public Dictionary<int, Vector2> repDic = new Dictionary<int, Vector2>();
}
