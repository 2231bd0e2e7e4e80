/*
 * Shows the detail screen for the static show_Dizi: name, level, rank, portrait, experience, five
 * stats, four skills with their open state and the disciple description, plus up to three action
 * buttons. Every OnEnable rebuilds the skill list and button layout, runs a one-time lookup of
 * child transforms, fills the labels, and shows the newbie guide again if it is at the RenWuQhBtn
 * step. Buttons hand show_Dizi and backView to the next screen through static members before
 * calling toSceneView. The second button first checks IsGetDizi; if that is false it sends a
 * request, and busiFinish completes the move once the response arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenWuInfoBehaviour : BaseMonoBehaviour
{
    private Transform mTransform;
    private bool IsInitFinish = false;
    /// <summary>
    /// Screen to return to; callers overwrite this static before showing the screen, and it is also
    /// passed on to the screens opened by the second and third buttons.
    /// </summary>
    public static string backView = "DQ_ZhenRong_UI";
    /// <summary>
    /// 要显示的弟子
    /// </summary>
    public static Dizi show_Dizi;

    private UIScrollView uisv;
    private Transform renWu_tf, jianjie_tf, jieng_tf;
    /// <summary>
    /// 弟子已学技能
    /// </summary>
    private List<SkillInfo> listSkill_onGen;

    private GameObject once_btn, sencod_btn, thrid_btn;

    private Vector3 old_posV3;
    /// <summary>
    /// One-shot flag: set before showing the screen to hide all three buttons, and reset to false
    /// once used.
    /// </summary>
    public static bool ishideAllButton = false;
    private int count;
    void Awake()
    {
        mTransform = transform;
        uisv = mTransform.GetComponentInChildren<UIScrollView>();
        jianjie_tf = uisv.transform.Find("Grid/stretch/back2");
        // The starting position is saved once so the shift in AwakeInitView is always measured
        // from it and does not add up over repeated enables.
        old_posV3 = jianjie_tf.localPosition;
    }

    void AwakeInitView()
    {
        listSkill_onGen = getSkillListOnGen();
        count = listSkill_onGen.Count;
        // Moves the description block up 25 units per skill short of four; getSkillListOnGen
        // always returns four entries, so here the shift is 25 × (4 − 4) = 0.
        jianjie_tf.transform.localPosition = old_posV3 + Vector3.up * 25 * (4 - count);

        GetEventListener(once_btn = mTransform.Find("wujiang_btn/once_btn").gameObject).onClick = ButtonOnclick;
        GetEventListener(sencod_btn = mTransform.Find("wujiang_btn/sencod_btn").gameObject).onClick = ButtonOnclick;
        GetEventListener(thrid_btn = mTransform.Find("wujiang_btn/thrid_btn").gameObject).onClick = ButtonOnclick;
        // Layouts: all hidden when the flag is set; only the second button, centred, for the main
        // character; otherwise the second and third buttons at −120 and +120 on x.
        if (!ishideAllButton)
        {
            if (IsZhuJiao(show_Dizi.GenId))
            {
                once_btn.SetActive(false);
                thrid_btn.SetActive(false);
                sencod_btn.SetActive(true);
                sencod_btn.transform.localPosition = Vector3.zero;
            }
            else if (backView.Equals("Zyx_huoban"))
            {
                once_btn.SetActive(false);
                thrid_btn.SetActive(true);
                sencod_btn.SetActive(true);
                sencod_btn.transform.localPosition = Vector3.left * 120;
                thrid_btn.transform.localPosition = Vector3.right * 120;
            }
            else
            {
                once_btn.SetActive(false);
                sencod_btn.SetActive(true);
                thrid_btn.SetActive(true);
                sencod_btn.transform.localPosition = Vector3.left * 120;
                thrid_btn.transform.localPosition = Vector3.right * 120;
            }
        }
        else
        {
            once_btn.SetActive(false);
            thrid_btn.SetActive(false);
            sencod_btn.SetActive(false);
            ishideAllButton = false;
        }
    }
    void OnEnable()
    {
        InitView();
    }

    private void InitView()
    {
        AwakeInitView();
        InitViewByEnumerator();
        doThenLogic();
        // If the newbie guide's current index is the RenWuQhBtn step, that step is shown again
        // after the view is filled.
        int Index = XinShouYinDao.Instance.SelectIndex;
        switch (Index)
        {
            default:
                break;
            case (int)XinShouYinDao.XSenum.RenWuQhBtn:
                XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0f, true);
                break;
        }
    }

    private void InitViewByEnumerator()
    {
        if (IsInitFinish == false)
        {
            // Runs once per instance; jianjie_tf is looked up again at the same path already used
            // in Awake.
            IsInitFinish = true;
            GetEventListener(mTransform.Find("DQ_titleBack/right_btn/btn_back").gameObject).onClick = ButtonOnclick;
            renWu_tf = uisv.transform.Find("Grid/stretch/Top_stretch");
            jieng_tf = uisv.transform.Find("Grid/stretch/back1");
            jianjie_tf = uisv.transform.Find("Grid/stretch/back2");
        }
    }

    private void doThenLogic()
    {
        Transform renWuKuang_tf = renWu_tf.Find("renwu_kuang");
        renWuKuang_tf.Find("name_lbl").GetComponent<UILabel>().text = "[9a0101]" + show_Dizi.GenName + "[-]";
        renWuKuang_tf.Find("lv_lbl").GetComponent<UILabel>().text = "[9a0101]LV." + show_Dizi.GenLevel + "[-]";
        renWuKuang_tf.Find("dengji").GetComponent<UILabel>().text = "[89021b]" + Utils.getgrowStageStr(show_Dizi.growStage) + "[-]";
        renWuKuang_tf.Find("kuang").GetComponent<UISprite>().spriteName = "rank_kuang_" + show_Dizi.GenRank;
        renWuKuang_tf.Find("person").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/" + show_Dizi.ImageID);
        // Bar fill is GenEXP over GenNextEXP, e.g. 45 of 90 gives 0.5.
        renWuKuang_tf.Find("zr_bar_on/zr_bg_zar").GetComponent<UISprite>().fillAmount = Utils.str2Float(show_Dizi.GenEXP) / Utils.str2Float(show_Dizi.GenNextEXP);
        renWuKuang_tf.Find("zr_bar_on/zr_bg_zar").GetComponent<UISprite>().fillAmount = Utils.str2Float(show_Dizi.GenEXP) / Utils.str2Float(show_Dizi.GenNextEXP);
        renWuKuang_tf.Find("zr_bar_on/Label").GetComponent<UILabel>().text = show_Dizi.GenEXP + "/" + show_Dizi.GenNextEXP;

        Transform xinxi_tf = renWu_tf.Find("renwu_xinxi");
        xinxi_tf.Find("xue/xue_lbl").GetComponent<UILabel>().text = "[673101]血量:[000000]" + show_Dizi.IHP;
        xinxi_tf.Find("gong/gong_lbl").GetComponent<UILabel>().text = "[673101]攻击:[000000]" + show_Dizi.IATT;
        xinxi_tf.Find("fang/fang_lbl").GetComponent<UILabel>().text = "[673101]法术:[000000]" + show_Dizi.IMAG;
        xinxi_tf.Find("fafang/fang_lbl").GetComponent<UILabel>().text = "[673101]物防:[000000]" + show_Dizi.IDEF;
        xinxi_tf.Find("nei/nei_lbl").GetComponent<UILabel>().text = "[673101]法防:[000000]" + show_Dizi.IFDEF;
        Transform tianfu_tf = renWu_tf.Find("tianfu_jneng");
        // Entry 0 is built from SkillID1, the same skill whose detail page opens from jn_kuang.
        tianfu_tf.Find("jn_kuang/icon_wp").GetComponent<UISprite>().spriteName = listSkill_onGen[0].SkillID;
        tianfu_tf.Find("jn_name").GetComponent<UILabel>().text = "[562500]" + listSkill_onGen[0].SkillName;
        GetEventListener(tianfu_tf.Find("jn_kuang").gameObject).onClick = ButtonOnclick;

        jieng_tf.Find("left_lbl").GetComponent<UILabel>().text = "[9a0101]" + listSkill_onGen[0].SkillName + ":[000000]" + GetSkillDirections(listSkill_onGen[0]);
        // Skills 2 to 4 go into xuexi1 to xuexi3, and any label past count is cleared, e.g. count
        // 2 fills xuexi1 and empties xuexi2 and xuexi3.
        if (count > 1)
        {
            jieng_tf.Find("xuexi1").GetComponent<UILabel>().text = "[9a0101]" + listSkill_onGen[1].SkillName + ":[000000]" + GetSkillDirections(listSkill_onGen[1]);
            if (count > 2)
            {
                jieng_tf.Find("xuexi2").GetComponent<UILabel>().text = "[9a0101]" + listSkill_onGen[2].SkillName + ":[000000]" + GetSkillDirections(listSkill_onGen[2]);
                if (count > 3)
                {
                    jieng_tf.Find("xuexi3").GetComponent<UILabel>().text = "[9a0101]" + listSkill_onGen[3].SkillName + ":[000000]" + GetSkillDirections(listSkill_onGen[3]);
                }
                else
                {
                    jieng_tf.Find("xuexi3").GetComponent<UILabel>().text = string.Empty;
                }
            }
            else
            {
                jieng_tf.Find("xuexi2").GetComponent<UILabel>().text = string.Empty;
            }
        }
        else
        {
            jieng_tf.Find("xuexi1").GetComponent<UILabel>().text = string.Empty;
            jieng_tf.Find("xuexi2").GetComponent<UILabel>().text = string.Empty;
            jieng_tf.Find("xuexi3").GetComponent<UILabel>().text = string.Empty;
        }
        jianjie_tf.Find("right_lbl").GetComponent<UILabel>().text = show_Dizi.GenDirections;
    }

    public string GetSkillDirections(SkillInfo info)
    {
        // A SkillLevel of exactly "0" marks the skill as not open (未开启); any other value, such as
        // "3", shows it as open (已开启).
        return info.SkillDirections1 + "(" + (info.SkillLevel.Equals("0") ? "未开启" : "已开启") + ")";
    }
    private List<SkillInfo> getSkillListOnGen()
    {
        List<SkillInfo> list = new List<SkillInfo>();
        // Each slot takes its skill from DBData via getCopySkillInfo, sets the level from Skill1Lv
        // to Skill4Lv and Place to the slot number "1" to "4", in that order.
        SkillInfo skILLinfo = DBData.Skill_Base_Dics[show_Dizi.SkillID1].getCopySkillInfo();
        skILLinfo.SkillLevel = show_Dizi.Skill1Lv + "";
        skILLinfo.Place = "1";
        list.Add(skILLinfo);
        skILLinfo = DBData.Skill_Base_Dics[show_Dizi.SkillID2].getCopySkillInfo();
        skILLinfo.SkillLevel = show_Dizi.Skill2Lv + "";
        skILLinfo.Place = "2";
        list.Add(skILLinfo);

        skILLinfo = DBData.Skill_Base_Dics[show_Dizi.SkillID3].getCopySkillInfo();
        skILLinfo.SkillLevel = show_Dizi.Skill3Lv + "";
        skILLinfo.Place = "3";
        list.Add(skILLinfo);

        skILLinfo = DBData.Skill_Base_Dics[show_Dizi.SkillID4].getCopySkillInfo();
        skILLinfo.SkillLevel = show_Dizi.Skill4Lv + "";
        skILLinfo.Place = "4";
        list.Add(skILLinfo);
        return list;
    }

    public void ButtonOnclick(GameObject go)
    {
        switch (go.name)
        {
            case "jn_kuang":
                JiNengInfoBehaviour.show_Skill = listSkill_onGen[0];
                // This object's name is stored as the skill page's backView.
                JiNengInfoBehaviour.backView = mTransform.name;
                toSceneView("ZBH_RenWujineng");
                break;
            case "once_btn":
                ChangeBehaviour.change_type = ChangeBehaviour.ChangeType.GEN_CHANGE;
                toSceneView("DQ_Change_UI");
                break;
            case "sencod_btn":
                if (IsGetDizi())//是否已经关联门派弟子
                {

                    JinJieBehaviour.InitDizi(show_Dizi, backView);
                    toSceneView("Zyx_huobansj");
                }
                else
                {
                    // If IsGetDizi is false the disciple list is requested first, and busiFinish
                    // opens Zyx_huobansj afterwards.
                    GetRenWuList();
                }
                break;
            case "thrid_btn":
                QiangHuaBehaviour.InitDizi(show_Dizi, backView);
                toSceneView("Zyx_huobanqh");
                break;
            case "btn_back":
                toSceneView(backView);
                break;
            default:
                break;
        }
    }
    private void GetRenWuList()
    {
        showProcess();
        // getGroupId is parsed with int.Parse, which throws a FormatException on a non-numeric
        // group ID.
        string[] str = { "2" };
        SendWCFRequest(2, 2, int.Parse(getGroupId()), getMacAddress(), str);
    }

    /// <summary>
    /// Response handler for GetRenWuList: parses the disciple records from the response lines and
    /// adds them to the disciple dictionaries. It then calls SetGetDiziStatus(true) and goes to the
    /// same screen as the direct path.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        DiziHelper.InsertValuesToDiziDics(DiziInfoSAXHandler.getResult(result, true), true);
        SetGetDiziStatus(true);
        JinJieBehaviour.InitDizi(show_Dizi, backView);
        toSceneView("Zyx_huobansj");
    }
}
