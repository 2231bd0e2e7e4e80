/*
 * Shows a hero's skills as a list and lets the player upgrade them with skill points and yinliang.
 * OnEnable picks which skills of showGen to show, then asks the server for the sect info; the
 * reply sets the point count and recovery countdown and builds one row per skill. Each upgrade
 * click is applied locally at once through busiFinish and queued in sel_StrList. The queue is sent
 * as one batched request when points run out, when the window is closed, or at guide step 49.
 * Every request sets _sendType first, because busiFinish and busiErorFinish use it to tell replies
 * apart.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillSJBehaviour : BaseMonoBehaviour
{
    public enum SendType
    {
        NONE,
        MENPAIINFO,//发送门派信息请求,并读取
        BUYJINENGDIAN,//购买技能点
        SKILLUP,//Skill升级
        SKILLUPReal,//确定真正升级
    }

    /// <summary>
    /// Set before each request, and before the local SKILLUP call, so that the shared reply
    /// handlers run the matching branch.
    /// </summary>
    private SendType _sendType;

    private AutoFindWidget m_afw;

    private GameObject item;
    /// <summary>
    /// Set by the caller before the object is enabled: -1 lists every skill of showGen, any other
    /// value is a 1-based skill index.
    /// </summary>
    public static int showSkillIndex;//-1 显示所有技能
    public static Dizi showGen;

    private UIGrid mGrid;
    private UISprite uisprite;

    private UILabel top_lbl;
    private UILabel nowLast_lbl;

    private SkillInfo[] skill_arrs;
    private SkillInfo sel_info;

    /// <summary>
    /// Holds whichever price was set last: the upgrade price in yinliang from getNeedYinLiang, or
    /// the skill-point price in gold from showBuyJiNengdianDialog. The SKILLUP and BUYJINENGDIAN
    /// branches each deduct it, so it must be set just before its action.
    /// </summary>
    [HideInInspector]
    public int costMoney;
    [HideInInspector]
    public int costYinLiang;

    /// <summary>
    /// Keeps the countdown loop running; clearing it stops the loop at its next pass.
    /// </summary>
    private bool djs_flag = true;

    public PublicFuntion.CallGetNull mCall;//调用者 传入的回调

    private Dizi backup_dizi;
    /// <summary>
    /// Tells the SKILLUPReal reply to close the dialog instead of opening the point-buy dialog.
    /// </summary>
    private bool IsClickCloseBtn = false;

    /// <summary>
    /// Row whose labels are refreshed after a local upgrade.
    /// </summary>
    private GameObject sel_item;
    /// <summary>
    /// Seconds left until skill points are full; startDaoJishi counts it down one per second.
    /// </summary>
    private int miaocha;

    /// <summary>
    /// Places of skills upgraded locally but not yet sent, one entry per upgrade, so two upgrades
    /// of place 1 and one of place 3 send "1,1,3".
    /// </summary>
    private List<string> sel_StrList = new List<string>();

    void sendMenPaiInfo()
    {
        _sendType = SendType.MENPAIINFO;
        showProcess();
        SendWCFRequest(1, 2, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    private void setDataValue(MenpaiInfo menPaiInfo)
    {
        // The seconds arrive as a string and are parsed before the countdown starts.
        miaocha = Utils.str2Int(menPaiInfo.jiNengDianHuifuTime);

        setJinengDian(menPaiInfo.jiNengDianCount);
        StartCoroutine(startDaoJishi());

        // A later OnEnable builds the list again, so the rows of the last one go first.
        PublicFuntion.trimChild(mGrid.transform);
        for (int i = 0; i < skill_arrs.Length; i++)
        {
            GameObject newItem = NGUITools.AddChild(mGrid.gameObject, item);//创建
            // Each row is named by its zero-padded index, and AddItemValue and ButtonClick parse
            // that name back to find its SkillInfo.
            newItem.name = Utils.getFourStrByZero(i);
            AddItemValue(newItem);
        }

        mGrid.Reposition();
        m_afw.MyGetComponentByName<UIScrollView>("Scroll View").ResetPosition();


        int a_index = XinShouYinDao.Instance.SelectIndex;
        switch (a_index)
        {
            // Guide step 46 locks input and points the guide at this window.
            case 46:
                lockEvent();
                XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0.35f);
                break;
        }

    }

    protected override void busiErorFinish(List<string> result)
    {
        // While the guide is active, a failed real upgrade moves the guide on to step 90 and other
        // failures show nothing; outside the guide the server message in result[1] is shown.
        if (ApplicationData.MenPaiInfo.isNeedYindao != -1)
        {
            switch (_sendType)
            {
                case SendType.SKILLUPReal:
                    XinShouYinDao.Instance.show(90);
                    break;
            }
        }
        else
        {
            showToast(result[1]);
        }
    }

    private void AddItemValue(GameObject go)
    {
        // Gets its SkillInfo from the row name set in setDataValue.
        SkillInfo info = skill_arrs[Utils.str2Int(go.name)];

        AutoFindWidget m_new_afw = AutoFindWidget.Get(go);
        m_new_afw.setCallBack(ButtonClick);

        uisprite = m_new_afw.MyGetComponentByName<UISprite>("icon");
        uisprite.spriteName = info.SkillID;
        m_new_afw.MyGetComponentByName<UILabel>("Lv").text = "lv" + info.SkillLevel;
        m_new_afw.MyGetComponentByName<UILabel>("name_lbl").text = info.SkillName;

        // Level "0" means locked: show the lock and hide the price and upgrade button.
        m_new_afw.MyGetComponentByName<UISprite>("lock").gameObject.SetActive(info.SkillLevel == "0");
        m_new_afw.MyGetComponentByName<Transform>("yinliang_obj").gameObject.SetActive(info.SkillLevel != "0");
        m_new_afw.MyGetComponentByName<UISprite>("btn_shengji").gameObject.SetActive(info.SkillLevel != "0");
        if (info.SkillLevel != "0") m_new_afw.MyGetComponentByName<UILabel>("yinliang_lbl").text = getNeedYinLiang(info) + "";
    }

    private int getNeedYinLiang(SkillInfo info)
    {
        // Price is level times 500 for places 1 and 2 and level times 1000 for places 3 and 4, so
        // a level 3 skill in place 4 costs 3000; any other place costs 0.
        int result = 0;

        int place = Utils.str2Int(info.Place);
        int level = Utils.str2Int(info.SkillLevel);

        switch (place)
        {
            case 1:
            case 2:
                result = level * 500;
                break;
            case 3:
            case 4:
                result = level * 1000;
                break;
        }

        return result;
    }

    void autoFindView()
    {
        // Runs once, because later enables reuse the cached widgets and prefab.
        if (m_afw == null)
        {
            m_afw = AutoFindWidget.Get(gameObject);
            m_afw.setCallBack(ButtonClick);

            item = Resources.Load<GameObject>("Prefabs/DQ_jnsj_item");

            mGrid = m_afw.MyGetComponentByName<UIGrid>("Grid");

            top_lbl = m_afw.MyGetComponentByName<UILabel>("top_lbl");
            nowLast_lbl = m_afw.MyGetComponentByName<UILabel>("nowLast_lbl");
        }
    }

    void OnEnable()
    {
        autoFindView();
        doThenLogic();
    }

    private void doThenLogic()
    {
        if (showSkillIndex == -1)
        {
            // Full list uses the tall background.
            skill_arrs = showGen.skillInfo_arrs;
            m_afw.MyGetComponentByName<UISprite>("backGround").height = 780;
        }
        else
        {
            // showSkillIndex is 1-based, so 2 shows element 1 in a shorter panel with the content
            // moved down 180.
            skill_arrs = new SkillInfo[] { showGen.skillInfo_arrs[showSkillIndex - 1] };
            m_afw.MyGetComponentByName<UISprite>("backGround").height = 360;
            m_afw.MyGetComponentByName<Transform>("auto").transform.localPosition = Vector3.down * 180;
        }

        backup_dizi = showGen.getCopyDizi();

        sendMenPaiInfo();
    }

    private void realSkillUpRequest(bool flag = false)
    {
        IsClickCloseBtn = flag;
        showProcess();
        _sendType = SendType.SKILLUPReal;
        // The queue is joined before it is cleared, so the request still carries every pending
        // place.
        string str = string.Join(",", sel_StrList.ToArray());
        SendWCFRequest(5, 4, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { showGen.ID, str });
        sel_StrList.Clear();
    }

    protected override void busiFinish(List<string> result)
    {
        switch (_sendType)
        {
            // The reply is applied only when it parses and has a groupId.
            case SendType.MENPAIINFO:
                MenpaiInfo menpai_info = MenPaiInfoHandler.getMenpaiInfo(result);
                if (menpai_info != null && menpai_info.groupId != null)
                {
                    ApplicationData.MenPaiInfo = menpai_info;
                    setDataValue(menpai_info);
                }
                break;

            case SendType.BUYJINENGDIAN:
                // result[2] replaces the point count rather than adding to it, and the countdown
                // is stopped and shows the full-points text.
                int yindao_buy_count = Utils.str2Int(result[2]);
                showToast("购买成功,恭喜获得" + yindao_buy_count + "技能点！");
                closeDlgDialog();

                djs_flag = false;
                setDaojishiStr(null);

                int jindianCount = yindao_buy_count;
                ApplicationData.MenPaiInfo.jiNengDianCount = jindianCount;
                setJinengDian(jindianCount);

                miaocha = 0;
                ApplicationData.MenPaiInfo.jiNengDianHuifuTime = "0";

                //对话框里面购买的执行
                ApplicationData.MenPaiInfo.jiNengDianBuyCount++;
                // Deducts the gold price that showBuyJiNengdianDialog stored in costMoney.
                setGold(costMoney, false);
                break;

            // The server reply holds the point count, seconds to full, buy count and the four
            // skill levels in result[2] to result[8]. These overwrite the values that the local
            // upgrades guessed.
            case SendType.SKILLUPReal:
                ApplicationData.MenPaiInfo.jiNengDianCount = Utils.str2Int(result[2]);
                miaocha = Utils.str2Int(ApplicationData.MenPaiInfo.jiNengDianHuifuTime = result[3]);//还有多少秒充满
                ApplicationData.MenPaiInfo.jiNengDianBuyCount = Utils.str2Int(result[4]);
                showGen.Skill1Lv = Utils.str2Int(result[5]);
                showGen.Skill2Lv = Utils.str2Int(result[6]);
                showGen.Skill3Lv = Utils.str2Int(result[7]);
                showGen.Skill4Lv = Utils.str2Int(result[8]);

                DiziHelper.upDateDizi(showGen);

                backup_dizi = showGen.getCopyDizi();

                // After a batch sent from a normal click, guide step 49 goes to step 90, and
                // otherwise points ran out, so the buy dialog opens.
                if (!IsClickCloseBtn)
                {
                    switch (XinShouYinDao.Instance.SelectIndex)
                    {
                        case 49:
                            XinShouYinDao.Instance.show(90);
                            break;

                        default:
                            showBuyJiNengdianDialog();
                            break;
                    }
                }
                else
                {
                    closeDlgDialog();
                }

                break;

            // Reached only from ButtonClick with a fake reply, so nothing here reads result. It
            // raises level and attribute locally; for example GrowUp 15 adds 1.5 to the attribute.
            case SendType.SKILLUP:
                int originLevel = Utils.str2Int(sel_info.SkillLevel);

                sel_info.Attribute = (Utils.str2double(sel_info.Attribute) + sel_info.GrowUp / 10d) + "";
                sel_info.SkillLevel = (originLevel + 1) + "";

                switch (sel_info.Place)
                {
                    case "1":
                        showGen.Skill1Lv = originLevel + 1;
                        break;
                    case "2":
                        showGen.Skill2Lv = originLevel + 1;
                        break;
                    case "3":
                        showGen.Skill3Lv = originLevel + 1;
                        break;
                    case "4":
                        showGen.Skill4Lv = originLevel + 1;
                        break;
                }

                // Each upgrade adds 299 seconds of recovery, and a total of exactly 299 means the
                // countdown had stopped at 0, so a new one starts.
                miaocha += 299;
                if (miaocha == 299) StartCoroutine(startDaoJishi());

                ApplicationData.MenPaiInfo.jiNengDianCount--;
                setJinengDian(ApplicationData.MenPaiInfo.jiNengDianCount);

                // Deducts the yinliang price that ButtonClick stored in costMoney.
                setYinliang(costMoney, false);

                AutoFindWidget.Get(sel_item).MyGetComponentByName<UILabel>("yinliang_lbl").text = getNeedYinLiang(sel_info) + "";
                AutoFindWidget.Get(sel_item).MyGetComponentByName<UILabel>("Lv").text = "lv" + sel_info.SkillLevel;

                if (mCall != null) mCall();

                switch (XinShouYinDao.Instance.SelectIndex)
                {
                    case 47:
                        XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
                        break;
                    case 48:
                        XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
                        break;
                    case 49:
                        // At guide step 49 the queued upgrade is sent at once.
                        realSkillUpRequest();
                        break;

                }
                break;
        }
    }

    public void ButtonClick(GameObject go)
    {
        switch (go.name)
        {
            case "close-bt":
                // Pending local upgrades are sent before closing, and the reply then closes the
                // dialog.
                if (sel_StrList.Count == 0)
                {
                    closeDlgDialog();
                }
                else
                {
                    realSkillUpRequest(true);
                }
                break;

            //技能升级按钮
            case "btn_shengji":
                // The button sits inside the row, so the parent's name gives the skill index.
                sel_item = go.transform.parent.gameObject;
                int index = Utils.str2Int(sel_item.name);
                sel_info = skill_arrs[index];

                // A skill level may not reach past the hero's level.
                if (Utils.str2Int(sel_info.SkillLevel) >= Utils.str2Int(showGen.GenLevel))
                {
                    showToast("技能等级不能超过英雄等级！");
                    return;
                }

                if (ApplicationData.MenPaiInfo.jiNengDianCount > 0)
                {
                    costMoney = getNeedYinLiang(sel_info);
                    // The SKILLUP step later deducts costMoney.
                    if (costMoney > getYinLiang())
                    {
                        ShowBuyYinLiangDialog(null, "元宝不足,是否使用招财购买元宝?");
                    }
                    else
                    {
                        _sendType = SendType.SKILLUP;
                        sel_StrList.Add(sel_info.Place);
                        busiFinish(new List<string>() { "1", "0" });
                    }
                }
                else
                {
                    // With no points left, queued upgrades are sent first; only an empty queue
                    // opens the buy dialog.
                    if (sel_StrList.Count == 0)
                    {
                        showBuyJiNengdianDialog();
                    }
                    else
                    {
                        realSkillUpRequest();
                    }

                }

                break;

            default:
                break;
        }
    }



    //技能点购买代码
    void showBuyJiNengdianDialog()
    {
        // Price grows with each purchase: 10 times (buys so far + 1), so after 2 buys the next
        // costs 30 gold.
        int yindao_buy_count = ApplicationData.MenPaiInfo.jiNengDianBuyCount;

        GameObject dialog = showDialog("DQ_jndbuy", "Prefabs/", true);
        UILabel content_text = dialog.transform.Find("content_text").GetComponent<UILabel>();

        costMoney = 10 * (yindao_buy_count + 1);

        // Fills the prefab's format text with the point amount (20 above VIP 4, else 10), the
        // price and the buy count.
        content_text.text = string.Format(content_text.text, getVip() > 4 ? 20 : 10, costMoney, yindao_buy_count);

        GetEventListener(dialog.transform.Find("btns/b-buy-bt").gameObject).onClick = (GameObject go) =>
        {
            if (getGold() < costMoney)
            {
                showToast("灵石不足！");
                return;
            }
            showProcess();
            _sendType = SendType.BUYJINENGDIAN;
            SendWCFRequest(5, 3, Utils.str2Int(getGroupId()), getMacAddress(), null);
        };

        GetEventListener(dialog.transform.Find("btns/b-close-bt").gameObject).onClick = (GameObject go) =>
        {
            closeDlgDialog();
        };
    }

    /// <summary>
    /// Marks the countdown as running even when it exits at once because miaocha is 0.
    /// </summary>
    private IEnumerator startDaoJishi()
    {
        djs_flag = true;

        if (miaocha == 0) yield break;

        while (djs_flag)
        {
            RefreshDJSView(miaocha);
            // Ends at 0, so the next upgrade's 299 starts a new countdown.
            if (miaocha == 0) yield break;
            miaocha--;
            yield return new WaitForSeconds(1);
        }
    }

    private void RefreshDJSView(int miaocha)
    {
        // Only the seconds toward the next point are shown. At 599 left it shows 00:04:59, and
        // each time the remainder hits 0 (at 300 and at 0) one point is added.
        int tempMiao = (miaocha % 300);
        int[] showMiao = Utils.getEndDate(tempMiao);//把秒换算成 时 ，分，秒
        setDaojishiStr(Utils.addZero(showMiao[0]) + ":" + Utils.addZero(showMiao[1]) + ":" + Utils.addZero(showMiao[2]));

        if (tempMiao == 0)
        {
            setJinengDian(++ApplicationData.MenPaiInfo.jiNengDianCount);
        }

        // At 0 points are full, so the text switches and the loop ends.
        if (miaocha == 0)
        {
            setDaojishiStr(null);
            djs_flag = false;
        }
    }

    private void setJinengDian(int jinengDian)
    {
        nowLast_lbl.text = string.Format("当前剩余:{0}", jinengDian);
    }

    private void setDaojishiStr(string time)
    {
        if (time == null)
        {
            top_lbl.text = "技能点已达到最大值";
        }
        else
        {
            top_lbl.text = string.Format("{0} 后获得1技能点", time);
        }
    }
}
