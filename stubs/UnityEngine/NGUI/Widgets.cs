// Stand-in for NGUI's widgets (global namespace, as NGUI has them): the state the game sets and
// reads — a label's text, a sprite's atlas and name, a texture, colours, sizes — with no drawing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public Pivot rawPivot { get { return pivot; } set { pivot = value; } }
    public int depth;
    public int width = 100;
    public int height = 100;
    public bool autoResizeBoxCollider;
    public override float alpha { get { return color.a; } set { color.a = value; } }
    public Vector2 localSize { get { return new Vector2(width, height); } }
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
    public virtual Texture mainTexture { get { return null; } set { } }
    public void SetDimensions(int w, int h) { width = w; height = h; }
    public virtual void MakePixelPerfect() { }
    public void ResizeCollider() { }
    public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Effect { None, Shadow, Outline }
    [SerializeField] string mText = "";
    public int fontSize = 20;
    public Overflow overflowMethod;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public bool supportEncoding = true;
    public int maxLineCount;
    public int spacingX, spacingY;
    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Vector2 printedSize { get { return new Vector2(text.Length * fontSize, fontSize); } }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public UIAtlas atlas;
    public string spriteName;
    public Type type;
    public Flip flip;
    public FillDirection fillDirection;
    public float fillAmount = 1f;
    public bool invert;
    /// <summary>Sizes the sprite to its picture; the placeholder pictures have no size.</summary>
    public void MakePixelPerfectOnlySize() { }
}

public class UITexture : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    Texture mTexture;
    public Flip flip;
    public Rect uvRect = new Rect(0, 0, 1, 1);
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIAtlas : MonoBehaviour
{
    public class Sprite { public string name; public int width, height; }
    /// <summary>The atlas's pictures are art, so any name answers with a blank sprite.</summary>
    public Sprite GetSprite(string name) { return name == null ? null : new Sprite { name = name }; }
}

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, AlphaClip, SoftClip, ConstrainButDontClip }
    float mAlpha = 1f;
    public int depth;
    public Clipping clipping;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0, 0, 300, 200);
    public Vector2 clipSoftness;
    public int sortingOrder;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector4 finalClipRegion { get { return baseClipRegion; } }
    public void Refresh() { }
    public void SetDirty() { }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset, pixelOffset;
}

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft, bottomRight;
    public float fullSize = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 640;
}
