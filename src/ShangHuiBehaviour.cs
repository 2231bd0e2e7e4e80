/*
 * Runs a shop screen with three panels held in panel_zhaomu, panel_shangdian and panel_heishi,
 * which the tab buttons switch between. It wires every button to ButtonClick, which dispatches on
 * the clicked object's name. On each enable, InitView builds the view once and then restarts the
 * startDaoJishi coroutine, which counts down the miaocha array every second and redraws the
 * free-draw and pack-tab labels through RefreshDJSView. Draws and purchases send server requests
 * tagged with send_Type, and busiFinish routes each reply by that tag. ButtonClick leaves
 * zhaoMuType, needMoney and ReNum in fields that busiFinish reads later, so one reply must finish
 * before another request is made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 商会界面
/// </summary>
public class ShangHuiBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Read by InitView on each enable. Only while isNeedYindao is -1, InitView clears it and opens
    /// tab_heishi through the same path as a click on that tab.
    /// </summary>
    public static bool IsHeiShiTiaoZhuan = false;//由招财界面跳转到黑市界面
    private static float sinceTime = 0f;
    private GameObject shangdian_Grid; // 商店列表地图
    private GameObject heishi_Grid;//黑市大礼包列表
    private GameObject panel_zhaomu;//招募界面
    private GameObject panel_heishi;//黑市界面
    private GameObject panel_shangdian;//商店界面

    private IList<Dizi> have_ZMList = new List<Dizi>();//更新武将列表，用于招募获得界面
    private GameObject chouyici;//一抽
    private GameObject shilianchou;//十连抽
    private GameObject zhaomuDialog;
    private int sendType;
    private IList<GoodsInfo> mGoodsInfo = new List<GoodsInfo>();//道具列表
    private IList<GoodsInfo> mheishiInfo = new List<GoodsInfo>();//大礼包列表

    private Transform mTransform;
    private int sel_dizi_type;
    private string mBeforeTab = "Market_recruit";//点击切换选项时，保存
    private bool mIsChange = true;//是否点击切换了选项
    private int mSelectIndex = -1;//选中物品下标索引
    private bool IsInitFinish = false;
    private UIScrollView usvw;
    private TweenAnimation tanim;
    private TweenAnimation tanima;
    /// <summary>
    /// Tags the request now waiting for a reply. BUYLIBAO is used for both item and pack purchases,
    /// so both replies go through CheckBuyLiBao.
    /// </summary>
    public enum SEND_TYPE : int
    {
        NONE = 0,
        SHOWLIBAO = 1,
        SHOWDAOJU = 2,
        BUYLIBAO = 3,
        SHOUTU = 4,
    }
    /// <summary>
    /// Each request method sets this just before SendWCFRequest, and busiFinish switches on it. A
    /// second request sent before the first reply arrives overwrites the tag.
    /// </summary>
    private SEND_TYPE send_Type = SEND_TYPE.NONE;   

    private UIGrid mLiBaoGrid;
    private AutoFindWidget _item_afw;

    private GameObject shangdian_item;
    private GameObject heishi_item;
    /// <summary>
    /// Starts at 10, and OnEnable overwrites it from vipboxLevel. ButtonClick blocks the type-3
    /// single draw while getVip() is below it.
    /// </summary>
    private int vipLimit = 10;
    /// <summary>
    /// Single-draw prices indexed by zhaoMuType - 1. Index 0 is checked against getYinLiang and
    /// indexes 1 and 2 against getGold. RefreshDJSView also writes "10000" and "300" as literal
    /// text, so those labels must be kept in step with this array by hand.
    /// </summary>
    private int[] oneMoneyArrs = new int[] {10000, 300, 400};
    /// <summary>
    /// Ten-draw prices use the same indexing and are nine times the single prices: 10000*9=90000,
    /// 300*9=2700, 400*9=3600. Only btn_shi_1 and btn_shi_2 are wired, so index 2 is never reached
    /// through a button.
    /// </summary>
    private int[] tenMoneyArrs = new int[] {90000, 2700, 3600};

    private GameObject tab_heishi;
    private GameObject tab_zhaomu;
    private int zhaoMuType;
    private bool isneedPlayAnim = true;//标记是否需要播放切换面板动画
    private bool isOpenDjs;
    /// <summary>
    /// Filled in initGridView. Index 0 is the hint on the outer tab, 1 and 2 are the hints on the
    /// type-1 buttons, and 3 and 4 are the hints on the type-2 buttons. RefreshDJSView shows them
    /// and busiFinish hides them.
    /// </summary>
    private GameObject[] tishi_objs = new GameObject[5];
    /// <summary>
    /// RefreshDJSView writes the pack countdown into this label only while it is non-null, and sets
    /// it to null once that countdown reaches zero.
    /// </summary>
    [HideInInspector]
    public UILabel heishiLabel;
    /// <summary>
    /// Cached from miaocha.Length (3) in startDaoJishi. RefreshDJSView uses it as its loop bound,
    /// so it is only valid after the countdown has started.
    /// </summary>
    private int length;
    /// <summary>
    /// Caches the transform. Its name is later passed to the charge and item-detail screens as the
    /// view to return to.
    /// </summary>
    void Awake()
    {
        mTransform = this.transform;
    }

    /// <summary>
    /// Runs on every enable, so the VIP box level is re-read each time the screen is shown, not
    /// only on first load.
    /// </summary>
    void OnEnable()
    {
        vipLimit = Utils.str2Int(ApplicationData.MenPaiInfo.vipboxLevel);
        StartCoroutine(InitView());
    }

    /// <summary>
    /// Waits for the one-time build, then does the guide step, then starts the countdown. Its order
    /// matters: startDaoJishi fills miaocha, and IsFree and busiFinish read miaocha.
    /// </summary>
    IEnumerator InitView()
    {
        yield return StartCoroutine(InitViewByEnumerator());
        doThenLogic();
        // Stopping by name before starting again keeps a second enable from running two countdowns
        // that would each subtract a second per tick.
        this.StopCoroutine("startDaoJishi");
        this.StartCoroutine("startDaoJishi");
        isOpenDjs = true;
        // The forced switch to the pack tab also sets the toggle value, so the tab highlight
        // matches the panel that ButtonClick shows.
        if (ApplicationData.MenPaiInfo.isNeedYindao == -1 && IsHeiShiTiaoZhuan)
        {
            TabControllerBehaviour.TabUI.SetActive(true);
            IsHeiShiTiaoZhuan = false;
            tab_heishi.GetComponent<UIToggle>().value = true;
            ButtonClick(tab_heishi);
        }
    }

    /// <summary>
    /// IsInitFinish makes initView run once for the component's lifetime, even though OnEnable runs
    /// many times. The yield waits one frame before InitView continues.
    /// </summary>
    IEnumerator InitViewByEnumerator()
    {
        if (!IsInitFinish)
        {
            IsInitFinish = true;
            initView();
        }
        yield return 0;
    }

    /// <summary>
    /// Only guide steps 1 and 5 show their guide here. Any other SelectIndex does nothing.
    /// </summary>
    private void doThenLogic()
    {
        switch (XinShouYinDao.Instance.SelectIndex)
        {
            case 1:
			case 5:

                XinShouYinDao.Instance.show( XinShouYinDao.Instance.SelectIndex);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The grid nodes are found by global object name, so they must be unique and active in the
    /// scene when this runs. The two item prefabs are loaded here for rows that are created later.
    /// </summary>
    private void initView()
    {
        usvw = transform.GetComponentInChildren<UIScrollView>();

        // 获取商店列表地图节点s
        shangdian_Grid = GameObject.Find("grid_props");

        // 获取道具列表页面地图
        heishi_Grid = GameObject.Find("grid_packs");


        shangdian_item = Resources.Load<GameObject>("Prefabs/ZBH_daoju_item");
        heishi_item = Resources.Load<GameObject>("Prefabs/ZBH_libao_item");

        initGridView();
	}
    /// <summary>
    /// Every transform path here must exist, because Find returns null and the .gameObject access
    /// on null then throws. All tab buttons share the ButtonClick handler, which tells them apart
    /// by object name.
    /// </summary>
    private void initGridView()
    {
        // 招募，道具，黑市面板
        panel_zhaomu = transform.Find("shanghui/Market_recruit").gameObject;
        panel_shangdian = transform.Find("shanghui/Market_props").gameObject;
        panel_heishi = transform.Find("shanghui/Market_packs").gameObject;

        //选项
        tab_zhaomu = transform.Find("DQ_titleBack/tab_obj/Tab_0").gameObject;
        GameObject tab_1 = transform.Find("DQ_titleBack/tab_obj/Tab_1").gameObject;
        tab_heishi = transform.Find("DQ_titleBack/tab_obj/Tab_2").gameObject;
        GameObject btn_cz = transform.Find("DQ_titleBack/tab_obj/btn_cz").gameObject;

        GetEventListener(tab_zhaomu).onClick = ButtonClick;//招募
        GetEventListener(tab_1).onClick = ButtonClick;//商店
        GetEventListener(tab_heishi).onClick = ButtonClick;//大礼包
        GetEventListener(btn_cz).onClick = ButtonClick;//充值


        // This compares the string exactly, so only a level of "4" swaps the recruit_3 sprites.
        // Other values leave the default sprites showing.
        if (ApplicationData.MenPaiInfo.vipboxLevel == "4") //vip4以上再使用资格
        {
            panel_zhaomu.transform.Find("recruit_3/SpriteV4").gameObject.SetActive(true);
            panel_zhaomu.transform.Find("recruit_3/Sprite").gameObject.SetActive(false);
            panel_zhaomu.transform.Find("recruit_3/money_bg").gameObject.SetActive(false);
        }
        GameObject btn_look = panel_zhaomu.transform.Find("recruit_3/btn_look_3").gameObject;

        GetEventListener(btn_look).onClick = ButtonClick;
        GameObject btn_charge = GameObject.Find("btn_cz");
        GetEventListener(btn_charge).onClick = ButtonClick;


        // Index 0 holds the labels for the draw priced against getYinLiang, and index 1 holds
        // those priced against getGold. This order matches miaocha[0] and miaocha[1] in
        // RefreshDJSView.
        gold_lbls = new UILabel[] { GameObject.Find("yin_Label").GetComponent<UILabel>(), GameObject.Find("gold_Label").GetComponent<UILabel>() };
        djs_lbls = new UILabel[] { GameObject.Find("yin_time_Label").GetComponent<UILabel>(), GameObject.Find("time_Label").GetComponent<UILabel>() };

        gold_out_lbls = new UILabel[] { GameObject.Find("yin_Label_out").GetComponent<UILabel>(), GameObject.Find("gold_Label_out").GetComponent<UILabel>() };
        djs_out_lbls = new UILabel[] { GameObject.Find("yin_time_Label_out").GetComponent<UILabel>(), GameObject.Find("gold_time_Label_out").GetComponent<UILabel>() };

        tishi_objs[0] = TabControllerBehaviour.TabUI.transform.Find("Grid/Tab_5/tishi").gameObject;
        tishi_objs[1] = GameObject.Find("btn_look_1").transform.parent.Find("btn_look_1_Select").gameObject;
        tishi_objs[2] = GameObject.Find("btn_yi_1").transform.parent.Find("btn_yi_1_Select").gameObject;
        tishi_objs[3] = GameObject.Find("btn_look_2").transform.parent.Find("btn_look_2_Select").gameObject;
        tishi_objs[4] = GameObject.Find("btn_yi_2").transform.parent.Find("btn_yi_2_Select").gameObject;

        // Picks the sprite names for the recruit_2 headings. MakePixelPerfect then resizes each
        // sprite to its new image.
        if (!ApplicationData.MenPaiInfo.IsShouChouUseGold)
        {
            panel_zhaomu.transform.Find("recruit_2/zi_bg/zi_1").GetComponent<UISprite>().spriteName = "zi_jin_10chou";
            panel_zhaomu.transform.Find("recruit_2/zi_bg/zi_2/zi_2_1").GetComponent<UISprite>().spriteName = "zi_dijirenwu";
        }
        else
        {
            panel_zhaomu.transform.Find("recruit_2/zi_bg/zi_1").GetComponent<UISprite>().spriteName = "shilianchou";
            panel_zhaomu.transform.Find("recruit_2/zi_bg/zi_2/zi_2_1").GetComponent<UISprite>().spriteName = "zi_yingxiong";
        }
        panel_zhaomu.transform.Find("recruit_2/zi_bg/zi_1").GetComponent<UISprite>().MakePixelPerfect();
        panel_zhaomu.transform.Find("recruit_2/zi_bg/zi_2/zi_2_1").GetComponent<UISprite>().MakePixelPerfect();
        // For i = 1..3 this wires btn_yi_1..3, but only btn_shi_1 and btn_shi_2, so type 3 has no
        // ten-draw button. ButtonClick reads the trailing digit of each name back as zhaoMuType.
        for (int i = 1; i <= 3; i++)
        {
            if (i != 3)
            {
                GameObject btn_shi = GameObject.Find("btn_shi_" + i);
                GetEventListener(btn_shi).onClick = ButtonClick;
            }

            GameObject btn_yi = GameObject.Find("btn_yi_" + i);
            GetEventListener(btn_yi).onClick = ButtonClick;
        }

        GameObject back_btn = GameObject.Find("DQ_titleBack/right_btn/btn_back");
        GetEventListener(back_btn).onClick = ButtonClick;

        panel_shangdian.SetActive(false);
        panel_heishi.SetActive(false);
        // && binds tighter than ||. Below VIP 9, the tab shows only while HeiShiOpenLastTime is
        // between 0 and 10000, both ends excluded: for example VIP 5 with 3600 shows it, and VIP 5
        // with 0 hides it. At VIP 9 or higher it always shows.
        tab_heishi.SetActive(getVip() < 9 && ApplicationData.MenPaiInfo.HeiShiOpenLastTime > 0 && ApplicationData.MenPaiInfo.HeiShiOpenLastTime < 10000 || getVip() >= 9);
    }


    /// <summary>
    /// 添加道具信息
    /// </summary>
    /// <param name="item">GOBJ</param>
    /// <param name="id">道具ID</param>
    /// <param name="num">道具数量</param>
    /// <param name="flag">是否面板赋值</param>
    private void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null)
    {
        // The runtime type of the returned info picks the branch. A type that matches none of the
        // six branches leaves the item as it was. The item must have the icon, num_bg/num_lbl,
        // suipian, vip_kuang/black_bg, kuang and name children.
        var info = Utils.GetOrAddCommonInfo(id, num, flag, only_ID, only_GenCodeID);
        var mTr = item.transform;
        var icon = mTr.Find("icon").GetComponent<UISprite>();
        var numLbl = mTr.Find("num_bg/num_lbl").GetComponent<UILabel>();
        var num_bg = mTr.Find("num_bg").gameObject;
        var suipian = mTr.Find("suipian").gameObject;
        var vipSprite = mTr.Find("vip_kuang").GetComponent<UISprite>();
        var vipBGSprite = mTr.Find("vip_kuang/black_bg").GetComponent<UISprite>();
        UISprite kuangSprite = mTr.Find("kuang").GetComponent<UISprite>();
        UILabel nameLbl = mTr.Find("name").GetComponent<UILabel>();
        if (info is GoodsInfo)
        {
            suipian.SetActive(false);
            num_bg.SetActive(false);
            vipSprite.gameObject.SetActive(false);

            GoodsInfo goods = info as GoodsInfo;
            SetImage(icon, Good_IconAtlas, goods.ImageID);
            setEquKuangSprite(kuangSprite, info);
            nameLbl.text = goods.name;
        }
        else if (info is EquInfo)
        {

            EquInfo temp = info as EquInfo;
            SetImage(icon, Equ_IconAtlas, temp.EquID);
            suipian.SetActive(false);
            num_bg.SetActive(false);
            vipSprite.gameObject.SetActive(false);

            setEquKuangSprite(kuangSprite, info);
            nameLbl.text = temp.EquName;
        }
        else if (info is EquDuanZaoInfo)
        {
            EquDuanZaoInfo equ_duanzao = info as EquDuanZaoInfo;
            // The icon and frame come from the base equipment record keyed by resultEquId, so that
            // id must exist in Equ_Base_Dics or the indexer throws.
            EquInfo base_info = DBData.Equ_Base_Dics[equ_duanzao.resultEquId];
            SetImage(icon, Equ_IconAtlas, base_info.EquID);
            suipian.SetActive(false);
            num_bg.SetActive(false);
            vipSprite.gameObject.SetActive(false);

            setEquKuangSprite(kuangSprite, base_info);
            // This adds a copy of the icon as a 75x75 background and then raises the real icon's
            // depth by 3 so it draws over the copy. Filling the same item twice adds another
            // background each time.
            UISprite bg = NGUITools.AddChild(mTr.gameObject, icon.gameObject).GetComponent<UISprite>();
            SetImage(bg, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg");
            bg.height = bg.width = 75;
            icon.depth += 3;
            nameLbl.text = equ_duanzao.name;
        }
        else if (info is Dizi)
        {
            Dizi dizi = info as Dizi;
            SetImage(icon, Gen_IconAtlas, dizi.ImageID);
            suipian.SetActive(false);
            num_bg.SetActive(false);
            kuangSprite.gameObject.SetActive(false);
            vipSprite.gameObject.SetActive(true);

            nameLbl.text = dizi.GenName;

            // Players with VIP above 0 get the vip_kuang_rank_ frame at 90 wide, and others get
            // kuang_rank_ at 85. The rank is added to the sprite name as a suffix.
            if (getVip() > 0)
            {
                vipSprite.spriteName = "vip_kuang_rank_" + dizi.GenRank;
                kuangSprite.height = vipSprite.width = 90;
            }
            else
            {
                vipSprite.spriteName = "kuang_rank_" + dizi.GenRank;
                kuangSprite.height = vipSprite.width = 85;
            }
        }
        else if (info is HunPoInfo)
        {
            // Only this branch and the QiangInfo branch show the num text and the suipian marker.
            // The portrait comes from the base record of SoulGenID.
            HunPoInfo hfinfo = info as HunPoInfo;
            Dizi dizi = DBData.Dizi_Base_Dics[hfinfo.SoulGenID];
            SetImage(icon, Gen_IconAtlas, dizi.ImageID);
            suipian.SetActive(true);
            num_bg.SetActive(true);
            numLbl.text = num;
            kuangSprite.gameObject.SetActive(false);
            vipSprite.gameObject.SetActive(true);

            nameLbl.text = dizi.GenName;

            if (getVip() > 0)
            {
                vipSprite.spriteName = "vip_kuang_rank_" + dizi.GenRank;
                kuangSprite.height = vipSprite.width = 90;
            }
            else
            {
                vipSprite.spriteName = "kuang_rank_" + dizi.GenRank;
                kuangSprite.height = vipSprite.width = 85;
            }
        }
        else if (info is QiangInfo)
        {
            QiangInfo qiangInfo = info as QiangInfo;
            EquInfo equ = DBData.Equ_Base_Dics[qiangInfo.id];
            SetImage(icon, Equ_IconAtlas, equ.EquID);
            nameLbl.text = equ.EquName;

            suipian.SetActive(true);
            num_bg.SetActive(true);
            numLbl.text = num;
            vipSprite.gameObject.SetActive(false);

            setEquKuangSprite(kuangSprite, equ);
        }
    }

    private int[] miaocha;
    private UILabel[] gold_lbls;
    private UILabel[] gold_out_lbls;
    private UILabel[] djs_lbls;
    private UILabel[] djs_out_lbls;
    /// <summary>
    /// check免费开启，true表示可以开启免费，false表示正在倒计时，还没到时间
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsFree(int type)
    {
        if (type == 1)
            return miaocha[0] <= 0 && ApplicationData.MenPaiInfo.LastMianFeiCount > 0;
        else
            return miaocha[type - 1] <= 0;
    }

    /// <summary>
    /// Nothing shown sets this to false, so the countdown loop ends only when the coroutine is
    /// stopped.
    /// </summary>
    private bool djs_flag = true;

    /// <summary>
    /// For each timed draw, remaining seconds = cooldown + 30 - seconds since the last free draw.
    /// Example: a 600 cooldown with 200 seconds elapsed gives 600+30-200 = 430. An elapsed value of
    /// -1 means 0 (free now). Any other negative value leaves the starting 0.
    /// </summary>
    private IEnumerator startDaoJishi()
    {
        long lastShouTuTime = Utils.getMiaoTime(ApplicationData.MenPaiInfo.lastshouTuTime);
        long serverNowTime = Utils.getServerTimeNow();
        long lastshouTuTime_Yin = Utils.getMiaoTime(ApplicationData.MenPaiInfo.lastshouTuTime_Yin);
        // Index 0 uses lastshouTuTime_Yin and index 1 uses lastshouTuTime, matching shijianCha[0]
        // and shijianCha[1]. The long differences are cast to int.
        int[] BetweenTimes = new[] { (int)(serverNowTime - lastshouTuTime_Yin), (int)(serverNowTime - lastShouTuTime) };
        // The third slot counts down the pack tab's remaining time. At VIP 9 or higher it starts
        // at 0 and RefreshDJSView never hides the tab.
        int heishiTime = getVip() >= 9 ? 0 : ApplicationData.MenPaiInfo.HeiShiOpenLastTime;
        miaocha = new[] { 0, 0, heishiTime };
        length = miaocha.Length;

        for (int i = 0; i < length; i++)
        {
            if (i != 2)
            {
                if (BetweenTimes[i] == -1)
                    miaocha[i] = 0;
                else if (BetweenTimes[i] >= 0)
                    miaocha[i] = shijianCha[i] + 30 - BetweenTimes[i];
            }
        }

        // Each tick subtracts one before redrawing, so the first value shown is one less than the
        // value computed above.
        while (djs_flag)
        {
            for (int i = 0; i < length; i++)
                miaocha[i] -= 1;

            RefreshDJSView(miaocha);
            yield return new WaitForSeconds(1);
        }            
    }

    /// <summary>
    /// Cooldowns in seconds, since miaocha drops by one per second: 600 is ten minutes and 172800
    /// is 48 hours.
    /// </summary>
    private static int[] shijianCha = new int[] { 600, 172800 };
    /// <summary>
    /// values is miaocha itself, so setting values[0] to 0 when no free draws are left also changes
    /// the shared timer. Index 0 then stays at or near zero and shows the used-up text instead of a
    /// countdown.
    /// </summary>
    private void RefreshDJSView(int[] values)
    {
        if (ApplicationData.MenPaiInfo.LastMianFeiCount <= 0)
            values[0] = 0;
        for (int i = 0; i < length; i++)
        {
            // Once the pack time runs out below VIP 9, the tab and panel are hidden. If that panel
            // was open, the recruit panel is shown and its toggle is selected so the view is not
            // left blank. This repeats every tick after expiry.
            if (i == 2)//黑市
            {
                if (values[i] <= 0)
                {
                    if (getVip() < 9)
                    {
                        if (panel_heishi.activeSelf)
                        {
                            panel_zhaomu.SetActive(true);
                            tab_zhaomu.GetComponent<UIToggle>().value = true;
                        }
                        tab_heishi.SetActive(false);
                        panel_heishi.SetActive(false);
                    }                        
                    heishiLabel = null;
                }
                else if (heishiLabel != null)
                {
                    // getEndDate returns hours, minutes and seconds in that order, and they are
                    // joined with colons for the pack label.
                    int[] str = Utils.getEndDate(values[i]);
                    int hour = str[0];
                    int minute = str[1];
                    int second = str[2];
                    heishiLabel.text = Utils.addZero(hour) + ":" + Utils.addZero(minute) + ":" + Utils.addZero(second);
                }
            }
            else//钱币和灵石
            {
                // A value at or below zero means the draw is free. Both the inner and the outer
                // copy of each label are written so they always match.
                if (values[i] <= 0)//免费
                {
                    djs_out_lbls[i].text = djs_lbls[i].text = string.Empty;
                    if (i == 0)
                    {
                        if (ApplicationData.MenPaiInfo.LastMianFeiCount <= 0)
                        {
                            djs_out_lbls[i].text = djs_lbls[i].text = "今日免费次数已用完";
                            gold_out_lbls[i].text = gold_lbls[i].text = "10000";
                        }
                        else
                        {
                            // Shows LastMianFeiCount out of 5 free draws for this type.
                            djs_out_lbls[i].text = djs_lbls[i].text = "今日免费次数(" + ApplicationData.MenPaiInfo.LastMianFeiCount + "/5)";
                            gold_out_lbls[i].text = gold_lbls[i].text = "本次免费";
                            // Hints show only while isNeedYindao is -1. Checking activeSelf first
                            // avoids calling SetActive every tick, and the hint at index 1 gates
                            // its partner at index 2.
                            if (ApplicationData.MenPaiInfo.isNeedYindao == -1)
                            {
                                if (!tishi_objs[0].activeSelf)
                                    tishi_objs[0].SetActive(true);
                                if (!tishi_objs[1].activeSelf)
                                {
                                    tishi_objs[1].SetActive(true);
                                    tishi_objs[2].SetActive(true);
                                }
                            }
                        }  
                    }
                    else
                    {
                        gold_out_lbls[i].text = gold_lbls[i].text = "本次免费";
                        if (ApplicationData.MenPaiInfo.isNeedYindao == -1)
                        {
                            if (!tishi_objs[0].activeSelf)
                                tishi_objs[0].SetActive(true);
                            if (!tishi_objs[3].activeSelf)
                            {
                                tishi_objs[3].SetActive(true);
                                tishi_objs[4].SetActive(true);
                            }
                        }
                    }
                }
                else//倒计时
                {
                    // While counting down, this shows the time left with the suffix text and the
                    // paid price for each type.
                    int[] str = Utils.getEndDate(values[i]);          
                    int hour = str[0];
                    int minute = str[1];
                    int second = str[2];
                    djs_out_lbls[i].text = djs_lbls[i].text = Utils.addZero(hour) + ":" + Utils.addZero(minute) + ":" + Utils.addZero(second) + "后免费";
                    if (i == 0)
                        gold_out_lbls[i].text = gold_lbls[i].text = "10000";
                    else
                        gold_out_lbls[i].text = gold_lbls[i].text = "300";
                }
            }
        }

    }


    /// <summary>
    /// 按钮点击类
    /// </summary>
    /// 参数：点击的按钮GameObject
    public void ButtonClick(GameObject go)
    {
        string goName = go.name;
        if (goName.Contains("btn_shi_"))
        {
            zhaoMuType = Utils.str2Int(goName.Split('_')[2]);
            needMoney = tenMoneyArrs[zhaoMuType - 1];
            // Ten-draws are never free. Type 1 is priced against getYinLiang and offers the buy
            // dialog when short; other types are priced against getGold and show a toast when
            // short.
            if (zhaoMuType != 1)
            {
                if (getGold() >= needMoney)
                    shouDizi(10, true);
                else
                    showToast("灵石不足，请充值！");        
            }
            else
            {
                if (getYinLiang() >= needMoney)
                    shouDizi(10, true);
                else
                    ShowBuyYinLiangDialog(null, "元宝不足,是否使用招财购买元宝?");
            }
        }
        else if (goName.Contains("btn_yi_"))
        {
            zhaoMuType = Utils.str2Int(goName.Split('_')[2]);
            needMoney = oneMoneyArrs[zhaoMuType - 1];
            switch (zhaoMuType)
            {
                // Type 1 tries a free draw first, then a paid draw if getYinLiang covers the
                // price, and otherwise offers the buy dialog.
                case 1:
                    if (IsFree(zhaoMuType))
                        shouDizi(1, false);
                    else if (getYinLiang() >= needMoney)
                        shouDizi(1, true);
                    else
                        ShowBuyYinLiangDialog(null, "元宝不足,是否使用招财购买元宝?");
                    break;
                case 2:
                    if (IsFree(zhaoMuType))
                        shouDizi(1, false);
                    else if (getGold() >= needMoney)
                        shouDizi(1, true);
                    else
                        showToast("灵石不足，请充值！");
                    break;
                // Type 3 has no free path and is refused below vipLimit before gold is even
                // checked.
                case 3://vip10
                    if (getVip() < vipLimit)
                    {
                        showToast("英雄宝箱vip" + vipLimit + "开启!");
                        return;
                    }
                    if (getGold() < needMoney)
                        showToast("灵石不足，请充值！");
                    else
                        shouDizi(1, true);
                    break;
            }
        }
        else
        {
            switch (goName)
            {
                // Each tab turns off the other two panels so that exactly one panel is visible.
                case "Tab_0":
                    panel_shangdian.SetActive(false);
                    panel_heishi.SetActive(false);
                    panel_zhaomu.SetActive(true);
                    break;
                case "Tab_1":
                    panel_zhaomu.SetActive(false);
                    panel_heishi.SetActive(false);
                    panel_shangdian.SetActive(true);
                    break;
                case "Tab_2":	//黑市
                    panel_zhaomu.SetActive(false);
                    panel_shangdian.SetActive(false);
                    panel_heishi.SetActive(true);
                    break;
                case "btn_cz":
                    // Stores this screen's name so the charge screen can return here.
                    ChongZhiBehaviour.toviewName = mTransform.name;
                    BaseMonoBehaviour.toSceneView("ZBH_ChongZhi_UI", false);
                    break;
                case "btn_back":
                    //选项界面
                    TabControllerBehaviour.ToTabView(0);
                    break;
                case "wupin":
                    GoodsInfoXQBehaviour.backView = mTransform.name;
                    // The clicked object's parent must be named with an index into mGoodsInfo.
                    GoodsInfoXQBehaviour.show_goodsInfo = mGoodsInfo[Utils.str2Int(go.transform.parent.name)];
                    BaseMonoBehaviour.toSceneView("DQ_GoodsXiangQing", false);
                    break;
                case "btn_look_3":
                    ShowHeroDialog();
                    break;
            }
        }
    }

    /// <summary>
    /// Set as the click handler of the single-draw view, so a click anywhere on it closes it.
    /// </summary>
    public void OnTestPerb(GameObject go)
    {
        Destroy(zhaomuDialog);
    }

    /// <summary>
    /// Written by ButtonClick and read by busiFinish, which passes it to setYinliang or setGold for
    /// a paid draw.
    /// </summary>
    private int needMoney;
    private int ReNum;

    /// <summary>
    /// Sends the count, the type, and "1" for a paid draw or "0" for a free one. Type-1 paid draws
    /// also send "1", even though they are priced against getYinLiang. The reply reaches busiFinish
    /// under SHOUTU.
    /// </summary>
    private void shouDizi(int ReNum, bool IsGold)
    {
        this.ReNum = ReNum;

        send_Type = SEND_TYPE.SHOUTU;
        showProcess();
        string[] param = new string[] { ReNum + "", zhaoMuType + "", IsGold ? "1": "0"};
        SendWCFRequest(ServiceType.SHOP_3, 2, Utils.str2Int(getGroupId()), getMacAddress(), param);
    }


    //保存个当前获得的弟子List,用于界面展示(如果10连抽显示在grid中，如果1抽显示在弹出界面中)
	protected override void busiFinish(List<string> result)
	{
        have_ZMList.Clear();
        switch (send_Type)
        {
            case SEND_TYPE.SHOUTU:
                // The first else binds to the inner free check and the second else binds to this
                // type check. So type 1 is either free or passed to setYinliang, and every other
                // type is either free or passed to setGold.
                if (zhaoMuType == 1)//银两
                    if (zhaoMuType == 1 && ReNum == 1 && IsFree(zhaoMuType))
                    {
                        // The count is reduced first, and the timer resets to 630 only if free
                        // draws remain. Example: 3 goes to 2 and the timer resets; 1 goes to 0
                        // with no reset, and RefreshDJSView then shows the used-up text.
                        if ((--ApplicationData.MenPaiInfo.LastMianFeiCount) > 0)
                        {
                            miaocha[0] = shijianCha[0] + 30;
                            ApplicationData.MenPaiInfo.lastshouTuTime_Yin = Utils.getDetailDateTimeByMillisecond(Utils.getServerTimeMilliSecondNow());
                        }
                        tishi_objs[0].SetActive(ApplicationData.MenPaiInfo.isNeedYindao == -1 && ApplicationData.MenPaiInfo.IsKaiBaoXiangTishi);
                        tishi_objs[1].SetActive(false);
                        tishi_objs[2].SetActive(false);
                    }
                    else
                        this.setYinliang(needMoney, false);
                else//灵石
                    if (zhaoMuType == 2 && ReNum == 1 && IsFree(zhaoMuType))
                    {
                        // The type-2 free draw restarts its timer at 172830 and records the server
                        // time as the new last free draw.
                        miaocha[1] = shijianCha[1] + 30;
                        ApplicationData.MenPaiInfo.lastshouTuTime = Utils.getDetailDateTimeByMillisecond(Utils.getServerTimeMilliSecondNow());
                        tishi_objs[0].SetActive(ApplicationData.MenPaiInfo.isNeedYindao == -1 && ApplicationData.MenPaiInfo.IsKaiBaoXiangTishi);
                        tishi_objs[3].SetActive(false);
                        tishi_objs[4].SetActive(false);
                    }
                    else
                    {
                        this.setGold(needMoney, false);
                        // The type-3 draw is started from the dialog opened by ShowHeroDialog,
                        // which is closed here.
                        if (zhaoMuType == 3)//黑市招募界面在当前界面关闭
                        {
                            closeDlgDialog(null);
                        }
                    }

                // When guide step 3 is active, a successful draw reports back to the guide.
                if (XinShouYinDao.Instance.SelectIndex == 3)
                {
                    XinShouYinDao.Instance.SendZhiYinResquest();
                }
                // The result is shown by an animation prefab added under this object, which gets
                // the type and the goods string from result[2].
                TweenZhaoMuAnim tween = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Prefabs/DQ_ZhaoMuBaoxiangAnim")).GetComponent<TweenZhaoMuAnim>();
                tween.zhaoMuType = zhaoMuType;
                tween.goods_str = result[2];
                tween.PlayZhaoMuAnim();

                break;
            case SEND_TYPE.SHOWDAOJU:
                AcceptGoodsInfo(result);
                break;
            case SEND_TYPE.SHOWLIBAO:
                AcceptLiBaoInfo(result);
                break;
            case SEND_TYPE.BUYLIBAO:
                CheckBuyLiBao(result);
                break;
        }
	}

    /// <summary>
    /// Expects '*'-separated parts: id, code, image id. Replies with fewer than three parts add
    /// nothing to have_ZMList.
    /// </summary>
    private void busiOnceShouTu(string result)
    {
        string[] genInfo = result.Split('*');
        if (genInfo != null && genInfo.Length > 2)
        {
            string gen_id = genInfo[0];
            string gen_code = genInfo[1];
            string gen_Imageid = genInfo[2];

            Dizi dizi = Utils.getOrAddDizi(gen_id, gen_Imageid, gen_code, true);
            have_ZMList.Add(dizi);
        }
    }

    /// <summary>
    /// Loads the inner background texture chosen by the rank suffix.
    /// </summary>
    public static void setKuangBackgroud_Inner(UITexture img, string level)
    {
        img.mainTexture = (Texture)Resources.Load("S_Images/public_Pic/zr_genbg_" + level, typeof(UITexture));
    }
    /// <summary>
    /// Loads the outer frame texture chosen by the rank suffix.
    /// </summary>
    public static void setKuangBackground_Out(UITexture kuang, string level)
    {
        kuang.mainTexture = (Texture)Resources.Load("S_Images/public_Pic/zr_bg_" + level, typeof(UITexture));
    }
    /// <summary>
    /// Closes any open result view before building the single-draw view from the Dizi's rank, name
    /// and large image.
    /// </summary>
    void TestPerb(Dizi dizi)
    {
        closeDialog(zhaomuDialog);
        zhaomuDialog = (GameObject)Instantiate(Resources.Load("Prefabs/ZBH_ZhaoMu_UI"));
        addChildToParent(gameObject, zhaomuDialog);
        GetEventListener(zhaomuDialog).onClick = OnTestPerb;

        Transform tempTransform = zhaomuDialog.transform;
        Transform tempTransform1 = tempTransform.transform.FindChild("Recruit");
        Transform tempTransform2 = tempTransform1.transform.FindChild("middle");
        Transform tempTransform3 = tempTransform2.transform.FindChild("person_texiao");

        UITexture Texture_bg = tempTransform3.FindChild("Texture_bg").GetComponent<UITexture>();
        UITexture purple = tempTransform3.FindChild("purple_bg").GetComponent<UITexture>();
        UITexture person_bg = tempTransform3.FindChild("person_bg").GetComponent<UITexture>();
        UILabel personName = tempTransform3.FindChild("person_name").GetComponent<UILabel>();
        UILabel pinzhi = tempTransform3.FindChild("pinzhi").GetComponent<UILabel>();

        pinzhi.text = Utils.getRankStr(dizi.GenRank);
        personName.text = dizi.GenName;
        setKuangBackgroud_Inner(purple, dizi.GenRank);
        setKuangBackground_Out(Texture_bg, dizi.GenRank);

        person_bg.mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/" + dizi.ImageID);
    }

    /// <summary>
    /// Fills one slot per entry in have_ZMList, using person1 to personN, so the prefab must have
    /// at least as many slots as there are results.
    /// </summary>
    void showTenChouView()
    {
        closeDialog(zhaomuDialog);
        zhaomuDialog = (GameObject)Instantiate(Resources.Load("Prefabs/ZBH_ShiLianChou_UI"));
        addChildToParent(gameObject, zhaomuDialog);
        Vector3 labelStartPos = new Vector3(-3f, -76f, 0f);
        for (int i = 0, len = have_ZMList.Count; i < len; i++)
        {
            UILabel personName = zhaomuDialog.transform.Find("Recriut/middle/person" + (i + 1) + "/Label").GetComponent<UILabel>();
            personName.transform.localPosition = labelStartPos;
            personName.text = have_ZMList[i].GenName;

            UITexture kuangBack = zhaomuDialog.transform.Find("Recriut/middle/person" + (i + 1) + "/texture_bg").GetComponent<UITexture>();
            setKuangBackground_Out(kuangBack, have_ZMList[i].GenRank);
            UITexture gen = zhaomuDialog.transform.Find("Recriut/middle/person" + (i + 1) + "/gen").GetComponent<UITexture>();
            gen.mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/" + have_ZMList[i].ImageID);
        }
    }

    /// <summary>
    /// Opens the hero dialog and fills four slots from the first four ids in RenmenGenIds, so that
    /// list must hold at least four ids. Its btn_yi_3 starts the type-3 draw through ButtonClick.
    /// </summary>
    private void ShowHeroDialog()
    {
        Transform box = showDialog("ZENRIDEX_Hero", "Prefabs/", true).transform;
        string[] heroArr = ApplicationData.MenPaiInfo.RenmenGenIds.Split(',');
        for (int i = 0; i < 4; i++)
        {
            GameObject temp = box.Find("Auto/bg_title/bg_texture/bg_kuang/Item_remen_" + i).gameObject;
            addGetgoodsItemValue(temp, heroArr[i], "1");
            // The id is copied into a variable declared inside the loop because a for loop
            // variable is shared across iterations. A lambda that read heroArr[i] would see i as 4
            // when clicked.
            var hid = heroArr[i];
            GetEventListener(temp).onClick = (go) =>
            {
                showInfoDialog(hid, string.Empty);
            };
        }
        GetEventListener(box.Find("Auto/bg_title/bg_texture/btn_yi_3").gameObject).onClick = ButtonClick;
        GetEventListener(box.Find("Auto/bg_title/exit_btn").gameObject).onClick = (go) => closeDlgDialog(null);
    }
    #region 商城黑市信息获取展示
    private void BegainShowGoods()
    {
        GetDaojuInfo();
    }

    /// <summary>
    /// 获取道具信息
    /// </summary>
    void GetDaojuInfo()
    {
        showProcess();
        send_Type = SEND_TYPE.SHOWDAOJU;
		SendWCFRequest(ServiceType.SHOP_1, 7, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    /// <summary>
    /// 购买道具
    /// </summary>
    private void BuyDaojuInfo(int GoodsID, int GoodsNum)
    {
        showProcess();
        send_Type = SEND_TYPE.BUYLIBAO;
       string[] param=new string[]{GoodsID.ToString(),GoodsNum.ToString()};
       SendWCFRequest(ServiceType.SHOP_1,8,Utils.str2Int(getGroupId()),getMacAddress(),param);
    }

    /// <summary>
    /// 接收道具信息
    /// </summary>
    /// <param name="result"></param>
    private void AcceptGoodsInfo(IList<string> result)
    {
    }

    /// <summary>
    /// The row index is read from the parent's name, and the price is checked against gold before
    /// the purchase dialog opens. sel_obj is kept so that UpdateGoodsNum can find the row later.
    /// </summary>
    public void OnBuyGoods(GameObject go)
    {
        sel_obj = go;
        mSelectIndex = Utils.str2Int(go.transform.parent.name);
         if (mGoodsInfo[mSelectIndex].GoodsPrice <= getGold())
         {
             GameObject buyDialog = showDialog("ZBH_Buy_Success", "Prefabs/", true);
             buyDialog.GetComponent<buy_goods>().SelectGoods = mGoodsInfo[mSelectIndex];
             buyDialog.GetComponent<buy_goods>().Source = gameObject;
         }
         else
             showToast("主公灵石不足，赶快去充值吧！");
    }

    /// <summary>
    /// Writes the new count into the wenzhi/numlbl label beside sel_obj, so it needs OnBuyGoods to
    /// have run first.
    /// </summary>
    public void UpdateGoodsNum(GoodsInfo info) {
        sel_obj.transform.parent.transform.FindChild("wenzhi/numlbl").GetComponent<UILabel>().text = "数量:" + info.GoodsNum;
    }


    /// <summary>
    /// 获取黑市信息
    /// </summary>
    void GetLiBaoInfo()
    {
        send_Type = SEND_TYPE.SHOWLIBAO;
        showProcess();
        SendWCFRequest(ServiceType.SHOP_1, 5, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    /// <summary>
    /// 购买礼包
    /// </summary>
    /// <param name="GoodsId"></param>
    void BuyLiBaoInfo(string GoodsId)
    {
        Debug.Log(GoodsId);
        send_Type = SEND_TYPE.BUYLIBAO;
        showProcess();
        string[] param = new[] { GoodsId };
        SendWCFRequest(ServiceType.SHOP_1, 6, Utils.str2Int(getGroupId()), getMacAddress(), param);
    }

    /// <summary>
    /// 显示礼包信息
    /// </summary>
    /// <param name="result"></param>
    void AcceptLiBaoInfo(IList<string> result)
    {
        if (mheishiInfo.Count != 0)
        {
            mLiBaoGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            mLiBaoGrid.Reposition();
        }
        else
        {
            Dictionary<string, GoodsInfo> allGoods = GoodsHelper.get_Base_GoodsDics();
            for (int i = 2; i < result.Count; i++)
            {
                if (allGoods.ContainsKey(result[i]))
                {
                    mheishiInfo.Add(allGoods[result[i]]);
                }
            }

            for (int i = 0; i < mheishiInfo.Count; i++)
            {
                GameObject item = Instantiate(heishi_item) as GameObject;
                addChildToParent(mLiBaoGrid.gameObject, item);
                // Each row is named from its index so CheckLibaoInfo and OnBuyLiBao can read the
                // index back with str2Int on the parent's name. These names stay valid after a
                // bought row is destroyed.
                item.name = Utils.getFourStrByZero(i);
                item.transform.FindChild("xianshi").FindChild("libao_mc").GetComponent<UILabel>().text = mheishiInfo[i].name;
                item.transform.FindChild("xianshi").FindChild("libao_ms").GetComponent<UILabel>().text = mheishiInfo[i].explain;
                item.transform.FindChild("xianshi").FindChild("jiage/lbl").GetComponent<UILabel>().text = mheishiInfo[i].GoodsPrice.ToString();
                SetImage(item.transform.FindChild("Sprite/libao").GetComponent<UISprite>(), Good_IconAtlas, mheishiInfo[i].ImageID, true);
                GameObject iconeve = item.transform.FindChild("Sprite").gameObject;
                GetEventListener(iconeve).onClick = CheckLibaoInfo;
                GameObject buyeve = item.transform.FindChild("btn_buy").gameObject;
                GetEventListener(buyeve).onClick = OnBuyLiBao;
            }
            mLiBaoGrid.Reposition();
        }
        
        TweenAnimation tw = mLiBaoGrid.gameObject.GetComponent<TweenAnimation>();
        if (tw == null)
            tw = mLiBaoGrid.gameObject.AddComponent<TweenAnimation>();
        tw.Play(true, true);
    }

    /// <summary>
    /// 点击展示物品的详情
    /// 创建物品详情
    /// 参数:物品名
    /// </summary>
    public void CheckLibaoInfo(GameObject go)
    {
        GoodsInfo info = mheishiInfo[Utils.str2Int(go.transform.parent.name)];
        GameObject goodsListDialog = showDialog("DQ_GoodsList_dialog", "Prefabs/", true);
        GoodListBehaviour gl = goodsListDialog.GetComponent<GoodListBehaviour>();
        // For names containing "VIP", the level is what remains after removing "VIP" and the
        // suffix: for example "VIP3" followed by the suffix gives 3.
        bool isVipLiBao = info.name.Contains("VIP");
        if (!isVipLiBao)
            gl.IsLiBao = false;
        else
            gl.vip = Utils.str2Int(info.name.Replace("VIP","").Replace("礼包", ""));
        gl.IsLiBao = true;
        gl.IsVipLiBao = isVipLiBao;

        gl.showGoodDialog(info.goodsValue, false);
    }

    /// <summary>
    /// 检测购买礼包信息
    /// </summary>
    /// <param name="result"></param>
    private void CheckBuyLiBao(IList<string> result)
    {
        if (result[0].Equals("1"))
        {
            showToast("购买成功");
            DestroyImmediate(sel_libaoItem);
            mLiBaoGrid.Reposition();
            GoodsHelper.UpDateGoodsByChangeNum(mheishiInfo[mSelectIndex].ID, 1, true);
        }
        else
            showToast(result[1]);
    }

    private GameObject sel_obj;
    private GameObject sel_libaoItem;

    /// <summary>
    /// Checks gold first and then the VIP level required by GVIP, and stops with a toast if either
    /// fails. The row is remembered so CheckBuyLiBao can remove it after a successful purchase.
    /// </summary>
    public void OnBuyLiBao(GameObject go)
    {
        mSelectIndex = Utils.str2Int(go.transform.parent.name);
        if (mheishiInfo[mSelectIndex].GoodsPrice > getGold())
        {
            showToast("灵石不足，快去充值吧！");
            return;
        }
        if (getVip() < Convert.ToInt32(mheishiInfo[mSelectIndex].GVIP))
        {
            showToast("VIP等级不足，快去充值吧！");
            return;
        }
        sel_libaoItem = go.transform.parent.gameObject;
        BuyLiBaoInfo(mheishiInfo[mSelectIndex].ID);
    }
    #endregion
}
