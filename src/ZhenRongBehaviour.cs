/*
 * Drives the lineup screen. It lists the player's heroes twice: as a strip of small icons along
 * the top and as a horizontal scroll of large portraits in the centre. For the hero at
 * select_index it fills in four skill slots, ten equipment slots, five stat labels, rank and
 * level, and the fragment progress toward the next rank. Each enable runs InitView, which wires
 * the UI once, rebuilds both lists, restores the selection and calls freshView to paint the
 * selected hero. Clicks from every created item and slot arrive at ButtonOnclick, which routes on
 * the GameObject's name. A rank-up sends a server request and plays a frame animation on the
 * reply; only when that animation ends does busiwudao apply the new rank and repaint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ZhenRongBehaviour : BaseMonoBehaviour
{

    // 阵容内部分
    private Transform mCenter_tf;
    private Transform center_kuang_tf;

    private Transform mTransform;

    // 屏幕底部上部分容器
    private GameObject bar_obj;
    // 屏幕底部下部分容器
    private GameObject xgfn_obj;
    private GameObject ndZhengRong;

    private UIScrollView center_sv;
    private UIScrollView top_sv;

    private UIGrid center_grid;
    private UIGrid top_grid;

    private UILabel gen_name_lbl;


    /// <summary>
    /// Replaced wholesale by Gen.skillInfo_arrs in freshView. A skill-slot click reads it at its
    /// 1-based slot number minus one.
    /// </summary>
    private SkillInfo[] skill_arrs = new SkillInfo[3];
    /// <summary>
    /// Replaced by Gen.equInfo_arrs in freshView. Entry i belongs to equipment slot i + 1, the same
    /// order as equTypeNames and equ_objs.
    /// </summary>
    private EquInfo[] equ_arrs = new EquInfo[10];
    // 可以选择的弟子
    private bool isCanChooseDizi = true;
    /// <summary>
    /// Sorted by Utils.SortList. The numeric suffix in every top_item_ and center_item_ name is an
    /// index into this list.
    /// </summary>
    private List<Dizi> list_dizi;
    /// <summary>
    /// 1-based number of the last clicked equipment or skill slot. It is static, so the value is
    /// still there after this screen hands over to another scene.
    /// </summary>
    public static int change_place = 0;
    /// <summary>
    /// Static, so the selection survives leaving and re-entering the screen. A value equal to
    /// list_dizi.Count means the lock slot after the last hero is selected, and freshView then
    /// blanks the panel.
    /// </summary>
    public static int select_index = 0;
    /// <summary>
    /// The selection held before doThenLogic re-finds the hero by ID. It is used to switch off that
    /// item's highlight when the index has moved.
    /// </summary>
    public static int oldsel_index = 0;
    // 技能容器
    private GameObject[] skill_objs = new GameObject[4];
    // 装备容器
    private GameObject[] equ_objs = new GameObject[10];
    /// <summary>
    /// Set on the first InitViewByEnumerator pass, so the Find lookups, listener wiring and
    /// kuang_bg cloning happen once per instance.
    /// </summary>
    private bool IsInitFinish;
    //装备类型名字
    private string[] equTypeNames = new string[10] { "武器", "法宝", "挂饰", "头盔", "铠甲", "鞋子", "肩甲", "护符", "戒指", "项链" };
    private GameObject mTemplate_top;
    private GameObject mTemplate_center;
    /// <summary>
    /// Number of top items built by the last AddTopView, lock slot included.
    /// </summary>
    int topChildCount;
    // 角色 
    public static Dizi Gen = null;

    /// <summary>
    /// Frame sprite for an equipment slot with nothing in it; freshView restores it whenever a slot
    /// is empty.
    /// </summary>
    private string defalt_kuangName = "default_kuang";

    private LerpScrollView top_lerp_sv;
    private LerpScrollView center_lerp_sv;

    private GameObject neidan_btn;
    private GameObject jineng_sj_btn;
    private GameObject wd_jiabtn;
    private GameObject select_obj;

    private GameObject personPanel;
    private GameObject Anim_panel;

    /// <summary>
    /// Cached from the grids' cellWidth. setTab, topItemOnClick and OnDragFinished multiply these
    /// by an item index to get scroll offsets.
    /// </summary>
    private float top_GridWidth;
    private float center_GridWidth;

    private NeiDanZRBehaviour ndz;

    // 是否第一次进入
    private bool IsAwake = false;
    // 是否是从伙伴界面返回
    public static bool isFromHuoban = false;
    /// <summary>
    /// When set, doThenLogic clears it and looks up the current Gen by ID, because the hero's
    /// position in the re-sorted list may have changed.
    /// </summary>
    public static bool isFromHuobanLevelUp = false;

    private GameObject rank_lv;

    private GameObject qi_sp;

    private UITexture gen_tx;

    private UILabel stage_lbl;

    /// <summary>
    /// Fragments still missing for the next rank. freshView computes it and the wd_jiabtn click
    /// reads it. It is 100000 when the rank is already maxed, so it never counts as ready.
    /// </summary>
    int chaSuiPianCount = 0;

    /// <summary>
    /// Holds the rank-up server reply from busiFinish until EndAnim runs, which passes it to
    /// busiwudao.
    /// </summary>
    List<String> wudao_result;

    private void Awake()
    {
        // Cached transform, used by every Find path and as the back-view name handed to other
        // screens.
        mTransform = transform;

        // Stays true until the first InitView has run doThenLogic. That makes the first enable
        // force setTab and play the fade-in tween.
        IsAwake = true;
    }

    private void OnEnable()
    {
        // Some tutorial steps force which hero is selected before the view is built. Step 20 picks
        // index 1; steps 33, 35, 45 and 63 pick index 0.
        switch (XinShouYinDao.Instance.SelectIndex)
        {
            case 20:
                select_index = 1;
                break;
            case 33:
            case 35:
            case 45:
            case 63:
                select_index = 0;
                break;
        }
        StartCoroutine(InitView());
    }
    private void loadAtlas()
    {
    }

    IEnumerator InitView()
    {
        // Must run before doThenLogic, which relies on the transforms, grids and templates found
        // here.
        InitViewByEnumerator();
        doThenLogic();
        float durtion = 0f;
        // Only the first enable plays the fade-in. Later enables leave durtion at 0, so a tutorial
        // prompt appears at once.
        if (IsAwake)
        {
            IsAwake = false;
            TweenAlpha ta = mTransform.GetComponent<TweenAlpha>();
            // The tutorial prompt waits for the whole fade. For example, delay 0.2 plus duration
            // 0.5 gives 0.7 seconds.
            durtion = ta.delay + ta.duration;
            ta.PlayForward();
        }
        switch (XinShouYinDao.Instance.SelectIndex)
        {
            case 33:
            case 35:
            case 20:
            case 45:
            case 63:
                // For these tutorial steps, normal input is locked and the prompt for the current
                // step is shown after the fade delay.
                lockEvent();
                XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, durtion, true);
                break;
        }
        yield return null;
    }


    // 设置tab
    public void setTab(int sel_index)
    {
        // Jumps both scroll views to an index without animation. The panel is moved left and its
        // clipOffset moved right by the same amount, so the visible area stays put while the
        // content shifts.
        center_sv.ResetPosition();
        // For example, sel_index 2 with a cell width of 400 puts the centre scroll at x = -800 and
        // its clipOffset at 800.
        center_sv.transform.localPosition = new Vector3(-1 * center_GridWidth * sel_index, 0, 0);
        center_sv.panel.clipOffset = new Vector2(center_GridWidth * sel_index, 0);

        center_sv.ResetPosition();

        top_sv.ResetPosition();
        // The top strip keeps the selection as the fourth visible item. Index 5 gives left_index
        // 2; any index below 3 gives 0. The extra -9 is a fixed edge offset applied to both
        // position and clipOffset.
        int left_index = (sel_index - 3) < 0 ? 0 : (sel_index - 3);
        Vector3 old_local = top_sv.transform.localPosition;
        top_sv.transform.localPosition = new Vector3(-9 - top_GridWidth * left_index, old_local.y, old_local.z);
        top_sv.panel.clipOffset = new Vector2(-9 + top_GridWidth * left_index, 0);
    }

    /// <summary>
    /// 分帧加载ui
    /// </summary>
    ///
    private void InitViewByEnumerator()
    {
        if (!IsInitFinish)
        {
            // Item prefab cloned as the clickable kuang_bg under each skill and equipment slot. It
            // is loaded only on the first pass.
            GameObject child = Resources.Load<GameObject>("Prefabs/DQ_zr_item");
            IsInitFinish = true;
            mCenter_tf = mTransform.Find("center");
            Transform skill_cd_trasnform = mTransform.Find("center/bottom_Container/bottom/bottom");
            Transform center_stretch = mCenter_tf.Find("center_obj/center_obj/center_stretch");
            // 中间框，包含 瑶姬，技能，装备
            center_kuang_tf = mTransform.Find("center/bottom_Container/center_kuang");

            gen_tx = center_stretch.Find("playerBack").GetComponent<UITexture>();
            gen_name_lbl = mCenter_tf.Find("center_obj/center_obj/gen_name_sp/gen_name_lbl").GetComponent<UILabel>();

            personPanel = center_stretch.Find("personPanel").gameObject;

            Anim_panel = center_kuang_tf.Find("Anim_panel").gameObject;

            bar_obj = center_kuang_tf.Find("gen_bottom_obj/bar").gameObject;

            xgfn_obj = center_kuang_tf.Find("gen_bottom_obj/xgfn_obj").gameObject;

            rank_lv = center_kuang_tf.Find("rank_lv").gameObject;

            Transform left_right_panel = center_stretch.Find("Panel");
            Transform left_skill_trans = left_right_panel.Find("left_btns");
            Transform right_btn_trans = left_right_panel.Find("right_btns");
            qi_sp = left_right_panel.Find("qi_sp").gameObject;
            stage_lbl = qi_sp.transform.Find("stage_lbl").GetComponent<UILabel>(); ;

            // 晋阶小精灵
            GetEventListener(wd_jiabtn = bar_obj.transform.Find("wd_sp/wd_jiabtn").gameObject).onClick = ButtonOnclick;
            select_obj = bar_obj.transform.Find("wd_sp/Select").gameObject;

            Transform trans = null;
            string name = null;

            // Walks the bottom row. neidan_btn and jineng_sj_btn are wired directly. Any other
            // child is taken to be a slot named "equ_N" or "skill_N" and is stored at index N - 1
            // of the matching array.
            for (int i = 0, n = skill_cd_trasnform.childCount; i < n; i++)
            {
                trans = skill_cd_trasnform.GetChild(i);
                name = trans.name;
                if (name.Equals("neidan_btn"))
                {
                    GetEventListener(neidan_btn = trans.gameObject).onClick = ButtonOnclick;
                }
                else if (name.Equals("jineng_sj_btn"))
                {
                    GetEventListener(jineng_sj_btn = trans.gameObject).onClick = ButtonOnclick;
                }
                else
                {
                    if (name.Contains("equ_"))
                    {
                        // For example, a child named "equ_3" is stored at equ_objs[2].
                        equ_objs[Utils.str2Int(name.Split('_')[1]) - 1] = trans.gameObject;
                    }
                    else
                    {
                        skill_objs[Utils.str2Int(name.Split('_')[1]) - 1] = trans.gameObject;
                    }

                    // The clickable part of each slot is this clone named kuang_bg. ButtonOnclick
                    // then reads the slot number from its parent's name. Bottom-row clones are
                    // shifted 60 units right; the side-column clones below are not.
                    GameObject cloneObj = null;
                    cloneObj = NGUITools.AddChild(trans.gameObject, child);
                    cloneObj.name = "kuang_bg";
                    cloneObj.transform.localPosition = Vector3.right * 60f;

                    GetEventListener(cloneObj).onClick = ButtonOnclick;
                }
                // During the first three iterations, the i-th child of the left and right columns
                // is also checked for an equ_ slot. Those columns therefore supply up to six more
                // equipment slots.
                if (i < 3)
                {
                    trans = left_skill_trans.GetChild(i);
                    name = trans.name;
                    if (name.Contains("equ_"))
                    {
                        equ_objs[Utils.str2Int(name.Split('_')[1]) - 1] = trans.gameObject;
                        GameObject cloneObj1 = null;
                        cloneObj1 = NGUITools.AddChild(trans.gameObject, child);
                        cloneObj1.name = "kuang_bg";

                        GetEventListener(cloneObj1).onClick = ButtonOnclick;
                    }
                    trans = right_btn_trans.GetChild(i);
                    name = trans.name;
                    if (name.Contains("equ_"))
                    {
                        equ_objs[Utils.str2Int(name.Split('_')[1]) - 1] = trans.gameObject;
                        GameObject cloneObj1 = null;
                        cloneObj1 = NGUITools.AddChild(trans.gameObject, child);
                        cloneObj1.name = "kuang_bg";

                        GetEventListener(cloneObj1).onClick = ButtonOnclick;
                    }
                }
            }

            center_sv = center_stretch.Find("Scroll View").GetComponent<UIScrollView>();
            center_grid = center_sv.transform.Find("Grid").GetComponent<UIGrid>();

            top_sv = mTransform.Find("Top/scrollView").GetComponent<UIScrollView>();
            top_grid = top_sv.transform.Find("Grid").GetComponent<UIGrid>();

            top_GridWidth = top_grid.cellWidth;
            center_GridWidth = center_grid.cellWidth;
            top_lerp_sv = top_sv.GetComponent<LerpScrollView>();

            // UICenterOnChild_My calls OnDragFinished when a drag settles on a portrait, which
            // keeps the top strip and selection in step with the centre scroll.
            center_grid.GetComponent<UICenterOnChild_My>().sendDelegate = OnDragFinished;

            GetEventListener(mTransform.Find("Top/Texture/buzhen_btn").gameObject).onClick = ButtonOnclick;

            center_lerp_sv = center_sv.GetComponent<LerpScrollView>();

            // The centre scroll view gets a LerpScrollView if its prefab lacks one. The top one is
            // read as is.
            if (center_lerp_sv == null)
            {
                center_lerp_sv = center_sv.gameObject.AddComponent<LerpScrollView>();
            }

            mTemplate_top = Resources.Load<GameObject>("Prefabs/DQ_zr_item_top");
            mTemplate_center = Resources.Load<GameObject>("Prefabs/DQ_zr_item_center");
        }
    }

    private void doThenLogic()
    {
        // Rebuilt on every enable so rank and equipment changes made on other screens appear. The
        // equipment and skill arrays are attached to each hero right after sorting.
        list_dizi = DiziHelper.getDataDiziList(TabType.ZhenRong, ZhenRongType.ZhenRong);
        Utils.SortList(list_dizi);

        EquHelper.setUpDiziEquValue(list_dizi);

        SkillHelper.setUpDiziSkillValue(list_dizi);

        // The tab badge reflects whether any lineup hero has a recommended equipment hint (see
        // JustZhengRongTishi).
        if (JustZhengRongTishi())
        {
            TabControllerBehaviour.zr_tishi.SetActive(true);
        }
        else
        {
            TabControllerBehaviour.zr_tishi.SetActive(false);
        }

        isCanChooseDizi = false;

        // Both lists reuse children already created under the grids, so repeated enables do not
        // add duplicates.
        AddTopView();
        AddCenterView();

        // 从伙伴界面升阶返回
        if (isFromHuobanLevelUp == true)
        {
            isFromHuobanLevelUp = false;
            oldsel_index = select_index;
            // 保证该弟子不变
            if (Gen != null)
            {
                // FindIndex returns -1 if the hero is no longer in the list; the old index is kept then.
                select_index = list_dizi.FindIndex(info => info.ID.Equals(Gen.ID));
                // Keeps the index in range when the hero has left the list.
                if (select_index < 0) select_index = oldsel_index;
                // A moved index is treated like a return from the partner screen, so the block
                // below scrolls to the new position and clears the old highlight.
                if (oldsel_index != select_index)
                {
                    isFromHuoban = true;
                }
            }

        }

        // Scrolling is forced only on the first enable or after a return that moved the selection.
        // Otherwise the scroll position from the last visit is kept.
        if (IsAwake || isFromHuoban)
        {

            setTab(select_index);

            if (isFromHuoban)
            {
                top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(oldsel_index) + "/light_on").gameObject.SetActive(false);
            }
            isFromHuoban = false;
        }

        // Painted before the highlight line below, which needs top_item_ for select_index to
        // exist.
        freshView();

        // 让顶部选中的弟子显示选中状态
        top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(select_index) + "/light_on").gameObject.SetActive(true);

    }

    private void freshView()
    {

        // An index at or past the list's end is the lock slot. The else branch blanks every field
        // and disables the slot colliders.
        if (select_index < list_dizi.Count)
        {
            Gen = list_dizi[select_index];

            // The panel background sprite is picked by the hero's rank.
            Texture2D var_Texture2D = Resources.Load<Texture2D>("S_Images/public_Pic/zr_genbg_" + Gen.GenRank);
            gen_tx.mainTexture = var_Texture2D;
            qi_sp.SetActive(true);
            neidan_btn.SetActive(true);
            jineng_sj_btn.SetActive(true);
            // The neidan button shows its lock icon below player level 60, matching the check in
            // ButtonOnclick.
            neidan_btn.transform.Find("suo").gameObject.SetActive(getLevel() < 60);
            skill_arrs = Gen.skillInfo_arrs;

            for (int i = 0; i < 4; i++)
            {
                SkillInfo skill = skill_arrs[i];

                Transform trans = skill_objs[i].transform;
                // Colliders are only switched on while the centre panel is active in the
                // hierarchy, which is not the case while the neidan panel covers it.
                if (mCenter_tf.gameObject.activeInHierarchy)
                {
                    trans.GetComponentInChildren<BoxCollider>().enabled = true;
                }
                UISprite icon_sp = trans.Find("kuang_bg/icon").GetComponent<UISprite>();
                UILabel name_lbl = trans.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
                UILabel level_lbl = trans.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
                name_lbl.fontSize = 16;
                if (skill == null)
                {
                    icon_sp.spriteName = String.Empty;
                    name_lbl.text = "技能";
                    name_lbl.transform.localPosition = Vector3.zero;
                    level_lbl.text = String.Empty;
                }
                else
                {
                    // A skill whose level parses to 0 is drawn from the gray atlas. An empty skill
                    // shows the generic label centred with no icon.
                    SetImage(icon_sp, Utils.str2Int(skill.SkillLevel) == 0 ? Skill_IconAtlas_Gray : Skill_IconAtlas, skill.SkillID, false);
                    name_lbl.text = skill.SkillName;
                    name_lbl.transform.localPosition = Vector3.down * 48;
                    level_lbl.text = skill.SkillLevel;

                }

            }

            int hunpoCount = DiziHelper.getHunPoNum(Gen.GenId);

            int neededHunpoCount = Utils.EnlightGgoods(Utils.str2Int(Gen.GenRank));

            // Rank counts down toward the maximum (busiwudao subtracts one), so a rank of 0 or
            // less means fully ranked up and the bar is shown full.
            if (Utils.str2Int(Gen.GenRank) <= 0)
            {
                chaSuiPianCount = 100000;
                bar_obj.transform.Find("processbar").GetComponent<UIProgressBar>().value = 1;
                bar_obj.transform.Find("processbar/exp_lbl").GetComponent<UILabel>().text = "升阶已满";
            }
            else
            {
                // For example, holding 30 fragments with 50 needed gives chaSuiPianCount 20, a bar
                // value of 0.6 and the label "30/50".
                chaSuiPianCount = neededHunpoCount - hunpoCount;

                bar_obj.transform.Find("processbar").GetComponent<UIProgressBar>().value = hunpoCount * 1f / neededHunpoCount;
                bar_obj.transform.Find("processbar/exp_lbl").GetComponent<UILabel>().text = hunpoCount + "/" + neededHunpoCount;
            }

            wd_jiabtn.GetComponent<BoxCollider>().enabled = true;
            // 碎片魂魄数量小于零说明可晋阶
            select_obj.SetActive(chaSuiPianCount <= 0 && ApplicationData.MenPaiInfo.isNeedYindao == -1);


            xgfn_obj.transform.Find("xue/lv_lbl").GetComponent<UILabel>().text = Gen.IHP;
            xgfn_obj.transform.Find("gong/lv_lbl").GetComponent<UILabel>().text = Gen.IATT;
            xgfn_obj.transform.Find("fang/lv_lbl").GetComponent<UILabel>().text = Gen.IDEF;
            xgfn_obj.transform.Find("nei/lv_lbl").GetComponent<UILabel>().text = Gen.IMAG;
            xgfn_obj.transform.Find("fafang/lv_lbl").GetComponent<UILabel>().text = Gen.IFDEF;

            rank_lv.transform.Find("lv_lbl").GetComponent<UILabel>().text = "lv." + Gen.GenLevel;
            rank_lv.transform.Find("rank_lbl").GetComponent<UISprite>().spriteName = "rank_zi_" + Gen.GenRank;
            rank_lv.transform.Find("rank_lbl").GetComponent<UISprite>().MakePixelPerfect();

            gen_name_lbl.text = Gen.GenName;
            stage_lbl.text = Utils.getgrowStageStr(Gen.growStage);
            equ_arrs = Gen.equInfo_arrs;

            // Set check for slots 1 and 3 to 7. Slot 2 (index 1) is left out, and an empty slot
            // contributes an empty ID.
            List<string> list = new List<string>();
            list.Add(equ_arrs[0] == null ? String.Empty : equ_arrs[0].EquID);
            list.Add(equ_arrs[2] == null ? String.Empty : equ_arrs[2].EquID);
            list.Add(equ_arrs[3] == null ? String.Empty : equ_arrs[3].EquID);
            list.Add(equ_arrs[4] == null ? String.Empty : equ_arrs[4].EquID);
            list.Add(equ_arrs[5] == null ? String.Empty : equ_arrs[5].EquID);
            list.Add(equ_arrs[6] == null ? String.Empty : equ_arrs[6].EquID);
            bool bb1 = Utils.IsEquTzTrue(list);
            list = new List<string>();
            // Second set check, over slots 8 to 10.
            list.Add(equ_arrs[7] == null ? String.Empty : equ_arrs[7].EquID);
            list.Add(equ_arrs[8] == null ? String.Empty : equ_arrs[8].EquID);
            list.Add(equ_arrs[9] == null ? String.Empty : equ_arrs[9].EquID);
            bool bb2 = Utils.IsSpTzTrue(list);
            for (int i = 0; i < 10; i++)
            {
                EquInfo info = equ_arrs[i];
                Transform trans = equ_objs[i].transform;

                GameObject iocks_obj = trans.Find("kuang_bg/suo").gameObject;

                // Level gates per slot index: index 1 below 50, index 7 below 30, index 8 below
                // 35, index 9 below 40. They match the toasts in ButtonOnclick and the gates in
                // justEquTishi.
                switch (i)
                {
                    case 1:
                        iocks_obj.SetActive(getLevel() < 50);
                        break;
                    case 7:
                        iocks_obj.SetActive(getLevel() < 30);
                        break;
                    case 8:
                        iocks_obj.SetActive(getLevel() < 35);
                        break;
                    case 9:
                        iocks_obj.SetActive(getLevel() < 40);
                        break;
                    default:
                        iocks_obj.SetActive(false);
                        break;
                }

                // Index 1's collider is never switched on here.
                if (mCenter_tf.gameObject.activeInHierarchy && i != 1)
                {
                    trans.GetComponentInChildren<BoxCollider>().enabled = true;
                }

                UISprite icon_sp = trans.Find("kuang_bg/icon").GetComponent<UISprite>();
                UISprite kuang_sp = trans.Find("kuang_bg").GetComponent<UISprite>();
                UILabel name_lbl = trans.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
                name_lbl.fontSize = 16;
                UILabel level_lbl = trans.Find("kuang_bg/level_lbl").GetComponent<UILabel>();

                GameObject tishi = trans.Find("kuang_bg/tishi").gameObject;

                if (i != 1)
                {    // 是否有套装
                    // The set effect shows on slots 1 to 7 when bb1 holds and on slots 8 to 10
                    // when bb2 holds. Index 1 has no anim_sp, so it is skipped.
                    trans.Find("kuang_bg/anim_sp").gameObject.SetActive((bb1 && i < 7) || (bb2 && i > 6));
                }

                // justEquTishi receives the 1-based slot number. A non-null result lights the hint
                // marker.
                tishi.SetActive(justEquTishi(Gen, info, i + 1) != null);

                if (info == null)
                {
                    icon_sp.spriteName = String.Empty;
                    name_lbl.text = equTypeNames[i];
                    name_lbl.transform.localPosition = Vector3.zero;
                    kuang_sp.spriteName = defalt_kuangName;
                    level_lbl.text = String.Empty;
                }
                else
                {
                    SetImage(icon_sp, Equ_IconAtlas, info.EquID);
                    name_lbl.text = info.EquName;
                    name_lbl.transform.localPosition = Vector3.down * 48;
                    setEquKuangSprite(kuang_sp, info);
                    level_lbl.text = info.EquLevel;
                }
            }
        }
        else
        {// 点击了锁的位置
            // Lock-slot state: there is no Gen, the buttons are hidden, the rank-up collider is
            // off, stats read 0 and every slot shows only its type name.
            jineng_sj_btn.SetActive(false);
            Gen = null;
            neidan_btn.SetActive(false);

            qi_sp.SetActive(false);

            gen_tx.mainTexture = null;

            select_obj.SetActive(false);

            wd_jiabtn.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < 4; i++)
            {
                Transform trans = skill_objs[i].transform;
                if (mCenter_tf.gameObject.activeInHierarchy)
                {
                    trans.GetComponentInChildren<BoxCollider>().enabled = false;
                }
                UISprite icon_sp = trans.Find("kuang_bg/icon").GetComponent<UISprite>();
                UILabel name_lbl = trans.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
                UILabel level_lbl = trans.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
                level_lbl.text = String.Empty;
                icon_sp.spriteName = String.Empty;
                name_lbl.text = "技能";
                name_lbl.fontSize = 16;
                name_lbl.transform.localPosition = Vector3.zero;
            }
            bar_obj.transform.Find("processbar").GetComponent<UIProgressBar>().value = 0;
            bar_obj.transform.Find("processbar/exp_lbl").GetComponent<UILabel>().text = "0/0";

            xgfn_obj.transform.Find("xue/lv_lbl").GetComponent<UILabel>().text = "0";
            xgfn_obj.transform.Find("gong/lv_lbl").GetComponent<UILabel>().text = "0";
            xgfn_obj.transform.Find("fang/lv_lbl").GetComponent<UILabel>().text = "0";
            xgfn_obj.transform.Find("nei/lv_lbl").GetComponent<UILabel>().text = "0";
            xgfn_obj.transform.Find("fafang/lv_lbl").GetComponent<UILabel>().text = "0";

            rank_lv.transform.Find("lv_lbl").GetComponent<UILabel>().text = string.Empty;
            rank_lv.transform.Find("rank_lbl").GetComponent<UISprite>().spriteName=string.Empty;

            gen_name_lbl.text = String.Empty;
            for (int i = 0; i < 10; i++)
            {
                Transform trans = equ_objs[i].transform;
                if (mCenter_tf.gameObject.activeInHierarchy)
                {
                    trans.GetComponentInChildren<BoxCollider>().enabled = false;
                }
                trans.Find("kuang_bg/tishi").gameObject.SetActive(false);
                UISprite icon_sp = trans.Find("kuang_bg/icon").GetComponent<UISprite>();
                UILabel name_lbl = trans.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
                UILabel level_lbl = trans.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
                level_lbl.text = String.Empty;
                trans.Find("kuang_bg").GetComponent<UISprite>().spriteName = defalt_kuangName;
                icon_sp.spriteName = String.Empty;
                name_lbl.text = equTypeNames[i];
                name_lbl.fontSize = 16;
                name_lbl.transform.localPosition = Vector3.zero;
                if (i != 1)
                {
                    trans.Find("kuang_bg/anim_sp").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Creates or reuses one top icon per hero, named by list index. An optional lock item goes
    /// last, and the final count is stored in topChildCount.
    /// </summary>
    private void AddTopView()
    {
        Dizi info = null;
        Transform trans = null;
        for (int i = 0, n = list_dizi.Count; i < n; i++)
        {
            info = list_dizi[i];
            trans = GetAddTransform(top_grid.gameObject, mTemplate_top, "top_item_", i);
            UISprite child_sp = trans.FindChild("icon").GetComponent<UISprite>();
            UISprite kuang_sp = trans.FindChild("kuang").GetComponent<UISprite>();
            child_sp.spriteName = info.ImageID;
            trans.FindChild("jiahao").gameObject.SetActive(false);
            child_sp.gameObject.SetActive(true);
            // VIP players get a different frame sprite family. Both families are keyed by the
            // hero's rank.
            if (getVip() > 0)
            {
                kuang_sp.spriteName = "vip_kuang_rank_" + info.GenRank;
            }
            else
            {
                kuang_sp.spriteName = "kuang_rank_" + info.GenRank;
            }
            kuang_sp.MakePixelPerfect();
        }
        int childCount = list_dizi.Count;
        // The lock item shows the plus sprite instead of a portrait and always uses the rank-1
        // frame.
        if (isCanChooseDizi)
        {
            // 加一个锁
            trans = GetAddTransform(top_grid.gameObject, mTemplate_top, "top_item_", childCount);
            UISprite child_sp = trans.FindChild("icon").GetComponent<UISprite>();
            UISprite kuang_sp = trans.FindChild("kuang").GetComponent<UISprite>();
            trans.Find("jiahao").gameObject.SetActive(true);
            UISprite js = trans.Find("jiahao").GetComponent<UISprite>();
            js.spriteName = "jiahao";
            js.MakePixelPerfect();
            child_sp.gameObject.SetActive(false);
            childCount++;
            if (getVip() > 0)
            {
                kuang_sp.spriteName = "vip_kuang_rank_1";
            }
            else
            {
                kuang_sp.spriteName = "kuang_rank_1";
            }
            kuang_sp.MakePixelPerfect();
        }
        topChildCount = childCount;
        top_grid.Reposition();
    }

    /// <summary>
    /// Creates or reuses one large portrait per hero, loaded by ImageID. An optional lock portrait
    /// shows a placeholder texture with its Label turned on.
    /// </summary>
    private void AddCenterView()
    {

        Dizi info = null;
        Transform trans = null;
        for (int i = 0, n = list_dizi.Count; i < n; i++)
        {
            info = list_dizi[i];
            trans = GetAddTransform(center_grid.gameObject, mTemplate_center, "center_item_", i);
            UITexture child_tx = trans.Find("DQ_zr_item_center").GetComponent<UITexture>();
            child_tx.mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/" + info.ImageID);
            child_tx.transform.Find("Label").gameObject.SetActive(false);
        }
        int childCount = list_dizi.Count;
        if (isCanChooseDizi)
        {
            // 加一个锁
            trans = GetAddTransform(center_grid.gameObject, mTemplate_center, "center_item_", childCount);
            UITexture child_tx = trans.GetComponentInChildren<UITexture>();
            child_tx.mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/black_gen");
            child_tx.transform.Find("Label").gameObject.SetActive(true);
        }
        center_grid.Reposition();
    }

    /// <summary>
    /// 从父节点的儿子节点中 查找, 没有的话加一个
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="child"></param>
    /// <param name="item_name"></param>
    /// <param name="i"></param>
    /// <returns></returns>
    private Transform GetAddTransform(GameObject parent, GameObject child, string item_name, int i)
    {

        // Looks up the child by name first, so an item created on an earlier enable is reused and
        // keeps its listener. Only missing items are instantiated, named and hooked to
        // ButtonOnclick.
        Transform trans = parent.transform.Find(item_name + Utils.getFourStrByZero(i));
        if (trans == null)
        {
            GameObject cloneObj = (GameObject)GameObject.Instantiate(child);
            cloneObj.name = item_name + Utils.getFourStrByZero(i);
            addChildToParent(parent, cloneObj);
            GetEventListener(cloneObj).onClick = ButtonOnclick;
            trans = cloneObj.transform;
        }
        return trans;
    }

    /// <summary>
    /// Single click handler for every item and slot. Top and centre items carry an index as the
    /// third underscore-separated piece of their name; slots are identified through kuang_bg and
    /// their parent's name; fixed buttons match by exact name.
    /// </summary>
    public void ButtonOnclick(GameObject go)
    {
        int index = 0;
        string name = go.name;
        if (name.Contains("top_item_"))
        {
            topItemOnClick(Utils.str2Int(name.Split('_')[2]));
        }
        else if (name.Contains("center_item_"))
        {
            index = Utils.str2Int(name.Split('_')[2]);
            // A portrait inside the hero list opens that hero's info scene with this screen as its
            // back view. An index past the end is the lock portrait.
            if (index < list_dizi.Count)
            {   // 转到弟子信息页面
                RenWuInfoBehaviour.show_Dizi = null;
                RenWuInfoBehaviour.show_Dizi = list_dizi[index];
                RenWuInfoBehaviour.backView = "DQ_ZhenRong_UI";
                toSceneView(SceneName.ZBH_RenWuxinxi.ToString(), false);
            }
            else
            {// 点击了锁
                ChangeOrAddGen();
            }
        }
        else
        {
            switch (name)
            {
                case "wd_jiabtn":
                    // Checks run in order: rank already maxed, player level below the level
                    // required for this rank, missing fragments, not enough currency. Only if all
                    // pass is the rank-up request sent.
                    if (Gen != null)
                    {
                        int enlightStage = Utils.str2Int(Gen.GenRank);
                        if (enlightStage <= 0)
                        {
                            showToast("升阶已满！");
                        }
                        else if (getLevel() < Utils.EnlightGLevel(enlightStage))
                        {// 等级是否满足
                            showToast("等级不足！" + Utils.EnlightGLevel(enlightStage) + "级才可以升阶。");
                        }
                        else if (chaSuiPianCount > 0)
                        {  // 升阶魂魄不足
                            // Missing fragments open a shortfall dialog showing chaSuiPianCount.
                            // Its callback leaves for the hero-acquisition scene with this hero
                            // and this screen as the back view.
                            TiLiBuZuBehaviour tlbzbh = showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
                            tlbzbh.init(BuZuType.SuiPianDiaoLuo, (data) =>
                            {
                                RenWuGetBehaviour.show_Dizi = Gen;
                                RenWuGetBehaviour.backView = mTransform.name;
                                toSceneView(SceneName.DQ_GetGen.ToString(), false);
                            }, chaSuiPianCount.ToString());
                        }
                        else if (getYinLiang() < Utils.EnlightGSilver(enlightStage))
                        {  // 银两够不够
                            ShowBuyYinLiangDialog(null, "元宝不足,本次升阶需要消耗" + Utils.EnlightGSilver(enlightStage) + "元宝，是否使用招财购买元宝?");
                        }
                        else
                        {  // 到升阶的页面
                            WuDaoRequest(Gen.ID);
                        }
                    }
                    break;
                case "jineng_sj_btn":
                    SkillSJBehaviour.showGen = Gen;
                    SkillSJBehaviour.showSkillIndex = -1;
                    // After the skill upgrade dialog reports back, freshView repaints so new skill
                    // levels appear.
                    showDialog("DQ_jnsjDialog", "Prefabs/", true).GetComponent<SkillSJBehaviour>().mCall = () =>
                    {
                        freshView();
                    };
                    break;
                case "buzhen_btn":
                    // 布阵
                    toSceneView("Zyx_huoban", false);
                    break;
                case "kuang_bg":
                    // For kuang_bg clicks, name is reassigned to the slot's own name ("equ_N" or
                    // "skill_N"), which holds the 1-based slot number.
                    name = go.transform.parent.name;
                    if (name.Contains("equ_"))
                    {
                        change_place = Utils.str2Int(name.Split('_')[1]);
                        EquInfo equInfo = equ_arrs[change_place - 1];

                        // Locked slots stop with a toast before anything else runs. The levels
                        // match the lock icons drawn in freshView.
                        switch (change_place)
                        {
                            case 2:
                                if (getLevel() < 50)
                                {
                                    showToast("法宝暂未开放");
                                    return;
                                }
                                break;
                            case 8:
                                if (getLevel() < 30)
                                {
                                    showToast("护符" + 30 + "级开放！");
                                    return;
                                }
                                break;
                            case 9:
                                if (getLevel() < 35)
                                {
                                    showToast("戒指" + 35 + "级开放！");
                                    return;
                                }
                                break;
                            case 10:
                                if (getLevel() < 40)
                                {
                                    showToast("项链" + 40 + "级开放！");
                                    return;
                                }
                                break;
                        }

                        // An empty slot 2 does nothing on click. Any other empty slot opens the
                        // swap screen when the bag has a suitable item; otherwise it opens the
                        // acquisition screen for the best item the hero could wear.
                        if (equInfo == null)// 为null表示该位置为空，否则便去装备信息界面
                        {
                            if (change_place != 2)
                            {
                                EquInfo rec_info = justEquTishi(Gen, null, change_place);
                                if (rec_info == null)
                                {
                                    rec_info = getEquFromGuanka(Gen, change_place);
                                    EquGetBehaviour.SetSelEqu(rec_info);

                                    EquGetBehaviour.SetToViewName(mTransform.name);
                                    toSceneView(SceneName.DQ_GetEqu.ToString(), false);
                                }
                                else
                                {// 跳着推荐
                                    ChangeBehaviour.change_type = ChangeBehaviour.ChangeType.EQU_CHANGE;
                                    toSceneView(SceneName.DQ_Change_UI.ToString(), false);
                                }
                            }
                        }
                        else
                        {
                            // A filled slot 2 opens its own info dialog. The flag passed is true
                            // while the item's level is below 10.
                            if (change_place == 2)
                            {
                                FabaoInfoBehaviour.SetSelEqu(equInfo, Utils.str2Int(equInfo.EquLevel) < 10);
                                FabaoInfoBehaviour.toviewname = gameObject.name;
                                toSceneView(SceneName.FH_FabaoInfoDlg.ToString(), false);
                            }
                            else
                            {
                                TaozhuangBehaviour.SetSelEqu(equInfo);
                                TaozhuangBehaviour.toviewname = mTransform.name;
                                toSceneView(SceneName.FH_EquInfoDlg.ToString(), false);
                            }
                        }


                    }

                    else if (name.Contains("skill_"))
                    {
                        // Skill slots: an empty one opens the skill swap screen, a filled one
                        // opens that skill's info scene.
                        change_place = Utils.str2Int(name.Split('_')[1]);
                        SkillInfo skillInfo = skill_arrs[change_place - 1];
                        if (skillInfo == null)
                        {
                            ChangeBehaviour.change_type = ChangeBehaviour.ChangeType.WUGONG_CHANGE;
                            toSceneView(SceneName.DQ_Change_UI.ToString(), false);
                        }
                        else
                        {
                            JiNengInfoBehaviour.show_Skill = skillInfo;
                            JiNengInfoBehaviour.backView = mTransform.name;
                            toSceneView(SceneName.ZBH_RenWujineng.ToString(), false);
                        }
                    }
                    break;
                case "neidan_btn":
                    if (getLevel() < 60)
                    {
                        showToast("内丹功能" + 60 + "级开放！");
                    }
                    else
                    {
                        // The neidan panel is instantiated once and reactivated later. Its
                        // callback OnChangeWidget re-shows the centre panel this click hides.
                        if (ndZhengRong == null)
                        {
                            ndZhengRong = GameObject.Instantiate(Resources.Load("Prefabs/CXL_NdZhengRong")) as GameObject;
                            addChildToParent(gameObject, ndZhengRong);
                            ndz = ndZhengRong.GetComponent<NeiDanZRBehaviour>();
                            ndz.mCall = OnChangeWidget;
                            ndz.topGo = mTransform.FindChild("Top").gameObject;
                        }
                        else
                        {
                            ndZhengRong.SetActive(true);
                        }
                        mCenter_tf.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Callback from the neidan panel. Re-showing the centre panel lets freshView enable slot
    /// colliders again.
    /// </summary>
    private void OnChangeWidget()
    {
        mCenter_tf.gameObject.SetActive(true);
    }

    private void ChangeOrAddGen()
    {
        ChangeBehaviour.change_type = ChangeBehaviour.ChangeType.GEN_CHANGE;
        toSceneView(SceneName.DQ_Change_UI.ToString(), false);
    }

    /// <summary>
    /// True when the position is the lock slot after the heroes. With isCanChooseDizi false and 5
    /// heroes, position 5 is the lock.
    /// </summary>
    private bool IsLockClick(int click_pos)
    {
        return
        (isCanChooseDizi && click_pos == list_dizi.Count + 1)
            || (!isCanChooseDizi && click_pos == list_dizi.Count);
    }

    private void topItemOnClick(int click_pos)
    {
        if (IsLockClick(click_pos))
        {

            // Clicking the lock moves the highlight onto it but skips freshView, then shows a
            // toast built from the player's level.
            if (select_index != click_pos)
            {
                top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(select_index) + "/light_on").gameObject.SetActive(false);
                top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(click_pos) + "/light_on").gameObject.SetActive(true);
                select_index = click_pos;
            }
            showToast(Utils.calDiziLock(BaseMonoBehaviour.getLevel()+String.Empty));
        }
        else if (select_index != click_pos)
        {
            // Keeps the neidan panel's own tab on the same hero when that panel exists.
            if (ndz != null)
            {
                ndz.setNDZrTab(click_pos);
            }
            // The centre scroll animates while visible. While the neidan panel is showing it jumps
            // instead, with the same position and clipOffset math as setTab.
            if (ndz == null || !ndz.gameObject.activeInHierarchy)
            {
                Vector3 old_local = center_sv.transform.localPosition;
                center_lerp_sv.to = new Vector3(-1 * center_GridWidth * click_pos, old_local.y, old_local.z);
                center_lerp_sv.PlayLerp();
            }
            else
            {
                center_sv.transform.localPosition = new Vector3(-1 * center_GridWidth * click_pos, 0, 0);
                center_sv.panel.clipOffset = new Vector2(center_GridWidth * click_pos, 0);
            }
            top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(select_index) + "/light_on").gameObject.SetActive(false);
            top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(click_pos) + "/light_on").gameObject.SetActive(true);

            select_index = click_pos;

            freshView();
        }
    }

    /// <summary>
    /// 中间拖动完成
    /// </summary>
    /// <param name="sel_obj"></param>
    /// <param name="sel_index"></param>
    public void OnDragFinished(GameObject sel_obj, int sel_index)
    {
        // Same left_index rule as setTab, but the top strip lerps to the target. For example, a
        // drag ending on index 6 aims it at -9 - 3 * top_GridWidth.
        int left_index = (sel_index - 3) < 0 ? 0 : (sel_index - 3);
        Vector3 old_local = top_sv.transform.localPosition;
        top_lerp_sv.to = new Vector3(-9 - top_GridWidth * left_index, old_local.y, old_local.z);
        top_lerp_sv.PlayLerp();
        // The selection changes and the panel repaints only when the drag settled on a different
        // item.
        if (select_index != sel_index)
        {
            top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(select_index) + "/light_on").gameObject.SetActive(false);
            top_grid.transform.Find("top_item_" + Utils.getFourStrByZero(sel_index) + "/light_on").gameObject.SetActive(true);
            select_index = sel_index;
            freshView();
        }
    }

    /// <summary>
    /// 显示布阵
    /// </summary>
    private void ShowBuzhen(ZhenRongType zrtype = ZhenRongType.XianTu)
    {
        // Sets the static lineup type before opening the formation dialog; the success callback
        // passed to it is empty.
        ZENRIDEXBuZhenBehaviour.zr_Type = zrtype;
        showDialog("ZENRIDEX_BuZhen", "Prefabs/", true).GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result)
        {
        };
    }

    private void WuDaoRequest(string genCodeID)
    {
        // Sends the rank-up request for one hero, keyed by its ID, with the loading indicator
        // shown. The reply arrives in busiFinish.
        string[] strs = { genCodeID };
        showProcess();
        SendWCFRequest(2, (int)ChildBuzType.Wudao, int.Parse(getGroupId()), getMacAddress(), strs);
    }

    // 请求完成
    protected override void busiFinish(List<string> result)
    {
        wudao_result = result;
        playWuDaoAnim();
    }


    /// <summary>
    /// 请求成功处理
    /// </summary>
    /// <param name="result"></param>
    private void busiwudao(List<string> result)
    {
        // Tutorial step 64 shows its next prompt once the rank-up is applied.
        switch (XinShouYinDao.Instance.SelectIndex)
        {
            case 64:
                XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0f, true);
                break;
            default:
                break;
        }

        // Drops the first two entries of the reply.
        result.RemoveRange(0, 2);
        // The fragment cost is read before the rank is decremented, so it is the cost of the rank
        // being left.
        int neededHunpoCount = Utils.EnlightGgoods(Utils.str2Int(Gen.GenRank));
        // 数据修改
        Gen.GenRank = (Utils.str2Int(Gen.GenRank) - 1) + String.Empty;
        // After the rank drops by one, the hero's values are recomputed and its fragment count
        // adjusted by that cost. freshView then shows the new rank and the next target.
        Utils.setDiziNewValue(Gen, true);
        DiziHelper.UpDateHunPoByChangeNum(Gen.GenId, neededHunpoCount, false);
        // 更新
        freshView();
    }

    #region 记录升阶动画需要的对象

    GameObject anim_tx;

    GameObject wd_suc_obj;

    GameObject cur_gen_tx_obj;

    GameObject clone_gen_obj;

    // guang的引用
    GameObject guang_obj;

    #endregion
    private void playWuDaoAnim()
    {
        // Locates the animation objects and the centre portrait of the selected hero, which
        // _playGenWudaoAnim later clones and hides.
        anim_tx = Anim_panel.transform.Find("Anim_tx").gameObject;
        wd_suc_obj = Anim_panel.transform.Find("wdsuc").gameObject;
        cur_gen_tx_obj = center_grid.transform.Find("center_item_" + Utils.getFourStrByZero(select_index) + "/DQ_zr_item_center").gameObject;
        Anim_panel.SetActive(true);
        playAmin(anim_tx, "wd_anim");
        SoundBehaviour.PlayOneShotMusic(MusicState.HECHENG);
    }

    /// <summary>
    /// 播放武道动画
    /// </summary>
    /// <returns></returns>
    IEnumerator _playGenWudaoAnim()
    {
        // Each tween step lasts 0.15 seconds: the clone grows to 1.2 and rises 25 units, then the
        // glow grows, then the success badge pops from zero to full size about 0.3 seconds in.
        float durtion = 0.15f;
        // 替换规则
        // 前面的序列帧播放完后 ， 把中间值复制一份，
        clone_gen_obj = NGUITools.AddChild(personPanel, cur_gen_tx_obj);
        cur_gen_tx_obj.SetActive(false);

        personPanel.SetActive(true);
        guang_obj = personPanel.transform.Find("guang").gameObject;

        TweenScale.Begin(clone_gen_obj, durtion * 1, Vector3.one * 1.2f);
        TweenPosition.Begin(clone_gen_obj, durtion * 1, Vector3.up * 25);
        yield return new WaitForSeconds(durtion);
        TweenScale.Begin(guang_obj, durtion * 1, Vector3.one * 1.2f);
        yield return new WaitForSeconds(durtion);

        wd_suc_obj.transform.localScale = Vector3.zero;
        wd_suc_obj.SetActive(true);
        TweenScale.Begin(wd_suc_obj, durtion * 1, Vector3.one * 1f);

    }

    // 动画播放结束
    private void EndAnim()
    {
        // Called when the frame animation finishes. It hides the effect panels and restores the
        // portrait before applying the stored reply.
        personPanel.SetActive(false);
        Anim_panel.SetActive(false);
        GameObject.Destroy(clone_gen_obj);
        wd_suc_obj.SetActive(false);
        cur_gen_tx_obj.SetActive(true);

        busiwudao(wudao_result);
        // The hero's ID is removed from the string of IDs that can rank up. The tab badge stays on
        // only while that string still contains "G".
        ApplicationData.MenPaiInfo.kewudaoGenCodeIdStr = ApplicationData.MenPaiInfo.kewudaoGenCodeIdStr.Replace(Gen.ID, String.Empty);
        TabControllerBehaviour.TabUI.transform.Find("Grid/Tab_1/tishi").gameObject.SetActive(ApplicationData.MenPaiInfo.kewudaoGenCodeIdStr.Contains("G"));
    }

    #region 动画播放

    /// <summary>
    /// Plays a frame sequence loaded from skill_anim at 15 frames per second. The callback for its
    /// set frame starts the portrait tween; the end callback runs EndAnim.
    /// </summary>
    private void playAmin(GameObject anim_obj, string Anim_id, bool IsNeedNotifyEnd = true, bool IsNeedRote = false, int DoSomeTingFrameCount = 2)
    {
        anim_obj.SetActive(true);
        AminTexturePlay aminPlay = anim_obj.GetComponent<AminTexturePlay>();
        if (aminPlay == null)
        {
            aminPlay = anim_obj.AddComponent<AminTexturePlay>();
        }
        aminPlay.Location = anim_obj.transform.localPosition;
        aminPlay.IsNeedNotifyEnd = IsNeedNotifyEnd;
        aminPlay.IsNeedRote = IsNeedRote;
        aminPlay.Texture2Ds = Resources.LoadAll<Texture2D>("S_Images/skill_anim/" + Anim_id);
        aminPlay.FramePerSecond = (byte)15;
        aminPlay.DoSomeTingFrameCount = DoSomeTingFrameCount;
        aminPlay.IsOnePic = false;

        // Callbacks are only assigned when none is set, so a player component reused across
        // rank-ups keeps the first ones given.
        if (aminPlay.aminTexturePlayEnd == null)
        {
            aminPlay.aminTexturePlayEnd = EndAnim;
        }
        if (aminPlay.whenOnFrameDoSomeTing == null)
        {
            aminPlay.whenOnFrameDoSomeTing = whenOnFrameDoSomeTing;
        }
        // 播放技能动画
        aminPlay.playAnim();
    }
    /// <summary>
    /// Frame callback of the rank-up animation. It starts the portrait and success-badge tweens
    /// alongside the remaining frames.
    /// </summary>
    private void whenOnFrameDoSomeTing()
    {
        StartCoroutine(_playGenWudaoAnim());
    }
    #endregion

    /// <summary>
    /// Searches the whole base equipment table, not the bag, for items of this slot type that the
    /// hero's level and menPaiType allow. It returns the last one after Utils.SortList, so at least
    /// one match must exist.
    /// </summary>
    public static EquInfo getEquFromGuanka(Dizi dizi, int equType)
    {
        Dictionary<string, EquInfo>.ValueCollection values = DBData.Equ_Base_Dics.Values;
        List<EquInfo> list = new List<EquInfo>();
        foreach (EquInfo equInfo in values)
        {
            if (equInfo.EquType.Equals(equType + "") && Utils.str2Int(dizi.GenLevel) >= Utils.str2Int(equInfo.GEquLevel)
                && equInfo.MenPaiType.Contains(dizi.menPaiType))
            {  // 可穿戴

                list.Add(equInfo);
            }
        }
        Utils.SortList<EquInfo>(list);
        return list[list.Count - 1];
    }

    /// <summary>
    /// 判断该位置是否有需要提示的装备
    /// </summary>
    /// <param name="dizi"></param>
    /// <param name="info"></param>
    /// <param name="equType"></param>
    /// <param name="list"></param>
    /// <returns>返回不为 null 表示有具体的装备需要提示</returns>
    public static EquInfo justEquTishi(Dizi dizi, EquInfo info, int equType, List<EquInfo> list = null)
    {
        // Slot 2 never gives a hint, and slots 8 to 10 give none below their unlock levels.
        switch (equType)
        {
            case 2:
                return null;
            case 8:
                if (getLevel() < 30)
                {
                    return null;
                }
                break;
            case 9:
                if (getLevel() < 35)
                {
                    return null;
                }
                break;
            case 10:
                if (getLevel() < 40)
                {
                    return null;
                }
                break;
        }
        if (info == null)
        {
            // Callers that check many slots pass the bag list in, so it is loaded once rather than
            // once per slot.
            if (list == null)
            {
                list = EquHelper.getDataEquList(TabType.Bag);
            }
            List<EquInfo> lists = list.FindAll(equ =>
            {
                // An empty slot is hinted when the bag holds an item not assigned to anyone (GenID
                // parses to 0) that matches the slot type, the hero's level and menPaiType. The
                // first item after sorting is returned.
                return Utils.str2Int(equ.GenID) == 0 && equ.EquType.Equals(equType + "") && Utils.str2Int(dizi.GenLevel) >= Utils.str2Int(equ.GEquLevel)
                                       && equ.MenPaiType.Contains(dizi.menPaiType);
            });
            if (lists == null || lists.Count == 0)
            {
                return null;
            }
            Utils.SortList<EquInfo>(lists);
            return lists[0];

        }

        // A filled slot is hinted only when EquDuanZaoBehaviour reports that the item can be
        // forged, and then the item itself is returned.
        bool b = (getLevel() >= 0) && EquDuanZaoBehaviour.JustEquCanDuanZao(info);

        return b ? info : null;
    }

    /// <summary>
    /// 阵容的tishi
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool JustZhengRongTishi(List<Dizi> list = null)
    {
        // Without a list, heroes come from the Recruit tab and get their equipment arrays attached
        // here; the bag is loaded once for every check.
        if (list == null)
        {
            list = DiziHelper.getDataDiziList(TabType.Recruit, ZhenRongType.ZhenRong);
            EquHelper.setUpDiziEquValue(list);
        }
        List<EquInfo> lists = EquHelper.getDataEquList(TabType.Bag);
        foreach (Dizi info in list)
        {
            for (int i = 0; i < 10; i++)
            {
                // Stops at the first hinted slot of any hero. Index 1 is skipped, as in freshView.
                if (i != 1 && justEquTishi(info, info.equInfo_arrs[i], i + 1, lists) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
