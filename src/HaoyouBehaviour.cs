/*
 * Drives a two-tab panel that lists the player's friends and enemies, fetched together in one
 * server request and split by each entry's Type. InitView, started once from Start, looks up the
 * UI objects, builds six reusable rows under a LoopScrollView and sends the first list request;
 * later OnEnable calls reselect the friend tab and fetch the list again. Every request stores its
 * kind in m_GetInfoState, and busiFinish switches on that field to decide how to read the reply,
 * so the field only describes the latest request sent. ButtonClick handles every click here,
 * including the buttons of dialogs opened into popPanel, by GameObject name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HaoyouBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Tween on the grid; FreshListView plays it only when m_IsNeedToPlayAni is set.
    /// </summary>
    TweenAnimation m_TweenAni;
    /// <summary>
    /// Set by SetHaoyouPanel and SetChouDiPanel and cleared once the tween plays, so refreshes
    /// caused by a reply don't replay it.
    /// </summary>
    bool m_IsNeedToPlayAni = true;

    /// <summary>
    /// Expansion count read from reply field 3. The price shown and the amount passed to setGold
    /// are both 5 times this value, so a count of 2 gives 10. It goes up by one after each
    /// successful expansion.
    /// </summary>
    int m_HaoyoucaoLv = 0;
    /// <summary>
    /// Capacity text from reply field 2, shown as the right side of the "count/max" label.
    /// </summary>
    string m_HaoyouMax = "";

    //查询好友列表, 组员等级/队名
    string m_GroupLevel = "1";
    /// <summary>
    /// Name typed in the search dialog. It is sent with m_GroupLevel as the search arguments, and
    /// it is matched against m_HaoyouList names when the search returns no rows.
    /// </summary>
    string m_GroupName = string.Empty;

    /// <summary>
    /// Entry the open dialog acts on. The delete request, the info dialog and the invite all read
    /// it.
    /// </summary>
    FriendInfo m_SelInfo;
    /// <summary>
    /// Row index parsed from a clicked row's name; ChuanShu reads the current tab's list at this
    /// index.
    /// </summary>
    int m_Pos = 0;

    /// <summary>
    /// Kind of the last request sent; busiFinish reads it to choose how to parse the reply.
    /// </summary>
    enum GetInfoState
    {
        GetHaoyouList,              //查询好友列表, 组员等级/队名
        GetKejiaHaoyouList,         
        SendHaoyouQingqiu,          //发送好友请求
        SendDeleteFriend,           //发送删除好友请求
        SendChuanshu,               //发送传书

		SendKuochongHaoyou,           //发送好友栏扩充
    }
    GetInfoState m_GetInfoState;

    List<FriendInfo> m_HaoyouList = new List<FriendInfo>();
    List<FriendInfo> m_AddHaoyouList = new List<FriendInfo>();              //查询好友返回
    /// <summary>
    /// Entries whose Type isn't "1"; the enemy tab shows this list.
    /// </summary>
    List<FriendInfo> m_BadList = new List<FriendInfo>();

    static Dictionary<string, int> badStateDict;
    static Dictionary<string, int> haoyouStateDict;

    GameObject JiaHaoyouBtn;

    GameObject leftTopLabel;
    GameObject leftBackLabel;
    GameObject rightTopLabel;
    GameObject rightBackLabel;

    UISprite leftTextSpr;
    UISprite rightTextSpr;

    UIScrollView listview;
    LoopScrollView loopview;
    UIGrid grid;

    /// <summary>
    /// Chooses which list AddItem, FreshListView and ChuanShu read, and which dialog a row click
    /// opens.
    /// </summary>
    bool m_IsHaoyouPanel = true;

    /// <summary>
    /// Which action the shared confirmation dialog is asking about; the NormalDlg_left case reads
    /// it to pick the request.
    /// </summary>
    enum pop_typeEnum
    {
        pop_DeleteHaoyou,
        pop_DeleteChoudi,
        pop_KuoChongHaoyou,
    }
    pop_typeEnum m_Pop_Type;

    //上限
    GameObject shangxian_back;
    UISprite shangxian_left;
    UILabel shangxian_right;

    //3种弹出框
    GameObject popPanel;

    /// <summary>
    /// Lets OnEnable skip the first activation, when the UI references aren't found yet and
    /// InitView sends the first request itself.
    /// </summary>
    bool m_IsFirstEnter = true;

    void Start()
    {
        // Runs as a coroutine because InitView waits one frame before creating the rows.
        StartCoroutine(InitView());

        m_IsFirstEnter = false;
    }

    void OnEnable()
    {
        if (!m_IsFirstEnter)
        {
            SetHaoyouPanel();
            GetHaoyouList();
        }
    }

    void OnDisable()
    {
        // Removes any dialog still open so it doesn't remain when the panel is shown again.
        if (popPanel)
        {
            Destroy(popPanel);
            popPanel = null;
        }
    }

    /// <summary>
    /// 获取玩家好友
    /// </summary>
    void GetHaoyouList()
    {
        m_GetInfoState = GetInfoState.GetHaoyouList;
        // Code 3,1 with no arguments; busiFinish reads the entries plus capacity (field 2) and
        // expansion count (field 3) from the reply.
        SendWCFRequest(3, 1, Utils.str2Int(getGroupId()), string.Empty, null);
    }

    /// <summary>
    /// 获取某个值的好友
    /// </summary>
    void GetKejiaHaoyouList()
    {
        m_GetInfoState = GetInfoState.GetKejiaHaoyouList;
        // Code 3,4 with the typed name and level; busiFinish reads the matching players from reply
        // field 2 onward.
        SendWCFRequest(3, 4,
                       Utils.str2Int(getGroupId()),
                       string.Empty,
                       new string[] { m_GroupName, m_GroupLevel });
    }

    /// <summary>
    /// Walks the grid's child transforms, so inactive rows get the new button sprite too.
    /// </summary>
    void SetItemRightText(string name)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            grid.transform.GetChild(i).FindChild("spr_btn").FindChild("click_text").GetComponent<UISprite>().spriteName = name;
        }
    }

    /// <summary>
    /// Fills one row from the current tab's list; index must be a valid position in that list.
    /// </summary>
    void AddItem(GameObject obj, int index)
    {
        List<FriendInfo> tempList;
        if (m_IsHaoyouPanel)
        {
            tempList = m_HaoyouList;
        }
        else
        {
            tempList = m_BadList;
        }

        obj.transform.FindChild("daohang").GetComponent<UILabel>().text = tempList[index].Xiuwei;
        obj.transform.FindChild("menpai").GetComponent<UILabel>().text = tempList[index].Menpai;
        obj.transform.FindChild("haoyou_name").GetComponent<UILabel>().text = tempList[index].GroupName;
        obj.transform.FindChild("dengji_right").GetComponent<UILabel>().text = "Lv" + tempList[index].Level;
        obj.transform.FindChild("vip").GetComponent<UILabel>().text = "v" + tempList[index].VipLevel;
    }

    #region 接受返回

    /// <summary>
    /// Handles every server reply. It stops on a null reply or when field 0 isn't "1", then
    /// branches on m_GetInfoState.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        base.busiFinish(result);

        if (result == null || result.Equals("device") || result.Equals("anyType{}"))
        {
            return;
        }

        Debug.Log("参数");

        foreach (string item in result)
        {
            Debug.Log(item);
        }

        if (result[0] != "1")
        {
            return;
        }

        switch (m_GetInfoState)
        {
            case GetInfoState.SendKuochongHaoyou:
                // Passes the amount the confirmation showed, then raises the count. A count of 3
                // passes 15, and the next prompt asks 20.
                setGold(m_HaoyoucaoLv * 5, false);
                m_HaoyoucaoLv++;
                m_HaoyouMax = result[2];

                showToast("扩充成功!");

                shangxian_right.text = m_HaoyouList.Count + "/" + m_HaoyouMax;
                break;
            case GetInfoState.GetHaoyouList:
                m_HaoyouList.Clear();
                m_BadList.Clear();
                // Type "1" goes to m_HaoyouList and any other Type to m_BadList. The enemy dialog
                // therefore switches on "2" to "5".
                List<FriendInfo> temp_arr = HaoYouSAXHandler.GetResult(result);

                for (int i = 0; i < temp_arr.Count; i++)
                {
                    if (temp_arr[i].Type == "1")
                    {
                        m_HaoyouList.Add(temp_arr[i]);
                    }
                    else
                    {
                        m_BadList.Add(temp_arr[i]);
                    }
                }

                m_HaoyouMax = result[2];
                m_HaoyoucaoLv = Utils.str2Int(result[3]);

                shangxian_right.text = m_HaoyouList.Count + "/" + m_HaoyouMax;

                // Redraws whichever tab is currently selected.
                FreshListView();

                break;
            case GetInfoState.GetKejiaHaoyouList:
                //跳转到好友详情页面
                //onlyOneGroup：1,Id,收稿人名称,门派,级别,珍兽个数/6,修为,经验/升级经验
                m_AddHaoyouList.Clear();

                // Each row from field 2 on is a comma list of nine fields, in the order
                // FromGroupID, GroupName, Menpai, Level, ShangZhenGen (shown over 6), Xiuwei
                // (through Utils.getgrowStageStr), exp, exp needed, VipLevel. For example, fields
                // 6 and 7 of 120 and 500 give "120/500". A row with fewer than nine fields throws.
                for (int i = 2; i < result.Count; i++)
                {
                    FriendInfo info = new FriendInfo();

                    string[] a_result = result[i].Split(',');
                    info.FromGroupID = a_result[0];
                    info.GroupName = a_result[1];
                    info.Menpai = a_result[2];
                    info.Level = a_result[3];
                    info.ShangZhenGen = a_result[4] + "/6";
                    info.Xiuwei = Utils.getgrowStageStr(a_result[5]);
                    info.Exp = a_result[6] + "/" + a_result[7];
                    info.VipLevel = a_result[8];

                    m_AddHaoyouList.Add(info);
                }

                bool isSearch = false;

                // The first server row is used. With none, an entry of m_HaoyouList with the same
                // name is used instead.
                if (m_AddHaoyouList.Count > 0)
                {
                    m_SelInfo = m_AddHaoyouList[0];
                    isSearch = true;
                }
                else
                {
                    //在已有好友中查找
                    for (int i = 0; i < m_HaoyouList.Count; i++)
                    {
                        if (m_HaoyouList[i].GroupName == m_GroupName)
                        {
                            m_SelInfo = m_HaoyouList[i];
                            isSearch = true;
                            break;
                        }
                    }
                }

                // Checked only when no match was found.
                if (!isSearch && ApplicationData.MenPaiInfo.groupName == m_GroupName)
                {
                    showToast("不能加自己为好友");
                }

                if (isSearch)
                {
                    // Type 1 wires the info dialog's right button to send an invite.
                    SetPlayerInfoDlg(1);
                }
                else
                {
                    showToast("该玩家不存在");
                }

                break;
            case GetInfoState.SendHaoyouQingqiu:
                showToast("邀请成功!");
                break;
            case GetInfoState.SendChuanshu:
                showToast("传书成功!");
                break;
            case GetInfoState.SendDeleteFriend:
                showToast("删除成功");

                // m_Pop_Type, set when the confirmation opened, tells which list m_SelInfo came
                // from. The entry is removed locally rather than fetched again.
                if (m_Pop_Type == pop_typeEnum.pop_DeleteHaoyou)
                {
                    m_HaoyouList.Remove(m_SelInfo);
                }
                else if (m_Pop_Type == pop_typeEnum.pop_DeleteChoudi)
                {
                    m_BadList.Remove(m_SelInfo);
                }

                FreshListView();

                break;
        }
    }

    /// <summary>
    /// 玩家信息弹出框
    /// </summary>
    /// <param name="type">0：好友信息, 1：查询玩家信息</param>
    void SetPlayerInfoDlg(int type)
    {
        // Kept in popPanel so CloseAndNull and OnDisable can clear it.
        popPanel = showDialog("FH_haoyou_info", "Prefabs/");
        Transform temp_trans = popPanel.transform.FindChild("GameObject");

        switch (type)
        {
            case 0:
                // Type 0 only swaps the right button's sprite and wires no handler to it here.
                temp_trans.FindChild("playinfo_right").GetComponent<UISprite>().spriteName = "haoyou38";
                break;
            case 1:
                GetEventListener(temp_trans.FindChild("playinfo_right").gameObject).onClick = ButtonClick;
                break;
        }

        temp_trans.FindChild("name").GetComponent<UILabel>().text = m_SelInfo.GroupName;
        temp_trans.FindChild("menpai").GetComponent<UILabel>().text = m_SelInfo.Menpai;
        temp_trans.FindChild("daohang_right").GetComponent<UILabel>().text = m_SelInfo.Xiuwei;
        temp_trans.FindChild("vip").GetComponent<UILabel>().text = "v" + m_SelInfo.VipLevel;
        temp_trans.FindChild("lv_right").GetComponent<UILabel>().text = m_SelInfo.Level;
        temp_trans.FindChild("id_right").GetComponent<UILabel>().text = m_SelInfo.FromGroupID;
        temp_trans.FindChild("huoban_right").GetComponent<UILabel>().text = m_SelInfo.ShangZhenGen;
        temp_trans.FindChild("exp_right").GetComponent<UILabel>().text = m_SelInfo.Exp;

        GetEventListener(temp_trans.FindChild("playinfo_close").gameObject).onClick = ButtonClick;
        GetEventListener(temp_trans.FindChild("playinfo_left").gameObject).onClick = ButtonClick;
    }

    void ShowSmallDlg(string str)
    {
        popPanel = showDialog("FH_NormalDlg", "Prefabs/");

        // Buttons are found by name across the scene, so the first objects with these names get
        // the handlers.
        GetEventListener(GameObject.Find("NormalDlg_left")).onClick = ButtonClick;
        GetEventListener(GameObject.Find("NormalDlg_right")).onClick = ButtonClick;

        GameObject.Find("NormalDlg_text").GetComponent<UILabel>().text = str;
    }

    /// <summary>
    /// Closes the open dialog and drops the popPanel reference so OnDisable won't destroy it again.
    /// </summary>
    void CloseAndNull()
    {
        closeDlgDialog(null);
        popPanel = null;
    }

    #endregion

    /// <summary>
    /// Routes clicks by object name. A row click (parent named grid) first opens the friend or
    /// enemy dialog for the row whose name is its index, then still reaches the name switch below.
    /// </summary>
    void ButtonClick(GameObject obj)
    {
        //如果是好友或者仇敌的列表
        if (obj.transform.parent.name == "grid")
        {
            m_Pos = Utils.str2Int(obj.name);
            if (m_IsHaoyouPanel)
            {
                m_SelInfo = m_HaoyouList[m_Pos];

                popPanel = showDialog("FH_haoyou_pop", "Prefabs/");

                GetEventListener(popPanel.transform.FindChild("first_btn").gameObject).onClick = ButtonClick;
                GetEventListener(popPanel.transform.FindChild("second_btn").gameObject).onClick = ButtonClick;
                GetEventListener(popPanel.transform.FindChild("third_btn").gameObject).onClick = ButtonClick;
                GetEventListener(popPanel.transform.FindChild("pop_close").gameObject).onClick = ButtonClick;
            }
            else
            {
                m_SelInfo = m_BadList[m_Pos];

                popPanel = showDialog("FH_choudi_pop", "Prefabs/");

                UILabel temp_lbl = popPanel.transform.FindChild("choudi_yuanyin").GetComponent<UILabel>();

                // Types "2" to "5" pick the reason text; any other value leaves the label as the
                // prefab set it.
                switch (m_SelInfo.Type)
                {
                    case "2":
                        temp_lbl.text = "此玩家是你的比武仇敌";
                        break;
                    case "3":
                        temp_lbl.text = "此玩家抢夺了你的元宝";
                        break;
                    case "4":
                        temp_lbl.text = "此玩家抢夺了你的残章";
                        break;
                    case "5":
                        temp_lbl.text = "此玩家抢夺了你的碎片";
                        break;
                }

                GetEventListener(popPanel.transform.FindChild("choudi_pop_left").gameObject).onClick = ButtonClick;
                GetEventListener(popPanel.transform.FindChild("choudi_pop_right").gameObject).onClick = ButtonClick;
            }
        }

        switch (obj.name)
        {
            //好友信息的关闭按钮
            case "pop_close":
                CloseAndNull();
                break;
            //panel的关闭按钮
            case "panel_close":
                TabControllerBehaviour.ToTabView(0);
                break;
            //聊天按钮
            case "spr_btn":
                // The chat button sits inside a row, so the row index comes from its parent's
                // name.
                m_Pos = Utils.str2Int(obj.transform.parent.name);
                if (m_IsHaoyouPanel)
                {
                    m_Pos = Utils.str2Int(obj.transform.parent.name);

                    toSceneView("Zyx_liaotian");
                }
                else
                {
                    toSceneView("Zyx_lueduo");
                }
                break;
            //仇敌弹出匡左边
            case "choudi_pop_left":
                CloseAndNull();
                toSceneView("Zyx_lueduo");
                break;
            //仇敌弹出匡右边
            case "choudi_pop_right":
                CloseAndNull();
                // Set before the confirmation opens, so the NormalDlg_left case deletes from
                // m_BadList.
                m_Pop_Type = pop_typeEnum.pop_DeleteChoudi;

                ShowSmallDlg("确认删除该仇敌吗？");
                break;
            //查找好友弹出框
            case "find_player_btn":
                popPanel = showDialog("FH_find_player", "Prefabs/");

                GetEventListener(popPanel.transform.FindChild("find_left").gameObject).onClick = ButtonClick;
                GetEventListener(popPanel.transform.FindChild("find_right").gameObject).onClick = ButtonClick;
                break;
            //查找好友弹出框左边
            case "find_left":
                // Read before CloseAndNull closes the dialog holding this label.
                m_GroupName = GameObject.Find("find_play_lbl").GetComponent<UILabel>().text;
                m_GroupLevel = "-1";
                CloseAndNull();

                GetKejiaHaoyouList();
                break;
            //查找好友弹出框右边
            case "find_right":
                CloseAndNull();
                break;
            //邀请弹出框
            case "first_btn":
                //聊天
                CloseAndNull();
                toSceneView("Zyx_liaotian");
                break;
            //关闭好友信息框
            case "playinfo_close":
                CloseAndNull();
                break;
            //好友信息框左边
            case "playinfo_left":
                showToast("查看阵容");
                CloseAndNull();
                break;
            //好友信息框右边
            case "playinfo_right":
                // Invite arguments are target id, own name, message, "2", "0". ChuanShu sends the
                // same code with its own message and "3" as the last field.
                string[] tempArray = { m_SelInfo.FromGroupID, ApplicationData.MenPaiInfo.groupName, "您在苍穹中威名大震，" + ApplicationData.MenPaiInfo.groupName + "前来拜望您，希望与您义结金兰共闯苍穹", "2", "0" };
                SendWCFRequest(3, 2, Utils.str2Int(getGroupId()), string.Empty, tempArray);

                m_GetInfoState = GetInfoState.SendHaoyouQingqiu;
                CloseAndNull();
                break;
            //邀请弹出框second_btn
            case "second_btn":
                //好友信息
                CloseAndNull();
                // Reopens the info dialog for the m_SelInfo chosen by the row click, in friend
                // mode.
                SetPlayerInfoDlg(0);
                break;
            //邀请弹出框third_btn
            case "third_btn":
                //删除好友
                CloseAndNull();
                m_Pop_Type = pop_typeEnum.pop_DeleteHaoyou;
                ShowSmallDlg("确认删除该好友吗？");
                break;
            //小弹出框左
            case "NormalDlg_left":
                // One confirmation dialog serves three actions; m_Pop_Type picks the request.
                switch (m_Pop_Type)
                {
                    case pop_typeEnum.pop_DeleteHaoyou:
                    case pop_typeEnum.pop_DeleteChoudi:
                        m_GetInfoState = GetInfoState.SendDeleteFriend;
                        // Sends the entry's id and Type, so the same code removes either a friend
                        // or an enemy.
                        SendWCFRequest(3, 3, Utils.str2Int(getGroupId()), string.Empty, new string[] { m_SelInfo.FromGroupID, m_SelInfo.Type });
                        break;
                    case pop_typeEnum.pop_KuoChongHaoyou:
                        m_GetInfoState = GetInfoState.SendKuochongHaoyou;
                        // Expansion takes no arguments; busiFinish passes the price to setGold and
                        // reads the new capacity.
                        SendWCFRequest(3, 20, Utils.str2Int(getGroupId()), string.Empty, null);
                        break;
                }

                CloseAndNull();
                break;
            //小弹出框右
            case "NormalDlg_right":
                CloseAndNull();
                break;
            //加好友按钮
            case "jiahaoyou_btn":
                m_Pop_Type = pop_typeEnum.pop_KuoChongHaoyou;
                // Same price that busiFinish later passes to setGold; with m_HaoyoucaoLv 2 the
                // prompt asks 10.
                string str = "是否花费" + (5 * m_HaoyoucaoLv).ToString() + "灵石扩充5格好友栏";
                ShowSmallDlg(str);
                break;
            //左边好友模块
            case "left_label_spr_back":
                SetHaoyouPanel();
                break;
            //右边仇敌模块
            case "right_label_spr_back":
                SetChouDiPanel();
                break;
        }
    }

    /// <summary>
    /// Selects the friend tab. It shows the front left tab, scales its text to 1.1, shows
    /// "count/max" and the expand button, and redraws the list.
    /// </summary>
    void SetHaoyouPanel()
    {
        m_IsNeedToPlayAni = true;

        leftTopLabel.SetActive(true);
        leftBackLabel.SetActive(false);
        rightBackLabel.SetActive(true);
        rightTopLabel.SetActive(false);

        leftTextSpr.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        rightTextSpr.transform.localScale = new Vector3(1f, 1f, 1f);

        shangxian_left.spriteName = "haoyou14";
        shangxian_right.text = m_HaoyouList.Count + "/" + m_HaoyouMax;

        m_IsHaoyouPanel = true;

        JiaHaoyouBtn.SetActive(true);
        FreshListView();
    }
    /// <summary>
    /// Counterpart of SetHaoyouPanel for m_BadList. It shows the enemy count without a maximum,
    /// hides the expand button and redraws the list.
    /// </summary>
    void SetChouDiPanel()
    {
        m_IsNeedToPlayAni = true;

        leftTopLabel.SetActive(false);
        leftBackLabel.SetActive(true);
        rightBackLabel.SetActive(false);
        rightTopLabel.SetActive(true);

        leftTextSpr.transform.localScale = new Vector3(1f, 1f, 1f);
        rightTextSpr.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        shangxian_left.spriteName = "haoyou27";
        shangxian_right.text = m_BadList.Count.ToString();

        m_IsHaoyouPanel = false;

        JiaHaoyouBtn.SetActive(false);
        FreshListView();
    }

    /// <summary>
    /// 发送传书
    /// </summary>
    /// <param name="describe">发送的内容</param>
    void ChuanShu(string describe)
    {
        // Sends to the entry at m_Pos in the current tab's list. Friends get "2" and enemies "1"
        // in the fourth field.
        m_GetInfoState = GetInfoState.SendChuanshu;
        if (m_IsHaoyouPanel)
        {
            string[] sendInfos = { m_HaoyouList[m_Pos].FromGroupID, ApplicationData.MenPaiInfo.groupName, describe, "2", "3" };
            SendWCFRequest(3, 2, Utils.str2Int(getGroupId()), string.Empty, sendInfos);
        }
        else
        {
            string[] sendInfos = { m_BadList[m_Pos].FromGroupID, ApplicationData.MenPaiInfo.groupName, describe, "1", "3" };
            SendWCFRequest(3, 2, Utils.str2Int(getGroupId()), string.Empty, sendInfos);
        }
    }

    IEnumerator InitView()
    {
        // Finds the panel objects by name and hides the back-left and front-right tabs, so the
        // friend tab starts selected. After one frame it builds the rows, hands them to a
        // LoopScrollView and sends the first list request.
        JiaHaoyouBtn = GameObject.Find("jiahaoyou_btn");

        leftTopLabel = GameObject.Find("left_label_spr_front");
        leftBackLabel = GameObject.Find("left_label_spr_back");
        rightTopLabel = GameObject.Find("right_label_spr_front");
        rightBackLabel = GameObject.Find("right_label_spr_back");

        leftTextSpr = GameObject.Find("haoyou_text").GetComponent<UISprite>();
        rightTextSpr = GameObject.Find("choudi_text").GetComponent<UISprite>();

        GetEventListener(GameObject.Find("find_player_btn")).onClick = ButtonClick;
        GetEventListener(GameObject.Find("panel_close")).onClick = ButtonClick;
        GetEventListener(JiaHaoyouBtn).onClick = ButtonClick;
        GetEventListener(leftTopLabel).onClick = ButtonClick;
        GetEventListener(leftBackLabel).onClick = ButtonClick;
        GetEventListener(rightTopLabel).onClick = ButtonClick;
        GetEventListener(rightBackLabel).onClick = ButtonClick;

        leftBackLabel.SetActive(false);
        rightTopLabel.SetActive(false);

        shangxian_back = GameObject.Find("shangxian_back");
        shangxian_left = GameObject.Find("shangxian_left").GetComponent<UISprite>();
        shangxian_right = GameObject.Find("shangxian_right").GetComponent<UILabel>();

        listview = GameObject.Find("listview").GetComponent<UIScrollView>();
        grid = listview.transform.FindChild("grid").GetComponent<UIGrid>();
        m_TweenAni = grid.transform.GetComponent<TweenAnimation>();

        yield return null;

        GameObject item = null;

        for (int i = 0; i < 6; i++)
        {
            item = (GameObject)Instantiate(Resources.Load("Prefabs/FH_haoyou_item"));
            // The name is the row index that ButtonClick and OnChangeItem parse.
            item.name = i.ToString();

            GetEventListener(item).onClick = ButtonClick;
			GetEventListener(item.transform.FindChild("spr_btn").gameObject).onClick = ButtonClick;

            item.GetComponent<UIDragScrollView>().scrollView = listview;

            addChildToParent(grid.gameObject, item);
            // Rows start hidden; FreshListView activates the ones that have data.
            item.SetActive(false);
        }

        loopview = grid.gameObject.AddComponent<LoopScrollView>();
        // The loop view is given this object and the method name OnChangeItem.
        loopview.Init(gameObject, "OnChangeItem", UIWidget.Pivot.Center);

        // First list request; later ones come from OnEnable.
        GetHaoyouList();
    }

    void OnChangeItem(GameObject go)
    {
        //换位置
        int index = int.Parse(go.name);

        // The row's name gives the list index; int.Parse throws if the name isn't a number.
        AddItem(go, index);
    }

    #region 循环滚动的表

    /// <summary>
    /// 刷新列表显示
    /// </summary>
    void FreshListView()
    {
        // Sizes the loop view to the current list and fills each of its rows that has an entry. It
        // then lays out the grid, resets the scroll and plays the tween only after a tab switch.
        List<FriendInfo> tempList;
        if (m_IsHaoyouPanel)
        {
            tempList = m_HaoyouList;
            SetItemRightText("haoyou24");
        }
        else
        {
            tempList = m_BadList;
            SetItemRightText("haoyou23");
        }

        loopview.UpdateList(tempList.Count);

        List<UIWidget> temp_list = loopview.GetList();

        for (int i = 0; i < temp_list.Count; i++)
        {
            GameObject temp_obj = temp_list[i].gameObject;

            if (i < tempList.Count)
            {
                // A row is activated when its button isn't active in the hierarchy. Rows past the
                // list count are left as they are.
                if (!temp_obj.transform.FindChild("spr_btn").gameObject.activeInHierarchy)
                {
                    temp_obj.SetActive(true);
                }

                AddItem(temp_obj, i);
            }
        }

        // repositionNow and Reposition lay the rows out at once; ResetPosition returns the scroll
        // to the start.
        grid.repositionNow = true;
        grid.Reposition();
        listview.ResetPosition();

        //换面板的时候 执行动画
        if (m_IsNeedToPlayAni)
        {
            m_TweenAni.Play(true, true);
            m_IsNeedToPlayAni = false;
        }
    }

    #endregion

    bool isNumeric(string str)
    {
        // An optional sign and then zero or more digits. "-12" matches, "1a" doesn't, and an empty
        // string or "+" also matches.
        return System.Text.RegularExpressions.Regex.IsMatch(str, @"^[+-]?\d*$");
    }

}
