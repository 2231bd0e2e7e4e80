/*
 * Fills a player info panel from ApplicationData.MenPaiInfo, then asks the server for fresh data
 * when the full recovery time is positive. The reply is drawn again and starts a countdown
 * coroutine that updates two timer labels once per second. The type field records which request
 * was sent last, so busiFinish can tell the info refresh (1) apart from leaving the zongpai (2).
 * After a leave request, mCall clears the zongpai labels. Drawing the panel also binds its buttons
 * to dialogs whose callbacks update labels in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseInfoBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Stays -1 until a request is sent. It is set just before each SendWCFRequest, so busiFinish
    /// branches on the most recent kind.
    /// </summary>
    private int type = -1;
    /// <summary>
    /// Slot 0 is the next recovery label and slot 1 the full recovery label. They are assigned in
    /// showMenPaiInfoValue, which runs before any countdown starts.
    /// </summary>
    private UILabel[] djsLbls = new UILabel[2];
    /// <summary>
    /// The countdown loop continues only while this is true.
    /// </summary>
    private bool djs_flag = true;
    private UnityEngine.Transform trans;
    private int shangzhengenNum;
    /// <summary>
    /// Assigned by the tuichu click handler and invoked in busiFinish case 2.
    /// </summary>
    private PublicFuntion.CallGetNull mCall;


    void Start()
    {
        // Cached first because every later lookup goes through trans.
        trans = this.transform;
        sendMenPaiInfo();
    }

    private void sendMenPaiInfo()
    {
        // Cached data is shown at once. The refresh request, and with it the countdown, happens
        // only when allTiLiTime is above 0.
        showMenPaiInfoValue(ApplicationData.MenPaiInfo);
        if (Utils.str2Int(ApplicationData.MenPaiInfo.allTiLiTime) > 0)
        {
            type = 1;
            SendWCFRequest(1, 2, Utils.str2Int(getGroupId()), getMacAddress(), null);
        }
    }

    protected override void busiFinish(List<string> result)
    {
        switch (type)
        {
            ///玩家信息更新
            case 1:
                MenpaiInfo menPaiInfo = MenPaiInfoHandler.getMenpaiInfo(result);
                // A null info object or a null groupId leaves the global data, the panel and the
                // timers unchanged.
                if (menPaiInfo != null && menPaiInfo.groupId != null)
                {
                    ApplicationData.MenPaiInfo = menPaiInfo;
                    showMenPaiInfoValue(menPaiInfo);
                    // A new countdown coroutine is started on each successful refresh.
                    StartCoroutine(startDaoJishi(Utils.str2Int(menPaiInfo.allTiLiTime)));
                }
                break;
            case 2:
                // Writes the "0" sentinel that showMenPaiInfoValue reads as "no zongpai", then
                // flags the zongpai view for a refresh.
                ApplicationData.MenPaiInfo.zongPaiID = "0";
                ApplicationData.MenPaiInfo.zongPaiMingCheng = "0";
                ZENRIDEXZongPaiShouYeBehaviour.IsNeedFreshView = true;
                if (mCall != null)
                {
                    mCall();
                }
                break;

        }




    }

    private void showMenPaiInfoValue(MenpaiInfo menPaiInfo)
    {
        UISprite icon = trans.Find("zhujiao/kuang/icon").GetComponent<UISprite>();
        UISprite vip_kuang = trans.Find("zhujiao/kuang/vip_kuang").GetComponent<UISprite>();
        icon.spriteName = menPaiInfo.roleGenId;
        // The frame sprite is chosen by VIP status and rank. GenRank "3" gives "vip_kuang_rank_3"
        // or "kuang_rank_3".
        if (getVip() > 0)
        {
            vip_kuang.spriteName = "vip_kuang_rank_" + menPaiInfo.GenRank;
        }
        else
        {
            vip_kuang.spriteName = "kuang_rank_" + menPaiInfo.GenRank;
        }
        // Resizes the widget to the chosen sprite, because the frame sprites can differ in size.
        vip_kuang.MakePixelPerfect();
        trans.FindChild("zhujiao/kuang/lv_bg/lv_lbl").GetComponent<UILabel>().text = menPaiInfo.groupDegree;
        trans.FindChild("name").GetComponent<UILabel>().text = menPaiInfo.groupName;
        shangzhengenNum = DiziHelper.getDataDiziList(1, ZhenRongType.ZhenRong).Count;
        int zhenweiNum = Utils.getShanZhenNum(menPaiInfo.groupDegree);
        // Shows the deployed count over the slots allowed at this degree, such as "3/5".
        trans.FindChild("shangzhen_right").GetComponent<UILabel>().text = shangzhengenNum + "/" + zhenweiNum;
        string cengjiWeiWang = menPaiInfo.groupAllWeiwang;
        string jingyan = menPaiInfo.groupNowWeiwang + "/" + cengjiWeiWang;

        // The bar fill is the current value divided by the total; 250 of 1000 gives 0.25.
        trans.FindChild("jingyan_now").GetComponent<UISprite>().fillAmount = Utils.str2Float(menPaiInfo.groupNowWeiwang) / Utils.str2Float(cengjiWeiWang);
        trans.FindChild("jingyan_text").GetComponent<UILabel>().text = jingyan;
        trans.FindChild("yinliang_right").GetComponent<UILabel>().text = menPaiInfo.groupYinliang;
        trans.FindChild("yuanbao_right").GetComponent<UILabel>().text = menPaiInfo.groupYuanbao;
        trans.FindChild("tili_right").GetComponent<UILabel>().text = menPaiInfo.groupTili + "/" + menPaiInfo.maxgroupTili;
        trans.FindChild("VIP_num").GetComponent<UILabel>().text = menPaiInfo.groupVip;
        trans.FindChild("menpai_right").GetComponent<UILabel>().text = MenPaiInfoHandler.MeiPaiName;
        trans.FindChild("daohangi_right").GetComponent<UILabel>().text = Utils.getgrowStageStr(menPaiInfo.Growstage);
        djsLbls[0] = trans.FindChild("nexttilihuifu_right").GetComponent<UILabel>();
        djsLbls[1] = trans.FindChild("alltilihuifu_right").GetComponent<UILabel>();
        // Reads the global MenPaiInfo, not the parameter. After a refresh in busiFinish, both are
        // the same object.
        if (ApplicationData.MenPaiInfo.zongPaiID == "0")
        {
            trans.FindChild("zongpai/zongpaimingcheng").GetComponent<UILabel>().text = "无";
            trans.FindChild("zongpai/zongpaiid").GetComponent<UILabel>().text = "无";
            trans.FindChild("zongpai/tuichu").gameObject.SetActive(false);
        }
        else
        {
            trans.FindChild("zongpai/zongpaimingcheng").GetComponent<UILabel>().text = ApplicationData.MenPaiInfo.zongPaiMingCheng;
            trans.FindChild("zongpai/zongpaiid").GetComponent<UILabel>().text = ApplicationData.MenPaiInfo.zongPaiID;
            GameObject gameObject = trans.FindChild("zongpai/tuichu").gameObject;
            gameObject.SetActive(true);
            // Assigning with = replaces any earlier handler, so redrawing the panel does not stack
            // clicks. The labels reset only when the reply reaches busiFinish and runs mCall.
            GetEventListener(gameObject).onClick = delegate(GameObject go)
            {
                showProcess();
                type = 2;
                SendWCFRequest(22, 6, int.Parse(getGroupId()), getMacAddress(), null);
                mCall = delegate()
                {
                    trans.FindChild("zongpai/zongpaimingcheng").GetComponent<UILabel>().text = "无";
                    trans.FindChild("zongpai/zongpaiid").GetComponent<UILabel>().text = "无";
                    trans.FindChild("zongpai/tuichu").gameObject.SetActive(false);
                };
            };
        }
        GetEventListener(trans.Find("Base_OK_btn").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog();
        };
        GetEventListener(trans.Find("updateNameBtn").gameObject).onClick = delegate(GameObject go)
        {
            GameObject showOnce_obj = showDialog("DQ_create_MenPai", "Prefabs/", true);
            CreateMenPaiBehaviour script = showOnce_obj.GetComponent<CreateMenPaiBehaviour>();
            script.isCreateMenPai = false;
            // A rename updates both the panel name and the title bar label.
            script.mCall = delegate(string str)
            {
                trans.FindChild("name").GetComponent<UILabel>().text = str;
                titleInfo.transform.Find("bg/zhujiao_right/vip_obj/Label").GetComponent<UILabel>().text = str;
            };
            script.showMenPaiDialog();
        };
        GetEventListener(trans.Find("addlingshi").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog();
            // Records the view to return to before switching to the top-up scene.
            ChongZhiBehaviour.toviewName = "DQ_Shouye_UI";
            BaseMonoBehaviour.toSceneView("ZBH_ChongZhi_UI", false);
        };
        GetEventListener(trans.Find("addtili").gameObject).onClick = delegate(GameObject go)
        {
            GameObject shwoOnc_obj = showDialog("CXL_TiLiBuZu", "Prefabs/", true);
            TiLiBuZuBehaviour script2 = shwoOnc_obj.GetComponent<TiLiBuZuBehaviour>();
            script2.init(BuZuType.Tili, delegate(string data)
            {
                trans.FindChild("tili_right").GetComponent<UILabel>().text = ApplicationData.MenPaiInfo.groupTili + "/" + ApplicationData.MenPaiInfo.maxgroupTili;
                // If stamina is at or above the maximum after buying, this stops every coroutine
                // on this behaviour, including the countdown, and zeroes both timers.
                if (Utils.str2Int(ApplicationData.MenPaiInfo.groupTili) >= Utils.str2Int(ApplicationData.MenPaiInfo.maxgroupTili))
                {
                    StopAllCoroutines();
                    djsLbls[0].text = "00:00:00";
                    djsLbls[1].text = "00:00:00";
                }
                closeDlgDialog();
            });
        };
        GetEventListener(trans.Find("addyuanbao").gameObject).onClick = delegate(GameObject go)
        {
            GameObject shwoOnc_obj = showDialog("CXL_TiLiBuZu", "Prefabs/", true);
            TiLiBuZuBehaviour script2 = shwoOnc_obj.GetComponent<TiLiBuZuBehaviour>();
            script2.init(BuZuType.YaoQian, delegate(string str)
            {
                // Redraws the yinliang label from getYinLiang after the dialog's action.
                trans.FindChild("yinliang_right").GetComponent<UILabel>().text = getYinLiang().ToString();
            });
        };
    }




    private void showMenPaiDialog()
    {

    }

    /// <summary>
    /// Counts down once per second from the given seconds to 0; 0 ends at once.
    /// </summary>
    IEnumerator startDaoJishi(int miaocha)
    {
        if (miaocha == 0) 
            yield break;
        // Runs miaocha + 1 times, counting down to 0 inclusive. A start of 3 shows 3, 2, 1, 0,
        // about one second apart.
        while (djs_flag && miaocha >= 0)
        {
            RefreshDJSView(miaocha);
            miaocha--;
            yield return new WaitForSeconds(1);
        }
    }
    private void RefreshDJSView(int miaocha)
    {
        // Label 0 gets the remainder mod 360 and label 1 the full count. 725 gives 5 and 725.
        int[] miaochas = new int[2] { (miaocha % 360), miaocha };
        for (int i = 0; i < 2; i++)
        {
            int[] time = Utils.getEndDate(miaochas[i]);
            int hour = time[0];
            int minute = time[1];
            int second = time[2];
            djsLbls[i].text = Utils.addZero(hour) + ":" + Utils.addZero(minute) + ":" + Utils.addZero(second);
            // Each time the remainder reaches 0, one stamina is added and the stamina label is
            // redrawn. Starting from 725, this happens at 720, 360 and 0: three times.
            if (miaochas[0] == 0 && i == 0)
            {
                setTili(1, true);
                trans.FindChild("tili_right").GetComponent<UILabel>().text = getTili() + "/" + ApplicationData.MenPaiInfo.maxgroupTili;
            }
        }

    }




}
