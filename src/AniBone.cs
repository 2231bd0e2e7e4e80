/*
 * Plays one bone's key-framed animation on its transform and on the NGUI UITexture of a skin
 * child. Play fixes the frame rate, counts the key frames and resets the cursors. Update then
 * advances a timer, steps nextKfs past every key frame whose time (fi / fps) has passed and fires
 * the root's hurt callback for frames that carry an event. It then either blends the two key
 * frames around the timer through SetWithTwoMeta or holds one through SetWithMeta. When the timer
 * reaches the last key frame the bone stops, keeps its overshoot in extraTime and notifies the
 * root; PlayAgain restarts from that overshoot and depends on Play having run before.
 */
using UnityEngine;
using System.Collections.Generic;

public class AniBone : MonoBehaviour
{
    public int fi_test;

    //播放状态 0-停止 1-播放
    public int state;
    /// <summary>
    /// Index of the key frame being blended from; it is -1 until Update first sets it after Play or
    /// PlayAgain.
    /// </summary>
    int curKfs = -1;
    //帧率控制
    public float fpsUpdate;
    /// <summary>
    /// Time in seconds of the last key frame, set by Play and used to measure how far the timer ran
    /// past the end.
    /// </summary>
    float totalFrameTime;
    public float fps = 60;
    /// <summary>
    /// Seconds the timer ran past the final key frame on the last finish, or 0 when it landed
    /// exactly on it; PlayAgain starts the timer here so a replay keeps the same phase.
    /// </summary>
    float extraTime;
    /// <summary>
    /// Seconds since play started, advanced by Time.deltaTime in Update.
    /// </summary>
    float timerA;

    public string parentName;
    public GameObject parentObj;
    /// <summary>
    /// Child that carries the UITexture; Play reads the component from it, so it must be set before
    /// Play.
    /// </summary>
    public GameObject skinObj;
    [HideInInspector]
    public List<FrameData> frameMetaS;
    /// <summary>
    /// Atlas textures, indexed by each frame's texIndex when no replacement texture is set.
    /// </summary>
    public List<Texture2D> texS;
    /// <summary>
    /// Replacement texture; when set, every visible frame draws all of it at its own pixel size
    /// instead of an atlas sub-rect.
    /// </summary>
    public Texture2D rTex;
    int totalKeyFrames;
    int nextKfs;
    FrameData curMeta, nextMeta;
    /// <summary>
    /// Time in seconds of key frame nextKfs; Update compares timerA against it to choose between
    /// stepping, landing on a frame and blending.
    /// </summary>
    float nextMetaTime;
    /// <summary>
    /// Root controller that supplies the hurt callback, its counters and the play-over
    /// notification.
    /// </summary>
    public AniRoot ar;
    /// <summary>
    /// Weight of curMeta in the blend: 1 at the current key frame, falling to 0 at the next one.
    /// </summary>
    public float rate;
    /// <summary>
    /// Elapsed time counted in frames (timerA * fps), recomputed on each Update while playing.
    /// </summary>
    public float ftmp;
    UITexture uiTexSkin;
  
    /// <summary>
    /// Applies one key frame without blending. Rotation is stored in radians and negated on the way
    /// to degrees, and the two scale factors combine additively, so scale1 1.2 and scale2 1.5 give
    /// 1.7. With forceHide the skin alpha goes to 0 while the bone is still placed; when hidden,
    /// the skin's transform and texture are left as they were.
    /// </summary>
    void SetWithMeta(FrameData curMeta, bool forceHide = false)
    {//直接设置成当前帧的数据
        transform.localPosition = new Vector3(curMeta.pos.x, curMeta.pos.y, 0);
        transform.localEulerAngles = new Vector3(0, 0, -curMeta.rotation * 180 / Mathf.PI);
        Vector2 sca = curMeta.scale1 + curMeta.scale2 - Vector2.one;
        transform.localScale = new Vector3(sca.x, sca.y, 1);
        if (curMeta.hide||forceHide)
        {
            uiTexSkin.alpha = 0;
        }
        else
        {
            skinObj.transform.localPosition = curMeta.skinPos;
            skinObj.transform.localScale = curMeta.skinScale;
            skinObj.transform.localEulerAngles = new Vector3(0, 0, -curMeta.skinRotation * 180 / Mathf.PI);
            // rTex overrides the atlas: a full UV rect and the texture's own width and height,
            // with only the color taken from the key frame.
            if (rTex != null)
            {
                uiTexSkin.mainTexture = rTex;
                uiTexSkin.uvRect = new Rect(0, 0, 1, 1);
                uiTexSkin.width = rTex.width;
                uiTexSkin.height = rTex.height;
                uiTexSkin.color = curMeta.color;
            }
            else
            {
                uiTexSkin.mainTexture = texS[curMeta.texIndex];
                // The atlas sub-rect comes straight from texOffset and texScale as the UV rect,
                // and the drawn size from the frame's pixel width and height.
                Rect tmp = new Rect();
                tmp.x = curMeta.texOffset.x;
                tmp.y = curMeta.texOffset.y;
                tmp.width = curMeta.texScale.x;
                tmp.height = curMeta.texScale.y;
                uiTexSkin.uvRect = tmp;
                uiTexSkin.width = curMeta.width;
                uiTexSkin.height = curMeta.height;
                uiTexSkin.color = curMeta.color;
            }
        }
    }
    /// <summary>
    /// Blends position, scale2 and rotation linearly, with rate weighting curMeta. Example: fi 10
    /// and 20 at 60 fps with the timer at 0.2 s gives rate 0.8, so the position is 0.8 of the
    /// current frame plus 0.2 of the next. scale1, the skin transform, texture and color come from
    /// curMeta alone, so they switch at the key frame instead of blending.
    /// </summary>
    void SetWithTwoMeta(FrameData curMeta, FrameData nextMeta, float rate)
    {//两个帧数据的中间状态
        Vector2 pos = curMeta.pos * rate + nextMeta.pos * (1 - rate);
        transform.localPosition = new Vector3(pos.x, pos.y, 0);
        pos = curMeta.scale2 * rate + nextMeta.scale2 * (1 - rate);
        pos = pos + curMeta.scale1 - Vector2.one;//暂时去掉不在重定向骨骼时的乘scale1比例
        transform.localScale = new Vector3(pos.x, pos.y, 1);
        transform.localEulerAngles = new Vector3(0, 0, -(curMeta.rotation * rate + nextMeta.rotation * (1 - rate)) * 180 / Mathf.PI);
        if (curMeta.hide)
        {
            uiTexSkin.alpha = 0;
        }
        else
        {
            skinObj.transform.localPosition = curMeta.skinPos;
            skinObj.transform.localScale = curMeta.skinScale;
            skinObj.transform.localEulerAngles = new Vector3(0, 0, -curMeta.skinRotation * 180 / Mathf.PI);
            if (rTex != null)
            {
                uiTexSkin.mainTexture = rTex;
                uiTexSkin.uvRect = new Rect(0, 0, 1, 1);
                uiTexSkin.width = rTex.width;
                uiTexSkin.height = rTex.height;
                uiTexSkin.color = curMeta.color;
            }
            else
            {
                uiTexSkin.mainTexture = texS[curMeta.texIndex];
                Rect tmp = new Rect();
                tmp.x = curMeta.texOffset.x;
                tmp.y = curMeta.texOffset.y;
                tmp.width = curMeta.texScale.x;
                tmp.height = curMeta.texScale.y;
                uiTexSkin.uvRect = tmp;
                uiTexSkin.width = curMeta.width;
                uiTexSkin.height = curMeta.height;
                uiTexSkin.color = curMeta.color;
            }
        }
    }

    void Awake()
    {
    }
    void Update()
    {
        if (state == 1)
        {
            timerA += Time.deltaTime;
            ftmp = timerA * fps;

            // The timer has passed the pending key frame: step forward over every frame already
            // behind it, then decide from where the timer now lies.
            if (timerA > nextMetaTime)
            {
                while (nextKfs < totalKeyFrames)
                {
                    if (timerA > frameMetaS[nextKfs].fi / fps)
                    {
                        // Each passed frame with an event fires the hurt callback once, with a
                        // fresh hurtIndex and the seconds from that frame to ar.totalFrames.
                        if (frameMetaS[nextKfs].evt != null)
                        {
                            if(ar.hurtFunc != null)
                            {
                                ar.hurtFunc(ar.hurtIndex++, (ar.totalFrames - frameMetaS[nextKfs].fi) / fps, ar.curRootIndex);
                            }
                        }
                        nextKfs++;
                        // Clamping to the last index leaves nextMetaTime at the final frame's
                        // time, so the branches below end playback.
                        if (nextKfs == totalKeyFrames)
                        {
                            //骨骼动作超出时的平滑处理
                            nextKfs--;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                nextMetaTime = frameMetaS[nextKfs].fi / fps;
                // Still between two key frames after stepping: blend or hold with the same rules
                // as the last branch of Update.
                if (timerA < nextMetaTime)
                {
                    // Relies on nextKfs being at least 1; after Play the loop steps past frame 0
                    // once the timer exceeds that frame's time.
                    curKfs = nextKfs - 1;
                    curMeta = frameMetaS[curKfs];
                    nextMeta = frameMetaS[nextKfs];

                    float curTime = curMeta.fi / fps;
                    rate = (nextMetaTime - timerA) / (nextMetaTime - curTime);

                    // A hidden frame followed by a visible one places the bone at the visible
                    // frame but keeps the skin invisible; two frames of the same visibility blend
                    // only when curMeta.tweenFrame is set; a visible frame followed by a hidden
                    // one is held as it is.
                    if (curMeta.hide == true && nextMeta.hide == false)
                    {
                        SetWithMeta(nextMeta, true);
                    }
                    else if (curMeta.hide == true && nextMeta.hide == true)
                    {
                        if (curMeta.tweenFrame == true)
                        {
                            SetWithTwoMeta(curMeta, nextMeta, rate);
                        }
                        else
                        {
                            SetWithMeta(curMeta);
                        }
                    }
                    else if (curMeta.hide == false && nextMeta.hide == false)
                    {
                        if (curMeta.tweenFrame == true)
                        {
                            SetWithTwoMeta(curMeta, nextMeta, rate);
                        }
                        else
                        {
                            SetWithMeta(curMeta);
                        }
                    }
                    else
                    {
                        SetWithMeta(curMeta);
                    }
                }
                else if (timerA == nextMetaTime)
                {
                    if (frameMetaS[nextKfs].evt != null)
                    {
                        if (ar.hurtFunc != null)
                        {
                            ar.hurtFunc(ar.hurtIndex++, (ar.totalFrames - frameMetaS[nextKfs].fi) / fps, ar.curRootIndex);
                        }
                    }
                    // The final key frame ends playback with no overshoot.
                    if (nextKfs == totalKeyFrames - 1)
                    {
                        SetWithMeta(frameMetaS[nextKfs]);
                        extraTime = 0;
                        state = 0;
                        ar.OneNodePlayOver();
                    }
                    else
                    {
                        // Same hidden-then-visible rule as in blending: show the next frame's
                        // placement with the skin kept invisible.
                        if (frameMetaS[nextKfs].hide == true && frameMetaS[nextKfs + 1].hide == false)
                        {
                            SetWithMeta(frameMetaS[nextKfs + 1], true);
                        }
                        else
                        {
                            SetWithMeta(frameMetaS[nextKfs]);
                        }

                        // Advance both cursors so the next Update blends from this frame.
                        curKfs = nextKfs;
                        curMeta = frameMetaS[curKfs];
                        nextKfs++;
                        nextMeta = frameMetaS[nextKfs];
                        nextMetaTime = nextMeta.fi / fps;
                    }
                }
                else
                {
                    // The timer ran past the last key frame: show it, keep the overshoot for
                    // PlayAgain and stop. Example: last fi 30 at 60 fps ends at 0.5 s, so a timer
                    // of 0.52 s leaves extraTime 0.02.
                    SetWithMeta(frameMetaS[nextKfs]);
                    extraTime = timerA - totalFrameTime;
                    state = 0;
                    ar.OneNodePlayOver();
                }
            }
            else if (timerA == nextMetaTime)
            {
                if (frameMetaS[nextKfs].evt != null)
                {
                    if (ar.hurtFunc != null)
                    {
                        ar.hurtFunc(ar.hurtIndex++, (ar.totalFrames - nextMeta.fi) / fps, ar.curRootIndex);
                    }
                }
                if (nextKfs == totalKeyFrames - 1)
                {
                    SetWithMeta(frameMetaS[nextKfs], false);
                    extraTime = 0;
                    state = 0;
                    ar.OneNodePlayOver();
                }
                else
                {
                    if (frameMetaS[nextKfs].hide == true && frameMetaS[nextKfs + 1].hide == false)
                    {
                        SetWithMeta(frameMetaS[nextKfs + 1], true);
                    }
                    else
                    {
                        SetWithMeta(frameMetaS[nextKfs], false);
                    }

                    curKfs = nextKfs;
                    curMeta = frameMetaS[curKfs];
                    nextKfs++;
                    nextMeta = frameMetaS[nextKfs];
                    nextMetaTime = nextMeta.fi / fps;
                }
            }
            else
            {

                // The timer has not reached the pending key frame: blend between the previous and
                // the pending frame without stepping.
                curKfs = nextKfs - 1;
                curMeta = frameMetaS[curKfs];
                nextMeta = frameMetaS[nextKfs];

                float curTime = curMeta.fi / fps;
                rate = (nextMetaTime - timerA) / (nextMetaTime - curTime);

                if (curMeta.hide == true && nextMeta.hide == false)
                {
                    SetWithMeta(nextMeta, true);
                }
                else if (curMeta.hide == true && nextMeta.hide == true)
                {
                    if (curMeta.tweenFrame == true)
                    {
                        SetWithTwoMeta(curMeta, nextMeta, rate);
                    }
                    else
                    {
                        SetWithMeta(curMeta);
                    }
                }
                else if (curMeta.hide == false && nextMeta.hide == false)
                {
                    if (curMeta.tweenFrame == true)
                    {
                        SetWithTwoMeta(curMeta, nextMeta, rate);
                    }
                    else
                    {
                        SetWithMeta(curMeta);
                    }
                }
                else
                {
                    SetWithMeta(curMeta);
                }
            }
        }
    }

    /// <summary>
    /// Starts from the first key frame at the given frame rate and does nothing while already
    /// playing. It reads the UITexture and the key frame count on every call, and frameMetaS needs
    /// at least one frame for the last-frame lookup.
    /// </summary>
    public void Play(float fps)
    {
        if (state == 1)
        {
            return;
        }
        uiTexSkin = skinObj.GetComponent<UITexture>();

        totalKeyFrames = frameMetaS.Count;
        // fi is an int, so dividing by the float fps gives seconds: fi 30 at 60 fps is 0.5 s.
        totalFrameTime = frameMetaS[totalKeyFrames - 1].fi / fps;

        this.fps = fps;

        curKfs = -1;
        nextKfs = 0;
        nextMeta = frameMetaS[nextKfs];
        // A pending time of 0 makes the first Update step past any frame at fi 0.
        nextMetaTime = 0;

        timerA = 0;
        state = 1;
    }

    /// <summary>
    /// Replays with the frame rate, totals and UITexture from the last Play, starting the timer at
    /// the previous overshoot; does nothing while playing.
    /// </summary>
    public void PlayAgain()
    {
        if (state == 1)
        {
            return;
        }

        curKfs = -1;
        nextKfs = 0;
        nextMeta = frameMetaS[nextKfs];
        nextMetaTime = 0;

        timerA = extraTime;
        state = 1;
    }
}
