/*
 * Queries the sect's loot when the panel is enabled and parses the reply into stages, each with
 * items that carry a queue of member applications. It then lets the user page through stages and
 * hand one item to one applicant. sendType records which request is pending, so busiFinish knows
 * whether the reply is the initial query or an assignment result. curGuankaIndex, curGoodsIndex
 * and _duilie_index tie the clicked rows to that reply. Both lists reuse a fixed set of grid rows
 * whose GameObject names are read back as data indexes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 宗派-战利品
/// </summary>
public class ZongPaiZhanliPinBehaviour : BaseMonoBehaviour
{

    /// <summary>
    /// One stage's id plus only those items that had at least one application in the query reply.
    /// </summary>
    class GuankaInfo
    {
        public string guankaID;
        public List<ZhanLiPinInfo> goodsList = new List<ZhanLiPinInfo>();
    }

    /// <summary>
    /// Tells busiFinish how to interpret the next reply; set just before each request is sent.
    /// </summary>
    private enum SendType
    {
        QueryAll,
        FenPei,
    }
    private bool initQueryFail = true;
    private SendType sendType;
    /// <summary>
    /// Set after a successful assignment; both assignment buttons then refuse further use while
    /// this component lives.
    /// </summary>
    private bool yiFenPei;

    private UIPanel mDlgPanel;
    private Transform mTran;
    private Transform mTranGoods;       //货物清单
    private Transform mTranPlayers;     //队列玩家
    private GameObject mItemGoods;      //战利品项
    private GameObject mItemPlayer;     //玩家项
    private UIScrollView mSvGoods;      //战利品滑动
    private UIBetterGrid mBGridGoods;
    private UIScrollView mSvPlayers;    //玩家滑动
    private UIBetterGrid mBGridPlayers;
    private UILabel mLbFanye;
    private UILabel mLbGuanka;

    private UIPanel _uisv_panel;
    private UIPanel _uisv_panel2;

    #region  //战利品列表

    //数据状态
    private int mDataCount = 0;
    //是否初始化
    private bool mIsInit = false;
    /// <summary>
    /// Both indexes stay -1 until data arrives; curGoodsIndex is set only when an item's assign
    /// button is pressed.
    /// </summary>
    int curGuankaIndex = -1;
    int curGoodsIndex = -1;
    //展示的数据
    private List<ZhanLiPinInfo> showList = null;
    private List<GuankaInfo> guankaList = new List<GuankaInfo>();
    //最大展示个数
    int mMaxShowCount = 6;

    #endregion


    /// <summary>
    /// Position in the applicant queue of the member being assigned; busiFinish removes that entry
    /// after success.
    /// </summary>
    int _duilie_index = -1;


    #region//队列

    //数据状态
    private int mDataCount2 = 0;
    //是否初始化
    private bool mIsInit2 = false;
    //展示的数据
    private List<ZongPaiMemberInfo> showList2 = null;
    //最大展示个数
    int mMaxShowCount2 = 6;

    #endregion

    void Awake()
    {
        mTran = this.transform;
        mDlgPanel = this.GetComponent<UIPanel>();
        mTranGoods = mTran.Find("Auto/Goods");
        mTranPlayers = mTran.Find("Auto/Players");
        mItemGoods = mTran.Find("Auto/goods_Item").gameObject;
        mItemPlayer = mTran.Find("Auto/player_Item").gameObject;
        mSvGoods = mTranGoods.Find("svGoods").GetComponent<UIScrollView>();
        mSvPlayers = mTranPlayers.Find("svPlayers").GetComponent<UIScrollView>();
        _uisv_panel = mSvGoods.GetComponent<UIPanel>();
        _uisv_panel2 = mSvPlayers.GetComponent<UIPanel>();
        mBGridGoods = mSvGoods.transform.Find("Grid").GetComponent<UIBetterGrid>();
        mBGridPlayers = mSvPlayers.transform.Find("Grid").GetComponent<UIBetterGrid>();
        mLbFanye = mTranGoods.Find("fanye/Label").GetComponent<UILabel>();
        mLbGuanka = mTranGoods.Find("guankaName").GetComponent<UILabel>();

        GetEventListener(mTran.Find("Auto/exit_btn").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTranPlayers.Find("btnBack").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTranGoods.Find("fanye/btn0").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTranGoods.Find("fanye/btn1").gameObject).onClick = ButtonOnClick;

    }

    /// <summary>
    /// Each enable starts a fresh query; the panel's contents are built only when the reply reaches
    /// InitWithQueryResult.
    /// </summary>
    void OnEnable()
    {
        sendType = SendType.QueryAll;
        showProcess();
        SendWCFRequest(22, 31, Utils.str2Int(getGroupId()), getMacAddress());
    }

    /// <summary>
    /// The reply body is used only for the query; for an assignment, success alone triggers the
    /// local update.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        switch (sendType)
        {
            case SendType.QueryAll:
                InitWithQueryResult(result);
                break;
            case SendType.FenPei:
                showToast("分配成功！");
                // Clearing mIsInit2 makes showDuilie rebuild the player rows for the queue that is
                // one entry shorter.
                mIsInit2 = false;
                guankaList[curGuankaIndex].goodsList[curGoodsIndex].shenqing_list.RemoveAt(_duilie_index);
                yiFenPei = true;
                showDuilie();
                break;
        }
    }

    /// <summary>
    /// Parses the query reply. It assumes at least two leading entries, which are dropped;
    /// RemoveRange throws if fewer exist. Each remaining entry is "stage#item|item...", each item
    /// is "id*num_count_queue", and the queue is ';'-separated members of six comma fields.
    /// Example: "s1#101*3_2_7,a,10,2,z,1" gives stage s1 with item 101, num 3, 2 assignable, and
    /// one applicant with id 7.
    /// </summary>
    void InitWithQueryResult(List<string> result)
    {
        result.RemoveRange(0, 2);
        if (result.Count == 0)
        {
            showToast("没有可分配的战利品！");
            closeDlgDialog();
            return;
        }
        bool _isNoGoods = true;
        foreach (string item in result)
        {
            string[] strs = item.Split('#');
            // A stage with nothing after '#' has no items and is skipped entirely.
            if (strs[1] == string.Empty)
            {
                continue;
            }
            string gid = strs[0];
            string[] goods_strs = strs[1].Split('|');
            bool _isTongguan = true;
            GuankaInfo guanka_info = new GuankaInfo();
            guanka_info.guankaID = gid;
            foreach (string goods_info in goods_strs)
            {
                string[] g_info = goods_info.Split('_');
                // Items with an empty queue are dropped, so every listed item has at least one
                // applicant.
                if (g_info[2] == string.Empty)
                {
                    continue;
                }
                _isNoGoods = false;
                _isTongguan = false;
                ZhanLiPinInfo _d_info = new ZhanLiPinInfo();
                guanka_info.goodsList.Add(_d_info);
                string[] g_strs = g_info[0].Split('*');
                _d_info.id = g_strs[0];
                _d_info.num = g_strs[1];
                _d_info.keFenpeiNum = g_info[1];
                string[] dui_strs = g_info[2].Split(';');
                foreach (string item2 in dui_strs)
                {
                    string[] dui_ = item2.Split(',');
                    ZongPaiMemberInfo _sq_info = new ZongPaiMemberInfo();
                    _d_info.shenqing_list.Add(_sq_info);
                    _sq_info.id = dui_[0];
                    _sq_info.name = dui_[1];
                    _sq_info.level = dui_[2];
                    _sq_info.rank = dui_[3];
                    _sq_info.zhujiaoId = dui_[4];
                    _sq_info.zhiwei = dui_[5];
                }


            }
            // A stage is kept only if at least one of its items had applicants.
            if (!_isTongguan)
            {
                guankaList.Add(guanka_info);
            }
        }
        // Reached when every stage was skipped, so there is nothing to show even though the reply
        // was non-empty.
        if (_isNoGoods)
        {
            showToast("没有可分配的战利品！");
            closeDlgDialog();
            return;
        }

        mDlgPanel.alpha = 1;
        mTranGoods.gameObject.SetActive(true);
        //关卡初始化
        curGuankaIndex = 0;
        showGuanka();
    }

    #region 战利品展示
    /// <summary>
    /// Shows the stage at curGuankaIndex: sets its name and the "n/total" page label, then points
    /// the goods grid at that stage's item list. The rows are built only while mIsInit is false.
    /// </summary>
    void showGuanka(bool isNeedAnim = true)
    {
        string gid = guankaList[curGuankaIndex].guankaID;
        mLbGuanka.text = GuanKaBehaviour.BigBarrierData[gid].BigBarrierName;
        mLbFanye.text = (curGuankaIndex + 1) + "/" + guankaList.Count;

        //初始化数据
        showList = guankaList[curGuankaIndex].goodsList;
        mDataCount = showList.Count;
        mBGridGoods.maxCount = mDataCount;

        if (!mIsInit)
        {
            _uisv_panel.alpha = 0;//禁止修改
            PublicFuntion.trimChild(mBGridGoods.transform);
            int i = 0;

            // The body runs mMaxShowCount times, with i from 1 to 6 inside it when the row names
            // are set.
            while (i++ < mMaxShowCount)
            {
                GameObject g = NGUITools.AddChild(mBGridGoods.gameObject, mItemGoods);

                g.name = Utils.getFourStrByZero(i);
            }
            mBGridGoods.Call = OnChangeItem;
            mBGridGoods.SortAlphabetically();
            mIsInit = true;
        }

        // With animation, the panel is hidden and the tween replays the rows. Without it, the
        // current scroll position and clip offset are saved around ResetPosition so the view does
        // not jump, then the rows are rewrapped.
        if (isNeedAnim)
        {
            _uisv_panel.alpha = 0;//禁止修改
            TweenAnimation _ta = mBGridGoods.gameObject.GetOrAddComp<TweenAnimation>();
            _ta.mIsCull = true;
            _ta.Play(true, true);
        }
        else
        {
            Vector3 scrollViewPos = _uisv_panel.transform.localPosition;
            Vector2 scrollViewOffset = _uisv_panel.clipOffset;

            mBGridGoods.ResetPosition();

            _uisv_panel.transform.localPosition = scrollViewPos;
            _uisv_panel.clipOffset = scrollViewOffset;
            mBGridGoods.WrapContent();
        }
    }

    /// <summary>
    /// Grid callback for each row; the row's name gives the data index, and rows past the end of
    /// the data are left unfilled.
    /// </summary>
    void OnChangeItem(GameObject go)
    {
        int _dataIndex = Utils.str2Int(go.name);
        if (_dataIndex >= mDataCount)
        {
            return;
        }
        addGoodsItem(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// Fills one row with the item's icon, the assignable count and the number of applicants. The
    /// assign button's parent is this row, so its name later yields curGoodsIndex.
    /// </summary>
    private void addGoodsItem(GameObject item, int index)
    {
        ZhanLiPinInfo _info = showList[index];
        addGetgoodsItemValue(item.transform.Find("Item").gameObject, _info.id, _info.num, false, null, null);
        item.transform.Find("lbl_num").GetComponent<UILabel>().text = "共有" + _info.keFenpeiNum + "件  " + _info.shenqing_list.Count + "人申请";
        GetEventListener(item.transform.Find("btn_Shoudongfenpei").gameObject).onClick = ButtonOnClick;
    }
    #endregion

    /// <summary>
    /// Shows the applicant queue of the selected item. It follows the same build-once,
    /// animate-or-keep-position pattern as showGuanka, using the second grid and panel.
    /// </summary>
    private void showDuilie(bool isNeedAnim = true)
    {
        //初始化数据
        showList2 = guankaList[curGuankaIndex].goodsList[curGoodsIndex].shenqing_list;
        mDataCount2 = showList2.Count;
        mBGridPlayers.maxCount = mDataCount2;

        if (!mIsInit2)
        {
            _uisv_panel2.alpha = 0;//禁止修改
            PublicFuntion.trimChild(mBGridPlayers.transform);
            int i = 0;

            while (i++ < mMaxShowCount2)
            {
                GameObject g = NGUITools.AddChild(mBGridPlayers.gameObject, mItemPlayer);

                g.name = Utils.getFourStrByZero(i);
            }
            mBGridPlayers.Call = OnChangeItem2;
            mBGridPlayers.SortAlphabetically();
            mIsInit2 = true;
        }

        if (isNeedAnim)
        {
            _uisv_panel2.alpha = 0;//禁止修改
            TweenAnimation _ta = mBGridPlayers.gameObject.GetOrAddComp<TweenAnimation>();
            _ta.mIsCull = true;
            _ta.Play(true, true);
        }
        else
        {
            Vector3 scrollViewPos = _uisv_panel2.transform.localPosition;
            Vector2 scrollViewOffset = _uisv_panel2.clipOffset;

            mBGridPlayers.ResetPosition();

            _uisv_panel2.transform.localPosition = scrollViewPos;
            _uisv_panel2.clipOffset = scrollViewOffset;
            mBGridPlayers.WrapContent();
        }
    }

    /// <summary>
    /// Row callback for the player grid; it ignores rows whose name index is at or past the queue
    /// length.
    /// </summary>
    void OnChangeItem2(GameObject go)
    {
        int _dataIndex = Utils.str2Int(go.name);
        if (_dataIndex >= mDataCount2)
        {
            return;
        }
        addPlayerItem(go, Utils.str2Int(go.name));
    }

    private void addPlayerItem(GameObject item, int index)
    {
        ZongPaiMemberInfo info = showList2[index];
        AutoFindWidget _awf = AutoFindWidget.Get(item);
        _awf.MyGetComponentByName<UILabel>("juese_name").text = info.name;
        _awf.MyGetComponentByName<UISprite>("title").spriteName = "vip_kuang_rank_" + info.rank;
        _awf.MyGetComponentByName<UILabel>("dengji_lbl").text = info.level;
        _awf.MyGetComponentByName<UISprite>("title_icon").spriteName = info.zhujiaoId;
        // The rank shown is the list index plus one, so the first applicant shows 1.
        _awf.MyGetComponentByName<UILabel>("lbl_paiming").text = (index + 1).ToString();
        GetEventListener(item.transform.Find("btnFenpei").gameObject).onClick = ButtonOnClick;
    }

    void ButtonOnClick(GameObject go)
    {
        print("click " + go.name);
        switch (go.name)
        {
            case "btn0": //上一个战利品
                if (curGuankaIndex > 0)
                {
                    curGuankaIndex--;
                    // Clearing mIsInit forces the goods rows to be rebuilt for the new stage's
                    // list.
                    mIsInit = false;
                    showGuanka();
                    mLbFanye.text = (curGuankaIndex + 1) + "/" + guankaList.Count;
                }
                break;
            case "btn1": //下一个战利品
                if (curGuankaIndex < guankaList.Count - 1)
                {
                    curGuankaIndex++;
                    mIsInit = false;
                    showGuanka();
                    mLbFanye.text = (curGuankaIndex + 1) + "/" + guankaList.Count;
                }
                break;
            case "btn_Shoudongfenpei":  //手动分配
                if (yiFenPei)
                {
                    showToast("一天只能手动分配一次！");
                    return;
                }
                mTranGoods.gameObject.SetActive(false);
                mTranPlayers.gameObject.SetActive(true);
                // The clicked button sits directly under its row, so the row's name is the item
                // index in the current stage.
                curGoodsIndex = Utils.str2Int(go.transform.parent.name);
                showDuilie();

                break;
            case "btnFenpei":   //分配战利品
                if (yiFenPei)
                {
                    showToast("一天只能手动分配一次！");
                    return;
                }
                GameObject dlg = showDialog(DialogNameType.LKL_YesOrNo.ToString());
                dlg.transform.Find("AutoScale/info").GetComponent<UILabel>().text = "一天只能分配一次，确定要分配么？";
                // The handler captures go, the clicked player row's button. The queue index is
                // read from its parent's name only when YES is pressed, and stored so busiFinish
                // removes that same entry.
                GetEventListener(dlg.transform.Find("AutoScale/YES").gameObject).onClick = delegate(GameObject gogogo)
                {
                    closeDialog(dlg);
                    sendType = SendType.FenPei;
                    showProcess();
                    GuankaInfo g_info = guankaList[curGuankaIndex];
                    ZhanLiPinInfo goods_info = g_info.goodsList[curGoodsIndex];
                    _duilie_index = Utils.str2Int(go.transform.parent.name);
                    ZongPaiMemberInfo member_info = goods_info.shenqing_list[_duilie_index];
                    // The item is sent as "id*num", followed by the member id and the stage id.
                    string _goods = goods_info.id + "*" + goods_info.num;
                    string[] req = {_goods, member_info.id, g_info.guankaID };
                    SendWCFRequest(22, 25, Utils.str2Int(getGroupId()), getMacAddress(), req);
                };
                GetEventListener(dlg.transform.Find("AutoScale/NO").gameObject).onClick = delegate(GameObject g0)
                {
                    closeDialog(dlg);
                };
                break;
            case "btnBack":
                mTranGoods.gameObject.SetActive(true);
                mTranPlayers.gameObject.SetActive(false);
                break;
            case "exit_btn":
                closeDialog(gameObject);
                break;
        }
    }

    /// <summary>
    /// Fills a shared item cell from whatever Utils.GetOrAddCommonInfo returns, branching on the
    /// runtime type of that object. The "dzt_bg" overlay is hidden first and shown again only for
    /// the EquDuanZaoInfo case. If the object matches none of the types, nothing but that overlay
    /// is changed. The name label lives on the cell's parent, not on the cell itself.
    /// </summary>
    private void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null, bool isShowName = true)
    {
        object _o = Utils.GetOrAddCommonInfo(id, num, flag, only_ID, only_GenCodeID);

        Transform trans = item.transform;
        UISprite _icon = trans.Find("icon").GetComponent<UISprite>();
        UILabel _num = trans.Find("num_bg/num_lbl").GetComponent<UILabel>();
        GameObject _bg = trans.Find("num_bg").gameObject;
        GameObject _suipian = trans.Find("suipian").gameObject;
        UISprite _vip = trans.Find("vip_kuang").GetComponent<UISprite>();
        UISprite _vipBG = trans.Find("vip_kuang/black_bg").GetComponent<UISprite>();
        UISprite _paikuang = trans.Find("kuang").GetComponent<UISprite>();
        Transform _bg2 = trans.Find("dzt_bg");
        if (_bg2 != null)
        {
            _bg2.gameObject.SetActive(false);
        }



        if (_o is GoodsInfo)
        {
            _suipian.SetActive(false);
            _bg.SetActive(true);
            _num.text = num;
            _vip.gameObject.SetActive(false);
            GoodsInfo _goodsInfo = _o as GoodsInfo;
            SetImage(_icon, Good_IconAtlas, _goodsInfo.ImageID);
            setEquKuangSprite(_paikuang, _o);
            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = _goodsInfo.name;
            }
        }
        else if (_o is EquInfo)
        {
            EquInfo _equInfo = _o as EquInfo;
            SetImage(_icon, Equ_IconAtlas, _equInfo.EquID);
            _suipian.SetActive(false);
            _bg.SetActive(true);
            _num.text = num;
            _vip.gameObject.SetActive(false);
            setEquKuangSprite(_paikuang, _o);
            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = _equInfo.EquName;
            }
        }
        else if (_o is EquDuanZaoInfo)   //打造装备
        {
            EquDuanZaoInfo _duanzao_equInfo = _o as EquDuanZaoInfo;
            EquInfo _equInfo = DBData.Equ_Base_Dics[_duanzao_equInfo.resultEquId];
            SetImage(_icon, Equ_IconAtlas, _equInfo.EquID);
            _suipian.SetActive(false);
            _bg.SetActive(true);
            _num.text = num;
            _vip.gameObject.SetActive(false);
            setEquKuangSprite(_paikuang, _equInfo);
            if (_bg2 == null)
            {
                UISprite _sp = NGUITools.AddChild(trans.gameObject, _icon.gameObject).GetComponent<UISprite>();
                _sp.name = "dzt_bg";
                SetImage(_sp, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg");
                _sp.height = _sp.width = 75;
                _icon.depth += 3;
            }
            else
            {
                _bg2.gameObject.SetActive(true);
            }
            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = _duanzao_equInfo.name;
            }
        }
        else if (_o is Dizi)
        {
            Dizi _geninfo = _o as Dizi;
            SetImage(_icon, Gen_IconAtlas, _geninfo.ImageID);
            _suipian.SetActive(false);
            _bg.SetActive(true);
            _num.text = num;
            _paikuang.gameObject.SetActive(false);
            _vip.gameObject.SetActive(true);
            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = _geninfo.GenName;
            }
            // With VIP above zero the frame uses the "vip_kuang_rank_" sprite at size 90;
            // otherwise it uses "kuang_rank_" at size 85.
            if (getVip() > 0)
            {
                _vip.spriteName = "vip_kuang_rank_" + _geninfo.GenRank;
                int _size = 90;
                _paikuang.height = _size;
                _vip.width = _size;
            }
            else
            {
                _vip.spriteName = "kuang_rank_" + _geninfo.GenRank;
                int _size = 85;
                _paikuang.height = _size;
                _vip.width = _size;
            }
        }
        else if (_o is HunPoInfo)
        {
            HunPoInfo _hunpoInfo = _o as HunPoInfo;
            Dizi _geninfo = DBData.Dizi_Base_Dics[_hunpoInfo.SoulGenID];
            SetImage(_icon, Gen_IconAtlas, _geninfo.ImageID);
            _suipian.SetActive(true);
            _bg.SetActive(true);
            _num.text = num;
            _paikuang.gameObject.SetActive(false);
            _vip.gameObject.SetActive(true);
            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = _geninfo.GenName + "魂魄";
            }
            if (getVip() > 0)
            {
                _vip.spriteName = "vip_kuang_rank_" + _geninfo.GenRank;
                int _size = 90;
                _paikuang.height = _size;
                _vip.width = _size;
            }
            else
            {
                _vip.spriteName = "kuang_rank_" + _geninfo.GenRank;
                int _size = 85;
                _paikuang.height = _size;
                _vip.width = _size;
            }
        }
        else if (_o is QiangInfo)
        {
            QiangInfo _qiang = _o as QiangInfo;
            EquInfo _equInfo = DBData.Equ_Base_Dics[_qiang.id];
            SetImage(_icon, Equ_IconAtlas, _equInfo.EquID);
            _suipian.SetActive(true);
            _bg.SetActive(true);
            _num.text = num;
            _vip.gameObject.SetActive(false);
            setEquKuangSprite(_paikuang, _equInfo);
            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = _equInfo.EquName + "碎片";
            }
        }
    }
}
