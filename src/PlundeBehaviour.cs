/*
 * Shows the player's fragment collection for one of two kinds of item, skills or equipment, lets
 * the player combine a full set of fragments into the item, and lets them fight other players to
 * take a missing fragment. Each server action records in type which reply it expects, sends a
 * request through SendWCFRequest, and busiFinish dispatches the reply on that value. The fragment
 * list reply is stored in CzInfo, whose rows from index 2 on are items, and is drawn into two
 * looping grids: one page per item in the middle and a strip of thumbnails on top. Per-page
 * fragment counts are kept in Store so that the combine button and the end of the combine
 * animation can check and decrement them without a new request. The static select indexes carry
 * the current page across disable and re-enable.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlundeBehaviour : FightControlorBehaviour
{
    /// <summary>
    /// Set once the first InitViewByEnumerator pass has looked up nodes and wired listeners, so
    /// later enables skip that work and ReadPosition is not run again, since its Dictionary.Add
    /// would throw on the repeated keys.
    /// </summary>
    private bool IsInitFinish;
    private GameObject ViewRoot; 
    private GameObject HC_Root;
    private GameObject QD_Root;

    /// <summary>
    /// Set in busiFinish as the number of reply rows after the two leading rows; it is also the
    /// number of pages in both grids.
    /// </summary>
    private int CzNum = 0;//总的残章个数
    /// <summary>
    /// Number of page objects instantiated into each grid; busiFinish sets it equal to CzNum.
    /// </summary>
    private int mMaxShowCount;

    private GameObject mTemplate;
    private UIGrid mGird;

    /// <summary>
    /// Which request is pending: one of CzInfos, CzHcs, Excs or CzFight. It is a single field, so a
    /// reply is routed by the request sent most recently.
    /// </summary>
    private int type;

    #region 第二列

    private GameObject mTemplate2;
    private UIGrid mGird2;

    /// <summary>
    /// Lerping scroll view behind the top thumbnail strip; DragedFinish moves it so the selected
    /// thumbnail stays in view.
    /// </summary>
    private LerpScrollView lscv_top;
    #endregion

    private UIAtlas skill_atlas;
    private UIAtlas equ_atlas;
    private UILabel YuanQi;
    private UIAtlas Dizi_atlas;

    /// <summary>
    /// Both lookup dictionaries are replaced with DBData tables by addItemValue or addItemValue_FB,
    /// and addItemValue2 reads them afterwards, so the middle grid must be filled before the top
    /// one.
    /// </summary>
    private Dictionary<string, SkillInfo> skill_base_Dics = new Dictionary<string, SkillInfo>();
    /// <summary>
    /// Record of the item last filled in; CzPostion reads skillmat or equmat to give each fragment
    /// icon the item's sprite, so it must be set before CzPostion is called.
    /// </summary>
    private SkillInfo skillmat;

    private Dictionary<string, EquInfo> equ_base_Dics = new Dictionary<string, EquInfo>();
    private EquInfo equmat;

    /// <summary>
    /// Reply kinds stored in type and matched in busiFinish; CzHcFunc writes the literal 2, which
    /// equals CzHcs.
    /// </summary>
    public const int CzInfos = 1;
    public const int CzHcs = 2;
    public const int Excs = 3;


    /// <summary>
    /// Middle-grid page whose fragments are being combined; the CzHcs reply clones its suipian node
    /// for the animation.
    /// </summary>
    private GameObject hecobj;
    /// <summary>
    /// Fragment icon (item_k) last clicked in SpInfo_Button; its name gives the fragment number and
    /// its grandparent's name gives the page, and the later plunder requests read both.
    /// </summary>
    private GameObject sp_info;
    private bool Ishecheng = false;
    /// <summary>
    /// Set when every fragment count of the combined item is exactly 1, so the combine empties it;
    /// HcAnimation then refetches the list after the animation and clears the flag.
    /// </summary>
    private bool IsDelte_item = false;
    /// <summary>
    /// Item id sent by the combine request, kept for the bookkeeping call in the CzHcs reply.
    /// </summary>
    private string hechengId;
    public const int CzFight = 4;

    /// <summary>
    /// Page index remembered for each tab, so switching tabs returns to the page last shown on that
    /// tab.
    /// </summary>
    private int tab1select_index = 0;
    private int tab2select_index = 0;

    /// <summary>
    /// Clone of a page's fragment group that flies during the combine animation; HcAnimation waits
    /// until EndTween destroys it.
    /// </summary>
    private GameObject Tween_pos;
    private GameObject SpInfo_Obj;
    /// <summary>
    /// Accumulated spin time of HcAnimation's first phase, reset to 0 when that phase ends.
    /// </summary>
    private float Waittime = 0;

    /// <summary>
    /// Rival ids from the last plunder-target reply, indexed by the number in each Pk_ row's name.
    /// </summary>
    private string[] MenpaiId;

    /// <summary>
    /// Maps a page name to that page's fragment counts. The stored array is the same one SetNumber
    /// labels, and EndTween decrements it in place.
    /// </summary>
    private Dictionary<string, string[]> Store = new Dictionary<string, string[]>();

    /// <summary>
    /// Static, so the selected page outlives this component: OnDestroy writes Save_index and
    /// OnEnable reads it. Save_index2 seeds the equipment tab's index the first time that tab is
    /// opened.
    /// </summary>
    private static int Save_index;
    private static int Save_index2;

    /// <summary>
    /// Index of the page currently shown in the middle grid. The top strip highlight, the combine
    /// button and the scroll position all use it.
    /// </summary>
    private static int select_index = 0;

    bool CzType = true;//true为侠客残章;false装备残章;
    /// <summary>
    /// Request command for the current tab: 13 for the skill tab and 16 for the equipment tab. The
    /// second SendWCFRequest argument picks the action.
    /// </summary>
    int cmd1 = 13;
    /// <summary>
    /// True until the equipment tab is first opened, at which point its remembered index is taken
    /// from Save_index2.
    /// </summary>
    private bool isEnabel = true;
    /// <summary>
    /// Runs on every enable and restores the page index before the coroutine builds the view.
    /// </summary>
    private void OnEnable()
    {
        select_index = Save_index;
        StartCoroutine(InitView());
    }

    IEnumerator InitView()
    {
        // Waits for the one-time setup before sending the list request, because the reply handled
        // by CzInfoFunc needs the grids found there.
        yield return StartCoroutine(InitViewByEnumerator());
        doThenLogic();

        // This only places the scroll view; the pages themselves are built later, when the list
        // reply reaches busiFinish.
        UIScrollView center_sv = mGird.transform.parent.GetComponent<UIScrollView>();
        center_sv.ResetPosition();

        // Each page is 640 units wide, so page 2 puts the view at x = -1280. The panel's clip
        // offset is set to the opposite, (1280, 0), so the visible window follows.
        center_sv.transform.localPosition = new Vector3(-640f * select_index, 0, 0);
        center_sv.panel.clipOffset = -center_sv.transform.localPosition;

    }
    IEnumerator InitViewByEnumerator()
    {
        if (!IsInitFinish)
        {
            ReadPosition();
            ViewRoot = transform.FindChild("Panel/canzhang").gameObject;
            HC_Root = ViewRoot.transform.Find("hc_ui").gameObject;
            QD_Root = ViewRoot.transform.Find("qd_ui").gameObject;
            mGird = HC_Root.transform.Find("midview/Scroll View/Grid").GetComponent<UIGrid>();
            mGird2 = HC_Root.transform.Find("topview/Scroll View/Grid").GetComponent<UIGrid>();
            // Centering on a page after a drag calls DragedFinish with that page's index.
            mGird.GetComponent<UICenterOnChild_My>().sendDelegate = DragedFinish;
            GetEventListener(transform.Find("Panel/rest/beijin/quit").gameObject).onClick = ButtonClick;
            GetEventListener(QD_Root.transform.Find("beijin/quit2").gameObject).onClick = ButtonClick;
            GetEventListener(QD_Root.transform.Find("naili/exchange").gameObject).onClick = ButtonClick;

            GameObject sv_top = HC_Root.transform.Find("topview/Scroll View").gameObject;
            GetEventListener(HC_Root.transform.Find("midview/hecheng").gameObject).onClick = ButtonClick;
            lscv_top = sv_top.GetComponent<LerpScrollView>();
            IsInitFinish = true;
            skill_atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/skill/Atlas_skill_icon");
            equ_atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/equ/Atlas_equ_icon");
            YuanQi = QD_Root.transform.Find("naili/residue").GetComponent<UILabel>();

            // tab1 and tab2 share Tog_Onclick, which switches on the button's name.
            for (int i = 1; i <= 2; i++)
                GetEventListener(transform.Find("Panel/rest/btns/tab" + i).gameObject).onClick = Tog_Onclick;
            Dizi_atlas = Gen_IconAtlas;
        }
        yield return 0;
    }

    void doThenLogic()
    {
        CzInfoFunc();
    }

    #region 滑动屏幕的选中回调
    /// <summary>
    /// Runs after each list reply. It builds the middle pages, then the top strip, then selects a
    /// page; the middle grid goes first because addItemValue fills the dictionaries that
    /// addItemValue2 reads.
    /// </summary>
    IEnumerator initListViewValue()
    {
        yield return StartCoroutine(UpdateView());
        yield return StartCoroutine(UpdateView2());
        // Keeps the index inside the new list: CzNum 3 with select_index 5 gives 2. With an empty
        // list the index is left alone.
        if (select_index >= CzNum && CzNum > 0)
            select_index = CzNum - 1;
        if (mGird2.transform.childCount > 0)
        {
            // Marks the selected thumbnail; when the list is empty the top grid has no children
            // and this is skipped.
            mGird2.transform.Find(Utils.getFourStrByZero(select_index)).transform.Find("title_kk").gameObject.SetActive(true);
        }
        // Scrolls the middle view to the selected page.
        topItemOnClick(select_index);
    }

    IEnumerator UpdateView()
    {
        yield return StartCoroutine(InitList());
    }

    IEnumerator InitList()
    {
        // Rebuilds the middle grid. It removes the old pages, adds mMaxShowCount copies of the
        // page prefab, and hands them to a LoopScrollView that calls OnChangeItem when it reuses a
        // page.
        mTemplate = Resources.Load<GameObject>("Prefabs/Zyx_luoduo_item");
        while (mGird.transform.childCount > 0) NGUITools.Destroy(mGird.transform.GetChild(0).gameObject);
        for (int index = 0; index < mMaxShowCount; index++) NGUITools.AddChild(mGird.gameObject, mTemplate);
        // The component is added only when missing; if one is already present, Loop_view1 keeps
        // the reference from the earlier build.
        if (mGird.gameObject.GetComponent<LoopScrollView>() == null) { Loop_view1 = mGird.gameObject.AddComponent<LoopScrollView>(); }
        Loop_view1.Init(gameObject, "OnChangeItem", UIWidget.Pivot.Center);
        Loop_view1.DwLine(CzNum);

        Loop_view1.UpdateList(CzNum);

        // Waits one frame before sorting and positioning, so the added pages are in place.
        yield return null;
        mGird.sorting = UIGrid.Sorting.Alphabetic;
        mGird.Reposition();
        List<UIWidget> widgetList = Loop_view1.GetList();
        // Only widgets below CzNum are filled, and addItemValue reads the row from the widget's
        // name, not from i.
        for (int i = 0; i < widgetList.Count; i++)
        {
            GameObject item = widgetList[i].gameObject;
            if (i < CzNum)
            {
                if (CzType)
                    addItemValue(item, i);
                else
                    addItemValue_FB(item, i);
            }
        }
    }

    private LoopScrollView Loop_view1;
    private LoopScrollView Loop_view2;
    void addItemValue(GameObject item, int i)
    {
        // Page names parse to the item's position and item rows start at CzInfo index 2, so page 0
        // reads row 2.
        int index = Utils.str2Int(item.name) + 2;
        skill_base_Dics = DBData.Skill_Base_Dics;
        // A row splits on ';' into the item id, one count per fragment and three trailing fields,
        // so the fragment count is Length - 4. For example, "A;1;0;2;x;y;z" has 7 fields and 3
        // fragments with counts 1, 0 and 2.
        skillmat = skill_base_Dics[CzInfo[index].Split(';')[0]];

        Transform bg_tf = item.transform;

        UnityEngine.MonoBehaviour.print(CzInfo[index].Split(';').Length - 4 + "残障个数");
        // Lays out the fragment icons before SetNumber runs, because SetNumber looks them up by
        // the item_k names that CzPostion gives them.
        CzPostion(CzInfo[index].Split(';').Length - 4, item.transform.FindChild("suipian").transform);

        bg_tf.Find("mid/Name").GetComponent<UILabel>().text = skillmat.SkillName;
        bg_tf.Find("mid/Sprite").GetComponent<UISprite>().atlas = skill_atlas;
        bg_tf.Find("mid/Sprite").GetComponent<UISprite>().spriteName = skillmat.SkillID;
        // Copies fields 1 through Length - 4, which are the counts.
        string[] counts = new string[CzInfo[index].Split(';').Length - 4];
        for (int j = 0; j < counts.Length; j++)
        {
            counts[j] = CzInfo[index].Split(';')[j + 1];
        }
        SetNumber(item.transform.Find("suipian").transform, counts);
    }
    void addItemValue_FB(GameObject item, int i)
    {
        // Same as addItemValue but for equipment: ids resolve in DBData.Equ_Base_Dics and icons
        // come from the equipment atlas.
        int index = Utils.str2Int(item.name) + 2;
        equ_base_Dics = DBData.Equ_Base_Dics;
        equmat = equ_base_Dics[CzInfo[index].Split(';')[0]];


        Transform bg_tf = item.transform;

        CzPostion(CzInfo[index].Split(';').Length - 4, item.transform.FindChild("suipian").transform);

        bg_tf.Find("mid/Name").GetComponent<UILabel>().text = equmat.EquName;
        bg_tf.Find("mid/Sprite").GetComponent<UISprite>().atlas = equ_atlas;
        bg_tf.Find("mid/Sprite").GetComponent<UISprite>().spriteName = equmat.EquID;
        string[] counts = new string[CzInfo[index].Split(';').Length - 4];
        for (int j = 0; j < counts.Length; j++)
        {
            counts[j] = CzInfo[index].Split(';')[j + 1];
        }
        SetNumber(item.transform.Find("suipian").transform, counts);
    }
    private void OnChangeItem(GameObject go)
    {
        // Reused page objects carry their item position as their name. Positions at or past CzNum
        // have no row and are left as they are.
        int wrapIndex = int.Parse(go.name);
        if (wrapIndex >= CzNum)
            return;
        if (CzType)
            addItemValue(go, wrapIndex);
        else
            addItemValue_FB(go, wrapIndex);
    }

    #endregion

    #region tab2
    IEnumerator UpdateView2()
    {
        yield return StartCoroutine(InitList2());
    }
    #region 拖动屏幕回调

    /// <summary>
    /// Keeps the thumbnail strip in step with the middle page. The strip starts scrolling once the
    /// selection passes the third item, 100 units per item, so sel_index 5 moves it to x = -200 and
    /// indexes 0 to 3 leave it at 0.
    /// </summary>
    void DragedFinish(GameObject obj, int sel_index)
    {
        int temp_index = (sel_index - 3) < 0 ? 0 : (sel_index - 3);
        Vector3 lscv_top_v = lscv_top.transform.localPosition;
        lscv_top.to = new Vector3(-100 * temp_index, lscv_top_v.y, lscv_top_v.z);
        lscv_top.PlayLerp();
        // Moves the title_kk highlight from the old thumbnail to the new one.
        if (select_index != sel_index)
        {
            ToScaleGameObject(mGird2.transform.Find(Utils.getFourStrByZero(select_index)), false);
            ToScaleGameObject(mGird2.transform.Find(Utils.getFourStrByZero(sel_index)), true);
            select_index = sel_index;

        }
    }

    #endregion
    /// <summary>
    /// Shows or hides the title_kk marker of a thumbnail; a null thumbnail is ignored.
    /// </summary>
    private void ToScaleGameObject(Transform tf, bool isScale)
    {
        if (tf == null)
            return;
        if (isScale)
        {
            tf.transform.Find("title_kk").gameObject.SetActive(true);
        }
        else
        {
            tf.transform.Find("title_kk").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Builds the top strip the same way as InitList, aligned to the top and calling OnChangeItem2
    /// on reuse. Tog_Onclick and the fight result handler destroy this grid's LoopScrollView first,
    /// so a fresh one is added here.
    /// </summary>
    IEnumerator InitList2()
    {

        mTemplate2 = Resources.Load<GameObject>("Prefabs/Zyx_luoduo_item2");
        while (mGird2.transform.childCount > 0) NGUITools.Destroy(mGird2.transform.GetChild(0).gameObject);
        for (int index = 0; index < mMaxShowCount; index++) NGUITools.AddChild(mGird2.gameObject, mTemplate2);
        if (mGird2.gameObject.GetComponent<LoopScrollView>() == null) { Loop_view2 = mGird2.gameObject.AddComponent<LoopScrollView>(); }
        Loop_view2.Init(gameObject, "OnChangeItem2", UIWidget.Pivot.Top);

        Loop_view2.UpdateList(CzNum);
        yield return null;
        mGird2.Reposition();
        // Scrolls the strip back to its start after the rebuild.
        Loop_view2.mScrollView.ResetPosition();
        List<UIWidget> widgetList = Loop_view2.GetList();
        for (int i = 0; i < widgetList.Count; i++)
        {
            GameObject item = widgetList[i].gameObject;
            if (i < CzNum)
            {
                addItemValue2(item, i);
            }
        }
    }
    /// <summary>
    /// Unlike addItemValue, this reads the row from i + 2, so it relies on the widget order
    /// matching the item order. Clicking a thumbnail goes to Top_Button.
    /// </summary>
    void addItemValue2(GameObject item, int i)
    {
        Transform bg_tf = item.transform;
        GetEventListener(bg_tf.gameObject).onClick = Top_Button;
        if (CzType)
        {
            skillmat = skill_base_Dics[CzInfo[i + 2].Split(';')[0]];
            bg_tf.Find("Label").GetComponent<UILabel>().text = skillmat.SkillName;
            bg_tf.Find("Sprite").GetComponent<UISprite>().atlas = skill_atlas;
            bg_tf.Find("Sprite").GetComponent<UISprite>().spriteName = skillmat.SkillID;
            // The frame sprite comes from the skill's rank via ExgKK, so rank 2 gives "kk_3";
            // equipment always uses "kk_3".
            bg_tf.GetComponent<UISprite>().spriteName = "kk_" + ExgKK(skillmat.SkillRank);
        }
        else
        {
            equmat = equ_base_Dics[CzInfo[i + 2].Split(';')[0]];
            bg_tf.Find("Label").GetComponent<UILabel>().text = equmat.EquName;
            bg_tf.Find("Sprite").GetComponent<UISprite>().atlas = equ_atlas;
            bg_tf.Find("Sprite").GetComponent<UISprite>().spriteName = equmat.EquID;
            bg_tf.GetComponent<UISprite>().spriteName = "kk_3";
        }
    }
    private void OnChangeItem2( GameObject go)
    {
        // Same bounds check as OnChangeItem.
        int wrapIndex = int.Parse(go.name);
        if (wrapIndex >= CzNum)
            return;
        addItemValue2(go, wrapIndex);
    }

    #endregion
    /// <summary>
    /// 按内容定位
    /// </summary>
    /// <param name="Number"></param>
    void CzPostion(int Number, Transform tf)
    {
        // Rebuilds a page's fragment icons: it removes the old item_1 to item_n, then clones the
        // hidden prefb Number times. Child 0 is expected to be prefb and every other child an
        // item_k.
        GameObject prefb = tf.transform.FindChild("prefb").gameObject;
        for (int i = tf.childCount - 1; i >= 1; i--)
        {
            // DestroyImmediate removes the old icons now. With Destroy they would stay until the
            // frame ends, and Find would still return them under the reused names.
            DestroyImmediate(tf.transform.Find("item_" + i).gameObject);
        }
        // The template is activated so its clones start active, then it is hidden again at the
        // end.
        prefb.SetActive(true);
        for (int i = 1; i <= Number; i++)
        {
            GameObject fragment = (GameObject)Instantiate(prefb);
            if (CzType)
            {
                fragment.GetComponent<UISprite>().atlas = skill_atlas;
                fragment.GetComponent<UISprite>().spriteName = skillmat.SkillID;
            }
            else
            {
                fragment.GetComponent<UISprite>().atlas = equ_atlas;
                fragment.GetComponent<UISprite>().spriteName = equmat.EquID;
            }
            addChildToParent(tf.gameObject, fragment);
            GetEventListener(fragment.gameObject).onClick = SpInfo_Button;
            fragment.name = "item_" + i;
            // Positions come from the GameLuoduo table, keyed by total count and slot; the second
            // of three fragments uses "3-2". A missing key throws.
            fragment.transform.localPosition = Position_Info[Number + "-" + i];
            if (fragment.transform.GetComponent<TweenPosition>() == null)
            {
               fragment.AddComponent<TweenPosition>();
            }
            // Sets the tween's start to the slot, so the combine animation flies each fragment
            // from where it sits.
            fragment.transform.GetComponent<TweenPosition>().from = fragment.transform.localPosition;
        }
        prefb.SetActive(false);
    }
    /// <summary>
    /// 获取碎片GameObject;
    /// </summary>
    /// <param name="tf"></param>
    GameObject[] FindGameObject(Transform tf)
    {
        // Returns item_1 to item_n, where n is the child count minus one for the template. It is
        // used on the animation clone, whose children mirror the page's fragment group.
        GameObject[] fragments = new GameObject[tf.childCount - 1];
        for (int j = 0; j < tf.childCount - 1; j++)
        {
            fragments[j] = tf.FindChild("item_" + (j + 1)).gameObject;
        }
        return fragments;
    }
    /// <summary>
    /// Fragment slot positions, read once by ReadPosition.
    /// </summary>
    private Dictionary<string, Vector3> Position_Info = new Dictionary<string, Vector3>();
    /// <summary>
    /// 设置碎片num;
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="counts"></param>
    private void SetNumber(Transform tf, string[] counts)
    {
        // Records the page's counts in Store under the page name (the suipian node's parent)
        // before labeling, so later combine checks use these values.
        if (Store.ContainsKey(tf.parent.gameObject.name))
        {
            Store[tf.parent.gameObject.name] = counts;
        }
        else
        {
            Store.Add(tf.parent.gameObject.name, counts);
        }
        for (int j = 0; j < counts.Length; j++)
        {
            tf.Find("item_" + (j + 1) + "/Num").GetComponent<UILabel>().text = counts[j];
            // A count of zero or less grays out the icon; a positive count shows it in white.
            if (Utils.str2Int(counts[j]) <= 0)
            {
                tf.FindChild("item_" + (j + 1)).GetComponent<UISprite>().color = Color.gray;
            }
            else
            {
                tf.FindChild("item_" + (j + 1)).GetComponent<UISprite>().color = Color.white;
            }
        }
    }
    /// <summary>
    /// 按钮回调
    /// </summary>
    /// <param name="ob"></param>
    /// 

    private string GroupName = string.Empty;
    /// <summary>
    /// Shared click handler for the quit, combine, plunder, dialog close, back and refresh buttons;
    /// it branches on the clicked object's name.
    /// </summary>
    void ButtonClick(GameObject ob)
    {
        UnityEngine.MonoBehaviour.print(ob.name);
        switch (ob.name)
        {
            case "quit":
                gameObject.SetActive(false);
                BaseMonoBehaviour.toSceneView("DQ_Shouye_UI",true);
                break;
            case "hecheng":
                #region
                // Combining needs every fragment count of the current page to be above zero; a
                // single zero shows a toast and stops.
                Ishecheng = true;
                String pageName = Utils.getFourStrByZero(select_index);
                // Converts the page name back to its CzInfo row: page index plus the two leading
                // rows.
                int dic_info_index = Utils.str2Int(pageName) + 2;
                if (Store.ContainsKey(pageName))
                {
                    string[] counts = Store[pageName];
                    foreach (string count in counts)
                    {
                        if (int.Parse(count) <= 0)
                        {
                            showToast("碎片不足!", 2f);
                            Ishecheng = false;
                            break;
                        }
                    }
                    if (Ishecheng)
                    {
                        // When every count is exactly 1, the combine uses up the item, so
                        // IsDelte_item tells the animation path to refetch the list when it ends.
                        int ones = 0;
                        foreach (string count in counts)
                        {
                            if (int.Parse(count) == 1)
                            {
                                ones++;
                                if (ones == counts.Length)
                                {
                                    IsDelte_item = true;
                                }
                            }
                        }
                        // hechengId is assigned inside the argument, so the reply handler uses the
                        // same id.
                        CzHcFunc(hechengId = CzInfo[dic_info_index].Split(';')[0]);
                    }
                }
                // The page is recorded even if Store has no entry for it and no request was sent.
                hecobj = mGird.transform.FindChild(pageName).gameObject;
                #endregion
                break;
            case "qdbtn":
                transform.Find("Panel/rest").gameObject.SetActive(false);
                HC_Root.SetActive(false);
                closeDlgDialog(null);
                QD_Root.SetActive(true);
                // Shows current and maximum stamina and the fixed plunder cost of 6, which matches
                // the check in Qd_OnClick.
                YuanQi.text = "体力："+"[00ff00]" + getTili() +"/"+ApplicationData.MenPaiInfo.maxgroupTili + "[-] 夺宝消耗："+ "[00ff00]"+ 6 + "[-]";
                UnityEngine.MonoBehaviour.print(CzInfo[Utils.str2Int(sp_info.transform.parent.transform.parent.name) + 2].Split(';')[0] + sp_info.name.Split('_')[1]);
                // Asks for plunder targets for one fragment: the item id of sp_info's page
                // followed by the fragment number from its item_k name, so id A and item_2 give
                // "A2".
                ExcFunc(CzInfo[Utils.str2Int(sp_info.transform.parent.transform.parent.name) + 2].Split(';')[0] + sp_info.name.Split('_')[1]);
                break;
            case "close":
                closeDlgDialog(null);
                break;
            case "quit2":
                transform.Find("Panel/rest").gameObject.SetActive(true);
                HC_Root.SetActive(true);
                QD_Root.SetActive(false);
                // Removes rows Pk_0 to Pk_(n-2), where n is the child count including the
                // template, then hides the template.
                GameObject prefb = QD_Root.transform.Find("top view/Scroll View/roots/prefb").gameObject; 
                for (int i = 0; i < prefb.transform.parent.childCount - 1; i++)
                {
                    Destroy(prefb.transform.parent.Find("Pk_" + i).gameObject);
                }
                prefb.SetActive(false);
                break;
            case "exchange":
                // Refresh clears the current rival rows and requests a new set for the same
                // fragment.
                for (int i = 0; i < QD_Root.transform.Find("top view/Scroll View/roots").transform.childCount - 1; i++)
                {
                    Destroy(QD_Root.transform.Find("top view/Scroll View/roots/Pk_" + i).gameObject);
                }
                ExcFunc(CzInfo[Utils.str2Int(sp_info.transform.parent.transform.parent.name) + 2].Split(';')[0] + sp_info.name.Split('_')[1]);
                break;
        }
    }
    /// <summary>
    /// tab  button
    /// </summary>
    /// <param name="ob"></param>
    void Tog_Onclick(GameObject ob)
    {


        // Switches between the skill tab (tab1, command 13) and the equipment tab (tab2, command
        // 16). It saves the current page index for the tab being left, restores the one for the
        // tab being opened, then clears both grids and requests the list again.
        UnityEngine.MonoBehaviour.print(ob);
        switch (ob.name)
        {
            case "tab1":
                CzType = true;
                cmd1 = 13;
                tab2select_index = select_index;
                select_index = tab1select_index;
                break;
            case "tab2":
                if (isEnabel)
                {
                    tab2select_index = Save_index2;
                    isEnabel = false;
                }
                CzType = false;
                cmd1 = 16;
                tab1select_index = select_index;
                select_index = tab2select_index;
                break;
        }
        // The middle grid keeps its LoopScrollView, disabled while its pages are destroyed; the
        // top grid's component is removed so that InitList2 adds a new one.
        mGird.gameObject.GetComponent<LoopScrollView>().enabled = false;
        for (int i = 0; i < mGird.transform.childCount; i++)
        {
            Destroy(mGird.transform.GetChild(i).gameObject);
        }
        mGird.gameObject.GetComponent<LoopScrollView>().enabled = true;
        Destroy(mGird2.gameObject.GetComponent<LoopScrollView>());
        for (int i = 0; i < mGird2.transform.childCount; i++)
        {
            Destroy(mGird2.transform.GetChild(i).gameObject);
        }
        CzInfoFunc();

    }

    /// <summary>
    /// 碎片抛物，数据变化;
    /// </summary>
    void EndTween()
    {
        // Runs when the first flying fragment finishes. Tween_pos's parent is the combined page,
        // so its name keys the Store entry, and each count drops by 1 for the fragment used.
        int number = 0;

        if (Store.ContainsKey(Tween_pos.transform.parent.name))
        {
            string[] counts = Store[Tween_pos.transform.parent.name];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = (Utils.str2Int(counts[i]) - 1).ToString();
                if (Utils.str2Int(counts[i]) <= 0)
                {
                    number++;
                }
            }
            // Once every count reaches zero the item is gone, so the list is fetched again rather
            // than redrawn; HcAnimation fetches it instead when IsDelte_item is set.
            if (number == counts.Length)
            {
                if (!IsDelte_item)
                {
                    CzInfoFunc();
                }
                Store.Remove(Tween_pos.transform.parent.name);
            }
            else
            {
                // Otherwise only the page's labels and gray state are refreshed.
                SetNumber(Tween_pos.transform.parent.Find("suipian").transform, counts);
            }
        }
        // Destroying the clone ends HcAnimation's wait, and hiding keepout gives input back.
        Destroy(Tween_pos);
        ViewRoot.transform.Find("keepout").gameObject.SetActive(false);
    }
    void Top_Button(GameObject ob)
    {
        UnityEngine.MonoBehaviour.print(ob.name);
        // Thumbnail names parse to item indexes, so a click selects that page and scrolls to it.
        topItemOnClick(Utils.str2Int(ob.name));
    }
    /// <summary>
    /// 按内容弹出Dialog
    /// </summary>
    /// <param name="ob"></param>
    void SpInfo_Button(GameObject ob)
    {
        // Opens the fragment dialog. A count of "0" shows the plunder button instead of the owned
        // count.
        UnityEngine.MonoBehaviour.print(ob.transform.Find("Num").GetComponent<UILabel>().text);
        SpInfo_Obj = showDialog("Zyx_luoduo_dlg", "Prefabs/", true);
        if (ob.transform.Find("Num").GetComponent<UILabel>().text.Equals("0"))
        {
            SpInfo_Obj.transform.Find("qdbtn").gameObject.SetActive(true);
            SpInfo_Obj.transform.Find("SpNum").gameObject.SetActive(false);
        }
        else
        {
            SpInfo_Obj.transform.Find("qdbtn").gameObject.SetActive(false);
            SpInfo_Obj.transform.Find("SpNum").gameObject.SetActive(true);
        }
        // ob is item_k under a page's suipian node, so parent.parent is the page; the title joins
        // the item name with the fragment number k.
        SpInfo_Obj.transform.Find("matter/Name").GetComponent<UILabel>().text = ob.transform.parent.parent.Find("mid/Name").GetComponent<UILabel>().text + "碎片" + ob.name.Split('_')[1];

        if (CzType)
        {
            SkillInfo skillInfo = DBData.Skill_Base_Dics[CzInfo[Utils.str2Int(ob.transform.parent.parent.name) + 2].Split(';')[0]];
            SpInfo_Obj.transform.Find("matter/mat_info").GetComponent<UILabel>().text = skillInfo.SkillDirections;
            SpInfo_Obj.transform.Find("prefb").GetComponent<UISprite>().spriteName = "kk_" + ExgKK(skillInfo.SkillRank);
            SpInfo_Obj.transform.Find("prefb/Sprite").GetComponent<UISprite>().atlas = skill_atlas;
            SpInfo_Obj.transform.Find("prefb/Sprite").GetComponent<UISprite>().spriteName = skillInfo.SkillID;
        }
        else
        {
            EquInfo equInfo = DBData.Equ_Base_Dics[CzInfo[Utils.str2Int(ob.transform.parent.parent.name) + 2].Split(';')[0]];
            SpInfo_Obj.transform.Find("matter/mat_info").GetComponent<UILabel>().text = equInfo.EquDirections;
            SpInfo_Obj.transform.Find("prefb").GetComponent<UISprite>().spriteName = "kk_3";
            SpInfo_Obj.transform.Find("prefb/Sprite").GetComponent<UISprite>().atlas = equ_atlas;
            SpInfo_Obj.transform.Find("prefb/Sprite").GetComponent<UISprite>().spriteName = equInfo.EquID;
        }
        
        SpInfo_Obj.transform.Find("SpNum").GetComponent<UILabel>().text = "当前拥有数量:" + ob.transform.Find("Num").GetComponent<UILabel>().text;
        GetEventListener(SpInfo_Obj.transform.Find("close").gameObject).onClick = ButtonClick;
        GetEventListener(SpInfo_Obj.transform.Find("qdbtn").gameObject).onClick = ButtonClick;
        // Kept for the plunder button, the refresh button and Qd_OnClick.
        sp_info = ob;
    }
    #region 滑动屏幕按钮
    /// <summary>
    /// 上边晃动列表，点击回调
    /// </summary>
    /// <param name="click_pos"> 滑动的坐标 </param>
    void topItemOnClick(int click_pos)
    {
        // Moves the highlight to click_pos and lerps the middle view to that page at 640 units per
        // page, so page 3 goes to x = -1920.
        if (select_index != click_pos)
        {
            ToScaleGameObject(mGird2.transform.Find(Utils.getFourStrByZero(select_index)), false);
            ToScaleGameObject(mGird2.transform.Find(Utils.getFourStrByZero(click_pos)), true);
            select_index = click_pos;
        }
        var scrollview = mGird.gameObject.transform.parent.GetComponent<LerpScrollView>();
        scrollview.to = new Vector3(-640f * click_pos, 0, 0);
        scrollview.PlayLerp();
        var loopview = mGird.transform.GetComponent<LoopScrollView>();
    }
    #endregion
    #region 无用的接口（NGUI）
    void OnAddItem(List<GameObject> goList)
    {

    }
    #endregion
    /// <summary>
    /// 获取合成信息
    /// </summary>
    private List<string> CzInfo = new List<string>();
    /// <summary>
    /// 残障信息
    /// </summary>
    void CzInfoFunc()
    {
        // Requests the fragment list (action 1) for the current tab; the reply rebuilds both
        // grids.
        type = CzInfos;
        SendWCFRequest(cmd1, 1, Utils.str2Int(getGroupId()), getMacAddress(), null);

        showProcess();
    }

    void CzHcFunc(string str)
    {
        // Asks to combine the item whose id is str (action 3).
        string[] mat = new string[1];
        mat[0] = str;
        type = 2;
        SendWCFRequest(cmd1, 3, Utils.str2Int(getGroupId()), getMacAddress(), mat);

        showProcess();
    }

    void ExcFunc(string str)
    {
        // Asks for rivals holding a fragment (action 4); str is the item id followed by the
        // fragment number.
        string[] mat = new string[1];
        mat[0] = str;
        type = Excs;
        SendWCFRequest(cmd1, 4, Utils.str2Int(getGroupId()), getMacAddress(), mat);

        showProcess();
    }

    void CzFightFunc(string[] str)
    {
        // Starts a plunder fight (action 5) with the rival id, item id and fragment number.
        type = CzFight;
        SendWCFRequest(cmd1, 5, Utils.str2Int(getGroupId()), getMacAddress(), str);

        showProcess();
    }


    /// <summary>
    /// 按顺序执行合成动画
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    IEnumerator HcAnimation(GameObject page)
    {
        // Plays the combine animation on a page. The background spins 52 degrees every 0.1 seconds
        // until Waittime reaches 0.7, then the item and the glow tween for 0.7 seconds.
        page.transform.Find("bg_tween").gameObject.SetActive(true);
        page.transform.Find("bg_tween").transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        while (true)
        {
            page.transform.Find("bg").transform.Rotate(new Vector3(0, 0, 1), -52);
            Waittime += 0.1f;
            if (Waittime >= 0.7)
            {
                Waittime = 0;
                page.transform.Find("bg").transform.rotation = new Quaternion(0, 0, 0, 0);
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        page.transform.Find("mid").GetComponent<TweenPosition>().PlayForward();
        page.transform.Find("mid").GetComponent<TweenRotation>().PlayForward();
        page.transform.Find("mid").GetComponent<TweenScale>().PlayForward();
        page.transform.Find("bg_tween").GetComponent<TweenScale>().PlayForward();
        yield return new WaitForSeconds(.7f);
        page.transform.Find("mid").GetComponent<TweenPosition>().enabled = false;
        page.transform.Find("mid").GetComponent<TweenRotation>().enabled = false;
        page.transform.Find("mid").GetComponent<TweenScale>().enabled = false;
        page.transform.Find("bg_tween").gameObject.SetActive(false);
        while (Tween_pos != null) yield return null;
        yield return null;
        // Refetching only after Tween_pos is gone means EndTween has already updated Store, and
        // the new list does not rebuild the page while fragments are still flying.
        if (IsDelte_item)
        {
            CzInfoFunc();
            IsDelte_item = false;
        }
    }
    bool IsDelte()
    {
        // Scans Store and returns true once the running number of non-positive counts equals the
        // length of the array being scanned.
        int delete = 0;
        foreach (KeyValuePair<string, string[]> kv in Store)
        {
            string[] counts = kv.Value;
            foreach (string count in counts)
            {
                if (Convert.ToInt32(count) <= 0)
                {
                    delete++;
                    if (delete == counts.Length)
                    {
                        return true;
                    }

                }
            }
        }
        return false;
    }
    protected override void busiFinish(List<string> result)
    {
        // Handles each reply according to type, and always closes the progress indicator at the
        // end.
        List<string> info = new List<string>();
        switch (type)
        {
            case CzInfos:
                // Rows from index 2 are items. A row whose every fragment count is 0 is replaced
                // with the marker string and dropped below, so "A;0;0;x;y;z" is removed and
                // "A;0;1;x;y;z" stays. A row with no count fields is kept.
                for (int i = 2; i < result.Count; i++)
                {

                    int zeros = 0;
                    string[] fields = result[i].Split(';');
                    for (int j = 1; j < fields.Length - 3; j++)
                    {
                        if (Utils.str2Int(fields[j]) == 0)
                        {
                            zeros++;
                            if (zeros == fields.Length - 4)
                            {
                                UnityEngine.MonoBehaviour.print("删除元素==>" + result[i]);
                                result[i] = "删除";

                            }
                        }
                    }
                }
                // The two leading rows are kept, which is why CzNum subtracts 2 and row lookups
                // add 2.
                foreach (string str in result)
                {
                    if (!str.Equals("删除"))
                    {
                        info.Add(str);
                    }
                }
                CzNum = info.Count - 2;
                // Both branches give one page object per item.
                if (CzNum <= 5)
                {
                    mMaxShowCount = CzNum;
                }
                else
                {
                    mMaxShowCount = CzNum;
                }
                CzInfo = info;
                StartCoroutine(initListViewValue());
                break;
            case CzHcs:
                // Only a result of "1" starts the animation; any other reply just closes the
                // progress indicator.
                if (result[0].Equals("1"))
                {
                    Utils.GetOrAddCommonInfo(hechengId, "1", true, result[2]);
                    // The animation clone is attached to the same page, so it sits over the real
                    // fragments.
                    Tween_pos = (GameObject)Instantiate(hecobj.transform.Find("suipian").gameObject);
                    addChildToParent(hecobj, Tween_pos);
                    // Strips the number and the icon from each slot so the copy shows only
                    // the flying fragments.
                    for (int i = 1; i < Tween_pos.transform.childCount; i++)
                    {
                        Destroy(Tween_pos.transform.Find("item_" + i + "/Num").gameObject);
                        Destroy(Tween_pos.transform.Find("item_" + i + "/Sprite").gameObject);
                    }
                    // The animation runs on the page (the clone's parent) while each fragment's
                    // TweenPosition plays from its slot.
                    StartCoroutine(HcAnimation(Tween_pos.transform.parent.gameObject));
                    GameObject[] fragments = FindGameObject(Tween_pos.transform);
                    foreach (GameObject fragment in fragments)
                    {
                        fragment.GetComponent<TweenPosition>().PlayForward();
                    }
                    // keepout is shown to block input until EndTween hides it.
                    ViewRoot.transform.Find("keepout").gameObject.SetActive(true);
                    // Only item_1's tween triggers EndTween, so the counts change once per
                    // combine.
                    EventDelegate.Add(Tween_pos.transform.Find("item_1").GetComponent<TweenPosition>().onFinished, EndTween);

                }
                break;

            case Excs:
                // Targets are shown only when result[0] is "1" and result[1] is "0"; otherwise a
                // toast says none are available.
                if (result[0].Equals("1") && result[1].Equals("0"))
                {
                    AddRival(result);
                }
                else
                {
                    showToast("没有碎片可以抢夺");
                }
                break;
            case CzFight:
                enterFight(result, FightType.ISQIANGFABAO);
                break;
        }
        closeProcess();
    }
   
    /// <summary>
    /// Rebuilds the rival list from a plunder-target reply. Rows from index 2 split on ';' into
    /// rival id, name and level, and the last field holds up to three '_'-separated disciple ids,
    /// looked up in the base disciple table. Each row's button goes to Qd_OnClick, and the ids go
    /// into MenpaiId in row order.
    /// </summary>
    private void AddRival(List<string> mat)
    {
        Dictionary<string, Dizi> dic = DiziHelper.get_Base_DiziDics();
        GameObject prefb = QD_Root.transform.Find("top view/Scroll View/roots/prefb").gameObject;
        for (int i = 0; i < prefb.transform.parent.childCount - 1; i++)
        {
            Destroy(prefb.transform.parent.Find("Pk_" + i).gameObject);
        }
        prefb.SetActive(true);
        MenpaiId = new string[mat.Count - 2];
        for (int i = 0; i < mat.Count - 2; i++)
        {
            string[] fields = mat[i + 2].Split(';');
            GameObject rival = (GameObject)Instantiate(prefb);
            addChildToParent(prefb.transform.parent.gameObject, rival);
            rival.name = "Pk_" + i;
            GetEventListener(rival.transform.Find("btns").gameObject).onClick = Qd_OnClick;
            rival.transform.Find("mat/Lv").GetComponent<UILabel>().text = "lv" + fields[2];
            rival.transform.Find("mat/Lv/Name").GetComponent<UILabel>().text = fields[1];
            // Disciple ids beyond the third are ignored, and missing ones hide their icon slot; an
            // id not in the table throws.
            string[] dizi = fields[fields.Length-1].Split('_');
            for (int j = 0; j < 3; j++)
            {
                if (j < dizi.Length)
                {
                    rival.transform.Find("icon" + j).gameObject.SetActive(true);
                    rival.transform.Find("icon" + j).GetComponent<UISprite>().spriteName = "kk_" + ExgKK(dic[dizi[j]].GenRank);
                    rival.transform.Find("icon" + j + "/Sprite").GetComponent<UISprite>().spriteName = dic[dizi[j]].ImageID;
                }
                else
                {
                    rival.transform.Find("icon" + j).gameObject.SetActive(false);
                }
            }
            // fields[0] has no ';' left after the earlier split, so this is just the first field.
            MenpaiId[i] = fields[0].Split(';')[0];
        }
        // repositionNow makes the grid lay out the new rows.
        prefb.transform.parent.GetComponent<UIGrid>().repositionNow = true;
        prefb.SetActive(false);
    }
    /// <summary>
    /// ob is the btns child of a Pk_i row, so the row number i picks the rival id. The fight needs
    /// at least 6 stamina, and the rival's name is saved in GroupName for enterFight.
    /// </summary>
    private void Qd_OnClick(GameObject ob)
    {
        UnityEngine.MonoBehaviour.print(ob.name);

        string[] cmd = new string[3] { MenpaiId[Utils.str2Int(ob.transform.parent.name.Split('_')[1])], CzInfo[Utils.str2Int(sp_info.transform.parent.transform.parent.name) + 2].Split(';')[0], sp_info.name.Split('_')[1] };
        if (getTili() >= 6)
        {
            GroupName = ob.transform.parent.transform.Find("mat/Lv/Name").GetComponent<UILabel>().text;
            CzFightFunc(cmd);
        }
        else
        {
            showToast("体力不足!");
        }
    }

    /// <summary>
    /// Stores the skill tab's index in the static field that OnEnable reads.
    /// </summary>
    void OnDestroy()
    {
        Save_index = tab1select_index;
    }

    /// <summary>
    /// Shows the fight result dialog using the ';'-split fields of pkinfo.GetInfo. Field [0] being
    /// "0" or not picks the loss or win sound and a stamina change of 2 or 6; [3] is the experience
    /// gained, [4] the reward icon, and [5] "1" means a fragment was won.
    /// </summary>
    public override void busiPKFinshData(PKInfo pkinfo)
    {
        string[] data = pkinfo.GetInfo.Split(';');

        GameObject go = showDialog("CXL_Battle","Prefabs/",true);
        BattleBehaviour bb = go.GetComponentInChildren<BattleBehaviour>();
        bb.Init(BattleType.Qd_Dialog);
        BattleQdDialog bqd_dl= bb.GetData() as BattleQdDialog;
        if (!data[0].Equals("0"))
        {
            SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);
        }
        else
        {
            SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
        }
        bqd_dl.fanPaiData.fanPai.SetGoodsIConName(data[4]);
        bqd_dl.winOrLost.gameObject.SetActive(false);
        bqd_dl.playerData.setSpriteExp(Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang), Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang));
        bqd_dl.playerData.playerHead.atlas = Dizi_atlas;
        bqd_dl.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
        print(ApplicationData.MenPaiInfo.roleGenId);
        bqd_dl.playerData.lvText.text = ApplicationData.MenPaiInfo.groupDegree;

        // The old values are read before Utils.addMenpaiExp, so the bar shows old plus gain: 40
        // now and 15 gained gives 55 out of the unchanged total.
        int _oldNowWeiwang = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
        int _oldAllWeiwang = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
        int _old_Lv = Utils.str2Int(data[2]);
        int _aw = Utils.str2Int(data[3]);
        Utils.addMenpaiExp(_aw, false);
        bqd_dl.playerData.setSpriteExp(_aw + _oldNowWeiwang, _oldAllWeiwang);
        bqd_dl.playerData.setExp(data[3]);
        if (data[5].Equals("1"))
        {
            bqd_dl.setWinOrLost(true);
        }
        else
        {
            bqd_dl.setWinOrLost(false);
        }
        if (data[0].Equals("0"))
        {
            setTili(2, false);
        }
        else
        {
            setTili(6, false);
        }
        YuanQi.text = "体力：" + "[00ff00]"+ getTili()  +"/" + ApplicationData.MenPaiInfo.maxgroupTili + "[-] 夺宝消耗："+ "[00ff00]"+ 6 + "[-]";
        // On close, a won fragment (data[5] "1") returns to the combine view and rebuilds both
        // grids from a new list request, the same way Tog_Onclick does.
        GetEventListener(bqd_dl._button.gameObject).onClick = (GameObject obj) =>
        {
            if (data[5].Equals("1"))
            {
                QD_Root.SetActive(false);
                transform.Find("Panel/rest").gameObject.SetActive(true);
                HC_Root.SetActive(true);
                mGird.gameObject.GetComponent<LoopScrollView>().enabled = false;
                for (int i = 0; i < mGird.transform.childCount; i++)
                {
                    Destroy(mGird.transform.GetChild(i).gameObject);
                }
                mGird.gameObject.GetComponent<LoopScrollView>().enabled = true;
                Destroy(mGird2.gameObject.GetComponent<LoopScrollView>());
                for (int i = 0; i < mGird2.transform.childCount; i++)
                {
                    Destroy(mGird2.transform.GetChild(i).gameObject);
                }
                CzInfoFunc();
            }
            SoundBehaviour.PlayBackgroundMusic(MusicState.ZHUUIBACKGROUND);
            closeDlgDialog(null);
        };
    }
    /// <summary>
    /// Reads the GameLuoduo text table, where each line is key,x,y; "3-2,10,20" stores (10, 20, 0)
    /// under "3-2". Dictionary.Add throws on a repeated key.
    /// </summary>
    void ReadPosition()
    {
        List<string> lines = ReadTxtUtils.getTxtList("GameLuoduo");
        foreach (string line in lines)
        {
            Vector3 position = new Vector3(Utils.str2Int(line.Split(',')[1]), Utils.str2Int(line.Split(',')[2]), 0);
            Position_Info.Add(line.Split(',')[0], position);
        }
    }
    /// <summary>
    /// Maps ranks 1 to 4 onto frame numbers 4 to 1, so rank 1 gives 4 and rank 4 gives 1; any other
    /// value gives 0.
    /// </summary>
    int ExgKK(string growStage)
    {
        int frame = 0;
        switch (Utils.str2Int(growStage))
        {
            case 1:
                frame = 4;
                break;
            case 2:
                frame = 3;
                break;
            case 3:
                frame = 2;
                break;
            case 4:
                frame = 1;
                break;
        }
        return frame;
    }
    private void OnDisable()
    {
    }
    #region 战斗部分的逻辑（包括重组战斗数据）
    /// <summary>
    /// Parses the fight reply into a PKInfo; on null it shows an error toast and does not enter the
    /// fight. GroupName names the opponent in FightBehaviour.
    /// </summary>
    void enterFight(List<string> result, FightType _fightType)
    {
        FightBehaviour.menpai_Name = GroupName;
        PKInfo pkinfo = PKInfoSAXHandler.getPKInfo(result);
        if (pkinfo == null)
        {
            showToast("数据错误！");
            return;
        }

        enterFightView(GroupName, pkinfo, _fightType);
    }
    #endregion

}
