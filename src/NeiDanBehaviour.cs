/*
 * Runs an NGUI screen with two tabs over one shared list of MingGeInfo records, mlistMingGe: a
 * scrolling pool grid that sends requests for new records, and a list view. It also has an upgrade
 * screen, where other records are picked as material for a selected one. Start runs InitControl
 * and InitLianDan, which fetches or reuses the record list and then builds recycled rows whose
 * names are indices into mlistMingGe. Each Demand* method stores its request kind in mType, and
 * busiFinish routes the next reply to the matching Dispose* method, which updates mlistMingGe,
 * DataMingGeHelper and the labels. While the upgrade screen is open, the target and records with a
 * GenID sit in mlistTemp, grid taps go to OnNdControlClick, and mlistUpdate collects the chosen
 * indices whose experience is summed into mndUpdateData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class NeiDanBehaviour : BaseMonoBehaviour
{
    //内丹界面
    private Transform mLdCameraView;
    /// <summary>
    /// Child "ViewCamera" of the pool view; its UIViewport, LoopCameraScrollView and
    /// MyUIDraggableCamera components drive the pool grid, and it also parents toasts and progress
    /// indicators.
    /// </summary>
    private Transform mLdCameraTf;
    /// <summary>
    /// Tint for a pool row's background while it is selected as upgrade material; ChangeColor
    /// compares against Color.white, so any other tint counts as selected.
    /// </summary>
    public Color dark = new Color(0.5f, 0.5f, 0.5f, 1f);
    #region neidan UI
    private const string NdNumber = "您所拥有的数量{0}/{1}";
    private GameObject mPlayerInfo;         //玩家信息
    private GameObject mNdControlGo;        //内丹控制部分，用于锁屏
    /// <summary>
    /// Set by DisposeGetData or DisposeQuYu when the first reply arrives; OnEnable and OnDisable do
    /// nothing until then, and InitLianDan waits on it when it fetches the full list.
    /// </summary>
    private bool mIsGetData;               //获取服务器数据完成标志
    #region 灵池界面
    private GameObject mLDGo;
    private UIGrid mLdGrid;
    private GameObject mLdDown;             //灵池界面右下角控制
    private UIPanel mLdViewPanel;           //灵池界面视窗panel
    private UILabel mDingJiText;
    #endregion
    #region 内丹界面
    private GameObject mNDGo;
    private UILabel mNdNumber;
    private UIPanel mNdPanel;
    private UIGrid mNdGrid;
    /// <summary>
    /// Set on the first showNd so list rows and their LoopScrollView are built once; later visits
    /// refresh them through UpdateNdControl.
    /// </summary>
    private bool mndInit;
    #endregion
    #region 内丹升级
    private GameObject mNDUpdate;           //内丹升级界面
    private UISprite mndUpdateRightBt;       //升级按钮
    private UISprite mndUpdateAnimaton;      //升级界面动画
    private UISprite mndUpdateExpSpirte;     //升级界面经验条
    private UILabel mndUpdateExpLable;       //升级界面经验文本
    #endregion
    #endregion
    private GameObject mTabGo;

    private GameObject mldPrefab;
    private GameObject mndPrefab;
    private GameObject mndInfo;

    /// <summary>
    /// Shared helper that must be retargeted with setTransform before each use, because addLdData,
    /// addNdData, initNd and showNdInfo each point it at different objects.
    /// </summary>
    private NdControlGet mControlGet = new NdControlGet();
    /// <summary>
    /// Kind of the most recent request; busiFinish routes whichever reply arrives by this field, so
    /// replies are matched to the last Demand* call.
    /// </summary>
    private DemandNeiDanType mType;
    private CxlNeiDanAnimation ndAnimationControl;
    /// <summary>
    /// Row last picked; its name parses to an index into mlistMingGe, which showNdInfo and
    /// ndUpdateVisible(true) rely on.
    /// </summary>
    private GameObject mSelectGo;

    /// <summary>
    /// Cleared by StartAnimation while new records fade in; the button handlers return early while
    /// it is false.
    /// </summary>
    private bool mLdIsUsable = true;
    /// <summary>
    /// Holds the upgrade target, the running experience, level and value, and the labels that
    /// InitUpdateControl binds for its set* methods.
    /// </summary>
    private NDUpdateData mndUpdateData = new NDUpdateData();
    //动画
    private List<UISprite> mtypeAnimation = new List<UISprite>();        //品级动画
    private List<UISprite> miconAnimation = new List<UISprite>();        //所有内丹和item动画
    private List<UISprite> mndAnimation = new List<UISprite>();          //单个内丹升级动画
    /// <summary>
    /// Animation steps per second for Update: 10 means one step once more than 0.1 s has built up.
    /// </summary>
    private int mFrameNumber = 10;

    #region 开始
    //说明解释
    private GameObject mExplain;
    private UIPanel mExplainPanel;

    /// <summary>
    /// Index given to ndAnimationControl.setCenterByIndex; starting at -1 lets the first assignment
    /// of any area from 0 to 5 pass the unchanged check.
    /// </summary>
    private int mPjSelect = -1;
    /// <summary>
    /// Owned record count, shown against mMaxNum and checked before pool requests; -1 until a reply
    /// or the cache sets it.
    /// </summary>
    private int mNowNum = -1;
    /// <summary>
    /// Write-only: areas 1 to 5 are reversed to indices 4 to 0 (area 2 becomes 3, area 5 becomes 0)
    /// and other values pass unchanged; the tier display is recentred only when the index changes,
    /// after stopping any "Move" coroutine on ndAnimationControl.
    /// </summary>
    public int setPjSelect
    {
        set
        {
            switch (value)
            {
                case 1:
                    value = 4;
                    break;
                case 2:
                    value = 3;
                    break;
                case 3:
                    value = 2;
                    break;
                case 4:
                    value = 1;
                    break;
                case 5:
                    value = 0;
                    break;
            }
            if (mPjSelect == value)
            {
                return;
            }
            mPjSelect = value;
            ndAnimationControl.StopCoroutine("Move");
            ndAnimationControl.setCenterByIndex(mPjSelect);
        }
    }

    /// <summary>
    /// Static, so the capacity outlives this instance until a reply or OnKuoChong overwrites it.
    /// </summary>
    public static int mMaxNum = -1;
    /// <summary>
    /// Time built up since the last animation step; Update resets it.
    /// </summary>
    private float mLostTime = 0f;

    #endregion

    private UIToggle tab1_hide_Toggle;
    private UIToggle tab2_hide_Toggle;
    /// <summary>
    /// Grid's local y captured in anchorRemove once anchors have placed it; ResetLdGrid puts the
    /// grid back there.
    /// </summary>
    private float viewY;

    /// <summary>
    /// Finds the pool view and its camera before Start, since InitExplain and ShowViewCamera need
    /// mLdCameraTf; the viewport renders from the scene object named "Camera".
    /// </summary>
    private void Awake()
    {
        mLdCameraView = transform.FindChild("View(LianDan)");
        mLdCameraTf = mLdCameraView.Find("ViewCamera");
        mLdCameraTf.GetComponent<UIViewport>().sourceCamera = GameObject.Find("Camera").camera;
        InitExplain();
    }

    public void ShowViewCamera(bool flag)
    {
        mLdCameraTf.gameObject.SetActive(flag);
    }
    /// <summary>
    /// 初始化内丹界面数据
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        // Disabling the component keeps Update from touching mNDUpdate and mLDGo before
        // InitControl has found them; InitControl runs without being awaited, while InitLianDan is
        // awaited before anchor stripping starts and Update is allowed.
        enabled = false;
        StartCoroutine(InitControl());
        yield return StartCoroutine(InitLianDan());
        StartCoroutine(anchorRemove());
        enabled = true;
    }
    /// <summary>
    /// 剪辑动画帧
    /// </summary>
    /// <param name="sprite">控制动画的sprite</param>
    /// <param name="max "> 图片总数量，用于判断何时重置</param>
    private void CutAnimation(UISprite sprite, int max = 10)
    {
        // Sprite names must be "prefix_N" with an integer N or int.Parse throws; N steps by one
        // and returns to 1 once it reaches max, so with max 5 "icon_4" becomes "icon_5" and
        // "icon_5" becomes "icon_1".
        string[] strName = sprite.spriteName.Split('_');
        int number = int.Parse(strName[1]);
        number = number >= max ? 1 : number + 1;
        sprite.spriteName = strName[0] + "_" + number;
    }

    private void PlayPjAnimation()
    {
        for (int i = 0; i < mtypeAnimation.Count; i++)
        {
            // Tier sprites use the default cycle of 10 frames, while the icon animations below use
            // 5.
            CutAnimation(mtypeAnimation[i]);
        }
    }

    private void PlayIconAnimation()
    {
        // Nothing to animate until ldAssignment has filled the list.
        if (miconAnimation.Count < 1)
        {
            return;
        }
        foreach (UISprite sprite in miconAnimation)
        {
            CutAnimation(sprite, 5);
        }
    }

    private void PlayNdAnimation()
    {
        // Filled by initNd, so this is empty until the list tab has been shown once.
        if (mndAnimation.Count < 1)
        {
            return;
        }
        foreach (UISprite sprite in mndAnimation)
        {
            CutAnimation(sprite, 5);
        }
    }

    private void NdShowToast(string msg)
    {
        // Toasts are parented to the pool camera so they render in that view.
        showToast(msg, mLdCameraTf.gameObject);
    }

    private void Update()
    {
        // Time builds up until it passes one step (0.1 s at mFrameNumber 10), then is reset to
        // zero rather than reduced, so at most one step runs per frame and extra time is dropped.
        mLostTime += Time.deltaTime;
        //如果跳帧，会导致某些动画帧不显示
        //目前帧代表图片地帧数，有多少图片，就有多长帧，无论是重复的还是全新的
        if (mLostTime > 1.0f / mFrameNumber)
        {
            //内丹升级界面
            if (mNDUpdate.activeSelf)
            {
                // The upgrade screen comes first: its large icon and the pool icons animate;
                // otherwise the pool tab animates tiers and icons, and the list tab animates only
                // its row icons.
                CutAnimation(mndUpdateAnimaton, 5);
                PlayIconAnimation();
            }
            else if (mLDGo.activeSelf)
            {
                PlayPjAnimation();
                PlayIconAnimation();
            }
            else
            {
                PlayNdAnimation();
            }

            if (mndInfo != null && mndInfo.activeSelf)
            {
                // The info popup animates whenever it is open, on top of any view; its sprite is
                // looked up each step because mndInfo is created lazily and may be absent.
                CutAnimation(mndInfo.transform.Find("auto/iconBack/icon").GetComponent<UISprite>(), 5);
            }
            mLostTime = 0f;
        }
    }

    /// <summary>
    /// 结界界面弹出渐变效果
    /// </summary>
    private void PlayAlpha()
    {
        // Restarts this object's TweenAlpha from 0.5 to full over half a second by resetting
        // tweenFactor to 0.
        var ta = GetComponent<TweenAlpha>();
        ta.enabled = true;
        ta.to = 1;
        ta.from = 0.5f;
        ta.duration = 0.5f;
        ta.tweenFactor = 0f;
    }

    /// <summary>
    /// Adds a temporary TweenAlpha fading go from 0 to 1, waits the full time, then forces alpha 1
    /// and removes the tween; num divides only the tween duration, so time 1 and num 2 give 0.5 s
    /// passes inside the same 1 s wait.
    /// </summary>
    private IEnumerator AddAlpha(GameObject go, float time = 1f, UITweener.Style style = UITweener.Style.Once, float num = 1)
    {
        var ta = go.AddComponent<TweenAlpha>();
        ta.to = 1;
        ta.from = 0;
        ta.value = ta.from;
        ta.duration = time / num;
        ta.style = style;
        yield return new WaitForSeconds(time);
        ta.value = 1;
        Destroy(ta);
    }
    /// <summary>
    /// 界面出现
    /// </summary>
    private void OnEnable()
    {
        // The first enable comes before any reply, when the views are not built, so everything is
        // skipped until mIsGetData is set.
        if (!mIsGetData)
        {
            return;
        }
        // Dragging and the panel limit are restored here because StartAnimation turns both off
        // while it runs.
        var controller = mLdCameraTf.GetComponent<LoopCameraScrollView>();
        controller.DragCamera.isDrag = true;
        controller.IslimitPanel = true;
        if (mLDGo.activeSelf || mNDUpdate.activeSelf)
        {
            mLdCameraView.gameObject.SetActive(true);
            mLdCameraView.GetComponent<UIPanel>().alpha = 1f;
        }
        // Returns unless IsGetMingGe reports true; otherwise the record list is reloaded from
        // DataMingGeHelper and the screen is forced back to the pool tab.
        if (!IsGetMingGe())
        {
            return;
        }
        mlistMingGe = DataMingGeHelper.getMinggeList(0);
        if (!mLDGo.activeSelf || mNDUpdate.activeSelf)
        {
            mLDGo.SetActive(true);
            mNDGo.SetActive(false);
            mLdCameraView.gameObject.SetActive(true);
            mLdCameraView.GetComponent<UIPanel>().alpha = 1f;
        }
        if (mNDUpdate.activeSelf)
        {
            // mlistTemp is emptied before ndUpdateVisible(false) so the set-aside records are not
            // appended on top of the freshly reloaded list.
            mlistTemp.Clear();
            ndUpdateVisible(false);
        }
        // The first tab's toggle is switched on one frame later so the tab strip matches the pool
        // view shown above.
        StartCoroutine(WaitOneFrame());
    }

    private IEnumerator WaitOneFrame()
    {
        yield return null;
        if (!tab1_hide_Toggle.value)
        {
            tab1_hide_Toggle.value = true;
        }
    }

    private void OnDisable()
    {
        // Leaving while XinShouYinDao is at step 108 and IsNeiDan_HaveTishi is unset ends that
        // step with NEIDANFINISH, as OnAllClick does for most buttons.
        if (XinShouYinDao.Instance.SelectIndex == 108 && !ApplicationData.MenPaiInfo.IsNeiDan_HaveTishi)
            XinShouYinDao.Instance.NotFlowYinDao(FirstFinishRequestType.NEIDANFINISH);
        if (!mIsGetData)
        {
            return;
        }
        //界面关闭
        if (mLdCameraView != null)
        {
            mLdCameraView.gameObject.SetActive(false);
        }

        if (mndInfo != null)
        {
            mndInfo.SetActive(false);
        }
        // Restored so the screen takes clicks when shown again, even if it was hidden while
        // StartAnimation had this cleared.
        mLdIsUsable = true;
    }

    private void OnDestroy()
    {
        // mndInfo hangs under the scene camera, not under this object, so it has to be destroyed
        // here.
        if (mndInfo != null)
        {
            Destroy(mndInfo);
        }
    }

    /// <summary>
    /// 根据KismetLV对数据重新排序
    /// GenID越大的排在前面
    /// </summary>
    private void MgSort()
    {
        // Orders by KismetLV ascending, compared as strings, and breaks ties by GenID descending;
        // row names everywhere are positions in this sorted list, so it runs after every load or
        // merge.
        mlistMingGe.Sort((MingGeInfo a, MingGeInfo b) =>
        {
            int flag = a.KismetLV.CompareTo(b.KismetLV);
            if (flag == 0)
            {
                return b.GenID.CompareTo(a.GenID);
            }
            return flag;
        });
    }

    /// <summary>
    /// 初始化说明
    /// </summary>
    private void InitExplain()
    {
        // The explain panel starts hidden; a click on its background reaches OnTextClick, which
        // closes it.
        mExplainPanel = mLdCameraTf.Find("Explain").GetComponent<UIPanel>();
        mExplain = mLdCameraTf.Find("Explain/BackGround").gameObject;
        mExplainPanel.gameObject.SetActive(false);
        GetEventListener(mExplain).onClick = OnTextClick;
    }

    /// <summary>
    /// 初始化内丹界面控制数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitControl()
    {
        #region 获取控制脚本
        Transform tf = transform;
        mNdControlGo = tf.FindChild("neiDanShow").gameObject;
        // The control root starts transparent; InitLianDan enables this TweenAlpha once the grid
        // is filled, fading the controls in.
        mNdControlGo.GetComponent<TweenAlpha>().value = 0f;
        mldPrefab = mLdCameraView.FindChild("ldItem").gameObject;
        // Pool rows are cloned from a template already in the scene, list rows from a Resources
        // prefab.
        mndPrefab = Resources.Load("Prefabs/CXL_ndItem") as GameObject;
        // Yields once before the remaining lookups, so they finish on a later frame; Start does
        // not wait for this coroutine.
        yield return null;
        tf = mNdControlGo.transform;
        mLDGo = tf.FindChild("lianDang").gameObject;
        mNDGo = tf.FindChild("neiDang").gameObject;
        mTabGo = tf.FindChild("topTab").gameObject;
        // The upgrade screen is looked up from this object rather than the control root, so
        // ndUpdateVisible can hide the root and show it.
        mNDUpdate = transform.FindChild("neiDanUpdate").gameObject;
        mPlayerInfo = tf.FindChild("playerInfo").gameObject;
        UpdateMoney();
        #endregion
        // Close and both tabs share OnButtonClick, which tells them apart by GameObject name.
        GetEventListener(transform.FindChild("DQ_titleBack/right_btn/close").gameObject).onClick = OnButtonClick;
        tf = mTabGo.transform;
        GetEventListener(tf.FindChild("tab1_hide").gameObject).onClick = OnButtonClick;
        GetEventListener(tf.FindChild("tab2_hide").gameObject).onClick = OnButtonClick;
        tab1_hide_Toggle = tf.FindChild("tab1_hide").gameObject.GetComponent<UIToggle>();
        tab2_hide_Toggle = tf.FindChild("tab2_hide").gameObject.GetComponent<UIToggle>();
        #region 内丹升级界面
        tf = mNDUpdate.transform;
        mndUpdateAnimaton = tf.Find("top/back/icon").GetComponent<UISprite>();
        mndUpdateRightBt = tf.Find("top/rightButton/Sprite").GetComponent<UISprite>();
        mndUpdateExpSpirte = tf.Find("bottom/exp").GetComponent<UISprite>();
        mndUpdateExpLable = tf.Find("bottom/expText").GetComponent<UILabel>();

        // All three upgrade buttons share OnNdUpdateClick, which dispatches by name.
        GetEventListener(tf.Find("top/rightButton").gameObject).onClick = OnNdUpdateClick;
        GetEventListener(tf.Find("top/leftButton").gameObject).onClick = OnNdUpdateClick;
        GetEventListener(tf.Find("top/filtrateButton").gameObject).onClick = OnNdUpdateClick;
        #endregion
        #region 灵池界面
        mLdGrid = mLdCameraView.Find("Anchor/Grid").GetComponent<UIGrid>();
        mLdViewPanel = mLdCameraView.GetComponent<UIPanel>();
        mLdGrid.GetComponent<TweenAlpha>().value = 0f;
        #region 灵池界面右下角
        mLdDown = mLDGo.transform.FindChild("down").gameObject;
        tf = mLdDown.transform;
        // fhLianZhi and lieZhiShici ask for one or ten records; zhLianZhi first checks the gold
        // total.
        GetEventListener(tf.Find("button/fhLianZhi").gameObject).onClick = OnLDControlClick;
        GetEventListener(tf.Find("button/lieZhiShici").gameObject).onClick = OnLDControlClick;
        GetEventListener(tf.Find("button/zhLianZhi").gameObject).onClick = OnLDControlClick;
        mDingJiText = tf.Find("button/mjb/text").GetComponent<UILabel>();
        #endregion
        #region 品级
        ndAnimationControl = tf.FindChild("type").GetComponent<CxlNeiDanAnimation>();
        tf = tf.FindChild("type");
        for (int i = 0; i < tf.childCount; i++)
        {
            mtypeAnimation.Add(tf.GetChild(i).GetChild(0).GetComponent<UISprite>());
        }
        // Sorted by GameObject name, descending, so the order of mtypeAnimation does not depend on
        // sibling order in the hierarchy.
        mtypeAnimation.Sort(delegate(UISprite left, UISprite right)
        {
            return right.gameObject.name.CompareTo(left.gameObject.name);
        });
        #endregion 品级

        #endregion
        #region 内丹界面
        // The list tab starts hidden; its rows are built on the first showNd.
        mNDGo.SetActive(false);
        tf = mNDGo.transform;
        mNdNumber = tf.FindChild("ndNum").GetComponent<UILabel>();
        mNdPanel = tf.FindChild("Panel").GetComponent<UIPanel>();
        mNdGrid = tf.Find("Panel/Grid").GetComponent<UIGrid>();
        // The first child of the count label is routed to OnNdControlClick, which handles it by
        // name.
        GetEventListener(mNdNumber.transform.GetChild(0).gameObject).onClick = OnNdControlClick;
        #endregion 内丹界面
        Debug.Log("InitControl - over");
    }
    /// <summary>
    /// 去除锚点控制
    /// </summary>
    /// <returns></returns>
    private IEnumerator anchorRemove()
    {
        // Anchors are collected, given 0.2 s to place their widgets, then disabled so screen
        // switches and scrolling do not move them again.
        var anchor = gameObject.GetComponentsInChildren<UIAnchor>();
        yield return new WaitForSeconds(0.2f);
        foreach (UIAnchor ac in anchor)
        {
            ac.enabled = false;
            ac.runOnlyOnce = true;
        }
        var view = mLdCameraTf.GetComponent<LoopCameraScrollView>();
        // The scroll offset is reset now that the grid sits where its anchors put it.
        view.ResetOffset();


        // Resting y of the grid after anchoring; ResetLdGrid returns the grid to it.
        viewY = mLdGrid.transform.localPosition.y;
        Transform tf = null;
        yield return null;
        mLdGrid.GetComponent<UIAnchor>().enabled = false;
        // The hidden cameraTop corners are still read by InitNdUpdate when the upgrade screen
        // closes.
        mLDGo.transform.FindChild("cameraTop").gameObject.SetActive(false);
        PublicFuntion.removeWidgetAnchor(mNdControlGo.GetComponent<UIWidget>());
        transform.FindChild("DQ_Anchor").gameObject.SetActive(false);
        UIPanel panel = mNDUpdate.GetComponent<UIPanel>();
        // The upgrade panel is made opaque and unanchored, then hidden, so later shows keep the
        // layout it got here.
        panel.alpha = 1;
        PublicFuntion.removePanelAnchor(panel);
        mNDUpdate.SetActive(false);
        tf = mNDUpdate.transform;
        PublicFuntion.removeWidgetAnchor(tf.FindChild("backGround").GetComponent<UIWidget>());

    }

    /// <summary>
    /// Stacks widgets from y 0 downward, starting a new row after each row items: with row 3 and
    /// cellHeight 100, items 0-2 sit at 0 and items 3-5 at -100; x and z are kept.
    /// </summary>
    private void ResetChildPostion(List<UIWidget> list, int row, int cellHeight)
    {
        float height = 0f;
        Vector3 temp = Vector3.zero;
        UIWidget tempWidget = null;
        for (int i = 0; i < list.Count; i++)
        {
            tempWidget = list[i];
            temp = tempWidget.transform.localPosition;
            tempWidget.transform.localPosition = new Vector3(temp.x, height, temp.z);
            if (row == 1 || (i + 1) % row == 0)
            {
                height -= cellHeight;
            }
        }
    }

    /// <summary>
    /// 更新金币和元宝
    /// </summary>
    private void UpdateMoney()
    {
        Transform tf = mPlayerInfo.transform;
        // Labels read the current totals from getGold and getYinLiang.
        tf.Find("jinBiText").GetComponent<UILabel>().text = getGold().ToString();
        tf.Find("yinBiText").GetComponent<UILabel>().text = getYinLiang().ToString();
    }


    private void OnAllClick(GameObject go)
    {
        string goName = go.name;
        // Any click except fhLianZhi ends XinShouYinDao step 108 when IsNeiDan_HaveTishi is unset,
        // so fhLianZhi is the one button that keeps that step running.
        if (!goName.Equals("fhLianZhi"))
            if (XinShouYinDao.Instance.SelectIndex == 108 && !ApplicationData.MenPaiInfo.IsNeiDan_HaveTishi)
                XinShouYinDao.Instance.NotFlowYinDao(FirstFinishRequestType.NEIDANFINISH);
    }

    private void OnButtonClick(GameObject go)
    {
        OnAllClick(go);
        // Ignored while StartAnimation runs.
        if (!mLdIsUsable)
        {
            return;
        }
        // A tab switches only when its view is hidden, so tapping the current tab does nothing.
        if (go.name.Contains("tab1_hide")&&!mLDGo.activeSelf)
        {
            showLd();
        }
        else if (go.name.Contains("tab2_hide")&&!mNDGo.activeSelf)
        {
            StartCoroutine(showNd());
        }
        else if (go.name.Contains("close"))
        {
            // mNdControlGo is hidden only while the upgrade screen is up, so close either leaves
            // through tab 0 or backs out of the upgrade screen.
            if (mNdControlGo.activeSelf)
            {
                TabControllerBehaviour.ToTabView(0);
                return;
            }
            else
            {
                ndUpdateVisible(false);
                if (mNDGo.activeSelf)
                {
                    // When the upgrade started from the list tab, its rows are refilled because
                    // the record list was changed and resorted.
                    StartCoroutine(UpdateNdControl());
                }
            }
        }
    }

    #region 灵池界面点击
    /// <summary>
    /// 灵池界面处理
    /// </summary>
    /// <param name="go"></param>
    public void OnLDControlClick(GameObject go)
    {
        OnAllClick(go);
        if (!mLdIsUsable)
        {
            return;
        }
        // Grid rows are named by index, so a name made only of an optional sign and digits is a
        // row tap and opens the info popup.
        if (Regex.IsMatch(go.name, "^[+-]?\\d*$"))
        {
            mSelectGo = go;
            showNdInfo(mSelectGo);
            return;
        }
        if (go.name.Equals("fhLianZhi"))
        {
            // Capacity check: with mNowNum 48 and mMaxNum 50 a single request passes (49) but ten
            // are refused (58 > 50).
            if (mNowNum + 1 > mMaxNum)
            {
                NdShowToast("以达到背包上线!");
                return;
            }
            DemandLianDan(1);
        }
        else if (go.name.Equals("lieZhiShici"))
        {
            if (mNowNum + 10 > mMaxNum)
            {
                NdShowToast("以达到背包上线!");
                return;
            }
            DemandLianDan(10);
        }
        else if (go.name.Equals("ldShuoMing"))
        {
            // Shows the explain panel and replays its scale tween from the start; OnTextClick
            // hides it again.
            mExplain.transform.parent.gameObject.SetActive(true);
            TweenScale temp = mExplain.GetComponent<TweenScale>();
            temp.tweenFactor = 0.0f;
            temp.enabled = true;
            return;
        }
        #region 炼注定级按钮
        else if (go.name.Equals("zhLianZhi"))
        {
            #region 炼注定级简易
            // Needs strictly more than 200, so exactly 200 is refused; setGold(200, false) and
            // UpdateMoney run before DemandDingJi, so the labels change before the reply.
            if (getGold() > 200)
            {
                setGold(200, false);
                UpdateMoney();
                DemandDingJi();
                return;
            }
            else
            {
                NdShowToast("灵石不足!");
                return;
            }
            #endregion
        }

        #endregion 炼注定级按钮
    }

    #endregion

    #region 内丹界面点击
    private void OnNdControlClick(GameObject go)
    {
        // While the upgrade screen is open, pool rows route here; ChangeColor returning true means
        // the row just went back to white, so it is deselected and its experience subtracted,
        // otherwise it is selected and its experience added.
        if (Regex.IsMatch(go.name, "^[+-]?\\d*$"))
        {
            int index = Utils.str2Int(go.name);
            if (ChangeColor(go.transform.FindChild("backGround")))
            {
                mlistUpdate.Remove(index);
                UpdateShengJiData(mlistMingGe[index], false);
            }
            else
            {
                UpdateShengJiData(mlistMingGe[index], true);
                mlistUpdate.Add(index);
            }
            return;
        }
        if (go.name.Equals("kuoChong"))
        {
            // The dialog gets "4;" plus the current capacity and reports back through OnKuoChong.
            GameObject dlr = showDialog("CXL_TiLiBuZu", "Prefabs/", true);
            dlr.GetComponent<TiLiBuZuBehaviour>().init(BuZuType.KuoChong, OnKuoChong, "4;" + mMaxNum);
        }
        else if (go.name.Contains("icon"))
        {
            // Icons and upgrade buttons are children of a list row, whose name is the record
            // index.
            mSelectGo = go.transform.parent.gameObject;
            showNdInfo(mSelectGo);
        }
        else if (go.name.Contains("shengJi"))
        {
            mSelectGo = go.transform.parent.gameObject;
            ndUpdateVisible(true);
        }
    }

    private void OnKuoChong(string data)
    {
        // A reply of "0" changes nothing; any other value is parsed as the new capacity, and the
        // dialog closes either way.
        if (!data.Equals("0"))
        {
            mMaxNum = int.Parse(data);
            UpdateDanYaoNumber();
            showToast("扩充成功!", null);
        }
        closeDlgDialog(null);
    }
    #endregion
    #region 内丹信息界面
    /// <summary>
    /// 纳气信息界面，按钮点击处理
    /// </summary>
    /// <param name="go"></param>
    private void OnNdInfoClick(GameObject go)
    {
        // shengJie opens the upgrade screen for the row still held in mSelectGo; the other buttons
        // drop the selection, and either way the pool panel hidden by showNdInfo is shown again.
        if (go.name.Equals("shengJie"))
        {
            ndUpdateVisible(true);
        }
        else
        {
            mSelectGo = null;
        }
        mLdViewPanel.alpha = 1;
        mndInfo.SetActive(false);
    }
    #endregion 纳气信息界面
    #region 内丹升级界面按钮
    private void OnNdUpdateClick(GameObject go)
    {
        if (go.name.Equals("rightButton"))
        {
            #region 内丹升级
            DemandMgiUpdate();

            #endregion 内丹升级
        }
        else if (go.name.Equals("leftButton"))
        {
            // Reset: whitens selected rows currently in the grid, skipping recycled rows it cannot
            // find, since OnLianDanChange recolours those when they return; then empties the
            // selection and redraws from the target.
            if (mlistUpdate.Count < 1)
            {
                return;
            }
            Transform tf = mLdGrid.transform;
            foreach (int index in mlistUpdate)
            {
                Transform childTF = tf.FindChild(Utils.getFourStrByZero(index));
                if (childTF != null)
                {
                    childTF.FindChild("backGround").GetComponent<UIWidget>().color = Color.white;
                }
            }
            mlistUpdate.Clear();
            ResetControl();
        }
        else if (go.name.Equals("filtrateButton"))
        {
            // The filter dialog offers three tier options and reports the chosen positions to
            // OnFiltrate.
            GameObject filDlg = showDialog("CXL_Filtrate", "Prefabs/", true);
            filDlg.transform.localPosition = new Vector3(0, 218f, 0);
            FiltrateBehaviour filtrat = filDlg.GetComponent<FiltrateBehaviour>();
            filtrat.Init("品级2;品级3;品级4", FiltratType.Multiple, "选择品级");
            filtrat.filtratCall = OnFiltrate;
        }
    }

    private void OnFiltrate(List<int> select)
    {
        closeDlgDialog(null);
        // A null or empty choice only closes the dialog; otherwise the current selection is
        // cleared before matching records are selected.
        if (select != null && select.Count > 0)
        {
            Transform grid = mLdGrid.transform;
            Transform childTf = null;
            foreach (int index in mlistUpdate)
            {
                childTf = grid.FindChild(Utils.getFourStrByZero(index));
                if (childTf != null)
                {
                    childTf.FindChild("backGround").GetComponent<UIWidget>().color = Color.white;
                }
            }
            mlistUpdate.Clear();
            ResetControl();
            for (int i = 0; i < mlistMingGe.Count; i++)
            {
                for (int j = 0; j < select.Count; j++)
                {
                    // Choice positions map to tier strings by adding 2, so position 0 matches
                    // KismetLV "2" and position 2 matches "4".
                    if (mlistMingGe[i].KismetLV.Equals((select[j] + 2).ToString()))
                    {
                        childTf = grid.FindChild(Utils.getFourStrByZero(i));
                        if (childTf != null)
                        {
                            childTf.FindChild("backGround").GetComponent<UIWidget>().color = PublicFuntion.Gray;
                        }
                        // Each match adds its experience and recomputes level, next threshold and
                        // value, as UpdateShengJiData does for single taps.
                        mndUpdateData.curExp += Utils.calUpdateMinggeExp(Utils.str2Int(mlistMingGe[i].Kismetgrade) - 1, mlistMingGe[i].KismetLV);
                        mndUpdateData.curLv = Utils.calMinggeLevel(mndUpdateData.curExp, mndUpdateData.expBase);
                        mndUpdateData.nextExp = Utils.calMinggeExp(mndUpdateData.curLv, mndUpdateData.expBase);
                        mndUpdateData.curValue = mndUpdateData.valueBase * mndUpdateData.curLv;
                        mlistUpdate.Add(i);
                    }
                }
            }
            // Labels change only if something matched; a filter matching nothing leaves what
            // ResetControl drew.
            if (mlistUpdate.Count > 0)
            {
                int val = (mndUpdateData.curLv + 1) * mndUpdateData.valueBase;
                mndUpdateData.setJieJi(mndUpdateData.curLv.ToString());
                mndUpdateData.setDangQian(mControlGet.getShuXingName(mndUpdateData.curMgi) + "[ff0000] +" + mndUpdateData.curValue);
                mndUpdateData.setNextJieJi("[ff0000]" + val);
                mndUpdateExpLable.text = string.Format("{0}/{1}", mndUpdateData.curExp, mndUpdateData.nextExp);
                // Fill is the fraction of the next threshold: 30 of 120 gives 0.25.
                mndUpdateExpSpirte.fillAmount = mndUpdateData.curExp / (float)mndUpdateData.nextExp;
            }
        }
    }
    #endregion 内丹升级界面按钮

    #region 说明界面控制
    private void OnTextClick(GameObject go)
    {
        // Collapses the background to zero scale and hides the panel; ldShuoMing replays the scale
        // tween from its start.
        go.transform.localScale = new Vector3(0, 0, 0);
        mExplain.transform.parent.gameObject.SetActive(false);
    }
    #endregion

    private void AdaptiveScreen()
    {
    }
    #region 内丹信息界面
    private void showNdInfo(GameObject go)
    {
        // The pool panel goes transparent while the popup is open; OnNdInfoClick restores it.
        mLdViewPanel.alpha = 0;
        // The popup is created once under the scene camera, with its three buttons wired then;
        // later calls reuse it.
        if (mndInfo == null)
        {
            mndInfo = Instantiate(Resources.Load("Prefabs/CXL_ndInfo")) as GameObject;
            mndInfo.transform.parent = GameObject.Find("Camera").transform;
            mndInfo.transform.localPosition = new Vector3(0, 0, 0);
            mndInfo.transform.localScale = new Vector3(1f, 1f, 1f);
            mControlGet.setTransform(mndInfo.transform.Find("auto"));
            GetEventListener(mControlGet.getNdInfoClose()).onClick = OnNdInfoClick;
            GetEventListener(mControlGet.getNdInfoInfoClose()).onClick = OnNdInfoClick;
            GetEventListener(mControlGet.getNdInfoShengJie()).onClick = OnNdInfoClick;
        }
        // mControlGet is retargeted on every call because row-filling code points it at grid rows
        // in between.
        mControlGet.setTransform(mndInfo.transform.Find("auto"));
        // The record is found by parsing mSelectGo's name as an index into mlistMingGe.
        mControlGet.setNdInfoData(mlistMingGe[Utils.str2Int(mSelectGo.name)]);
        mndInfo.SetActive(true);
    }
    #endregion 内丹信息界面
    #region 炼丹界面的处理

    /// <summary>
    /// 初始化炼丹界面数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitLianDan()
    {
        //第一次进入炼丹界面，重新刷新全部数据
        if (!IsGetMingGe())
        {
            // Without a cached list, the full data is requested and this loop waits each frame
            // until DisposeGetData sets mIsGetData; with one, the cache is sorted and counted and
            // only the area is requested, whose reply sets mIsGetData later.
            showProcess(false);
            DemandGetData();
            while (!mIsGetData)
            {
                yield return null;
            }
        }
        else
        {
            mlistMingGe = DataMingGeHelper.getMinggeList(0);
            yield return null;
            MgSort();
            mNowNum = mlistMingGe.Count;
            UpdateDanYaoNumber();
            DemandGetQuYu();
        }
        // Rows are built before the progress indicator closes and the controls and grid fade in.
        yield return StartCoroutine(ldAssignment());
        yield return null;
        closeProcess();
        mNdControlGo.GetComponent<TweenAlpha>().enabled = true;
        mLdGrid.GetComponent<TweenAlpha>().enabled = true;
        if (!ApplicationData.MenPaiInfo.IsNeiDan_HaveTishi)
        {
            // On a visit with IsNeiDan_HaveTishi unset, XinShouYinDao step 108 starts and the pool
            // camera is hidden.
            XinShouYinDao.Instance.showFirstTishi(108, 0f);
            ShowViewCamera(false);
        }
    }

    /// <summary>
    /// Builds a fixed pool of 35 rows named by index, one per frame, filling only rows that have a
    /// record; LoopCameraScrollView then recycles them, calling OnLianDanChange as rows come in and
    /// OnAddItem for refills, with mMaxCount set to the record count.
    /// </summary>
    private IEnumerator ldAssignment()
    {
        for (int i = 0; i < 35; i++)
        {
            GameObject item = Instantiate(mldPrefab) as GameObject;
            item.name = Utils.getFourStrByZero(i);
            addChildToParent(mLdGrid.gameObject, item);
            GetEventListener(item).onClick = OnLDControlClick;
            if (i < mlistMingGe.Count)
            {
                addLdData(item.transform, i);
            }
            yield return null;

            miconAnimation.Add(item.transform.FindChild("icon").GetComponent<UISprite>());
        }
        // The scene template is hidden after cloning so it does not appear as an extra row.
        mldPrefab.SetActive(false);
        mLdGrid.Reposition();
        yield return null;

        LoopCameraScrollView view = mLdCameraTf.GetComponent<LoopCameraScrollView>();
        view.IslimitPanel = true;
        view.mtoChange = OnLianDanChange;
        view.mtoAllChange = OnAddItem;
        view.mMaxCount = mlistMingGe.Count;
        view.Init(mLdGrid);
    }

    /// <summary>
    /// 每滚动一次出现新的项时触发
    /// </summary>
    /// <param name="go"></param>
    private void OnLianDanChange(GameObject go)
    {
        // A recycled row's name holds the record index it now shows.
        int index = Utils.str2Int(go.name);

        addLdData(go.transform, index);
        if (mNDUpdate.activeSelf&&mlistUpdate.Count>0)
        {
            // The selection tint is reapplied while the upgrade screen has a selection, so a row
            // scrolled back into view shows whether its record is chosen.
            go.transform.FindChild("backGround").GetComponent<UIWidget>().color = mlistUpdate.Contains(index) ? dark : Color.white;
        }
    }

    private void OnAddItem(List<GameObject> goList)
    {
        var sv = mLdCameraTf.GetComponent<LoopCameraScrollView>();
        // Stops at mMaxCount so rows past the record count are not filled.
        for (int i = 0; i < goList.Count && i < sv.mMaxCount; i++)
        {
            addLdData(goList[i].transform, Utils.str2Int(goList[i].name));
        }
    }
    /// <summary>
    /// 获取该品级铜钱的价格
    /// </summary>
    /// <returns></returns>
    private string GetKismetPrice(int karea)
    {
        // Areas 1 to 5 map to prices, with area 3 giving "30000"; any other area gives an empty
        // string.
        string price = string.Empty;
        switch (karea)
        {
            case 1:
                price = "60000";
                break;
            case 2:
                price = "40000";
                break;
            case 3:
                price = "30000";
                break;
            case 4:
                price = "20000";
                break;
            case 5:
                price = "4000";
                break;
        }
        return price;
    }
    /// <summary>
    /// 请求数据失败的通用处理
    /// </summary>
    /// <param name="result"></param>
    protected override void busiErorFinish(List<string> result)
    {
        // Failure replies carry their message in result[1].
        NdShowToast(result[1]);
    }

    /// <summary>
    /// Shows new records one by one with taps and dragging off: each calls setYinliang with its
    /// area's price, grows the scroll count by one and fades in the last row over 1 s; a record
    /// with IsDelete "1" is removed again. Needs at least one record, since the last one's
    /// KismetArea sets the tier display.
    /// </summary>
    private IEnumerator StartAnimation(List<MingGeInfo> addMg)
    {
        mLdIsUsable = false;
        var lcsv = mLdCameraTf.GetComponent<LoopCameraScrollView>();
        lcsv.DragCamera.isDrag = false;
        lcsv.IslimitPanel = false;
        for (int i = 0; i < addMg.Count; i++)
        {
            setYinliang(Utils.str2Int(GetKismetPrice(Utils.str2Int(addMg[i].KismetArea))), false);
            bool isDelete = addMg[i].IsDelete.Equals("1");
            lcsv.mMaxCount++;
            lcsv.ShowLast(0);
            // The new last row is found by its index name, mMaxCount - 1.
            Transform addChild = mLdGrid.transform.FindChild(Utils.getFourStrByZero(lcsv.mMaxCount - 1));
            yield return StartCoroutine(AddAlpha(addChild.gameObject));
            if (isDelete)
            {
                mlistMingGe.Remove(addMg[i]);
                lcsv.mMaxCount--;
                addChild.gameObject.SetActive(false);
                lcsv.ShowLast(0);
            }
        }
        setPjSelect = Utils.str2Int(addMg[addMg.Count - 1].KismetArea);

        lcsv.DragCamera.isDrag = true;
        lcsv.IslimitPanel = true;
        mLdIsUsable = true;
        yield return null;
    }


    /// <summary>
    /// 显示炼丹界面
    /// </summary>
    private void showLd()
    {
        // Shows the pool tab and its camera view, hiding the list tab.
        mNDGo.SetActive(false);
        mLDGo.SetActive(true);
        mLdCameraView.gameObject.SetActive(true);
    }

    private void addLdData(Transform tf, int index)
    {
        // Retargets the shared mControlGet to this row before writing name and icon.
        mControlGet.setTransform(tf);
        mControlGet.getLdName().text = mlistMingGe[index].KismetName;
        mControlGet.getLdIcon().spriteName = mControlGet.getSpriteNameByID(mlistMingGe[index].KismetID);
    }

    #endregion 炼丹界面的处理
    #region 内丹界面的处理
    /// <summary>
    /// 显示内丹界面
    /// </summary>
    /// <returns></returns>
    private IEnumerator showNd()
    {
        mLDGo.SetActive(false);
        mLdCameraView.gameObject.SetActive(false);
        // The list panel is made transparent here; rows are built on the first visit and refreshed
        // on later ones.
        mNdPanel.alpha = 0;
        mNDGo.SetActive(true);
        if (!mndInit)
        {
            mndInit = true;
            yield return StartCoroutine(initNd());
            yield return null;
            PublicFuntion.removePanelAnchor(mNdPanel);
        }
        else
        {
            StartCoroutine(UpdateNdControl());
        }
    }

    private IEnumerator UpdateNdControl()
    {
        //动态加载item
        var view = mNdGrid.gameObject.GetComponent<LoopScrollView>();
        // Resizes the recycled list to the record count and refills the visible rows from index 0,
        // then repositions, scrolls to the top and replays the entry tween.
        view.UpdateList(mlistMingGe.Count);
        List<UIWidget> widgetList = view.GetList();
        for (int i = 0; i < widgetList.Count && i < mlistMingGe.Count; i++)
        {
            var item = widgetList[i].gameObject;
            addNdData(item.transform, i);
        }
        mNdGrid.Reposition();
        view.mScrollView.ResetPosition();
        
        PublicFuntion.GetOrAddComp<TweenAnimation>(mNdGrid.gameObject).Play(true, true);
        
        yield return null;

    }

    private IEnumerator initNd()
    {
        mNdPanel.alpha = 0;
        Transform tf = null;
        // Builds 10 list rows named by index and wires their icon and upgrade buttons; rows with
        // no record stay empty.
        for (int i = 0; i < 10; i++)
        {
            GameObject item = Instantiate(mndPrefab) as GameObject;
            item.name = Utils.getFourStrByZero(i);
            tf = item.transform;
            tf.parent = mNdGrid.transform;
            tf.localScale = new Vector3(1, 1, 1);
            tf.localPosition = new Vector3(0, 0, 0);
            mControlGet.setTransform(tf);
            GetEventListener(mControlGet.getNdIconGo()).onClick = OnNdControlClick;
            GetEventListener(mControlGet.getNdShengJiGo()).onClick = OnNdControlClick;
            if (i < mlistMingGe.Count)
            {
                addNdData(tf, i);
            }
            mndAnimation.Add(tf.Find("iconBack/icon").GetComponent<UISprite>());
        }
        LoopScrollView view = mNdGrid.gameObject.AddComponent<LoopScrollView>();
        // The change callback is given by method name, so renaming OnNdChangeItem means changing
        // this string too.
        view.Init(gameObject, "OnNdChangeItem", UIWidget.Pivot.Top);
        view.UpdateList(mlistMingGe.Count);
        view.mScrollView.ResetPosition();
        
        PublicFuntion.GetOrAddComp<TweenAnimation>(mNdGrid.gameObject).Play(true, true);
        
        yield return null;
    }

    private void OnNdChangeItem(GameObject go)
    {
        // A recycled list row's name is the record index it now shows.
        addNdData(go.transform, Utils.str2Int(go.name));
    }

    /// <summary>
    /// 添加单个item对应的数据
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="index"></param>
    private void addNdData(Transform tf, int index)
    {
        mControlGet.setTransform(tf);
        mControlGet.setNdData(mlistMingGe[index]);
    }

    #endregion 内丹界面的处理
    /// <summary>
    /// 更新丹药数量
    /// </summary>
    private void UpdateDanYaoNumber()
    {
        // Shows owned against capacity, for example (12/50).
        mNdNumber.text = string.Format("您所拥有内丹({0}/{1})", mNowNum, mMaxNum);
    }

    /// <summary>
    /// 根据是否选中灰化/正常化处理对象
    /// </summary>
    /// <param name="tf"></param>
    private bool ChangeColor(Transform tf)
    {
        // Any non-white tint, dark or the filter's gray, becomes white, and white becomes dark;
        // returns true when the row ends white, which callers treat as deselected.
        UIWidget widget = tf.GetComponent<UIWidget>();
        widget.color = widget.color == Color.white ? dark : Color.white;
        return widget.color == Color.white;
    }
    #region 内丹升级界面

    /// <summary>
    /// 内丹升级界面出现隐藏
    /// </summary>
    /// <param name="visible"></param>
    private void ndUpdateVisible(bool visible)
    {
        // The upgrade screen and the main controls are shown one at a time.
        mNDUpdate.SetActive(visible);
        mNdControlGo.gameObject.SetActive(!visible);
        if (visible)
        {
            //屏蔽点击效果
            for (int i = 0; i < mLdGrid.transform.childCount; i++)
            {
                // Rows now toggle selection instead of opening the info popup.
                GetEventListener(mLdGrid.transform.GetChild(i).gameObject).onClick = OnNdControlClick;
            }
            // Needs mSelectGo set; pool rows keep their sprite at icon, list rows at
            // iconBack/icon.
            Transform tfTemp = mSelectGo.transform; 
            string str = tfTemp.FindChild("icon") != null ? "icon" : "iconBack/icon";
            mndUpdateAnimaton.spriteName = tfTemp.FindChild(str).GetComponent<UISprite>().spriteName;
            int index = Utils.str2Int(mSelectGo.name);
            #region 初始化当前内丹数据
            // SetMgi must run before InitUpdateControl, which reads curMgi.
            mndUpdateData.SetMgi(mlistMingGe[index]);
            InitUpdateControl();
            // The target moves to mlistTemp, then each record with a non-empty GenID, leaving only
            // empty-GenID records to pick; i-- rechecks the slot the next record shifts into. For
            // [A target, B, C with GenID, D] the list becomes [B, D] and mlistTemp [A, C].
            mlistTemp.Add(mlistMingGe[index]);
            mlistMingGe.Remove(mlistMingGe[index]);
            for (int i = 0; i < mlistMingGe.Count; i++)
            {
                if (!mlistMingGe[i].GenID.Equals(string.Empty))
                {
                    mlistTemp.Add(mlistMingGe[i]);
                    mlistMingGe.Remove(mlistMingGe[i]);
                    i--;
                }
            }
            LoopCameraScrollView lcsv = mLdCameraTf.GetComponent<LoopCameraScrollView>();
            // Scroll count shrinks to the reduced list; mlistUpdate indices refer to this reduced
            // list.
            lcsv.mMaxCount = mlistMingGe.Count;
            #endregion 初始化当前内丹数据
        }
        else
        {
            //屏蔽点击效果
            for (int i = 0; i < mLdGrid.transform.childCount; i++)
            {
                GetEventListener(mLdGrid.transform.GetChild(i).gameObject).onClick = OnLDControlClick;
            }
            // Set-aside records come back, the selection is dropped and the list resorted,
            // restoring the index order that row names use.
            foreach (MingGeInfo mg in mlistTemp)
            {
                mlistMingGe.Add(mg);
            }
            mlistTemp.Clear();
            mlistUpdate.Clear();
            MgSort();
            LoopCameraScrollView lcsv = mLdCameraTf.GetComponent<LoopCameraScrollView>();
            lcsv.mMaxCount = mlistMingGe.Count;
        }
        // Viewport and grid are moved over a coroutine so the switch happens across the next
        // frames.
        StartCoroutine(InitNdUpdate(visible));
    }
    /// <summary>
    /// 初始化内丹升级界面
    /// </summary>
    /// <param name="visible"></param>
    /// <returns></returns>
    private IEnumerator InitNdUpdate(bool isVisible)
    {
        // The grid is hidden while the viewport moves to the new screen's corner markers and the
        // grid is reset, then shown two frames later; on close, the camera view stays only if the
        // pool tab is active.
        mLdCameraView.GetComponent<UIPanel>().alpha = 0;
        Transform bottomRight = null;
        Transform topLeft = null;
        if (isVisible)
        {
            mLdCameraView.gameObject.SetActive(true);
            Transform tf = mNDUpdate.transform;
            bottomRight = tf.Find("backGround/bottomRight");
            topLeft = tf.FindChild("backGround/topLeft");
        }
        else
        {
            mLdCameraView.gameObject.SetActive(mLDGo.activeSelf);
            Transform tf = mLDGo.transform.FindChild("cameraTop");
            bottomRight = tf.FindChild("bottomRight");
            topLeft = tf.FindChild("topLeft");
        }
        UIViewport port = mLdCameraTf.GetComponent<UIViewport>();
        port.topLeft = topLeft;
        port.bottomRight = bottomRight;
        yield return null;
        ResetLdGrid();
        yield return null;
        mLdCameraView.GetComponent<UIPanel>().alpha = 1;
        // Corner anchors are switched off once they have placed the corners.
        topLeft.GetComponent<UIAnchor>().enabled = false;
        bottomRight.GetComponent<UIAnchor>().enabled = false;

        PublicFuntion.removePanelAnchor(mNDUpdate.GetComponent<UIPanel>());
    }

    private void NdUpdateProcessing()
    {
    }

    /// <summary>
    /// Resyncs the scroller to the record count and clears its cache, stops camera motion, then
    /// puts the camera at y 0 and the grid at viewY.
    /// </summary>
    private void ResetLdGrid()
    {
        LoopCameraScrollView view = mLdCameraTf.GetComponent<LoopCameraScrollView>();
        view.mMaxCount = mlistMingGe.Count;
        view.ResetCache();
        //将视口摄像机置回原位
        mLdCameraTf.GetComponent<MyUIDraggableCamera>().Stop();
        Vector3 temp = mLdCameraTf.localPosition;
        mLdCameraTf.localPosition = new Vector3(temp.x, 0, temp.z);
        //将容器置回原位
        temp = mLdGrid.transform.localPosition;
        mLdGrid.transform.localPosition = new Vector3(temp.x, viewY, temp.z);
    }

    /// <summary>
    /// Re-applies SetMgi to the current target and redraws every upgrade label from it;
    /// OnNdUpdateClick and OnFiltrate call it after clearing the selection.
    /// </summary>
    public void ResetControl()
    {
        mndUpdateData.SetMgi(mndUpdateData.curMgi);
        mndUpdateData.setJieJi(mndUpdateData.curMgi.Kismetgrade);
        mndUpdateData.setDangQian(mControlGet.getShuXingName(mndUpdateData.curMgi) + "[ff0000] +" + mndUpdateData.curMgi.KismetValue);
        mndUpdateData.setNextJieJi("[ff0000]" + mndUpdateData.valueBase * (mndUpdateData.curLv + 1));
        mndUpdateExpLable.text = string.Format("{0}/{1}", mndUpdateData.curExp, mndUpdateData.nextExp);
        mndUpdateExpSpirte.fillAmount = mndUpdateData.curExp / (float)mndUpdateData.nextExp;
    }

    /// <summary>
    /// 初始化内丹升级数据，
    /// 只能初始化一次，要不然，当前经验会刷新
    /// </summary>
    public void InitUpdateControl()
    {
        Transform tf = mNDUpdate.transform.FindChild("top");
        tf.Find("name").GetComponent<UILabel>().text = "名称: " + mndUpdateData.curMgi.KismetName;
        tf.Find("pingJi").GetComponent<UILabel>().text = "品级: " + mControlGet.getPinZhiName(mndUpdateData.curMgi.KismetLV);
        mndUpdateData._curJieJi = tf.FindChild("jieJi").GetComponent<UILabel>();
        mndUpdateData.setJieJi(mndUpdateData.curMgi.Kismetgrade);
        mndUpdateData._curShuXing = tf.FindChild("dangQian").GetComponent<UILabel>();  //当前属性
        mndUpdateData.setDangQian(mControlGet.getShuXingName(mndUpdateData.curMgi) + "[ff0000] +" + mndUpdateData.curMgi.KismetValue);
        mndUpdateData._nextShuXing = tf.FindChild("nextJie").GetComponent<UILabel>();
        mndUpdateData.setNextJieJi("[ff0000]" + mndUpdateData.valueBase * (mndUpdateData.curLv + 1));
        mndUpdateExpLable.text = string.Format("{0}/{1}", mndUpdateData.curExp, mndUpdateData.nextExp);
        mndUpdateExpSpirte.fillAmount = mndUpdateData.curExp / (float)mndUpdateData.nextExp;
    }
    /// <summary>
    /// Adds (p true) or removes (p false) one record's experience, from its grade minus one and its
    /// tier, then recomputes level, threshold and value; with valueBase 5 and level 3 the bonus
    /// reads +15 and the next +20.
    /// </summary>
    public void UpdateShengJiData(MingGeInfo mgi, bool p)
    {
        if (p)
        {
            mndUpdateData.curExp += Utils.calUpdateMinggeExp(Utils.str2Int(mgi.Kismetgrade) - 1, mgi.KismetLV);
        }
        else
        {
            mndUpdateData.curExp -= Utils.calUpdateMinggeExp(Utils.str2Int(mgi.Kismetgrade) - 1, mgi.KismetLV);
        }
        mndUpdateData.curLv = Utils.calMinggeLevel(mndUpdateData.curExp, mndUpdateData.expBase);
        mndUpdateData.nextExp = Utils.calMinggeExp(mndUpdateData.curLv, mndUpdateData.expBase);
        mndUpdateData.curValue = mndUpdateData.valueBase * mndUpdateData.curLv;

        int nextJieJiValue = (mndUpdateData.curLv + 1) * mndUpdateData.valueBase;
        mndUpdateData.setJieJi(mndUpdateData.curLv.ToString());
        mndUpdateData.setDangQian(mControlGet.getShuXingName(mndUpdateData.curMgi) + "[ff0000] +" + mndUpdateData.curValue);
        mndUpdateData.setNextJieJi("[ff0000]" + nextJieJiValue);
        mndUpdateExpLable.text = string.Format("{0}/{1}", mndUpdateData.curExp, mndUpdateData.nextExp);
        mndUpdateExpSpirte.fillAmount = mndUpdateData.curExp / (float)mndUpdateData.nextExp;
    }
    #endregion
    #region 请求数据
    /// <summary>
    /// 解析内丹数据
    /// </summary>
    /// <param name="result"></param>
    private void DisposeLianDan(List<string> result)
    {
        // Every returned record is appended to mlistMingGe but only those with IsDelete "0" are
        // stored; StartAnimation later drops the flagged ones, so 10 results with 2 flagged leave
        // 8.
        MingGeSAXHandler mgsax = new MingGeSAXHandler(result);
        List<MingGeInfo> list = mgsax.getResult();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsDelete.Equals("0"))
            {
                DataMingGeHelper.addMingge(list[i]);
            }
        }
        // The count comes from the stored dictionary, since the list still holds flagged records
        // at this point.
        mNowNum = DBData.Mingge_Data_Dics.Count;
        UpdateDanYaoNumber();
        mlistMingGe.AddRange(list);

        StartCoroutine(StartAnimation(list));
    }

    private void DisposeGetData(List<string> result)
    {
        // Reply after the header: area, owned count, capacity, then records, so the first three
        // are read and removed before parsing.
        setPjSelect = Utils.str2Int(result[0]);
        mNowNum = Utils.str2Int(result[1]);
        mMaxNum = Utils.str2Int(result[2]);
        UpdateDanYaoNumber();
        result.RemoveRange(0, 3);
        MingGeSAXHandler mgsax = new MingGeSAXHandler(result);
        mlistMingGe = mgsax.getResult();
        MgSort();
        SetGetMingGeStatus(true);
        // The sorted list is written into the shared record store as well.
        DataMingGeHelper.InsertValuesToMinggeDics(mlistMingGe, true);
        mIsGetData = true;
    }

    private void DisposeQuYu(List<string> result)
    {
        setPjSelect = Utils.str2Int(result[0]);
        // This reply closes the cached path of InitLianDan and lets OnEnable and OnDisable act.
        mIsGetData = true;//获取数据标志
    }

    private void DisposeDingJiLianDan(List<string> result)
    {
        // Area 1 maps through setPjSelect to index 4.
        setPjSelect = 1;
    }
    /// <summary>
    /// 处理升级结果
    /// </summary>
    /// <param name="result"></param>
    private void DisposeNdUpdate(List<string> result)
    {
        // The reply carries the target's new grade, experience and value.
        mndUpdateData.curMgi.Kismetgrade = result[0];
        mndUpdateData.curMgi.KismetEXP = result[1];
        mndUpdateData.curMgi.KismetValue = result[2];
        //升级数据排序
        mlistUpdate.Sort((int left, int right) =>
        {
            return right.CompareTo(left);
        });
        //删除数据
        foreach (int i in mlistUpdate)
        {
            DataMingGeHelper.deleteMinggeByID(mlistMingGe[i].ID);
            mlistMingGe.RemoveAt(i);
        }
        //重置LDGRID
        Transform tf = mLdGrid.transform;
        foreach (int index in mlistUpdate)
        {
            Transform childTf = tf.FindChild(Utils.getFourStrByZero(index));
            if (childTf != null)
            {
                childTf.FindChild("backGround").GetComponent<UIWidget>().color = Color.white;
            }
        }

        mlistUpdate.Clear();
        // The grid is resynced to the shortened list.
        ResetLdGrid();
        // The upgraded item and the other set-aside items sit in mlistTemp while the upgrade
        // screen is open, so they are added back to get the real count.
        mNowNum = mlistMingGe.Count + mlistTemp.Count;
        UpdateDanYaoNumber();
    }

    protected override void busiFinish(List<string> result)
    {
        // result[0] "0" means failure with the message in result[1]; otherwise both header entries
        // are stripped and the rest goes to the handler for mType.
        if (result[0].Equals("0"))
        {
            NdShowToast(result[1]);
        }
        else
        {
            result.RemoveRange(0, 2);
            switch (mType)
            {
                case DemandNeiDanType.GetData:
                    DisposeGetData(result);
                    break;
                case DemandNeiDanType.QuYuInfo:
                    DisposeQuYu(result);
                    break;
                case DemandNeiDanType.LianDan:
                    DisposeLianDan(result);
                    break;
                case DemandNeiDanType.LianDan10:
                    DisposeLianDan(result);
                    break;
                case DemandNeiDanType.DingJiLianDan:
                    DisposeDingJiLianDan(result);
                    break;
                case DemandNeiDanType.NDUpdate:
                    DisposeNdUpdate(result);
                    break;
            }
        }
    }

    private void DemandDingJi()
    {
        mType = DemandNeiDanType.DingJiLianDan;
        // Each request shows a progress indicator over the pool camera, except DemandGetData,
        // which InitLianDan pairs with showProcess(false).
        showProcess(true, mLdCameraTf);
        SendWCFRequest((int)IflyCommand.danyao, (int)DanYaoCommand.danYao_dingJiLianDan, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    /// <summary>
    /// 请求炼丹数据
    /// </summary>
    /// <param name="num">炼丹数量</param>
    private void DemandLianDan(int num = 1)
    {
        mType = DemandNeiDanType.LianDan;
        showProcess(true, mLdCameraTf);
        // The requested count is the only argument.
        string[] str = { num.ToString() };
        SendWCFRequest((int)IflyCommand.danyao, (int)DanYaoCommand.danYao_lianDan, Utils.str2Int(getGroupId()), getMacAddress(), str);
    }
    /// <summary>
    /// 获取丹药数据
    /// </summary>
    private void DemandGetData()
    {
        mType = DemandNeiDanType.GetData;
        SendWCFRequest((int)IflyCommand.danyao, (int)DanYaoCommand.danYao_getData, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    /// <summary>
    /// 获取区域信息
    /// </summary>
    private void DemandGetQuYu()
    {
        mType = DemandNeiDanType.QuYuInfo;
        showProcess(true, mLdCameraTf);
        SendWCFRequest((int)IflyCommand.danyao, (int)DanYaoCommand.danYao_quYuInfo, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    /// <summary>
    /// 内丹升级请求
    /// </summary>
    private void DemandMgiUpdate()
    {
        // An empty selection is refused before any request, which also keeps the Substring below
        // from getting a negative length.
        if (mlistUpdate.Count == 0)
        {
            showToast("至少选择一个内丹!", mLdCameraTf.gameObject);
            return;
        }
        mType = DemandNeiDanType.NDUpdate;
        showProcess(true, mLdCameraTf);
        string tempUdStr = string.Empty;
        foreach (int i in mlistUpdate)
        {
            // IDs are joined with commas and the last comma cut, so records with IDs 12 and 15
            // give "12,15"; the target's ID is sent first.
            tempUdStr += mlistMingGe[i].ID + ",";
        }
        tempUdStr = tempUdStr.Substring(0, tempUdStr.Length - 1);
        Debug.Log(tempUdStr);
        string[] str = { mndUpdateData.curMgi.ID, tempUdStr };
        SendWCFRequest((int)IflyCommand.danyao, (int)DanYaoCommand.danYao_mgiUpdate, Utils.str2Int(getGroupId()), getMacAddress(), str);
    }
    #endregion
    #region 声明的数据

    /// <summary>
    /// 玩家拥有的命格信息
    /// </summary>
    private List<MingGeInfo> mlistMingGe = new List<MingGeInfo>();
    /// <summary>
    /// Target and GenID records moved out while the upgrade screen is open; ndUpdateVisible(false)
    /// merges them back, and DisposeNdUpdate counts them in mNowNum.
    /// </summary>
    private List<MingGeInfo> mlistTemp = new List<MingGeInfo>();
    /// <summary>
    /// 保存需要升级的内丹
    /// </summary>
    private List<int> mlistUpdate = new List<int>();

    #endregion 声明的数据
}
