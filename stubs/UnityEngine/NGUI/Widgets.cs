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
    /// <summary>
    /// NGUI's Pivot has nine values, corners and bottom included; this stub keeps only these three.
    /// </summary>
    public enum Pivot { Top, Left, Center }
    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public Pivot rawPivot { get { return pivot; } set { pivot = value; } }
    public int depth;
    public int width = 100;
    public int height = 100;
    public override float alpha { get { return color.a; } set { color.a = value; } }
    public virtual Texture mainTexture { get { return null; } set { } }
    /// <summary>
    /// Does nothing here, whereas NGUI's version rounds the widget's position to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ResizeFreely }
    public enum Effect { None, Outline }
    [SerializeField] string mText = "";
    public int fontSize = 20;
    public Overflow overflowMethod;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public int spacingY;
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    public enum Flip { Nothing, Horizontally }
    public UIAtlas atlas;
    public string spriteName;
    public Flip flip;
    public float fillAmount = 1f;
    /// <summary>Sizes the sprite to its picture; the placeholder pictures have no size.</summary>
    public void MakePixelPerfectOnlySize() { }
}

public class UITexture : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically }
    Texture mTexture;
    public Flip flip;
    public Rect uvRect = new Rect(0, 0, 1, 1);
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
    public enum Clipping { None }
    float mAlpha = 1f;
    public int depth;
    public Clipping clipping;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0, 0, 300, 200);
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIAnchor : MonoBehaviour
{
    public bool runOnlyOnce = true;
}

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft, bottomRight;
}
