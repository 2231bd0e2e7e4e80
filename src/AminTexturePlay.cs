using UnityEngine;

/// <summary>
/// 序列帧动画: plays a list of textures one after another on the object's UITexture, at
/// FramePerSecond on game time. On frame DoSomeTingFrameCount (counted from 1)
/// whenOnFrameDoSomeTing is called once, which lets a screen start its own effect in step with the
/// picture. After the last frame the object is hidden and, with IsNeedNotifyEnd,
/// aminTexturePlayEnd is called (after hiding, so the handler may play it again).
/// </summary>
public class AminTexturePlay : MonoBehaviour
{
    public delegate void AminTexturePlayEndDelegate();
    public delegate void WhenOnFrameDoSomeTingDelegate();

    /// <summary>Where the animation is shown (local position), set when it starts.</summary>
    public Vector3 Location;

    /// <summary>Whether aminTexturePlayEnd is called at the end.</summary>
    public bool IsNeedNotifyEnd = true;

    /// <summary>Whether each play is turned to a random angle, so repeated hits don't look alike.</summary>
    public bool IsNeedRote = false;

    /// <summary>The frames, in order.</summary>
    public Texture2D[] Texture2Ds;

    public int FramePerSecond = 15;

    /// <summary>The frame (from 1) on which whenOnFrameDoSomeTing is called.</summary>
    public int DoSomeTingFrameCount = 2;

    /// <summary>
    /// The frames are side by side in one picture (Texture2Ds[0]), square, shown one at a time
    /// through the texture's uv window.
    /// </summary>
    public bool IsOnePic = false;

    /// <summary>Whether the widget takes each frame's own size.</summary>
    public bool IsNeedMakePerfect = true;

    public AminTexturePlayEndDelegate aminTexturePlayEnd;
    public WhenOnFrameDoSomeTingDelegate whenOnFrameDoSomeTing;

    private UITexture mTexture;
    private bool mIsPlaying;
    private float mTime;
    private int mFrame;
    private int mFrameCount;
    private bool mHasDoneSomeTing;

    /// <summary>
    /// 播放: starts from the first frame at Location. With no frames to show it still takes the
    /// time of DoSomeTingFrameCount frames, so the callbacks come as they would.
    /// </summary>
    public void playAnim()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        mTexture = GetComponent<UITexture>();
        transform.localPosition = Location;
        if (IsNeedRote)
        {
            transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
        }

        int pictures = 0;
        if (Texture2Ds != null)
        {
            pictures = Texture2Ds.Length;
            if (IsOnePic && pictures > 0 && Texture2Ds[0] != null && Texture2Ds[0].height > 0)
            {
                pictures = Mathf.Max(1, Texture2Ds[0].width / Texture2Ds[0].height);
            }
        }
        mFrameCount = Mathf.Max(pictures, Mathf.Max(DoSomeTingFrameCount, 1));
        mFrame = 0;
        mTime = 0f;
        mHasDoneSomeTing = false;
        mIsPlaying = true;
        enabled = true;
        showFrame(0);
    }

    void Update()
    {
        if (!mIsPlaying)
        {
            return;
        }
        float frameTime = 1f / Mathf.Max(FramePerSecond, 1);
        mTime += Time.deltaTime;
        while (mIsPlaying && mTime >= frameTime)
        {
            mTime -= frameTime;
            if (mFrame + 1 >= mFrameCount)
            {
                end();
                return;
            }
            showFrame(mFrame + 1);
        }
    }

    private void showFrame(int frame)
    {
        mFrame = frame;
        if (mTexture != null && Texture2Ds != null && Texture2Ds.Length > 0)
        {
            if (IsOnePic)
            {
                Texture2D pic = Texture2Ds[0];
                int count = pic != null && pic.height > 0 ? Mathf.Max(1, pic.width / pic.height) : 1;
                if (mTexture.mainTexture != pic)
                {
                    mTexture.mainTexture = pic;
                }
                mTexture.uvRect = new Rect((float)(frame % count) / count, 0f, 1f / count, 1f);
            }
            else if (frame < Texture2Ds.Length)
            {
                mTexture.mainTexture = Texture2Ds[frame];
                if (IsNeedMakePerfect)
                {
                    mTexture.MakePixelPerfect();
                }
            }
        }
        if (!mHasDoneSomeTing && frame + 1 >= DoSomeTingFrameCount)
        {
            mHasDoneSomeTing = true;
            if (whenOnFrameDoSomeTing != null)
            {
                whenOnFrameDoSomeTing();
            }
        }
    }

    private void end()
    {
        mIsPlaying = false;
        gameObject.SetActive(false);
        if (IsNeedNotifyEnd && aminTexturePlayEnd != null)
        {
            aminTexturePlayEnd();
        }
    }
}
