using UnityEngine;

/// <summary>
/// 图标帧动画: cycles a sprite through its numbered frames ("name_1", "name_2", ... "name_5" and
/// back to "name_1") on game time while mIsPlay is set; the sprite's atlas holds the frames.
/// </summary>
public class PlayAnimation : MonoBehaviour
{
    /// <summary>Whether the frames are running.</summary>
    public bool mIsPlay = false;

    private const int FramePerSecond = 10;
    private const int MaxFrame = 5;

    private UISprite mSprite;
    private float mTime;

    void Update()
    {
        if (!mIsPlay)
        {
            return;
        }
        mTime += Time.deltaTime;
        if (mTime < 1f / FramePerSecond)
        {
            return;
        }
        mTime = 0f;
        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }
        nextFrame(mSprite);
    }

    /// <summary>"prefix_N" becomes "prefix_N+1", wrapping from MaxFrame to 1; other names stay.</summary>
    private static void nextFrame(UISprite sprite)
    {
        if (sprite == null || string.IsNullOrEmpty(sprite.spriteName))
        {
            return;
        }
        string name = sprite.spriteName;
        int cut = name.LastIndexOf('_');
        if (cut < 0)
        {
            return;
        }
        int number;
        if (!int.TryParse(name.Substring(cut + 1), out number))
        {
            return;
        }
        number = number >= MaxFrame ? 1 : number + 1;
        sprite.spriteName = name.Substring(0, cut) + "_" + number;
    }
}
