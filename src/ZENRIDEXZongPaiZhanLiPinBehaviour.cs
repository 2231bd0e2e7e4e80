/*
 * Shows a sect's spoils list in one of two modes: a list of items members can apply for, or a log
 * of past distributions. The only path in is the public request methods, which send a server
 * request and record the request kind in _sendType. busiFinish later branches on that kind: a list
 * response is parsed into zlp_list and redrawn through a pooled, wrapping grid. An apply or cancel
 * response triggers a fresh list request, so every action ends in a redraw. A second view, the
 * apply queue, shows one item's applicants in its own pooled grid, and exit_btn returns from it to
 * the main list.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

//---------------------------------------------------------------------------------------
//
//   宗派战利品
//
//
//
//----------------------------------------------------------------------------------------
public class ZENRIDEXZongPaiZhanLiPinBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Template row that is cloned mMaxShowCount times into _zongPai_Grid when the main list is
    /// first built.
    /// </summary>
    GameObject _zongPai_Item;
    UIBetterGrid _zongPai_Grid;
    UIBetterGrid dl_Grid;

    /// <summary>
    /// Scroll view for the main list, with its panel below; UpdateListView reads and restores the
    /// panel's position and clipOffset.
    /// </summary>
    UIScrollView _uisv;
    UIScrollView _uisv_dl;

    UIPanel _uisv_panel;
    UIPanel _uisv_dl_panel;
    Transform _mTrans;
    
    AutoFindWidget _auto_afw;

    /// <summary>
    /// Container of the main list view. ButtonClick checks whether it is active to decide whether
    /// exit closes the dialog or only leaves the queue view.
    /// </summary>
    GameObject sq_obj;
    /// <summary>
    /// Container of the apply-queue view, shown by showShenQingDuiLie in place of sq_obj.
    /// </summary>
    GameObject sqdl_obj;

    UILabel no_lbl;

    /// <summary>
    /// Items from the last list response. Row indexes, parsed from grid child names, index into
    /// this list.
    /// </summary>
    List<ZhanLiPinInfo> zlp_list = new List<ZhanLiPinInfo>();
    int mMaxShowCount = 6;                         //一屏显示的最大个数
    int mDataCount;                                //总共的数量
    bool mIsInit;                                  //是否已经初始化过个数
    /// <summary>
    /// Consumed by UpdateListView: when false, the redraw keeps the scroll position, and the field
    /// is then set back to true so the next redraw animates again.
    /// </summary>
    bool isNeedAnim = true;                        //是否需要动画

    PublicFuntion.CallGetNull mCall;

    /// <summary>
    /// Set when the confirm dialog opens, so that busiFinish closes it after a successful apply or
    /// cancel.
    /// </summary>
    bool IsShowQueRenDialog;                       //是否出现了确认申请界面

    //--------申请队列
    int mMaxShowCount_dl = 5;                         //一屏显示的最大个数
    /// <summary>
    /// Applicant count of the item shown in the queue view; OnChangeItemdl ignores rows at or past
    /// it.
    /// </summary>
    int mDataCount_dl;                                //总共的数量
    bool mIsInit_dl;                                  //是否已经初始化过个数

    /// <summary>
    /// Points at the shenqing_list of the item shown in the queue view, not at a copy of it.
    /// </summary>
    List<ZongPaiMemberInfo> dl_list = new List<ZongPaiMemberInfo>();               //申请队列 

    /// <summary>
    /// Index into zlp_list of the item whose queue is open; busiFinish uses it to reopen that queue
    /// after a refresh.
    /// </summary>
    int xq_selInfoIndex = -1;                         //选中点击了哪个详情
    /// <summary>
    /// Marks that the apply button in the queue view started the current request chain, so the list
    /// response redraws the queue view instead of the main list.
    /// </summary>
    bool IsShenQingDLBtnClick;                           //是否点击了申请队列界面的申请
    /// <summary>
    /// Stage id saved by sendGetZhanLiPinListRequest; every apply request sends it, and refreshes
    /// send it again.
    /// </summary>
    string bigGuanKaID;

    /// <summary>
    /// Kind of the request in flight: 1 for a list or log fetch, 2 for an apply or cancel.
    /// busiFinish ignores any other value.
    /// </summary>
    int _sendType = 0;     //要回调的类型
    /// <summary>
    /// Switches both the response parsing and the row rendering into distribution-log mode.
    /// </summary>
    bool IsgetFPLog;             //要获得分配记录

    // Use this for initialization
    void Awake()
    {
        // Caches the transform before InitView runs, since Awake runs before any public request
        // method can be called.
        _mTrans = transform;

        // Looks up the widgets once here, so the public request methods can use no_lbl and the
        // grids right away.
        InitView();
    }

    void InitView()
    {
        // The null check on _auto_afw keeps lookups and the ButtonClick callback from being
        // registered a second time.
        if (_auto_afw == null)
        {
            _auto_afw = AutoFindWidget.Get(gameObject);

            _auto_afw.setCallBack(ButtonClick);

            _zongPai_Item = _auto_afw.MyGetComponentByName<UITexture>("ZongPai_Item").gameObject;
            _zongPai_Grid = _auto_afw.MyGetComponentByName<Transform>("Grid").GetComponent<UIBetterGrid>();
            _uisv = _auto_afw.MyGetComponentByName<UIScrollView>("Scroll View");
            _uisv_panel = _uisv.GetComponent<UIPanel>();

            sq_obj = _auto_afw.MyGetComponentByName<Transform>("sq_obj").gameObject;
            sqdl_obj = _auto_afw.MyGetComponentByName<Transform>("sqdl_obj").gameObject;
            dl_Grid = _auto_afw.MyGetComponentByName<Transform>("dl_Grid").GetComponent<UIBetterGrid>();
            _uisv_dl = _auto_afw.MyGetComponentByName<UIScrollView>("dl_Scroll View");
            _uisv_dl_panel = _uisv_dl.GetComponent<UIPanel>();

            no_lbl = _auto_afw.MyGetComponentByName<UILabel>("no_lbl");
        }
    }

    /// <summary>
    /// Coroutine that redraws the main list. It reserves mDataCount slots in the grid, waits a
    /// frame, and builds the row pool once. It then either plays the entry tween or restores the
    /// scroll position and re-wraps the rows.
    /// </summary>
    IEnumerator UpdateListView()
    {
        mDataCount = zlp_list.Count;

        // maxCount lets the grid scroll over all entries while only a few row objects exist.
        _zongPai_Grid.maxCount = mDataCount;

        // Waits one frame before touching rows, so a just-activated panel is laid out first.
        yield return null;

        if (!mIsInit)
        {
            // The panel is hidden while the pool is rebuilt; the tween or the else branch makes it
            // visible again.
            _uisv_panel.alpha = 0;

            PublicFuntion.trimChild(_zongPai_Grid.transform);

            // Only mMaxShowCount (6) rows exist. Each row is named from its index with
            // Utils.getFourStrByZero, and OnChangeItem parses that name back into a data index.
            for (int i = 0; i < mMaxShowCount; ++i)
            {
                GameObject item = NGUITools.AddChild(_zongPai_Grid.gameObject, _zongPai_Item);

                item.name = Utils.getFourStrByZero(i);
            }

            // From now on the grid calls OnChangeItem for each row it places, which is what fills
            // rows with data.
            _zongPai_Grid.Call = OnChangeItem;

            _zongPai_Grid.SortAlphabetically();

            mIsInit = true;
        }

        if (isNeedAnim)
        {
            _uisv_panel.alpha = 0;

            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_zongPai_Grid.gameObject);

            taim.mIsCull = true;

            taim.Play(true, true);
        }
        else
        {
            // No-animation redraw after an action: the panel position and clipOffset are saved
            // around ResetPosition and then put back, so the list stays where the user had
            // scrolled.
            _uisv_panel.alpha = 1;

            Vector3 old_v3 = _uisv_panel.transform.localPosition;
            Vector2 offset = _uisv_panel.clipOffset;

            _zongPai_Grid.ResetPosition();

            _uisv_panel.transform.localPosition = old_v3;
            _uisv_panel.clipOffset = offset;

            // Re-wrapping makes the grid call OnChangeItem on the visible rows, so they show the
            // refreshed data.
            _zongPai_Grid.WrapContent();

            isNeedAnim = true;
        }

    }

    /// <summary>
    /// Grid callback. A row name that parses to index 3 fills that row from zlp_list[3]. Indexes at
    /// or past mDataCount return early and leave the row untouched.
    /// </summary>
    void OnChangeItem(GameObject go)
    {
        int index = Utils.str2Int(go.name);

        if (index >= mDataCount)
        {
            return;
        }

        addZongPaiItem(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// Fills one main-list row. In log mode it hides the action widgets and shows who distributed
    /// the item and when. Otherwise it wires the row's apply and details buttons and shows the
    /// user's place in that item's queue.
    /// </summary>
    void addZongPaiItem(GameObject item, int index)
    {
        ZhanLiPinInfo zhanlp_info = zlp_list[index];

        AutoFindWidget itemView = AutoFindWidget.Get(item);

        if (IsgetFPLog)
        {
            GameObject itemPanel = itemView.MyGetComponentByName<Transform>("Item").gameObject;

            addGetgoodsItemValue(itemPanel, zhanlp_info.id, zhanlp_info.num);

            itemView.MyGetComponentByName<UISprite>("xq_btn").gameObject.SetActive(false);
            itemView.MyGetComponentByName<UISprite>("Highlight").gameObject.SetActive(false);
            itemView.MyGetComponentByName<UISprite>("SlicedSprite").gameObject.SetActive(false);

            // fenpeiType "1" gets the system auto-distribution text; any other value gets the
            // sect-leader manual text.
            itemView.MyGetComponentByName<UILabel>("des_lbl").text = zhanlp_info.fenpeiType == "1" ? "[ffff00]由系统分配自动分配" : "由宗主手动分配";
            itemView.MyGetComponentByName<UILabel>("getime_lbl").text = zhanlp_info.fenpeiTime + "获得";

            itemView.MyGetComponentByName<UILabel>("name_lbl").text = zhanlp_info.name;
            itemView.MyGetComponentByName<UILabel>("name_lbl").color = Color.white;
            itemView.MyGetComponentByName<UILabel>("name_lbl").overflowMethod = UILabel.Overflow.ResizeFreely;

            // Log mode resizes the list panel's clip region to fixed values on every row fill.
            _uisv_panel.baseClipRegion = new Vector4(3, -36, 586, 526);
        }
        else
        {
            // The handler is set again on each fill, so it always acts on the data the row
            // currently shows.
            itemView.setCallBack((GameObject go) =>
            {
                switch (go.name)
                {
                    case "shenqing_btn":
                        {
                            ZhanLiPinInfo sel_zhanlp_info = zlp_list[Utils.str2Int(go.transform.parent.name)];


                            // Looks for the first item on which the user already has a place in
                            // the queue (getShenQingIndex above 0).
                            ZhanLiPinInfo IsHasShenQingItem = zlp_list.Find((ZhanLiPinInfo zp) =>
                                {
                                    return zp.getShenQingIndex > 0;
                                });


                            // With no queue place, request 22/23 applies directly with "id*num"
                            // and the stage id. Example: id "A", num "2" sends "A*2".
                            if (IsHasShenQingItem == null)
                            {
                                _sendType = 2;

                                showProcess();

                                SendWCFRequest(22, 23, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { sel_zhanlp_info.id + "*" + sel_zhanlp_info.num, bigGuanKaID });
                            }
                            else
                            {
                                // Clicking the item the user already applied for offers a cancel
                                // (second argument null). Clicking another item offers to switch
                                // the application to it.
                                if (sel_zhanlp_info == IsHasShenQingItem)
                                {
                                    showSureShenQingDialog(IsHasShenQingItem, null);
                                }
                                else
                                {
                                    showSureShenQingDialog(IsHasShenQingItem, sel_zhanlp_info);
                                }
                            }
                        }

                        break;
                    case "xq_btn":
                        {
                            showShenQingDuiLie(Utils.str2Int(go.transform.parent.name));
                        }

                        break;
                }
            });

            GameObject itemPanel = itemView.MyGetComponentByName<Transform>("Item").gameObject;

            addGetgoodsItemValue(itemPanel, zhanlp_info.id, zhanlp_info.num);

            //------------
            int count = zhanlp_info.shenqingCount;
            // 1-based place of the user in this item's queue, or 0 if absent.
            int index_shenqing = zhanlp_info.getShenQingIndex;

            // Example: three applicants with the user second gives index 2, so the label shows
            // rank 2. With no place and count 3, the label shows three applicants. With no
            // applicants, it shows the keFenpeiNum still to be distributed.
            itemView.MyGetComponentByName<UILabel>("des_lbl").text = index_shenqing == 0 ? (count > 0 ? string.Format("已有[ffff00]{0}[-]人申请", count) : string.Format("待分配[ffff00]{0}[-]个", zhanlp_info.keFenpeiNum)) : string.Format("申请排名:[ffff00]{0}[-]", index_shenqing);

            //申请队列
            itemView.MyGetComponentByName<UISprite>("xq_btn").gameObject.SetActive(count > 0);

            //高亮?
            itemView.MyGetComponentByName<UISprite>("Highlight").gameObject.SetActive(index_shenqing > 0);

            // This sprite and Highlight are exclusive: Highlight only when the user has a place,
            // this sprite otherwise.
            itemView.MyGetComponentByName<UISprite>("SlicedSprite").gameObject.SetActive(index_shenqing == 0);


        }
    }

    /// <summary>
    /// 类型：只是GoodsInfoMsg，id,num,isUiSecond，will_Show_GenCodeID
    /// </summary>
    /// <param name="item"></param>
    void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null, bool isShowName = true)
    {
        //id关联的信息 类型
        object obj = Utils.GetOrAddCommonInfo(id, num, flag, only_ID, only_GenCodeID);

        // Looks up the fixed child widgets of the item cell; each must exist under these paths.
        Transform trans = item.transform;

        UISprite iconSpr = trans.Find("icon").GetComponent<UISprite>();
        UILabel numLbl = trans.Find("num_bg/num_lbl").GetComponent<UILabel>();
        GameObject num_bg = trans.Find("num_bg").gameObject;
        GameObject suipian = trans.Find("suipian").gameObject;
        UISprite vipKuangSpr = trans.Find("vip_kuang").GetComponent<UISprite>();
        UISprite blackBgSpr = trans.Find("vip_kuang/black_bg").GetComponent<UISprite>();
        UISprite kuangSpr = trans.Find("kuang").GetComponent<UISprite>();

        //去掉短造特效
        Transform dzt_bg = trans.Find("dzt_bg");

        // Hidden first so that a reused cell that last showed a forged item does not keep its
        // overlay. Only the EquDuanZaoInfo branch turns it back on.
        if (dzt_bg != null)
        {
            dzt_bg.gameObject.SetActive(false);
        }

        // Each branch below handles one info type from Utils.GetOrAddCommonInfo, setting the icon
        // atlas, the fragment badge, the count, and the frame. A type matching no branch leaves
        // the cell as it was, apart from the overlay hidden above.
        if (obj is GoodsInfo)
        {
            suipian.SetActive(false);
            num_bg.SetActive(true);

            numLbl.text = num;
            vipKuangSpr.gameObject.SetActive(false);

            GoodsInfo goodsInfo = obj as GoodsInfo;

            SetImage(iconSpr, Good_IconAtlas, goodsInfo.ImageID);
            setEquKuangSprite(kuangSpr, obj);

            if (isShowName)
            {
                // The name label is a sibling of the cell, found under its parent; the queue
                // header passes isShowName false.
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = goodsInfo.name;
            }
        }
        else if (obj is EquInfo)
        {
            EquInfo equInfo = obj as EquInfo;

            SetImage(iconSpr, Equ_IconAtlas, equInfo.EquID);

            suipian.SetActive(false);
            num_bg.SetActive(true);

            numLbl.text = num;
            vipKuangSpr.gameObject.SetActive(false);

            setEquKuangSprite(kuangSpr, obj);

            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = equInfo.EquName;
            }
        }
        else if (obj is EquDuanZaoInfo)
        {
            EquDuanZaoInfo DuanZaoInfo = obj as EquDuanZaoInfo;

            // Forged items draw the icon and frame of their result equipment, looked up in
            // Equ_Base_Dics by resultEquId.
            EquInfo equInfo = DBData.Equ_Base_Dics[DuanZaoInfo.resultEquId];

            SetImage(iconSpr, Equ_IconAtlas, equInfo.EquID);

            suipian.SetActive(false);
            num_bg.SetActive(true);

            numLbl.text = num;
            vipKuangSpr.gameObject.SetActive(false);

            setEquKuangSprite(kuangSpr, equInfo);

            //短造特效
            if (dzt_bg == null)
            {
                // The overlay is created once per cell by cloning the icon sprite. The icon depth
                // is raised by 3 only at creation, so it stays above the overlay without climbing
                // on later fills.
                UISprite dzt_spr = NGUITools.AddChild(trans.gameObject, iconSpr.gameObject).GetComponent<UISprite>();

                dzt_spr.name = "dzt_bg";

                SetImage(dzt_spr, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg");

                dzt_spr.height = dzt_spr.width = 75;

                iconSpr.depth += 3;
            }
            else
            {
                dzt_bg.gameObject.SetActive(true);
            }

            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = DuanZaoInfo.name;
            }
        }
        else if (obj is Dizi)
        {
            Dizi dizi = obj as Dizi;

            SetImage(iconSpr, Gen_IconAtlas, dizi.ImageID);

            suipian.SetActive(false);
            num_bg.SetActive(true);

            numLbl.text = num;

            kuangSpr.gameObject.SetActive(false);
            vipKuangSpr.gameObject.SetActive(true);

            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = dizi.GenName;
            }

            // Frame sprite and size depend on the VIP level: a VIP rank sprite at 90 when getVip()
            // is above 0, the plain rank sprite at 85 otherwise.
            if (getVip() > 0)
            {
                vipKuangSpr.spriteName = "vip_kuang_rank_" + dizi.GenRank;

                vipKuangSpr.height = vipKuangSpr.width = 90;
            }
            else
            {
                vipKuangSpr.spriteName = "kuang_rank_" + dizi.GenRank;

                vipKuangSpr.height = vipKuangSpr.width = 85;
            }
        }
        else if (obj is HunPoInfo)
        {
            HunPoInfo hunpoInfo = obj as HunPoInfo;

            // Soul fragments show the disciple they belong to, found by SoulGenID, with the
            // fragment badge on.
            Dizi dizi = DBData.Dizi_Base_Dics[hunpoInfo.SoulGenID];

            SetImage(iconSpr, Gen_IconAtlas, dizi.ImageID);

            suipian.SetActive(true);
            num_bg.SetActive(true);

            numLbl.text = num;

            kuangSpr.gameObject.SetActive(false);
            vipKuangSpr.gameObject.SetActive(true);

            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = dizi.GenName + "魂魄";
            }

            if (getVip() > 0)
            {
                vipKuangSpr.spriteName = "vip_kuang_rank_" + dizi.GenRank;

                vipKuangSpr.height = vipKuangSpr.width = 90;
            }
            else
            {
                vipKuangSpr.spriteName = "kuang_rank_" + dizi.GenRank;

                vipKuangSpr.height = vipKuangSpr.width = 85;
            }
        }
        else if (obj is QiangInfo)
        {
            QiangInfo qiangInfo = obj as QiangInfo;

            // QiangInfo is shown as an equipment fragment, with its id used directly as an
            // equipment key.
            EquInfo equInfo = DBData.Equ_Base_Dics[qiangInfo.id];

            SetImage(iconSpr, Equ_IconAtlas, equInfo.EquID);

            suipian.SetActive(true);
            num_bg.SetActive(true);

            numLbl.text = num;
            vipKuangSpr.gameObject.SetActive(false);

            setEquKuangSprite(kuangSpr, equInfo);

            if (isShowName)
            {
                item.transform.parent.FindChild("name_lbl").GetComponent<UILabel>().text = equInfo.EquName + "碎片";
            }
        }
    }

    /// <summary>
    /// 通过id获得名字
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    string GetNameById(string id)
    {
        //id关联的信息 类型
        object obj = Utils.GetOrAddCommonInfo(id, "1", false);

        // Stays empty when the id resolves to none of the six handled types.
        string name = string.Empty;

        if (obj is GoodsInfo)
        {
            GoodsInfo goodsInfo = obj as GoodsInfo;

            name = goodsInfo.name;
        }
        else if (obj is EquInfo)
        {
            EquInfo equInfo = obj as EquInfo;

            name = equInfo.EquName;
        }
        else if (obj is EquDuanZaoInfo)
        {
            EquDuanZaoInfo DuanZaoInfo = obj as EquDuanZaoInfo;

            name = DuanZaoInfo.name;
        }
        else if (obj is Dizi)
        {
            Dizi dizi = obj as Dizi;

            name = dizi.GenName;
        }
        else if (obj is HunPoInfo)
        {
            HunPoInfo hunpoInfo = obj as HunPoInfo;

            Dizi dizi = DBData.Dizi_Base_Dics[hunpoInfo.SoulGenID];

            name = dizi.GenName + "魂魄";
        }
        else if (obj is QiangInfo)
        {
            QiangInfo qiangInfo = obj as QiangInfo;

            EquInfo equInfo = DBData.Equ_Base_Dics[qiangInfo.id];

            name = equInfo.EquName + "碎片";
        }

        return name;
    }

    /// <summary>
    /// Opens the confirm dialog. With will_selInfo null, confirming cancels the application on
    /// sel_info through request 22/24. Otherwise it applies for will_selInfo through 22/23, and the
    /// text warns that the old place is given up and cannot be restored.
    /// </summary>
    void showSureShenQingDialog(ZhanLiPinInfo sel_info, ZhanLiPinInfo will_selInfo)
    {
        // Set before the request is sent, so busiFinish knows to close this dialog when the reply
        // succeeds.
        IsShowQueRenDialog = true;              //出现了确认界面

        GameObject obj = showDialog("DQ_ZongPaiQueRenShenQing", "Prefabs/", true);

        AutoFindWidget obj_afw = AutoFindWidget.Get(obj);

        int old_index = 0;

        obj_afw.setCallBack((GameObject go) =>
        {
            switch (go.name)
            {
                case "queding_btn":
                    {
                        if (will_selInfo == null)                                           //没有插队
                        {
                            _sendType = 2;

                            showProcess();

                            SendWCFRequest(22, 24, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { sel_info.id + "*" + sel_info.num, bigGuanKaID });
                        }
                        else
                        {
                            _sendType = 2;

                            showProcess();

                            SendWCFRequest(22, 23, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { will_selInfo.id + "*" + will_selInfo.num, bigGuanKaID });
                        }
                    }

                    break;
                case "quxiao_btn":
                    {
                        closeDlgDialog(null);

                        // Cancel only closes the dialog; nothing is sent and the list stays as it
                        // is.
                        IsShowQueRenDialog = false;
                    }

                    break;
            }
        });

        UILabel content_lbl = obj_afw.MyGetComponentByName<UILabel>("content_lbl");

        if (will_selInfo == null)
        {
            content_lbl.text = string.Format("您目前在[ffff00]{0}[-]申请队列排名第[ffff00]{1}[-],\n是否放弃[ffff00]{0}[-]的申请。"
                                         , sel_info.name, old_index = sel_info.getShenQingIndex);
        }
        else
        {
            content_lbl.text = string.Format("您目前在[ffff00]{0}[-]申请队列排名第[ffff00]{1}[-],\n是否放弃[ffff00]{0}[-]的申请。\n加入[ffff00]{2}[-]的申请队伍？(此操作不可撤销)。"
                                        , sel_info.name, old_index = sel_info.getShenQingIndex, will_selInfo.name);
        }
    }

    /// <summary>
    /// Queue-view version of UpdateListView with a pool of 5 rows. Here isNeedAnim is a parameter
    /// that hides the field, so the field is neither read nor reset.
    /// </summary>
    IEnumerator UpdateListView_dl(bool isNeedAnim = true)
    {
        mDataCount_dl = dl_list.Count;

        dl_Grid.maxCount = mDataCount_dl;

        yield return null;

        if (!mIsInit_dl)
        {
            _uisv_dl_panel.alpha = 0;

            PublicFuntion.trimChild(dl_Grid.transform);

            // The queue row template is looked up by name only when the pool is first built.
            GameObject Item = _auto_afw.MyGetComponentByName<UITexture>("ZongPai_Item_dl").gameObject;

            for (int i = 0; i < mMaxShowCount_dl; ++i)
            {
                GameObject item = NGUITools.AddChild(dl_Grid.gameObject, Item);

                item.name = Utils.getFourStrByZero(i);
            }

            dl_Grid.Call = OnChangeItemdl;

            dl_Grid.SortAlphabetically();

            mIsInit_dl = true;
        }

        if (isNeedAnim)
        {
            _uisv_dl_panel.alpha = 0;

            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(dl_Grid.gameObject);

            taim.mIsCull = true;

            taim.Play(true, true);
        }
        else
        {
            _uisv_dl_panel.alpha = 1;

            Vector3 old_v3 = _uisv_dl_panel.transform.localPosition;
            Vector2 offset = _uisv_dl_panel.clipOffset;

            dl_Grid.ResetPosition();

            _uisv_dl_panel.transform.localPosition = old_v3;
            _uisv_dl_panel.clipOffset = offset;

            dl_Grid.WrapContent();
        }
    }

    /// <summary>
    /// Grid callback for queue rows; rows at or past mDataCount_dl are skipped.
    /// </summary>
    void OnChangeItemdl(GameObject go)
    {
        int index = Utils.str2Int(go.name);

        if (index >= mDataCount_dl)
        {
            return;
        }

        addZongPaiItem_dl(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// Fills one applicant row; the displayed place is index + 1, so the first applicant shows 1.
    /// </summary>
    void addZongPaiItem_dl(GameObject item, int index)
    {
        ZongPaiMemberInfo zhanlp_info = dl_list[index];

        AutoFindWidget itemView = AutoFindWidget.Get(item);

        //------更新值
        itemView.MyGetComponentByName<UILabel>("juese_name").text = zhanlp_info.name;

        // Maps position codes 1 to 3 to titles; any other code leaves the label's earlier text.
        switch (zhanlp_info.zhiwei)
        {

            case "1":
                itemView.MyGetComponentByName<UILabel>("juese_zhiwei").text = "宗主";
                break;
            case "2":
                itemView.MyGetComponentByName<UILabel>("juese_zhiwei").text = "长老";
                break;
            case "3":
                itemView.MyGetComponentByName<UILabel>("juese_zhiwei").text = "成员";
                break;
        }

        itemView.MyGetComponentByName<UISprite>("title").spriteName = "vip_kuang_rank_" + zhanlp_info.rank;
        itemView.MyGetComponentByName<UILabel>("dengji_lbl").text = zhanlp_info.level;
        itemView.MyGetComponentByName<UISprite>("title_icon").spriteName = zhanlp_info.zhujiaoId;
        itemView.MyGetComponentByName<UILabel>("paiHang_Label").text = (index + 1).ToString();
    }

    /// <summary>
    /// 显示申请队列
    /// </summary>
    /// <param name="index"></param>
    public void showShenQingDuiLie(int index, bool flag = true)
    {
        sq_obj.SetActive(false);
        sqdl_obj.SetActive(true);

        //index就是 排名 
        xq_selInfoIndex = index;

        ZhanLiPinInfo info = zlp_list[index];

        // Both lists are the same object, so the next parse replaces zlp_list entries and this
        // view reads the new data only after being reopened.
        dl_list = info.shenqing_list;

        // The coroutine's first part runs now, but the rows are built a frame later; the header
        // below is filled at once.
        StartCoroutine(UpdateListView_dl(flag));

        addGetgoodsItemValue(_auto_afw.MyGetComponentByName<Transform>("Item_dl").gameObject,
            info.id, info.num, false, null, null, false);

        int count = info.shenqingCount;
        int index_shenqing = info.getShenQingIndex;

        //高亮?
        _auto_afw.MyGetComponentByName<UISprite>("Highlight_dl").gameObject.SetActive(index_shenqing > 0);
        _auto_afw.MyGetComponentByName<UISprite>("SlicedSprite_dl").gameObject.SetActive(index_shenqing == 0);

        //排位
        _auto_afw.MyGetComponentByName<UILabel>("paiwei_lbl").text = index_shenqing == 0 ? (count > 0 ? string.Format("已有[ffff00]{0}[-]人申请", count) : string.Empty) : string.Format("当前排在第[ffff00]{0}[-]位", index_shenqing);

        //待分配有多少
        _auto_afw.MyGetComponentByName<UILabel>("daifenpei_lbl").text = string.Format("待分配:[ffff00]{0}[-]个", info.keFenpeiNum);

        //申请
        GetEventListener(_auto_afw.MyGetComponentByName<Transform>("shenqing_btn_dl").gameObject).onClick = (GameObject go) =>
        {
            // Set before sending, so the list response that follows reopens this queue view rather
            // than the main list.
            IsShenQingDLBtnClick = true;
            ZhanLiPinInfo IsHasShenQingItem = zlp_list.Find((ZhanLiPinInfo zp) =>
            {
                return zp.getShenQingIndex > 0;
            });

            if (IsHasShenQingItem == null)                           //等于空代表没有申请 
            {
                _sendType = 2;

                showProcess();

                SendWCFRequest(22, 23, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { info.id + "*" + info.num, bigGuanKaID });
            }
            else                                                     //显示确认  在分配队列  
            {
                if (info == IsHasShenQingItem)                       //点击的可分配就是空   和有的 预做判断
                {
                    showSureShenQingDialog(IsHasShenQingItem, null);
                }
                else
                {
                    showSureShenQingDialog(IsHasShenQingItem, info);
                }
            }
        };

        //插队
        GetEventListener(_auto_afw.MyGetComponentByName<UISprite>("chadui_btn").gameObject).onClick = (GameObject go) =>
        {
            showToast("插队功能暂未开放！", null);
        };
    }

    /// <summary>
    /// Handles the server reply. A header of "1" then "0" counts as success and is stripped; any
    /// other header only logs. Kind 1 parses and redraws. Kind 2 asks for the list again without
    /// animation, which resets _sendType to 1 and closes an open confirm dialog.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        if (result[0].Equals("1") && result[1].Equals("0"))
        {
            result.RemoveRange(0, 2);

            switch (_sendType)
            {
                case 1:

                    SaxZhanLiPinList(result);

                    // After an apply made from the queue view, the same item's queue is redrawn
                    // without animation and the flag is cleared.
                    if (IsShenQingDLBtnClick)
                    {
                        showShenQingDuiLie(xq_selInfoIndex, false);

                        IsShenQingDLBtnClick = false;
                    }
                    else
                    {
                        StartCoroutine(UpdateListView());
                    }


                    break;
                case 2:

                    // Cleared before the refetch, so the redraw after the next kind-1 reply keeps
                    // the scroll position.
                    isNeedAnim = false;

                    sendGetZhanLiPinListRequest(bigGuanKaID);

                    if (IsShowQueRenDialog)              //关闭确认对话框
                    {
                        closeDlgDialog(null);

                        IsShowQueRenDialog = false;
                    }

                    break;
            }
        }
        else
        {
            Debug.Log("未知错误");
        }
    }

    /// <summary>
    /// Rebuilds zlp_list from entries split by "_", with "id*num" first. Example in apply mode:
    /// "A*2_1_u,n,10,3,z,2" gives id A, num 2, keFenpeiNum 1 and one applicant. In log mode the
    /// fields after the first are name, time and type.
    /// </summary>
    void SaxZhanLiPinList(List<string> result)
    {
        ZhanLiPinInfo zlp_info = null;

        zlp_list.Clear();

        string[] arr = null;
        string[] temp = null;

        foreach (string log in result)
        {
            zlp_info = new ZhanLiPinInfo();

            arr = log.Split('_');

            zlp_info.id = arr[0].Split('*')[0];
            zlp_info.num = arr[0].Split('*')[1];

            if (IsgetFPLog)
            {
                zlp_info.name = arr[1];
                zlp_info.fenpeiTime = arr[2];
                zlp_info.fenpeiType = arr[3];

                zlp_list.Add(zlp_info);
            }
            else
            {
                zlp_info.name = GetNameById(zlp_info.id);

                zlp_info.keFenpeiNum = arr[1];

                //判断申请队列是否为空
                if (arr[2].Contains(","))
                {
                    temp = arr[2].Split(';');

                    ZongPaiMemberInfo member_info = null;

                    zlp_info.shenqing_list.Clear();

                    for (int i = 0, max = temp.Length; i < max; ++i)
                    {
                        member_info = new ZongPaiMemberInfo();

                        string[] strArr = temp[i].Split(',');

                        // Field order: id, name, level, rank, zhujiaoId, position code; each
                        // applicant needs all six fields.
                        member_info.id = strArr[0];
                        member_info.name = strArr[1];
                        member_info.level = strArr[2];
                        member_info.rank = strArr[3];
                        member_info.zhujiaoId = strArr[4];
                        member_info.zhiwei = strArr[5];

                        zlp_info.shenqing_list.Add(member_info);
                    }
                }

                zlp_list.Add(zlp_info);
            }
        }
    }

    /// <summary>
    /// 请求战利品分配
    /// </summary>
    /// <param name="bigGuanKaID"></param>
    public void sendGetZhanLiPinListRequest(string bigGuanKaID)
    {
        // Saved for later apply requests and refetches from busiFinish.
        this.bigGuanKaID = bigGuanKaID;

        _sendType = 1;

        showProcess();

        SendWCFRequest(22, 27, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { bigGuanKaID });
    }

    /// <summary>
    /// 请求分配记录
    /// </summary>
    public void sendGetZLPFenpeilogListRequest(bool flag)
    { 
        // Switches the view to the distribution log: clears no_lbl, swaps the title sprite, and
        // sets IsgetFPLog before the fetch, so both parsing and rendering use log mode when the
        // reply arrives.
        no_lbl.text = string.Empty;

        _auto_afw.MyGetComponentByName<UISprite>("sq_zi").spriteName = "fenpeijilu";
        _auto_afw.MyGetComponentByName<UISprite>("sq_zi").MakePixelPerfect();

        IsgetFPLog = flag;

        _sendType = 1;

        showProcess();

        SendWCFRequest(22, 30, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    /// <summary>
    /// exit_btn closes the dialog from the main list. From the queue view it returns to the main
    /// list, clears the queue-apply flag, and redraws without animation.
    /// </summary>
    void ButtonClick(GameObject go)
    {
        string name = go.name;

        if (name.Equals("exit_btn"))
        {
            if (sq_obj.activeInHierarchy)
            {
                closeDlgDialog(null);
            }
            else
            {
                sq_obj.SetActive(true);
                sqdl_obj.SetActive(false);
                IsShenQingDLBtnClick = false;
                isNeedAnim = false;
                StartCoroutine(UpdateListView());
            }
        }
    }
}

/// <summary>
/// One spoils entry; apply-mode fields and log-mode fields are filled by different parse paths.
/// </summary>
public class ZhanLiPinInfo
{
    public string id;
    public string num;
    public string keFenpeiNum;
    public string name;
    public string fenpeiType;
    public string fenpeiTime;
    /// <summary>
    /// Applicants in server order; a member's place in the list is their queue rank.
    /// </summary>
    public List<ZongPaiMemberInfo> shenqing_list = new List<ZongPaiMemberInfo>();

    public int shenqingCount
    {
        get
        {
            return shenqing_list.Count;
        }
    }

    /// <summary>
    /// 1-based position of the first applicant whose id equals ApplicationData.MenPaiInfo.groupId,
    /// or 0 if none does. Example: ids [a, g, c] with groupId g gives 2.
    /// </summary>
    public int getShenQingIndex
    {
        get
        {
            int index = 0;

            for (int i = 0, max = shenqing_list.Count; i < max; ++i)
            {
                ZongPaiMemberInfo info = shenqing_list[i];

                if (info.id.Equals(ApplicationData.MenPaiInfo.groupId))
                {
                    index = i + 1;

                    break;
                }
            }

            return index;
        }
    }

    public ZhanLiPinInfo()
    {

    }
}
