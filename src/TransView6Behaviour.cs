/*
 * Runs a panel that loads kuang data from a server, gives each entry its own page made from a
 * pooled prefab, and lets the player search for a new target, fight its hills, station defenders
 * and withdraw. Every request stores its kind in send_Type before SendWCFRequest, and busiFinish
 * and busiErorFinish switch on that field to read the reply, so only one pending request type is
 * tracked at a time. OnEnable chains two requests (team info, then init info). HandleInitInfo and
 * HandleFind fill ownedKuangList and bind each entry to a GameObject whose hill, up and next
 * buttons all route to ButtonClick. Team layouts are written into GenOrderNums slots on the shared
 * DBData.Dizi_Data_Dics entries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class TransView6Behaviour : FightControlorBehaviour
{
    /// <summary>
    /// One hill of a kuang. The hill's GameObject is filled in only when SetKuangObj renders the
    /// owning entry, so code that redraws a hill needs that to have run first.
    /// </summary>
    private class HillInfo
    {
        /// <summary>
        /// Cast to int and used as an index into stateArray to choose the spState sprite.
        /// </summary>
        public HillState state;
        public string id;
        public string owner;
        public bool isKuangzhu;
        /// <summary>
        /// Team slot as a string. Utils.str2Int turns it into a GenOrderNums index and a
        /// ZhenRongType. It is null when the hill has no team of the player's assigned.
        /// </summary>
        public string dfdTeam;
        public List<DefinderInfo> defenderList = new List<DefinderInfo>();
        public GameObject hillObj;
    }
    /// <summary>
    /// One entry on the panel. flag 0 is a target found but not yet taken, drawn with the gongda
    /// part. flag 1 is a held entry, drawn with the kaicai part. type and size both come from one
    /// server code as (code-1)/3 and (code-1)%3. For example, code 5 gives type 1 and size 1.
    /// </summary>
    private class KuangInfo
    {
        public int flag;
        /// <summary>
        /// Ranges 0 to 2. Drawing and capture loop over size+1 hills, so a size-2 entry shows
        /// hill_0 to hill_2.
        /// </summary>
        public int size = 1;
        public int type;
        /// <summary>
        /// -1 means no remaining-time label. SetKuangObj skips lbShengyu in that case.
        /// </summary>
        public int leftHour = 9;
        public string leiji;
        public string speed;
        public int leftMin;
        public string lueduo;
        public List<HillInfo> hillInfoList = new List<HillInfo>();
        public GameObject kuangObj;
        /// <summary>
        /// Starting value for the attack countdown. It is -1 when the server sent no time.
        /// </summary>
        public int leftSeconds;
        public string id;
        public bool isKuangzhu;
        /// <summary>
        /// True while the countdown has not started yet. HandleFight clears it and starts a
        /// 600-second countdown on the first fight.
        /// </summary>
        public bool findButNoFight;
        /// <summary>
        /// Held, but nobody is stationed yet. While it is true, NeedYaoqing hills get no arrow in
        /// SetKuangObj.
        /// </summary>
        public bool ownButNoPaizhu;
        public bool isNPC;
        /// <summary>
        /// Raw minute count from the server. HandleInitInfo splits it into leftHour and leftMin.
        /// </summary>
        public string leftMinStr;
    }
    /// <summary>
    /// Each value doubles as an index into stateArray, so the order of the values must match that
    /// array.
    /// </summary>
    private enum HillState
    {
        NeedFight = 0,
        NoDefend = 1,
        NeedPaizhu = 2,
        WoZhanling_IsOwner = 3,
        NeedYaoqing = 4,
        YjZhanling = 5,
        OwnerZhanling = 6,
        WoZhanling_NotOwner = 7,
    }
    /// <summary>
    /// Tags the request that is in flight so the shared reply callbacks know which parser to run.
    /// </summary>
    public enum SendType
    {
        GetInitInfo = 0,
        Find = 1,
        SetShouKuangZhenRong = 2,
        GetInitTeamInfo = 3,
        Fight = 4,
        CheTui = 5,
    }
    //资源
    private GameObject m_kuangPrefab;
    /// <summary>
    /// Loaded from Resources on the first get and cached. The setter replaces the cached prefab.
    /// </summary>
    public GameObject kuangPrefab
    {
        get
        {
            if (m_kuangPrefab == null)
            {
                m_kuangPrefab = Resources.Load<GameObject>("Prefabs/LKL_kuang_item");
            }
            return m_kuangPrefab;
        }
        set
        {
            m_kuangPrefab = value;
        }
    }
    //配置
    private string[] sizeArray = { "small", "mid", "big" };
    /// <summary>
    /// These three-entry tables are indexed by KuangInfo.type (0 to 2). sizeArray above them is
    /// indexed by size.
    /// </summary>
    private string[] typeArray = { "kuangYb", "kuangTao", "kuangLingshi" };
    private string[] typeBk = { "bkYb", "bkTao", "bkZj" };
    private string[] typeHill = { "hillYb", "hillTao", "hillZj" };
    private string[] typeCoin = { "coin", "tao", "gold" };
    /// <summary>
    /// Indexed by (int)HillState. Entries 3 and 7 use the same sprite name.
    /// </summary>
    private string[] stateArray = { "NeedFight", "FightOver", "paizhu", "zhanling", "yaoqing", "youjun", "Kuangzhu", "zhanling" };
    /// <summary>
    /// Hill positions as x,y pairs, six floats per type, read at 6*type + 2*i. For example, type 1
    /// and hill 2 read indices 10 and 11, which gives (-200, -200).
    /// </summary>
    private float[] hillPosTable = {-70f,50f,100f,-120f,-120f,-190f,
        -220f,250f,220f,50f,-200f,-200f,
        -35f,50f,150f,-120f,-150f,-150f};
    /// <summary>
    /// Flip per hill, read at 3*type + i. For example, type 1 and hill 0 read index 3, which is
    /// Horizontally.
    /// </summary>
    private UISprite.Flip[] hillFlip ={UISprite.Flip.Nothing,UISprite.Flip.Nothing,UISprite.Flip.Nothing,UISprite.Flip.Horizontally,UISprite.Flip.Nothing,UISprite.Flip.Horizontally,
        UISprite.Flip.Nothing,UISprite.Flip.Nothing,UISprite.Flip.Nothing};
    //数据
    private List<KuangInfo> ownedKuangList = new List<KuangInfo>();
    /// <summary>
    /// Index into ownedKuangList of the page on screen. It is -1 when no page is shown.
    /// </summary>
    private int curDispKuang;
    private SendType send_Type;
    /// <summary>
    /// Reset objects waiting for reuse. The in-use list below keeps the same front-insert order as
    /// ownedKuangList when HandleFind adds a target.
    /// </summary>
    private List<GameObject> kuangCacheObjNotUse = new List<GameObject>();
    private List<GameObject> kuangCacheObjInUse = new List<GameObject>();
    /// <summary>
    /// The list that testBusiFinish feeds to busiFinish.
    /// </summary>
    private List<string> resultList = new List<string>();
    //组件
    private float m_screenWidth = 640f;
    private Transform mTrans_fuben;
    private Transform mTrans_kuangTitle;
    private UISprite mSp_titleA;
    private UISprite mSp_titleB;
    private Transform mTrans_iHaveNothing;
    private Transform mTrans_fdj;
    /// <summary>
    /// World-space pivot for the magnifier spin in Update. It is captured once in Awake.
    /// </summary>
    private Vector3 fdjRotateCenterPos;
    /// <summary>
    /// Makes Update spin the magnifier. Only btnFind sets it, and HandleFind clears it when the
    /// reply arrives.
    /// </summary>
    private bool isInFind;
    private bool isDealWithOwnedKuang;
    private Transform mTrans_iHave;
    private Transform mTrans_iFind;
    private Transform mTrans_sharedUI;
    private UILabel mLb_costA;
    private UILabel mLb_costB;
    /// <summary>
    /// Compared with getYinLiang before a search. The amount is deducted when the search reply
    /// arrives, and then replaced by the next cost the server sends.
    /// </summary>
    private int nextFindCost;
    private Transform mTrans;

    /// <summary>
    /// Lowest team slot from 12 to 15 with no members, or 16 when all four have members.
    /// ReGetTeamIndex falls back to it.
    /// </summary>
    private int localMinIndex = 16;

    /// <summary>
    /// Set when either init request fails. The find buttons then only exit the panel.
    /// </summary>
    private bool initFail = false;

    /// <summary>
    /// Static, so it survives the panel being disabled. It is set when a reply's last field is not
    /// "null", and HandleInitInfo shows a toast for it on the next entry.
    /// </summary>
    private static bool hasJiesuanKuang = false;

    /// <summary>
    /// Caches the transforms and labels it needs and wires the find, refind, record and rule
    /// buttons to ButtonClick. Record has no case in ButtonClick, so clicking it does nothing
    /// there.
    /// </summary>
    void Awake()
    {
        // Screen width scaled to a 960-unit height, used as the off-screen x offset for pages. For
        // example, 1920x1080 gives 1920*960/1080 ≈ 1706.7.
        m_screenWidth = Screen.width * 960f / Screen.height;
        mTrans = this.transform;
        // These paths are looked up from the parent, so the title objects live outside this
        // panel's own hierarchy.
        mTrans_fuben = mTrans.parent.Find("title_back/right_btn/title/zi_sp");
        mTrans_kuangTitle = mTrans.parent.Find("title_back/right_btn/title/kuangTitle");
        mSp_titleA = mTrans_kuangTitle.Find("sp1").GetComponent<UISprite>();
        mSp_titleB = mTrans_kuangTitle.Find("sp2").GetComponent<UISprite>();

        mTrans_iHaveNothing = mTrans.Find("iHaveNothing");
        mTrans_fdj = mTrans_iHaveNothing.Find("AutoScale/spFdj");
        fdjRotateCenterPos = mTrans_fdj.Find("fdjRCenter").position;
        mLb_costA = mTrans_iHaveNothing.Find("AutoScale/lbCost").GetComponent<UILabel>();
        GetEventListener(mTrans_iHaveNothing.Find("AutoScale/btnFind").gameObject).onClick = ButtonClick;

        mTrans_sharedUI = mTrans.Find("sharedUI");
        mLb_costB = mTrans_sharedUI.Find("AutoScale/lbCost").GetComponent<UILabel>();
        GetEventListener(mTrans_sharedUI.Find("AutoScale/btnReFind").gameObject).onClick = ButtonClick;
        GetEventListener(mTrans_sharedUI.Find("AutoScale/btnRecord").gameObject).onClick = ButtonClick;
        GetEventListener(mTrans_sharedUI.Find("AutoScale/btnRule").gameObject).onClick = ButtonClick;

        mTrans_iHave = mTrans.Find("iHave");
    }
    /// <summary>
    /// Resets the panel each time it is shown. It returns every in-use page object to the pool,
    /// shows the empty state, and sends the team-info request. busiFinish then chains the init
    /// request.
    /// </summary>
    void OnEnable()
    {
        //野人板：复位返回回调方法
        FuBenBehaviour.mCallBack = (GameObject go) =>
            {
                // Runs from OnDisable and from TuichuFuben. It restores the title and main UI and
                // hides this panel.
                mTrans_kuangTitle.gameObject.SetActive(false);
                mTrans_fuben.gameObject.SetActive(true);
                mTrans.gameObject.SetActive(false);
                TranscriptBehaviour.FuBen_Main_UI.SetActive(true);
            };

        ownedKuangList.Clear();
        // Objects already in the pool are reset again. This is harmless because SetKuangForNextUse
        // only sets fixed default states.
        foreach (GameObject kuangObj in kuangCacheObjNotUse)
        {
            SetKuangForNextUse(kuangObj);
        }
        // In-use objects are reset and moved to the pool, so after this loop the in-use list holds
        // nothing.
        foreach (GameObject kuangObj in kuangCacheObjInUse)
        {
            SetKuangForNextUse(kuangObj);
            kuangCacheObjNotUse.Add(kuangObj);
        }
        kuangCacheObjInUse.Clear();
        curDispKuang = -1;
        //有floag为0矿进到一半时刷新（但因为矿被抢而没有进战斗）的情况，仍然有floag为0的矿，所以每次进入必须要重置
        hasKuangToFight = false;

        initFail = false;
        mTrans_iHaveNothing.gameObject.SetActive(true);
        mTrans_iHave.gameObject.SetActive(false);
        mTrans_sharedUI.gameObject.SetActive(false);
        mTrans_fuben.gameObject.SetActive(true);
        mTrans_kuangTitle.gameObject.SetActive(false);
        showProcess(false);


        // The reply to this request is handled in the GetInitTeamInfo case, which writes team
        // slots 12 to 15 before asking for the panel data.
        send_Type = SendType.GetInitTeamInfo;
        SendWCFRequest(3,
            28,
            Utils.str2Int(getGroupId()), getMacAddress(),
            new string[]{
                "12",//zrType
                "15",
            });
    }
    /// <summary>
    /// Calls the callback set in OnEnable, so the title and main UI are restored however the panel
    /// gets hidden.
    /// </summary>
    void OnDisable()
    {
        FuBenBehaviour.mCallBack(this.gameObject);
    }
    /// <summary>
    /// Fills one defender cell with an HP bar, an icon and a rank frame. A 4-character id is looked
    /// up in Dizi_Base_Dics. Any other id has its last character removed to form the Foe_Dics key,
    /// so a 5-character id becomes a 4-character key.
    /// </summary>
    private void SetItem(GameObject obj, DefinderInfo df)
    {
        UIProgressBar xueBar = obj.transform.Find("dibg/xue_bar").GetComponent<UIProgressBar>();
        xueBar.value = df.bloodRate;
        xueBar.alpha = 1f;
        UISprite spGen = obj.transform.Find("dibg/gen").GetComponent<UISprite>();
        UISprite spKuang = obj.transform.Find("dibg/kuang").GetComponent<UISprite>();
        if (df.id.Length == 4)
        {
            spGen.spriteName = DBData.Dizi_Base_Dics[df.id].ImageID;
            spKuang.spriteName = "vip_kuang_rank_" + DBData.Dizi_Base_Dics[df.id].GenRank;
        }
        else
        {
            string foeId = df.id.Substring(0, df.id.Length - 1);
            spGen.spriteName = DBData.Foe_Dics[foeId].ImageID;
            spKuang.spriteName = "vip_kuang_rank_" + DBData.Foe_Dics[foeId].rank;
        }
    }
    /// <summary>
    /// Adds one freshly loaded item per defender under the dialog's grid. Reposition runs after all
    /// items exist so the grid lays them out once.
    /// </summary>
    private void ShowDefends(GameObject dlg, List<DefinderInfo> dfs)
    {
        GameObject grid = dlg.transform.Find("AutoScale/ScrollView/Grid").gameObject;
        foreach (DefinderInfo df in dfs)
        {
            GameObject item = NGUITools.AddChild(grid, Resources.Load<GameObject>("Prefabs/LKL_ShowZhen_item"));
            SetItem(item, df);
        }
        grid.GetComponent<UIGrid>().Reposition();
    }
    //占山为王Click
    void BuzhenDaKuang(string hill_id, string zr)
    {
        showProcess();
        send_Type = SendType.Fight;
        SendWCFRequest(23,
            3,
            Utils.str2Int(getGroupId()), getMacAddress(),
            new string[]{
                hill_id,
                zr,
            });
    }
    //守护布阵
    private int _hill_clicked_index = -1;
    /// <summary>
    /// Opens the team editor for the clicked hill's team slot with both OK and withdraw visible. OK
    /// stores the layout in _shoukuang_str and sends SetShouKuangZhenRong. Withdraw sends CheTui
    /// with the hill id.
    /// </summary>
    private void ShowSKBuzhen()
    {
        // Depends on curDispKuang and _hill_clicked_index both being valid indices.
        HillInfo hInfo = ownedKuangList[curDispKuang].hillInfoList[_hill_clicked_index];
        int zrType = Utils.str2Int(hInfo.dfdTeam);
        ZENRIDEXBuZhenBehaviour.zr_Type = (ZhenRongType)zrType;
        GameObject dialog = showDialog("ZENRIDEX_BuZhen", "Prefabs/");
        Transform okObj = dialog.transform.Find("ZENRIDEX_BuZhen/bg/bg_title/bg_texture/bg_Shang/OK");
        Transform cheTuiObj = dialog.transform.Find("ZENRIDEX_BuZhen/bg/bg_title/bg_texture/bg_Shang/chetui");
        okObj.gameObject.SetActive(true);
        okObj.localPosition = okObj.localPosition + new Vector3(0f, 60f, 0f);
        cheTuiObj.gameObject.SetActive(true);
        AutoFindWidget.Get(dialog).MyGetComponentByName<UISprite>("tiaozhan").gameObject.SetActive(false);
        dialog.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result)
        {
            closeDlgDialog();
            // Kept until HandleShouKuang writes it into the team slot, which happens only after
            // the server accepts the layout.
            _shoukuang_str = result;
            //下面就布阵上传服务器
            send_Type = SendType.SetShouKuangZhenRong;
            showProcess();
            string[] str = new string[] { hInfo.id, result };
            SendWCFRequest(23,
            4,
            Utils.str2Int(getGroupId()), getMacAddress(), str);
        };
        dialog.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().chetuiDelegate = delegate()
        {
            closeDlgDialog();
            showProcess();
            send_Type = SendType.CheTui;
            string[] str = new string[] {hInfo.id};
            SendWCFRequest(23,
            5,
            Utils.str2Int(getGroupId()), getMacAddress(), str);
        };
    }
    //矿山Click
    void HandleHillClick(GameObject obj)
    {
        // Takes the hill index from the part of the name after the underscore, so "hill_2" gives
        // 2.
        int index = Utils.str2Int(obj.name.Split('_')[1]);
        _hill_clicked_index = index;
        KuangInfo kInfo = ownedKuangList[curDispKuang];
        int flag = kInfo.flag;
        HillInfo hInfo = kInfo.hillInfoList[index];
        // flag 0 is an attack target. Hills can be fought only while hasKuangToFight is true,
        // which means the countdown has not run out.
        if (flag == 0)
        {
            if (hasKuangToFight)
            {
                if (hInfo.state == HillState.NoDefend)
                {
                    showToast("此矿山的驻军已被消灭！");
                }
                else if (hInfo.state == HillState.NeedFight)
                {
                    GameObject dialog = showDialog("LKL_showDefends", "Prefabs/");
                    dialog.transform.Find("AutoScale/Label").GetComponent<UILabel>().text = "守矿人：" + hInfo.owner;
                    ShowDefends(dialog, hInfo.defenderList);
                    GetEventListener(dialog.transform.Find("AutoScale/btn_cancel").gameObject).onClick = delegate(GameObject go)
                    {
                        closeDlgDialog();
                    };
                    GetEventListener(dialog.transform.Find("AutoScale/btn_zhandou").gameObject).onClick = delegate(GameObject go)
                    {
                        // Refuses to open the fight editor when every Dizi has no HP left.
                        if (Team11AllDie())
                        {
                            showToast("您的打矿英雄都已阵亡，无法继续战斗！");
                        }
                        else
                        {
                            closeDlgDialog();

                            ZENRIDEXBuZhenBehaviour.zr_Type = ZhenRongType.DaKuang;
                            GameObject dialogBuzhen = showDialog("ZENRIDEX_BuZhen", "Prefabs/");
                            AutoFindWidget.Get(dialogBuzhen).MyGetComponentByName<UISprite>("OK").gameObject.SetActive(false);
                            AutoFindWidget.Get(dialogBuzhen).MyGetComponentByName<UISprite>("tiaozhan").gameObject.SetActive(true);
                            dialogBuzhen.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result)
                            {
                                // With less than 6 tili, the shortage dialog opens first and its
                                // callback sends the same request as the else branch.
                                // getGoodsDialog later deducts 6 tili after the battle.
                                if (getTili() < 6)
                                {
                                    TiLiBuZuBehaviour tiLiBuZu = showDialog("CXL_TiLiBuZu", "Prefabs/").GetComponent<TiLiBuZuBehaviour>();
                                    tiLiBuZu.init(BuZuType.Tili, delegate(string data)
                                    {
                                        closeDlgDialog();
                                        // Writes the chosen order into slot 11 before the request,
                                        // so local team data already matches what is sent.
                                        WriteToTeam11(result);
                                        closeDlgDialog();
                                        //下面开始上传结果
                                        send_Type = SendType.Fight;
                                        showProcess();
                                        string[] str = new string[] { hInfo.id, result };
                                        SendWCFRequest(23,
                                        3,
                                        Utils.str2Int(getGroupId()), getMacAddress(), str);
                                    }, "体力不足，");
                                }
                                else
                                {
                                    WriteToTeam11(result);
                                    closeDlgDialog();
                                    //下面开始上传结果
                                    send_Type = SendType.Fight;
                                    showProcess();
                                    string[] str = new string[] { hInfo.id, result };
                                    SendWCFRequest(23,
                                    3,
                                    Utils.str2Int(getGroupId()), getMacAddress(), str);
                                }
                            };
                        }
                    };
                }
            }
            else
            {
                // The countdown has ended, so the player is sent out after 1 second to reload.
                StartCoroutine(TuichuFuben("超过了攻打时限，请重进副本刷新！", 1f));
            }
        }
        else
        {
            // A held entry. Each display state leads to stationing, a notice, or a read-only
            // defender list.
            if (hInfo.state == HillState.NeedPaizhu)
            {
                int zrType = Utils.str2Int(hInfo.dfdTeam);
                // Stops when no Dizi is available for this hill's team type, so the editor would
                // otherwise open empty.
                if(DiziHelper.getDataDiziList(0,(ZhenRongType)zrType).Count == 0)
                {
                    showToast("没有可用的守矿英雄！");
                    return;
                }
                ShowSKBuzhen();
            }
            else if (hInfo.state == HillState.NeedYaoqing)
            {
                showToast("暂未开放！");
            }
            else if (hInfo.state == HillState.OwnerZhanling)
            {
                GameObject dialog = showDialog("LKL_showYjDefends", "Prefabs/");
                dialog.transform.Find("AutoScale/Label").GetComponent<UILabel>().text = "守矿人：" + hInfo.owner;
                ShowDefends(dialog, hInfo.defenderList);
                GetEventListener(dialog.transform.Find("AutoScale/btn_cancel").gameObject).onClick = delegate(GameObject go)
                {
                    closeDlgDialog();
                };
            }
            else if (hInfo.state == HillState.WoZhanling_IsOwner)
            {
                ShowSKBuzhen();
            }
            else if (hInfo.state == HillState.WoZhanling_NotOwner)
            {
                ShowSKBuzhen();
            }
            else if (hInfo.state == HillState.YjZhanling)
            {
                GameObject dialog = showDialog("LKL_showYjDefends", "Prefabs/");
                dialog.transform.Find("AutoScale/Label").GetComponent<UILabel>().text = "守矿人：" + hInfo.owner;
                ShowDefends(dialog, hInfo.defenderList);
                GetEventListener(dialog.transform.Find("AutoScale/btn_cancel").gameObject).onClick = delegate(GameObject go)
                {
                    closeDlgDialog();
                };
            }
        }
    }
    /// <summary>
    /// Returns false at the first Dizi with bloodRate above 0. It checks every Dizi, and it returns
    /// true for an empty dictionary.
    /// </summary>
    private bool Team11AllDie()
    {
        ICollection<Dizi> diziCollection = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi dz in diziCollection)
        {
            if (dz.bloodRate > 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Clears slot 11 and GenOrderNum for every Dizi, then numbers the ids by their 1-based comma
    /// position. Empty fields are skipped but still use up a position, so "a,,b" gives a=1 and b=3.
    /// </summary>
    private void WriteToTeam11(string result)
    {
        ICollection<Dizi> diziCollection = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi dz in diziCollection)
        {
            dz.GenOrderNums[11] = "0";
            dz.GenOrderNum = "0";
        }
        string[] diziIds = result.Split(',');
        for (int i = 0; i < diziIds.Length; i++)
        {
            if (diziIds[i] != string.Empty)
            {
                Dizi dz = DBData.Dizi_Data_Dics[diziIds[i]];
                dz.GenOrderNums[11] = (i + 1).ToString();
                dz.GenOrderNum = (i + 1).ToString();
            }
        }
    }
    //是否能寻找矿脉（拥有矿的数量是否已达到上限）
    private bool CanSearchKuang()
    {
        // Counts entries toward the limit. An empty list can always search.
        int kuangShuliang = ownedKuangList.Count;
        if (kuangShuliang == 0)
        {
            return true;
        }
        // An unconquered target at index 0 does not count, because a new search replaces it.
        if (ownedKuangList[0].flag == 0)
        {
            kuangShuliang--;
        }
        // Below VIP 5 the limit is 2 entries, otherwise 4. For example, at VIP 3 with a target at
        // index 0 and one held entry, the count is 1 and the search is allowed.
        if (getVip() < 5)
        {
            if (kuangShuliang < 2)
                return true;
            return false;
        }
        else
        {
            if (kuangShuliang < 4)
                return true;
            return false;
        }
    }
    //按钮Click
    void ButtonClick(GameObject obj)
    {
        // Hill objects share this handler, so any name containing "hill_" is sent to
        // HandleHillClick before the switch.
        string name = obj.name;
        if (name.Contains("hill_"))
        {
            HandleHillClick(obj);
            return;
        }
        switch (name)
        {
            case "btnFind":
            case "btnReFind":
                // Checks run in this order: failed init, not enough currency, entry limit, then
                // the warning about an unfinished target.
                if (initFail)
                {
                    StartCoroutine(TuichuFuben("由于矿场初始化失败，请重进副本！", 1f));
                    break;
                }
                if (getYinLiang() < nextFindCost)
                {
                    showToast("元宝不足！");
                    break;
                }
                if (!CanSearchKuang())
                {
                    if (getVip() < 5)
                    {
                        showToast("您拥有的矿已达到上限，充值到VIP5即可拥有最多4座矿！");
                    }
                    else
                    {
                        showToast("您拥有的矿已达到上限，不能再搜新矿！");
                    }
                    break;
                }
                // A live target would be replaced, so the player must confirm first. Confirming
                // sends the same Find request as the else branch.
                if (hasKuangToFight)
                {
                    GameObject dialog = showDialog("LKL_kuangChetui", "Prefabs/");
                    GameObject okObj = dialog.transform.Find("AutoScale/OK").gameObject;
                    GameObject noObj = dialog.transform.Find("AutoScale/NO").gameObject;
                    dialog.transform.Find("AutoScale/bg_title/bg_texture/Label").GetComponent<UILabel>().text = "重搜新矿将放弃现有未攻打完的矿，是否确认？";
                    GetEventListener(okObj).onClick = delegate(GameObject go)
                    {
                        closeDlgDialog();
                        showProcess("正在寻矿");
                        // Only the first-search button spins the magnifier. Refind from the shared
                        // bar does not.
                        if (name == "btnFind")
                        {
                            isInFind = true;
                        }
                        send_Type = SendType.Find;
                        SendWCFRequest(23,
                            2,
                            Utils.str2Int(getGroupId()), getMacAddress(),
                            null);
                    };
                    GetEventListener(noObj).onClick = delegate(GameObject go)
                    {
                        closeDlgDialog();
                    };
                }
                else
                {
                    showProcess("正在寻矿");
                    if (name == "btnFind")
                    {
                        isInFind = true;
                    }
                    send_Type = SendType.Find;
                    SendWCFRequest(23,
                        2,
                        Utils.str2Int(getGroupId()), getMacAddress(),
                        null);
                }
                break;
            // Slides the current page left off-screen and brings the next one in from the right
            // over 0.3 seconds. The next button is active only when a later entry exists, so
            // curDispKuang+1 is valid here.
            case "next":
                {
                    GameObject curKuang = ownedKuangList[curDispKuang].kuangObj;
                    GameObject nextKuang = ownedKuangList[curDispKuang + 1].kuangObj;
                    TweenPosition tpCur = curKuang.GetComponent<TweenPosition>();
                    if (tpCur == null)
                    {
                        tpCur = curKuang.AddComponent<TweenPosition>();
                    }
                    TweenPosition tpNext = nextKuang.GetComponent<TweenPosition>();
                    if (tpNext == null)
                    {
                        tpNext = nextKuang.AddComponent<TweenPosition>();
                    }
                    tpCur.from = Vector3.zero;
                    tpCur.to = new Vector3(-m_screenWidth, 0f, 0f);
                    tpCur.duration = 0.3f;
                    tpNext.from = new Vector3(m_screenWidth, 0f, 0f);
                    tpNext.to = Vector3.zero;
                    tpNext.duration = 0.3f;
                    // ResetToBeginning makes reused tweens start again from their new from values
                    // before PlayForward.
                    tpCur.ResetToBeginning();
                    tpNext.ResetToBeginning();
                    // If the incoming page is an attack target, the reminder toast appears once
                    // the slide ends.
                    if (ownedKuangList[curDispKuang + 1].flag == 0)
                    {
                        Invoke("TishiGongda", tpNext.duration);
                    }
                    tpCur.PlayForward();
                    tpNext.PlayForward();
                    // The index moves before the title sprites are refreshed, so the title matches
                    // the page that slides in.
                    curDispKuang++;
                    mSp_titleA.spriteName = sizeArray[ownedKuangList[curDispKuang].size];
                    mSp_titleB.spriteName = typeArray[ownedKuangList[curDispKuang].type];
                }
                break;
            // Mirror of next. The current page slides right and the previous page comes in from
            // the left.
            case "up":
                {
                    GameObject curKuang = ownedKuangList[curDispKuang].kuangObj;
                    GameObject upKuang = ownedKuangList[curDispKuang - 1].kuangObj;
                    TweenPosition tpCur = curKuang.GetComponent<TweenPosition>();
                    if (tpCur == null)
                    {
                        tpCur = curKuang.AddComponent<TweenPosition>();
                    }
                    TweenPosition tpUp = upKuang.GetComponent<TweenPosition>();
                    if (tpUp == null)
                    {
                        tpUp = upKuang.AddComponent<TweenPosition>();
                    }
                    tpCur.from = Vector3.zero;
                    tpCur.to = new Vector3(m_screenWidth, 0f, 0f);
                    tpCur.duration = 0.3f;
                    tpUp.from = new Vector3(-m_screenWidth, 0f, 0f);
                    tpUp.to = Vector3.zero;
                    tpUp.duration = 0.3f;
                    tpCur.ResetToBeginning();
                    tpUp.ResetToBeginning();
                    if (ownedKuangList[curDispKuang - 1].flag == 0)
                    {
                        Invoke("TishiGongda", tpUp.duration);
                    }
                    tpCur.PlayForward();
                    tpUp.PlayForward();
                    curDispKuang--;
                    mSp_titleA.spriteName = sizeArray[ownedKuangList[curDispKuang].size];
                    mSp_titleB.spriteName = typeArray[ownedKuangList[curDispKuang].type];
                }
                break;
            case "btnRule":
                GameObject dialogRule = showDialog("LKL_kuangRule", "Prefabs/");
                GetEventListener(dialogRule.transform.Find("AutoScale/btnOK").gameObject).onClick = delegate(GameObject go)
                {
                    closeDlgDialog();
                };
                break;

        }
    }
    /// <summary>
    /// Called by name through Invoke, so renaming it stops the reminder.
    /// </summary>
    void TishiGongda()
    {
        showToast("请抓紧时间攻打此矿！");
    }
    /// <summary>
    /// Orbits the magnifier around the pivot at 300 degrees per second. It then zeroes the local
    /// rotation, so only the position moves and the sprite stays upright.
    /// </summary>
    void Update()
    {
        if (isInFind)
        {
            mTrans_fdj.RotateAround(fdjRotateCenterPos, new Vector3(0f, 0f, 1f), 300f * Time.deltaTime);
            mTrans_fdj.localEulerAngles = Vector3.zero;
        }
    }
    /// <summary>
    /// Sets one GenOrderNums slot to "0" for every Dizi.
    /// </summary>
    private void ClearDefendTeam(int index)
    {
        ICollection<Dizi> diziCollection = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi dz in diziCollection)
        {
            dz.GenOrderNums[index] = "0";
        }
    }
    //写Team12~Team15的阵型
    private void WriteShouKuangTeamS(string result)
    {
        // Clears slots 12 to 15 on every Dizi before the server layout is applied.
        ICollection<Dizi> diziCollection = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi dz in diziCollection)
        {
            for (int i = 12; i < 16; i++)
            {
                dz.GenOrderNums[i] = "0";
            }
        }
        // Splits the server string on ';' into four team strings, with teamsStr[0] going to slot
        // 12. Each team is read as six comma fields, and rank r becomes order r+1.
        string[] teamsStr = result.Split(';');
        localMinIndex = 16;
        for (int team = 12; team < 16; team++)
        {
            string[] diziIds = teamsStr[team - 12].Split(',');
            bool isAllNull = true;
            for (int rank = 0; rank < 6; rank++)
            {
                if (diziIds[rank] != string.Empty)
                {
                    DBData.Dizi_Data_Dics[diziIds[rank]].GenOrderNums[team] = (rank + 1).ToString();
                    isAllNull = false;
                }
            }
            // Records the lowest slot with no members. For example, if 12 and 13 have members and
            // 14 is empty, localMinIndex becomes 14.
            if (isAllNull && team < localMinIndex)
            {
                localMinIndex = team;
            }
        }
    }
    //写守矿阵容
    private void WriteShouKuangTeam(int team, string result)
    {
        // Clears the given slot and GenOrderNum on every Dizi, then numbers the ids in the comma
        // string by 1-based position, skipping empty fields.
        ICollection<Dizi> diziCollection = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi dz in diziCollection)
        {
            dz.GenOrderNums[team] = "0";
            dz.GenOrderNum = "0";
        }
        string[] diziIds = result.Split(',');
        for (int i = 0; i < diziIds.Length; i++)
        {
            if (diziIds[i] != string.Empty)
            {
                Dizi dz = DBData.Dizi_Data_Dics[diziIds[i]];
                dz.GenOrderNum = (i + 1).ToString();
                dz.GenOrderNums[team] = (i + 1).ToString();
            }
        }
    }
    /// <summary>
    /// Routes a successful reply by send_Type. Each case reads its own field positions from result.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        switch (send_Type)
        {
            case SendType.GetInitTeamInfo:
                // result[2] holds the slot 12 to 15 layouts. The init request follows at once, and
                // the progress dialog stays up until its reply.
                WriteShouKuangTeamS(result[2]);
                send_Type = SendType.GetInitInfo;
                SendWCFRequest(23,
                    1,
                    Utils.str2Int(getGroupId()), getMacAddress(),
                    null);
                break;
            case SendType.GetInitInfo:
                closeProcess();
                HandleInitInfo(result);
                break;
            case SendType.Find:
                // Runs as a coroutine because HandleFind waits one frame after stopping the
                // countdown.
                StartCoroutine(HandleFind(result));
                break;
            case SendType.Fight:
                // Stored because HandleFightPlayOver reads it again after the battle scene ends.
                fightResult = result;
                HandleFight();
                break;
            case SendType.SetShouKuangZhenRong:
                HandleShouKuang(result);
                break;
            case SendType.CheTui:
                HandleChetui(result);
                break;
        }
    }
    /// <summary>
    /// A failed init request sets initFail, which makes the find buttons only exit the panel. Other
    /// failures only show a toast.
    /// </summary>
    protected override void busiErorFinish(List<string> result)
    {
        switch (send_Type)
        {
            case SendType.GetInitTeamInfo:
                closeProcess();
                initFail = true;
                showToast("数据获取失败，请返回重试");
                break;
            case SendType.GetInitInfo:
                initFail = true;
                closeProcess();
                showToast("数据获取失败，请返回重试");
                break;
            case SendType.Find:
                showToast("数据获取失败，请重试");
                break;
            case SendType.Fight:
                showToast("数据获取失败，请重试");
                break;
            case SendType.SetShouKuangZhenRong:
                showToast("数据获取失败，请重试！");
                break;
            case SendType.CheTui:
                showToast("数据获取失败，请重试！");
                break;
        }
    }
    /// <summary>
    /// Closes the progress dialog and feeds resultList through busiFinish as if it were a server
    /// reply.
    /// </summary>
    private void testBusiFinish()
    {
        closeDialog(progessDialog);
        busiFinish(resultList);
    }

    /// <summary>
    /// Makes the tab UI active, switches scene according to the clicked icon's name, highlights the
    /// matching tab, and closes the dialog.
    /// </summary>
    void OnTieShi(GameObject go)
    {
        if (!TabControllerBehaviour.TabUI.activeInHierarchy)
        {
            TabControllerBehaviour.TabUI.SetActive(true);
        }
        TabControllerBehaviour tb = TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour>();
        switch (go.name)
        {
            case "icon_zhuangbeiqh":
                toSceneView("FH_zhuangbei");
                tb.setLightonTabIEnumerator(0);
                break;
            case "icon_jineng":
                toSceneView("DQ_ZhenRong_UI");
                tb.setLightonTabIEnumerator(1);
                break;
            case "icon_renwu":
                toSceneView("Zyx_huoban");
                tb.setLightonTabIEnumerator(0);
                break;
        }
        closeDlgDialog();
    }
    private string _shoukuang_str;
    /// <summary>
    /// Set in busiPKFinshData and read by getGoodsDialog and its animation callbacks.
    /// </summary>
    private PKInfo myPkInfo;
    private List<string> fightResult;
    /// <summary>
    /// True while an attack target can still be fought. It is cleared when the countdown ends, when
    /// the target is captured, and at the start of HandleFind.
    /// </summary>
    private bool hasKuangToFight;
    /// <summary>
    /// A non-zero value takes priority over localMinIndex in ReGetTeamIndex.
    /// </summary>
    private static int kTeamIndexFromServer;
    /// <summary>
    /// Deducts 6 tili and builds the battle result dialog. GetInfo is split on ';': [0] "0" means a
    /// loss, [2] is money, [3] is experience, [4] is goods or "null". Both branches apply the
    /// experience and money, then the dialog is shown after 0.2 seconds.
    /// </summary>
    IEnumerator getGoodsDialog()
    {
        setTili(6, false);
        GameObject dialog = showDialog("CXL_Battle", "Prefabs/");
        string[] getInfo = myPkInfo.GetInfo.Split(';');
        BattleBehaviour bb = dialog.GetComponentInChildren<BattleBehaviour>();
        BattleData data = null;
        bool isWin = !getInfo[0].Equals("0");
        if (!isWin)
        {
            SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
            bb.Init(BattleType.Gk_Lost);
            data = bb.GetData();
            BattleGkLost bgl = data as BattleGkLost;
            bgl.guanKaName.text = "紫晶矿场";
            bgl.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
            bgl.playerData.setSpriteExp(Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang), Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang));
            bgl.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
            bgl.playerData.setYinBi(getInfo[2]);
            bgl.playerData.setExp(getInfo[3]);
            // These values are read before Utils.addMenpaiExp, so the bar animates from the old
            // experience to the new.
            int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
            int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
            int addMoney = Utils.str2Int(getInfo[2]);
            int addExp = Utils.str2Int(getInfo[3]);

            Utils.addMenpaiExp(addExp);
            setYinliang(addMoney, true);

            bgl.playerData.lvText.text = getLevel() + string.Empty;
			bgl.playerData.setYinBi(getInfo[2]);
			bgl.playerData.setExp(getInfo[3]);
			bgl.playerData.setSpriteExp(curExp, maxExp);
			bgl.playerData.setAddExp(curExp, curExp + addExp, maxExp);
			bgl.playerData.animationOver = delegate(GameObject go) {
				// "null", or a message without ';', means no level-up. Otherwise upInfo[0] is the
				// new level, and [2] and [1] are passed to the animation in that order.
				if (!myPkInfo.UpgradeMsg.Equals("null") && myPkInfo.UpgradeMsg.Contains(";"))
				{
					string[] upInfo = myPkInfo.UpgradeMsg.Split(';');
					bgl.playerData.lvText.text = upInfo[0];
					TweenLevelUpAnim anim = showDialog("DQ_LevelUp_dialog", "Prefabs/").GetComponent<TweenLevelUpAnim>();
					anim.setDataValue(upInfo[0], upInfo[2], upInfo[1]);
					anim.PlayLevelUpAnim();
				}
			};
            bgl.tieShi.call = OnTieShi;
        }
        else
        {
            SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);

            bb.Init(BattleType.Gk_Win);
            data = bb.GetData();
            BattleGkWin bgw = data as BattleGkWin;
            bgw.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
            bgw.guanKaName.text = "紫晶矿场";
            bgw.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
            int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
            int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
            int addMoney = Utils.str2Int(getInfo[2]);
            int addExp = Utils.str2Int(getInfo[3]);

            Utils.addMenpaiExp(addExp);
            setYinliang(addMoney, true);

            bgw.playerData.lvText.text = getLevel() + string.Empty;
            bgw.playerData.setYinBi(getInfo[2]);
            bgw.playerData.setExp(getInfo[3]);
            bgw.playerData.setSpriteExp(curExp, maxExp);
            bgw.playerData.setAddExp(curExp, curExp + addExp, maxExp);

            if (!getInfo[4].Equals("null"))
            {
                showToast("get  " + getInfo[4]);
                setGoods(bgw, getInfo[4]);
            }
            else
            {
                // With no goods, the template item is destroyed so the goods area stays empty.
                UnityEngine.Object.Destroy(bgw.getGoodsData.Item);
            }
            BattleWinAnim bwa = bb.gameObject.AddComponent<BattleWinAnim>();
            bwa.mCall = delegate()
            {
                data._button.GetComponent<UISprite>().color = Color.white;
                data._button.GetComponent<BoxCollider>().enabled = true;
                if (!myPkInfo.UpgradeMsg.Equals("null") && myPkInfo.UpgradeMsg.Contains(";"))
                {
                    string[] upInfo = myPkInfo.UpgradeMsg.Split(';');
                    bgw.playerData.lvText.text = upInfo[0];
                    ApplicationData.MenPaiInfo.groupDegree = upInfo[0];
                    TweenLevelUpAnim anim = showDialog("DQ_LevelUp_dialog", "Prefabs/").GetComponent<TweenLevelUpAnim>();
                    anim.setDataValue(upInfo[0], upInfo[2], upInfo[1]);
                    anim.PlayLevelUpAnim();

                }
            };
            bwa.PlayBattleWinAnim();

        }
        // Closing the result dialog continues to HandleFightPlayOver, which updates the entries
        // from the stored fightResult.
        GetEventListener(data._button).onClick = delegate(GameObject gameObject)
        {
            closeDlgDialog();
            HandleFightPlayOver();
        };
        yield return new WaitForSeconds(0.2f);
        dialog.SetActive(true);
    }
    /// <summary>
    /// Receives the battle outcome from the fight view and shows the result dialog.
    /// </summary>
    public override void busiPKFinshData(PKInfo pkinfo)
    {
        myPkInfo = pkinfo;
        StartCoroutine(getGoodsDialog());
    }
    /// <summary>
    /// Enters the fight view only when the PKInfo was parsed, and shows a toast otherwise.
    /// </summary>
    void enterFight(PKInfo pkinfo)
    {
        if (pkinfo == null)
        {
            showToast("数据错误！");
            return;
        }
        enterFightView("紫晶矿场", pkinfo, FightType.ISDAKUANG);
    }
    /// <summary>
    /// The first fight on a fresh target starts a 600-second countdown on that page. The first 10
    /// reply fields are parsed into the PKInfo, so fightResult needs at least 10 entries.
    /// </summary>
    private void HandleFight()
    {
        if (ownedKuangList[curDispKuang].findButNoFight)
        {
            ownedKuangList[curDispKuang].findButNoFight = false;
            UILabel lb = ownedKuangList[curDispKuang].kuangObj.transform.Find("AutoScale/gongda/lbDaojishi").GetComponent<UILabel>();
            Daojishi(lb, 600);
        }
        List<string> pkInfoStr = fightResult.GetRange(0, 10);
        enterFight(PKInfoSAXHandler.getPKInfo(pkInfoStr));
    }
    //战斗完成后
    private void HandleFightPlayOver()
    {
        if (fightResult[fightResult.Count - 1] != "null")
        {
            hasJiesuanKuang = true;
            StartCoroutine(TuichuFuben("矿场信息需要更新,请重进副本",1f));
            return;
        }
        bool isWin = false;
        bool isSomeoneInMyOwn = true;
        if (fightResult[10] == "a")
        {
            isWin = true;
        }
        else if (fightResult[6][0] == '0')
        {
            isSomeoneInMyOwn = false;
        }
        // The attack target is always entry 0. HandleFind inserts it at the front, and
        // HandleInitInfo adds it before any held entries.
        KuangInfo kInfo = ownedKuangList[0];
        if (isWin)
        {
            //1获得这座矿
            float flo = Utils.str2Float(kInfo.lueduo);
            if (flo >= 1f)
            {
                GameObject dialog = showDialog("LKL_Yes", "Prefabs/");
                string strType = null;
                int nL = (int)flo;
                switch (kInfo.type)
                {
                    case 0:
                        strType = "元宝";
                        break;
                    case 1:
                        strType = "仙桃";
                        break;
                    case 2:
                        strType = "灵石";
                        break;
                }
                dialog.transform.Find("AutoScale/info").GetComponent<UILabel>().text = "掠夺成功，" + nL + strType + "已发至传书。请派驻英雄至此矿进行开采和防守！";
                GetEventListener(dialog.transform.Find("AutoScale/YES").gameObject).onClick = delegate(GameObject go)
                {
                    closeDlgDialog();
                };
            }
            else
            {
                showToast("成功占领此矿，请派驻英雄至此矿！");
            }
            // The target becomes a held entry with nobody stationed, and further attacks are
            // disabled.
            kInfo.flag = 1;
            kInfo.isKuangzhu = true;
            kInfo.ownButNoPaizhu = true;
            hasKuangToFight = false;
            {
                // After a capture every Dizi goes back to full HP, so the next target starts
                // fresh.
                ICollection<Dizi> tmpColle = DBData.Dizi_Data_Dics.Values;
                foreach (Dizi dz in tmpColle)
                {
                    dz.bloodRate = 1f;
                }
            }
            Transform gongdaTrans = kInfo.kuangObj.transform.Find("AutoScale/gongda");
            gongdaTrans.gameObject.SetActive(false);
            // Hill 0 gets the team slot from fightResult[11] and the NeedPaizhu state with its
            // arrow shown. The other hills become NeedYaoqing with no team.
            for (int i = 0; i < kInfo.size + 1; i++)
            {
                HillInfo hInfo = kInfo.hillInfoList[i];
                hInfo.defenderList.Clear();
                if (i == 0)
                {
                    hInfo.dfdTeam = fightResult[11];
                }
                else
                {
                    hInfo.dfdTeam = null;
                }
                hInfo.isKuangzhu = true;
                hInfo.owner = ApplicationData.UName;
                if (i == 0)
                {
                    hInfo.state = HillState.NeedPaizhu;
                }
                else
                {
                    hInfo.state = HillState.NeedYaoqing;
                }
                GameObject hillObj = hInfo.hillObj;
                UISprite sp1 = hillObj.GetComponent<UISprite>();
                UISprite sp2 = hillObj.transform.Find("spState").GetComponent<UISprite>();
                sp2.spriteName = stateArray[(int)hInfo.state];
                sp2.MakePixelPerfect();
                // For type 1 the state sprite sits fully below the hill. Otherwise it overlaps the
                // hill's bottom edge. For example, with hill height 100 and sprite height 40, type
                // 1 gives y=-70 and other types give y=-30.
                if (kInfo.type == 1)
                {
                    sp2.transform.localPosition = -new Vector3(0, (sp1.height + sp2.height) * 0.5f, 0);
                }
                else
                {
                    sp2.transform.localPosition = -new Vector3(0, (sp1.height - sp2.height) * 0.5f, 0);
                }

                GameObject arrow = hillObj.transform.Find("spArrow").gameObject;
                int ht = arrow.GetComponent<UISprite>().height;
                arrow.transform.localPosition = new Vector3(0, (sp1.height + ht) * 0.5f, 0);
                if (i == 0)
                {
                    arrow.SetActive(true);
                }
            }
        }
        else
        {
            if (isSomeoneInMyOwn)
            {
                // Only the last six '*' entries are read, each as id|max|current, and HP becomes
                // current/max. For example, "x|200|50" gives 0.25.
                string[] defenders = fightResult[11].Split('*');
                for (int i = defenders.Length - 6; i < defenders.Length; i++)
                {
                    string[] info = defenders[i].Split('|');
                    if (info[0] != string.Empty)
                    {
                        float bloodRate = (float)Utils.str2Int(info[2]) / (float)Utils.str2Int(info[1]);
                        DBData.Dizi_Data_Dics[info[0]].bloodRate = bloodRate;
                        // A fighter with zero HP leaves team 11 and the general order.
                        if (bloodRate == 0)
                        {//111被打死的弟子
                            DBData.Dizi_Data_Dics[info[0]].GenOrderNum = "0";
                            DBData.Dizi_Data_Dics[info[0]].GenOrderNums[11] = "0";
                        }
                    }
                }
                // This hill's defenders were all beaten, so it is marked NoDefend and its list
                // emptied.
                HillInfo hInfo = kInfo.hillInfoList[_hill_clicked_index];
                hInfo.state = HillState.NoDefend;
                hInfo.defenderList.Clear();

                GameObject hillObj = hInfo.hillObj;
                UISprite sp1 = hillObj.GetComponent<UISprite>();
                UISprite sp2 = hillObj.transform.Find("spState").GetComponent<UISprite>();
                sp2.spriteName = stateArray[(int)hInfo.state];
                sp2.MakePixelPerfect();
                if (kInfo.type == 1)
                {
                    sp2.transform.localPosition = -new Vector3(0, (sp1.height + sp2.height) * 0.5f, 0);
                }
                else
                {
                    sp2.transform.localPosition = -new Vector3(0, (sp1.height - sp2.height) * 0.5f, 0);
                }
            }
            else
            {
                // In this loss case every listed fighter is set to zero HP and removed from team
                // 11.
                string[] defenders = fightResult[11].Split('*');
                for (int i = defenders.Length - 6; i < defenders.Length; i++)
                {
                    string[] info = defenders[i].Split('|');
                    if (info[0] != string.Empty)
                    {
                        Dizi dz = DBData.Dizi_Data_Dics[info[0]];
                        dz.GenOrderNum = "0";
                        dz.GenOrderNums[11] = "0";
                        dz.bloodRate = 0f;
                    }
                }
                if (Team11AllDie())
                {
                    showToast("打矿英雄全部阵亡!");
                }
                HillInfo hInfo = kInfo.hillInfoList[_hill_clicked_index];
                hInfo.defenderList.Clear();
                // The hill's defender list is rebuilt with the HP they have left, so the next
                // attack shows their damage.
                string[] enemies = fightResult[12].Split('*');
                for (int i = 0; i < enemies.Length; i++)
                {
                    string[] info = enemies[i].Split('|');
                    DefinderInfo dInfo = new DefinderInfo();
                    dInfo.id = info[0];
                    dInfo.bloodRate = (float)Utils.str2Int(info[2]) / (float)Utils.str2Int(info[1]);
                    hInfo.defenderList.Add(dInfo);
                }
            }
        }
    }
    /// <summary>
    /// Puts a page object back to its default look: attack and mining parts hidden, all three hills
    /// hidden with arrows off, navigation off, name "-1", object inactive. SetKuangObj only turns
    /// arrows on, so this reset is what clears old ones.
    /// </summary>
    private void SetKuangForNextUse(GameObject kuangObj)
    {
        //1 gongda
        Transform gongdaTrans = kuangObj.transform.Find("AutoScale/gongda");
        gongdaTrans.Find("lueduo").gameObject.SetActive(false);
        gongdaTrans.Find("lbDaojishi").gameObject.SetActive(false);
        gongdaTrans.gameObject.SetActive(false);
        //2 kaicai
        Transform kaicaiTrans = kuangObj.transform.Find("AutoScale/kaicai");
        kaicaiTrans.Find("lbShengyu").gameObject.SetActive(false);
        kaicaiTrans.Find("leiji").gameObject.SetActive(true);
        kaicaiTrans.Find("sudu").gameObject.SetActive(true);
        kaicaiTrans.gameObject.SetActive(false);
        //hill
        for (int i = 0; i < 3; i++)
        {
            Transform hillTrans = kuangObj.transform.Find("AutoScale/hill_" + i);
            hillTrans.Find("spArrow").gameObject.SetActive(false);
            hillTrans.Find("spState").gameObject.SetActive(true);
            hillTrans.gameObject.SetActive(false);
        }
        kuangObj.transform.Find("AutoScale/next").gameObject.SetActive(false);
        kuangObj.transform.Find("AutoScale/up").gameObject.SetActive(false);
        kuangObj.transform.Find("AutoScale/kaicai").gameObject.SetActive(false);
        kuangObj.name = "-1";
        kuangObj.SetActive(false);
    }
    //撤退
    private void HandleChetui(List<string> result)
    {
        GameObject dialog = showDialog("LKL_Yes", "Prefabs/");
        string strType = null;
        float floL = Utils.str2Float(result[2]);
        int nL = (int)floL;
        switch (ownedKuangList[curDispKuang].type)
        {
            case 0:
                strType = "元宝";
                break;
            case 1:
                strType = "仙桃";
                break;
            case 2:
                strType = "灵石";
                break;
        }
        dialog.transform.Find("AutoScale/info").GetComponent<UILabel>().text = "撤退成功，矿场收益共计" + nL + strType + "已发至传书，请注意查收！";
        GetEventListener(dialog.transform.Find("AutoScale/YES").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog();
            // A pending settlement closes the panel for reload instead of updating it in place.
            if (result[result.Count - 1] != "null")
            {
                hasJiesuanKuang = true;
                StartCoroutine(TuichuFuben("矿场信息需要更新，请重进副本！", 1f));
                return;
            }
            KuangInfo kInfo = ownedKuangList[curDispKuang];
            //清除属于自己的守矿Team
            int tm = Utils.str2Int(kInfo.hillInfoList[_hill_clicked_index].dfdTeam);
            // Clears GenOrderNum for every Dizi as well, not only the slot of this hill.
            ICollection<Dizi> diziCollection = DBData.Dizi_Data_Dics.Values;
            foreach (Dizi dz in diziCollection)
            {
                dz.GenOrderNum = "0";
                dz.GenOrderNums[tm] = "0";
            }

            GameObject stashObj = kInfo.kuangObj;

            ownedKuangList.RemoveAt(curDispKuang);
            SetKuangForNextUse(stashObj);
            kuangCacheObjNotUse.Add(stashObj);
            // The loop below renames and repositions the remaining mines.
            kuangCacheObjInUse.Remove(stashObj);
            // With no entries left, the panel goes back to the empty search state.
            if (ownedKuangList.Count == 0)
            {
                //向攻打界面推出
                curDispKuang = -1;
                mTrans_fuben.gameObject.SetActive(true);
                mTrans_kuangTitle.gameObject.SetActive(false);
                mTrans_iHaveNothing.gameObject.SetActive(true);
                mTrans_sharedUI.gameObject.SetActive(false);
                mTrans_iHave.gameObject.SetActive(false);
            }
            else
            {
                //更新UI信息
                curDispKuang = 0;
                kInfo = ownedKuangList[0];
                stashObj = kInfo.kuangObj;
                mSp_titleA.spriteName = sizeArray[kInfo.size];
                mSp_titleB.spriteName = typeArray[kInfo.type];
                mTrans_kuangTitle.gameObject.SetActive(true);

                for (int i = 0; i < ownedKuangList.Count; i++)
                {
                    GameObject upObj = ownedKuangList[i].kuangObj.transform.Find("AutoScale/up").gameObject;
                    GameObject nextObj = ownedKuangList[i].kuangObj.transform.Find("AutoScale/next").gameObject;
                    if (i > 0)
                    {
                        upObj.SetActive(true);
                    }
                    else
                    {
                        upObj.SetActive(false);
                    }
                    if (i < ownedKuangList.Count - 1)
                    {
                        nextObj.SetActive(true);
                    }
                    else
                    {
                        nextObj.SetActive(false);
                    }
                    float posX = i == 0 ? 0f : m_screenWidth;
                    ownedKuangList[i].kuangObj.transform.localPosition = new Vector3(posX, 0f, 0f);
                    ownedKuangList[i].kuangObj.name = i.ToString();
                }
            }
        };
    }
    //守矿结果
    private void HandleShouKuang(List<string> result)
    {
        // Even when a settlement is pending, the UI below is still updated before TuichuFuben
        // closes the panel one second later.
        if (result[result.Count - 1] != "null")
        {
            hasJiesuanKuang = true;
            StartCoroutine(TuichuFuben("防守阵容更新成功！矿场信息需要更新，请重进副本！", 1f));
        }
        else
        {
            showToast("防守阵容更新成功！");
        }
        #region UI更新
        int tm = Utils.str2Int(ownedKuangList[curDispKuang].hillInfoList[_hill_clicked_index].dfdTeam);
        WriteShouKuangTeam(tm, _shoukuang_str);

        KuangInfo ffinf = ownedKuangList[curDispKuang];
        ffinf.leiji = result[2];
        ffinf.speed = result[3];
        int m = Utils.str2Int(result[4]);
        ffinf.leftHour = m / 60;
        ffinf.leftMin = m % 60;

        GameObject kuangObj = ownedKuangList[curDispKuang].kuangObj;
        Transform infTran = kuangObj.transform.Find("AutoScale/kaicai");
        infTran.Find("lbShengyu").GetComponent<UILabel>().text = "约" + ffinf.leftHour + "小时" + ffinf.leftMin + "分后开采完";
        infTran.Find("leiji/lbNum").GetComponent<UILabel>().text = ffinf.leiji;
        infTran.Find("sudu/lbNum").GetComponent<UILabel>().text = ffinf.speed + "/10分钟";
        HillInfo hInfo = ffinf.hillInfoList[_hill_clicked_index];
        // The first stationing moves the hill from NeedPaizhu to WoZhanling_IsOwner. It shows the
        // mining stats, hides this hill's arrow and shows arrows on the other hills.
        if (hInfo.state == HillState.NeedPaizhu)
        {
            infTran.Find("lbShengyu").gameObject.SetActive(true);
            infTran.Find("leiji/spType").GetComponent<UISprite>().spriteName = typeCoin[ffinf.type];
            infTran.Find("sudu/spType").GetComponent<UISprite>().spriteName = typeCoin[ffinf.type];
            infTran.gameObject.SetActive(true);
            ffinf.ownButNoPaizhu = false;
            hInfo.state = HillState.WoZhanling_IsOwner;
            UISprite sp1 = hInfo.hillObj.GetComponent<UISprite>();
            UISprite sp2 = hInfo.hillObj.transform.Find("spState").GetComponent<UISprite>();

            sp2.spriteName = stateArray[(int)hInfo.state];
            sp2.MakePixelPerfect();
            if (ffinf.type == 1)
            {
                sp2.transform.localPosition = -new Vector3(0, (sp1.height + sp2.height) * 0.5f, 0);
            }
            else
            {
                sp2.transform.localPosition = -new Vector3(0, (sp1.height - sp2.height) * 0.5f, 0);
            }
            Transform spArrowTran = hInfo.hillObj.transform.Find("spArrow");
            spArrowTran.gameObject.SetActive(false);
            for (int i = 0; i < ffinf.hillInfoList.Count; i++)
            {
                if (i != _hill_clicked_index)
                {
                    GameObject naarr = ffinf.hillInfoList[i].hillObj.transform.Find("spArrow").gameObject;
                    int naht = naarr.GetComponent<UISprite>().height;
                    naarr.transform.localPosition = new Vector3(0, (sp1.height + naht) * 0.5f, 0);
                    naarr.SetActive(true);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Parses a search reply: [3] is the next cost, [4] holds hill records separated by ';' with
    /// fields separated by ',', and [5] is the settlement flag. The new target replaces any
    /// unconquered entry at index 0, takes a pooled or new object, and goes to the front as the
    /// shown page.
    /// </summary>
    IEnumerator HandleFind(List<string> result)
    {

        hasKuangToFight = false;
        // Stopping by name works because Daojishi starts the countdown by name. The wait for one
        // frame follows.
        StopCoroutine("daojishi");
        yield return null;

        {//重新查矿时，写弟子血量为1  为了之前战斗弟子血量为0
            ICollection<Dizi> tmpColle = DBData.Dizi_Data_Dics.Values;
            foreach (Dizi dz in tmpColle)
            {
                dz.bloodRate = 1f;
            }
        }
        isInFind = false;
        // Deducts the cost stored before this search, then stores the new cost from the reply.
        setYinliang(nextFindCost, false);
        nextFindCost = Utils.str2Int(result[3]);
        mLb_costA.text = result[3];
        mLb_costB.text = result[3];

        #region 数据读取
        KuangInfo kInfo = new KuangInfo();
        kInfo.findButNoFight = true;
        hasKuangToFight = true;
        string[] hills = result[4].Split(';');
        kInfo.isNPC = false;
        for (int i = 0; i < hills.Length; i++)
        {
            // Field layout: [0] owner, [1] kind code (read on the first hill only), [2] id, [3]
            // state code, [4] defenders, [5] plunder (first hill only).
            string[] hResult = hills[i].Split(',');
            if (i == 0)
            {
                kInfo.flag = 0;
                int tmp = Utils.str2Int(hResult[1]);
                kInfo.type = (tmp - 1) / 3;
                kInfo.size = (tmp - 1) % 3;
                kInfo.leftSeconds = -1;
                kInfo.lueduo = hResult[5];
            }
            HillInfo hill = new HillInfo();
            kInfo.hillInfoList.Add(hill);
            // Codes 3 and 4 map to NoDefend, and 0 and 1 map to NeedFight. Any other code keeps
            // the default value, which is NeedFight.
            if (hResult[3] == "3" || hResult[3] == "4")
            {
                hill.state = HillState.NoDefend;
            }
            else if (hResult[3] == "0" || hResult[3] == "1")
            {
                hill.state = HillState.NeedFight;
            }
            hill.id = hResult[2];
            hill.owner = hResult[0];
            if (hill.owner == "NPC")
            {
                kInfo.isNPC = true;
            }
            if (hResult[4] != string.Empty)
            {
                string[] def = hResult[4].Split('*');
                for (int j = 0; j < def.Length; j++)
                {
                    string[] info = def[j].Split('|');
                    DefinderInfo dInfo = new DefinderInfo();
                    dInfo.id = info[0];
                    // A new target's defenders start at full HP.
                    dInfo.bloodRate = 1f;
                    hill.defenderList.Add(dInfo);
                }
            }
        }
        #endregion
        mTrans_iHaveNothing.gameObject.SetActive(false);
        mTrans_iHave.gameObject.SetActive(true);
        mTrans_sharedUI.gameObject.SetActive(true);
        mSp_titleA.spriteName = sizeArray[kInfo.size];
        mSp_titleB.spriteName = typeArray[kInfo.type];
        mTrans_kuangTitle.gameObject.SetActive(true);
        mTrans_fuben.gameObject.SetActive(false);

        #region 效果
        // The previous unconquered target's object goes back to the pool. Its in-use slot is also
        // at index 0, because both lists are kept in front-insert order.
        if (ownedKuangList.Count > 0 && ownedKuangList[0].flag == 0)
        {
            GameObject stashObj = ownedKuangList[0].kuangObj;

            SetKuangForNextUse(stashObj);
            kuangCacheObjNotUse.Add(stashObj);
            kuangCacheObjInUse.RemoveAt(0);

            ownedKuangList.RemoveAt(0);
        }
        GameObject kuangObj = null;
        if (kuangCacheObjNotUse.Count > 0)
        {
            kuangObj = kuangCacheObjNotUse[0];
            kuangCacheObjInUse.Insert(0, kuangObj);
            kuangCacheObjNotUse.RemoveAt(0);
            // Objects are renamed to their list positions so names match the entry indices.
            for (int i = 0; i < kuangCacheObjInUse.Count; i++)
			{
                kuangCacheObjInUse[i].name = i.ToString();
			}
            kuangObj.SetActive(true);
        }
        else
        {
            kuangObj = NGUITools.AddChild(mTrans_iHave.gameObject, kuangPrefab);
            kuangCacheObjInUse.Insert(0, kuangObj);
            kuangObj.SetActive(true);
            for (int i = 0; i < kuangCacheObjInUse.Count; i++)
			{
                kuangCacheObjInUse[i].name = i.ToString();
			}
        }
        ownedKuangList.Insert(0, kInfo);
        curDispKuang = 0;
        ownedKuangList[curDispKuang].kuangObj = kuangObj;

        GameObject upObj = kuangObj.transform.Find("AutoScale/up").gameObject;
        upObj.SetActive(false);
        GameObject nextObj = kuangObj.transform.Find("AutoScale/next").gameObject;
        if (ownedKuangList.Count > 1)
        {
            nextObj.SetActive(true);
        }
        else
        {
            nextObj.SetActive(false);
        }
        GetEventListener(upObj).onClick = ButtonClick;
        GetEventListener(nextObj).onClick = ButtonClick;

        // The entry that used to be first is now second, so it gets an up button.
        if (ownedKuangList.Count > 1)
        {
            ownedKuangList[1].kuangObj.transform.Find("AutoScale/up").gameObject.SetActive(true);
        }

        SetKuangObj(kuangObj, ownedKuangList[curDispKuang]);

        // Only the shown page sits at x=0. All others wait one screen width to the right.
        for (int i = 0; i < ownedKuangList.Count; i++)
        {
            float posX = i == curDispKuang ? 0f : m_screenWidth;
            ownedKuangList[i].kuangObj.transform.localPosition = new Vector3(posX, 0f, 0f);
        }
        #endregion

        // The new page is still drawn before the panel closes for reload.
        if (result[5] != "null")
        {
            hasJiesuanKuang = true;
            StartCoroutine(TuichuFuben("矿场信息需要更新，请重进副本！", 1f));
        }
    }
    /// <summary>
    /// Shows the message, waits the given time in scaled seconds, then runs the exit callback with
    /// null.
    /// </summary>
    IEnumerator TuichuFuben(string info,float delay)
    {
        showToast(info);
        yield return new WaitForSeconds(delay);
        FuBenBehaviour.mCallBack(null);
    }
    /// <summary>
    /// result[2] is "b" (no entries) or "a". For "b", [3] is the cost and [4] the settled list. For
    /// "a", [3] holds the held-hill records, [4] the target as hills#fighterHP, [5] the cost and
    /// [6] the settled list. The target goes first, then one entry per held id, and each entry gets
    /// a page.
    /// </summary>
    void HandleInitInfo(List<string> result)
    {
        #region 0查看是否有已经结算了的矿
        if (hasJiesuanKuang)
        {
            showToast("您有已结算的矿，请速去传书领取！");
            hasJiesuanKuang = false;
        }
        string flag = result[2];
        string jieTstr = null;
        if (flag == "a")
        {
            jieTstr = result[6];
        }
        else if (flag == "b")
        {
            jieTstr = result[4];
        }
        // Each comma-separated value is parsed with str2Int and passed to ClearDefendTeam as a
        // GenOrderNums slot.
        if (jieTstr != null && jieTstr != "null")
        {
            showToast("您有已结算的矿，请速去传书领取！");
            hasJiesuanKuang = false;
            string[] kuangId = jieTstr.Split(',');
            for (int i = 0; i < kuangId.Length; i++)
            {
                ClearDefendTeam(Utils.str2Int(kuangId[i]));
            }
        }
        #endregion
        if (flag == "b")
        {
            //不拥有任何矿
            mTrans_fuben.gameObject.SetActive(true);
            mTrans_kuangTitle.gameObject.SetActive(false);
            mTrans_iHaveNothing.gameObject.SetActive(true);
            mTrans_sharedUI.gameObject.SetActive(false);
            mTrans_iHave.gameObject.SetActive(false);
            mLb_costA.text = result[3];
            nextFindCost = Utils.str2Int(result[3]);
        }
        else if (flag == "a")
        {
            //拥有矿
            mTrans_fuben.gameObject.SetActive(false);
            mTrans_iHaveNothing.gameObject.SetActive(false);
            mTrans_sharedUI.gameObject.SetActive(true);
            mTrans_iHave.gameObject.SetActive(true);
            mLb_costB.text = result[5];
            nextFindCost = Utils.str2Int(result[5]);
            bool isHadKuang = false;
            // A target exists only when the part before '#' is not empty.
            if (result[4] != "null")
            {
                string[] tmp1 = result[4].Split('#');
                if (tmp1[0] != string.Empty)
                {
                    isHadKuang = true;
                }
            }

            if (isHadKuang)
            {
                // An unconquered target was loaded, so attacking is allowed again.
                hasKuangToFight = true;//初始化判断是否可以再打矿情况
                string shengyushijianStr = null;

                KuangInfo kInfo = new KuangInfo();
                ownedKuangList.Add(kInfo);
                #region 取弟子血量
                // dafen[0] holds the hill records and dafen[1] the player's fighters as
                // id|max|current.
                string[] dafen = result[4].Split('#');
                string warrayStr = dafen[1];
                if (warrayStr != string.Empty && warrayStr != "null")
                {
                    {//重新查矿时，写弟子血量为1  为了之前战斗弟子血量为0
                        ICollection<Dizi> tmpColle = DBData.Dizi_Data_Dics.Values;
                        foreach (Dizi dz in tmpColle)
                        {
                            dz.bloodRate = 1f;
                        }
                    }
                    string[] dfds = warrayStr.Split('*');
                    for (int i = 0; i < dfds.Length; i++)
                    {
                        string[] t = dfds[i].Split('|');
                        if (t[0] != string.Empty)
                        {
                            DBData.Dizi_Data_Dics[t[0]].bloodRate = (float)Utils.str2Int(t[2]) / (float)Utils.str2Int(t[1]);
                        }
                    }
                    // HP data means the attack has already started, so SetKuangObj resumes the
                    // countdown from leftSeconds. Without it the countdown waits for the first
                    // fight.
                    kInfo.findButNoFight = false;
                }
                else
                {
                    kInfo.findButNoFight = true;
                }
                #endregion

                string[] hills = dafen[0].Split(';');
                kInfo.isNPC = false;
                for (int i = 0; i < hills.Length; i++)
                {
                    // The field order differs from HandleFind: here [4] is plunder, [5] defenders
                    // and [6] remaining seconds.
                    string[] hResult = hills[i].Split(',');
                    if (i == 0)
                    {
                        kInfo.flag = 0;
                        int tmp = Utils.str2Int(hResult[1]);
                        kInfo.type = (tmp - 1) / 3;
                        kInfo.size = (tmp - 1) % 3;
                        shengyushijianStr = hResult[6];
                        kInfo.lueduo = hResult[4];
                    }
                    HillInfo hill = new HillInfo();
                    kInfo.hillInfoList.Add(hill);
                    if (hResult[3] == "3" || hResult[3] == "4")
                    {
                        hill.state = HillState.NoDefend;
                    }
                    else if (hResult[3] == "0" || hResult[3] == "1")
                    {
                        hill.state = HillState.NeedFight;
                    }
                    hill.id = hResult[2];
                    hill.owner = hResult[0];
                    if (hill.owner == "NPC")
                    {
                        kInfo.isNPC = true;
                    }
                    if (hResult[5] != string.Empty && hResult[5] != "null")
                    {
                        string[] def = hResult[5].Split('*');
                        for (int j = 0; j < def.Length; j++)
                        {
                            string[] info = def[j].Split('|');
                            DefinderInfo dInfo = new DefinderInfo();
                            dInfo.id = info[0];
                            dInfo.bloodRate = (float)Utils.str2Int(info[2]) / (float)Utils.str2Int(info[1]);
                            hill.defenderList.Add(dInfo);
                        }
                    }
                }
                if (shengyushijianStr == null)
                {
                    kInfo.leftSeconds = -1;
                }
                else
                {
                    kInfo.leftSeconds = Utils.str2Int(shengyushijianStr);
                }
            }
            // Records are grouped by kuang id ([1]), and the first record of an id creates the
            // entry. Other fields: [0] owner, [2] "1" marks the kuangzhu, [3] kind code, [4] hill
            // id, [5] state code, [6] defenders, [7] and [8] mining figures, [9] minutes, [11]
            // team slot.
            if (result[3] != "null")
            {
                Dictionary<string, KuangInfo> dict = new Dictionary<string, KuangInfo>();
                string[] kuangs = result[3].Split(';');
                for (int i = 0; i < kuangs.Length; i++)
                {
                    string[] kInfo = kuangs[i].Split(',');
                    string curId = kInfo[1];
                    if (!dict.ContainsKey(curId))
                    {
                        KuangInfo curKInfo = new KuangInfo();
                        dict.Add(curId, curKInfo);
                        curKInfo.flag = 1;
                        curKInfo.id = curId;
                        curKInfo.isKuangzhu = false;
                        int tmp = Utils.str2Int(kInfo[3]);
                        curKInfo.type = (tmp - 1) / 3;
                        curKInfo.size = (tmp - 1) % 3;
                        curKInfo.leftMinStr = kInfo[9];
                        curKInfo.leiji = kInfo[7];
                        curKInfo.speed = kInfo[8];
                    }
                    if (kInfo[2] == "1" && kInfo[0] == ApplicationData.UName)
                    {
                        dict[curId].isKuangzhu = true;
                    }
                    HillInfo hInfo = new HillInfo();
                    dict[curId].hillInfoList.Add(hInfo);

                    // Codes 1, 3 and 4 map to NoDefend, NeedFight and NeedPaizhu. Other codes keep
                    // the default NeedFight.
                    if (kInfo[5] == "1")
                    {
                        hInfo.state = HillState.NoDefend;
                    }
                    else if (kInfo[5] == "3")
                    {
                        hInfo.state = HillState.NeedFight;
                    }
                    else if (kInfo[5] == "4")
                    {
                        hInfo.state = HillState.NeedPaizhu;
                    }
                    hInfo.id = kInfo[4];
                    hInfo.owner = kInfo[0];
                    if (kInfo[2] == "1")
                    {
                        hInfo.isKuangzhu = true;
                    }

                    // A hill with a team slot of the player's gets no defender list, since its
                    // defenders come from the team slot instead.
                    if (kInfo[11] != "null" && kInfo[11] != string.Empty)
                    {
                        hInfo.dfdTeam = kInfo[11];
                        hInfo.defenderList.Clear();
                    }
                    else
                    {
                        hInfo.dfdTeam = null;
                        if (kInfo[6] != string.Empty && kInfo[6] != "null")
                        {
                            string[] defInfo = kInfo[6].Split('*');
                            for (int j = 0; j < defInfo.Length; j++)
                            {
                                string[] info = defInfo[j].Split('|');
                                DefinderInfo dInfo = new DefinderInfo();
                                dInfo.id = info[0];
                                hInfo.defenderList.Add(dInfo);
                            }
                        }
                        else
                        {
                            hInfo.defenderList.Clear();
                        }
                    }
                }
                foreach (KeyValuePair<string, KuangInfo> kvp in dict)
                {
                    KuangInfo ki = kvp.Value;
                    ownedKuangList.Add(ki);
                    // If every hill is still NeedFight, the entry is held with nobody stationed.
                    // Hill 0 then gets a team slot from ReGetTeamIndex, and the remaining-time
                    // label is hidden with -1.
                    bool isTeAllPaiYJ = true;
                    for (int i = 0; i < ki.hillInfoList.Count; i++)
                    {
                        if (ki.hillInfoList[i].state != HillState.NeedFight)
                        {
                            isTeAllPaiYJ = false;
                            break;
                        }
                    }
                    ki.ownButNoPaizhu = isTeAllPaiYJ;
                    if (isTeAllPaiYJ)
                    {
                        for (int i = 0; i < ki.hillInfoList.Count; i++)
                        {
                            if (i == 0)
                            {
                                ki.hillInfoList[i].dfdTeam = ReGetTeamIndex().ToString();
                            }
                            else
                            {
                                ki.hillInfoList[i].dfdTeam = null;
                            }
                        }
                        ki.leftHour = -1;
                        ki.leftMin = -1;
                    }
                    else
                    {
                        int time = Utils.str2Int(ki.leftMinStr);
                        ki.leftHour = time / 60;
                        ki.leftMin = time % 60;
                    }

                    // Maps the raw states to display states. For example, a NoDefend hill on an
                    // entry the player is not kuangzhu of becomes OwnerZhanling if that hill is
                    // the kuangzhu's, WoZhanling_NotOwner if it has a team slot, and YjZhanling
                    // otherwise.
                    for (int i = 0; i < ki.hillInfoList.Count; i++)
                    {
                        HillInfo hi = ki.hillInfoList[i];

                        if (hi.state == HillState.NoDefend)
                        {
                            if (ki.isKuangzhu)
                            {
                                if (hi.isKuangzhu)
                                {
                                    hi.state = HillState.WoZhanling_IsOwner;
                                }
                                else
                                {
                                    hi.state = HillState.YjZhanling;
                                }
                            }
                            else
                            {
                                if (hi.isKuangzhu)
                                {
                                    hi.state = HillState.OwnerZhanling;
                                }
                                else
                                {
                                    if (hi.dfdTeam == null)
                                    {
                                        hi.state = HillState.YjZhanling;
                                    }
                                    else
                                    {
                                        hi.state = HillState.WoZhanling_NotOwner;
                                    }
                                }
                            }
                        }
                        else if (hi.state == HillState.NeedFight)
                        {
                            if (ki.isKuangzhu)
                            {
                                if (hi.dfdTeam != null)
                                {
                                    hi.state = HillState.NeedPaizhu;
                                }
                                else
                                {
                                    hi.state = HillState.NeedYaoqing;
                                }
                            }
                            else
                            {
                                hi.state = HillState.NeedYaoqing;
                            }
                        }
                        else if (hi.state == HillState.NeedPaizhu)
                        {
                            hi.state = HillState.NeedYaoqing;
                        }
                    }
                }
            }
           
            // The title follows entry 0, which is the page shown first.
            mSp_titleA.spriteName = sizeArray[ownedKuangList[0].size];
            mSp_titleB.spriteName = typeArray[ownedKuangList[0].type];
            mTrans_kuangTitle.gameObject.SetActive(true);
            
            curDispKuang = 0;
            // Each entry gets a pooled or new object named after its index. It is placed at x=0 if
            // shown or one screen width right otherwise, and its up and next buttons are set by
            // position in the list.
            for (int i = 0; i < ownedKuangList.Count; i++)
            {
                GameObject kuangObj = null;
                if (kuangCacheObjNotUse.Count > 0)
                {
                    kuangObj = kuangCacheObjNotUse[0];
                    kuangObj.SetActive(true);
                    kuangCacheObjInUse.Add(kuangObj);
                    kuangCacheObjNotUse.RemoveAt(0);
                }
                else
                {
                    kuangObj = NGUITools.AddChild(mTrans_iHave.gameObject, kuangPrefab);
                    kuangCacheObjInUse.Add(kuangObj);
                }

                ownedKuangList[i].kuangObj = kuangObj;
                kuangObj.name = i.ToString();
                SetKuangObj(kuangObj, ownedKuangList[i]);

                float posX = i == curDispKuang ? 0f : m_screenWidth;
                kuangObj.transform.localPosition = new Vector3(posX, 0f, 0f);
                GameObject upObj = kuangObj.transform.Find("AutoScale/up").gameObject;
                GameObject nextObj = kuangObj.transform.Find("AutoScale/next").gameObject;
                GetEventListener(upObj).onClick = ButtonClick;
                GetEventListener(nextObj).onClick = ButtonClick;
                if (i > 0)
                {
                    upObj.SetActive(true);
                }
                else
                {
                    upObj.SetActive(false);
                }
                if (i < ownedKuangList.Count - 1)
                {
                    nextObj.SetActive(true);
                }
                else
                {
                    nextObj.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Returns the static server slot when it is non-zero, otherwise the lowest empty slot found by
    /// WriteShouKuangTeamS.
    /// </summary>
    private int ReGetTeamIndex()
    {
        if (kTeamIndexFromServer != 0)
            return kTeamIndexFromServer;
        int rnt = localMinIndex;
        return rnt;
    }

    /// <summary>
    /// Draws one entry on its page object. The background is chosen by type. flag 1 shows mining
    /// figures, plus the remaining time unless leftHour is -1. flag 0 shows the attack part, starts
    /// the countdown once fighting has begun, and shows plunder only for non-NPC entries whose
    /// plunder is not "0". Then each hill is placed, flipped and labelled.
    /// </summary>
    private void SetKuangObj(GameObject kuangObj, KuangInfo kInfo)
    {
        Transform shareTrans = kuangObj.transform.Find("bkFind");
        shareTrans.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/" + typeBk[kInfo.type]);
        if (kInfo.flag == 1)
        {
            Transform kaicaiTrans = kuangObj.transform.Find("AutoScale/kaicai");

            kaicaiTrans.gameObject.SetActive(true);
            kaicaiTrans.Find("leiji/lbNum").GetComponent<UILabel>().text = kInfo.leiji;
            kaicaiTrans.Find("leiji/spType").GetComponent<UISprite>().spriteName = typeCoin[kInfo.type];
            kaicaiTrans.Find("sudu/lbNum").GetComponent<UILabel>().text = kInfo.speed + "/10分钟";
            kaicaiTrans.Find("sudu/spType").GetComponent<UISprite>().spriteName = typeCoin[kInfo.type];

            if (kInfo.leftHour != -1)
            {
                UILabel lb = kaicaiTrans.Find("lbShengyu").GetComponent<UILabel>();
                lb.text = "约" + kInfo.leftHour + "小时" + kInfo.leftMin + "分后开采完";
                lb.gameObject.SetActive(true);
            }
        }
        else
        {
            Transform gongdaTrans = kuangObj.transform.Find("AutoScale/gongda");

            gongdaTrans.gameObject.SetActive(true);

            UILabel lbDaojishi = gongdaTrans.Find("lbDaojishi").GetComponent<UILabel>();
            if (!kInfo.findButNoFight)
            {
                Daojishi(lbDaojishi, kInfo.leftSeconds);
            }

            if (!kInfo.isNPC && kInfo.lueduo != "0")
            {
                Transform lueduoTran = gongdaTrans.Find("lueduo");
                lueduoTran.gameObject.SetActive(true);
                lueduoTran.Find("lbNum").GetComponent<UILabel>().text = kInfo.lueduo;
                lueduoTran.Find("spType").GetComponent<UISprite>().spriteName = typeCoin[kInfo.type];
            }
        }

        // Reads size+1 hills, so hillInfoList needs at least that many entries. Binding hillObj
        // here is what lets later handlers redraw a hill.
        for (int i = 0; i < kInfo.size + 1; i++)
        {
            HillInfo hInfo = kInfo.hillInfoList[i];
            string hillTranName = "AutoScale/hill_" + i;
            GameObject hillObj = kuangObj.transform.Find(hillTranName).gameObject;
            hInfo.hillObj = hillObj;
            GetEventListener(hillObj).onClick = ButtonClick;

            hillObj.SetActive(true);
            hillObj.transform.localPosition = new Vector3(hillPosTable[6 * kInfo.type + i * 2], hillPosTable[6 * kInfo.type + i * 2 + 1], 0f);
            UISprite sp1 = hillObj.GetComponent<UISprite>();
            sp1.spriteName = typeHill[kInfo.type];
            sp1.flip = hillFlip[3 * kInfo.type + i];
            sp1.MakePixelPerfect();
            UISprite sp2 = hillObj.transform.Find("spState").GetComponent<UISprite>();
            sp2.spriteName = stateArray[(int)hInfo.state];
            sp2.MakePixelPerfect();
            if (kInfo.type == 1)
            {
                sp2.transform.localPosition = -new Vector3(0, (sp1.height + sp2.height) * 0.5f, 0);
            }
            else
            {
                sp2.transform.localPosition = -new Vector3(0, (sp1.height - sp2.height) * 0.5f, 0);
            }

            GameObject arrow = hillObj.transform.Find("spArrow").gameObject;
            int ht = arrow.GetComponent<UISprite>().height;
            arrow.transform.localPosition = new Vector3(0, (sp1.height + ht) * 0.5f, 0);
        }
        // Arrows are only turned on here, never off: always for NeedPaizhu, and for NeedYaoqing
        // only when ownButNoPaizhu is false.
        for (int i = 0; i < kInfo.size + 1; i++)
        {
            HillInfo hInfo = kInfo.hillInfoList[i];
            string hillTranName = "AutoScale/hill_" + i;
            GameObject hillObj = kuangObj.transform.Find(hillTranName).gameObject;
            GameObject spArrow = hillObj.transform.Find("spArrow").gameObject;
            if (hInfo.state == HillState.NeedPaizhu)
            {
                spArrow.SetActive(true);
            }
            else if (hInfo.state == HillState.NeedYaoqing)
            {
                if (!kInfo.ownButNoPaizhu)
                {
                    spArrow.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// The label and time go into fields because the coroutine is started by name with no
    /// arguments. Starting by name is also what lets HandleFind stop it with StopCoroutine.
    /// </summary>
    private void Daojishi(UILabel lb, int maxTime)
    {
        this._djs_label = lb;
        this._djs_maxTime = maxTime;
        StartCoroutine("daojishi");
    }
    private UILabel _djs_label;
    private int _djs_maxTime;
    /// <summary>
    /// Counts down on real time, so changes to timeScale do not affect it, and it refreshes every
    /// 0.9 seconds. For example, with 600 seconds and 125.4 seconds elapsed, leftTime is 600 +
    /// (int)(-125.4) = 475, shown as "07:55". When the loop ends, attacking is disabled.
    /// </summary>
    IEnumerator daojishi()
    {
        _djs_label.gameObject.SetActive(true);
        string prefix = "剩余攻打时间";

        float startTime = Time.realtimeSinceStartup;
        int leftTime = _djs_maxTime;
        _djs_label.text = prefix + int2Time(leftTime);
        while (leftTime > 0 && hasKuangToFight)
        {
            yield return new WaitForSeconds(0.9f);
            leftTime = _djs_maxTime + (int)(startTime - Time.realtimeSinceStartup);
            _djs_label.text = prefix + int2Time(leftTime);
        }
        hasKuangToFight = false;
    }
    /// <summary>
    /// Splits seconds into minutes and seconds and pads each below 10 with a leading zero. For
    /// example, 475 gives "07:55" and 65 gives "01:05".
    /// </summary>
    string int2Time(int seconds)
    {
        int m = seconds / 60;
        int s = seconds % 60;
        string m_s = m.ToString();
        string s_s = s.ToString();
        if (m < 10)
        {
            m_s = "0" + m_s;
        }
        if (s < 10)
        {
            s_s = "0" + s_s;
        }
        return m_s + ":" + s_s;
    }

    /// <summary>
    /// Each comma entry is read as id*num with an optional third '*' field. The first entry reuses
    /// the grid's existing child 0 and the rest clone the template item. Reposition runs once at
    /// the end.
    /// </summary>
    public void setGoods(BattleGkWin bgw, string goodsInfo)
    {
        string[] getAllGoods = goodsInfo.Split(',');
        UIGrid grid = bgw.getGoodsData.goodsGrid;
        for (int i = 0; i < getAllGoods.Length; i++)
        {
            Transform itemTran = null;
            if (i != 0)
            {
                itemTran = NGUITools.AddChild(grid.gameObject, bgw.getGoodsData.Item).transform;
            }
            else
            {
                itemTran = grid.transform.GetChild(0);
            }
            itemTran.name = Utils.getFourStrByZero(i);
            string[] temp = getAllGoods[i].Split('*');
            addGetgoodsItemValue(itemTran.gameObject, temp[0], temp[1],true, temp.Length>2? temp[2]:null, null, true);
        }
        grid.Reposition();
    }
    /// <summary>
    /// The runtime type of the object from Utils.GetOrAddCommonInfo picks the branch that sets the
    /// icon, count, frames and name. A type not listed here leaves the item as it was, apart from
    /// hiding dzt_bg.
    /// </summary>
    private void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null,bool isShowName=false)
    {
        object o = Utils.GetOrAddCommonInfo(id, num, flag, only_ID, only_GenCodeID);
        Transform itemTran = item.transform;
        UISprite ic = itemTran.Find("icon").GetComponent<UISprite>();
        UILabel lb = itemTran.Find("num_bg/num_lbl").GetComponent<UILabel>();
        GameObject lbBg = itemTran.Find("num_bg").gameObject;
        GameObject suip = itemTran.Find("suipian").gameObject;
        UISprite vipK = itemTran.Find("vip_kuang").GetComponent<UISprite>();
        UISprite vipKBlk = itemTran.Find("vip_kuang/black_bg").GetComponent<UISprite>();
        UISprite kuang = itemTran.Find("kuang").GetComponent<UISprite>();

        // Hidden first so that only the EquDuanZaoInfo branch shows the overlay.
        Transform tp = itemTran.Find("dzt_bg");
        if (tp != null)
        {
            tp.gameObject.SetActive(false);
        }

        if (o is GoodsInfo)
        {
            suip.SetActive(false);
            lbBg.SetActive(true);
            lb.text = "" + num;
            vipK.gameObject.SetActive(false);

            GoodsInfo gi = o as GoodsInfo;
            SetImage(ic, Good_IconAtlas, gi.ImageID);
            setEquKuangSprite(kuang, o);
            if (isShowName)
            {
                itemTran.FindChild("name_lbl").GetComponent<UILabel>().text = gi.name;
            }
        }
        else if (o is EquInfo)
        {
            EquInfo gi = o as EquInfo;
            SetImage(ic, Equ_IconAtlas, gi.EquID);
            suip.SetActive(false);
            lbBg.SetActive(true);
            lb.text = "" + num;
            vipK.gameObject.SetActive(false);

            setEquKuangSprite(kuang, o);
            if (isShowName)
            {
                itemTran.FindChild("name_lbl").GetComponent<UILabel>().text = gi.EquName;
            }
        }
        else if (o is EquDuanZaoInfo)
        {
            EquDuanZaoInfo gi = o as EquDuanZaoInfo;
            EquInfo gii = DBData.Equ_Base_Dics[gi.resultEquId];
            SetImage(ic, Equ_IconAtlas, gii.EquID);
            suip.SetActive(false);
            lbBg.SetActive(true);
            lb.text = "" + num;
            vipK.gameObject.SetActive(false);
            setEquKuangSprite(kuang, gii);
            // The first time, an overlay is cloned from the icon and the icon's depth is raised by
            // 3 so it draws on top. On later calls the existing overlay is just shown again.
            if (tp == null)
            {
                UISprite tmp = NGUITools.AddChild(itemTran.gameObject, ic.gameObject).GetComponent<UISprite>();
                tmp.name = "dzt_bg";
                SetImage(tmp, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg");
                tmp.height = 75;
                tmp.width = 75;
                ic.depth = ic.depth + 3;
            }
            else
            {
                tp.gameObject.SetActive(true);
            }
            if (isShowName)
            {
                itemTran.FindChild("name_lbl").GetComponent<UILabel>().text = gi.name;
            }

        }
        else if (o is Dizi)
        {
            Dizi gi = o as Dizi;
            SetImage(ic, Gen_IconAtlas, gi.ImageID);
            suip.SetActive(false);
            lbBg.SetActive(true);
            lb.text = "" + num;
            kuang.gameObject.SetActive(false);
            vipK.gameObject.SetActive(true);
            if (isShowName)
            {
                itemTran.FindChild("name_lbl").GetComponent<UILabel>().text = gi.GenName;
            }
            // With VIP above 0 the frame uses the vip sprite at 90 units, otherwise the plain
            // sprite at 85.
            if (getVip() > 0)
            {
                vipK.spriteName = "vip_kuang_rank_" + gi.GenRank;
                vipK.height = 90;
                vipK.width = 90;
            }
            else
            {
                vipK.spriteName = "kuang_rank_" + gi.GenRank;
                vipK.height = 85;
                vipK.width = 85;
            }
        }
        else if (o is HunPoInfo)
        {
            HunPoInfo gi = o as HunPoInfo;
            Dizi gii = DBData.Dizi_Base_Dics[gi.SoulGenID];
            SetImage(ic, Gen_IconAtlas, gii.ImageID);
            // The suipian marker is shown only for HunPoInfo and QiangInfo items.
            suip.SetActive(true);
            lbBg.SetActive(true);
            lb.text = "" + num;
            kuang.gameObject.SetActive(false);
            vipK.gameObject.SetActive(true);
            if (isShowName)
            {
                itemTran.FindChild("name_lbl").GetComponent<UILabel>().text = gii.GenName;
            }
            if (getVip() > 0)
            {
                vipK.spriteName = "vip_kuang_rank_" + gii.GenRank;
                vipK.height = 90;
                vipK.width = 90;
            }
            else
            {
                vipK.spriteName = "kuang_rank_" + gii.GenRank;
                vipK.height = 85;
                vipK.width = 85;
            }
        }
        else if (o is QiangInfo)
        {
            QiangInfo gi = o as QiangInfo;
            EquInfo gii = DBData.Equ_Base_Dics[gi.id];
            SetImage(ic, Equ_IconAtlas, gii.EquID);
            suip.SetActive(true);
            lbBg.SetActive(true);
            lb.text = "" + num;
            vipK.gameObject.SetActive(false);

            setEquKuangSprite(kuang, gii);
            if (isShowName)
            {
                itemTran.FindChild("name_lbl").GetComponent<UILabel>().text = gii.EquName;
            }
        }
    }

}
