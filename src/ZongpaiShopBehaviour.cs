/*
 * Runs a shop list that serves two market tabs, chosen by the parent object's name
 * ("Market_packs", "Market_props"), and a sect shop chosen by isZongpaiShop. OnEnable starts
 * InitView, which caches widgets once, then doThenLogic draws the goods from a static per-shop
 * list or requests them from the server. Every request goes through the private SendWCFRequest
 * overload, which stores its kind in m_type; busiFinish parses the reply by that kind and redraws
 * through Store_InfoFunc. Buying is two steps: ItemOnclick stores an m_isbuy closure, and
 * busiFinish runs it only after a successful buy reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZongpaiShopBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Request kinds stored in m_type: Store_Info loads the goods, Store_Fulsh refreshes them and
    /// Store_Buy buys one.
    /// </summary>
    public const int Store_Info = 1;
    private bool IsInitFinish;
    /// <summary>
    /// Set by every send and read by busiFinish to choose how to parse the reply.
    /// </summary>
    private int m_type;//1为初始化	2为刷新	3购买
    private GameObject Grid;
    private GameObject _item;
    private UILabel fulsh_money; //刷新金钱
    private UILabel _shuaxin_lbl;
    private UILabel _dangqian_lbl;
    private GameObject xiangshang;
    private GameObject xiangxia;
    private GameObject _updata_btn; //刷新按钮
    private AutoFindWidget _all_afw;
    private AutoFindWidget _item_afw;
    private GameObject[] Itme = new GameObject[6];
    /// <summary>
    /// These lists and shuaxinTimes are static, so goods survive the dialog being closed and
    /// reopened; doThenLogic redraws from a non-empty list instead of requesting again.
    /// </summary>
    private static List<string> Goods_Info = new List<string>();//商品信息
    private static List<string> HeiShi_Info = new List<string>();//商品信息
    private static List<string> ZongpaiGoods_Info = new List<string>();//商品信息
    /// <summary>
    /// Today's refresh count from the sect shop reply (result[4]); shown in the refresh
    /// confirmation text.
    /// </summary>
    private static string shuaxinTimes = "0";
    private UISprite _jiage;
    private UILabel djs_lbl;
    public const int Store_Fulsh = 2;
    public const int Store_Buy = 3;

    private UIScrollBar usb;
    private UIScrollView usv;
    private static Dictionary<string, int> agl;
    /// <summary>
    /// Set by ItemOnclick for the item being bought and run by busiFinish after a successful buy.
    /// </summary>
    private IsBuy m_isbuy;
    private Transform mTransform;


    private UILabel titleLabel;
    private UILabel shuaxin;
    public bool isZongpaiShop;

    private delegate void IsBuy();        //是否购买

    private void OnEnable()
    {
        // Set on every enable before InitView runs; the parent-name tests come before this flag in
        // each if-else chain, so the two market tabs still take their own branches there.
        isZongpaiShop = true;
        
        mTransform = transform;
        
        if (isZongpaiShop)
        {
            print("zongpaiShop!!!");
            GetEventListener(transform.Find("btn_quit").gameObject).onClick = delegate { closeDlgDialog(null); };
        }
        
        // Started each enable; widget lookups inside are guarded, but doThenLogic runs every time.
        StartCoroutine(InitView());
    }

    IEnumerator InitView()
    {
        //等待InitUI方法执行完毕，再执行DoThen方法
        _all_afw = AutoFindWidget.Get(mTransform.gameObject);
        // Waiting on the inner coroutine ensures Grid, the labels and the scroll view are assigned
        // before doThenLogic reads them.
        yield return StartCoroutine(InitViewByEnumerator());
        doThenLogic();
    }
    private IEnumerator InitViewByEnumerator()
    {
        // The flag is set at the start, so a second enable skips all lookups and event wiring.
        if(!IsInitFinish){
            IsInitFinish = true;
            Grid = _all_afw.MyGetComponentByName<UIGrid>("Grid").gameObject;
            _updata_btn = _all_afw.MyGetComponentByName<UISprite>("update").gameObject;
            usv = _all_afw.MyGetComponentByName<UIScrollView>("Scroll View");
            usb = usv.gameObject.GetComponent<UIScrollBar>();
            this._shuaxin_lbl = this._all_afw.MyGetComponentByName<UILabel>("shuaxin_lbl");
            if (isZongpaiShop)
            {
                // Holds the player's current sect reward points; the refresh check and the buy
                // deduction parse it as a number.
                _dangqian_lbl = transform.Find("topInfo/dangqian_lbl").GetComponent<UILabel>();
            }

            xiangshang = _all_afw.MyGetComponentByName<UISprite>("xiangshang").gameObject;
            xiangxia = _all_afw.MyGetComponentByName<UISprite>("xiangxia").gameObject;
            xiangshang.SetActive(false);
            xiangxia.SetActive(false);
            titleLabel = _all_afw.MyGetComponentByName<UILabel>("titleLabel");
            shuaxin = _all_afw.MyGetComponentByName<UILabel>("shuaxin");


            if (titleLabel!=null)
            {
                // Below VIP 9 the label becomes a countdown, and the label itself is handed to a
                // ShangHuiBehaviour found in the scene; from VIP 9 on it shows a fixed refresh
                // time.
                if (getVip() < 9)
                {
                    titleLabel.text = "剩余时间:";
                    shuaxin.text = "00:00:00";
                    FindObjectOfType<ShangHuiBehaviour>().heishiLabel = shuaxin;
                }
                else
                {
                    titleLabel.text = "下次刷新时间:";
                    if (!isZongpaiShop)
                    {
                        shuaxin.text = "今日21:30";
                    }
                    else
                    {
                        shuaxin.text = "今日21:00";
                    }
                }
            }

         
            // Arrows appear only when the grid has more than 7 children. At the top (value below
            // 0.2) only the down arrow shows, past 0.8 only the up arrow, and in between both; a
            // value of 0.5 shows both.
            usv.onDragFinished = () => {
                if (Grid.transform.childCount > 7) {
                    if (usb.value < 0.2f) {
                        xiangshang.SetActive(false);
                        xiangxia.SetActive(true);
                    } else if (usb.value > 0.8f) {
                        xiangshang.SetActive(true);
                        xiangxia.SetActive(false);
                    } else {
                        xiangshang.SetActive(true);
                        xiangxia.SetActive(true);
                    }
                }
            };
            // The handler switches on the clicked object's name and only acts on "update".
            GetEventListener(_updata_btn).onClick = ButtonOnclick;
        }
        yield return 0;
    }


    /// <summary>
    /// For each shop, a cached list with at most one grid child is drawn at once, while an empty
    /// list sends a Store_Info request (codes 18/7, 18/4 or 18/10) and drawing waits for the reply.
    /// </summary>
    void doThenLogic() {
        if (mTransform.parent.name == "Market_packs") {
            if (HeiShi_Info.Count > 0) {
                if (Grid.transform.childCount <= 1) {
                    Store_InfoFunc();
                    StartCoroutine(HuoDongBehaviour.Set_Alpha(gameObject.GetComponent<UIWidget>(), 0.1f, 0.3f));
                }
            } else {
                SendWCFRequest(Store_Info, 18, 7);
            }
        } else if (mTransform.parent.name == "Market_props") {
            if (Goods_Info.Count > 0) {
                if (Grid.transform.childCount <= 1) {
                    Store_InfoFunc();
                    StartCoroutine(HuoDongBehaviour.Set_Alpha(gameObject.GetComponent<UIWidget>(), 0.1f, 0.3f));
                }
            } else {
                SendWCFRequest(Store_Info, 18, 4);
            }
        } else if (isZongpaiShop)
        {
            if (ZongpaiGoods_Info.Count > 0)
            {
                if (Grid.transform.childCount <= 1)
                {
                    Store_InfoFunc();
                }
            }
            else
            {
                SendWCFRequest(Store_Info, 18, 10);
            }
        }
    }

    //刷新按钮
    private void ButtonOnclick(GameObject go) {
        switch (go.name) {
            case "update":
                
                // The refresh cost is read back from the label text; the market tabs compare it
                // with gold, the sect shop with the points in _dangqian_lbl, so points "120"
                // against a cost "50" passes.
                bool isEnough = getGold() >= Utils.str2Int(_shuaxin_lbl.text);
                if (isZongpaiShop)
                {
                    isEnough = Utils.str2Int(_dangqian_lbl.text) >= Utils.str2Int(_shuaxin_lbl.text);
                }
                if (isEnough) {
                    if (mTransform.parent.name == "Market_packs") {
                        SendWCFRequest(Store_Fulsh, 18, 9);
                    } else if (mTransform.parent.name == "Market_props") {
                        SendWCFRequest(Store_Fulsh, 18, 6);
                    }
                    else if (isZongpaiShop)
                    {
                        // The sect shop asks for confirmation first; only YES sends the 18/12
                        // refresh, and both buttons close the dialog.
                        GameObject dlg = showDialog("LKL_YesOrNo", "Prefabs/");
                        UILabel info_lbl = dlg.transform.Find("AutoScale/info").GetComponent<UILabel>();
                        info_lbl.text = "  显示一批新物品需耗费"+ _shuaxin_lbl.text + "点宗派奖励点，是否继续？（今日已刷新" + shuaxinTimes + "次）";
                        GetEventListener(dlg.transform.Find("AutoScale/NO").gameObject).onClick = (gg) =>
                        {
                           closeDialog(dlg);         
                        };
                        GetEventListener(dlg.transform.Find("AutoScale/YES").gameObject).onClick = (gg) =>
                        {
                            closeDialog(dlg);
                            SendWCFRequest(Store_Fulsh, 18, 12);
                        };
                                    
                    }
                } else {
                    if (isZongpaiShop)
                    {
                        showToast("奖励点不足!", 1f);
                    }
                    else
                    {
                        showToast("灵石不足!", 1f);
                    }
                }
                break;
        }
    }

    //购买按钮
    private void ItemOnclick(GameObject ob) {
        // The item's name is its position in the current shop list (set in Store_InfoFunc), so it
        // indexes the same list here.
        int index1 = Utils.str2Int(ob.name);
        string[] arrs = null;
        if (mTransform.parent.name == "Market_packs") {
            arrs = HeiShi_Info[index1].Split(';');
        } else if (mTransform.parent.name == "Market_props") {
            arrs = Goods_Info[index1].Split(';');
        }else if (isZongpaiShop)
        {
            arrs = ZongpaiGoods_Info[index1].Split(';');
        }
        // Only the first field of the entry, arrs[0], is sent to the server as the buy parameter.
        string[] _param = new string[] { arrs[0] };
        _item_afw = AutoFindWidget.Get(ob);
        string name = _item_afw.MyGetComponentByName<UILabel>("name").text;

        GameObject dialog = showDialog("ZENRIDEX_QueDingGouMai", "Prefabs/");
        _item_afw = AutoFindWidget.Get(dialog);
        _item_afw.MyGetComponentByName<UILabel>("name").text = name;
        GetEventListener(_item_afw.MyGetComponentByName<UISprite>("exit_btn").gameObject).onClick = delegate { closeDlgDialog(null); };
        // The buy codes are 18/8, 18/5 and 18/11 by shop; the dialog closes right after sending,
        // before any reply.
        GetEventListener(_item_afw.MyGetComponentByName<UISprite>("ok_btn").gameObject).onClick = go => {
            if (mTransform.parent.name == "Market_packs") {
                SendWCFRequest(Store_Buy, 18, 8, _param);
            } else if (mTransform.parent.name == "Market_props") {
                SendWCFRequest(Store_Buy, 18, 5, _param);
            }else if (isZongpaiShop)
            {
                SendWCFRequest(Store_Buy, 18, 11, _param);
            }
            closeDlgDialog(null);
        };

        // Only one pending purchase is remembered: opening another item's dialog replaces this
        // closure, so busiFinish applies the latest one to whichever buy succeeds.
        m_isbuy = () => {
            ob.transform.FindChild("shouQin").gameObject.SetActive(true);
            ob.GetComponent<UIButtonScale>().enabled = false;
            GetEventListener(ob).onClick -= ItemOnclick;
            ob.transform.FindChild("backGround").gameObject.GetComponent<UISprite>().spriteName = "xdh_1";
            if (isZongpaiShop)
            {
                // The sect shop subtracts arrs[2] from the shown points, so 120 points and a field
                // of "30" leave 90.
                int result = Utils.str2Int(_dangqian_lbl.text) - Utils.str2Int(arrs[2]);
                _dangqian_lbl.text = result.ToString();
            }
            else if (arrs[2].Equals("1")) {
                // For the market tabs, arrs[2] "1" selects setGold, and other values select
                // setYinliang; arrs[3] is passed to either.
                setGold(Utils.str2Int(arrs[3]), false);
            } else {
                setYinliang(Utils.str2Int(arrs[3]), false);
            }
        };
    }

    /// <summary>
    /// Stores the request kind before sending so the next busiFinish call can interpret the reply;
    /// it shows the progress indicator each time.
    /// </summary>
    private void SendWCFRequest(int type, int cmd1, int cmd2, string[] _param = null) {
        showProcess();
        m_type = type;
        SendWCFRequest(cmd1, cmd2, int.Parse(getGroupId()), getMacAddress(), _param);
    }
    /// <summary>
    /// Every reply is checked for success as result[0] "1" and result[1] "0"; goods rows start at
    /// result[4], or result[5] for the sect shop, whose header adds points, cost and refresh count.
    /// </summary>
    protected override void busiFinish(List<string> result) {
        List<string> acc = new List<string>();
        switch (m_type) {
            case Store_Info:
                if (result[0].Equals("1") && result[1].Equals("0")) {
                    acc.Clear();
                    var index = 4;
                    if (isZongpaiShop)
                    {
                        index = 5;
                    }
                    // Everything from the start index to the end is a goods row; a reply with no
                    // rows clears the stored list and skips drawing.
                    for (; index < result.Count; index++) {
                        acc.Add(result[index]);
                    }

                    if (mTransform.parent.name == "Market_packs") {
                        _shuaxin_lbl.text = result[2];
                        HeiShi_Info.Clear();
                        HeiShi_Info.AddRange(acc.ToArray());
                        if (HeiShi_Info.Count > 0) {
                            Store_InfoFunc();
                        }
                    } else if (mTransform.parent.name == "Market_props") {
                        _shuaxin_lbl.text = result[2];
                        Goods_Info.Clear();
                        Goods_Info.AddRange(acc.ToArray());
                        if (Goods_Info.Count > 0) {
                            Store_InfoFunc();
                        }
                    }else if (isZongpaiShop)
                    {
                        // Sect shop header: result[2] current points, result[3] refresh cost,
                        // result[4] refresh count.
                        shuaxinTimes = result[4];
                        _shuaxin_lbl.text = result[3];
                        _dangqian_lbl.text = result[2];
                        ZongpaiGoods_Info.Clear();
                        ZongpaiGoods_Info.AddRange(acc.ToArray());
                        if (ZongpaiGoods_Info.Count > 0)
                        {
                            Store_InfoFunc();
                        }
                    }
                    // Fade runs once the goods reply succeeds, whichever shop it was for.
                    StartCoroutine(HuoDongBehaviour.Set_Alpha(gameObject.GetComponent<UIWidget>(), 0.1f, 0.3f));
                }
                break;
            case Store_Fulsh:
                if (result[0].Equals("1") && result[1].Equals("0")) {

                    if (!isZongpaiShop)
                    {
                        // For the market tabs, result[2] is passed to setGold and also written to
                        // the refresh-cost label.
                        setGold(Utils.str2Int(result[2]), false);
                        _shuaxin_lbl.text = result[2];
                    }
                    else
                    {
                        // The sect shop's refresh reply has the same header layout as its goods
                        // reply: points, cost, then the count read below.
                        _dangqian_lbl.text = result[2];
                        _shuaxin_lbl.text = result[3];
                    }      
                    acc.Clear();
                    var index = 4;
                    if (isZongpaiShop)
                    {
                        index = 5;
                    }
                    for (; index < result.Count; index++) {
                        acc.Add(result[index]);
                    }

                    if (mTransform.parent.name == "Market_packs") {
                        HeiShi_Info.Clear();
                        HeiShi_Info.AddRange(acc.ToArray());
                        if (HeiShi_Info.Count > 0)
                        {
                            Store_InfoFunc();
                        }
                    } else if (mTransform.parent.name == "Market_props") {
                        Goods_Info.Clear();
                        Goods_Info.AddRange(acc.ToArray());
                        if (Goods_Info.Count > 0) {
                            Store_InfoFunc();
                        }
                    }
                    else if (isZongpaiShop)
                    {
                        shuaxinTimes = result[4];
                        ZongpaiGoods_Info.Clear();
                        ZongpaiGoods_Info.AddRange(acc.ToArray());
                        if (ZongpaiGoods_Info.Count > 0)
                        {
                            Store_InfoFunc();
                        }
                    }
                } else {
                    // On failure result[1] is shown as a message and the current goods stay as
                    // they are.
                    showToast(result[1]);
                }
                break;
            case Store_Buy:
                if (result[0].Equals("1") && result[1].Equals("0")) {
                    // A successful buy reply with no stored closure shows nothing and updates
                    // nothing.
                    if (m_isbuy != null) {
                        m_isbuy();
                        // result[2] is split on '*' into id and count plus an optional third part,
                        // all passed on to Utils.GetOrAddCommonInfo with true.
                        string[] arrs2 = result[2].Split('*');
                        Utils.GetOrAddCommonInfo(arrs2[0], arrs2[1], true, arrs2.Length > 2 ? arrs2[2] : null);
                        showToast("购买成功!");
                    }
                } else {
                    showToast(result[1]);
                }
                break;
        }
    }

    //显示商店
    private void Store_InfoFunc() {
        // Rebuilds every row from the list of the active shop; each ';'-separated entry is drawn
        // with its last field as the sold flag and the field before it as the price.
        List<string> Goods1_Info = new List<string>();

        for (int t = Grid.transform.childCount - 1; t >= 0; t--) {
            // DestroyImmediate removes the children at once, so the grid is empty before new rows
            // are added and Reposition only sees the new ones.
            DestroyImmediate(Grid.transform.GetChild(t).gameObject);
        }
        _item = Resources.Load<GameObject>("Prefabs/ZENRIDEX_HeiShi_Item");

        if (mTransform.parent.name == "Market_packs") {
            Goods1_Info = HeiShi_Info;
        } else if (mTransform.parent.name == "Market_props") {
            Goods1_Info = Goods_Info;
        }else if (isZongpaiShop)
        {
            Goods1_Info = ZongpaiGoods_Info;
        }

        Transform Scroll_Grid = null;
        for (int i = 0; i < Goods1_Info.Count; i++) {
            Scroll_Grid = NGUITools.AddChild(Grid, _item).transform;
            // The index becomes the item's name, which ItemOnclick later parses to find the entry.
            Scroll_Grid.name = Utils.getFourStrByZero(i);
            _item_afw = AutoFindWidget.Get(Scroll_Grid.gameObject);

            string[] arrs = Goods1_Info[i].Split(';');
            
            // A last field of "0" makes the row buyable; any other value shows it as sold and
            // removes the click handler.
            if (arrs[arrs.Length - 1].Equals("0")) {
                GetEventListener(Scroll_Grid.gameObject).onClick = ItemOnclick;
                _item_afw.MyGetComponentByName<UISprite>("backGround").spriteName = "xdh_0";
                _item_afw.MyGetComponentByName<UISprite>("shouQin").gameObject.SetActive(false);
                Scroll_Grid.gameObject.GetComponent<UIButtonScale>().enabled = true;
            } else {
                GetEventListener(Scroll_Grid.gameObject).onClick -= ItemOnclick;
                _item_afw.MyGetComponentByName<UISprite>("backGround").spriteName = "xdh_1";
                Scroll_Grid.gameObject.GetComponent<UIButtonScale>().enabled = false;
                _item_afw.MyGetComponentByName<UISprite>("shouQin").gameObject.SetActive(true);
            }
            _jiage = _item_afw.MyGetComponentByName<UISprite>("jiaGe");
            fulsh_money = _item_afw.MyGetComponentByName<UILabel>("jiage_lbl");
            // In an entry like "7;101*5;1;200;0" the price is the second-to-last field, "200", and
            // the last field "0" means not yet bought.
            fulsh_money.text = arrs[arrs.Length - 2];
            if (isZongpaiShop)
            {
                _jiage.atlas = Resources.Load<UIAtlas>("S_Atlas/Atlas_JingJi/Atlas_JingJiChang");
                _jiage.spriteName = "xdh_2";
            }
            else
            {
                // For the market tabs arrs[2] picks the price icon: "1" shows gold, anything else
                // coin.
                if (arrs[2].Equals("1")) {
                    _jiage.spriteName = "gold";
                } else {
                    _jiage.spriteName = "coin";
                }
            }
            int no = Utils.str2Int(arrs[1].Split('*')[0]);
            string name = null;
			// arrs[1] holds the item id and count joined by '*', e.g. "101*5"; Convert_Type reads
			// the row's widgets through _item_afw, so it must be called after _item_afw is set to
			// this row.
			Convert_Type(Scroll_Grid.gameObject, arrs[1].Split('*')[0], arrs[1].Split('*')[1],ref name);
            // The suffix is three characters, so a name ending in it is split with a line break
            // before those three characters.
            if (name.EndsWith("锻造图")) {
                _item_afw.MyGetComponentByName<UILabel>("name").text = name.Substring(0, name.Length - 3) + "\n锻造图";
            } else {
                _item_afw.MyGetComponentByName<UILabel>("name").text = name;

            }
        }
        // After all rows are added the grid is laid out again and the scroll view and scrollbar
        // return to the top.
        Grid.GetComponent<UIGrid>().Reposition();
        usv.ResetPosition();
        usb.value = 0;
    }

    /// <summary>
    /// Resolves the id to its data object via Utils.GetOrAddCommonInfo with false, then picks the
    /// icon atlas, count and frame for the matching type and writes its display name into name.
    /// Only the matching branches assign name, so an unmatched type leaves it null.
    /// </summary>
    private void Convert_Type(GameObject item, string id, string num, ref string name) {
        object obj = Utils.GetOrAddCommonInfo(id, num,false);
        Transform _transform = item.transform;
        UISprite icon = _item_afw.MyGetComponentByName<UISprite>("icon");
        UILabel num_lbl = _item_afw.MyGetComponentByName<UILabel>("num_lbl");
        GameObject duangeSprite = _item_afw.MyGetComponentByName<UISprite>("numSprite").gameObject;
        GameObject suipianSprite = _item_afw.MyGetComponentByName<UISprite>("suipian").gameObject;
        UISprite vipKuang = _item_afw.MyGetComponentByName<UISprite>("vip_kuang");
        UISprite blackBg = _item_afw.MyGetComponentByName<UISprite>("black_bg");
        UISprite kuang = _item_afw.MyGetComponentByName<UISprite>("kuang");

        // The forge-pattern overlay is hidden first and turned back on only for EquDuanZaoInfo, so
        // reused prefab state never carries over.
        Transform dztBg = _transform.FindChild("icon/dzt_bg");
        if (dztBg != null)
        {
            dztBg.gameObject.SetActive(false);
        }
       
        if (obj is GoodsInfo) {
            suipianSprite.SetActive(false);
            duangeSprite.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(false);
            GoodsInfo tempG = obj as GoodsInfo;
            SetImage(icon, Good_IconAtlas, tempG.ImageID);
            name = tempG.name;
        } else if (obj is EquInfo) {
            EquInfo tempE = obj as EquInfo;
            SetImage(icon, Equ_IconAtlas, tempE.EquID);
            suipianSprite.SetActive(false);
            duangeSprite.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(false);
            name = tempE.EquName;
        } else if (obj is EquDuanZaoInfo) {
            EquDuanZaoInfo tempE1 = obj as EquDuanZaoInfo;
            // Forge patterns show the icon of their result equipment, looked up in
            // DBData.Equ_Base_Dics by resultEquId.
            EquInfo tempE2 = DBData.Equ_Base_Dics[tempE1.resultEquId] as EquInfo;
            SetImage(icon, Equ_IconAtlas, tempE2.EquID);
            suipianSprite.SetActive(false);
            duangeSprite.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(false);
            name = tempE1.name;
            if (dztBg != null)
            {
                dztBg.gameObject.SetActive(true);
            }
        } else if (obj is Dizi) {
            Dizi tempD = obj as Dizi;
            SetImage(icon, Gen_IconAtlas, tempD.ImageID);
            suipianSprite.SetActive(false);
            duangeSprite.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(true);
            name = tempD.GenName;

            // A VIP level above 0 uses the "vip_kuang_rank_" frame prefix, otherwise
            // "kuang_rank_"; both append the rank, so rank 3 gives "vip_kuang_rank_3", and both
            // hide kuang.
            if (getVip() > 0)
            {
                vipKuang.spriteName = "vip_kuang_rank_" + tempD.GenRank;
                kuang.gameObject.SetActive(false);
            }
            else
            {
                vipKuang.spriteName = "kuang_rank_" + tempD.GenRank;
                kuang.gameObject.SetActive(false);
            }
        } else if (obj is HunPoInfo) {
            HunPoInfo tempH = obj as HunPoInfo;
            // Soul items show the disciple they belong to, looked up by SoulGenID, with the
            // fragment marker turned on.
            Dizi tempD = DBData.Dizi_Base_Dics[tempH.SoulGenID] as Dizi;
            SetImage(icon, Gen_IconAtlas, tempD.ImageID);
            suipianSprite.SetActive(true);
            duangeSprite.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(true);
            name = tempD.GenName;

            if (getVip() > 0)
            {
                vipKuang.spriteName = "vip_kuang_rank_" + tempD.GenRank;
                kuang.gameObject.SetActive(false);
            }
            else
            {
                vipKuang.spriteName = "kuang_rank_" + tempD.GenRank;
                kuang.gameObject.SetActive(false);
            }
        } else if (obj is QiangInfo) {
            QiangInfo tempQ = obj as QiangInfo;
            EquInfo tempE = DBData.Equ_Base_Dics[tempQ.id] as EquInfo;
            SetImage(icon, Equ_IconAtlas, tempE.EquID);
            suipianSprite.SetActive(true);
            duangeSprite.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(false);
            name = tempE.EquName;
        }
    }
}
