/*
 * Reveals one Dizi. The caller sets genId and mCall and then calls PlayZhaoMuPersonAnim, which
 * loads the big image and the base and glow textures by ImageID and GenRank, wires the close
 * button and starts a coroutine. The coroutine slides the base in, shows the glow and figure,
 * parents the figure to the base and bounces it. Closing invokes mCall so the caller can resume.
 * On guide steps YinDao3 and YinDao7 it locks events and shows guide text filled with the Dizi's
 * name and rank.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 招募地仙动画；
/// </summary>
public class TweenZhaoMuPersonAnim : BaseMonoBehaviour {
    public string genId = "1001";
    Transform mTrans;
    public PublicFuntion.CallGetNull mCall;
    GameObject dunzi, person_obj, guang_obj;
    Dizi dizi;
    public void PlayZhaoMuPersonAnim()
    {
        mTrans = transform;
        addGoodsData();
    }
    void addGoodsData()
    {
        // genId must be a key of Dizi_Base_Dics, or the indexer throws.
        dizi = DBData.Dizi_Base_Dics[genId];
        person_obj = mTrans.Find("down/Gen").gameObject;
        person_obj.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/" + dizi.ImageID);

        dunzi = mTrans.Find("down/dunzi_bg").gameObject;
        dunzi.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("S_Images/fight_duzi/dunzi_" + dizi.GenRank);

        guang_obj = mTrans.Find("down/dunzi_guang").gameObject;
        guang_obj.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("S_Images/zhaomu_Anim/diguang_" + dizi.GenRank);

        GetEventListener(mTrans.Find("black/close_btn").gameObject).onClick = ButtonClick;

        //新手引导 第一个地仙特殊处理；
        if (XinShouYinDao.Instance.SelectIndex == (int)XinshouType.YinDao3)
        {
            lockEvent();
        }


        StartCoroutine(_playZhaoMuAnim());
    }

    public void ButtonClick(GameObject go)
    {
        closeDialog(mTrans.gameObject);
        if (mCall != null)
        {
            mCall();
        }
    }
    IEnumerator _playZhaoMuAnim()
    {
        // The first slide uses the from and to already on the dunzi's TweenPosition, over 0.5 s.
        TweenPosition tp = dunzi.GetComponent<TweenPosition>();
        tp.duration = 0.5f;
        tp.PlayForward();
        yield return new WaitForSeconds(0.2f);
        guang_obj.SetActive(true);
        person_obj.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        // Parenting the figure to the base makes it follow the bounce: a rise of 25 units from the
        // current position, reversed after 0.2 s.
        person_obj.transform.parent = dunzi.transform;
        tp.from = dunzi.transform.localPosition;
        tp.to = dunzi.transform.localPosition + Vector3.up * 25;
        tp.duration = 0.2f;
        tp.tweenFactor = 1;
        tp.PlayForward();
        yield return new WaitForSeconds(0.2f);
        tp.PlayReverse();
        if (XinShouYinDao.Instance.SelectIndex == (int)XinshouType.YinDao3 || XinShouYinDao.Instance.SelectIndex == (int)XinshouType.YinDao7)
        {
            int index = XinShouYinDao.Instance.SelectIndex;
            // The formatted text is written back into the procedure entry, so {0} and {1} are
            // filled with the name and rank string only the first time.
            XinShouYinDao.Instance.mProcedureDics[index].talk = string.Format(XinShouYinDao.Instance.mProcedureDics[index].talk, dizi.GenName, Utils.getRankStr(dizi.GenRank));
            lockEvent();
            XinShouYinDao.Instance.show(index, 0f, true);
        }
    }
    /// <summary>
    /// Same setup as the reward animation's helper, but at 15 fps, and its end callback restarts
    /// _playZhaoMuAnim.
    /// </summary>
    void playAmin(GameObject anim_obj, string Anim_id, bool IsNeedNotifyEnd = true, bool IsNeedRote = false, int DoSomeTingFrameCount = 2)
    {
        anim_obj.SetActive(true);

        AminTexturePlay aminP = anim_obj.GetComponent<AminTexturePlay>();
        aminP.Location = anim_obj.transform.localPosition;
        aminP.IsNeedNotifyEnd = IsNeedNotifyEnd;
        aminP.IsNeedRote = IsNeedRote;
        aminP.Texture2Ds = Resources.LoadAll<Texture2D>("S_Images/skill_anim/" + Anim_id);
        aminP.FramePerSecond = 15;
        aminP.DoSomeTingFrameCount = DoSomeTingFrameCount;
        aminP.IsOnePic = false;

        if (aminP.aminTexturePlayEnd == null)
        {
            aminP.aminTexturePlayEnd = aminTexturePlayEnd;
        }

        aminP.playAnim();
    }

    void aminTexturePlayEnd()
    {
        StartCoroutine(_playZhaoMuAnim());
    }
}
