/*
 * Drives a sect information panel: it loads the sect's details and member list from the server,
 * shows them, and handles bows to members, reward claims, the declaration edit and disbanding.
 * Every request goes through SendWCFRequest after `_type` is set, and the shared `busiFinish`
 * callback uses `_type` to decide how to read the reply. OnEnable hides the panel, binds widgets
 * and asks for the sect info. SetZongPaiInfo fills the labels and `_chengyuan_list`, and then
 * UpdateListView feeds a recycled grid whose items are filled by OnChangeItem. The management,
 * declaration and bow dialogs read and update the same fields, which this panel keeps between
 * replies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZENRIDEXZongPaiInfoBehaviour : BaseMonoBehaviour {

    /// <summary>
    /// Tags the request in flight so busiFinish knows how to read the reply; only one tag is kept,
    /// so a second request sent before the first reply arrives overwrites it.
    /// </summary>
    enum SEND_TYPE
    {
        ZongPaiInfo,
        MoBai,//膜拜
        MoBaiLingQu,//领取
        XiuGaiXuanYan,//修改
        GetLog,
        Jiesan,//解散宗派
    }
    /// <summary>
    /// Template row cloned into the grid when the item pool is first built.
    /// </summary>
    GameObject _zongPai_Item;
    UIBetterGrid _zongPai_Grid;
    UILabel _zongPai_gongxian;
    UILabel _zongPai_xuanyan;
    UILabel _zongPai_name;
    UILabel _zongPai_id;
    UILabel _zongPai_chengyuan;
    UISprite _zongPai_tubiao;
    UISprite _zongPai_rizhi;
    UISprite _zongPai_guanli;
    UISprite _zongPai_yongbing;
    UISprite _zongPai_fuben;
    UISprite _zongPai_dashen;
    UISprite _zongPai_shangdian;

    AutoFindWidget _auto_afw;
    AutoFindWidget _item_afw;

    Transform _mTrans;
    /// <summary>
    /// Member rows parsed from the latest info reply; a grid item's numeric name and a mobai
    /// button's parent row name are both used as indexes into this list.
    /// </summary>
    List<ZongPaiMemberInfo> _chengyuan_list = new List<ZongPaiMemberInfo>();
    //膜拜次数
    int _moBaiCount;
    //每日膜拜次数
    int _moBaiMaxCount;
    //总累积奖励
    int _moBaiLeijjiMoney;
    //宗主职位,1:宗主,2:长老,3:成员
    public static int _zhuJiaoZhiWei = 0;
    //宗派编号
    int _zongPaiBianhao = 0;
    //是否需要验证
    int _isNeedShenQing = 0;
    /// <summary>
    /// Static, so the value is shared by every instance and survives this panel being disabled;
    /// SetZongPaiInfo sets it from field 6 of the sect row.
    /// </summary>
    public static int _totalGongXianDian= 0;
    //宗派等级限制
    int _zongPaiDengjiXianzhi;
    /// <summary>
    /// Reset to 0 on each info reply and only passed on to the settings dialog's Init.
    /// </summary>
    int _zongpaiChadui;
    
    SEND_TYPE _type = SEND_TYPE.ZongPaiInfo;



    /// <summary>
    /// Caches the transform here because Awake runs before the first OnEnable, which depends on
    /// `_mTrans`.
    /// </summary>
    void Awake()
    {
        _mTrans = transform;

    }
    /// <summary>
    /// Runs on every activation, so widgets are rebound and the info is fetched again; alpha 0
    /// keeps the panel invisible until busiFinish sets it back to 1 after the info reply is
    /// applied.
    /// </summary>
    void OnEnable()
    {
        _mTrans.GetComponent<UIWidget>().alpha = 0f;
        InitView();
        GetZongPaiInfo();
    }

    /// <summary>
    /// Binds labels, sprites and the grid by child name through AutoFindWidget; setCallBack routes
    /// this panel's button clicks to ButtonClick.
    /// </summary>
    void InitView()
    {
        _zongPai_Item = _mTrans.FindChild("ZongPai_Item").gameObject;
        _auto_afw = AutoFindWidget.Get(gameObject);
        _auto_afw.setCallBack(ButtonClick);
        _zongPai_Grid = _auto_afw.MyGetComponentByName<Transform>("Grid").GetComponent<UIBetterGrid>();

        _zongPai_name = _auto_afw.MyGetComponentByName<UILabel>("zongpai_name");
        _zongPai_id = _auto_afw.MyGetComponentByName<UILabel>("id_lbl");
        _zongPai_chengyuan = _auto_afw.MyGetComponentByName<UILabel>("chengyuan_lbl"); ;
        _zongPai_gongxian = _auto_afw.MyGetComponentByName<UILabel>("gongxiandian");
        _zongPai_xuanyan = _auto_afw.MyGetComponentByName<UILabel>("zongpaixuanyan");
        _zongPai_tubiao = _auto_afw.MyGetComponentByName<UISprite>("menpai_icon");
        _zongPai_guanli = _auto_afw.MyGetComponentByName<UISprite>("guanli_btn");
        _zongPai_rizhi = _auto_afw.MyGetComponentByName<UISprite>("rizhi_btn");
        _zongPai_yongbing= _auto_afw.MyGetComponentByName<UISprite>("zongpaiyongbing_btn");
        _zongPai_fuben= _auto_afw.MyGetComponentByName<UISprite>("zongpaifuben_btn");
        _zongPai_dashen= _auto_afw.MyGetComponentByName<UISprite>("mobaidashen_btn");
        _zongPai_shangdian = _auto_afw.MyGetComponentByName<UISprite>("zongpaishangdian_btn");

    }

    /// <summary>
    /// Dispatches on the clicked object's name; per-row mobai buttons are also wired to this method
    /// by addZongPaiItem.
    /// </summary>
    void ButtonClick(GameObject go)
    {
        switch (go.name)
        {
            case "guanli_btn":
                {
                    showZongPaiGuanliDialog();
                }
                break;
            case "rizhi_btn":
                {
                    showDialog("SXT_ZongPaiRiZhi");
                }
                break;
            case "mobaidashen_btn":
                {
                    showMoBaiDaShenDialog();
                }
                break;
            case "zongpaifuben_btn":
                {
                    showDialog("DQ_zongPaiTuanDuiFuBen");
                }
                break;
            case "zongpaishangdian_btn":
                {
                    GameObject shop = showDialog("NORRIVEL_Zongpai_Shop");
                }
                break;
            case "zongpaiyongbing_btn":
                {
                    showDialog("DQ_ZongPaiYongBing");
                }
                break;
            case "mobai_btn":
                {
                    // A bow is refused on the client once the daily count reaches the maximum
                    // taken from the info reply.
                    if (_moBaiCount >= _moBaiMaxCount)
                    {
                        showToast("今日膜拜次数已用完");
                        return;
                    }
                    sel_mobai_btn = go;
                    // The row's name is parsed as the member index, so a row named by
                    // getFourStrByZero(3) maps to `_chengyuan_list[3]`; the button and the member
                    // are stored so busiMoBaiResult can update them later.
                    sel_memberInfo = _chengyuan_list[Utils.str2Int(go.transform.parent.name)];
                    showMoBaiSelDialog();
                }
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// A reply counts as successful only when its first two entries are "1" and "0"; both are
    /// removed so every handler below sees its own payload starting at index 0.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        if (result[0].Equals("1") && result[1].Equals("0"))
        {
            result.RemoveRange(0, 2);
            switch (_type)
            {
                case SEND_TYPE.ZongPaiInfo:
                    {
                        SetZongPaiInfo(result);
                        // The panel is revealed only after every label and the member list have
                        // been filled.
                        _mTrans.GetComponent<UIWidget>().alpha = 1f;
                    }
                    break;
                case SEND_TYPE.MoBai:
                    {
                        busiMoBaiResult(result);
                    }
                    break; 
                case SEND_TYPE.MoBaiLingQu:
                    {
                        showToast("恭喜获得" + _moBaiLeijjiMoney + "元宝");
                        // The stored amount is granted before it is zeroed, and the zero makes the
                        // claim dialog's `> 0` check refuse a second claim until the next info
                        // reply.
                        setYinliang(_moBaiLeijjiMoney);
                        _moBaiLeijjiMoney = 0;
                        closeDlgDialog();
                    }
                    break;
                case SEND_TYPE.XiuGaiXuanYan:
                    {
                        busiXiuGaiZongPaiXuanYan(result);
                    }
                    break;
                case SEND_TYPE.Jiesan:
                    {
                        showToast("宗派已解散!", 2f);
                        // After disbanding, the sect id and name in ApplicationData are set to
                        // "0", the home view is flagged for a refresh, and this panel is swapped
                        // for its sibling "ZENRIDEX_ZongPaiJoin_Info".
                        ApplicationData.MenPaiInfo.zongPaiID = "0";
                        ApplicationData.MenPaiInfo.zongPaiMingCheng = "0";
                        ZENRIDEXZongPaiShouYeBehaviour.IsNeedFreshView = true;
                        closeDlgDialog();
                        this.gameObject.SetActive(false);
                        //切换界面
                        gameObject.transform.parent.Find("ZENRIDEX_ZongPaiJoin_Info").gameObject.SetActive(true);

                    }
                    break;
            }
        }
        else
        {
            Debug.Log("未知错误");
            showToast("未知错误");
        }
    }
    /// <summary>
    /// Closes any open dialog and then changes to the "DQ_Shouye_UI" scene view.
    /// </summary>
    void backToShouye()
    {
        closeDlgDialog();
        BaseMonoBehaviour.toSceneView("DQ_Shouye_UI", false);
    }

    #region 请求服务器服务

    /// <summary>
    /// Each request method sets `_type` before sending, because busiFinish reads it to route the
    /// reply.
    /// </summary>
    void GetZongPaiInfo()
    {
        _type = SEND_TYPE.ZongPaiInfo;
        showProcess();
        SendWCFRequest(22, 10, Utils.str2Int(getGroupId()), getMacAddress());
    }
    //膜拜请求
    void sendMobaiRequest(string playerGroupId, int mobai_type)
    {
        _type = SEND_TYPE.MoBai;
        showProcess();
        // Extra parameters are sent as strings: the target member's id, then the bow type (1 or 2)
        // turned into text.
        SendWCFRequest(22, 11, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { playerGroupId, mobai_type + "" });
    }
    //领取膜拜奖励
    void lingQuMoBaiGoldRequest()
    {
        _type = SEND_TYPE.MoBaiLingQu;
        showProcess();
        SendWCFRequest(22, 12, Utils.str2Int(getGroupId()), getMacAddress());
    }
    /// <summary>
    /// Holds the last declaration text that was submitted; the request method's parameter shadows
    /// it, so the dialog sets this field first and busiXiuGaiZongPaiXuanYan later shows it.
    /// </summary>
    string xuanyan_str = "";
    //修改宗派宣言公告
    void sendXiuGaoXuanYanRequest(string xuanyan_str)
    {
        _type = SEND_TYPE.XiuGaiXuanYan;
        showProcess();
        SendWCFRequest(22, 9, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { xuanyan_str });
    }
    void sendGetLogRequest()
    {
        _type = SEND_TYPE.GetLog;
        showProcess();
        SendWCFRequest(22, 14, Utils.str2Int(getGroupId()), getMacAddress());
    }
    #endregion

    #region 宗派信心


    /// <summary>
    /// Reads the payload by position: result[0] is "count_max_total" for bows, result[1] is the
    /// sect row, and field 3 of result[2] is the player's position; every entry after those three
    /// is one member row.
    /// </summary>
    void SetZongPaiInfo(List<string> result)
    {
        //膜拜信息
        string[] data = result[0].Split('_');
        _moBaiCount = Utils.str2Int(data[0]);
        _moBaiMaxCount = Utils.str2Int(data[1]);
        _moBaiLeijjiMoney = Utils.str2Int(data[2]);
        // This must run before RemoveRange, which drops result[2] along with the first two
        // entries.
        _zhuJiaoZhiWei = Utils.str2Int(result[2].Split('_')[3]);
        //宗派基础信息
        data = result[1].Split('_');
        // Once the three header entries are removed, only member rows are left, so 12 remaining
        // entries show "12/50" and add 12 members.
        result.RemoveRange(0, 3);
        int chengyuanCount = result.Count;
        _zongPai_name.text = data[2];
        _zongPai_id.text = data[0];
        _zongPai_gongxian.text = data[6];
        _zongPai_xuanyan.text = "[ffc800]宗派宣言：[-]" + data[3];
        _zongPai_chengyuan.text = chengyuanCount + "/50";
        _zongPai_tubiao.spriteName = data[1];
        _zongPaiBianhao = Utils.str2Int(data[0]);
        _isNeedShenQing = Utils.str2Int(data[5]);
        _totalGongXianDian = Utils.str2Int(data[6]);
        _zongPaiDengjiXianzhi = Utils.str2Int(data[4]);
        _zongpaiChadui = 0;


        // Positions 1 and 2 show the management button and 3 hides it; any other value leaves it
        // as it was.
        switch (_zhuJiaoZhiWei)
        {
            case 1:
            case 2:
                {
                    _zongPai_guanli.gameObject.SetActive(true);
                }
                break;
            case 3:
                {
                    _zongPai_guanli.gameObject.SetActive(false);

                }
                break;
        }
        //成员列表信息
        _chengyuan_list.Clear();
        ZongPaiMemberInfo member = null;
        // Each member row must split into at least 10 underscore fields, which are stored in order
        // as strings.
        for (int i = 0; i < chengyuanCount; i++)
        {
            member = new ZongPaiMemberInfo();
            data = result[i].Split('_');
            member.id = data[0];
            member.name = data[1];
            member.zhujiaoId = data[2];
            member.rank = data[3];
            member.level = data[4];
            member.zhiwei = data[5];
            member.status = data[6];
            member.last_loginTime = data[7];
            member.qiri_GongxianDian = data[8];
            member.tuandui_TZCount = data[9];
            _chengyuan_list.Add(member);
        }
        StartCoroutine(UpdateListView());
    }

    /// <summary>
    /// mDataCount is how many rows hold data, mIsInit records whether the pooled items exist, and
    /// mMaxShowCount is the size of that pool.
    /// </summary>
    int mDataCount;
    bool mIsInit;
    int mMaxShowCount = 6;
    /// <summary>
    /// Sets the grid's maxCount to the member count and waits one frame; on the first call only, it
    /// clears the grid and builds the item pool, then either plays the entry tween or just resets
    /// the scroll position.
    /// </summary>
    IEnumerator UpdateListView(bool isNeedAnim = true)
    {
        mDataCount = _chengyuan_list.Count;
        _zongPai_Grid.maxCount = mDataCount;
        yield return null;
        if (!mIsInit)
        {
            NGUITools.FindInParents<UIPanel>(_zongPai_Grid.gameObject).alpha = 0.0f;
            PublicFuntion.trimChild(_zongPai_Grid.transform);
            int i = 0;
            // Because `i` is incremented during the test, the clones are named with
            // getFourStrByZero(1) through getFourStrByZero(6).
            while (i++ < mMaxShowCount)
            {
                GameObject item = NGUITools.AddChild(_zongPai_Grid.gameObject, _zongPai_Item);
                item.name = Utils.getFourStrByZero(i);
            }
            // OnChangeItem is registered as the grid's fill callback, and the items are sorted by
            // name so their order follows the generated names.
            _zongPai_Grid.Call = OnChangeItem;
            _zongPai_Grid.SortAlphabetically();
            mIsInit = true;
        }


        // The management dialog's refresh passes false and gets only a position reset, with no
        // fade tween.
        if (isNeedAnim)
        {
            NGUITools.FindInParents<UIPanel>(_zongPai_Grid.gameObject).alpha = 0.0f;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_zongPai_Grid.gameObject);
            taim.mIsCull = true;
            taim.Play();
        }
        else
        {
            _zongPai_Grid.ResetPosition();
        }
    }
        
    /// <summary>
    /// The item's name is its member index; an index at or past mDataCount is skipped, so with 4
    /// members the items named 4 and up get no data.
    /// </summary>
    void OnChangeItem(GameObject go)
    {
        int k = Utils.str2Int(go.name);
        if (k >= (mDataCount))
            return;
        addZongPaiItem(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// Fills a single row from `_chengyuan_list[index]`; a zhiwei of "1", "2" or "3" picks the
    /// position label, and any other value leaves the label unchanged.
    /// </summary>
    void addZongPaiItem(GameObject item, int index)
    {
        ZongPaiMemberInfo member = _chengyuan_list[index];
        _item_afw = AutoFindWidget.Get(item);
        _item_afw.MyGetComponentByName<UILabel>("juese_name").text = member.name;
        switch (member.zhiwei)
        {
            case "1":
                _item_afw.MyGetComponentByName<UILabel>("juese_zhiwei").text = "宗主";
                break;
            case "2":
                _item_afw.MyGetComponentByName<UILabel>("juese_zhiwei").text = "长老";
                break;
            case "3":
                _item_afw.MyGetComponentByName<UILabel>("juese_zhiwei").text = "成员";
                break;
        }

        UISprite mobai_btn = _item_afw.MyGetComponentByName<UISprite>("mobai_btn");
        //添加按钮
        GetEventListener(_item_afw.MyGetComponentByName<UISprite>("mobai_btn").gameObject).onClick = ButtonClick;

        _item_afw.MyGetComponentByName<UISprite>("title").spriteName = "vip_kuang_rank_" + member.rank;
        _item_afw.MyGetComponentByName<UILabel>("dengji_lbl").text = member.level;
        _item_afw.MyGetComponentByName<UISprite>("title_icon").spriteName = member.zhujiaoId;

        // A status of "1" means the member has already been bowed to, so the button is greyed and
        // its collider disabled; busiMoBaiResult sets this same status.
        if (member.status == "1")
        {

            mobai_btn.spriteName = "btn_item_bg_gray";
            mobai_btn.GetComponent<BoxCollider>().enabled = false;

        }
        else
        {
            mobai_btn.spriteName = "btn_item_bg";
            mobai_btn.GetComponent<BoxCollider>().enabled = true;
        }
        // The bow button is shown only when the member's level is higher than the player's own
        // getLevel().
        bool isShow = Utils.str2Int(member.level) > getLevel();
        mobai_btn.gameObject.SetActive(isShow);
    }

    #endregion

    #region 宗派管理
    /// <summary>
    /// The management dialog routes by button name; settings, spoils and disband check
    /// `_zhuJiaoZhiWei == 1` here on the client, while the other entries rely only on the
    /// management button being visible.
    /// </summary>
    void showZongPaiGuanliDialog()
    {
        GameObject dlg = showDialog("DQ_ZongPaiGuanLi");
        AutoFindWidget afw = AutoFindWidget.Get(dlg);
        afw.setCallBack((go) =>
        {
            
            switch (go.name)
            {
                case "exit_btn":
                    {
                        closeDlgDialog();
                    }
                    break;
                case "rupaishenqing":
                    {
                        ZongpaiShenqingBehaviour behaviour = showDialog("NORRIVEL_ZongPaiRuhuiShenqing").GetComponent<ZongpaiShenqingBehaviour>();
                        behaviour.SetChengyuanNumLabel(_chengyuan_list.Count);
                    }
                    break;
                case "chengyuanguanli":
                    {
                        ZENRIDEXZongPaiChengyuanGuanLiBehaviour behaviour = showDialog("DQ_ZongPaiChengyuanGuanli").GetComponentInChildren<ZENRIDEXZongPaiChengyuanGuanLiBehaviour>();
                        behaviour.ShowList(_chengyuan_list);
                        // When the member-management dialog invokes this, the list is redrawn from
                        // the shared `_chengyuan_list` with no animation.
                        behaviour.mCallNull = () =>
                        {
                            StartCoroutine(UpdateListView(false));
                        };
                    }
                    break;
                case "xiugaigonggao":
                    {
                        closeDlgDialog();
                        showZongPaiXuanYanUpdateDialog();
                    }
                    break;
                case "gonggaoshezhi":
                    {
                        if (_zhuJiaoZhiWei != 1)
                        {
                            showToast("需要宗主权限");
                            return;
                        }
                        ZongpaiSheZhiBehaviour behaviour= showDialog("NORRIVEL_ZongPaiSheZhi").GetComponent<ZongpaiSheZhiBehaviour>();
                        // The callback is set before Init and writes the chosen icon, level limit
                        // and application flag back into this panel's fields, so they are passed
                        // to the next Init call.
                        behaviour.mCall =(iconName, dengji, shenqing) =>
                        {                            
                            _zongPai_tubiao.spriteName = iconName;
                            _zongPaiDengjiXianzhi = dengji;
                            _isNeedShenQing = shenqing;                            
                        };
                        behaviour.Init(_zongPaiBianhao.ToString(), _zongPai_tubiao.spriteName, _zongPaiDengjiXianzhi, _isNeedShenQing, _zongpaiChadui);
                    }
                    break;
                case "zhanlipinfenpei":
                    {
                        if (_zhuJiaoZhiWei != 1)
                        {
                            showToast("需要宗主权限");
                            return;
                        }
                        showDialog("NORRIVEL_ZongPaiZhanlipin");
                    }
                    break;
                case "jiesanzongpai"://解散宗派
                    {
                        #region
                        if (_zhuJiaoZhiWei != 1)
                        {
                            showToast("需要宗主权限");
                            return;
                        }
                        // The disband request is sent only from the YES handler, which sets
                        // `_type` to Jiesan first so busiFinish takes the disband branch.
                        GameObject dlg1 = showDialog("NORRIVEL_YesOrNo");
                        dlg1.transform.Find("AutoScale/info").GetComponent<UILabel>().text = "确定要解散宗派么？";
                        GetEventListener(dlg1.transform.Find("AutoScale/NO").gameObject).onClick = (g0) =>
                        {
                            closeDialog(dlg1);
                        };
                        GetEventListener(dlg1.transform.Find("AutoScale/YES").gameObject).onClick = (g0) =>
                        {
                            closeDialog(dlg1);
                            showProcess();
                            _type = SEND_TYPE.Jiesan;
                            SendWCFRequest(22, 32, Utils.str2Int(getGroupId()), getMacAddress());
                        };
                    }                  
                    #endregion
                    break;
            }
        });
    }

    #region 宗派宣言修改
    //宗派宣言
    void showZongPaiXuanYanUpdateDialog()
    {
        GameObject dlg = showDialog("DQ_ZongPaiXiuGaiGongGao");
        AutoFindWidget afw = AutoFindWidget.Get(dlg);
        afw.setCallBack((go) =>
        {
            switch (go.name)
            {
                case "exit_btn":
                    {
                        closeDlgDialog();
                    }
                    break;
                case "sure_btn":
                    {
                        // The trimmed input is checked in order: not empty, not rejected by
                        // doFilter, and free of '_'; underscores are blocked because the sect row
                        // is split on '_' and the declaration is one of its fields, so an
                        // underscore would shift the fields after it.
                        xuanyan_str = afw.MyGetComponentByName<UIInput>("input_gg").value.Trim();
                        if (xuanyan_str.Length < 1)
                        {
                            showToast("宗派名称不能为空！");
                            return;
                        }
                        if (doFilter(xuanyan_str))
                        {
                            showToast("不要调皮,宗派宣言要光明正大哦");
                            return;
                        }
                        if (xuanyan_str.Contains("_"))
                        {
                            showToast("宗派宣言不能含有下划线_");
                            return;
                        }
                        sendXiuGaoXuanYanRequest(xuanyan_str);
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// The label is rebuilt from the stored `xuanyan_str`, not from the reply, whose payload is
    /// ignored.
    /// </summary>
    void busiXiuGaiZongPaiXuanYan(List<string> result)
    {

        showToast("修改成功！");
        _zongPai_xuanyan.text = "[ffc800]宗派宣言：[-]" + xuanyan_str;
        closeDlgDialog();
    }
    #endregion
    #endregion

    #region 宗派膜拜
    /// <summary>
    /// These are set by ButtonClick and the bow dialog before the request is sent, so the reply
    /// handler knows which row and member to update and which reward applies.
    /// </summary>
    GameObject sel_mobai_btn;
    ZongPaiMemberInfo sel_memberInfo;
    int mobai_type = 1;
    void showMoBaiSelDialog()
    {
        GameObject dlg = showDialog("DQ_ZongPaiMoBaiSel");
        AutoFindWidget afw = AutoFindWidget.Get(dlg);
        afw.setCallBack((go) =>
        {
            switch (go.name)
            {
                case "exit_btn":
                    {
                        closeDlgDialog();
                    }
                    break;
                case "freemf_btn":
                    {
                        mobai_type = 1;
                        showProcess();
                        sendMobaiRequest(sel_memberInfo.id, mobai_type);
                    }
                    break;
                case "yuanbaomb_btn":
                    {
                        // A paid bow requires getYinLiang() to be at least 30000; if it is lower,
                        // a purchase prompt opens and no request is sent.
                        if (getYinLiang() < 30000)
                        {
                            ShowBuyYinLiangDialog(null, "元宝不足,是否使用招财购买元宝?");
                            return;
                        }
                        mobai_type = 2;
                        showProcess();
                        sendMobaiRequest(sel_memberInfo.id, mobai_type);
                    }
                    break;

            }
        });
    }
    /// <summary>
    /// Type 1 adds 15 stamina through setTili; any other type adds 30 and calls setYinliang(30000,
    /// false). Both cases grey the stored button, set the member's status to "1" so later refills
    /// keep it grey, and add one to the daily count.
    /// </summary>
    void busiMoBaiResult(List<string> result)
    {
        closeDlgDialog();
        if (mobai_type == 1)
        {
            showToast("获得" + 15 + "点体力");
            setTili(15);
        }
        else
        {
            showToast("获得" + 30 + "点体力");
            setTili(30);
            setYinliang(30000, false);
        }

        UISprite mobai_btn = sel_mobai_btn.GetComponent<UISprite>();
        mobai_btn.spriteName = "btn_item_bg_gray";
        mobai_btn.GetComponent<BoxCollider>().enabled = false;
        sel_memberInfo.status = "1";

        _moBaiCount++;
    }

    /// <summary>
    /// Both labels take their values from the fields at the moment the dialog opens and are not
    /// refreshed while it stays open.
    /// </summary>
    void showMoBaiDaShenDialog()
    {
        GameObject dlg = showDialog("DQ_ZongPaiMoBaiDaShen");
        AutoFindWidget afw = AutoFindWidget.Get(dlg);
        afw.setCallBack((go) =>
        {
            switch (go.name)
            {
                case "exit_btn":
                    {
                        closeDlgDialog();
                    }
                    break;
                case "lingqu_btn":
                    {
                        // A claim request is sent only when the stored total is above zero;
                        // otherwise a toast is shown.
                        if (_moBaiLeijjiMoney > 0)
                        {
                            lingQuMoBaiGoldRequest();
                        }
                        else
                        {
                            showToast("当前无领取奖励");
                        }
                    }
                    break;
            }
        });
        afw.MyGetComponentByName<UILabel>("lbl_leijijingli").text = string.Format("你累计可以领取奖励:       {0}", _moBaiLeijjiMoney);
        afw.MyGetComponentByName<UILabel>("lbl_jinlastcishu").text = string.Format("今日已膜拜次数:  [ffff00]{0}/{1}", _moBaiCount, _moBaiMaxCount);
    }
    #endregion

}
//神行天下宗派成员类
public class ZongPaiMemberInfo
{
    /// <summary>
    /// Every field keeps the raw string from one member row, in the order of its underscore fields
    /// 0 to 9.
    /// </summary>
    public string id;
    public string name;
    public string zhujiaoId;
    public string rank;
    public string level;
    public string zhiwei;
    public string status;
    public string last_loginTime;
    public string qiri_GongxianDian;
    public string tuandui_TZCount;

    /// <summary>
    /// 登录时间
    /// </summary>
    public string GetNeed_LoginTime
    {
        // The string that getRiQiByMillisecond produces for the current server time is replaced
        // with "今日" wherever it appears in last_loginTime; if it does not appear, the value comes
        // back unchanged.
        get
        {
            string _nowTimeStr = Utils.getRiQiByMillisecond(Utils.getServerTimeMilliSecondNow());
            return last_loginTime.Replace(_nowTimeStr, "今日");
        }
    }
}
