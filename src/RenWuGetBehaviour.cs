/*
 * Fills a disciple screen for the static show_Dizi with name, level, rank frame, portrait,
 * experience bar, five stats and the first skill. It then lists the stage entries stored for its
 * GenId in EquGetBehaviour.GuanKaDuiyingDics. Callers set show_Dizi and backView before the object
 * is enabled; every OnEnable runs a one-time lookup of child transforms and then redraws
 * everything. Each grid row stands for one stage entry and is named after its list index, and
 * ButtonOnclick reads that name back to jump to the matching stage, or returns to backView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RenWuGetBehaviour : BaseMonoBehaviour
{
    private Transform mTransform;
    private bool IsInitFinish = false;

    /// <summary>
    /// 返回界面
    /// </summary>
    public static string backView;
    /// <summary>
    /// 要显示的弟子
    /// </summary>
    public static Dizi show_Dizi;

    private UIScrollView uisv;
    private Transform renWu_tf;

    private UIGrid mGrid;
    GameObject tishilbl;
    /// <summary>
    /// 关卡对应信息
    /// </summary>
    private List<GuanKaDuiYingInfo> gkdy_list;
    private int count;
    void Awake()
    {
        mTransform = transform;
        uisv = mTransform.GetComponentInChildren<UIScrollView>();
    }

    void OnEnable()
    {
        InitView();
    }

    private void InitView()
    {
        InitViewByEnumerator();
        doThenLogic();
    }

    private void InitViewByEnumerator()
    {
        // OnEnable runs on every activation, but the child lookups and the back-button listener
        // are set up only the first time for this instance.
        if (IsInitFinish == false)
        {
            IsInitFinish = true;
            GetEventListener(mTransform.Find("DQ_titleBack/right_btn/btn_back").gameObject).onClick = ButtonOnclick;
            renWu_tf = uisv.transform.Find("stretch/Top_stretch");

            tishilbl = uisv.transform.Find("stretch/tishilbl").gameObject;
            mGrid = uisv.transform.Find("stretch/Grid").GetComponent<UIGrid>();
        }
    }

    private void doThenLogic()
    {
        renWu_tf.Find("renwu_kuang/name_lbl").GetComponent<UILabel>().text = "[9a0101]" + show_Dizi.GenName + "[-]";
        renWu_tf.Find("renwu_kuang/lv_lbl").GetComponent<UILabel>().text = "[9a0101]LV." + show_Dizi.GenLevel + "[-]";
        renWu_tf.Find("renwu_kuang/dengji").GetComponent<UILabel>().text = "[89021b]" + Utils.getgrowStageStr(show_Dizi.growStage) + "[-]";
        renWu_tf.Find("renwu_kuang/kuang").GetComponent<UISprite>().spriteName = "rank_kuang_" + show_Dizi.GenRank;
        renWu_tf.Find("renwu_kuang/person").GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/" + show_Dizi.ImageID);
        // Bar fill is experience over next-level experience, e.g. GenEXP "30" and GenNextEXP "120"
        // give 0.25.
        renWu_tf.Find("renwu_kuang/zr_bar_on/zr_bg_zar").GetComponent<UISprite>().fillAmount = Utils.str2Float(show_Dizi.GenEXP) / Utils.str2Float(show_Dizi.GenNextEXP);
        renWu_tf.Find("renwu_kuang/zr_bar_on/zr_bg_zar").GetComponent<UISprite>().fillAmount = Utils.str2Float(show_Dizi.GenEXP) / Utils.str2Float(show_Dizi.GenNextEXP);
        renWu_tf.Find("renwu_kuang/zr_bar_on/Label").GetComponent<UILabel>().text = show_Dizi.GenEXP + "/" + show_Dizi.GenNextEXP;

        renWu_tf.Find("renwu_xinxi/xue/xue_lbl").GetComponent<UILabel>().text = "[673101]血量:[000000]" + show_Dizi.IHP;
        renWu_tf.Find("renwu_xinxi/gong/gong_lbl").GetComponent<UILabel>().text = "[673101]攻击:[000000]" + show_Dizi.IATT;
        renWu_tf.Find("renwu_xinxi/fang/fang_lbl").GetComponent<UILabel>().text = "[673101]物防:[000000]" + show_Dizi.IDEF;
        renWu_tf.Find("renwu_xinxi/fafang/fang_lbl").GetComponent<UILabel>().text = "[673101]法防:[000000]" + show_Dizi.IFDEF;
        renWu_tf.Find("renwu_xinxi/nei/nei_lbl").GetComponent<UILabel>().text = "[673101]法术:[000000]" + show_Dizi.IMAG;
        SkillInfo sk_info = DBData.Skill_Base_Dics[show_Dizi.SkillID1];
        renWu_tf.Find("tianfu_jneng/jn_kuang/icon_wp").GetComponent<UISprite>().spriteName = sk_info.SkillID;

        renWu_tf.Find("tianfu_jneng/jn_name").GetComponent<UILabel>().text = "[562500]" + sk_info.SkillName;

        GetEventListener(renWu_tf.Find("tianfu_jneng/jn_kuang").gameObject).onClick = ButtonOnclick;

        string gen_id = show_Dizi.GenId;
        // Without entries for this disciple the hint label replaces the grid and no rows are
        // touched.
        bool hasGuanKaDuiyingr = EquGetBehaviour.GuanKaDuiyingDics.ContainsKey(gen_id);
        tishilbl.SetActive(!hasGuanKaDuiyingr);
        mGrid.gameObject.SetActive(hasGuanKaDuiyingr);
        if (hasGuanKaDuiyingr)
        {
            gkdy_list = EquGetBehaviour.GuanKaDuiyingDics[gen_id];
            // i is kept outside the loop so the hiding loop below starts right after the last
            // filled row.
            int i = 0;
            GameObject tempOBJ = null;
            GuanKaDuiYingInfo gkdyInfo;
            for (int j = gkdy_list.Count; i < j; i++)
            {
                if (i < mGrid.transform.childCount)
                {
                    tempOBJ = mGrid.transform.GetChild(i).gameObject;
                }
                else
                {
                    // Rows beyond those already in the grid are copied from the previous row held
                    // in tempOBJ, so the grid is expected to start with at least one row to copy.
                    tempOBJ = NGUITools.AddChild(mGrid.gameObject, tempOBJ);
                }
                // The row name carries index i; ButtonOnclick converts the parent's name back with
                // Utils.str2Int to pick the gkdy_list entry.
                tempOBJ.name = Utils.getFourStrByZero(i);
                tempOBJ.SetActive(true);
                gkdyInfo = gkdy_list[i];
                GameObject go_btn;
                bool isGuanKaOpen = EquGetBehaviour.justGuankaOpen(gkdyInfo);
                GetEventListener(go_btn = tempOBJ.transform.Find("place_btn").gameObject).onClick = ButtonOnclick;
                tempOBJ.transform.Find("place_chapter").GetComponent<UILabel>().text = gkdyInfo.bigBarrierInfo.BigBarrierName + "(" + (gkdyInfo.IsJingYing ? "精英" : "普通") + ")";
                tempOBJ.transform.Find("place_gaiyao").GetComponent<UILabel>().text = (gkdyInfo.smallBarrierInfo.SmallBarrierName) + "(" + (isGuanKaOpen ? "已" : "未") + "开启)";
                go_btn.GetComponent<UISprite>().spriteName = isGuanKaOpen ? "btn_item_bg" : "btn_item_bg_gray";
                // Stages not yet open get a gray button and no collider, so their row cannot be
                // clicked.
                go_btn.GetComponent<BoxCollider>().enabled = isGuanKaOpen;
                UISprite placeWithKuang_sprite = tempOBJ.transform.Find("place_kuang").GetComponent<UISprite>();
                // IsBoss is turned into an int and used as the index into
                // GuanKaBehaviour.strGuanKaDengJi to choose the frame sprite.
                placeWithKuang_sprite.spriteName = GuanKaBehaviour.strGuanKaDengJi[Utils.str2Int(gkdyInfo.smallBarrierInfo.IsBoss)];
                placeWithKuang_sprite.MakePixelPerfect();
                // MakePixelPerfect sets the sprite to its native size, which is then scaled down
                // to 90 percent.
                placeWithKuang_sprite.transform.localScale = Vector3.one * 0.9f;
                tempOBJ.transform.FindChild("place_kuang/place_touxiang").GetComponent<UISprite>().spriteName = gkdyInfo.smallBarrierInfo.FirstFoeID;

            }
            // Rows left from an earlier, longer list are hidden: with 5 rows and 3 entries, rows 3
            // and 4 are deactivated.
            for (int j = mGrid.transform.childCount; i < j; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            mGrid.Reposition();
        }
    }

    private void ButtonOnclick(GameObject go)
    {
        switch (go.name)
        {
            case "btn_back":
                toSceneView(backView);
                break;
            case "place_btn":
                // place_btn sits directly in its row, so the parent's name gives the row index set
                // in doThenLogic.
                GuanKaDuiYingInfo gkdyInfo = gkdy_list[Utils.str2Int(go.transform.parent.name)];
                // Elite stages are jumped to with the small stage ID plus 10000, e.g. "12" becomes
                // "10012"; normal stages pass the ID unchanged, with the big stage ID as second
                // argument.
                GuanKaBehaviour.JumpGuanKa(gkdyInfo.IsJingYing ? (10000 + Utils.str2Int(gkdyInfo.smallBarrierInfo.SmallBarrierID)).ToString() : gkdyInfo.smallBarrierInfo.SmallBarrierID, gkdyInfo.bigBarrierInfo.BigBarrierID);
                break;
            default:
                break;
        }
    }
}
