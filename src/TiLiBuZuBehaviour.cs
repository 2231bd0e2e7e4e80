/*
 * Shows a confirmation popup whose text, buttons and server requests depend on a BuZuType, and
 * reports the outcome through an optional string callback. init stores the type, callback and raw
 * data string, then starts run, which binds the three buttons and lays out the dialog for that
 * type; some types also send a request to fill in their text. Each Demand method sets m3WType
 * before sending. busiFinish strips the status entries from a successful reply and starts Dispose,
 * which uses m3WType (and for codes 1 and 2 also mType) to update labels, currency and inventory
 * and then invoke the callback. Some flows open further instances of the same prefab: YinBiBuZu
 * leads to YaoQian, then to YAOQIANFIVE, then to YAOQIANFIVESHOW, passing along the callback and
 * the shared price list.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Request sending, dialogs, toasts, currency setters and the busiFinish reply hook come from
/// BaseMonoBehaviour; this class only chooses codes and handles results.
/// </summary>
public class TiLiBuZuBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Holds the code of the last request sent, which Dispose reads to decide how to parse the
    /// reply; a single field, so a second request before the first reply would change how the first
    /// reply is handled.
    /// </summary>
    private int m3WType;
    /// <summary>
    /// Set only for ZhanTie and Tili, and sent as the argument of DemandGetGoodsBuyInfo and
    /// DemandBuyGoods, so those requests must follow the switch in run.
    /// </summary>
    private string ID = string.Empty;
    private BuZuType mType;
    /// <summary>
    /// The "auto" child found in Awake; every later Find is relative to it, so the prefab must
    /// contain that child.
    /// </summary>
    private Transform mTrans;
    private BuZuData mData;
    /// <summary>
    /// The raw string given to init; its layout depends on mType (plain text, ';'-separated or
    /// '_'-separated fields) and several branches split it again when a button is clicked.
    /// </summary>
    private string userData;
    /// <summary>
    /// Optional callback; the string passed tells the caller what happened, for example "0", "Cs",
    /// an "Sd;..." message, a server value or an empty string.
    /// </summary>
    private PublicFuntion.CallGetString mCall;
    /// <summary>
    /// Only raised in Dispose code 2 for ZhanTie and shown through setYiYongYou.
    /// </summary>
    private int haveNum;
    /// <summary>
    /// Today's reset count, read from the ZhanTie and CiShu info replies and raised by one after a
    /// ZhanTie purchase.
    /// </summary>
    private int nowCount;
    private int maxCount;

    /// <summary>
    /// 来存储当前次数和灵石，一次招财5千以下所要花费的灵石
    /// </summary>
    public List<int> fiveCostGoldlist = new List<int>();
    /// <summary>
    /// Runs when the component wakes, before init can be called on it, so mTrans is ready when run
    /// looks up child widgets.
    /// </summary>
    private void Awake()
    {
        mTrans = transform.Find("auto");
    }
    /// <summary>
    /// Must be called once after the dialog is shown; data defaults to empty, which the types that
    /// split userData cannot handle.
    /// </summary>
    public void init(BuZuType type ,PublicFuntion.CallGetString call = null, string data = "")
    {
        mType = type;
        mCall = call;
        userData = data;
        StartCoroutine(run());
    }
    private IEnumerator run()
    {
        // BuZuData collects the label, buttons and sprites under mTrans that the cases below
        // adjust.
        mData = new BuZuData();
        mData.Get(mTrans);
        // All three buttons share one handler, which tells them apart by GameObject name.
        GetEventListener(mData.leftbt).onClick = OnButtonClick;
        GetEventListener(mData.closebt).onClick = OnButtonClick;
        GetEventListener(mData.rightbt).onClick = OnButtonClick;
        // The type-specific layout and any request happen one frame after init.
        yield return null;
        // Every case starts with noIcon to reset to the icon-less layout, then overrides text,
        // positions or sprites, so settings made after noIcon win.
        switch (mType)
        {
            case BuZuType.ZhanTie:
                // The reply to the request below comes back in Dispose code 1, which writes the
                // price and reset counts into the label.
                ID = "4014";
                noIcon();
                DemandGetGoodsBuyInfo();
                break;
            case BuZuType.EquSaleTishi:
                noIcon();
                // Only the use button is left, recentred horizontally at its current height.
                mTrans.Find("b-buy-bt").gameObject.SetActive(false);
                mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "btnzi_qianwang";
                mTrans.Find("b-use-bt").localPosition = new Vector3(0, mTrans.Find("b-use-bt").localPosition.y, 0);
                mData.text.text = userData;
                break;
            case BuZuType.WNDuanZaoTu:
                noIcon();
                // userData needs at least four ';' fields: [2] fills the first placeholder, [1]
                // the quantity and [3] the price; [0] and [1] are also sent by
                // DemandBuyWnDuanZaoTu and reused in Dispose code 10.
                string[] arrs = userData.Split(';');
                // The [ffff00]…[-] markers are NGUI label colour tags, used the same way in every
                // message here.
                mData.text.text = string.Format("锻造图数量不足,是否购买[ffff00]{0}[-]？\n购买数量:[ffff00]{1}[-],花费灵石:[ffff00]{2}[-]", arrs[2], arrs[1], arrs[3]);
                mData.text.transform.localPosition = Vector3.up * 55f;
                mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "tl_16";
                break;
            case BuZuType.FastEatTiaoZi:
                noIcon();
                mData.text.text = userData;
                mData.text.transform.localPosition = Vector3.up * 55f;
                break;
            case BuZuType.SuiPianDiaoLuo:
                noIcon();
                // userData is inserted as the missing count, so it is expected to be a number in
                // text form.
                mData.text.text = "再集齐[ffff00]" + userData + "[-]个此英雄魂魄就可以提升小伙伴的品质,是否前去查看掉落?";
                break;
            case BuZuType.HEISHIDIAOLUO:
                noIcon();
                mData.text.text = "恭喜获得[ffff00]" + userData + "[-]小时 黑市开启时间，是否前往查看？";
                break;
            case BuZuType.ZongPaiYongBingPaiZhu:
                noIcon();
                mData.text.text = "派出英雄至少需要守营时30分钟,\n确认派出英雄？";
                break;
            case BuZuType.NewBanBen:
                noIcon();
                mTrans.Find("b-buy-bt/text").GetComponent<UISprite>().spriteName = "tl_3";
                mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "btnzi_qianwang";
                mData.text.text = userData;
                break;
            case BuZuType.ZongPaiYongBingGuiDui:
                noIcon();
                mData.text.text = userData;
                break;
            case BuZuType.ZongPaiChongZhi:
                noIcon();
                // This type enlarges the background to 465 and moves the buttons down to y -175 so
                // the longer five-line message fits.
                mData.text.spacingY = 2;
                mData.text.effectColor = Color.black;
                mData.text.effectStyle = UILabel.Effect.Outline;
                mData.text.transform.localPosition = new Vector3(5, 115, 0);
                mData.leftbt.transform.localPosition = new Vector3(-110, -175, 0);
                mData.rightbt.transform.localPosition = new Vector3(110, -175, 0);
                string format = "只有宗主和长老可以重置副本\n该副本目前完成度:[ffff00]{0}[-]\n重置需要花费宗派贡献点[ffff00]{1}[-]\n宗派现有贡献点[ffff00]{2}[-]\n\n重置后该章节所有关卡将恢复至初始状态,是否确认重置?";
                mTrans.FindChild("backGround").GetComponent<UISprite>().height = 465;
                // userData must hold at least three '_'-separated parts (completion, cost, current
                // points); fewer throws IndexOutOfRangeException.
                mData.text.text = string.Format(format, userData.Split('_')[0], userData.Split('_')[1], userData.Split('_')[2]);
                break;
            case BuZuType.ZongPaiGuanKaOpen:
                noIcon();
                mData.text.transform.localPosition = new Vector3(0, 65, 0);
                mData.text.spacingY = 2;
                mData.text.effectColor = Color.black;
                mData.text.effectStyle = UILabel.Effect.Outline;
                // Reuses the format variable declared in the previous case, which C# allows
                // because a variable declared in a switch section is in scope for the whole switch
                // block.
                format = "只有宗主和长老可以开启副本\n开启需要花费宗派贡献点[ffff00]{0}[-]\n宗派现有贡献点[ffff00]{1}[-]\n是否确认开启?";
                // Here userData needs two '_' parts: the cost and the current points.
                mData.text.text = string.Format(format, userData.Split('_')[0], userData.Split('_')[1]);
                break;
            case BuZuType.Tili:
                ID = "4016";
                noIcon();
                DemandGetGoodsBuyInfo();
                break;
            case BuZuType.YinBiBuZu:
                noIcon();
                mData.text.text = userData;
                break;
            case BuZuType.ZhenMo:
                noIcon();
                // userData is "price;remaining"; the price part is read again by the click handler
                // to check the player's gold.
                mData.text.text = string.Format("今日免费攻击次数已用完，是否花费{0}灵石,购买一次攻击次数?(今日还可购买[ffff00]{1}[-]次)", userData.Split(';')[0], userData.Split(';')[1]);
                break;
            case BuZuType.YUEKA:
                noIcon();
                // Three states: card not bought (offer to recharge), bought and already claimed
                // today (grey, disabled button), bought and not yet claimed.
                if (ApplicationData.MenPaiInfo.IsBuyYueKa)
                {
                    if (ApplicationData.MenPaiInfo.IsLingYueKa)
                    {
                        mData.text.text = string.Format("今日月卡已领取(还剩[ffff00]{0}[-]次)", ApplicationData.MenPaiInfo.lastYueKaDayCount);
                        mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "zi_yilingqu";
                        mTrans.Find("b-use-bt").GetComponent<UISprite>().spriteName = "btn_item_bg_gray";
                        // Turning off the collider stops NGUI from sending clicks, so the use
                        // button cannot trigger a second claim.
                        mTrans.Find("b-use-bt").GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        mData.text.text = string.Format("今日月卡未领取(还剩[ffff00]{0}[-]次)", ApplicationData.MenPaiInfo.lastYueKaDayCount);
                        mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "zi_lingqu";
                    }
                }
                else
                {
                    mData.text.text = "您还未购买月卡，是否前往充值页面购买?";
                    mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "tl_16";
                }
                // Resizes the label sprite to its native size, since each state above may set a
                // different sprite.
                mTrans.Find("b-use-bt/text").GetComponent<UISprite>().MakePixelPerfect();
                break;
            case BuZuType.JINGJITIME:
                noIcon();
                mData.text.text = "是否花费[ffff00]50[-]灵石,消除冷却时间?";
                break;
            case BuZuType.JingJiChangDuiHuan:
                noIcon();
                mData.text.text = string.Format("是否花费[ffff00]{0}[-]积分刷新,是否继续?",userData);
                break;
            case BuZuType.YAOQIANFIVESHOW:
                noIcon();
                // Result display for the five-draw flow: userData is the multi-line summary built
                // in Dispose, the left button is hidden and the right one is centred at its
                // current height.
                mData.text.transform.localPosition = Vector3.up * 80;
                mData.text.text = userData;
                mData.leftbt.SetActive(false);
                mData.rightbt.transform.localPosition = Vector3.up * mData.rightbt.transform.localPosition.y;
                mData.text.fontSize = 24;
                break;
            case BuZuType.YAOQIANFIVE:
                noIcon();
                mData.text.text = "是否花费[ffff00]" + userData + "[-]灵石,连续招财5次?";
                break;
            case BuZuType.YaoQian:
                noIcon();
                // Relabels both buttons and shows the close button; the draw counts and price
                // arrive in Dispose code 1 after DemandGetYaoQianShuInfo.
                mData.zi_left.spriteName = "tl_15";
                mData.zi_right.spriteName = "lianxushiyong";
                mData.zi_left.MakePixelPerfect();
                mData.zi_right.MakePixelPerfect();
                mData.closebt.SetActive(true);
                mData.closebt.transform.localPosition = new Vector3(250, 160, 0);
                DemandGetYaoQianShuInfo();
                break;
            case BuZuType.CiShu:
                noIcon();
                DemandGetChongZhiCiShuInfo();
                break;
            case BuZuType.SdQuang:
                noIcon();
                // userData is "a;b" and the label shows a − b; for example "30;10" shows 20. Both
                // parts must parse as integers.
                string[] data = userData.Split(';');
                mData.text.text = string.Format("扫荡券不够!是否花费{0}灵石.进行扫荡!",
                    int.Parse(data[0]) - int.Parse(data[1]));
                break;
            case BuZuType.KuoChong:
                noIcon();
                // arr[0] chooses the formula and arr[1] is the current size: ((size − base)/5 + 1)
                // × 50 with integer division, base 100 for "1" and "4" and 50 for "2" and "3". For
                // example "1;110" gives (10/5 + 1) × 50 = 150 and "1;104" gives 50. Any other
                // arr[0] leaves the cost at 0.
                string[] arr = userData.Split(';');
                int yuanBao = 0;
                switch (arr[0])
                {
                    case "1":
                        yuanBao = ((int.Parse(arr[1]) - 100) / 5 + 1) * 50;
                        break;
                    case "2":
                        yuanBao = ((int.Parse(arr[1]) - 50) / 5 + 1) * 50;
                        break;
                    case "3":
                        yuanBao = ((int.Parse(arr[1]) - 50) / 5 + 1) * 50;
                        break;
                    case "4":
                        yuanBao = ((int.Parse(arr[1]) - 100) / 5 + 1) * 50;
                        break;
                }
                mData.text.text = string.Format("是否花费{0}灵石扩充!", yuanBao);
                break;
        }
    }
    /// <summary>
    /// Hides the icon, price and owned-count widgets, places the text and buttons, sets the default
    /// button labels and fixes the background height at 350.
    /// </summary>
    private void noIcon()
    {
        mData.icon.transform.parent.gameObject.SetActive(false);
        mData.text.transform.localPosition = Vector3.up * 45;
        mData.leftbt.transform.localPosition = new Vector3(-110, -120, 0);
        mData.rightbt.transform.localPosition = new Vector3(110, -120, 0);
        mTrans.Find("b-buy-bt/text").GetComponent<UISprite>().spriteName = "tl_3";
        mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "tl_12";
        mTrans.FindChild("jiaGe").gameObject.SetActive(false);
        mTrans.FindChild("have").gameObject.SetActive(false);
        mTrans.FindChild("backGround").GetComponent<UISprite>().height = 350;
    }
    /// <summary>
    /// Same as noIcon except that the buttons are placed lower, at y -175.
    /// </summary>
    private void noIcon1()
    {
        mData.icon.transform.parent.gameObject.SetActive(false);
        mData.text.transform.localPosition = Vector3.up * 45;
        mData.leftbt.transform.localPosition = new Vector3(-110, -175, 0);
        mData.rightbt.transform.localPosition = new Vector3(110, -175, 0);
        mTrans.Find("b-buy-bt/text").GetComponent<UISprite>().spriteName = "tl_3";
        mTrans.Find("b-use-bt/text").GetComponent<UISprite>().spriteName = "tl_12";
        mTrans.FindChild("jiaGe").gameObject.SetActive(false);
        mTrans.FindChild("have").gameObject.SetActive(false);
        mTrans.FindChild("backGround").GetComponent<UISprite>().height = 350;
    }
    /// <summary>
    /// The switch keys are the GameObject names of the buttons in the prefab, so renaming them
    /// there stops their cases from matching.
    /// </summary>
    private void OnButtonClick(GameObject go)
    {
        switch (go.name)
        {
            case "b-buy-bt":
                switch (mType)
                {
                    case BuZuType.ZhanTie:
                    case BuZuType.CiShu:
                    case BuZuType.SdQuang:
                    case BuZuType.KuoChong:
                    case BuZuType.FastEatTiaoZi:
                        // These types only report "0" and leave the dialog open; the caller
                        // decides what happens next.
                        mCall("0");
                        break;
                    case BuZuType.YaoQian:
                        DemandYaoQian();
                        break;
                    case BuZuType.Tili:
                    case BuZuType.ZhenMo:
                    case BuZuType.YUEKA:
                    case BuZuType.YAOQIANFIVE:
                    case BuZuType.JINGJITIME:
                    case BuZuType.YinBiBuZu:
                    case BuZuType.SuiPianDiaoLuo:
                    case BuZuType.JingJiChangDuiHuan:
                    case BuZuType.ZongPaiChongZhi:
                    case BuZuType.ZongPaiGuanKaOpen:
                    case BuZuType.ZongPaiYongBingPaiZhu:
                    case BuZuType.ZongPaiYongBingGuiDui:
                    case BuZuType.WNDuanZaoTu:
                        closeDlgDialog(null);
                        break;
                    case BuZuType.NewBanBen:
                        // NewBanBen passes this dialog's own GameObject to closeDlgDialog, unlike
                        // the other types, which pass null.
                        closeDlgDialog(base.gameObject);
                        break;

                    case BuZuType.HEISHIDIAOLUO:
                        closeDlgDialog(null);
                        if (mCall != null)
                        {
                            mCall(string.Empty);
                        }
                        break;
                }
                break;
            case "b-use-bt":
                switch (mType)
                {
                    case BuZuType.JINGJITIME:
                        DemandClearJingJiTime();
                        break;
                    case BuZuType.WNDuanZaoTu:
                        DemandBuyWnDuanZaoTu();
                        break;
                    case BuZuType.YinBiBuZu:
                        closeDlgDialog(null);
                        // Closes this dialog and opens a new instance of the same prefab as
                        // YaoQian, handing on the same callback.
                        GameObject yaoQianDialog = showDialog("CXL_TiLiBuZu", "Prefabs/", true);
                        TiLiBuZuBehaviour yaoQian = yaoQianDialog.GetComponent<TiLiBuZuBehaviour>();
                        yaoQian.init(BuZuType.YaoQian, mCall);
                        break;
                    case BuZuType.ZhanTie:
                        DemandUseGoods();
                        break;
                    
                    case BuZuType.Tili:
                        DemandResetTili();
                        break;
                    case BuZuType.JingJiChangDuiHuan:
                    case BuZuType.ZongPaiChongZhi:
                    case BuZuType.ZongPaiGuanKaOpen:
                    case BuZuType.ZongPaiYongBingPaiZhu:
                    case BuZuType.ZongPaiYongBingGuiDui:
                    case BuZuType.NewBanBen:
                    case BuZuType.FastEatTiaoZi:
                        if (mCall != null)
                        {
                            mCall(string.Empty);
                        }
                        break;
                    case BuZuType.CiShu:
                        // CiShu only reports "Cs"; the reset itself is left to the callback.
                        mCall("Cs");
                        break;
                    case BuZuType.SdQuang:
                        string[] rt = userData.Split(';');
                        // Reports "Sd;" followed by the first field and the difference; for
                        // example userData "30;10" sends "Sd;30;20".
                        mCall("Sd;" + rt[0] + ";" + (int.Parse(rt[0]) - int.Parse(rt[1])).ToString());
                        break;
                    case BuZuType.KuoChong:
                        // Sends only the type field; the server's reply goes to Dispose code 5.
                        DemandKcYuanBao(userData.Split(';')[0]);
                        break;
                        
                    case BuZuType.YAOQIANFIVESHOW:
                    case BuZuType.SuiPianDiaoLuo:
                    case BuZuType.EquSaleTishi:
                        closeDlgDialog(null);
                        if (mCall != null)
                        {
                            mCall(string.Empty);
                        }
                        break;

                    case BuZuType.HEISHIDIAOLUO:
                        closeDlgDialog(null);
                        if (mCall != null)
                        {
                            mCall("0");
                        }
                        break;
                        
                    case BuZuType.YAOQIANFIVE:
                        DemandZhaoCaiFive();
                        break;
                    case BuZuType.YaoQian:
                        // Five draws need at least five remaining; lastZhaoCaiCount is set from
                        // the YaoQian info reply in Dispose.
                        if (lastZhaoCaiCount < 5)
                        {
                            showToast("剩余次数少于5次!");
                            return;
                        }
                        // Adds up the next five draw prices and refills fiveCostGoldlist with each
                        // one as a side effect.
                        int cost = getFiveZhaoCaiYuanbao(haveBuyCount);
                        GameObject yaoQianFiveDialog = showDialog("CXL_TiLiBuZu", "Prefabs/", true);
                        // Depth 45 here and 46 for the later result dialog keep each new dialog
                        // drawn above the one that opened it.
                        yaoQianFiveDialog.GetComponent<UIPanel>().depth = 45;
                        TiLiBuZuBehaviour yaoQianFive = yaoQianFiveDialog.GetComponent<TiLiBuZuBehaviour>();
                        // Assigns the same List instance, so the child's Dispose reads the
                        // per-draw prices computed just above.
                        yaoQianFive.fiveCostGoldlist = fiveCostGoldlist;
                        // The child YAOQIANFIVE passes this lambda on to the YAOQIANFIVESHOW
                        // dialog, whose use button calls it with an empty string; so the lambda
                        // runs after the player confirms the results and then refreshes this
                        // parent's counters.
                        yaoQianFive.init(BuZuType.YAOQIANFIVE, new PublicFuntion.CallGetString((str) => 
                        {
                            // Advances the local count by the five draws and prices the next one;
                            // for example 3 becomes 8, and MammonInfo(9) gives the price 30.
                            haveBuyCount += 5;
                            int[] mammon = MammonInfo(haveBuyCount + 1);
                            nowJiaGe = mammon[0];
                            Transform zhaocai_tf = mTrans.Find("zhaocai");
                            zhaocai_tf.gameObject.SetActive(true);
                            zhaocai_tf.Find("zctext/zctext").GetComponent<UILabel>().text = string.Format("(今日可用{0}/{1})", haveBuyCount, getVipBuyYinLiang(getVip()));
                            zhaocai_tf.Find("money/yuanBao/num").GetComponent<UILabel>().text = nowJiaGe.ToString();
                            zhaocai_tf.Find("money/yinliang/num").GetComponent<UILabel>().text = mammon[1].ToString();
                            lastZhaoCaiCount = getVipBuyYinLiang(getVip()) - haveBuyCount;
                        }),cost.ToString());
                        break;
                    case BuZuType.ZhenMo:
                        // Checks gold locally before sending; Utils.str2Int parses the price part
                        // of userData.
                        int needGold = Utils.str2Int(userData.Split(';')[0]);
                        if (getGold() < needGold)
                        {
                            showToast("灵石不足,请去充值！");
                        }
                        else
                        {
                            DemandZhenMo();
                        }
                        break;
                    case BuZuType.YUEKA:
                        // Without a monthly card the player is sent to the recharge scene, with
                        // toviewName set to the view to return to; otherwise the claim request is
                        // sent.
                        if (!ApplicationData.MenPaiInfo.IsBuyYueKa)
                        {
                            closeDlgDialog(null);
                            ChongZhiBehaviour.toviewName = "DQ_Shouye_UI";
                            toSceneView("ZBH_ChongZhi_UI", false);
                        }
                        else
                        {
                            DemandLingQuYueka();
                        }
                        break;
                }
                break;
            // Only ZhanTie (report "0") and YaoQian (close) act on the close button; Tili and
            // every other type do nothing.
            case "close-bt":
                switch (mType)
                {
                    case BuZuType.ZhanTie:
                        mCall("0");
                        break;
                    case BuZuType.Tili:
                        break;
                    case BuZuType.YaoQian:
                        closeDlgDialog(null);
                        break;
                }
                break;
        }
    }
    #region WCF交互

    #region 月卡相关
    private void DemandLingQuYueka()
    {
        // Code 7 makes Dispose open the goods list dialog with the reward string.
        m3WType = 7;
        showProcess();
        SendWCFRequest(14, 21, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    private void DemandBuyWnDuanZaoTu()
    {
        // Code 10: sends the first two userData fields; on success Dispose adds the second field
        // to the stock of the item named by the first.
        m3WType = 10;
        showProcess();
        SendWCFRequest(18, 14, getGroupIdInt(), getMacAddress(), new string[] { userData.Split(';')[0], userData.Split(';')[1] });
    }
    private void DemandClearJingJiTime()
    {
        // Code 9: on success Dispose calls setGold with 50, the amount shown in the JINGJITIME
        // prompt.
        m3WType = 9;
        showProcess();
        SendWCFRequest(8, 7, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #region 一键招财五
    /// <summary>
    /// 一键招财五消息
    /// </summary>
    private void DemandZhaoCaiFive()
    {
        // Shares code 1 with the info requests; Dispose tells them apart because mType is
        // YAOQIANFIVE here.
        m3WType = 1;
        showProcess();
        SendWCFRequest(14, 37, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    #region 祈祷猫神
    private void DemandZhenMo()
    {
        // Code 6: Dispose passes the reply on to the callback.
        m3WType = 6;
        showProcess();
        SendWCFRequest(12, 6, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    #region 要钱
    private void DemandYaoQian()
    {
        // Code 2: the YaoQian branch of Dispose shows the draw result and moves on to the next
        // price.
        m3WType = 2;
        showProcess();
        SendWCFRequest(14, 5, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    #endregion
    private void setYiYongYou()
    {
        // haveNum is shown as the owned count inside the colour tags.
        mData.have.text = string.Format("已拥有[ffff00]{0}[-]", haveNum);
    }
    private void setJiaGe(string jia)
    {
        mData.jiaGe.text = jia;
    }
    /// <summary>
    /// 模块与服务器交互回调此方法处理
    /// </summary>
    /// <param name="result"></param>
    protected override void busiFinish(List<string> result)
    {
        // Result[0] "1" means success; the first two entries are status fields, so after
        // RemoveRange the payload starts at index 0, which every Dispose branch relies on. On
        // failure result[1] is shown as the message, and the progress indicator is closed in both
        // cases.
        if (result[0].Equals("1"))
        {
            result.RemoveRange(0, 2);
            StartCoroutine(Dispose(result));

        }
        else
        {
            showToast(result[1]);
        }
        closeProcess();
    }
    /// <summary>
    /// 用来获取一次招财5千以下所要花费的灵石
    /// </summary>
    /// <param name="havebuyCount"></param>
    /// <returns></returns>
    private int getFiveZhaoCaiYuanbao(int havebuyCount)
    {
        // Sums the prices of draws havebuyCount+1 to havebuyCount+5; for example 3 gives
        // 20+20+30+30+30 = 130 and the list [20,20,30,30,30].
        int Gold = 0;
        // Clearing first keeps exactly five entries, so index i lines up with the i-th draw result
        // in Dispose.
        fiveCostGoldlist.Clear();
        for (var i = 1; i <= 5; i++)
        {
            Gold += MammonInfo(havebuyCount + i)[0];
            fiveCostGoldlist.Add(MammonInfo(havebuyCount + i)[0]);
        }
        return Gold;
    }
    private int haveBuyCount;  //当前购买的招财次数
    private int lastZhaoCaiCount;//剩余次数
    /// <summary>
    /// The price of one draw or reset; set from replies or MammonInfo, used for the gold charged in
    /// Dispose code 2 and checked in DemandResetTili.
    /// </summary>
    private int nowJiaGe;
    private IEnumerator Dispose(List<string> result)
    {
        // Handling starts one frame after busiFinish, which has already closed the progress
        // indicator.
        yield return null;
        switch (m3WType)
        {
            case 1:    //请求价格和已拥有
                // Code 1 covers the info requests and the five-draw request; mType selects how to
                // read the fields.
                switch (mType)
                {

                    case BuZuType.ZhanTie:
                        // ZhanTie reads the price from [0], the daily limit from [2] and the count
                        // used from [3].
                        maxCount = int.Parse(result[2]);      //可以购买次数
                        nowCount = int.Parse(result[3]);    //当前购买次数 nowCount
                        nowJiaGe = int.Parse(result[0]);
                        mData.text.text = string.Format("是否花费[ffff00]{0}[-]灵石重置挑战次数?(今日已重置[ffff00]{1}/{2}[-]次)",
                            result[0], nowCount, maxCount);
                        break;
                    case BuZuType.CiShu:
                        maxCount = int.Parse(result[2]);
                        // CiShu reads the count used from [1], not [3] as ZhanTie does.
                        nowCount = int.Parse(result[1]);
                        nowJiaGe = int.Parse(result[0]);
                        mData.text.text = string.Format("是否花费[ffff00]{0}[-]灵石重置本精英关卡?(今日已重置[ffff00]{1}/{2}[-]次)", nowJiaGe, nowCount, maxCount);
                        break;
                    case BuZuType.Tili:
                        nowJiaGe = int.Parse(result[0]);
                        // The 120 stamina amount is fixed in the text; the last reply entry is
                        // shown as today's purchase count, and userData is put in front of the
                        // message.
                        mData.text.text = userData + string.Format("是否花费[ffff00]{0}[-]灵石增加[ffff00]{1}[-]体力,是否继续?(今日已购买[ffff00]{2}[-]次)",
                            result[0], 120, result[result.Count - 1]);
                        break;
                    case BuZuType.YaoQian:
                        // The reply gives the draws used in [0] and the current price in [2]; the
                        // last entry is shown as the coin amount of the next draw.
                        haveBuyCount = Utils.str2Int(result[0]);
                        nowJiaGe = Utils.str2Int(result[2]);
                        Transform zhaocai_tf = mTrans.Find("zhaocai");
                        zhaocai_tf.gameObject.SetActive(true);
                        zhaocai_tf.Find("zctext/zctext").GetComponent<UILabel>().text = string.Format("(今日可用{0}/{1})", haveBuyCount, getVipBuyYinLiang(getVip()));
                        zhaocai_tf.Find("money/yuanBao/num").GetComponent<UILabel>().text = nowJiaGe.ToString();
                        zhaocai_tf.Find("money/yinliang/num").GetComponent<UILabel>().text = result[result.Count - 1];
                        // The remaining count is the VIP daily limit minus the draws used; for
                        // example VIP 2 gives 20, and with 7 used 13 remain.
                        lastZhaoCaiCount = getVipBuyYinLiang(getVip()) - haveBuyCount;

                        break;
                    case BuZuType.YAOQIANFIVE:
                        // userData here is the total cost string the parent passed to init;
                        // setGold is called with false, as after the other paid requests in this
                        // class.
                        setGold(Utils.str2Int(userData), false);
                        closeDlgDialog(null);
                        StringBuilder sb = new StringBuilder();
                        // Each entry is "multiplier,amount", such as "2,30000"; a multiplier above
                        // 1 is shown as a crit. fiveCostGoldlist[i] requires no more entries than
                        // the five stored prices.
                        for (int i = 0; i < result.Count; i++)
                        {
                            string[] draw = result[i].Split(',');
                            if (Utils.str2Int(draw[0]) > 1)
                            {
                                sb.Append("花费[ffff00]" + fiveCostGoldlist[i] + "[-]灵石 获得" + draw[1] + "元宝 [ff0000]暴击" + draw[0] + "倍[-]");
                            }
                            else
                            {
                                sb.Append("花费[ffff00]" + fiveCostGoldlist[i] + "[-]灵石 获得" + draw[1] + "元宝");
                            }
                            // Each draw's coin amount is applied separately with setYinliang(…,
                            // true).
                            setYinliang(Utils.str2Int(draw[1]), true);
                            if (i != result.Count - 1)
                            {
                                sb.Append("\n");
                            }
                        }
                        // The summary opens in a new dialog of the same prefab; forwarding mCall
                        // lets confirming it run the parent's refresh lambda.
                        GameObject yaoQianFiveShowDialog = showDialog("CXL_TiLiBuZu", "Prefabs/", true);
                        yaoQianFiveShowDialog.GetComponent<UIPanel>().depth = 46;
                        TiLiBuZuBehaviour yaoQianFiveShow = yaoQianFiveShowDialog.GetComponent<TiLiBuZuBehaviour>();
                        yaoQianFiveShow.init(BuZuType.YAOQIANFIVESHOW, mCall, sb.ToString());
                        break;
                }
                break;
            case 2:
                switch (mType)
                {

                    case BuZuType.ZhanTie:
                        // Counts the purchased item and the reset, then recomputes the price shown
                        // using getJiaGeByNum.
                        haveNum++;
                        nowCount++;
                        setYiYongYou();
                        nowJiaGe = getJiaGeByNum(nowCount);
                        setJiaGe(nowJiaGe.ToString());
                        break;
                    case BuZuType.Tili:
                        break;
                    case BuZuType.YaoQian:
                        // [0] is the multiplier and [1] the coin amount won.
                        if (Utils.str2Int(result[0]) > 1)
                        {
                            showToast("恭喜[ff0000]暴击" + result[0] + "倍[-],获得元宝" + result[1]);
                        }
                        else
                        {
                            showToast("恭喜获得元宝" + result[1]);
                        }
                        setYinliang(Utils.str2Int(result[1]), true);
                        // Charges the current price before nowJiaGe is replaced below; reversing
                        // the order would charge the next draw's price.
                        setGold(nowJiaGe, false);
                        haveBuyCount++;
                        // HaveBuyCount + 1 is the index of the next draw, whose price and coin
                        // amount are shown.
                        int[] mammon = MammonInfo(haveBuyCount + 1);
                        nowJiaGe = mammon[0];
                        Transform zhaocai_tf = mTrans.Find("zhaocai");
                        zhaocai_tf.gameObject.SetActive(true);
                        zhaocai_tf.Find("zctext/zctext").GetComponent<UILabel>().text = string.Format("(今日可用{0}/{1})", haveBuyCount, getVipBuyYinLiang(getVip()));
                        zhaocai_tf.Find("money/yuanBao/num").GetComponent<UILabel>().text = nowJiaGe.ToString();
                        zhaocai_tf.Find("money/yinliang/num").GetComponent<UILabel>().text = mammon[1].ToString();
                        lastZhaoCaiCount = getVipBuyYinLiang(getVip()) - haveBuyCount;
                        if (mCall != null)
                        {
                            mCall(string.Empty);
                        }
                        break;

                }
                
                break;
            case 3:
                // Reply from DemandUseGoods: [0] goes to setGold and [1] is passed to the
                // callback.
                setGold(Utils.str2Int(result[0]), false);
                if (mCall != null)
                {
                    mCall(result[1]);
                }
                break;
            case 4:
                // result[0] is the gold spent and result[1] the new stamina.
                ApplicationData.MenPaiInfo.groupTili = result[1];
                setGold(int.Parse(result[0]), false);
                // Reached only when DemandResetTili passed its local gold check and the server
                // reported success.
                showToast("成功回复体力!");
                if (mCall != null)
                {
                    mCall(string.Empty);
                }
                break;
            case 5:
                // Reply to DemandKcYuanBao; the first payload entry is passed unchanged to the
                // caller.
                if (mCall != null)
                {
                    mCall(result[0]);
                }
                break;
            case 6:
                if (mCall != null)
                {
                    // Result[0] is ';'-separated; its first part is applied to gold and the whole
                    // string is passed to the callback.
                    setGold(Utils.str2Int(result[0].Split(';')[0]), false);
                    mCall(result[0]);
                }
                break;
            case 7:
                closeDlgDialog(null);
                // Opens the goods list with the reward string from result[0]; this dialog's
                // callback runs only when the goods list fires its own mCall.
                GameObject goodsListDialog = showDialog("DQ_GoodsList_dialog", "Prefabs/", true);
                GoodListBehaviour glb = goodsListDialog.GetComponent<GoodListBehaviour>();
                glb.IsVipLiBao = false;
                glb.IsLiBao = false;
                glb.showGoodDialog(result[0], true);
                glb.mCall = () =>
                {
                    if (mCall != null)
                    {
                        mCall(string.Empty);
                    }
                };
                break;
            case 9:
                closeDlgDialog(null);
                setGold(50, false);
                if (mCall != null)
                {
                    mCall(string.Empty);
                }
                break;
            case 10:
                closeDlgDialog(null);
                // The key is the first userData field and must exist in Goods_Dics, or a
                // KeyNotFoundException is thrown.
                GoodsInfo sel_goodInfo = DBData.Goods_Dics[userData.Split(';')[0]];
                // The bought count from the second field is added both to the owned goods and to
                // canBuyNum.
                GoodsHelper.UpDateGoodsByChangeNum(sel_goodInfo.ID, Utils.str2Int(userData.Split(';')[1]), true);
                sel_goodInfo.canBuyNum += Utils.str2Int(userData.Split(';')[1]);
                if (mCall != null)
                {
                    mCall(string.Empty);
                }
                break;
        }
    }
    /// <summary>
    /// Tili costs (num/2 + 1) × 50 and ZhanTie (num + 1) × 50 with integer division; for example
    /// Tili 3 gives 100 and ZhanTie 2 gives 150. Any other type returns 0.
    /// </summary>
    private int getJiaGeByNum(int num)
    {
        switch (mType)
        {
            case BuZuType.Tili:
                return (num / 2 + 1) * 50;

            case BuZuType.ZhanTie:
                return (num + 1) * 50;

            default:
                return 0;
        }
    }

    #region 要钱相关
    private void DemandGetYaoQianShuInfo()
    {
        // Code 1; the YaoQian branch of Dispose reads the draw count and price.
        m3WType = 1;
        showProcess();
        SendWCFRequest(14, 3, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion

    #region 购买物品
    private void DemandGetGoodsBuyInfo()
    {
        // Code 1 with ID as the only argument; ZhanTie and Tili read different fields from the
        // reply.
        m3WType = 1;
        showProcess();
        SendWCFRequest(3, 24, Utils.str2Int(getGroupId()), getMacAddress(), new[] { ID });
    }
    #endregion

    #region 充值次数+

    private void DemandGetChongZhiCiShuInfo()
    {
        // Code 1; the CiShu branch of Dispose shows the price and today's resets.
        m3WType = 1;
        showProcess();
        SendWCFRequest(6, 8, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    #region 购买物品
    private void DemandBuyGoods(string num = "1")
    {
        // Code 2, sending ID with the count (default "1").
        m3WType = 2;
        showProcess();
        SendWCFRequest(7, 8, Utils.str2Int(getGroupId()), getMacAddress(), new[] { ID, num });
    }
    #endregion
    #region 重置体力
    private void DemandResetTili()
    {
        // A local check against the stored balance, using the price from the info reply; int.Parse
        // throws if groupYuanbao is not numeric.
        if (nowJiaGe > int.Parse(ApplicationData.MenPaiInfo.groupYuanbao))
        {
            showToast("灵石不足!");
            return;
        }
        // Code 4: Dispose stores the new stamina and reports success.
        m3WType = 4;
        showProcess();
        SendWCFRequest(3, 23, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    #region 使用背包物品
    private void DemandUseGoods()
    {
        // Code 3: Dispose applies result[0] to gold and forwards result[1].
        m3WType = 3;
        showProcess();
        SendWCFRequest(3, 27, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }
    #endregion
    #region 扩充元宝
    private void DemandKcYuanBao(string type)
    {
        // Code 5: the reply is forwarded to the callback.
        m3WType = 5;
        showProcess();
        SendWCFRequest(3, 19, Utils.str2Int(getGroupId()), getMacAddress(), new[] { type });
    }
    #endregion

    #region 数据源
    /// <summary>
    /// Tier table for draw number num, returning {price, coin amount, third value}; draw 1 costs
    /// 10, draws 2–5 cost 20, draws 6–20 cost 30, and then the price rises by 10 every ten draws up
    /// to 160 at 141–150. For example num 45 gives {60, 30680, 30}.
    /// </summary>
    public static int[] MammonInfo(int num)
    {
        switch (num)
        {
            case 1:
                return new int[] { 10, 21680, 5 };
            default:
                if (num > 1 && num <= 5)
                {
                    return new int[] { 20, 23680, 10 };
                }
                else if (num > 5 && num <= 20)
                {
                    return new int[] { 30, 25680, 15 };
                }
                else if (num > 20 && num <= 30)
                {
                    return new int[] { 40, 27680, 20 };
                }
                else if (num > 30 && num <= 40)
                {
                    return new int[] { 50, 28680, 25 };
                }
                else if (num > 40 && num <= 50)
                {
                    return new int[] { 60, 30680, 30 };
                }
                else if (num > 50 && num <= 60)
                {
                    return new int[] { 70, 32680, 35 };
                }
                else if (num > 60 && num <= 70)
                {
                    return new int[] { 80, 35680, 40 };
                }
                else if (num > 70 && num <= 80)
                {
                    return new int[] { 90, 37680, 45 };
                }
                else if (num > 80 && num <= 90)
                {
                    return new int[] { 100, 39680, 50 };
                }
                else if (num > 90 && num <= 100)
                {
                    return new int[] { 110, 41680, 50 };
                }
                else if (num > 100 && num <= 110)
                {
                    return new int[] { 120, 43680, 50 };
                }
                else if (num > 110 && num <= 120)
                {
                    return new int[] { 130, 45680, 50 };
                }
                else if (num > 120 && num <= 130)
                {
                    return new int[] { 140, 47680, 50 };
                }
                else if (num > 130 && num <= 140)
                {
                    return new int[] { 150, 49680, 50 };
                }
                else if (num > 140 && num <= 150)
                {
                    return new int[] { 160, 51680, 50 };
                }
                break;
        }
        // Any num below 1 or above 150 returns an all-zero array, so the price is 0.
        return new int[3];
    }
    private static Dictionary<string, int> vipBuyYinliangDic;
    /// <summary>
    /// The daily draw limit by VIP level: 0 gives 1, 1 gives 5, and higher levels give 10 × vip
    /// (VIP 3 gives 30).
    /// </summary>
    private int getVipBuyYinLiang(int vip)
    {
        switch (vip)
        {
            case 0:
                return 1;
            case 1:
                return 5;
            default:
                return 10 * vip;
        }
    }
    private static Dictionary<string, int> vipChangeTimeDic;
    #endregion
}
