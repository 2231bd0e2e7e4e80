/*
 * Runs a recharge page. On enable it queries the account's cumulative recharge and limited-offer
 * flags. When the answer or an error arrives, it builds (first time only) or refreshes a grid of
 * eight price items, a month-card entry and a VIP progress bar. Clicking an item or the month card
 * records the amounts, takes an order number and sends a create-order GET request. busiFinish then
 * either opens a returned URL or starts an SDK payment whose success callback polls the order
 * status until a confirmation dialog can be shown. _sendType, orderNum, sel_index, yuanBaoToBuy,
 * rmbToPay and isToBuyYueka carry state from the click through to that dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Uses BaseMonoBehaviour for request sending, progress, toast and dialog helpers, and receives
/// server answers through its busiFinish and busiErorFinish overrides.
/// </summary>
public class ChongZhiBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Tags the last request sent so the busiFinish overrides can route the answer; only
    /// CREATE_ORDER and INQUIRE_ACCOUNT are acted on there, since order polling reads its answers
    /// inline.
    /// </summary>
    public enum Send_Type
    {
        NONE,
        /// <summary>
        /// 生成订单
        /// </summary>
        CREATE_ORDER,
        /// <summary>
        /// 查询订单
        /// </summary>
        INQUIRE_ORDER,
        /// <summary>
        /// 查询充值累积
        /// </summary>
        INQUIRE_ACCOUNT,
    }


    /// <summary>
    /// Must be set before each send, because both busiFinish overloads branch on it to decide how
    /// to read the answer.
    /// </summary>
    private Send_Type _sendType;





    /// <summary>
    /// View that the back button returns to.
    /// </summary>
    public static string toviewName = "ZBH_ShangHui_UI";
    private Transform mTransform;
    private bool IsInitFinish = false;

    /// <summary>
    /// Cumulative recharge in yuan, shared by all instances; loaded from the account query and
    /// raised locally after each confirmed payment so the VIP bar updates without a new query.
    /// </summary>
    public static int leiJiMoney;


    UIScrollView uisv;
    UIGrid mGrid;
    UILabel lbl_yueka;


    /// <summary>
    /// Package prices in yuan; grid child item_i maps to index i, and each package buys ten times
    /// its price in currency, so 98 gives 980.
    /// </summary>
    int[] moneyaerrs = new int[] { 6, 30, 98, 198, 328, 648, 980, 1980 };

    /// <summary>
    /// One entry per price in moneyaerrs, in the same order.
    /// </summary>
    string[] nameForKY = new string[] { "60灵石", "300灵石", "980灵石", "1980灵石", "3280灵石", "6480灵石", "9800灵石", "19800灵石" };

    string[] infoForTb = new string[] { "60ls", "300ls", "980ls", "1980ls", "3280ls", "6480ls", "9800ls", "19800ls" };

    /// <summary>
    /// Prices that can carry a limited offer; TeHuiState holds the matching flags at the same
    /// index, filled from the account query.
    /// </summary>
    List<int> TeHuiList = new List<int>() { 30, 198, 648, 1980 };

    List<bool> TeHuiState = new List<bool>() { false, false, false, false };

    /// <summary>
    /// VIP thresholds in currency units (ten per yuan), indexed by current VIP level; entry v is
    /// the amount needed to reach level v+1, e.g. index 0 is 10, which is 1 yuan.
    /// </summary>
    int[] vipArrs = new int[] { 10, 100, 300, 500, 1000, 2000, 3000, 5000, 8000, 10000, 15000, 20000, 40000, 80000, 150000 };






    /// <summary>
    /// Taken before the create-order request and reused for the SDK payment and every status poll;
    /// cleared once an order is confirmed.
    /// </summary>
    string orderNum = string.Empty;
    /// <summary>
    /// Index into moneyaerrs of the last clicked package, read again in busiFinish to choose the
    /// SDK payment amount.
    /// </summary>
    int sel_index = 0;

    /// <summary>
    /// Base currency and yuan of the pending purchase; the poll subtracts yuanBaoToBuy from the
    /// credited total to find the bonus.
    /// </summary>
    int yuanBaoToBuy = 0;
    int rmbToPay = 0;
    bool isToBuyYueka = false;
    bool haveOrderToInquire = false;
    bool needReLogin = false;

    private void Awake()
    {
        mTransform = transform;

        // The label's parent object is a_yueka, which doThenLogic makes clickable and
        // ButtonOnclick recognises by that name.
        lbl_yueka = transform.Find("middle/scrollview/scroll/a_yueka/zengsong_lbl").GetComponent<UILabel>();
    }

    void OnEnable()
    {
        showProcess();
        
        _sendType = Send_Type.INQUIRE_ACCOUNT;
        // The answer arrives in busiFinish(List<string>) as INQUIRE_ACCOUNT and starts InitView,
        // so the grid is only built after leiJiMoney and TeHuiState are loaded.
        SendWCFRequest(3, 25, Utils.str2Int(this.getGroupId()), this.getMacAddress(), null);

        // Runs on every enable, so the month-card text is current even when the grid is not
        // rebuilt.
        if (!ApplicationData.MenPaiInfo.IsBuyYueKa)
        {
            lbl_yueka.text = "每日可领取120灵石";
        }
        else
        {
            lbl_yueka.text = "月卡生效中 剩余" + ApplicationData.MenPaiInfo.lastYueKaDayCount + "天";
        }

        
    }

    /// <summary>
    /// Shows progress toward the next VIP level in yuan. For example, with vip 2 and leiJiMoney 12,
    /// the threshold vipArrs[2] is 300, so the label reads "12/30", the fill is 120/300 = 0.4 and
    /// the title asks for 18 more yuan to reach VIP3.
    /// </summary>
    private void setVipValue()
    {
        int vip = getVip();


        Transform vip_bottom = mTransform.Find("Left_bottom");

        vip_bottom.Find("vip_rank").GetComponent<UILabel>().text = vip.ToString();


        // vipArrs has 15 entries, so this check keeps the index in range; level 15 and above shows
        // a full bar.
        if (vip < 15)
        {
            vip_bottom.Find("vip_bg/lbl").GetComponent<UILabel>().text = leiJiMoney + "/" + (vipArrs[vip] / 10);
            vip_bottom.Find("vip_bg/vip").GetComponent<UISprite>().fillAmount = leiJiMoney * 10f / vipArrs[vip];
            vip_bottom.Find("title_lbl").GetComponent<UILabel>().text = "您现在是VIP" + vip + "再充值" + (vipArrs[vip] / 10 - leiJiMoney) + "元成为VIP" + (vip + 1);

        }
        else
        {
            vip_bottom.Find("vip_bg/lbl").GetComponent<UILabel>().text = "15000/15000";
            vip_bottom.Find("vip_bg/vip").GetComponent<UISprite>().fillAmount = 1f;
            vip_bottom.Find("title_lbl").GetComponent<UILabel>().text = "您现在已是最高VIP等级用户！";

        }

    }


    /// <summary>
    /// Waits for InitViewByEnumerator, so callers only need to start this coroutine.
    /// </summary>
    IEnumerator InitView()
    {
        yield return StartCoroutine(InitViewByEnumerator());
    }

    IEnumerator InitViewByEnumerator()
    {
        // The grid is built only once per instance. Later enables only refresh state and do not
        // add duplicate items.
        // This runs after the account query fills leiJiMoney, so the VIP bar shows current
        // progress.
        setVipValue();
        if (!IsInitFinish)
        {

            uisv = mTransform.GetComponentInChildren<UIScrollView>();
            mGrid = uisv.transform.Find("scroll").GetComponent<UIGrid>();

            GetEventListener(mTransform.Find("DQ_titleBack/right_btn/btn_back").gameObject).onClick = ButtonOnclick;
            GetEventListener(mTransform.Find("Left_bottom/btn_tequan").gameObject).onClick = ButtonOnclick;

            doThenLogic();

            IsInitFinish = true;
        }
        else
        {
            // Refresh path: items are found by the item_0 to item_7 names set in doThenLogic, and
            // only their offer styling and bonus labels change.
            for (int i = 0; i < moneyaerrs.Length; i++)
            {
                setTeHuiState(mGrid.transform.Find("item_" + i), i);
            }
        }
        yield return 0;
    }


    /// <summary>
    /// monthCard is "1" for the month card and defaults to "0" for ordinary packages; money is in
    /// yuan and yuanbao in currency.
    /// </summary>
    void SendChongzhiRequest(int money, int yuanbao, string monthCard = "0")
    {
        _sendType = Send_Type.CREATE_ORDER;


        Dictionary<string, string> _params = new Dictionary<string, string>();
        showProcess(false);


        // The order number must exist before the request, because the server ties it to this
        // purchase and PollOrder later queries the same number.
        orderNum = SDkBehaviour.Instance.getAnySDKOrderNum();


        // 充值
        _params.Add("CMD", "ailpayadd_ky");
        _params.Add("Passport", ApplicationData.UName);
        _params.Add("AreaID", ApplicationData.AreaID);
        _params.Add("APP_ID", "0");
        _params.Add("Extra", "0");
        _params.Add("Recharge_Gold_Count", yuanbao.ToString());
        _params.Add("Recharge_Money", money.ToString());
        _params.Add("OrderNumber", orderNum);
        _params.Add("Card", monthCard);

        _params.Add("_gameCode", "TS_CN");

        SendGETRequest(Constant.get_url, _params);

    }

    /// <summary>
    /// Pads a single digit to two characters, e.g. 7 gives "07"; longer numbers are returned
    /// unchanged.
    /// </summary>
    string i2s(int i)
    {
        string s = i.ToString();
        if (s.Length == 1)
        {
            s = "0" + s;
        }
        return s;
    }

    /// <summary>
    /// Pads to three characters, e.g. 7 gives "007" and 42 gives "042"; three or more digits are
    /// returned unchanged.
    /// </summary>
    string i3s(int i)
    {
        string s = i.ToString();
        if (s.Length == 1)
        {
            s = "00" + s;
        }
        else if (s.Length == 2)
        {
            s = "0" + s;
        }
        return s;
    }

    /// <summary>
    /// First-time grid build: hooks the month-card click, sets its label, then creates one item per
    /// price with its offer styling, price and currency labels and a click handler.
    /// </summary>
    void doThenLogic()
    {
        GameObject Prefab_item = Resources.Load<GameObject>("Prefabs/ZBH_chongzhiItem");

        GetEventListener(lbl_yueka.transform.parent.gameObject).onClick = ButtonOnclick;

        if (!ApplicationData.MenPaiInfo.IsBuyYueKa)
        {
            lbl_yueka.text = "每日可领取120灵石";
        } else
        {
            lbl_yueka.text = "月卡生效中 剩余" + ApplicationData.MenPaiInfo.lastYueKaDayCount + "天";
        }

        for (int i = 0; i < moneyaerrs.Length; i++)
        {
            // Each clone goes under the grid before it is renamed to item_i; ButtonOnclick and the
            // refresh loop both depend on that name.
            addChildToParent(mGrid.gameObject, Prefab_item = Instantiate(Prefab_item) as GameObject);
            Prefab_item.name = "item_" + i;

            setTeHuiState(Prefab_item.transform, i);

            Prefab_item.transform.Find("yuanbao_shu").GetComponent<UILabel>().text = moneyaerrs[i] + "元";
            Prefab_item.transform.Find("yuan_bg/Label").GetComponent<UILabel>().text = (moneyaerrs[i] * 10) + "灵石";


            GetEventListener(Prefab_item).onClick = ButtonOnclick;
        }

        // Laid out only after every child is added, then the scroll view is reset to its start and
        // the panel made visible.
        mGrid.Reposition();
        uisv.ResetPosition();

        uisv.panel.alpha = 1;

    }


    // A package shows the limited-offer style only if it is in TeHuiList and its matching
    // TeHuiState entry is true. The bonus is looked up by currency amount (yuan times 10), not by
    // yuan; the first package (6 yuan) has no bonus, so its label is cleared.
    private void setTeHuiState(Transform item, int i)
    {
        bool tehui = TeHuiList.Contains(moneyaerrs[i]) && getIsTehui(moneyaerrs[i]);
        item.Find("kuang/yuan").GetComponent<UISprite>().spriteName = tehui ? "qian_2" : "qian_1";
        item.Find("xianzhi").gameObject.SetActive(tehui);
        item.Find("zengsong_lbl").GetComponent<UILabel>().text = i == 0 ? string.Empty : "赠送" + getZengSongMoney(moneyaerrs[i] * 10, tehui);
    }

    /// <summary>
    /// Routes clicks by object name: any item_i starts a package purchase, and the other names open
    /// the VIP privileges view, go back, or buy the month card.
    /// </summary>
    private void ButtonOnclick(GameObject go)
    {
        string name = go.name;
        if (name.Contains("item_"))
        {
            // For item_3 the index is 3, so the price is 198 yuan and yuanBaoToBuy becomes 1980.
            sel_index = Utils.str2Int(name.Split('_')[1]);

            yuanBaoToBuy = moneyaerrs[sel_index] * 10;
            rmbToPay = moneyaerrs[sel_index];
            isToBuyYueka = false;

            SendChongzhiRequest(moneyaerrs[sel_index], yuanBaoToBuy);

        }
        else
        {
            switch (name)
            {
                case "btn_tequan":

                    toSceneView("LKL_viptequan");
                    break;


                case "btn_back":

                    toSceneView(toviewName);

                    break;


                case "a_yueka":

                    // Month card is priced here at 25 yuan for 300 currency, and the request
                    // carries card flag "1".
                    yuanBaoToBuy = 300;
                    isToBuyYueka = true;
                    rmbToPay = 25;


                    SendChongzhiRequest(25, 300, "1");

                    break;

            }

        }
    }



    /// <summary>
    /// Handles only the create-order answer. A long string opens as a URL, "1" starts an SDK
    /// payment, and known codes show specific toasts.
    /// </summary>
    protected override void busiFinish(string result)
    {
        if (_sendType == Send_Type.CREATE_ORDER)
        {
            // Any answer longer than ten characters is passed to Application.OpenURL; no SDK
            // payment or polling starts on this path.
            if (result != null && result.Length > 10)
            {
                showProcess(false);
                haveOrderToInquire = true;
                //支付宝
                Application.OpenURL(result);
                return;

            }
            else if (result == "1")
            {
                closeProcess();
                haveOrderToInquire = true;
                // PayOver is registered before payment starts so that it runs on success; the
                // month card pays 25 and a package pays its moneyaerrs price.
                if (isToBuyYueka)
                {
                    SDkBehaviour.Instance.setpaySucCallBack(PayOver);
                    SDkBehaviour.Instance.payForProduct(orderNum, 25);
                }
                else
                {
                    SDkBehaviour.Instance.setpaySucCallBack(PayOver);
                    SDkBehaviour.Instance.payForProduct(orderNum, moneyaerrs[sel_index]);
                }
                
               
            }
            else
            {
                
                // -1 and -3 get their own toasts; every other answer gets the generic failure
                // toast.
                if (result == "-1")
                {
                    closeProcess();
                    showToast("5分钟内不准连续购买月卡！");
                }
                else if (result == "-3")
                {
                    closeProcess();
                    showToast("当前月卡时效未过！");
                }
                else
                {
                    closeProcess();
                    showToast("生成订单失败！");
                }


            }
        }



    }

    /// <summary>
    /// Reads the account answer: result[2] is the cumulative total and result[3] to result[6] are
    /// the four offer flags. At least seven entries are needed.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        // 充值
        switch (_sendType)
        {
           

            // 查询
            case Send_Type.INQUIRE_ACCOUNT:

                // Integer division turns the total into yuan, e.g. 1285 gives 128.
                leiJiMoney = Utils.str2Int(result[2]) / 10;


                // 充值特惠  0可以购买 1已购买
                for (int i = 0; i < 4; i++)
                {
                    // "0" means the offer can still be bought, so true marks it active; index i
                    // matches TeHuiList[i].
                    TeHuiState[i] = result[i + 3] == "0";
                }



                StartCoroutine(InitView());


                break;


           
        }
    }

    /// <summary>
    /// Shows the server message from result[1] and still builds or refreshes the view with whatever
    /// state is already held.
    /// </summary>
    protected override void busiErorFinish(List<string> result)
    {

        showToast(result[1]);
        StartCoroutine(InitView());
    }

    #region 充值回调

    /// <summary>
    /// SDK success callback: shows progress and polls the order status up to eight times, three
    /// seconds apart.
    /// </summary>
    private void PayOver()
    {
        haveOrderToInquire = false;
        showProcess(false);
        StartCoroutine(PollOrder(8, 3));

    }

    /// <summary>
    /// Polls order status with a direct GET and reads the answer here instead of through
    /// busiFinish. A reply starting with '1' is parsed and shown in a success dialog, and polling
    /// stops. Otherwise it waits dTime and retries until times runs out, then shows an
    /// uncertain-result dialog.
    /// </summary>
    IEnumerator PollOrder(int times, float dTime)
    {
        while (times > 0)
        {
            _sendType = Send_Type.INQUIRE_ORDER;
            haveOrderToInquire = false;


            Dictionary<string, string> _params = new Dictionary<string, string>();

            _params.Add("CMD", "ailpaystatu");
            _params.Add("Passport", ApplicationData.UName);
            _params.Add("AreaID", ApplicationData.AreaID);
            _params.Add("OrderNumber", orderNum);
            _params.Add("_gameCode", Constant.AppCode);

            WWW www = WEBUtils.GET(Constant.get_url, _params);

            yield return www;

            string result = www.text;

            try
            {
                // Only a non-empty reply whose first character is '1' counts as confirmed;
                // anything else falls through to the wait and retry.
                if (result != null && result.Length > 0 && result[0] == '1')
                {
                    

                    


                    SDkBehaviour.Instance.RemovepaySucCallBack();
                    //处理结果
                    //关闭loading
                    closeProcess();


                    // After the first '|', comma-separated tokens follow, each split on '*'. For
                    // example, "1|a*318,b*3" gives a credited total of "318" and a new VIP level
                    // of "3".
                    string[] tmpA = result.Split('|');
                    string[] tmp = tmpA[1].Split(',');

                    string num = tmp[0].Split('*')[1];

                    GameObject dlg = showDialog("LKL_chongzhiOk", "Prefabs/");


                    GetEventListener(dlg.transform.Find("Auto/bg_title/bg_texture/btn_back").gameObject).onClick = delegate (GameObject go1)
                    {
                        closeDlgDialog();
                    };



                    UILabel lbl_dlg = dlg.transform.Find("Auto/bg_title/bg_texture/Label").GetComponent<UILabel>();


                    // The bonus is whatever was credited beyond the base amount, e.g. 318 credited
                    // minus 300 bought gives 18.
                    int zsYuanbao = Utils.str2Int(num) - yuanBaoToBuy;


                    // A single token means the VIP level did not change; a second token carries
                    // the new level.
                    if (tmp.Length == 1)
                    {
                        if (zsYuanbao == 0)
                        {

                            if (isToBuyYueka)
                            {
                                lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "灵石月卡包[ffffff]已到账！";

                                lbl_yueka.text = "月卡生效中 剩余30天";


                                ApplicationData.MenPaiInfo.IsBuyYueKa = true;
                                ApplicationData.MenPaiInfo.IsLingYueKa = false;

                                ApplicationData.MenPaiInfo.lastYueKaDayCount = 30;


                                lbl_yueka.text = "月卡生效中 剩余" + ApplicationData.MenPaiInfo.lastYueKaDayCount + "天";
                            }
                            else
                            {
                                lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石已到账！";
                            }

                            
                        }
                        else
                        {

                            lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石以及赠送的[ffd800]" + zsYuanbao + "[ffffff]灵石都已到账！";
                        }
                        // Adds the yuan just paid so the VIP bar reflects the purchase without a
                        // new account query.
                        leiJiMoney += rmbToPay;
                        setVipValue();
                    }
                    else
                    {

                        string newVip = tmp[1].Split('*')[1];

                        ApplicationData.MenPaiInfo.groupVip = newVip;
                        leiJiMoney += rmbToPay;

                        setVipValue();

                        // Threshold just crossed, used in the dialog text, e.g. new VIP 3 reads
                        // vipArrs[2] = 300, shown as 30 yuan.
                        int iTmp = vipArrs[Utils.str2Int(newVip) - 1];

                        if (zsYuanbao == 0)
                        {
                            

                            if (isToBuyYueka)
                            {
                                lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "灵石月卡包[ffffff]已到账！" + "由于累计充值超过" + (iTmp / 10) + "元，您已成为[ffd800]VIP" + newVip + "[ffffff]！";

                                

                                ApplicationData.MenPaiInfo.IsBuyYueKa = true;
                                ApplicationData.MenPaiInfo.IsLingYueKa = false;

                                ApplicationData.MenPaiInfo.lastYueKaDayCount = 30;


                                lbl_yueka.text = "月卡生效中 剩余" + ApplicationData.MenPaiInfo.lastYueKaDayCount + "天";
                            }
                            else
                            {
                                lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石已到账！" + "由于累计充值超过" + (iTmp / 10) + "元，您已成为[ffd800]VIP" + newVip + "[ffffff]！";
                            }
                        }
                        else
                        {
                            lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石以及赠送的[ffd800]" + zsYuanbao + "[ffffff]灵石都已到账！" + "由于累计充值超过" + (iTmp / 10) + "元，您已成为[ffd800]VIP" + newVip + "[ffffff]！";


                        }

                    }

                    // First-recharge notice is added once; the flag is then set to "1" locally so
                    // later purchases skip it.
                    if (ApplicationData.MenPaiInfo.isShouchong == "0")
                    {
                        lbl_dlg.text += "由于是首次充值，您还额外获得了一份礼包，请到传书领取！";
                        ApplicationData.MenPaiInfo.isShouchong = "1";
                    }
                    

                    // Passes the credited total from the reply to setGold.
                    setGold(Utils.str2Int(num));

                    orderNum = string.Empty;
                    yield break;
                }
            }
            catch(System.Exception e)
            {

                // A reply that starts with '1' but cannot be parsed shows the uncertain dialog,
                // and the loop then keeps polling after the wait.
                Debug.Log(e);

                GameObject dlgExc = showDialog("LKL_chongzhiUnsure", "Prefabs/");

                GetEventListener(dlgExc.transform.Find("Auto/bg_title/bg_texture/btn_back").gameObject).onClick = delegate (GameObject go1)
                {
                    closeDlgDialog();
                };
            }

           

            yield return new WaitForSeconds(dTime);
            
            times--;
        }


        //处理结果

        closeProcess();
        // Reached only after every try failed to confirm; progress is closed and events unlocked
        // before the uncertain dialog opens.
        unlockEvent();


        GameObject dlgFail = showDialog("LKL_chongzhiUnsure", "Prefabs/");

        GetEventListener(dlgFail.transform.Find("Auto/bg_title/bg_texture/btn_back").gameObject).onClick = delegate (GameObject go1)
        {
            closeDlgDialog();
        };
    }

    /// <summary>
    /// Same polling as PollOrder, but the reply has a third '|' field with the yuan actually paid,
    /// so card payments worth more or less than the price are reported. It does not remove the SDK
    /// callback or unlock events.
    /// </summary>
    IEnumerator PollOrderYiBao(int times, float dTime)
    {
        while (times > 0)
        {
            _sendType = Send_Type.INQUIRE_ORDER;
            haveOrderToInquire = false;


            Dictionary<string, string> _params = new Dictionary<string, string>();

            _params.Add("CMD", "ailpaystatu");
            _params.Add("Passport", ApplicationData.UName);
            _params.Add("AreaID", ApplicationData.AreaID);
            _params.Add("OrderNumber", orderNum);
            _params.Add("_gameCode", Constant.AppCode);

            WWW www = WEBUtils.GET(Constant.get_url, _params);

            yield return www;

            string result = www.text;

            print(result);

            try
            {
                if (result != null && result.Length > 0 && result[0] == '1')
                {
                    

                    closeProcess();
                    //处理结果

                    string[] tmpA = result.Split('|');
                    string[] tmp = tmpA[1].Split(',');

                    string num = tmp[0].Split('*')[1];

                    // Yuan actually paid, compared with rmbToPay to detect a short or excess card
                    // value.
                    int rmbRealPay = Utils.str2Int(tmpA[2]);

                    GameObject dlg = showDialog("LKL_chongzhiOk", "Prefabs/");


                    GetEventListener(dlg.transform.Find("Auto/bg_title/bg_texture/btn_back").gameObject).onClick = delegate (GameObject go1)
                    {
                        closeDlgDialog();
                    };



                    UILabel lbl_dlg = dlg.transform.Find("Auto/bg_title/bg_texture/Label").GetComponent<UILabel>();



                    int zsYuanbao = 0;



                    if (tmp.Length == 1)
                    {
                        // Short payment: e.g. a 30 yuan package paid with a 20 yuan card reports
                        // the credited total as is and adds only 20 to leiJiMoney.
                        if (rmbToPay > rmbRealPay)
                        {
                            lbl_dlg.text = "由于充值卡金额不够，系统按照卡的面值[ffd800]" + rmbRealPay + "[ffffff]元,返还给您[ffd800]" + num + "[ffffff]灵石!";
                            leiJiMoney += rmbRealPay;
                            setVipValue();
                        }
                        else
                        {
                            // Excess is refunded at ten per yuan. For example, paying 50 for a 30
                            // yuan package gives 200, and with 518 credited the bonus is 518 - 200
                            // - 300 = 18.
                            int bcYubanbao = 10 * (rmbRealPay - rmbToPay);


                            zsYuanbao = Utils.str2Int(num) - bcYubanbao - yuanBaoToBuy;

                            string bcStr = string.Empty;

                            if (bcYubanbao > 0)
                            {
                                bcStr = "另由于充值卡金额大于所购买款项，系统按照超出的金额[ffd800]" + (rmbRealPay - rmbToPay) + "[ffffff]元,返还给您[ffd800]" + bcYubanbao + "[ffffff]灵石!";
                            }

                            if (zsYuanbao == 0)
                            {


                                if (isToBuyYueka)
                                {
                                    lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "灵石月卡包[ffffff]已到账！" + bcStr;

                                    lbl_yueka.text = "月卡生效中 剩余30天";


                                    ApplicationData.MenPaiInfo.IsBuyYueKa = true;
                                    ApplicationData.MenPaiInfo.IsLingYueKa = false;

                                    ApplicationData.MenPaiInfo.lastYueKaDayCount = 30;


                                    lbl_yueka.text = "月卡生效中 剩余" + ApplicationData.MenPaiInfo.lastYueKaDayCount + "天";
                                }
                                else
                                {
                                    lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石已到账！" + bcStr;
                                }
                            }
                            else
                            {
                                lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石以及赠送的[ffd800]" + zsYuanbao + "[ffffff]灵石都已到账！" + bcStr;
                            }

                            leiJiMoney += rmbToPay;
                            setVipValue();
                        }
                    }
                    else
                    {
                        
                        string newVip = tmp[1].Split('*')[1];

                        ApplicationData.MenPaiInfo.groupVip = newVip;
                        // In the VIP branch the cumulative total grows by the amount actually
                        // paid, before the short or excess cases are told apart.
                        leiJiMoney += rmbRealPay;

                        setVipValue();

                        int iTmp = vipArrs[Utils.str2Int(newVip) - 1];

                        string newVipStr =  "由于累计充值超过" + (iTmp / 10) + "元，您已成为[ffd800]VIP" + newVip + "[ffffff]！";

                        


                        if (rmbToPay > rmbRealPay)
                        {
                            lbl_dlg.text = "由于充值卡金额不够，系统按照卡的面值[ffd800]" + rmbRealPay + "[ffffff]元,返还给您[ffd800]" + num + "[ffffff]灵石!" + newVipStr;
                        }
                        else
                        {

                            int bcYubanbao = 10 * (rmbRealPay - rmbToPay);


                            zsYuanbao = Utils.str2Int(num) - bcYubanbao - yuanBaoToBuy;

                            string bcStr = string.Empty;

                            if (bcYubanbao > 0)
                            {
                                bcStr = "另由于充值卡金额大于所购买款项，系统按照超出的金额[ffd800]" + (rmbRealPay - rmbToPay) + "[ffffff]元,返还给您[ffd800]" + bcYubanbao + "[ffffff]灵石!";
                            }

                            if (zsYuanbao == 0)
                            {
                                if (isToBuyYueka)
                                {
                                    lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "灵石月卡包[ffffff]已到账！" + newVipStr + bcStr;


                                    ApplicationData.MenPaiInfo.IsBuyYueKa = true;
                                    ApplicationData.MenPaiInfo.IsLingYueKa = false;

                                    ApplicationData.MenPaiInfo.lastYueKaDayCount = 30;


                                    lbl_yueka.text = "月卡生效中 剩余" + ApplicationData.MenPaiInfo.lastYueKaDayCount + "天";
                                }
                                else
                                {
                                    lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石已到账！" + newVipStr + bcStr;
                                }
                            }
                            else
                            {
                                lbl_dlg.text = "恭喜！您充值的[ffd800]" + yuanBaoToBuy + "[ffffff]灵石以及赠送的[ffd800]" + zsYuanbao + "[ffffff]灵石都已到账！" + newVipStr + bcStr;
                            }
                        }
                    }


                    setGold(Utils.str2Int(num));


                    orderNum = string.Empty;
                    
                    if (ApplicationData.MenPaiInfo.isShouchong == "0")
                    {
                        lbl_dlg.text += "由于是首次充值，您还额外获得了一份礼包，请到传书领取！";
                        ApplicationData.MenPaiInfo.isShouchong = "1";
                    }

                    yield break;
                }
            }
            catch (System.Exception e)
            {

                Debug.Log(e);

                GameObject dlgExc = showDialog("LKL_chongzhiUnsure", "Prefabs/");

                GetEventListener(dlgExc.transform.Find("Auto/bg_title/bg_texture/btn_back").gameObject).onClick = delegate (GameObject go1)
                {
                    closeDlgDialog();
                };
            }



            yield return new WaitForSeconds(dTime);

            times--;
        }


        //处理结果

        closeProcess();

        GameObject dlgFail = showDialog("LKL_chongzhiUnsure", "Prefabs/");

        GetEventListener(dlgFail.transform.Find("Auto/bg_title/bg_texture/btn_back").gameObject).onClick = delegate (GameObject go1)
        {
            closeDlgDialog();
        };
    }
    #endregion






    #region 充值特惠，额外赠送灵石

    /// <summary>
    /// Bonus currency for a package, keyed by its currency amount, not by yuan. Amounts not listed,
    /// such as 60, give 0. Offer packages take the larger value, e.g. 6480 gives 12960 with the
    /// offer and 498 without.
    /// </summary>
    int getZengSongMoney(int chargeGold, bool isTehui = false)
    {
        int zhi = 0;

        switch (chargeGold)
        {
            case 300:

                if (isTehui)
                {
                    zhi = 600;
                }
                else
                {
                    zhi = 18;
                }

                break;
            case 980:
                zhi = 98;
                break;
            case 1980:

                if (isTehui)
                {
                    zhi = 1980;
                }
                else
                {
                    zhi = 298;
                }

                break;
            case 3280:
                zhi = 498;
                break;
            case 6480:

                if (isTehui)
                {
                    zhi = 12960;
                }
                else
                {
                    zhi = 498;
                }


                break;
            case 9800:
                zhi = 3480;
                break;
            case 19800:
                if (isTehui)
                {
                    zhi = 19800;
                }
                else
                {
                    zhi = 7980;
                }


                break;
        }

        return zhi;
    }


    /// <summary>
    /// Looks up the price's position in TeHuiList and returns the flag at the same index in
    /// TeHuiState, e.g. 198 is index 1 so TeHuiState[1] decides; a price not in the list gives
    /// false.
    /// </summary>
    bool getIsTehui(int money)
    {
        int i = 0;
        for (; i < TeHuiList.Count; i++)
        {
            if (money == TeHuiList[i])
            {
                break;
            }
        }

        if (i < TeHuiList.Count)
        {
            if (TeHuiState[i] == true)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }



    }

    #endregion
}
