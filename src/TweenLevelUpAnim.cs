/*
 * Runs a level-up dialog. setDataValue fills the labels and the gold, yinliang and tili values.
 * PlayLevelUpAnim plays a sound and a frame animation, then shows the wenzi sprite. When the
 * animation reports its end, toend shrinks and moves wenzi and reveals Button_sure. Pressing that
 * button closes the dialog and calls mCall. For guide steps 16, 30, 43 and 53, events are locked,
 * and toend also shows the guide step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TweenLevelUpAnim : BaseMonoBehaviour
{
    static Dictionary<string, int> ul;
    static Dictionary<string, int> um;
    /// <summary>
    /// The same rate drives the frame animation and the durtion timing below.
    /// </summary>
    int FramePerSecond = 10;
    Transform mTrans;
    AutoFindWidget afw;
    public PublicFuntion.CallGetNull mCall;
    /// <summary>
    /// Set to one frame interval, 0.1 s at 10 fps. toend uses twice that, 0.2 s, for its tweens and
    /// for the guide delay.
    /// </summary>
    float durtion = 0;

    GameObject wenzi;

    void Awake()
    {
        mTrans = transform;
        afw = AutoFindWidget.Get(mTrans.gameObject);

        // The guide-step check runs only when isNeedYindao is not -1.
        if (ApplicationData.MenPaiInfo.isNeedYindao != -1)
        {
            switch (XinShouYinDao.Instance.SelectIndex)
            {
                case 16:
                case 30:
                case 43:
                case 53:
                     lockEvent();
                    break;
            }
        } 

        // Clicks are handled by object name. For Button_sure the dialog is closed first, then
        // mCall is invoked if it is set.
        afw.setCallBack(delegate(GameObject go) {
            switch (go.name)
            {
                case "Button_sure":
                    closeDlgDialog(null);
                    if (mCall != null)
                    {
                        mCall();
                    }
                    break;
                    
            }
        });
    }

    /// <summary>
    /// 设置数据:"1", "200", "500"
    /// </summary>
    public void setDataValue(string level, string yinliang, string gold)
    {
        afw.MyGetComponentByName<UILabel>("lv_lbl").text = string.Format("恭喜您等级升到  LV.{0}", level);
        afw.MyGetComponentByName<UILabel>("shangzhen_lbl").text = string.Format("可上阵伙伴数量达到：{0}", Utils.getShanZhenNum(level));

        afw.MyGetComponentByName<UILabel>("yinliang_lbl").text = yinliang ;
        afw.MyGetComponentByName<UILabel>("yuanbao_lbl").text = gold ;

        setGold(Utils.str2Int(gold), true);
        setYinliang(Utils.str2Int(yinliang), true);
        string add = DataUtils.getSumOrJian(ApplicationData.MenPaiInfo.maxgroupTili, "1", true);
        // Integer halving of the tili maximum: "41" gives 20.
        setTili(Utils.str2Int(ApplicationData.MenPaiInfo.maxgroupTili) / 2, true);
    }

    public void PlayLevelUpAnim()
    {
        StartCoroutine(_playlevelup());
    }

    IEnumerator _playlevelup()
    {
        // Waits 0.2 s before the sound and the animation start.
        yield return new WaitForSeconds(0.2f);
        SoundBehaviour.PlayOneShotMusic(MusicState.SHENGJI);

        GameObject anim_obj = afw.MyGetComponentByName<UITexture>("Anim_texture").gameObject;
        playAmin(anim_obj, "levelup_anim");
        durtion = 1f / FramePerSecond;
        yield return new WaitForSeconds(durtion);
        wenzi = afw.MyGetComponentByName<UISprite>("wenzi").gameObject;
        // wenzi starts 240 units below centre at full scale. toend later tweens it to 30 below and
        // 0.3 scale.
        wenzi.transform.localPosition = Vector3.down * 240f;
        wenzi.transform.localScale = Vector3.one;
        wenzi.SetActive(true);
    }

    private void playAmin(GameObject anim_obj, string Anim_id, bool IsNeedNotifyEnd = true, bool IsNeedRote = false, int DoSomeTingFrameCount = 8)
    {
        anim_obj.SetActive(true);
        AminTexturePlay atp = anim_obj.GetComponent<AminTexturePlay>();
        atp.Location = anim_obj.transform.localPosition;
        atp.IsNeedNotifyEnd = IsNeedNotifyEnd;
        atp.IsNeedRote = IsNeedRote;
        // Loads every Texture2D found under S_Images/skill_anim/ plus the animation id, to be
        // played as frames.
        atp.Texture2Ds = Resources.LoadAll<Texture2D>("S_Images/skill_anim/" + Anim_id);
        atp.FramePerSecond = FramePerSecond;
        atp.DoSomeTingFrameCount = DoSomeTingFrameCount;
        atp.IsOnePic = false;
        atp.IsNeedMakePerfect = false;
        // Registers toend as the end callback. It relies on IsNeedNotifyEnd, which defaults to
        // true here.
        atp.aminTexturePlayEnd = new AminTexturePlay.AminTexturePlayEndDelegate(toend);
        atp.playAnim();
    }

    private void toend()
    {
        TweenPosition.Begin(wenzi, 2 * durtion, Vector3.down * 30f);
        TweenScale.Begin(wenzi, 2 * durtion, Vector3.one * 0.3f);

        afw.MyGetComponentByName<UISprite>("Button_sure").gameObject.SetActive(true);
         

        // Shows the guide step after the same 2 × durtion that the wenzi tweens take.
        switch (XinShouYinDao.Instance.SelectIndex)
        {
            case 16:
            case 30:
            case 43:
            case 53:
                lockEvent();
                XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 2 * durtion, true);
                break;
        }
    }
}
