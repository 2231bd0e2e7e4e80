/*
 * Builds and runs a monthly sign-in reward panel. Awake asks the server for this month's sign-in
 * data (request 14/35), and busiFinish hands a successful reply to showQianDao. That method
 * creates 31 day slots and fills each one with its reward icon and claimed overlays. ButtonClick
 * compares the tapped slot's day number with the sign-in count and today's state string, then
 * either shows a toast or dialog or sends a claim (request 14/36). Because busiFinish branches on
 * send_Type, send_Type must be set before every request; the claim reply updates the counters and
 * overlays only once its reward dialog calls back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class QianDaoBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Invoked from the reward dialog's callback after every successful claim, before the panel's
    /// own state is updated.
    /// </summary>
    public PublicFuntion.CallGetNull mCall;
    
    /// <summary>
    /// Records which request is in flight so busiFinish can interpret the reply; it is overwritten
    /// just before each SendWCFRequest.
    /// </summary>
    private SendType send_Type;

    private GameObject lbl_month;
    private GameObject lbl_times;

    /// <summary>
    /// Cumulative sign-in count for the month, kept as the server's string and parsed with
    /// Utils.str2Int wherever it is compared or incremented.
    /// </summary>
    private string strQiandaoTimes;
    /// <summary>
    /// Today's state, as the code reads it: "0" lets the next slot be claimed, "1" marks today's
    /// slot as taken once with a VIP repeat still possible, and "2" marks today's slot as fully
    /// taken.
    /// </summary>
    private string strTodayQiandao;
    /// <summary>
    /// Chosen when a new day's claim is sent; on success it decides whether the state jumps to "2"
    /// or stops at "1".
    /// </summary>
    private bool isDoubleGet = false;

    /// <summary>
    /// Indexed by day minus one, using the day number carried in each reward entry; days the server
    /// did not send stay null.
    /// </summary>
    private QiandaoItem[] qiandaoTable = new QiandaoItem[31];
    /// <summary>
    /// Slot objects named "1".."31", so a slot's name is its day number.
    /// </summary>
    private GameObject[] qiandaoObjS = new GameObject[31];

    private void Awake()
    {
        showProcess();
        GetEventListener(transform.Find("AutoScale/bg_title/bg_texture/btn_cancel").gameObject).onClick = ButtonClick;
        GetEventListener(transform.Find("AutoScale/bg_title/bg_texture/btn_rule").gameObject).onClick = ButtonClick;

        lbl_month = transform.Find("AutoScale/bg_title/bg_texture/month/lbl_month").gameObject;
        lbl_times = transform.Find("AutoScale/bg_title/bg_texture/lbl_times").gameObject;
        // Milliseconds times 10000 gives DateTime ticks, which are 100-nanosecond units; only the
        // month is shown.
        lbl_month.GetComponent<UILabel>().text = new DateTime(Utils.getServerTimeMilliSecondNow()*10000).Month + "月签到奖励";

        // Set before sending so busiFinish routes the reply to showQianDao.
        send_Type = SendType.QIANDAO_INFO;
        SendWCFRequest(14, 35, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    void ButtonClick(GameObject go)
    {
        switch (go.name)
        {
            case "btn_cancel":
                {
                    closeDlgDialog();
                }
                break;
            case "btn_rule":
                {
                    GameObject g = showDialog("LKL_qiandaoRule", "Prefabs/", true);
                    GetEventListener(g.transform.Find("AutoScale/quit_btn").gameObject).onClick = (go2) =>
                    {
                        closeDlgDialog();
                    };
                }
                break;
            default:
                {
                    // Slot names are day numbers. For example, with strQiandaoTimes "5": slots 1–4
                    // were taken earlier, slot 5 depends on today's state, slot 6 is claimable
                    // only when the state is "0", and slots 7 and up show a preview.
                    if (Utils.str2Int(go.name) < Utils.str2Int(strQiandaoTimes))
                    {
                        showToast("此奖励已领取");
                    }
                    else if (Utils.str2Int(go.name) == Utils.str2Int(strQiandaoTimes))
                    {
                        if (strTodayQiandao == "0")
                        {
                            showToast("此奖励已领取");
                        }
                        else if (strTodayQiandao == "1")
                        {
                            // Day number minus one gives the qiandaoTable index.
                            int i = Utils.str2Int(go.name) - 1;
                            // A player below the slot's required VIP level is offered a VIP
                            // purchase instead of the repeat claim.
                            if (getVip() < Utils.str2Int(qiandaoTable[i].vip))
                            {
                                GameObject g = showDialog("LKL_buyVipDouble", "Prefabs/", true);
                                g.transform.Find("AutoScale/Label").GetComponent<UILabel>().text = "购买VIP" + qiandaoTable[i].vip + "可再签到1次此奖励";
                                GetEventListener(g.transform.Find("AutoScale/quit_btn").gameObject).onClick = (go2) =>
                                {
                                    closeDlgDialog();
                                };
                                GetEventListener(g.transform.Find("AutoScale/ok_btn").gameObject).onClick = (go2) =>
                                {
                                    closeDlgDialog();
                                    // Called twice before switching to the recharge scene, with
                                    // the return view set first.
                                    closeDlgDialog();
                                    ChongZhiBehaviour.toviewName = "DQ_Shouye_UI";
                                    toSceneView("ZBH_ChongZhi_UI", false);
                                };
                            }
                            else if (qiandaoTable[i].vip != "0")
                            {
                                showProcess();
                                send_Type = SendType.QIANDAO;
                                SendWCFRequest(14, 36, Utils.str2Int(getGroupId()), getMacAddress(), null);
                            }
                            else
                            {
                                showToast("此奖励已领取");
                            }
                        }
                        else if (strTodayQiandao == "2")
                        {
                            showToast("此奖励已领取");
                        }
                    }
                    else if (Utils.str2Int(go.name) == Utils.str2Int(strQiandaoTimes) + 1)
                    {
                        if (strTodayQiandao == "0")
                        {
                            showProcess();
                            send_Type = SendType.QIANDAO;
                            int i = Utils.str2Int(go.name) - 1;
                            // With a required level of "0", str2Int gives 0 and getVip() < 0 is
                            // false, so isDoubleGet becomes true and the success path sets the
                            // state straight to "2".
                            if (getVip() < Utils.str2Int(qiandaoTable[i].vip))
                            {
                                isDoubleGet = false;
                            }
                            else
                            {
                                isDoubleGet = true;
                            }
                            SendWCFRequest(14, 36, Utils.str2Int(getGroupId()), getMacAddress(), null);
                        }
                        else if (strTodayQiandao == "1" || strTodayQiandao == "2")
                        {
                            int i = Utils.str2Int(go.name) - 1;
                            showInfoDialog(qiandaoTable[i].id, "           (累计第[ffff00]" + go.name + "[-]次签到才能领取此奖励)");
                        }
                    }
                    else if (Utils.str2Int(go.name) > Utils.str2Int(strQiandaoTimes) + 1)
                    {
                        int i = Utils.str2Int(go.name) - 1;
                        showInfoDialog(qiandaoTable[i].id, "           (累计第[ffff00]" + go.name + "[-]次签到才能领取此奖励)");
                    }
                }break;
        }
    }

    protected override void busiFinish(List<string> result)
    {
        switch (send_Type)
        {
            case SendType.QIANDAO_INFO:
                {
                    // A reply counts as success only when it is non-null and its first element is
                    // "1".
                    if (result != null && result[0].Equals("1"))
                    {
                        showQianDao(result);
                    }
                    else
                    {
                        showToast("签到信息获取失败");
                    }
                }
                break;
            case SendType.QIANDAO:
                {
                    if (result != null && result[0].Equals("1"))
                    {
                        // result[2] of the claim reply holds the reward list shown in the goods
                        // dialog.
                        GameObject obj = showDialog("DQ_GoodsList_dialog", "Prefabs/", true);
                        GoodListBehaviour tt = obj.GetComponent<GoodListBehaviour>();
                        tt.IsVipLiBao = false;
                        tt.IsLiBao = false;
                        tt.showGoodDialog(result[2], true);
                        // Counters and overlays change only when the goods dialog fires this
                        // callback, not when the reply arrives.
                        tt.mCall = () => {
                            if (mCall != null)
                            {
                                mCall();
                            }

                            // A new day's claim raises the count by one, so the slot to mark is
                            // the new count minus one. For example, count 5 becomes 6 and slot
                            // index 5 (day 6) is darkened.
                            if (strTodayQiandao == "0")
                            {
                                strQiandaoTimes = (Utils.str2Int(strQiandaoTimes) + 1).ToString();
                                lbl_times.GetComponent<UILabel>().text = "本月已累计签到" + strQiandaoTimes + "次";
                                if (isDoubleGet)
                                {
                                    strTodayQiandao = "2";
                                    qiandaoObjS[Utils.str2Int(strQiandaoTimes) - 1].transform.Find("black").gameObject.SetActive(true);
                                    qiandaoObjS[Utils.str2Int(strQiandaoTimes) - 1].transform.Find("right").gameObject.SetActive(true);
                                }
                                else
                                {
                                    strTodayQiandao = "1";
                                    qiandaoObjS[Utils.str2Int(strQiandaoTimes) - 1].transform.Find("black").gameObject.SetActive(true);
                                }
                            }
                            else if (strTodayQiandao == "1")
                            {
                                strTodayQiandao = "2";
                                qiandaoObjS[Utils.str2Int(strQiandaoTimes) - 1].transform.Find("right").gameObject.SetActive(true);
                            }
                        }; 
                    }
                    else
                    {
                        showToast("签到失败");
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads the info reply by position: [2] is the count, [4] is today's state, and entries from
    /// [5] on are the rewards.
    /// </summary>
    void showQianDao(List<string> result)
    {
        GameObject item = transform.Find("AutoScale/bg_title/bg_texture/Item").gameObject;
        GameObject grid = transform.Find("AutoScale/bg_title/bg_texture/bg_kuang/scrollview/Grid").gameObject;
        // Clones the template item 31 times; the alpha, position and scale resets come before the
        // grid lays the slots out.
        for (int i = 0; i < 31; i++)
        {
            qiandaoObjS[i] = NGUITools.AddChild(grid, item);
            qiandaoObjS[i].name = (i + 1).ToString();
            qiandaoObjS[i].GetComponent<UIWidget>().alpha = 1f;
            qiandaoObjS[i].transform.localPosition = Vector3.zero;
            qiandaoObjS[i].transform.localScale = Vector3.one;
        }
        grid.GetComponent<UIGrid>().Reposition();

        strQiandaoTimes = result[2];

        //顶部文字显示
        strTodayQiandao = result[4];
        lbl_times.GetComponent<UILabel>().text = "本月已累计签到" + strQiandaoTimes + "次";

        //物品列表
        for (int i = 5; i < result.Count; i++)
        {
            // Each entry splits on '_' into at least four parts. Part 1 is "id*num", part 2 is the
            // 1-based day and part 3 is the VIP level; for example, "x_1001*5_3_2" fills index 2
            // with id 1001, num 5 and vip "2".
            string[] rs = result[i].Split('_');
            string[] rj = rs[1].Split('*');
            int index = Utils.str2Int(rs[2]) - 1;
            qiandaoTable[index] = new QiandaoItem();
            qiandaoTable[index].id = rj[0];
            qiandaoTable[index].num = rj[1];
            qiandaoTable[index].vip = rs[3];
        }
        // Stops at the first day with no entry, so slots after a gap get neither a click handler
        // nor an icon.
        for (int j = 0; j < 31; j++)
        {
            if (qiandaoTable[j] == null)
            {
                break;
            }
            GetEventListener(qiandaoObjS[j]).onClick = ButtonClick;
            SetQiandaoObj(j, qiandaoObjS[j], qiandaoTable[j].id, qiandaoTable[j].num);
        }

        // Made visible only after every slot has been filled.
        transform.Find("AutoScale/bg_title/bg_texture/bg_kuang/scrollview").GetComponent<UIPanel>().alpha = 1;
    }

    /// <summary>
    /// Sets one slot's overlays from the sign-in count and today's state, then picks the icon atlas
    /// and frame by the runtime type Utils.GetOrAddCommonInfo returns for the id and amount.
    /// </summary>
    void SetQiandaoObj(int index, GameObject item, string id, string num)
    {
        object obj = Utils.GetOrAddCommonInfo(id, num);

        Transform item_tranform = item.transform;
        UISprite item_icon = item_tranform.Find("icon").GetComponent<UISprite>();
        UILabel item_numlabel = item_tranform.Find("num_bg/num_lbl").GetComponent<UILabel>();
        GameObject item_numbg = item_tranform.Find("num_bg").gameObject;
        GameObject item_suipian = item_tranform.Find("suipian").gameObject;
        GameObject item_yilingqu = item_tranform.Find("right").gameObject;
        GameObject item_hei = item_tranform.Find("black").gameObject;
        GameObject item_vip = item_tranform.Find("vip").gameObject;

        UISprite item_VIPkuang = item_tranform.Find("vip_kuang").GetComponent<UISprite>();
        UISprite item_VIPheikuang = item_tranform.Find("vip_kuang/black_bg").GetComponent<UISprite>();
        UISprite item_kuang = item_tranform.Find("kuang").GetComponent<UISprite>();

        item_numlabel.text = num;

        // Days before the current slot are always shown darkened and marked.
        if (index < Utils.str2Int(strQiandaoTimes) - 1)
        {
            item_yilingqu.SetActive(true);
            item_hei.SetActive(true);
        }
        else if (index == Utils.str2Int(strQiandaoTimes) - 1)
        {
            if (strTodayQiandao == "0")
            {
                item_yilingqu.SetActive(true);
                item_hei.SetActive(true);
            }
            else if (strTodayQiandao == "1")
            {
                item_hei.SetActive(true);
                if (qiandaoTable[index].vip == "0")
                {
                    item_yilingqu.SetActive(true);
                }
            }
            else if (strTodayQiandao == "2")
            {
                item_yilingqu.SetActive(true);
                item_hei.SetActive(true);
            }
        }

        // Adds a badge with sprite "v" plus the required level, such as "v3".
        if (qiandaoTable[index].vip != "0")
        {
            item_vip.GetComponent<UISprite>().spriteName = "v" + qiandaoTable[index].vip;
            item_vip.SetActive(true);
        }

        // Types are checked in order and the first match wins; an object of none of these types
        // keeps only its amount label and overlays.
        if (obj is GoodsInfo)
        {
            item_suipian.SetActive(false);
            item_VIPkuang.gameObject.SetActive(false);
            GoodsInfo goods = obj as GoodsInfo;
            SetImage(item_icon, Good_IconAtlas, goods.ImageID);

            setEquKuangSprite(item_kuang, obj);
        }
        else if (obj is EquInfo)
        {
            EquInfo equ = obj as EquInfo;
            SetImage(item_icon, Equ_IconAtlas, equ.EquID);
            item_suipian.SetActive(false);
            item_VIPkuang.gameObject.SetActive(false);
            setEquKuangSprite(item_kuang, obj);
        }
        else if (obj is EquDuanZaoInfo)
        {
            EquDuanZaoInfo duanzao = obj as EquDuanZaoInfo;
            // Forging items take their frame from the resulting equipment's base entry and their
            // icon sprite from its level string.
            string levString = DBData.Equ_Base_Dics[duanzao.resultEquId].GEquLevel;
            item_suipian.SetActive(false);
            item_VIPkuang.gameObject.SetActive(false);
            setEquKuangSprite(item_kuang, DBData.Equ_Base_Dics[duanzao.resultEquId]);
            SetImage(item_icon, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), levString);
        }
        else if (obj is Dizi)
        {
            Dizi gen = obj as Dizi;
            SetImage(item_icon, Gen_IconAtlas, gen.ImageID);
            item_suipian.SetActive(false);
            item_kuang.gameObject.SetActive(false);
            item_VIPkuang.gameObject.SetActive(true);
            // Any VIP level above zero swaps in the VIP rank frame at 90 pixels; otherwise the
            // plain rank frame is used at 85.
            if (getVip() > 0)
            {
                item_VIPkuang.spriteName = "vip_kuang_rank_" + gen.GenRank;
                item_VIPkuang.height = item_VIPkuang.width = 90;
            }
            else
            {
                item_VIPkuang.spriteName = "kuang_rank_" + gen.GenRank;
                item_VIPkuang.height = item_VIPkuang.width = 85;
            }
        }
        else if (obj is HunPoInfo)
        {
            HunPoInfo soul = obj as HunPoInfo;
            // Soul items are drawn with their character's portrait, with the fragment marker
            // turned on.
            Dizi soulGen = DBData.Dizi_Base_Dics[soul.SoulGenID];
            SetImage(item_icon, Gen_IconAtlas, soulGen.ImageID);
            item_suipian.SetActive(true);
            item_kuang.gameObject.SetActive(false);
            item_VIPkuang.gameObject.SetActive(true);
            if (getVip() > 0)
            {
                item_VIPkuang.spriteName = "vip_kuang_rank_" + soulGen.GenRank;
                item_VIPkuang.height = item_VIPkuang.width = 90;
            }
            else
            {
                item_VIPkuang.spriteName = "kuang_rank_" + soulGen.GenRank;
                item_VIPkuang.height = item_VIPkuang.width = 85;
            }
        }
        else if (obj is QiangInfo)
        {
            QiangInfo qiang = obj as QiangInfo;
            // These items are looked up in the equipment table by their own id and shown with the
            // fragment marker.
            EquInfo equQiang = DBData.Equ_Base_Dics[qiang.id];
            SetImage(item_icon, Equ_IconAtlas, equQiang.EquID);
            item_suipian.SetActive(true);
            item_VIPkuang.gameObject.SetActive(false);
            setEquKuangSprite(item_kuang, equQiang);
        }
    }

    /// <summary>
    /// All fields are kept as raw server strings; vip "0" means the slot has no VIP requirement.
    /// </summary>
    private class QiandaoItem
    {
        public string id;
        public string num;
        public string vip;
    }

    /// <summary>
    /// Chooses how busiFinish handles a reply: QIANDAO_INFO builds the panel and QIANDAO shows the
    /// claimed rewards.
    /// </summary>
    public enum SendType
    {
        QIANDAO_INFO,
        QIANDAO
    }
}
