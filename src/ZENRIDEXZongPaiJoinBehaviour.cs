/*
 * Shows the guild join screen, which has three tabs: a pooled list of every guild with an apply
 * button on each row, a create form with an icon picker, and a local search by ID or name. Each
 * time the object is enabled, initView resets the tabs and GetAllZongPai asks the server for the
 * full list. busiFinish reads the reply according to _send_Type, which each request method sets
 * just before it sends. For a list reply, SaxZongPaiInfo parses the strings into
 * _allZongPaiInfo_list and then UpdateListView fills the rows. Both searches and every row fill
 * read that list, and a successful create or join swaps to the sibling info view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZENRIDEXZongPaiJoinBehaviour : BaseMonoBehaviour {


    private GameObject _zongPai_Item;
    private GameObject _panel_jiaru;
    private GameObject _panel_chuangjian;
    private GameObject _panel_chaxun;

    private GameObject _tab_jiaru;
    private GameObject _tab_chuangjian;
    private GameObject _tab_chaxun;

    // 加入宗派界面
    private UIBetterGrid _jiaru_Grid;
    private UIPanel _jiaru_Panel;

    // 查询宗派界面
    private UIGrid _chaxun_Grid;

    // 创建宗派界面
    private UIInput _chuangjian_name;
    private UISprite _chuangjian_icon;

    // 查询宗派界面
    private UIInput _chaxun_name;
    private UIInput _chaxun_id;
    private GameObject _chaxun_name_btn;
    private GameObject _chaxun_id_btn;
    private GameObject _chaxun_tishi_lbl;

    private AutoFindWidget _auto_afw = null;
    private AutoFindWidget _item_afw = null;

    private Transform _mTrans;

    private List<string> _allZongPai = new  List<string>();
    /// <summary>
    /// Filled only by SaxZongPaiInfo. Row names and OnChangeItem indexes point into this list, and
    /// both searches filter it without sending a request.
    /// </summary>
    private List<ZongPaiXinXi> _allZongPaiInfo_list = new  List<ZongPaiXinXi>();

    /// <summary>
    /// sel_gen_id decides which cell in the icon picker shows the "xuanzhong" marker, and picking a
    /// cell overwrites both fields.
    /// </summary>
    private string sel_icon_id = "1061";
    private string sel_gen_id = "1061";

    /// <summary>
    /// Set by each request method before sending. busiFinish switches on it, so a reply is read as
    /// the kind of the latest request sent.
    /// </summary>
    private SEND_TYPE _send_Type;

    /// <summary>
    /// Tab that was opened last, so a repeated click on the same tab is ignored. OnDisable clears
    /// it, so after a reopen the first tab click always runs.
    /// </summary>
    private GameObject last_click_go;

    private enum SEND_TYPE
    {
        AllZongPai,
        ChuanJianZongPai,
        ShenQingRuHui,
        ZongPaiInfo
    }

    private int mMaxShowCount = 6;
    private int mDataCount = 0;
    /// <summary>
    /// InitList checks this, so the pooled join rows are built once per component and reused across
    /// later enables, because OnDisable does not reset it.
    /// </summary>
    private bool mIsInit = false;

    void Awake()
    {
        _mTrans = this.transform;
    }

    void OnEnable() {
        StartCoroutine(InitView());
    }
    /// <summary>
    /// Hides all three panels and deletes previous search rows, so the next enable starts from
    /// initView's default state.
    /// </summary>
    void OnDisable()
    {
        // 初始化设置 
        _panel_chuangjian.SetActive(false);
        _panel_chaxun.SetActive(false);
        _panel_jiaru.SetActive(false);
        last_click_go = null;
        PublicFuntion.trimChild(_chaxun_Grid.transform);
    }
    IEnumerator InitView()
    {
        // Waits one frame, so the widget lookups and the list request run after OnEnable has
        // returned.
        yield return null;

        initView();

        GetAllZongPai();
    }
    void initView() {
        // The lookups run only on the first enable. Later enables skip to the reset below.
        if (_auto_afw == null) {
            
            _auto_afw = AutoFindWidget.Get(this.gameObject);
            _auto_afw.setCallBack(ButtonClick);
            _auto_afw.GetAllComponents();
            _zongPai_Item               = _mTrans.FindChild("ZongPai_Item").gameObject;

            _tab_jiaru                  = _mTrans.FindChild("tab_obj/Tab_0").gameObject;
            _tab_chuangjian             = _mTrans.FindChild("tab_obj/Tab_1").gameObject;
            _tab_chaxun                 = _mTrans.FindChild("tab_obj/Tab_2").gameObject;

            _panel_jiaru                = _mTrans.FindChild("zongpai/jiaru_all").gameObject;
            _panel_chuangjian           = _mTrans.FindChild("zongpai/chuangjian_all").gameObject;
            _panel_chaxun               = _mTrans.FindChild("zongpai/chaxun_all").gameObject;

            _item_afw = AutoFindWidget.Get(_panel_jiaru);
            _jiaru_Grid = _panel_jiaru.transform.Find("Auto/Scroll View/Grid").GetComponent<UIBetterGrid>();
            _jiaru_Panel = _panel_jiaru.transform.Find("Auto/Scroll View").GetComponent<UIPanel>();
            ChuangJian();
            ChaXun();
        }

        // The join list stays at alpha 0 until UpdateListView refills it and plays the grid's
        // TweenAnimation.
        _jiaru_Panel.alpha = 0;
        _tab_jiaru.GetComponent<UIToggle>().value = true;
        _tab_chuangjian.GetComponent<UIToggle>().value = false;
        _tab_chaxun.GetComponent<UIToggle>().value = false;

        _panel_chuangjian.SetActive(false);
        _panel_chaxun.SetActive(false);
        _panel_jiaru.SetActive(true);
    }
    private void ChuangJian() {
        _chuangjian_name            = _panel_chuangjian.transform.FindChild("chuangjian_bg/mingcheng/input_name").GetComponent<UIInput>();
        _chuangjian_icon            = _panel_chuangjian.transform.FindChild("chuangjian_bg/tubiao/title/title_icon").GetComponent<UISprite>();

    }
    private void ChaXun() {
        _chaxun_name                = _panel_chaxun.transform.FindChild("chaxun_bg/zongpainame_chaxun/input_name").GetComponent<UIInput>();
        _chaxun_id                  = _panel_chaxun.transform.FindChild("chaxun_bg/zongpaiid_chaxun/input_id").GetComponent<UIInput>();
        _chaxun_name_btn            = _panel_chaxun.transform.FindChild("chaxun_bg/zongpainame_chaxun/namechazhao_btn").gameObject;
        _chaxun_id_btn              = _panel_chaxun.transform.FindChild("chaxun_bg/zongpaiid_chaxun/idchazhao_btn").gameObject;
        _chaxun_tishi_lbl           = _panel_chaxun.transform.FindChild("tishi_lbl").gameObject;
        _chaxun_Grid                = _panel_chaxun.transform.FindChild("Auto/Scroll View/Grid").GetComponent<UIGrid>();
    }
    /// <summary>
    /// Registered both for the whole view and for each join row (see addZongPaiItem), so tab clicks
    /// and row apply clicks both arrive here, matched by object name.
    /// </summary>
    void ButtonClick(GameObject go)
    {
        switch (go.name) {
            case "Tab_0":
                if(go == last_click_go){
                    return;
                }
                _panel_chaxun.SetActive(false) ;
                _panel_chuangjian.SetActive(false);
                _jiaru_Panel.alpha = 0;
                _panel_jiaru.SetActive(true);
                TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_jiaru_Grid.gameObject);
                taim.mIsCull = true;
                taim.Play (true,true);
                last_click_go = go;
                break;
            case "Tab_1":
                if(go == last_click_go){
                    return;
                }
                _panel_jiaru.SetActive(false);
                _panel_chaxun.SetActive(false) ;
                _panel_chuangjian.SetActive(true);
                last_click_go = go;
                break;
            case "Tab_2":
                if(go == last_click_go){
                    return;
                }
                _panel_jiaru.SetActive(false); 
                _panel_chuangjian.SetActive(false);
                _panel_chaxun.SetActive(true);
                // Opening the query tab always drops the rows of the previous search.
                PublicFuntion.trimChild(_chaxun_Grid.transform);
                last_click_go = go;
                break;
            case "shenqingjiaru_btn":
                // addZongPaiItem stores the guild id as the name of the button's first child, so
                // the id is read back from there.
                JoinZongPai(go.transform.GetChild(0).name);
                break;
            case "tubiao_btn":
            case "title":
                showZongPaiIconSelDialog();
                break;
            case "chuangjian_btn":
                string zongpaiMingCheng = _chuangjian_name.value.Trim();
                if (zongpaiMingCheng.Length < 1)
                {
                    showToast("宗派名称不能为空！");
                    return;
                }
                // Underscores are refused too, because SaxZongPaiInfo splits each guild record on
                // '_', so an underscore in a name would shift the fields.
                if (doFilter(zongpaiMingCheng) || zongpaiMingCheng.Contains ("_"))
                {
                    showToast ("不要调皮,宗派名称要光明正大哦");
                    return;
                }
                // The icon sent is the create panel's current sprite name, which the icon picker
                // sets.
                SetZongPai(zongpaiMingCheng, _chuangjian_icon.spriteName);
                break;
            case "idchazhao_btn":
                string str_id = _chaxun_id.value.Trim();
                if (str_id.Length < 1)
                {
                    showToast("查询的宗派ID不能为空");
                    return;
                }
                // Substring match on the locally loaded list. For example, input "12" matches ids
                // "12", "112" and "1203".
                List<ZongPaiXinXi> zp_info_list = _allZongPaiInfo_list.FindAll(delegate(ZongPaiXinXi info) {
                    return info.id.Contains(str_id);
                });
                // On no match the toast appears, but AddToChaXunGrid is still called with the
                // empty list, which clears old rows and shows the tip label.
                if (zp_info_list == null || zp_info_list.Count == 0)
                {
                    showToast("请输入正确的宗派ID");
                }
                AddToChaXunGrid(zp_info_list);
                _chaxun_id.value = string.Empty;
                break;
            case "namechazhao_btn":
                string str_name = _chaxun_name.value.Trim();
                if (str_name.Length < 1)
                {
                    showToast("查询的宗派名不能为空");
                    return;
                }
                zp_info_list = _allZongPaiInfo_list.FindAll(delegate(ZongPaiXinXi info) {
                    return info.name.Contains(str_name);
                });
                if (zp_info_list == null || zp_info_list.Count == 0)
                {
                    showToast("请输入正确的宗派名");
                }
                AddToChaXunGrid(zp_info_list);
                _chaxun_name.value = string.Empty;
                break;
        }
    }

    protected override void busiFinish(List<string> result)
    {
        // A reply counts as success when its first two entries are "1" and "0". Those two are
        // removed, so the payload starts at index 0.
        if (result[0].Equals("1") && result[1].Equals("0"))
        {
            result.RemoveRange(0, 2);
            switch (_send_Type)
            {
                case SEND_TYPE.AllZongPai:
                    SaxZongPaiInfo(result);
                    StartCoroutine(UpdateListView());
                    break;
                case SEND_TYPE.ChuanJianZongPai:
                    showToast("宗派创建成功");
                    // On success this view is hidden and the sibling guild info view is shown.
                    GameObject go = _mTrans.parent.Find("ZENRIDEX_ZongPai_Info").gameObject;
                    go.SetActive (true);
                    _mTrans.gameObject.SetActive(false);
                    break;
                case SEND_TYPE.ShenQingRuHui:
                    // After the header is removed, "1" means the player joined at once. Any other
                    // value means the application is waiting for a leader or elder.
                    if (result[0].Equals("1"))
                    {
                        showToast("成功加入宗派");
                        GameObject go1 = _mTrans.parent.Find("ZENRIDEX_ZongPai_Info").gameObject;
                        go1.SetActive (true);
                        _mTrans.gameObject.SetActive(false);
                    }
                    else
                    {
                        showToast("宗派申请发送成功,请等待宗主或长老的回复");
                    }

                    break;
                default:
                    break;
            }


        }
        else
        {
            Debug.Log("未知错误！");
        }
    }

    #region 网络
    /// <summary>
    /// 获取宗派的信息
    /// </summary>
    private void GetAllZongPai(){
        _send_Type = SEND_TYPE.AllZongPai;
        showProcess();
        // Every request carries the group id parsed to an int and the MAC address. The list query
        // sends null as its payload.
        SendWCFRequest(Stype.ZongPai, (int)ZongPaiMsgType.ZongPaiChaXun, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    /// <summary>
    /// 申请加入宗派
    /// </summary>
    /// <param name="bianhao">宗派编号</param>
    private void JoinZongPai(string bianhao)
    {
        _send_Type = SEND_TYPE.ShenQingRuHui;
        showProcess();
        SendWCFRequest(Stype.ZongPai, (int)ZongPaiMsgType.ShenQingRuHui, Utils.str2Int(getGroupId()), getMacAddress(), bianhao);
    }
    /// <summary>
    /// 创建宗派
    /// </summary>
    /// <param name="mingCheng">宗派名称</param>
    private void SetZongPai(string mingCheng, string tuBiaoMing) {
        _send_Type = SEND_TYPE.ChuanJianZongPai;
        showProcess();
        // The payload is the trimmed name followed by the icon sprite name.
        SendWCFRequest(Stype.ZongPai, (int)ZongPaiMsgType.ChuangJianZongPai, Utils.str2Int(getGroupId()), getMacAddress(), mingCheng, tuBiaoMing);
    }
    #endregion

    /// <summary>
    /// 把查询结果显示到列表
    /// </summary>
    void AddToChaXunGrid(List<ZongPaiXinXi> list) {
        // Unlike the pooled join list, this creates a new row for each match and deletes the
        // earlier ones first.
        PublicFuntion.trimChild(_chaxun_Grid.transform);
        if (list != null && list.Count > 0)
        {
            NGUITools.FindInParents<UIPanel>(_chaxun_Grid.gameObject).alpha = 0;
            int len = list.Count;
            for (int i = 0; i < len; i++)
            {
                GameObject item = NGUITools.AddChild(_chaxun_Grid.gameObject, _zongPai_Item);
                item.SetActive(true);
                // Rows are named with zero-padded indexes, which keeps name order equal to data
                // order.
                item.name = Utils.getFourStrByZero(i);
                // addZongPaiItem reads _allZongPaiInfo_list, so it gets the found guild's place
                // in that list.
                addZongPaiItem(item, _allZongPaiInfo_list.IndexOf(list[i]));
            }
            // The scroll view is reset before the grid is repositioned, so new results start at
            // the beginning of the list.
            NGUITools.FindInParents<UIScrollView>(_chaxun_Grid.gameObject).ResetPosition();
            _chaxun_Grid.Reposition();
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_chaxun_Grid.gameObject);
            taim.mIsCull = true;
            taim.Play (true,true);
        }
        // The tip label is visible only when there are no matches.
        _chaxun_tishi_lbl.SetActive(list == null || list.Count == 0);
    }

    /// <summary>
    /// 异步初始化列表
    /// </summary>
    /// <returns></returns>
    IEnumerator InitList()
    {
        if (mIsInit) {
            yield break;
        }
        int index = 0;
        // With post-increment the loop runs mMaxShowCount times and names the rows 1 to 6.
        // UpdateListView renames them from 0 right after this.
        while (index++ < mMaxShowCount)
        {
            NGUITools.AddChild(_jiaru_Grid.gameObject, _zongPai_Item).name = Utils.getFourStrByZero(index);
        }
        mIsInit = true;
    }
	IEnumerator UpdateListView()
    {
        // Taken from the parsed list, so SaxZongPaiInfo must run before this, as busiFinish does.
        mDataCount = _allZongPaiInfo_list.Count;

        // 异步调用 防止卡顿
        yield return StartCoroutine(InitList());
       
        int i = 0;
		int imax = _jiaru_Grid.transform.childCount;
		// For example, with 3 guilds rows 0 to 2 are filled and rows 3 to 5 are hidden. With 20
		// guilds all six rows show guilds 0 to 5.
		while(i<imax)
        {
            GameObject item = _jiaru_Grid.transform.GetChild(i).gameObject;
            item.name = Utils.getFourStrByZero(i);
            item.SetActive(i < mDataCount);
            if(i < mDataCount)
            {
                addZongPaiItem(item,i);
            }
            i++;
        }
        // maxCount holds the full data count, not the six rows, and OnChangeItem lets the grid ask
        // for any row to be refilled.
        _jiaru_Grid.Call = OnChangeItem;
        _jiaru_Grid.maxCount = mDataCount;
        // Sorting by name keeps the rows in data order, because the names are zero-padded indexes.
        _jiaru_Grid.SortAlphabetically();
        TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_jiaru_Grid.gameObject);
        taim.mIsCull = true;
        taim.Play (true,true);
    }

    /// <summary>
    /// 改变Item的内容
    /// </summary>
    /// <param name="go"></param>
    void OnChangeItem(GameObject go)
    {
        // The row name is the data index, and rows past the data count are left unchanged.
        int index1 = Utils.str2Int(go.name);
        if(index1 >= mDataCount)
        {
            return;
        }
        addZongPaiItem(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// index must be a valid position in _allZongPaiInfo_list. Each call reuses _item_afw for the
    /// row and hooks ButtonClick, so the row's apply button is handled there.
    /// </summary>
    void addZongPaiItem(GameObject item, int index) {
        ZongPaiXinXi zp_info = _allZongPaiInfo_list[index];
        _item_afw = AutoFindWidget.Get(item);
        _item_afw.setCallBack(ButtonClick);
        _item_afw.MyGetComponentByName<UISprite>("shenqingjiaru_btn").transform.GetChild(0).name = zp_info.id;
        UISprite tubiao             = _item_afw.MyGetComponentByName<UISprite>("title_icon");
        UILabel zpname_lbl          = _item_afw.MyGetComponentByName<UILabel>("zongpai_name");
        UILabel rennum_lbl          = _item_afw.MyGetComponentByName<UILabel>("zongpai_renshu");
        UILabel zpxuanyan_lbl       = _item_afw.MyGetComponentByName<UILabel>("zongpaixuanyan");
        UILabel limitLevel_lbl     = _item_afw.MyGetComponentByName<UILabel>("dengjixianding");

        tubiao.spriteName = zp_info.icon;
        zpname_lbl.text = zp_info.name;
        // The member count is shown against a fixed 50.
        rennum_lbl.text = zp_info.num + "/50";
        zpxuanyan_lbl.text = zp_info.zpXuanYan;
        // The level is wrapped in an NGUI color tag: [ff8000] sets the color and [-] restores it.
        limitLevel_lbl.text = "等级限定：[ff8000]" + zp_info.limitLevel + "[-]";
    }

    /// <summary>
    /// 查询宗派,返回的键值对
    /// </summary>
    /// <param name="result"></param>
    public void SaxZongPaiInfo(List<string> result)
    {
        // Each record must have at least six '_'-separated fields. For example,
        // "12_ic_Name_8_Hi_30" gives id 12, icon ic, name Name, num 8, declaration Hi and level
        // 30.
        _allZongPaiInfo_list.Clear();
        ZongPaiXinXi zp_info = null;
        for (int i = 0, max = result.Count; i < max; i++)
        {
            zp_info = new ZongPaiXinXi();
            string[] zp_list = result[i].Split('_');
            zp_info.id = zp_list[0];
            zp_info.icon = zp_list[1];
            zp_info.name = zp_list[2];
            zp_info.num = zp_list[3];
            zp_info.zpXuanYan = zp_list[4];
            zp_info.limitLevel = zp_list[5];
            _allZongPaiInfo_list.Add(zp_info);
        }
    }
    public void showZongPaiIconSelDialog() {
        // The dialog gets one cell per entry of DBData.HaveOpenDiziList, each using that entry's
        // ImageID as its sprite.
        List<Dizi> list_dizi = DBData.HaveOpenDiziList;
        GameObject Dialog = showDialog("DQ_ZongPaiSelIcon");
        AutoFindWidget afw = AutoFindWidget.Get(Dialog);
        afw.setCallBack(go =>{
            if (go.name == "close_btn")
            {
                closeDlgDialog();
            }
        });
        UIScrollView _uisv = afw.MyGetComponentByName<UIScrollView>("Scroll View");
        UIGrid _grid = afw.MyGetComponentByName<UIGrid>("Grid");
        GameObject item = afw.MyGetComponentByName<Transform>("item").gameObject;
        Dizi dizi = null;
        for (int i = 0, max = list_dizi.Count; i < max; i++) {
            Transform _trans = NGUITools.AddChild(_grid.gameObject, item).transform;
            // The cell name is the list index, and the click handler parses it back to find the
            // picked entry.
            _trans.name = Utils.getFourStrByZero(i);
            dizi = list_dizi[i];
            _trans.Find("gen").GetComponent<UISprite>().spriteName = dizi.ImageID;
            _trans.Find("xuanzhong").gameObject.SetActive(dizi.GenId == sel_gen_id);
            _trans.gameObject.SetActive(true);
            GetEventListener (_trans.gameObject).onClick = (go1) => 
            {
                // A pick sets the create panel's icon and both selection fields, then closes the
                // dialog.
                dizi = list_dizi[Utils.str2Int(go1.name)];
                _chuangjian_icon.spriteName =  dizi.ImageID;
                sel_icon_id = dizi.ImageID;
                sel_gen_id = dizi.GenId;
                closeDlgDialog();
            };
        }
        _grid.Reposition();
        // The template cell is destroyed only after every cell has been cloned from it.
        UnityEngine.Object.Destroy (item);
    }
}

/// <summary>
/// 宗派 — 信息
/// </summary>
public class ZongPaiXinXi {
    public string name;
    public string id;
    public string icon;
    public string num;
    public string zpXuanYan;
    public string limitLevel;
}
