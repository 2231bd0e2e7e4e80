/*
 * Plain data classes for a parsed CocoStudio export: the default pose of each bone with its
 * display entries, atlas and sprite sizes, per-bone key frames for each movement, and the
 * per-project container with its textures. AniBone reads FrameData directly while playing.
 */
using UnityEngine;
using System.Collections.Generic;

               #region 对应CocoStudio文件的数据结构
public class DispData  //defatult中的单条信息
{
    public string spriteName;
    public int width;
    public int height;
    public Vector2 pos0 = new Vector2(0, 0);
    public Vector2 scale0 = new Vector2(1, 1);
    public float rotation0;
}
/// <summary>
/// Holds the bone's rest transform, its depth (1 by default) and the list of its display entries.
/// </summary>
public class BoneData        //defatult中一个骨骼的信息
{
    public string parent = string.Empty;
    public int depth = 1;
    public Vector2 pos1 = new Vector2(0, 0);
    public Vector2 scale1 = new Vector2(1, 1);
    public float rotation1;

    public List<DispData> dispDataS = new List<DispData>();
}
public class TexData      //文件中material中的第几张大图
{
    public float width;        //这张大图的大小
    public float height;
    public float px = 0.5f;
    public float py = 0.5f;
}
public class SpriteData   //文件中textureatlas中每帧散图的信息
{
    public float w;
    public float h;
    public int texIndex;    //属于第几张大图
    public Vector2 offset = new Vector2(0, 0);
    public Vector2 scale = new Vector2(1, 1);
}

/// <summary>
/// rotation and skinRotation are in radians, since AniBone converts them to degrees; AniBone adds
/// scale1 and scale2 and subtracts one to get the bone scale.
/// </summary>
public class FrameData       //movinhdata中一个骨骼在某关键帧的信息
{
    public string evt;
    public int texIndex;
    public Vector2 texOffset;
    public Vector2 texScale;
    public int width;
    public int height;
    public Vector2 skinScale;
    public Vector2 skinPos;
    public float skinRotation;
    public Vector2 pos;
    public Vector2 scale1;
    public Vector2 scale2;
    public Color color;
    public float rotation;
    /// <summary>
    /// Dividing fi by the movement's fps gives the key frame time in seconds.
    /// </summary>
    public int fi;            //第几帧
    public bool tweenFrame = true;  //与前方是否做补间
    public bool hide;     //是否需要隐藏
    public FrameData() { }
    /// <summary>
    /// Copies every field of fd; the Vector2 and Color fields are value types, so the copy does not
    /// share them with fd.
    /// </summary>
    public FrameData(FrameData fd)
    {
        this.texIndex = fd.texIndex;
        this.texOffset = fd.texOffset;
        this.texScale = fd.texScale;
        this.width = fd.width;
        this.height = fd.height;
        this.skinScale = fd.skinScale;
        this.skinPos = fd.skinPos;
        this.skinRotation = fd.skinRotation;
        this.pos = fd.pos;
        this.scale1 = fd.scale1;
        this.scale2 = fd.scale2;
        this.color = fd.color;
        this.rotation = fd.rotation;
        this.fi = fd.fi;
        this.evt = fd.evt;
        this.tweenFrame = fd.tweenFrame;
        this.hide = fd.hide;
    }
}
public class MovBoneData    //movinhdata中一个骨骼的动画信息
{
    public string boneName;
    public List<FrameData> frameDataS = new List<FrameData>();
}
public class MovData        //movinhdata中一个动作的信息
{
    public int dr;
    public float fps = 60;
    public int firstEvtIndex = 100000000;
    public Dictionary<string, MovBoneData> movBoneDataDic = new Dictionary<string, MovBoneData>();
}

public class JsonProjData
{
    public bool isLoop;
    public Dictionary<string, BoneData> boneDic = new Dictionary<string, BoneData>();
    public Dictionary<string, MovData> aniDic = new Dictionary<string, MovData>();
    public float lastUseTime;   // 最近使用该资源的时间，为以后动态加载和释放资源做准备
    public int referenceCounts; // 资源引用计数，为以后动态加载和释放资源做准备
    public bool pngInMemory;    // 大图是否保存在内存中
    public List<Texture2D> pngS = new List<Texture2D>();
    public List<string> pngNameS = new List<string>();

    /// <summary>
    /// Replacement textures keyed by string, kept apart from the atlas list pngS.
    /// </summary>
    public Dictionary<string, Texture2D> rTexS = new Dictionary<string, Texture2D>();
}
#endregion
