/*
 * Builds a two-part list screen each time the object is enabled: one scroll list of owned `Dizi`
 * entries (preceded by some `HunPoInfo` entries) and one list of `HunPoInfo` progress, both shown
 * two entries per row. `OnEnable` copies shared state and runs `initListViewValue`, which finds
 * the widgets once, rebuilds the paired row lists and fills a recycling `LoopScrollView` grid and
 * a `UIBetterGrid`. Row objects are named by their row index and each row's two slots are named
 * "0" and "1". Both the recycle callbacks and `ButtonClick` therefore recover the data entry by
 * parsing those names. Clicking a `HunPoInfo` in the first list sends a server request;
 * `busiFinish` applies the reply, shows a goods dialog and rebuilds both lists when that dialog
 * calls back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ZENRIDEXHuoBanBehaviour : BaseMonoBehaviour
{

    /// <summary>
    /// The literal 1 assigned to m_type in WuHunPinheFunc and matched by case 1 in busiFinish has
    /// this same value.
    /// </summary>
    public const int WuHunPinhe = 1;

    /// <summary>
    /// Selects which branch busiFinish runs on a server reply, so it must be set before the request
    /// is sent.
    /// </summary>
    private int m_type;

    /// <summary>
    /// Owned disciples after sorting; ButtonClick also searches it by ID to compute the selection
    /// index handed to ZhenRongBehaviour.
    /// </summary>
    private List<Dizi> havedizi_list;
    private List<HunPoInfo> WuHun_Result;

    /// <summary>
    /// Row prefab loaded once in InitView and cloned for both grids; each clone must contain
    /// children named "0" and "1" for addItem_dizi and addItem_hp.
    /// </summary>
    private GameObject mTemplate;
    private UIScrollView uisv;
    private UIPanel uisv_panel;


    private AutoFindWidget m_afw;

    private UILabel number_lbl;

    /// <summary>
    /// Local copy of ApplicationData.MenPaiInfo.addNewGenStr; setNewDiziStaus removes shown IDs
    /// from this copy while still checking the shared string.
    /// </summary>
    private string addNewGenStr;


    private GameObject suiPian_obj;


    /// <summary>
    /// 拥有的弟子列表
    /// </summary>
    private UIGrid haveGird;

    /// <summary>
    /// 未拥有的弟子列表
    /// </summary>
    private UIBetterGrid nothaveGrid;

    /// <summary>
    /// Rows of at most two objects for the first grid: the HunPoInfo entries from the ref list come
    /// first, then the owned Dizi entries.
    /// </summary>
    List<List<object>> dizi_list;

    /// <summary>
    /// Rows of at most two HunPoInfo objects from WuHun_Result for the second grid.
    /// </summary>
    List<List<object>> hunpo_list;


    /// <summary>
    /// Runs its lookups only once per component: a non-null m_afw means the widgets were already
    /// found, so later enables skip straight past.
    /// </summary>
    void InitView()
    {

        if (m_afw != null)
        {
            return;
        }

        m_afw = AutoFindWidget.Get(gameObject);
        // Buttons found through AutoFindWidget, such as btn_back, are routed to ButtonClick by
        // name.
        m_afw.setCallBack(ButtonClick);

        uisv = m_afw.MyGetComponentByName<UIScrollView>("Scroll View");
        uisv_panel = m_afw.MyGetComponentByName<UIPanel>("Scroll View");


        haveGird = m_afw.MyGetComponentByName<UIGrid>("item1");
        nothaveGrid = m_afw.MyGetComponentByName<Transform>("Grid").GetComponent<UIBetterGrid>();
        number_lbl = m_afw.MyGetComponentByName<UILabel>("number");

        mTemplate = Resources.Load<GameObject>("Prefabs/ZENRIDEX_HuoBan_item");


    }

    /// <summary>
    /// Becomes true once the pooled rows of the first grid exist; it stays true across later
    /// rebuilds, so the same rows are reused.
    /// </summary>
    private bool mIsInit;
    private LoopScrollView lp;
    /// <summary>
    /// Number of row objects created for the first grid; LoopScrollView recycles these few rows
    /// instead of making one per data row.
    /// </summary>
    private int mMaxShowCount = 7;

    /// <summary>
    /// Row count of dizi_list, used to ignore recycled rows whose index has no data.
    /// </summary>
    private int mDataCount;

    private bool mIsInit_hp;
    private int mMaxShowCount_hp = 7;

    private int mDataCount_hp;

    /// <summary>
    /// Every enable re-reads the shared string and rebuilds all data, so the lists reflect changes
    /// made while the screen was hidden.
    /// </summary>
    void OnEnable()
    {
        addNewGenStr = ApplicationData.MenPaiInfo.addNewGenStr;
        StartCoroutine(initListViewValue());
    }

    /// <summary>
    /// InitView must run before setDataValues because setDataValues writes to number_lbl, which
    /// InitView looks up.
    /// </summary>
    IEnumerator initListViewValue()
    {
        InitView();
        setDataValues();
        yield return StartCoroutine(UpdateListView(false, false));
        yield return StartCoroutine(UpdateListView_hp(false, false));
        // Places the second list below the first according to its row count: with 3 rows, y = -120
        // - 2 * 160 = -440.
        nothaveGrid.transform.parent.localPosition = new Vector3(0, -120 - (mDataCount - 1) * 160, 0);
        nothaveGrid.transform.parent.Find("tx_bg").gameObject.SetActive(true);
        // Guidance is checked only after both lists are filled.
        StartCoroutine(waitXszy());
    }


    void setDataValues()
    {
        havedizi_list = DiziHelper.getDataDiziList();
        Utils.SortList<Dizi>(havedizi_list);
        // Shows the current count over the maximum, both taken from ApplicationData.
        number_lbl.text = ApplicationData.DiziGeziNum + "/" + ApplicationData.DiziMaxGeziNum;


        // Filled by getDataHunPoList through the ref parameter; these entries head the first list.
        List<HunPoInfo> pinheHunPo_list = null;
        WuHun_Result = DiziHelper.getDataHunPoList(ref pinheHunPo_list);
        Utils.SortList<HunPoInfo>(WuHun_Result);

        dizi_list = new List<List<object>>();
        int pinheCount = pinheHunPo_list.Count;
        // A new row starts on every even index, so rows hold two items. With 1 ref entry and 4
        // disciples, the rows are [H, D1], [D2, D3], [D4]; indices past pinheCount read
        // havedizi_list at i - pinheCount.
        for (int i = 0; i < pinheCount + havedizi_list.Count; i++)
        {
            if (i % 2 == 0)
            {
                List<object> tem_List = new List<object>();
                dizi_list.Add(tem_List);
            }
            if (i < pinheCount)
            {
                dizi_list[dizi_list.Count - 1].Add(pinheHunPo_list[i]);
            }
            else
            {
                dizi_list[dizi_list.Count - 1].Add(havedizi_list[i - pinheCount]);
            }

        }


        // Same pairing for WuHun_Result: 5 entries give rows of 2, 2 and 1.
        hunpo_list = new List<List<object>>();
        for (int i = 0; i < WuHun_Result.Count; i++)
        {
            if (i % 2 == 0)
            {
                List<object> tem_List = new List<object>();
                hunpo_list.Add(tem_List);
            }
            hunpo_list[hunpo_list.Count - 1].Add(WuHun_Result[i]);

        }


    }


    /// <summary>
    /// Only guidance steps 71 and 72 lock input and show their step, after the given delay; any
    /// other index does nothing.
    /// </summary>
    IEnumerator waitXszy(float time = 0.0f)
    {

        int selectIndex = XinShouYinDao.Instance.SelectIndex;
        switch (selectIndex)
        {
            case 71:
            case 72:
                lockEvent();
                XinShouYinDao.Instance.show(selectIndex, time, true);
                break;
            default:
                break;
        }
        yield return null;
    }

    IEnumerator UpdateListView(bool isNeedAnim = true, bool isNeedReSet = false)
    {
        mDataCount = dizi_list.Count;


        // On first use, hides the panel, clears the grid and creates the pooled rows. Each row is
        // named from its index by Utils.getFourStrByZero, which OnChangeItem and ButtonClick parse
        // back with Utils.str2Int.
        if (!mIsInit)
        {
            uisv_panel.alpha = 0;
            PublicFuntion.trimChild(haveGird.transform);
            for (int i = 0; i < mMaxShowCount; i++)
            {
                GameObject item = NGUITools.AddChild(haveGird.gameObject, mTemplate);
                item.name = Utils.getFourStrByZero(i);
            }
            lp = PublicFuntion.GetOrAddComp<LoopScrollView>(haveGird.gameObject);
            // LoopScrollView is told the callback by the string "OnChangeItem", so renaming that
            // method would silently break row refresh.
            lp.Init(gameObject, "OnChangeItem");
            mIsInit = true;
        }
        haveGird.Reposition();
        lp.mScrollView.ResetPosition();
        lp.UpdateList(mDataCount);
        List<UIWidget> widgetList = lp.GetList();

        // Fills the rows returned by GetList as rows 0 upward; widgets at positions at or past
        // mDataCount are not filled.
        for (int i = 0; i < widgetList.Count; i++)
        {
            GameObject item = widgetList[i].gameObject;
            if (i < mDataCount)
            {
                addItem_dizi(item, i);
            }
        }

        // Without animation, the panel is shown at once by setting alpha to 1; with animation,
        // TweenAnimation plays from alpha 0.
        if (isNeedAnim)
        {
            uisv_panel.alpha = 0;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(haveGird.gameObject);
            taim.mIsCull = true;
            taim.Play();
        }
        else
        {
            uisv_panel.alpha = 1;
        }
        yield break;
    }


    /// <summary>
    /// Recycle callback: reads the row index from the object's name and skips names at or beyond
    /// the current row count.
    /// </summary>
    void OnChangeItem(GameObject go)
    {
        int len = Utils.str2Int(go.name);
        if (len >= mDataCount)
        {
            return;
        }

        addItem_dizi(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// Slot "1" is hidden when the row has only one entry, as the last row does for an odd count.
    /// </summary>
    void addItem_dizi(GameObject go, int index)
    {
        List<object> temp_List = dizi_list[index];

        for (int i = 0; i < 2; i++)
        {
            GameObject item = go.transform.Find(i.ToString()).gameObject;
            item.SetActive(i < temp_List.Count);
            if (i < temp_List.Count)
            {

                AttItem(item, temp_List[i]);
            }
        }
    }



    /// <summary>
    /// The maxCount is set, then one frame passes before the rows are built or wrapped. Both lists
    /// share uisv_panel, so the alpha changes here also affect the first list.
    /// </summary>
    IEnumerator UpdateListView_hp(bool isNeedAnim = true, bool isNeedReSet = false)
    {
        mDataCount_hp = hunpo_list.Count;
        nothaveGrid.maxCount = mDataCount_hp;

        yield return null;

        if (!mIsInit_hp)
        {
            uisv_panel.alpha = 0;
            PublicFuntion.trimChild(nothaveGrid.transform);
            for (int i = 0; i < mMaxShowCount_hp; i++)
            {
                GameObject item = NGUITools.AddChild(nothaveGrid.gameObject, mTemplate);
                item.name = Utils.getFourStrByZero(i);
            }

            nothaveGrid.Call = OnChangeItem_hp;
            // Orders the pooled rows by name, which matches their index order.
            nothaveGrid.SortAlphabetically();
            mIsInit_hp = true;
        }

        if (isNeedAnim)
        {
            uisv_panel.alpha = 0;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(nothaveGrid.gameObject);
            taim.mIsCull = true;
            taim.Play();
        }
        else
        {
            uisv_panel.alpha = 1;
            // The scroll position and clip offset are saved before ResetPosition. Unless
            // isNeedReSet is set, they are restored and WrapContent refills rows at the previous
            // scroll point.
            Vector3 old_v3 = uisv_panel.transform.localPosition;
            Vector2 offset = uisv_panel.clipOffset;

            nothaveGrid.ResetPosition();

            if (!isNeedReSet)
            {
                uisv_panel.transform.localPosition = old_v3;
                uisv_panel.clipOffset = offset;
                nothaveGrid.WrapContent();
            }

        }
    }

    /// <summary>
    /// Same recycle rule as OnChangeItem, bounded by the second list's row count.
    /// </summary>
    void OnChangeItem_hp(GameObject go)
    {
        int len = Utils.str2Int(go.name);
        if (len >= mDataCount_hp)
        {
            return;
        }

        addItem_hp(go, Utils.str2Int(go.name));
    }

    void addItem_hp(GameObject go, int index)
    {
        List<object> temp_List = hunpo_list[index];

        for (int i = 0; i < 2; i++)
        {
            GameObject item = go.transform.Find(i.ToString()).gameObject;
            item.SetActive(i < temp_List.Count);
            if (i < temp_List.Count)
            {

                AttItem(item, temp_List[i]);
            }
        }
    }



    /// <summary>
    /// 添加每个条目的属性
    /// </summary>
    void AttItem(GameObject go, object obj)
    {
        // The click handler is attached to the slot itself. ButtonClick then uses the slot's
        // parent (row) and grandparent (grid) names to find the entry.
        AutoFindWidget item_afw = AutoFindWidget.Get(go);

        GetEventListener(go).onClick = ButtonClick;
        if (obj is Dizi)
        {
            Dizi info = obj as Dizi;
            item_afw.MyGetComponentByName<UILabel>("rw_Name").text = info.GenName; ;
            item_afw.MyGetComponentByName<Transform>("num_bg").gameObject.SetActive(true);
            item_afw.MyGetComponentByName<UILabel>("num_lbl").text = info.GenLevel; ;
            item_afw.MyGetComponentByName<UISprite>("rw_PzBg").gameObject.SetActive(true);
            item_afw.MyGetComponentByName<UISprite>("hp_kong").gameObject.SetActive(false);
            item_afw.MyGetComponentByName<UILabel>("rw_stage").text = Utils.getgrowStageStr(info.growStage);
            item_afw.MyGetComponentByName<UISprite>("rw_icon_Sp").spriteName = info.ImageID;
            item_afw.MyGetComponentByName<UISprite>("fenlei").spriteName = "fenlei" + info.menPaiType;
            UISprite tempSprite = item_afw.MyGetComponentByName<UISprite>("rw_kuang");
            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(false);
            setNewDiziStaus(item_afw, info);
            if (getVip() > 0)
            {
                tempSprite.spriteName = "vip_kuang_rank_" + info.GenRank;
            }
            else
            {
                tempSprite.spriteName = "kuang_rank_" + info.GenRank;
            }
            tempSprite.MakePixelPerfectOnlySize();

        }
        else
        {
            // Any non-Dizi entry is treated as HunPoInfo; its display data comes from the base
            // disciple table keyed by SoulGenID, and the icon is drawn from the gray atlas.
            HunPoInfo hunpo_info = obj as HunPoInfo;
            Dizi info = DBData.Dizi_Base_Dics[hunpo_info.SoulGenID];
            item_afw.MyGetComponentByName<UILabel>("rw_Name").text = info.GenName; ;
            item_afw.MyGetComponentByName<Transform>("num_bg").gameObject.SetActive(false);
            item_afw.MyGetComponentByName<UISprite>("rw_PzBg").gameObject.SetActive(false);
            item_afw.MyGetComponentByName<UISprite>("hp_kong").gameObject.SetActive(true);
            item_afw.MyGetComponentByName<UISprite>("rw_icon_Sp").atlas = Gen_IconAtlas_Gray;
            item_afw.MyGetComponentByName<UISprite>("rw_icon_Sp").spriteName = info.ImageID;


            UISprite tempSprite = item_afw.MyGetComponentByName<UISprite>("rw_kuang");
            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(false);
            item_afw.MyGetComponentByName<UISprite>("fenlei").spriteName = "fenlei" + info.menPaiType;

            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(false);
            if (getVip() > 0)
            {
                // The frame uses a fixed rank of 4 here, not the disciple's own GenRank.
                tempSprite.spriteName = "vip_kuang_rank_" + 4;
            }
            else
            {
                tempSprite.spriteName = "kuang_rank_" + 4;
            }
            tempSprite.MakePixelPerfectOnlySize();
            // Progress example: SoulCount "30" with 50 needed for the rank shows "进度: 30/50" and
            // fill 0.6. At 50 or more, the label is cleared and hp_pinhe is shown.
            int soulNum = Utils.str2Int(hunpo_info.SoulCount);
            item_afw.MyGetComponentByName<UILabel>("hp_number").text = "进度: " + soulNum + "/" + Utils.getHunPoNumByRank(info.GenRank);
            item_afw.MyGetComponentByName<UISprite>("hp_dangqian").fillAmount = soulNum / (float)Utils.getHunPoNumByRank(info.GenRank);
            if (soulNum >= Utils.getHunPoNumByRank(info.GenRank))
            {
                item_afw.MyGetComponentByName<UISprite>("hp_pinhe").gameObject.SetActive(true);
                item_afw.MyGetComponentByName<UILabel>("hp_number").text = string.Empty;
            }
            else
            {
                item_afw.MyGetComponentByName<UISprite>("hp_pinhe").gameObject.SetActive(false);
            }
        }
    }



    /// <summary>
    /// The value "0" means no new marks. A match against the shared string shows new_sp and removes
    /// the ID from the local copy only.
    /// </summary>
    void setNewDiziStaus(AutoFindWidget item_afw, Dizi info)
    {
        if (ApplicationData.MenPaiInfo.addNewGenStr.Equals("0"))
        {
            return;
        }
        if (ApplicationData.MenPaiInfo.addNewGenStr.Contains(info.ID))
        {
            addNewGenStr = addNewGenStr.Replace(info.ID, string.Empty);
            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(true);
        }
        else
        {
            item_afw.MyGetComponentByName<UISprite>("new_sp").gameObject.SetActive(false);
        }
    }


    private static Dictionary<string, int> yi;

    /// <summary>
    /// The grandparent name picks the list. For example, a slot named "1" in row "0002" under
    /// "Grid" reads hunpo_list[2][1] and opens DQ_GetGen for that disciple. Under "item1", a Dizi
    /// selects its index in havedizi_list and switches to tab 1, while a HunPoInfo sends
    /// WuHunPinheFunc.
    /// </summary>
    public void ButtonClick(GameObject ob)
    {
        string name = ob.name;
        if (ob.transform.parent.parent.name.Equals("Grid"))
        {
            int ss1 = Utils.str2Int(ob.transform.parent.name);
            int ss2 = Utils.str2Int(name);
            HunPoInfo info = hunpo_list[ss1][ss2] as HunPoInfo;
            RenWuGetBehaviour.show_Dizi = DBData.Dizi_Base_Dics[info.SoulGenID];

            RenWuGetBehaviour.backView = gameObject.name;
            toSceneView("DQ_GetGen", false);

        }
        else if (ob.transform.parent.parent.name.Equals("item1"))
        {
            int ss1 = Utils.str2Int(ob.transform.parent.name);
            int ss2 = Utils.str2Int(name);
            object obj = dizi_list[ss1][ss2];
            if (obj is Dizi)
            {
                Dizi info = obj as Dizi;
                ZhenRongBehaviour.oldsel_index = ZhenRongBehaviour.select_index;
                // Saves the previous selection before overwriting it; FindIndex gives -1 if no
                // owned disciple has the same ID.
                ZhenRongBehaviour.select_index = havedizi_list.FindIndex((find_dizi) =>
                {
                    return find_dizi.ID.Equals(info.ID);
                });
                ZhenRongBehaviour.isFromHuoban = true;
                TabControllerBehaviour.ToTabView(1);
            }
            else
            {
                WuHunPinheFunc((obj as HunPoInfo).SoulGenID);
            }
        }
        else
        {
            switch (name)
            {
                case "btn_back":
                    toSceneView("DQ_Shouye_UI", false);
                    break;
            }
        }
    }
    /// <summary>
    /// Sets m_type before sending so busiFinish handles the reply with case 1. getGroupId() must
    /// return an integer string, or int.Parse throws a FormatException.
    /// </summary>
    void WuHunPinheFunc(string param)
    {
        string[] param_list = new string[1];

        param_list[0] = param;
        m_type = 1;

        showProcess();
        SendWCFRequest(2, 8, int.Parse(getGroupId()), getMacAddress(), param_list);
    }

    /// <summary>
    /// 处理数据返回
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        switch (m_type)
        {
            case 1:
                // result[4] is split on ';': the first part and the integer second part go to
                // UpDateHunPo. The first part is also combined with result[3] to form the dialog's
                // goods text.
                DiziHelper.UpDateHunPo(result[4].Split(new char[] { ';' })[0],
                    Utils.str2Int(result[4].Split(new char[] { ';' })[1]));

                GoodListBehaviour temp = showDialog("DQ_GoodsList_dialog", "Prefabs/", true).GetComponent<GoodListBehaviour>();
                temp.IsVipLiBao = false;
                temp.IsLiBao = false;
                temp.showGoodDialog(result[4].Split(new char[] { ';' })[0] + "*1*" + result[3]);
                // The lists are rebuilt only when the dialog invokes mCall; the pooled rows are
                // reused because the init flags stay true.
                temp.mCall = delegate ()
                {
                    StartCoroutine (initListViewValue());
                };

                // Appending to "0" yields "0,<id>", which no longer equals "0", so the new marks
                // are shown on the next rebuild.
                ApplicationData.MenPaiInfo.addNewGenStr += "," + result[3];
                addNewGenStr = ApplicationData.MenPaiInfo.addNewGenStr;

                StartCoroutine(waitXszy(0.5f));
                break;
        }
    }


    /// <summary>
    /// On hiding, any pending new marks are reset to "0" in both copies and a clear request with
    /// argument 1 is sent. When the value is already "0", nothing is sent.
    /// </summary>
    void OnDisable()
    {
        if (!ApplicationData.MenPaiInfo.addNewGenStr.Equals("0"))
        {
            ApplicationData.MenPaiInfo.addNewGenStr = "0";
            addNewGenStr = "0";
            Public_UI.GetComponent<ClearStausBehavour>().sendClearStausRequest(1);
        }
    }


}
