/*
 * Shows a two-tab list screen: tab 0 lists the player's characters (Dizi) and tab 1 lists soul
 * fragments (HunPoInfo) with merge and upgrade buttons. When a tab opens, its data is either
 * requested from the server through SendWCFRequest, with m_type recording the request kind for
 * busiFinish to parse, or rebuilt from local data. In both cases initListViewValue fills the data
 * list, and the UpdateView coroutine builds a pooled LoopScrollView once and then fills its rows
 * through addItemValue. Row buttons find their data index from the name of the row object two
 * levels above them. addNewGenStr is a local working copy of the global "new character" marker
 * string; it is written back on tab switches and reset to "0" in OnDisable.
 */
using System.Xml.Serialization;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
public class HuoBanBehaviour : BaseMonoBehaviour {

    // 当前选择类型参数
    #region 界面的类别
    /// <summary>
    /// 武将
    /// </summary>
    public const int WujiangInfo = 1;
    /// <summary>
    /// 武魂
    /// </summary>
    public const int WuHunInfo = 2;
    /// <summary>
    /// 武魂拼合
    /// </summary>
    public const int WuHunPinhe = 3;
    /// <summary>
    /// 武道
    /// </summary>
    public const int WuDao = 4;
    #endregion
    /// <summary>
    /// Holds the kind of the last request sent, one of the constants above. busiFinish switches on
    /// it, so it must be set before each SendWCFRequest.
    /// </summary>
    private int m_type = 0;
    /// <summary>
    /// Number of row objects InitList creates; the LoopScrollView recycles these for any number of
    /// data entries.
    /// </summary>
    private int mMaxShowCount = 6;//占用显示的列数
    
    private List<Dizi> notupdizi_list = null;
    private List<HunPoInfo> WuHun_Result = null;
    /// <summary>
    /// A non-null value marks the row pool as built, so InitList runs only once per instance.
    /// </summary>
    private GameObject mTemplate = null;
    private UIGrid mGird;
    private LoopScrollView view_wujiang = null;
    private UIScrollView uisv;
    private UIPanel uisv_panel = null;
    AutoFindWidget m_afw;
    /// <summary>
    /// Data count for the current tab; rows whose index is this value or higher are never filled.
    /// </summary>
    private int mDataCount = 0;
    private UILabel number_lbl;
    /// <summary>
    /// "0" means no new markers. setNewDiziStaus removes IDs from this copy only, so the global
    /// string is changed only when this copy is written back.
    /// </summary>
    private string addNewGenStr;
    private GameObject suiPian_obj;
    /// <summary>
    /// Set to false by the merge dialog callback so the next refresh skips the tween;
    /// UpdateListView sets it back to true.
    /// </summary>
    private bool isNeedAnim = true;
    private TweenAnimation tweenplay;
    /// <summary>
    /// Static, so the chosen tab survives disable and re-enable. It also matches the numeric suffix
    /// of the "Tab_" toggle names.
    /// </summary>
    public static int sel_index = 0;
    /// <summary>
    /// Character picked by the last "wudao" click; busiFinish reads it again when the upgrade reply
    /// arrives.
    /// </summary>
    private Dizi wuDaoDizi;

    // Use this for initialization
    void Awake() {
        
        // Runs in Awake so the widget references exist before OnEnable uses suiPian_obj.
        initView();

    }

    private void initView() {
        m_afw = AutoFindWidget.Get(gameObject);
        // Every widget under this object sends its clicks to ButtonClick, which tells them apart
        // by object name.
        m_afw.setCallBack(ButtonClick);

        uisv = m_afw.MyGetComponentByName<UIScrollView>("Scroll View");
        uisv_panel = m_afw.MyGetComponentByName<UIPanel>("Scroll View");
        mGird = m_afw.MyGetComponentByName<UIGrid>("Grid");
        number_lbl = m_afw.MyGetComponentByName<UILabel>("number");

        suiPian_obj = m_afw.MyGetComponentByName<UISprite>("tishi").gameObject;

    }

    /***复用列表**从服务器读取数据到本地初始化控件*/
    void OnEnable() {
        // Refreshes the local marker copy from the global value each time the screen opens.
        addNewGenStr = ApplicationData.MenPaiInfo.addNewGenStr;
        suiPian_obj.SetActive(ApplicationData.MenPaiInfo.pinheGenCount>0);
        // Only tabs 0 and 1 are handled; any other sel_index leaves the list as it was.
        switch (sel_index) {
            case 0:
                // When IsGetDizi returns false, the list is fetched, and busiFinish calls
                // SetGetDiziStatus(true) before building it. Otherwise the list is built from
                // local data at once.
                if (!IsGetDizi()) {
                    WuJiangFunc();
                }
                else {
                    initListViewValue();
                }
                break;
            case 1:
                if (!IsGetHunPo()) {
                    WuHunFunc();
                }
                else {
                    initListViewValue(1);
                }
                break;
        }
    }

    /// <summary>
    /// Linear scan matching GenId rather than the dictionary key. It returns the first match, or
    /// null when the character is not owned.
    /// </summary>
    private Dizi getDizibyGenId(String genId) {

        Dictionary<string, Dizi>.ValueCollection vcol = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi tmp in vcol) {
            if (tmp.GenId.Equals(genId)) {
                return tmp;
            }
        }
        return null;
    }
    /**
      * 判断是否已有当前武将
      */
    private bool IsHaveCurDizi(String genId) {
        bool ishave = false;
        Dictionary<string, Dizi>.ValueCollection vcol = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi tmp in vcol) {
            if (tmp.GenId.Equals(genId)) {
                ishave = true;
                break;
            }
        }
        return ishave;
    }

    /// <summary>
    /// Checks the global string but strips the ID from the local copy. For example, with "5,7" and
    /// ID "7", the local copy becomes "5," and the mark is shown; redraws keep showing it because
    /// the global string is unchanged.
    /// </summary>
    private void setNewDiziStaus(AutoFindWidget item_afw,Dizi info) {
        if (ApplicationData.MenPaiInfo.addNewGenStr.Equals("0"))
        {
            return;
        }        
        if (ApplicationData.MenPaiInfo.addNewGenStr.Contains(info.ID))
        {
            addNewGenStr = addNewGenStr.Replace(info.ID, string.Empty);
            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(true);
        }
        else {
            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(false);
        }
    }

    #region   佣兵tab武将赋值   
    /// <summary>
    /// Each row prefab holds both tab layouts; the one for sel_index is enabled. i is the data
    /// index taken from the row.
    /// </summary>
    private void addItemValue(GameObject item, int i) {
        AutoFindWidget item_afw = AutoFindWidget.Get(item);
        item_afw.setCallBack(ButtonClick);
        item_afw.MyGetComponentByName<Transform>("Zyx_huoban_item0").gameObject.SetActive(sel_index==0);
        item_afw.MyGetComponentByName<Transform>("Zyx_huoban_item1").gameObject.SetActive(sel_index == 1);
        switch (sel_index) {
            case 0:
                Dizi dz = notupdizi_list[i];
                // When IsZhuJiao returns true, the level button is hidden and the advance button
                // moves up to y = -48. Otherwise the advance button sits at y = -90, below the
                // level button.
                if (IsZhuJiao(dz.GenId)) {
                    item_afw.MyGetComponentByName<UISprite>("btnlv").gameObject.SetActive(false);
                    item_afw.MyGetComponentByName<UISprite>("btncj").transform.localPosition = new Vector3(228f,-48,0);
                }
                else {
                    item_afw.MyGetComponentByName<UISprite>("btnlv").gameObject.SetActive(true);
                    item_afw.MyGetComponentByName<UISprite>("btncj").transform.localPosition = new Vector3(228f, -90, 0);
                }
                item_afw.MyGetComponentByName<UILabel>("rw_Name").text = dz.GenName;
                item_afw.MyGetComponentByName<UILabel>("rw_Lv").text = "Lv." + dz.GenLevel;
                item_afw.MyGetComponentByName<UILabel>("rw_Pz").text = "品质:" + Utils.getRankStr(dz.GenRank);
                item_afw.MyGetComponentByName<UILabel>("rw_Dq").text = Utils.getgrowStageStr(dz.growStage);
                item_afw.MyGetComponentByName<UISprite>("rw_icon_Sp").spriteName = dz.ImageID;
                // The battle badge shows whenever GenOrderNum is anything other than "0".
                item_afw.MyGetComponentByName<UISprite>("into_battle").gameObject.SetActive(!dz.GenOrderNum.Equals("0"));
                UISprite uisp = item_afw.MyGetComponentByName<UISprite>("rw_kuang");
                // Hidden first because rows are recycled, and setNewDiziStaus returns early
                // without touching the mark when the marker string is "0".
                item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(false);
                setNewDiziStaus(item_afw,dz);
                // The frame sprite name is built from the rank; rank "3" gives "vip_kuang_rank_3"
                // for VIP players and "kuang_rank_3" otherwise.
                if (getVip() > 0) {
                    uisp.spriteName = "vip_kuang_rank_" + dz.GenRank;
                }
                else {
                    uisp.spriteName = "kuang_rank_" + dz.GenRank;
                }
                uisp.MakePixelPerfectOnlySize();
                break;
            case 1:
                if (WuHun_Result == null || WuHun_Result.Count == 0) {
                    return;
                }
                dz = DBData.Dizi_Base_Dics[WuHun_Result[i].SoulGenID];
                item_afw.MyGetComponentByName<UILabel>("hp_Name").text = dz.GenName;
                item_afw.MyGetComponentByName<UISprite>("hp_icon_Sp").spriteName = dz.ImageID;
                // A row with zero fragments is hidden and the grid re-laid out; the rest of the
                // method still fills that hidden row.
                if (WuHun_Result[i].SoulCount.Equals("0")) {
                    item.SetActive(false);
                    mGird.Reposition();
                    view_wujiang.mScrollView.ResetPosition();
                }
                int count1 = Utils.str2Int(WuHun_Result[i].SoulCount);
                Dizi dz_tmp = getDizibyGenId(dz.GenId);
                if (dz_tmp != null) {//该武将已获得  首先进行品质赋值
                    dz.GenRank = dz_tmp.GenRank;
                    item_afw.MyGetComponentByName<UISprite>("wudao").gameObject.SetActive(true);
                    item_afw.MyGetComponentByName<UISprite>("iscollect").gameObject.SetActive(false);
                    item_afw.MyGetComponentByName<UISprite>("pinhe").gameObject.SetActive(false);


                    // For an owned character, the button is clickable only once the count reaches
                    // EnlightGgoods(rank). With 20 of 30 it reads "进度: 20/30" and stays grey, with
                    // its collider off so no click arrives.
                    int max_num = Utils.EnlightGgoods(Utils.str2Int(dz.GenRank));
                    item_afw.MyGetComponentByName<UILabel>("hp_number").text = "进度: " + count1 + "/" + max_num;
                    if (count1 >= max_num)
                    {
                        item_afw.MyGetComponentByName<UISprite>("wudao").GetComponent<BoxCollider>().enabled = true;
                        item_afw.MyGetComponentByName<UISprite>("wudao").spriteName = "btn_item_bg";
                    }
                    else {
                        item_afw.MyGetComponentByName<UISprite>("wudao").GetComponent<BoxCollider>().enabled = false;
                        item_afw.MyGetComponentByName<UISprite>("wudao").spriteName = "btn_item_bg_gray";
                    }

                }
                else {//武将未获得
                    // For an unowned character, the target is getHunPoNumByRank. Reaching it shows
                    // the merge button; below it the "iscollect" sprite shows instead.
                    item_afw.MyGetComponentByName<UILabel>("hp_number").text = "进度: " + count1 + "/" + Utils.getHunPoNumByRank(dz.GenRank);
                    item_afw.MyGetComponentByName<UISprite>("wudao").gameObject.SetActive(false);
                    if (count1 >= Utils.getHunPoNumByRank(dz.GenRank)) {
                        item_afw.MyGetComponentByName<UISprite>("iscollect").gameObject.SetActive(false);
                        item_afw.MyGetComponentByName<UISprite>("pinhe").gameObject.SetActive(true);
                    }
                    else {
                        item_afw.MyGetComponentByName<UISprite>("iscollect").gameObject.SetActive(true);
                        item_afw.MyGetComponentByName<UISprite>("pinhe").gameObject.SetActive(false);
                    }
                }
                item_afw.MyGetComponentByName<UILabel>("hp_Pz").text = "品质:" + Utils.getRankStr(dz.GenRank);

                uisp = item_afw.MyGetComponentByName<UISprite>("hp_icon_kuang");
                if (getVip() > 0) {
                    uisp.spriteName = "vip_kuang_rank_" + dz.GenRank;
                }
                else {
                    uisp.spriteName = "kuang_rank_" + dz.GenRank;
                }
                uisp.MakePixelPerfectOnlySize();
                break;
        }
    }

    /// <summary>
    /// The parameter hides the static sel_index, so callers pass the tab explicitly; it defaults to
    /// 0.
    /// </summary>
    private void initListViewValue(int sel_index = 0) {
        switch (sel_index) {
            case 0:
                notupdizi_list = DiziHelper.getDataDiziList(0, ZhenRongType.ZhenRong);
                Utils.SortList(notupdizi_list);
                mDataCount = notupdizi_list.Count;
                // Tab 0 shows occupied and maximum slots; tab 1 clears the label.
                number_lbl.text = ApplicationData.DiziGeziNum + "/" + ApplicationData.DiziMaxGeziNum;
                break;
            case 1:
                List<HunPoInfo> List_WuHun_Result=null;
                // getDataHunPoList returns one list and fills a second through ref. The returned
                // list is sorted, then the ref list is put in front of it in its own order.
                WuHun_Result = DiziHelper.getDataHunPoList(ref List_WuHun_Result);
                Utils.SortList(WuHun_Result);
                WuHun_Result.InsertRange(0, List_WuHun_Result);
                mDataCount = WuHun_Result.Count;
                number_lbl.text = "";
                break;
        }

        // Rendering goes through a coroutine because building the pool may need to wait.
        StartCoroutine(UpdateView());
    }
    #endregion

    #region  武将列表设置

    /// <summary>
    /// 更新武将列表
    /// </summary>
    IEnumerator UpdateView() {
        if (mTemplate == null) {
            // Waits for the pool on the first call only; Reposition lays out the new rows before
            // they are filled.
            yield return StartCoroutine(InitList());
            mGird.Reposition();
        }
        UpdateListView();
        // After one frame, the toggle matching sel_index is switched on, so the highlighted tab
        // follows sel_index even when OnEnable chose the tab.
        yield return null;
        m_afw.MyGetComponentByName<Transform>("Tab_"+ sel_index).GetComponent<UIToggle>().value=true;
    }

    /// <summary>
    /// 处理MOB预设格子
    /// </summary>
    IEnumerator InitList() {
        if (mTemplate != null) {
            yield break;
        }

        mTemplate = Resources.Load<GameObject>("Prefabs/ZENRIDEX_HuoBan_item");
        for (int index = 0; index < mMaxShowCount; index++) {//设置显示的列数
            NGUITools.AddChild(mGird.gameObject, mTemplate);
            mTemplate.SetActive(false);
        }
        LoopScrollView view = mGird.gameObject.AddComponent<LoopScrollView>();
        // The view calls OnChangeItem by this name with each recycled row; the Top pivot anchors
        // the list to the top.
        view.Init(gameObject, "OnChangeItem", UIWidget.Pivot.Top);
    }

    private void OnChangeItem(GameObject go) {
        
        // Row objects are named with their data index, so the name is parsed straight to an int.
        int i = Int32.Parse(go.name);
        if ( i >=mDataCount) {
            return;
        }
        addItemValue(go, i);
    }

    /// <summary>
    /// 更新武将信息
    /// </summary>
    private void UpdateListView() {
        // Sizes the view to mDataCount, then resets the layout and scrolls back to the top before
        // filling rows.
        view_wujiang = mGird.GetComponent<LoopScrollView>();
        view_wujiang.UpdateList(mDataCount);
        mGird.Reposition();
        view_wujiang.mScrollView.ResetPosition();
        List<UIWidget> itemList = view_wujiang.GetList();
        for (int index = 0; index < itemList.Count; index++) {
            GameObject item = itemList[index].gameObject;
            // At first, a row's position in the view list is used as its data index; only rows
            // with data are filled.
            if (index < mDataCount) {
                addItemValue(item, index);
            }
        }
        if (isNeedAnim)
        {
            tweenplay= mGird.gameObject.GetComponent<TweenAnimation>();
            if (tweenplay ==null)
            {
                tweenplay=mGird.gameObject.AddComponent<TweenAnimation>();
            }
            tweenplay.Play(true, true);
        }
        isNeedAnim = true;
        // Reassigned on each refresh so that the end of the tween starts the guide check.
        tweenplay.toFuntion = delegate
        {
            StartCoroutine(waitXszy());
          
        };
        
    }
    /// <summary>
    /// Waits one frame, then shows the guide if its current step is 16.
    /// </summary>
    IEnumerator waitXszy() {
        yield return null;
        int index_xsyd = XinShouYinDao.Instance.SelectIndex;
        if (index_xsyd == 16)
        {
            XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0, true);
        }
    }
    #endregion
    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="ob">Ob.</param>
    /*************************** buttonClick *********************/
    public void ButtonClick(GameObject ob) {
        String obname = ob.name;
        if (obname.Contains("Tab_")) {
            // The index comes after the underscore; "Tab_1" gives 1. Clicking the tab already
            // selected does nothing.
            int tmp_index = Utils.str2Int(obname.Split('_')[1]);
            if (sel_index!= tmp_index)
            {
                // Saves the local marker copy first, so marks already shown on tab 0 stay cleared.
                ApplicationData.MenPaiInfo.addNewGenStr = addNewGenStr;
                sel_index = tmp_index;
                switch (sel_index)
                {
                    case 0:
                        // Tab 0 always rebuilds from local data, while tab 1 first checks
                        // IsGetHunPo.
                        initListViewValue();
                        break;
                    case 1:
                        if (!IsGetHunPo())
                        {
                            WuHunFunc();
                        }
                        else
                        {
                            initListViewValue(1);
                        }
                        break;
                }
            }
            
        }
        else {
            switch (obname) {
                case "btnlv":
                    // Row buttons sit two levels below the row object, whose name is the data
                    // index. The character and the return view name are passed on before switching
                    // scenes.
                    QiangHuaBehaviour.InitDizi(notupdizi_list[int.Parse(ob.transform.parent.parent.name)], "Zyx_huoban");
                    toSceneView("Zyx_huobanqh");
                    break;
                case "btncj":
                    int tmpindex = int.Parse(ob.transform.parent.parent.name);
                    JinJieBehaviour.InitDizi(notupdizi_list[tmpindex], "Zyx_huoban");
                    toSceneView("Zyx_huobansj");
                    break;
                case "pinhe":
                    // Sends a merge request for the fragment's character; busiFinish handles the
                    // reply under WuHunPinhe.
                    WuHunPinheFunc(WuHun_Result[Utils.str2Int(ob.transform.parent.parent.name)].SoulGenID);
                    break;
                case "wudao":
                    string genCodeID = WuHun_Result[Utils.str2Int(ob.transform.parent.parent.name)].SoulGenID;
                    wuDaoDizi = getDizibyGenId(genCodeID);
                    int uprank = Utils.str2Int( wuDaoDizi.GenRank);
                    // Checks run in order: rank 0 or less means fully upgraded, then the level
                    // requirement, then silver, and only then the request. Rank counts down, so a
                    // success on rank "2" leaves "1".
                    if (uprank <= 0)
                    {
                        showToast("升阶已满！");
                    }
                    else {
                        if (getLevel() < Utils.EnlightGLevel(uprank))
                        {
                            showToast("等级不足！" + Utils.EnlightGLevel(uprank) + "级才可以升阶。");
                        }
                        else
                        {
                            if (getYinLiang() < Utils.EnlightGSilver(uprank))
                            {
                                ShowBuyYinLiangDialog(null, "元宝不足,是否使用招财购买元宝?");
                            }
                            else
                            {
                                WuDaoRequest(wuDaoDizi.ID);
                            }                            
                        }       
                    }                    
                    break;
                case "btn_back":
                    toSceneView("DQ_Shouye_UI");
                    break;
                case "rw_kuang":
                    // The info view receives this object's name so it can return here.
                    RenWuInfoBehaviour.show_Dizi = notupdizi_list[Utils.str2Int(ob.transform.parent.parent.name)];
                    RenWuInfoBehaviour.backView = gameObject.name;
                    toSceneView("ZBH_RenWuxinxi", false);
                    break;
                case "hp_icon_kuang":
                    // Fragment rows open the base character record, looked up by SoulGenID.
                    RenWuGetBehaviour.show_Dizi = DBData.Dizi_Base_Dics[WuHun_Result[Utils.str2Int(ob.transform.parent.parent.name)].SoulGenID];
                    RenWuGetBehaviour.backView = gameObject.name;
                    toSceneView("DQ_GetGen", false);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 升阶武道
    /// </summary>
    private void WuDaoRequest(String genCodeID) {
        // Sends the character's ID, not its GenId. m_type is set first so the reply is parsed as
        // an upgrade.
        String[] ss = new string[] { genCodeID};
        m_type = WuDao;
        showProcess();
        SendWCFRequest(2, 10, int.Parse(getGroupId()), getMacAddress(), ss);
    }

    #region 请求网络处理

    /// <summary>
    /// 武将列表
    /// </summary>
    private void WuJiangFunc() {
        String[] s = new string[] { "2" };
        m_type = WujiangInfo;
        showProcess();
        SendWCFRequest(2, 2, int.Parse(getGroupId()), getMacAddress(),
            s);
    }

    /// <summary>
    /// 武魂列表
    /// </summary>
    private void WuHunFunc() {
        m_type = WuHunInfo;
        showProcess();
        SendWCFRequest(2, 6, int.Parse(getGroupId()), getMacAddress(), null);
    }

    /// <summary>
    ///  武魂拼合  发送武将请求接口
    /// </summary>
    private void WuHunPinheFunc(string param) {
        String[] s = new String[] { param };
        m_type = WuHunPinhe;
        showProcess();
        SendWCFRequest(2, 8, int.Parse(getGroupId()), getMacAddress(), s);
    }
    #endregion
    /***请求数据解析回调函数**************/
    protected override void busiFinish(List<string> result) {
        switch (m_type) {
            case WujiangInfo:
                // The parsed list is merged into the character dictionaries. initListViewValue
                // then rebuilds notupdizi_list from DiziHelper, replacing the parsed list.
                notupdizi_list = DiziInfoSAXHandler.getResult(result);
                DiziHelper.InsertValuesToDiziDics(notupdizi_list);
                SetGetDiziStatus(true);
                initListViewValue();
                break;
            case WuHunInfo:
                WuHun_Result = HunPoInfo.get_Base_DiziDics(result);
                SetGetHunPoStatus(true);                
                initListViewValue(1);
                break;
            case WuHunPinhe:
                // Acts only when result[0] is "1" and result[1] is "0". result[4] holds a
                // "GenId;count" pair, such as "a;40", and result[3] the new character's ID.
                if (result[0].Equals("1") && result[1].Equals("0")) {
                    DiziHelper.UpDateHunPo(result[4].Split(';')[0], Utils.str2Int(result[4].Split(';')[1]));
                    GoodListBehaviour  glb = showDialog( "DQ_GoodsList_dialog", "Prefabs/",true).GetComponent<GoodListBehaviour>();
                    glb.IsVipLiBao = false;
                    glb.IsLiBao = false;
                    glb.showGoodDialog(result[4].Split(';')[0] + "*1*" + result[3], true);
                    // The fragment list is rebuilt only after the reward dialog closes, with the
                    // tween suppressed.
                    glb.mCall = delegate
                    {
                        isNeedAnim = false;
                        initListViewValue(1);
                    };
                    // Appends the new ID to the global marker string and copies it locally, so the
                    // new character is marked on tab 0.
                    addNewGenStr = ApplicationData.MenPaiInfo.addNewGenStr += "," + result[3];                    
                    // Decrements before comparing; a count of 1 becomes 0 and hides the hint.
                    suiPian_obj.SetActive(--ApplicationData.MenPaiInfo.pinheGenCount > 0);
                    
                }
                break;
            case WuDao:
                showToast("升阶成功！");
                result.RemoveRange(0, 2);
                // The fragment cost is read at the old rank before the rank is lowered. For rank
                // "3", nn uses rank 3, the rank becomes "2", and nn fragments are taken off.
                int nn= Utils.EnlightGgoods(Utils.str2Int(wuDaoDizi.GenRank));
                wuDaoDizi.GenRank = (Utils.str2Int(wuDaoDizi.GenRank)-1)+"";
                Utils.setDiziNewValue(wuDaoDizi);
                DiziHelper.UpDateHunPoByChangeNum(wuDaoDizi.GenId, nn, false);
                initListViewValue(1);
                break;
        }

    }



    void OnDisable() {
        // Clears the markers when the screen closes: both copies are set to "0" and a clear
        // request with 1 is sent.
        if (!ApplicationData.MenPaiInfo.addNewGenStr.Equals("0")) {
            addNewGenStr = ApplicationData.MenPaiInfo.addNewGenStr = "0";
            Public_UI.GetComponent<ClearStausBehavour>().sendClearStausRequest(1);
        }
        // When IsRenWuSJ_HaveTishi is false and the guide is on step 103, the guide flow is told
        // that the character step finished.
        if (!ApplicationData.MenPaiInfo.IsRenWuSJ_HaveTishi)
        {
            if (XinShouYinDao.Instance.SelectIndex == 103)
            {
                XinShouYinDao.Instance.NotFlowYinDao(FirstFinishRequestType.GENFINISH);
            }
        }
    }

}
