/*
 * Drives an arena screen in a Unity UI. On each enable it sets up widget references once, starts
 * the challenge cooldown countdown and asks the server for the arena list. Every request first
 * stores its kind in mType, and busiFinish uses that value to choose how to read the reply. The
 * list reply is read into BiWuInfo rows, grouped by type and ordered by numeric ranking, then
 * split into a challenge list and a ranking list. Four tabs switch between those lists, the rules
 * panel and the exchange panel. A challenge passes the cooldown and ticket checks, then a
 * formation dialog and a PK request; the fight result dialog asks for the list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JingJiChangBehaviour : FightControlorBehaviour
{
    /// <summary>
    /// Guards the one-time setup in init; the OnTabChange handlers also act only once it is true.
    /// </summary>
    private bool isCreate = false;

    UIPanel gamePanel;

    GameObject mGameObject;
    GameObject mdownPanel;

    Transform mTransform;

    /// <summary>
    /// Holds the kind of the latest request. Each Demand method and each formation callback sets it
    /// before sending, so busiFinish reads a reply according to whichever request was sent last.
    /// </summary>
    JJCDemandType mType;

    //玩家竞技场数据label
    UILabel mWinText;
    UILabel mLostText;
    UILabel mYuanBaoText;
    UILabel mCiShuText;

    GameObject mDuihuanGO;

    bool isGetJiangLi = false;
    private const string strJiangLiButtonOn = "JingJi_11";
    private const string strJiangLiButtonOFF = "JingJi_10";
    GameObject mRuleGO;

    UILabel mPaiMing;
    UILabel mBestPaiMing;
    UILabel mCurGet;

    GameObject mBiWuGO;
    UIBetterGrid mbiWuGrid;
    UIPanel mbiWuPanel;
    UIScrollView mbiWuView;
    private const string strBiWuPlayBackGround = "playBackGround";
    private const string strBiWuNorBackGround = "itemBackGround";
    private const string strTzButtonText = "tiaoZhanText";
    private const string strZrButtonText = "zhenRongText";
    private GameObject biWuPrefab;
    GameObject downInfo;
    TweenAnimation biWuAnimation;

	private GameObject zhushou_obj;
    Transform playInfo;
	UILabel winLabel;
	UILabel lostLabel;
	UILabel surplusLabel;
    UILabel time_lbl;

    /// <summary>
    /// The row whose type is "3", which carries the player's own win, loss, remaining count and
    /// rank; UpdatePlayerWin, UpdatePlayerMc and UpdateCiShu read from it.
    /// </summary>
    private PlayerBiWuInfo mPlayerBiWuInfo;


    //读取服务器返回消息
    BiWuItem biWuGet = new BiWuItem();
    List<BiWuInfo> mBiWuInfo = new List<BiWuInfo>();//所有信息
    List<BiWuInfo> mTemporaryInfo = new List<BiWuInfo>();
    List<BiWuInfo> tZInfoList = new List<BiWuInfo>();//挑战信息
    List<BiWuInfo> pMinfoList = new List<BiWuInfo>();//排名信息
    /// <summary>
    /// Points at tZInfoList or pMinfoList, chosen by the current tab in DisposeBiWuInfo. Item
    /// indexes in the grid are indexes into this list.
    /// </summary>
    List<BiWuInfo> show_list;

    /// <summary>
    /// Current tab, 1 to 4. It starts at 1, which matches the rules panel being hidden in
    /// anchorRemove.
    /// </summary>
    private int m_iCurToggle = 1;
    /// <summary>
    /// Row counts per type, where index type-1 counts type "1" to "4". readBiwuInfoToList fills it
    /// and sortBiWuInfo uses it to cut the type-sorted list into groups.
    /// </summary>
    private int[] biWuSize = new int[4];

	private string[] strJiangLiInfo = new string[]
    {
        "1;4008,50;4018,50","2;4008,40;4018,40","3;4008,30;4018,30","4-10;4008,20;4018,20","11-100;4008,15;4018,15","101-500;4008,10;4018,10","501-1000;4008,5;4018,5","1000-5000;4036,5W;4018,3"
    };

    private string playerParenName = string.Empty;
    /// <summary>
    /// Shown as the best rank until a reply containing the player's row replaces it.
    /// </summary>
    private string m_strBestRank = "888";

    /// <summary>
    /// Alternates on every OnTabChange call, so only every second call changes the tab. From false,
    /// the first call only sets it to true; the next call, once setup is done, shows the tab and
    /// resets it.
    /// </summary>
    bool isOver = false;

    private int getId;

    private string[] firstTenTable = new string[] { 
		"550灵石 100000元宝 800积分 12万年蟠桃 100洗练石 100渡厄金丹", "500灵石 95000元宝 775积分 10万年蟠桃 80洗练石 80渡厄金丹", "450灵石 90000元宝 750积分 9万年蟠桃 60洗练石 60渡厄金丹",
		"400灵石 85000元宝 725积分 8万年蟠桃 50洗练石 50渡厄金丹", "350灵石 80000元宝 700积分 7万年蟠桃 45洗练石 45渡厄金丹", "340灵石 75000元宝 680积分 6万年蟠桃 45洗练石 45渡厄金丹",
		"330灵石 70000元宝 660积分 5万年蟠桃 40洗练石 40渡厄金丹", "320灵石 65000元宝 640积分 4万年蟠桃 40洗练石 40渡厄金丹", "310灵石 60000元宝 620积分 3万年蟠桃 35洗练石 35渡厄金丹",
		"300灵石 55000元宝 600积分 2万年蟠桃 35洗练石 35渡厄金丹"
	};
	private string[] afterTenTable = new string[] { 
		"250灵石 50000元宝 590积分 8千年蟠桃 30洗练石 30渡厄金丹", "200灵石 45000元宝 575积分 7千年蟠桃 30洗练石 30渡厄金丹", "150灵石 40000元宝 560积分 6千年蟠桃 25洗练石 25渡厄金丹",
		"130灵石 35000元宝 545积分 5千年蟠桃 25洗练石 25渡厄金丹", "110灵石 30000元宝 530积分 4千年蟠桃 20洗练石 20渡厄金丹", "100灵石 27500元宝 500积分 3千年蟠桃 20洗练石 20渡厄金丹",
		"90灵石 25000元宝 475积分 2千年蟠桃 10洗练石", "80灵石 22500元宝 450积分 8百年蟠桃 10洗练石", "70灵石 20000元宝 425积分 7百年蟠桃",
		"60灵石 18000元宝 400积分 6百年蟠桃", "55灵石 16000元宝 350积分 5百年蟠桃", "55灵石 14000元宝 300积分 4百年蟠桃", "55灵石 12000元宝 260积分 3百年蟠桃",
		"50灵石 10000元宝 220积分 3百年蟠桃", "50灵石 9000元宝 180积分 2百年蟠桃", "50灵石 8000元宝 140积分 2百年蟠桃", "45灵石 7000元宝 100积分 1百年蟠桃", "45灵石 5000元宝 50积分 1百年蟠桃",
		"45灵石 2500元宝"
	};
	/// <summary>
	/// Upper rank bound of each reward band, matched by index with afterTenTable; both hold 19
	/// entries. Rank 25 stops at bound 30, which is index 1, so afterTenTable[1] is shown.
	/// </summary>
	private int[] afterTenIndexTable = new int[] { 20, 30, 40, 50, 70, 100, 200, 300, 400, 500, 700, 1000, 2000, 3000, 4000, 5000, 7000, 10000, 15000 };

	/// <summary>
	/// Seconds left before another challenge is allowed. startDaoJishi lowers it by one each
	/// second, and the challenge button checks it before anything else.
	/// </summary>
	private long MiaoCha;

	/// <summary>
	/// The countdown loop runs while this is true; the loop ends when its coroutine is stopped, as
	/// in OnDisable or RunDaoJishi.
	/// </summary>
	private bool djs_flag = true;

    void Awake()
    {
        mGameObject = gameObject;
        mTransform = transform;
    }

    void OnEnable()
    {
        // Runs on every enable; init does the widget setup only the first time but always restarts
        // the countdown and the data request.
        StartCoroutine(init());
    }

    void OnDisable()
    {
        // Hiding the lower panel means the fade-in in DisposeBiWuInfo starts from invisible when
        // the screen is shown again. Stopping all coroutines also ends the countdown, which init
        // restarts.
        mdownPanel.GetComponent<UIWidget>().alpha = 0;
        biWuAnimation.StopAllCoroutines();
        StopAllCoroutines();
    }

	void OnDestroy(){
	}

    IEnumerator init()
    {
        if (!isCreate)
        {
            // initControl has to finish first, because anchorRemove uses mbiWuPanel and mRuleGO,
            // which initControl assigns.
            yield return StartCoroutine(initControl());
            yield return StartCoroutine(anchorRemove());

            isCreate = true;
            
        }

        // The cooldown is 600 seconds after the last arena fight. If the last fight was 200
        // seconds ago, this gives 600 - 200 = 400. If more than 600 seconds have passed, the value
        // is zero or negative and the countdown stays hidden.
        MiaoCha = 600 + Utils.getMiaoTime(ApplicationData.MenPaiInfo.jingjiTime) - Utils.getServerTimeNow();
        RunDaoJishi(MiaoCha);

        yield return null;
        DemandBiWuInfo();
        yield return null;
    }

    IEnumerator anchorRemove()
    {
        // The anchors are gathered, then disabled one frame later. One more frame passes before
        // the main containers and the list panel have their anchors removed.
        UIAnchor[] anchor = gameObject.GetComponentsInChildren<UIAnchor>();
        yield return null;
        int i = 0;
        while (i < anchor.Length)
        {
            anchor[i].enabled = false;
            i++;
        }
        yield return null;
        PublicFuntion.removeWidgetAnchor(mTransform.Find("DQ_Anchor/Center_Container").GetComponent<UIWidget>());
        PublicFuntion.removeWidgetAnchor(mTransform.Find("Panel/downPanel").GetComponent<UIWidget>());
        PublicFuntion.removePanelAnchor(mbiWuPanel);

        //只有分页奖励由脚本控制显隐
        mRuleGO.SetActive(false);
    }

    IEnumerator initControl()
    {
        // This item prefab is created seven times in InitBiWuInfo and reused as the list scrolls.
        biWuPrefab = Resources.Load("Prefabs/CXL_biWuItem") as GameObject;
        gamePanel = mTransform.FindChild("Panel").GetComponent<UIPanel>();
        Transform tf = null;

        tf = gamePanel.transform;
        surplusLabel = tf.Find("downInfo/Anchor/jinRiCiShu/num").GetComponent<UILabel>();
        time_lbl = tf.Find("downInfo/Anchor/lengquTime/time_lbl").GetComponent<UILabel>();
        GetEventListener(tf.Find("DQ_titleBack/right_btn/close").gameObject).onClick = OnGoBack;
        // The left title button opens the formation dialog in guardian mode, showing OK and hiding
        // the challenge button. On success it sends request (2, 9) with the chosen formation and
        // "3". It sets mType to GetPkShouHu, so busiFinish only closes the dialog.
        GetEventListener(zhushou_obj = tf.Find("DQ_titleBack/left_btn").gameObject).onClick = (GameObject o) =>
        {
            ZENRIDEXBuZhenBehaviour.zr_Type = ZhenRongType.JingJiShouHu;
            GameObject go = showDialog("ZENRIDEX_BuZhen", "Prefabs/", true);
            AutoFindWidget g = AutoFindWidget.Get(go);
            g.MyGetComponentByName<UISprite>("OK").gameObject.SetActive(true);
            g.MyGetComponentByName<UISprite>("tiaozhan").gameObject.SetActive(false);
            go.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result)
            {
                print(result);
                mType = JJCDemandType.GetPkShouHu;
                showProcess();
                string[] param = new string[2];
                param[0] = result;
                param[1] = "3";
                SendWCFRequest(2, 9, Utils.str2Int(getGroupId()), getMacAddress(), param);
            };
        };
        mdownPanel = tf.FindChild("downPanel").gameObject;

        mBiWuGO = tf.FindChild("downPanel/biWu").gameObject;
        tf = mBiWuGO.transform;
        mbiWuPanel = tf.Find("Panel").GetComponent<UIPanel>();
        mbiWuView = mbiWuPanel.GetComponent<UIScrollView>();
        mbiWuGrid = mbiWuPanel.transform.FindChild("Grid").GetComponent<UIBetterGrid>();
        biWuAnimation = mbiWuGrid.gameObject.AddComponent<TweenAnimation>();
        biWuAnimation.mIsCull = true;

        tf = gamePanel.transform;
        downInfo = tf.Find("downInfo").gameObject;
        // The refresh button requests the whole arena list again.
        GetEventListener(tf.Find("downInfo/Anchor/left_btn").gameObject).onClick = OnUpdateBiWu;
        winLabel = tf.Find("downInfo/Anchor/win").GetComponent<UILabel>();
        lostLabel = tf.Find("downInfo/Anchor/lost").GetComponent<UILabel>();


        tf = gamePanel.transform;
        mRuleGO = tf.FindChild("downPanel").FindChild("rule").gameObject;
        tf = mRuleGO.transform;
        mPaiMing = tf.Find("Auto/back/topInfo/paiMing").GetComponent<UILabel>();
        mBestPaiMing = tf.Find("Auto/back/topInfo/historyPaiMing").GetComponent<UILabel>();
        mCurGet = tf.Find("Auto/back/note").GetComponent<UILabel>();


        tf = gamePanel.transform;
        mDuihuanGO = tf.FindChild("downPanel/duihuan").gameObject;
        tf = mDuihuanGO.transform;
        // Both buttons share one handler, which branches on the clicked object's name.
        GetEventListener(tf.Find("duiHuan").gameObject).onClick = OnLingQuJiangLi;
        GetEventListener(tf.Find("lingQu").gameObject).onClick = OnLingQuJiangLi;

        // The four tab buttons share ToggleClick, which branches on the object name, so these
        // names must stay "tab1_show" to "tab4_show".
        GetEventListener(transform.Find("Panel/DQ_titleBack/tab_obj/tab1_show").gameObject).onClick = ToggleClick;
        GetEventListener(transform.Find("Panel/DQ_titleBack/tab_obj/tab2_show").gameObject).onClick = ToggleClick;
        GetEventListener(transform.Find("Panel/DQ_titleBack/tab_obj/tab3_show").gameObject).onClick = ToggleClick;
        GetEventListener(transform.Find("Panel/DQ_titleBack/tab_obj/tab4_show").gameObject).onClick = ToggleClick;

        yield return null;
    }

    void OnGoBack(GameObject go)
    {
        toSceneView("DQ_Shouye_UI");
    }

    void OnBiWuClick(GameObject go)
    {
        // The item's parent carries the name that addBiWuData wrote with
        // Utils.getFourStrByZero(index). Parsing it back gives the row's index in show_list.
        int index = Utils.str2Int(go.transform.parent.name);
        // Type "1" rows open the opponent's formation view and types "2" and "4" start a
        // challenge. Type "3" is the player's own row, whose button addBiWuData hides.
        switch (show_list[index].type)
        {
            case "1":
                showZhenRongDialog(show_list[index].groupID, show_list[index].name);
                break;
            case "2":
            case "4":
				// The checks run in order: cooldown first, then remaining tickets, then the
				// formation dialog. The cooldown dialog's callback clears MiaoCha and sets
				// jingjiTime to 600 seconds before now, so the formula in init gives 600 + (now -
				// 600) - now = 0 when the screen opens again.
				if(MiaoCha >0){
					TiLiBuZuBehaviour tiLiBuZuBehaviour = showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
					tiLiBuZuBehaviour.init(BuZuType.JINGJITIME,delegate(string str) {
						MiaoCha = 0;
						ApplicationData.MenPaiInfo.jingjiTime = Utils.getDetailDateTimeByMillisecond(
							(Utils.getServerTimeNow()-600)*1000);
						Public_UI.GetComponent<ClearStausBehavour>().SendZhiYinResquest();
					},string.Empty);
				}else if(Utils.str2Int(surplusLabel.text) < 1 ){//战帖不足
					TiLiBuZuBehaviour tiLiBuZuBehaviour = showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
					tiLiBuZuBehaviour.init(BuZuType.ZhanTie,OnQuanShao,string.Empty);
				}else{
					FightBehaviour.menpai_Name = show_list[index].name;
					DemandPk(show_list[index].groupID);
				}
                break;
        }
    }
	/// <summary>
	/// Callback of the ticket dialog. When it gets a non-empty value, that value replaces the shown
	/// remaining count.
	/// </summary>
	private void OnQuanShao(string data){
		closeDlgDialog(null);
		//增加上限
		if(data != string.Empty){
			surplusLabel.text = data;
		}
	}

    void OnUpdateBiWu(GameObject go)
    {
        DemandBiWuInfo();
    }

    void OnBiWuChangeItem(GameObject go)
    {
        // UIBetterGrid calls this when it reuses an item for another row, passing the item whose
        // name holds the new data index.
        addBiWuData(go.transform, Utils.str2Int(go.name));

    }

    /// <summary>
    /// Tabs 1 and 2 share the list view, and only tab 1 shows the bottom info bar. The list panel
    /// is set transparent, then DisposeBiWuInfo(null) picks show_list for the tab without reading
    /// new data and fades the panel back in.
    /// </summary>
    private void setTabShow(int index)
    {
        switch (index)
        {
            case 1:
            case 2:
                mbiWuPanel.alpha = 0;
                mBiWuGO.SetActive(true);
                if (index == 1)
                {
                    downInfo.SetActive(true);
                }
                else
                {
                    downInfo.SetActive(false);
                }
                mRuleGO.SetActive(false);
                mDuihuanGO.SetActive(false);
                StartCoroutine(DisposeBiWuInfo(null));
                break;
            case 3:
                mBiWuGO.SetActive(false);
                downInfo.SetActive(false);
                mRuleGO.SetActive(true);

                mDuihuanGO.SetActive(false);
                break;
            case 4:
                mBiWuGO.SetActive(false);
                downInfo.SetActive(false);
                mRuleGO.SetActive(false);

                mDuihuanGO.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Clicking the tab already shown does nothing. The guardian button is visible only on tab 1.
    /// </summary>
    private void ToggleClick(GameObject go)
    {
        string widgetName = go.name;
        Debug.Log(widgetName);
        switch (widgetName)
        {
            case "tab1_show":
                if (m_iCurToggle != 1)
                {
                    m_iCurToggle = 1;
                    setTabShow(1);
                    zhushou_obj.SetActive(true);
                }
                break;
            case "tab2_show":
                if (m_iCurToggle != 2)
                {
                    m_iCurToggle = 2;
                    setTabShow(2);
                    zhushou_obj.SetActive(false);
                }
                break;
            case "tab3_show":
                if (m_iCurToggle != 3)
                {
                    m_iCurToggle = 3;
                    setTabShow(3);
                    zhushou_obj.SetActive(false);
                }
                break;
            case "tab4_show":
                if (m_iCurToggle != 4)
                {
                    m_iCurToggle = 4;
                    setTabShow(4);
                    zhushou_obj.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    public void OnTabChangeA()
    {
        if (isOver && isCreate)
        {
            Debug.Log(UIToggle.current.name);
            setTabShow(1);
            isOver = false;
        }
        else
        {
            isOver = true;
        }
    }

    public void OnTabChangeB()
    {
        if (isOver && isCreate)
        {
            Debug.Log(UIToggle.current.name);
            setTabShow(2);
            isOver = false;
        }
        else
        {
            isOver = true;
        }
    }

    public void OnTabChangeC()
    {
        if (isOver && isCreate)
        {
            Debug.Log(UIToggle.current.name);
            setTabShow(3);
            isOver = false;
        }
        else
        {
            isOver = true;
        }
    }

    /// <summary>
    /// "lingQu" asks the server for the reward. "duiHuan" opens the exchange dialog, which reports
    /// back through OnDhOver.
    /// </summary>
    public void OnLingQuJiangLi(GameObject go)
    {
        Debug.Log(go.name);
        switch (go.name)
        {
            case "lingQu":
                DemandGetJiangLi();
                break;
            case "duiHuan":
                {
                    GameObject gbgo = showDialog("CXL_JingJiChangDh");
                    JingJiChangDHBehaviour changDHBeh = gbgo.GetComponent<JingJiChangDHBehaviour>();
                    changDHBeh.mCall = OnDhOver;
                }
                break;
        }
    }

    public void OnDhOver(int jiFen)
    {
        closeDlgDialog(null);
    }

    #region 对象解析
    /// <summary>
    /// Every entry except the last two is a row of ';'-separated fields: type, name, grade,
    /// disciple list, ranking. A type "3" row takes its win, loss and remaining count from fields 1
    /// to 3 of the last entry, and its last field is the best rank; other rows take the group id
    /// from field 5.
    /// </summary>
    private void readBiwuInfoToList(List<string> result)
    {
        mBiWuInfo.Clear();
        biWuSize = new int[4];
        for (int i = 0; i < result.Count - 2; i++)
        {
            string[] values = result[i].Split(';');
			BiWuInfo info = null;
			if(values[0].Equals("3")){
				info = new PlayerBiWuInfo();
				mPlayerBiWuInfo = info as PlayerBiWuInfo;
				string[] values2 = result[result.Count - 1].Split(';');
				mPlayerBiWuInfo.win = values2[1];
				mPlayerBiWuInfo.lost = values2[2];
				mPlayerBiWuInfo.ciShu = values2[3];

				m_strBestRank = values[values.Length - 1];
			}else{
				info = new BiWuInfo();
				info.groupID = values[5];
			}
            
            info.type = values[0];
            info.name = values[1];
            info.grade = values[2];
            info.dizi = values[3];
            info.ranking = values[4];
            mBiWuInfo.Add(info);
            // The type has to parse to 1 to 4, because it indexes the four-slot count array.
            biWuSize[Utils.str2Int(info.type) - 1]++;
        }
    }

    /// <summary>
    /// After sorting by type, rows of one type sit next to each other. Each group is taken as the
    /// first biWuSize[i] rows of the copy, sorted by ranking and appended. With counts [2,3,1,0],
    /// rows 0-1 are type 1, 2-4 type 2 and 5 type 3.
    /// </summary>
    private void sortBiWuInfo()
    {
        mTemporaryInfo.Clear();
        mBiWuInfo.Sort(delegate(BiWuInfo left, BiWuInfo right)
        {
            return left.type.CompareTo(right.type);
        });
        List<BiWuInfo> temp = new List<BiWuInfo>();
        temp.AddRange(mBiWuInfo);
        mBiWuInfo.Clear();
        for (int i = 0; i < biWuSize.Length; i++)
        {
            if (biWuSize[i] == 0)
            {
                continue;
            }
            for (int j = 0; j < biWuSize[i]; j++)
            {
                mTemporaryInfo.Add(temp[j]);
            }
            temp.RemoveRange(0, biWuSize[i]);
            if (biWuSize[i] > 1)
            {
                mTemporaryInfo.Sort(delegate(BiWuInfo left, BiWuInfo right)
                {
                    // Rankings are compared as numbers, so "9" comes before "10".
                    return Utils.str2Int(left.ranking).CompareTo(Utils.str2Int(right.ranking));
                });
            }
            mBiWuInfo.AddRange(mTemporaryInfo);

            mTemporaryInfo.Clear();
        }
    }

    #endregion

    #region 数据更新
    /// <summary>
    /// Builds a fixed pool of seven items; items past the end of show_list are hidden. The grid
    /// then gets the total row count and the recycle callback, so it can reuse these seven items
    /// for every row.
    /// </summary>
    IEnumerator InitBiWuInfo()
    {
        for (int i = 0; i < 7; i++)
        {
            GameObject item = Instantiate(biWuPrefab) as GameObject;
            item.name = Utils.getFourStrByZero(i);
            addChildToParent(mbiWuGrid.gameObject, item);
            yield return null;
            item.SetActive((i < show_list.Count));
            addBiWuData(item.transform, i);
            // biWuGet was just bound to this item by addBiWuData, so rightButton here is this
            // item's button.
            GetEventListener(biWuGet.rightButton).onClick = OnBiWuClick;
        }
        yield return null;
        mbiWuGrid.Call = OnBiWuChangeItem;
        mbiWuGrid.maxCount = show_list.Count;
        mbiWuGrid.SortAlphabetically();
        yield return null;
    }
    /// <summary>
    /// Binds one pooled item to show_list[index]. biWuGet is a single shared holder that Get
    /// rebinds to the child on each call. When the index is past the end, the item's contents are
    /// left as they were. The child is renamed to its index, and OnBiWuClick and OnBiWuChangeItem
    /// read that name back.
    /// </summary>
    private void addBiWuData(Transform child, int index)
    {
        biWuGet.Get(child);
        if (index >= show_list.Count)
        {
            return;
        }
        BiWuInfo info = show_list[index];
        child.name = Utils.getFourStrByZero(index);
        biWuGet.name.text = info.name;
        biWuGet.lv.text = "LV." + info.grade;
        biWuGet.mingCi.text = info.ranking;

        if (info.type.Equals("3"))
        {
            biWuGet.backSprite.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/lunjian_item_bg");
            biWuGet.rightButton.SetActive(false);
            // Records the name of the first item that showed the player's row; later calls leave
            // it unchanged.
            if (playerParenName.Equals(string.Empty))
            {
                playerParenName = child.name;
            }
        }
        else
        {
            biWuGet.backSprite.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/lunjian_item_bg_my");
            biWuGet.rightButton.SetActive(true);
            biWuGet.rightButtonSprite.spriteName = info.type.Equals("1") ? "zhengRongBt" : "tiaoZhanBt";
			biWuGet.rightButtonSprite.MakePixelPerfect();
        }
        // Disciples are separated by '_', and each is "id,quality". Every head slot past the last
        // disciple is hidden. If the quality part or the frame child cannot be found, the
        // exception is caught and that slot keeps its icon without a frame change.
        string[] dizi_info = info.dizi.Split('_');
        int j = 0;
        for (; j < dizi_info.Length; j++)
        {
            biWuGet.headSprite[j].gameObject.transform.parent.gameObject.SetActive(true);
            setIcon(biWuGet.headSprite[j], dizi_info[j].Split(',')[0]);
            //设置品质框
			try {
				biWuGet.headSprite[j].transform.parent.Find ("iconBack").GetComponent<UISprite> ().spriteName = "vip_kuang_rank_" + dizi_info [j].Split (',') [1];
			} catch (System.Exception) {
			}
        }
        for (; j < biWuGet.headSprite.Length; j++)
        {
            biWuGet.headSprite[j].gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    private void UpdateBiWuInFo()
    {
        // Used when the pooled items already exist: it updates the row count and moves the grid
        // back to the start.
        mbiWuGrid.GetComponent<UIBetterGrid>().maxCount = show_list.Count;
        mbiWuGrid.ResetPosition();
    }

    private void UpdatePlayerWin()
    {
        winLabel.text = mPlayerBiWuInfo.win;
        lostLabel.text = mPlayerBiWuInfo.lost;
    }

    private void UpdatePlayerMc()
    {
        mPaiMing.text = "[ffd800]" + mPlayerBiWuInfo.ranking;
        mBestPaiMing.text = "历史最高排名:" + "[ffd800]" + m_strBestRank;
		int rank = Utils.str2Int(mPlayerBiWuInfo.ranking);
		LogUtils.Log("rank==>" + rank, LogType.Log);
        // A rank that parses to zero or less returns after the rank labels, leaving the reward
        // text unchanged.
        if (rank <= 0)
        {
            return;
        }
		// Ranks 1 to 10 index the table directly, so rank 3 shows firstTenTable[2]. Ranks 11 to
		// 15000 use the band search, and higher ranks get a prompt text.
		if(rank < 11){
			print("firstTenTable.Length====>" + firstTenTable.Length);
			print("rank===>" + rank);

            mCurGet.text = "每日奖励通过传书发送!\n当前可领取:" + "[ffd800]" + firstTenTable[rank - 1];
		}else if(rank < 15001){
			int index = 0;
			for (index = 0; index < afterTenIndexTable.Length; index++)
			{
				if (rank <= afterTenIndexTable[index])
				{
					break;
				}
			}
			// For ranks up to 15000 the search always stops at a bound, since the last bound is
			// 15000; this check keeps the index inside afterTenTable.
			if (index < afterTenIndexTable.Length)
			{
				mCurGet.text = "每日奖励通过传书发送!\n当前可领取:" + "[ffd800]" + afterTenTable[index];
			}
		}else{
			mCurGet.text = "每日奖励通过传书发送!\n排名进入前15000即可领取奖励";
		}
    }
    /// <summary>
    /// The count is stored as a string. A non-zero addNum is added to it before display, and the
    /// default call only redraws the label.
    /// </summary>
    private void UpdateCiShu(int addNum = 0)
    {
        if (addNum != 0)
        {
            mPlayerBiWuInfo.ciShu = (Utils.str2Int(mPlayerBiWuInfo.ciShu) + addNum) + "";
        }
        surplusLabel.text = mPlayerBiWuInfo.ciShu;
    }

    /// <summary>
    /// Each entry reads "rank;id,count;id,count". For "2;4008,40;4018,40" the label shows "2", the
    /// sprite becomes "pm2", and both items show 40 with icons for ids 4008 and 4018. Only the
    /// first three entries get a rank sprite.
    /// </summary>
    private void addJiangLiItem(Transform child, int index)
    {
        UISprite paiMingSprite = child.FindChild("paiMingSprite").GetComponent<UISprite>();
        UILabel paiMingText = child.FindChild("paiMingText").GetComponent<UILabel>();
        string[] jiangLiInfo = strJiangLiInfo[index].Split(';');
        paiMingText.text = jiangLiInfo[0];
        if (index < 3)
        {
            paiMingSprite.spriteName = "pm" + jiangLiInfo[0];
        }

        UISprite icon = child.FindChild("item1/icon").GetComponent<UISprite>();
        UILabel numText = child.FindChild("item1/numText").GetComponent<UILabel>();
        string[] info = jiangLiInfo[1].Split(',');
        numText.text = info[1];
        setIcon(icon, info[0]);

        icon = child.FindChild("item2/icon").GetComponent<UISprite>();
        numText = child.FindChild("item2/numText").GetComponent<UILabel>();
        info = jiangLiInfo[2].Split(',');
        numText.text = info[1];
        setIcon(icon, info[0]);

    }

    /// <summary>
    /// Looks up the id and picks the atlas and image id from the type of the object that comes
    /// back.
    /// </summary>
    void setIcon(UISprite sp, string id)
    {
        object info = Utils.GetOrAddCommonInfo(id, "1", false);
        if (info is Dizi)
        {
            Dizi dizi = info as Dizi;
            SetImage(sp, Gen_IconAtlas, dizi.ImageID, false);
        }
        if (info is GoodsInfo)
        {
            GoodsInfo gInfo = info as GoodsInfo;
            SetImage(sp, Good_IconAtlas, gInfo.ImageID, false);
        }
        else if (info is EquInfo)
        {
            EquInfo eInfo = info as EquInfo;
            SetImage(sp, Equ_IconAtlas, eInfo.EquID, false);
        }
        else if (info is SkillInfo)
        {
            SkillInfo sInfo = info as SkillInfo;
            SetImage(sp, Skill_IconAtlas, sInfo.SkillID, false);
        }
    }

    #endregion

    #region 数据处理
    /// <summary>
    /// A null result only re-picks the list for the current tab from the lists already held. Type
    /// "1" rows go to the ranking list and all other types go to the challenge list, so the
    /// player's own row appears on tab 1. On tabs 3 and 4, show_list stays as before. The pool is
    /// built on the first call and updated afterwards, then the labels refresh, the panel fades 0
    /// to 1 over 0.5 seconds and the list animates.
    /// </summary>
    IEnumerator DisposeBiWuInfo(List<string> result)
    {
        if (result != null)
        {
            readBiwuInfoToList(result);
            sortBiWuInfo();
            tZInfoList.Clear();
            pMinfoList.Clear();
            foreach (BiWuInfo info in mBiWuInfo)
            {
                if (info.type == "1")
                {
                    pMinfoList.Add(info);
                }
                else
                {
                    tZInfoList.Add(info);
                }
            }
        }

        switch (m_iCurToggle)
        {
            case 1:
                show_list = tZInfoList;

                break;
            case 2:
                show_list = pMinfoList;
                break;

        }
        if (mbiWuGrid.transform.childCount == 0)
        {
            yield return StartCoroutine(InitBiWuInfo());
        }
        else
        {
            UpdateBiWuInFo();
            yield return null;
        }
        UpdatePlayerWin();
        UpdatePlayerMc();
        UpdateCiShu();
        PublicFuntion.BeginTweenAlpha(mdownPanel, 0, 1, 0.5f);
        biWuAnimation.Play(true, true);
        mbiWuView.ResetPosition();
        closeProcess();
    }

    private void DisposeJiFenUpdate(List<string> result)
    {
    }



    /// <summary>
    /// Id "4008" gets the first name; any other id gets the second.
    /// </summary>
    string getName(string id)
    {
        return id.Equals("4008") ? "升阶丹" : "洗练石";
    }

    /// <summary>
    /// result[0] holds ','-separated "id*count" pairs. "4008*5" adds "升阶丹*5," to the toast text.
    /// </summary>
    private void DisposeLingQu(List<string> result)
    {
        string[] array = result[0].Split(',');
        string str = "恭喜获得 ";
        for (int i = 0; i < array.Length; i++)
        {
            string[] value = array[i].Split('*');
            str += getName(value[0]) + "*" + value[1] + ",";
        }
        showToast(str);
    }

    private void DisposePkInfo(List<string> result)
    {
        enterFight(PKInfoSAXHandler.getPKInfo(result));
    }

    #endregion

    #region 服务器交互
    /// <summary>
    /// 服务器返回消息统一处理
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        // A first entry of "1" marks success; otherwise the second entry is shown as the message.
        // Every reply except PK info has its first two entries removed before parsing, while the
        // PK reply goes whole to PKInfoSAXHandler.
        if ("1".Equals(result[0]))
        {
            //服务器返回信息，需要进行解析
            if (mType != JJCDemandType.GetPkInfo)
            {
                result.RemoveRange(0, 2);
            }
            switch (mType)
            {
                //获取对战记录信息
                case JJCDemandType.GetBiWuInfo:
                    StartCoroutine(DisposeBiWuInfo(result));
                    break;
                case JJCDemandType.GetJiFenUpdate:
                    DisposeJiFenUpdate(result);
                    break;
                case JJCDemandType.GetLingQu:
                    DisposeLingQu(result);
                    break;
                case JJCDemandType.GetPkInfo:
                    {
                        closeDlgDialog(null);
                        ZENRIDEXBuZhenBehaviour.busiBuzhenSuc();
                        DisposePkInfo(result);
                    }
                    break;
                case JJCDemandType.GetPkShouHu:
                    {
                        closeDlgDialog(null);
                        ZENRIDEXBuZhenBehaviour.busiBuzhenSuc();
                    }
                    break;
            }
        }
        else
        {
            showToast(result[1]);
        }
    }


    /// <summary>
    /// 请求获取比武信息
    /// </summary>
    private void DemandBiWuInfo()
    {
        mType = JJCDemandType.GetBiWuInfo;
        showProcess(false);
        SendWCFRequest(8, 1, Utils.str2Int(getGroupId()), getMacAddress());
    }
    /// <summary>
    /// 请求更新积分
    /// </summary>
    private void DemandUpdateJiFen()
    {
        mType = JJCDemandType.GetJiFenUpdate;
        showProcess();
        SendWCFRequest(8, 3, Utils.str2Int(getGroupId()), getMacAddress());
    }

    /// <summary>
    /// 请求奖励领取
    /// </summary>
    private void DemandGetJiangLi(string jlId = "")
    {
        mType = JJCDemandType.GetLingQu;
        showProcess();
        SendWCFRequest(8, 5, Utils.str2Int(getGroupId()), getMacAddress());
    }

    /// <summary>
    /// 请求战斗信息
    /// </summary>
    private void DemandPk(string menPaiID)
    {
        // The PK request is not sent here. It goes out as request (8, 6) with the opponent's group
        // id and the chosen formation once the formation dialog succeeds.
        ShowBuzhen(ZhenRongType.JingJiChang, menPaiID);
    }

    private void ShowBuzhen(ZhenRongType zrtype = ZhenRongType.XianTu, string canshustr = null)
    {
        ZENRIDEXBuZhenBehaviour.zr_Type = zrtype;
        GameObject go = showDialog("ZENRIDEX_BuZhen", "Prefabs/", true);
        go.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result)
        {
            mType = JJCDemandType.GetPkInfo;
            showProcess();
            string[] param = new string[2];
            param[0] = canshustr;
            param[1] = result;
            SendWCFRequest(8, 6, Utils.str2Int(getGroupId()), getMacAddress(), param);
        };
    }

    /// <summary>
    /// GetInfo is split on ';'. Field 0 equal to "0" means a loss and anything else a win; field 2
    /// is silver, field 3 is experience, and field 4 names the goods icon. The experience and
    /// silver are added locally, and the bar shows current plus gained against the total. The
    /// dialog button closes it and reloads the list.
    /// </summary>
    public override void busiPKFinshData(PKInfo pkinfo)
    {
        #region 新解析

        string[] values = pkinfo.GetInfo.Split(';');
		GameObject go = showDialog("CXL_Battle","Prefabs/",true);
		BattleBehaviour bb = go.GetComponentInChildren<BattleBehaviour>() as BattleBehaviour;
		bb.Init(BattleType.Qd_Dialog);
		BattleQdDialog bdg = bb.GetData() as BattleQdDialog;
        if (!values[0].Equals("0"))
        {
            //播放音效
            SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);	
			//显示胜利动画
			bb.transform.localPosition = Vector3.up*1500;
			BattleWinAnim bwa = bb.gameObject.AddComponent<BattleWinAnim>();
			bwa.PlayBattleWinAnim();
        }
		else{
			bdg._winTitle.SetActive(false);
			bdg._loseTitle.SetActive(true);
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
		}
		bdg.fanPaiData.fanPai.SetGoodsIConName(values[4]);
        bdg.winOrLost.gameObject.SetActive(false);
        //玩家信息
        bdg.playerData.setPlayerName();
        bdg.playerData.setSpriteExp(Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang), Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang));
        setIcon(bdg.playerData.playerHead, ApplicationData.MenPaiInfo.roleGenId);
        bdg.playerData.lvText.text = ApplicationData.MenPaiInfo.groupDegree;
        int nowWeiWang = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
        int totalWeiWang = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
        int yinBi = Utils.str2Int(values[2]);
        int wuXun = Utils.str2Int(values[3]);
        Utils.addMenpaiExp(wuXun);
        setYinliang(yinBi);
        bdg.playerData.setSpriteExp( wuXun  + nowWeiWang, totalWeiWang);
        bdg.playerData.setExp(values[3]);
        bdg.playerData.setYinBi(yinBi.ToString());
        GetEventListener(bdg._button.gameObject).onClick = OnDialog;
        #endregion
    }

    private void OnDialog(GameObject go)
    {
        SoundBehaviour.PlayBackgroundMusic(MusicState.ZHUUIBACKGROUND);
        closeDlgDialog(null);
        DemandBiWuInfo();
    }

    /// <summary>
    /// A null PK result shows an error and does not fight. Otherwise the last fight time is set to
    /// now and the local cooldown to 600, which matches the formula in init, 600 + now - now.
    /// </summary>
    private void enterFight(PKInfo pkinfo)
    {
        if (pkinfo == null)
        {
            showToast("数据错误！");
            return;
        }
		ApplicationData.MenPaiInfo.jingjiTime = Utils.getDetailDateTimeByMillisecond(Utils.getServerTimeNow()*1000);
		Public_UI.GetComponent<ClearStausBehavour>().SendZhiYinResquest();

		MiaoCha = 600;

        enterFightView(FightBehaviour.menpai_Name, pkinfo, FightType.ISJINGJI, false, false,false);
    } 
    #endregion

	/// <summary>
	/// The countdown is stopped by name before it is started again, so only one loop lowers
	/// MiaoCha. StopCoroutine with a string only stops coroutines started by that name, which is
	/// why both calls use the string.
	/// </summary>
	private void RunDaoJishi(long miaocha){
		MiaoCha = miaocha;
		StopCoroutine("startDaoJishi");
		StartCoroutine("startDaoJishi");
	}

	/// <summary>
	/// Each second while time remains, the label shows the three parts from Utils.getEndDate,
	/// joined with colons, and MiaoCha drops by one. The countdown's parent is hidden once the
	/// value reaches zero.
	/// </summary>
	private IEnumerator startDaoJishi(){
        time_lbl.transform.parent.gameObject.SetActive(MiaoCha > 0);
		while(djs_flag){
			if(MiaoCha > 0){
                time_lbl.transform.parent.gameObject.SetActive(true);
				int[] arrs = Utils.getEndDate(MiaoCha);
				string time = Utils.addZero(arrs[0]) + ":" + Utils.addZero(arrs[1]) + ":" + Utils.addZero(arrs[2]);
				time_lbl.text = time;
				MiaoCha--;
			}
			yield return new WaitForSeconds(1f);
            if (MiaoCha <= 0)
            {
                time_lbl.transform.parent.gameObject.SetActive(false);
            }
		}

	}
}
