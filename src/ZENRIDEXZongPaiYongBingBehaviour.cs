/*
 * Drives a two-tab panel for dispatching characters into a limited number of slots. The first tab
 * shows the player's own slots, and the second shows everyone's entries in rows of three. Start
 * requests the player's list. Each send method records its kind in _sendType, so busiFinish can
 * route the reply: to SaxYongBingInfo for parsing, or to the pending PaiZhuSucCall after a
 * dispatch or recall. Parsed lists feed two wrapping grids through coroutines, which reuse a few
 * item objects and fill them by index. sel_type, mDataCount and the dispatched count are shared by
 * the tabs, the grid callbacks and the dialogs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ZENRIDEXZongPaiYongBingBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Tags the one outstanding request so busiFinish knows how to read its reply; only the most
    /// recent send is remembered.
    /// </summary>
    private enum SendType
    {
        ZhuShou, AllYongBing, CheXiaoYongBing, MyYongBing
    }

    private GameObject _zongPai_Item;
    private UIBetterGrid _zongPai_Grid;
    private UIBetterGrid _zongPai_Grid_all;
    private UIScrollView _uisv;
    private UIScrollView _uisv_all;
    private UIPanel _uisv_panel;
    private UIPanel _uisv_panel_all;
    private Transform _mTrans;
    AutoFindWidget _auto_afw;
    private UILabel _lbl_yipaichu_num;

    private int sel_type = 0;
    /// <summary>
    /// Number of filled slots. It is set from the parsed list, then incremented or decremented by
    /// the dispatch and recall callbacks instead of being recomputed.
    /// </summary>
    private int havePaiZhuYongBingCount = 0;
    /// <summary>
    /// Slot cap by VIP level: below 11 gives 2, 11 to 13 gives 3, and 14 or more gives 4. For
    /// example, VIP 12 yields 3.
    /// </summary>
    private int GetMaxYongBingCount
    {
        get
        {
            int maxCount = 0;
            if (getVip() < 11)
            {
                maxCount = 2;
            }
            else if (getVip() < 14)
            {
                maxCount = 3;
            }
            else
            {
                maxCount = 4;
            }
            return maxCount;
        }
    }

    /// <summary>
    /// Own slots, filled entries first and then empty padding entries up to the cap.
    /// </summary>
    List<ZongPaiYongBingInfo> _myYongbing_list = new List<ZongPaiYongBingInfo>();
    /// <summary>
    /// Entries for the second tab, chunked into rows of at most three to match the three sub-items
    /// of each row object.
    /// </summary>
    List<List<ZongPaiYongBingInfo>> _allYongbing_list = new List<List<ZongPaiYongBingInfo>>();

    private void Awake()
    {
        // Cached here because InitView reads _mTrans when Start calls it.
        _mTrans = transform;
    }
    private void Start()
    {
        InitView();
        sendGetMyYongBingRequest();
    }
    private void InitView()
    {
        // The null check makes widget lookup and callback registration happen once, even if
        // InitView were called again.
        if (_auto_afw == null)
        {
            _auto_afw = AutoFindWidget.Get(_mTrans.gameObject);
            _auto_afw.setCallBack(ButtonClick);

            _zongPai_Grid = _auto_afw.MyGetComponentByName<Transform>("Grid").GetComponent<UIBetterGrid>();
            _zongPai_Grid_all = _auto_afw.MyGetComponentByName<Transform>("Grid_all").GetComponent<UIBetterGrid>();
            _uisv = _auto_afw.MyGetComponentByName<UIScrollView>("Scroll View");
            _uisv_panel = _uisv.GetComponent<UIPanel>();
            _lbl_yipaichu_num = _auto_afw.MyGetComponentByName<UILabel>("lbl_yipaichu_num");


            _uisv_all = _auto_afw.MyGetComponentByName<UIScrollView>("Scroll View_all");
            _uisv_panel_all = _uisv_all.GetComponent<UIPanel>();

            all_yb_obj = _auto_afw.MyGetComponentByName<Transform>("all_yb_obj").gameObject;
            my_yb_obj = _auto_afw.MyGetComponentByName<Transform>("my_yb_obj").gameObject;
        }
    }
    GameObject all_yb_obj, my_yb_obj;
    /// <summary>
    /// Parsing follows sel_type, not _sendType. The tab value must therefore already be set when a
    /// reply arrives, which ButtonClick does before sending the all-entries request.
    /// </summary>
    private void SaxYongBingInfo(List<string> result)
    {
        ZongPaiYongBingInfo sInfo = null;
        if (sel_type == 0)
        {
            _myYongbing_list.Clear();
            // Each own entry is six underscore-separated fields: genId, genCodeId, level, the two
            // incomes, and the start time. Every parsed entry counts as filled.
            foreach (string temp in result)
            {
                string[] strArr = temp.Split('_');
                sInfo = new ZongPaiYongBingInfo();
                sInfo.genId = strArr[0];
                sInfo.genCodeId = strArr[1];
                sInfo.level = strArr[2];
                sInfo.zhushouSumShouRu = strArr[3];
                sInfo.GuYongSumShouRu = strArr[4];
                sInfo.zhushouSTime = strArr[5];
                sInfo.IsPaiZhu = true;
                _myYongbing_list.Add(sInfo);
            }
            havePaiZhuYongBingCount = _myYongbing_list.Count;
            // Pads with empty entries up to the cap. For example, one filled entry at VIP 12 adds
            // two empties for three slots. If the reply already holds the cap or more, nothing is
            // added.
            for (int i = havePaiZhuYongBingCount; i < GetMaxYongBingCount; i++)
            {
                _myYongbing_list.Add(new ZongPaiYongBingInfo());
            }
        }
        else
        {
            _allYongbing_list.Clear();
            List<ZongPaiYongBingInfo> list = null;
            for (int i = 0, Count = result.Count; i < Count; i++)
            {
                // Starts a new row at indices 0, 3, 6 and so on. For example, seven entries give
                // rows of 3, 3 and 1.
                if (i % 3 == 0)
                {
                    list = new List<ZongPaiYongBingInfo>();
                    _allYongbing_list.Add(list);
                }
                // Each entry in the all list has five fields, in a different order from the own
                // list: group id, genCodeId, genId, level and rank.
                string[] strArr = result[i].Split('_');
                sInfo = new ZongPaiYongBingInfo();
                sInfo.playerGroupId = strArr[0];
                sInfo.genCodeId = strArr[1];
                sInfo.genId = strArr[2];
                sInfo.level = strArr[3];
                sInfo.rank = strArr[4];
                list.Add(sInfo);
            }
        }
        initViewValue();
    }

    private int mMaxShowCount = 4;
    int mMaxShowCount_all = 4;
    /// <summary>
    /// Shared by both grids, so it holds the count of whichever list last ran its update coroutine.
    /// Both OnChangeItem methods bound-check against it.
    /// </summary>
    int mDataCount;
    bool mIsInit;
    bool mIsInit_all;

    /// <summary>
    /// Sets the grid's logical length, waits one frame, and builds the pooled items on the first
    /// run only. It then either plays the entry animation or refreshes in place.
    /// </summary>
    private IEnumerator UpdateListView(bool isNeedAnim = true)
    {
        mDataCount = sel_type == 0 ? _myYongbing_list.Count : _allYongbing_list.Count;
        _zongPai_Grid.maxCount = mDataCount;
        yield return null;
        if (!mIsInit)
        {
            _uisv_panel.alpha = 0;
            PublicFuntion.trimChild(_zongPai_Grid.transform);
            // Only mMaxShowCount objects are created. The grid recycles them as it scrolls and
            // reports each one through Call for filling.
            for (int i = 0; i < mMaxShowCount; ++i)
            {
                GameObject item = NGUITools.AddChild(_zongPai_Grid.gameObject, _zongPai_Item);
                // The name encodes the index that OnChangeItem parses back, so item names must
                // stay parseable by Utils.str2Int.
                item.name = Utils.getFourStrByZero(i + 1);
            }
            _zongPai_Grid.Call = OnChangeItem;
            _zongPai_Grid.SortAlphabetically();

            mIsInit = true;
        }
        if (isNeedAnim)
        {
            // The panel is hidden before the tween plays, so the list does not flash at its final
            // position first.
            _uisv_panel.alpha = 0;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_zongPai_Grid.gameObject);
            taim.mIsCull = true;
            taim.Play(true, true);
        }
        else
        {
            _uisv_panel.alpha = 1;
            // Saves the scroll position and clip offset around ResetPosition and restores them
            // afterwards. WrapContent then redraws items without jumping the view. The dispatch
            // and recall callbacks use this path.
            Vector3 old_v3 = _uisv_panel.transform.localPosition;
            Vector2 offset = _uisv_panel.clipOffset;
            _zongPai_Grid.ResetPosition();
            _uisv_panel.transform.localPosition = old_v3;
            _uisv_panel.clipOffset = offset;
            _zongPai_Grid.WrapContent();
        }
    }



    private void OnChangeItem(GameObject go)
    {
        // Items whose parsed index is past the current data count are left unchanged.
        int index = Utils.str2Int(go.name);
        if (index >= mDataCount)
            return;
        addZongPaiItem(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// Fills one own-list item and registers its click handler. Filled and empty slots show
    /// opposite widget sets.
    /// </summary>
    private void addZongPaiItem(GameObject item, int index)
    {
        ZongPaiYongBingInfo zpInfo = _myYongbing_list[index];
        AutoFindWidget aw = AutoFindWidget.Get(item);
        aw.setCallBack((go) =>
        {
            switch (go.name)
            {
                case "kuang":
                    showZongPaiIconSelDialog(go);
                    break;
                case "suhui_btn":
                    // The handler looks the slot up by the parent item's name at click time, not
                    // by the captured index, so it follows the item's current name.
                    sel_yongbingInfo = _myYongbing_list[Utils.str2Int(go.transform.parent.name)];
                    // Recall is refused until 30 minutes after the start time; a toast shows the
                    // remaining wait instead.
                    if (!sel_yongbingInfo.IsCanGuiDui)
                    {
                        showToast(sel_yongbingInfo.showLastGuiDuiTimeStr);
                        return;
                    }
                    TiLiBuZuBehaviour tt = showDialog("CXL_TiLiBuZu", "Prefabs/").GetComponent<TiLiBuZuBehaviour>();
                    string cost_str = string.Format("    雇佣收入:[ffff00]{0}[-]元宝\n    守营收入:[ffff00]{1}[-]元宝", sel_yongbingInfo.GuYongSumShouRu, sel_yongbingInfo.zhushouSumShouRu);
                    tt.init(BuZuType.ZongPaiYongBingGuiDui, (data) =>
                    {
                        // The success callback is set right after sending. busiFinish invokes it
                        // when the recall reply arrives, and only then is the slot cleared.
                        sendCheXiaoYongBingRequest(sel_yongbingInfo.genCodeId);
                        PaiZhuSucCall = () =>
                        {
                            closeDlgDialog();
                            // Clears the slot back to empty but leaves GuYongSumShouRu untouched.
                            // The count label is decremented, not recounted.
                            sel_yongbingInfo.genId = null;
                            sel_yongbingInfo.genCodeId = null;
                            sel_yongbingInfo.level = null;
                            sel_yongbingInfo.zhushouSumShouRu = "0";
                            sel_yongbingInfo.zhushouSTime = null;
                            sel_yongbingInfo.IsPaiZhu = false;
                            StartCoroutine(UpdateListView(false));
                            _lbl_yipaichu_num.text = string.Format("已派出佣兵数量: [ffff00]{0}/{1}", --havePaiZhuYongBingCount, GetMaxYongBingCount);
                        };
                    }, cost_str);
                    break;
            }
        });
        aw.MyGetComponentByName<UILabel>("lbl_contet").gameObject.SetActive(!zpInfo.IsPaiZhu);
        aw.MyGetComponentByName<UISprite>("jiahao").gameObject.SetActive(!zpInfo.IsPaiZhu);
        aw.MyGetComponentByName<Transform>("sel_obj").gameObject.SetActive(zpInfo.IsPaiZhu);
        aw.MyGetComponentByName<UISprite>("suhui_btn").gameObject.SetActive(zpInfo.IsPaiZhu);
        aw.MyGetComponentByName<UISprite>("icon").gameObject.SetActive(zpInfo.IsPaiZhu);
        // The frame's collider is enabled only on empty slots, so only those open the selection
        // dialog.
        aw.MyGetComponentByName<UISprite>("kuang").GetComponent<BoxCollider>().enabled = !zpInfo.IsPaiZhu;
        if (zpInfo.IsPaiZhu)
        {
            aw.MyGetComponentByName<UISprite>("icon").spriteName = DBData.Dizi_Base_Dics[zpInfo.genId].ImageID;
            // The frame sprite name ends in the character's GenRank, found through genCodeId.
            // Empty slots use the fixed suffix 3 instead.
            aw.MyGetComponentByName<UISprite>("kuang").spriteName = "vip_kuang_rank_" + DBData.Dizi_Data_Dics[zpInfo.genCodeId].GenRank;
            aw.MyGetComponentByName<UILabel>("dengji_lbl").text = zpInfo.level;
            aw.MyGetComponentByName<UILabel>("lbl_leijishouru_num").text = zpInfo.GetTotalShouRuMoney.ToString();
            aw.MyGetComponentByName<UILabel>("lbl_time").text = zpInfo.getShowZhuShouTime;
        }
        else
        {
            aw.MyGetComponentByName<UISprite>("kuang").spriteName = "vip_kuang_rank_3";
        }
    }



    /// <summary>
    /// Same pooling scheme as UpdateListView, for the row grid. When isNeedReSet is true, the
    /// restored scroll position is skipped, so the list shows from its reset position.
    /// initViewValue passes true for each new load.
    /// </summary>
    private IEnumerator UpdateListView_all(bool isNeedAnim = true, bool isNeedReSet = false)
    {
        mDataCount = _allYongbing_list.Count;
        _zongPai_Grid_all.maxCount = mDataCount;
        yield return null;
        if (!mIsInit_all)
        {
            _uisv_panel_all.alpha = 0;
            PublicFuntion.trimChild(_zongPai_Grid_all.transform);
            for (int i = 0; i < mMaxShowCount; ++i)
            {
                GameObject item = NGUITools.AddChild(_zongPai_Grid_all.gameObject, _auto_afw.MyGetComponentByName<Transform>("ZongPai_Item_all").gameObject);
                item.name = Utils.getFourStrByZero(i + 1);
            }
            _zongPai_Grid_all.Call = OnChangeItem_all;
            _zongPai_Grid_all.SortAlphabetically();

            mIsInit_all = true;
        }
        if (isNeedAnim)
        {
            _uisv_panel_all.alpha = 0;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_zongPai_Grid_all.gameObject);
            taim.mIsCull = true;
            taim.Play(true, true);
        }
        else
        {
            _uisv_panel_all.alpha = 1;
            Vector3 old_v3 = _uisv_panel_all.transform.localPosition;
            Vector2 offset = _uisv_panel_all.clipOffset;
            _zongPai_Grid_all.ResetPosition();
            if (!isNeedReSet)
            {
                _uisv_panel_all.transform.localPosition = old_v3;
                _uisv_panel_all.clipOffset = offset;
                _zongPai_Grid_all.WrapContent();
            }
        }
    }

    private void OnChangeItem_all(GameObject go)
    {
        int index = Utils.str2Int(go.name);
        if (index >= mDataCount)
            return;
        addZongPaiItem_all(go, Utils.str2Int(go.name));
    }


    private void addZongPaiItem_all(GameObject go, int index)
    {
        // Each row object has children named "0", "1" and "2". Children beyond the row's entry
        // count are hidden, for example two of them on a one-entry row.
        List<ZongPaiYongBingInfo> list = _allYongbing_list[index];
        for (int i = 0; i < 3; i++)
        {
            GameObject aa = go.transform.Find(i + "").gameObject;
            aa.SetActive(i < list.Count);
            if (i < list.Count)
            {
                ZongPaiYongBingInfo ss = list[i];
                AutoFindWidget aw = AutoFindWidget.Get(aa);
                aw.MyGetComponentByName<UILabel>("name_lbl").text = DBData.Dizi_Base_Dics[ss.genId].GenName;
                aw.MyGetComponentByName<UILabel>("dengji_lbl").text = ss.level;
                aw.MyGetComponentByName<UISprite>("kuang").spriteName = "vip_kuang_rank_" + ss.rank;
                aw.MyGetComponentByName<UISprite>("icon").spriteName = DBData.Dizi_Base_Dics[ss.genId].ImageID;
            }
        }
    }

    /// <summary>
    /// Refreshes whichever tab sel_type names. For the own tab, it sets the item template before
    /// starting the coroutine, because the first run of UpdateListView clones that template.
    /// </summary>
    private void initViewValue()
    {
        if (sel_type == 0)
        {
            _lbl_yipaichu_num.text = string.Format("已派出佣兵数量: [ffff00]{0}/{1}", havePaiZhuYongBingCount, GetMaxYongBingCount);
            _zongPai_Item = _auto_afw.MyGetComponentByName<UISprite>("ZongPai_Item").gameObject;
            StartCoroutine(UpdateListView());
        }
        else
        {
            StartCoroutine(UpdateListView_all(false, true));
        }
    }

    private SendType _sendType;
    /// <summary>
    /// The first two entries of every reply are dropped before routing. Later indices, such as
    /// result[0] in the recall case, refer to the payload after them.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        result.RemoveRange(0, 2);
        switch (_sendType)
        {
            case SendType.MyYongBing:
                SaxYongBingInfo(result);
                break;
            case SendType.ZhuShou://派驻佣兵
                if (PaiZhuSucCall != null)
                {
                    PaiZhuSucCall();
                }
                break;
            case SendType.CheXiaoYongBing://撤销佣兵
                if (PaiZhuSucCall != null)
                {
                    PaiZhuSucCall();
                }
                // After a recall, the first payload entry is parsed as an int and passed to
                // setYinliang.
                setYinliang(Utils.str2Int(result[0]), true);
                break;
            case SendType.AllYongBing:
                SaxYongBingInfo(result);
                break;
        }
    }

    /// <summary>
    /// Each send method records its type before sending, so the reply is routed correctly;
    /// showProcess is shown while it is pending.
    /// </summary>
    private void sendZhuShouRequest(string gencodeId)
    {
        _sendType = SendType.ZhuShou;
        showProcess();
        SendWCFRequest(22, 15, getGroupIdInt(), this.getMacAddress(), new string[] { gencodeId });
    }

    private void sendGetAllYongBingRequest()
    {
        _sendType = SendType.AllYongBing;
        showProcess();
        SendWCFRequest(22, 33, getGroupIdInt(), this.getMacAddress(), null);
    }

    private void sendCheXiaoYongBingRequest(string gencodeId)
    {
        _sendType = SendType.CheXiaoYongBing;
        showProcess();
        SendWCFRequest(22, 17, getGroupIdInt(), this.getMacAddress(), new string[] { gencodeId });
    }

    private void sendGetMyYongBingRequest()
    {
        _sendType = SendType.MyYongBing;
        showProcess();
        SendWCFRequest(22, 18, getGroupIdInt(), this.getMacAddress(), null);
    }

    /// <summary>
    /// Holds the action to run when a dispatch or recall reply arrives. It is replaced on each
    /// confirm and is invoked by busiFinish for those two reply types.
    /// </summary>
    public PublicFuntion.CallGetNull PaiZhuSucCall;
    private ZongPaiYongBingInfo sel_yongbingInfo;
    /// <summary>
    /// Opens the character picker for the slot whose item name is the frame's parent name.
    /// Confirming a pick sends a dispatch request and sets PaiZhuSucCall.
    /// </summary>
    public void showZongPaiIconSelDialog(GameObject obj)
    {
        sel_yongbingInfo = _myYongbing_list[Utils.str2Int(obj.transform.parent.name)];
        List<Dizi> list_dizi = DiziHelper.getDataDiziList(0, ZhenRongType.ZhenRong);
        string paizhu_str = string.Empty;
        // The genCodeIds of all filled slots are joined into one string. Candidates are then
        // dropped when their ID occurs in it or when IsZhuJiao accepts their GenId.
        foreach (ZongPaiYongBingInfo temp in _myYongbing_list)
        {
            if (temp.IsPaiZhu)
            {
                paizhu_str += temp.genCodeId;
            }
        }
        list_dizi.RemoveAll(info => { return IsZhuJiao(info.GenId) || paizhu_str.Contains(info.ID); });
        Utils.SortList<Dizi>(list_dizi);

        GameObject dialog = showDialog("DQ_ZongPaiSelIcon", "Prefabs/");
        AutoFindWidget aw = AutoFindWidget.Get(dialog);
        aw.setCallBack((go) =>
        {
            switch (go.name)
            {
                case "close_btn":
                    closeDlgDialog();
                    break;
            }
        });
        UIScrollView scrollView = aw.MyGetComponentByName<UIScrollView>("Scroll View");
        UIGrid grid = aw.MyGetComponentByName<UIGrid>("Grid");
        GameObject item = aw.MyGetComponentByName<Transform>("item").gameObject;
        Dizi dizi = null;
        for (int i = 0, Count = list_dizi.Count; i < Count; i++)
        {
            Transform temp = NGUITools.AddChild(grid.gameObject, item).transform;
            // These items are named from i without an offset. The click handler parses the name
            // straight back as an index into list_dizi.
            temp.name = Utils.getFourStrByZero(i);
            dizi = list_dizi[i];
            temp.Find("gen").GetComponent<UISprite>().spriteName = dizi.ImageID;
            temp.Find("xuanzhong").gameObject.SetActive(paizhu_str.Contains(dizi.ID));
            temp.gameObject.SetActive(true);
            GetEventListener(temp.gameObject).onClick = (go) =>
            {
                // dizi is declared outside the loop, so every handler shares it. Reassigning it
                // from the clicked item's name makes the confirm and success callbacks use the
                // clicked entry.
                dizi = list_dizi[Utils.str2Int(go.name)];
                TiLiBuZuBehaviour tt = showDialog("CXL_TiLiBuZu", "Prefabs/").GetComponent<TiLiBuZuBehaviour>();
                tt.init(BuZuType.ZongPaiYongBingPaiZhu, (data) =>
                {
                    sendZhuShouRequest(dizi.ID);
                    PaiZhuSucCall = () =>
                    {
                        // Two dialogs are closed, the confirm and the picker. The slot is then
                        // filled locally, with the current server time as its start time.
                        closeDlgDialog();
                        closeDlgDialog();
                        sel_yongbingInfo.genId = dizi.GenId;
                        sel_yongbingInfo.genCodeId = dizi.ID;
                        sel_yongbingInfo.level = dizi.GenLevel;
                        sel_yongbingInfo.zhushouSumShouRu = "0";
                        sel_yongbingInfo.zhushouSTime = Utils.GetDetailDateTimeServerTimeNowStr;
                        sel_yongbingInfo.IsPaiZhu = true;
                        StartCoroutine(UpdateListView(false));
                        _lbl_yipaichu_num.text = string.Format("已派出佣兵数量: [ffff00]{0}/{1}", ++havePaiZhuYongBingCount, GetMaxYongBingCount);
                    };
                }, string.Empty);
            };
        }
        grid.Reposition();
        // The template only exists to be cloned and is destroyed after the grid is populated.
        Destroy(item);
    }

    private void ButtonClick(GameObject go)
    {
        string go_name = go.name;
        if (go_name.Contains("Tab_"))
        {
            // Tab buttons are named "Tab_" followed by an index, and a click on the current tab is
            // ignored. Only tab 1 fetches data; returning to tab 0 reuses the already loaded own
            // list.
            int _sender_type = Utils.str2Int(go_name.Split('_')[1]);
            if (sel_type == _sender_type)
                return;
            sel_type = _sender_type;
            switch (_sender_type)
            {
                case 0:
                    all_yb_obj.SetActive(false);
                    my_yb_obj.SetActive(true);
                    _uisv_panel_all.alpha = 0;
                    break;
                case 1:
                    all_yb_obj.SetActive(true);
                    my_yb_obj.SetActive(false);
                    sendGetAllYongBingRequest();
                    break;
            }
        }
        else if (go_name.Equals("exit_btn"))
        {
            closeDlgDialog();
        }
        else if (go_name.Equals("paichu_btn"))
        {
            // Refuses at the cap. Otherwise it opens the picker for the first empty slot in list
            // order, finding that slot's frame under the grid by name.
            if (havePaiZhuYongBingCount >= GetMaxYongBingCount)
            {
                showToast("佣兵已达到最大派驻数量！");
                return;
            }
            for (int i = 0, Count = _myYongbing_list.Count; i < Count; i++)
            {
                ZongPaiYongBingInfo zpInfo = _myYongbing_list[i];
                if (!zpInfo.IsPaiZhu)
                {
                    showZongPaiIconSelDialog(_zongPai_Grid.transform.Find(Utils.getFourStrByZero(i) + "/kuang").gameObject);
                    break;
                }
            }
        }
        else if (go_name.Equals("shuoming_btn"))
        {
            GameObject dialog = showDialog("SXT_ZongPaiYongBingGuize", "Prefabs/");
            // The rules dialog's exit button is wired here, because the dialog is shown without
            // the panel's own click callback.
            GetEventListener(dialog.transform.Find("Auto/exit_btn").gameObject).onClick = (gogo) =>
            {
                closeDlgDialog();
            };
        }
    }
}

/// <summary>
/// One slot or entry as parsed from the server. All values stay as strings and are converted only
/// when displayed or compared.
/// </summary>
public class ZongPaiYongBingInfo
{
    public string playerGroupId;
    public string genCodeId;
    public string genId;//武将ID
    public string level;//武将等级
    public string zhushouSumShouRu;//当前派驻收入
    public string GuYongSumShouRu;//雇佣总收入
    public string zhushouSTime;//派驻开始时间
    public bool IsPaiZhu;//是否派出
    public string rank;//武将类型

    public int GetTotalShouRuMoney
    {
        get
        {
            // Total shown on a filled slot: both income strings converted with Utils.str2Int and
            // added.
            return Utils.str2Int(zhushouSumShouRu) + Utils.str2Int(GuYongSumShouRu);
        }
    }
    public string getShowZhuShouTime
    {
        get
        {
            // Seconds elapsed since the start time, split by Utils.getEndDate. Elements [0] and
            // [1] are shown as hours and minutes.
            long _t = Utils.getServerTimeNow() - Utils.getMiaoTime(zhushouSTime);
            int[] _a = Utils.getEndDate(_t);
            return string.Format("{0}小时{1}分钟", _a[0], _a[1]);
        }
    }

    public bool IsCanGuiDui
    {
        get
        {
            // Remaining wait equals 1800 seconds minus the time elapsed since the start. For
            // example, 1000 seconds in gives 800, which is not yet allowed; at 1800 seconds it
            // reaches 0 and recall is allowed.
            long _t = 30 * 60 - Utils.getServerTimeNow() + Utils.getMiaoTime(zhushouSTime);
            return _t <= 0;
        }
    }

    public string showLastGuiDuiTimeStr
    {
        get
        {
            // Formats the same remaining wait. If element [1] is zero it shows element [2] with
            // the seconds wording; otherwise it shows element [1] with the minutes wording.
            long _t = 30 * 60 - Utils.getServerTimeNow() + Utils.getMiaoTime(zhushouSTime);
            int[] _a = Utils.getEndDate(_t);
            return "该英雄还有" + (_a[1] == 0 ? _a[2] + "秒才可归队" : _a[1] + "分钟才可归队");
        }
    }
}
