/*
 * Runs a two-stage event screen. The first stage is a start panel showing a cooldown countdown and
 * how many fights have been used. The second is a panel of four stage slots, each of which opens a
 * formation dialog and then sends a fight request. OnEnable reads the used-fight count and last
 * fight time from ApplicationData.MenPaiInfo, turns them into the remaining cooldown in MiaoCha,
 * and starts a countdown coroutine; the start button, enterFight and busiFinish also read or reset
 * MiaoCha. Before each request, _sendType records which reply is expected so that busiFinish can
 * route the answer. A fight reply goes to enterFight, and the later fight result reaches
 * busiPKFinshData, which builds the win or loss dialog and its reward icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
/// <summary>
/// Relies on base-class helpers (showDialog, showToast, SendWCFRequest, closeDlgDialog, getLevel)
/// and reacts to server replies through the busiFinish and busiPKFinshData overrides.
/// </summary>
public class TransView4Behaviour : FightControlorBehaviour {
        /// <summary>
        /// Cached in Awake so InitViewByEnumerator can look up widgets without calling the
        /// transform property again.
        /// </summary>
        private Transform mTransform;
        private bool IsInitFinish = false;
        /// <summary>
        /// Widget finder for this screen; it is created on the first InitViewByEnumerator call, and
        /// its null check keeps later OnEnable calls from searching again.
        /// </summary>
        private AutoFindWidget afw;

        private UIScrollView uisv;
        private UIGrid mGrid;

        /// <summary>
        /// Start panel with the start button and countdown; the back callback set in OnEnable uses
        /// whether this panel is visible to choose what "back" means.
        /// </summary>
        private GameObject startview1;
        /// <summary>
        /// Slot-selection panel, shown by doThenLogic and hidden again after a fight or by the back
        /// callback.
        /// </summary>
        private GameObject startview2;

        private UILabel time_Label;

        private UILabel last_xs_Label;
        /// <summary>
        /// Stage entries kept by doThenLogic; the slot index, read back from the grid child's name,
        /// indexes into this list in both addItem and ButtonOnclick.
        /// </summary>
        private List<XuanShangInfo> xs_list = new List<XuanShangInfo>();

        /// <summary>
        /// Reward text for slots 0 to 3, read by index in addItem, so it needs at least as many
        /// entries as the grid has slots.
        /// </summary>
        private int[] shangyin_arrs = new int[] { 200000, 400000, 600000, 800000 };

        /// <summary>
        /// Loop condition of startDaoJishi; while it stays true the coroutine keeps ticking once
        /// per second even when MiaoCha is zero, so a later change to MiaoCha is picked up without
        /// a restart.
        /// </summary>
        private bool djs_flag = true;
        /// <summary>
        /// Fights already used today, compared against a limit of 2 in ButtonOnclick,
        /// setlast_xs_Label and enterFight.
        /// </summary>
        private int pkCount = 0;
        /// <summary>
        /// Set just before each request so busiFinish knows how to read the reply; NONE makes
        /// busiFinish ignore the reply.
        /// </summary>
        private SendType _sendType = SendType.NONE;
        private XuanShangInfo sel_xsInfo;
        /// <summary>
        /// Remaining cooldown in seconds, shared by the countdown coroutine, the start button
        /// check, enterFight and busiFinish.
        /// </summary>
        private long MiaoCha = 0;
        private bool isOpenDjs = false;
        private PKInfo myPkInfo;
        /// <summary>
        /// Set by the level-up callbacks in getGoodsDialog and cleared by OnGoodsDialog after it
        /// opens the follow-up dialog.
        /// </summary>
        private bool IsUpLevel = false;
        private bool isWin;

        /// <summary>
        /// Tells busiFinish which request the next reply belongs to.
        /// </summary>
        private enum SendType
        {
            NONE,
            ZHUISHA,
            CISHU
        }
        void Awake()
        {
            mTransform = transform;
        }
	/// <summary>
	/// Runs on every activation, so the count and cooldown are read again from shared data each
	/// time the screen is shown.
	/// </summary>
	void OnEnable () {
                InitView();

                // Back-button handler: from the start panel it closes this screen and shows the
                // main dungeon UI; from the slot panel it only returns to the start panel.
                FuBenBehaviour.mCallBack = delegate (GameObject go) {
                        if (startview1.activeInHierarchy) {
                                gameObject.SetActive(false);
                                TranscriptBehaviour.FuBen_Main_UI.SetActive(true);
                        } else {
                                startview1.SetActive(true);
                                startview2.SetActive(false);
                        }
                };

                pkCount = ApplicationData.MenPaiInfo.pantaocishu;
                // Cooldown is 600 seconds after the stored last fight time; e.g. last fight at
                // 1000 s and server time 1300 s gives 600 + 1000 - 1300 = 300 s left, and a
                // negative value means the cooldown is over.
                MiaoCha = (600 + Utils.getMiaoTime(ApplicationData.MenPaiInfo.pantaoTime)) - Utils.getServerTimeNow();
                startview1.SetActive(true);
                setlast_xs_Label();
                // Restarts the countdown so only one coroutine decrements MiaoCha.
                RunDaoJishi(MiaoCha);
	}

        private void InitView()
        {
                InitViewByEnumerator();
        }

        /// <summary>
        /// 初始化存旧方法
        /// </summary>
        private void InitViewByEnumerator()
        {
                // The whole lookup happens once; afterwards the cached references are reused
                // across enables.
                if (afw == null) {
                        afw = AutoFindWidget.Get(mTransform.gameObject);
                        // Every named button under this screen is routed to ButtonOnclick, which
                        // switches on the clicked object's name.
                        afw.setCallBack(ButtonOnclick);

                        uisv = afw.MyGetComponentByName<UIScrollView>("Scroll View");
                        mGrid = afw.MyGetComponentByName<UIGrid>("Grid");

                        mGrid = afw.MyGetComponentByName<UIGrid>("Grid");

                        startview1 = afw.MyGetComponentByName<Transform>("startview1").gameObject;
                        startview2 = afw.MyGetComponentByName<Transform>("startview2").gameObject;

                        time_Label = afw.MyGetComponentByName<UILabel>("time_Label");
                        last_xs_Label = afw.MyGetComponentByName<UILabel>("last_xs_Label");
                }
        }

        private void setlast_xs_Label() {
                // Remaining chances are 2 minus the fights used; e.g. pkCount 1 shows one fight
                // joined and one chance left.
                last_xs_Label.text = string.Format("已参加{0}场，剩{1}次机会", pkCount, 2-pkCount);
        }

        /// <summary>
        /// Handles the start button once the cooldown and count checks in ButtonOnclick pass: it
        /// swaps to the slot panel and rebuilds the four slots.
        /// </summary>
        private void doThenLogic()
        {
                startview1.SetActive(false);
                startview2.SetActive(true);

                var temp = XuanShangInfo.getXuanXiangList();
                // Cleared first so repeated starts do not append the same entries again.
                xs_list.Clear();
                foreach (var xstemp in temp) {
                    // Keeps only entries whose GuankaID parses to 7004 or more, in the order
                    // getXuanXiangList returns them.
                    if (Utils.str2Int(xstemp.GuankaID) >= 7004) {
                        xs_list.Add(xstemp);
                    }
                }

                // Grid children must be named "0" to "3"; the same names are parsed back into the
                // xs_list index when a slot's pk_btn is clicked.
                for (int i = 0; i < 4; i++) {
                        addItem(mGrid.transform.Find(i.ToString()).gameObject, i);
                }

                setZhuishacishu();

                // Scrolls the list back to its start after the slots are refilled.
                uisv.ResetPosition();
        }

        private void setZhuishacishu()
        {
                // Shares the same limit of 2 as the start panel label.
                afw.MyGetComponentByName<UILabel>("cishu_lbl").text = string.Format("周一，周三，周五，周日开放  当前次数：{0}/2", pkCount);
        }

        private void addItem(GameObject item, int i)
        {
                // Throws if the filtered list has fewer entries than the slot index.
                XuanShangInfo model = xs_list[i];

                // This local finder belongs to the slot item and hides the screen-level field; its
                // buttons still go to ButtonOnclick.
                AutoFindWidget afw = AutoFindWidget.Get(item);
                afw.setCallBack(ButtonOnclick);

                // Slots above the player's level get the gray background, and ButtonOnclick
                // refuses them with a toast.
                afw.MyGetComponentByName<UISprite>("pk_btn").spriteName = model.needLevel <= getLevel() ? "btn_item_bg" : "btn_item_bg_gray";
                afw.MyGetComponentByName<UILabel>("right").text = shangyin_arrs[i].ToString();
                afw.MyGetComponentByName<UILabel>("open_Label").text = model.needLevel + "级开放";

                // Shows the entry's image as a reward icon with a fixed count of "1", through the
                // same icon builder used for battle rewards.
                addGetgoodsItemValue(afw.MyGetComponentByName<Transform>("Item").gameObject, model.ImageID, "1");
        }

        private void sendGetCiShuRequest()
        {
                // Marks the reply as a count refresh, which busiFinish uses to reset pkCount and
                // clear the cooldown.
                _sendType = SendType.CISHU;
                showProcess();
                SendWCFRequest((int)Request.FUBEN, (int)FuBenRequest.Request, getGroupIdInt(), getMacAddress(), null);
        }

        private void ButtonOnclick(GameObject go)
        {
                string name = go.name;
                switch (name) {
                        case "pk_btn":
                                // The pk_btn's parent is the grid slot, whose name is the index
                                // into xs_list.
                                int index = Utils.str2Int(go.transform.parent.name);
                                sel_xsInfo = xs_list[index];

                                if (getLevel() < sel_xsInfo.needLevel) {
                                        showToast("未达到开放等级", null);
                                        return;
                                }

                                // Checked after the level so a locked slot shows the level message
                                // first.
                                if (pkCount == 2)
                                {
                                        showToast("今日次数已用完！", null);
                                        return;
                                }

                                // The chosen stage id travels to ShowBuzhen and becomes the fight
                                // request's parameter once the formation is confirmed.
                                ShowBuzhen(ZhenRongType.PanTao, sel_xsInfo.GuankaID);

                                break;
                        case "startbtn":
                                // The start button stays refused until the countdown coroutine has
                                // brought MiaoCha down to zero.
                                if (MiaoCha > 0) {
                                        showToast("冷却时间未到", null);
                                        return;
                                }

                                if (pkCount == 2)
                                {
                                        showToast("今日次数已用完！", null);
                                        return;
                                }

                                doThenLogic();
                                break;
                }
        }

        /// <summary>
        /// Opens the formation dialog and sends the fight request only when that dialog reports
        /// success, so cancelling it sends nothing.
        /// </summary>
        private void ShowBuzhen(ZhenRongType zrtype = ZhenRongType.XianTu, string _parmstr = null)
        {
                // Static field set before the dialog is shown so the formation dialog can read the
                // formation type.
                ZENRIDEXBuZhenBehaviour.zr_Type = zrtype;
                GameObject buzhen = showDialog("ZENRIDEX_BuZhen");
                buzhen.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result) {
                        // Set inside the callback, just before sending, so busiFinish routes the
                        // reply to enterFight.
                        _sendType = SendType.ZHUISHA;
                        showProcess();
                        // Sends the chosen stage id together with the formation string returned by
                        // the dialog.
                        SendWCFRequest((int)Request.FUBEN, (int)FuBenRequest.Request4, getGroupIdInt(), getMacAddress(), _parmstr, result);
                };
        }

        /// <summary>
        /// Counts down once per second while djs_flag is true, showing the time panel only while
        /// MiaoCha is positive.
        /// </summary>
        private IEnumerator startDaoJishi()
        {
                time_Label.transform.parent.gameObject.SetActive(MiaoCha > 0);

                while (djs_flag)
                {
                        if (MiaoCha > 0)
                        {
                                time_Label.transform.parent.gameObject.SetActive(true);

                                // Splits the remaining seconds into three parts shown as
                                // zero-padded fields joined by colons.
                                int[] arrs = Utils.getEndDate(MiaoCha);
                                string time = Utils.addZero(arrs[0]) + ":" + Utils.addZero(arrs[1]) + ":" + Utils.addZero(arrs[2]);
                                time_Label.text = time;

                                MiaoCha--;
                        }
                        yield return new WaitForSeconds(1);

                        // Checked after the wait so the panel is hidden in the same tick that the
                        // last second is used up.
                        if (MiaoCha <= 0) {
                                time_Label.transform.parent.gameObject.SetActive(false);
                        }
                }
        }

        /// <param name="miaocha">秒差</param>
        private void RunDaoJishi(long miaocha)
        {
                this.MiaoCha = miaocha;
                // Started and stopped by name, because StopCoroutine with a string only stops
                // coroutines started with the string overload; this keeps a second loop from also
                // decrementing MiaoCha.
                StopCoroutine("startDaoJishi");
                StartCoroutine("startDaoJishi");
        }

        /// <summary>
        /// 获取技能
        /// </summary>
        private string[] getgoodStr
        {
                get {
                        // Takes the first comma-separated field of each semicolon-separated part;
                        // e.g. "a,1;b,2" gives ["a","b"].
                        string[] goods = sel_xsInfo.getInfo.Split(new char[] { ';' });

                        int len = goods.Length;
                        string[] getGoods = new string[len];
                        for (int i = 0; i < len; i++) {
                                getGoods[i] = goods[i].Split(new char[] { ',' })[0];
                        }

                        return getGoods;
                }
        }

        public void SendZhiYinResquest()
        {
                // NONE makes busiFinish ignore this reply, so it does not run the fight or count
                // handling.
                _sendType = SendType.NONE;
                XinShouYinDao.Instance.SelectIndex = -1;
                SendWCFRequest((int)Request.ZHIYIN, (int)Zhiyin.Request, getGroupIdInt(), getMacAddress(), ApplicationData.MenPaiInfo.zhiYinSendStr);
        }

        protected override void busiFinish(List<string> result)
        {
                // Routes by the type set before the request; a NONE reply falls through both cases
                // and does nothing.
                switch (_sendType)
                {
                        case SendType.ZHUISHA:
                                enterFight(PKInfoSAXHandler.getPKInfo(result));
                                break;
                        case SendType.CISHU:

                                // The third field of the reply is taken as the used-fight count.
                                pkCount = Utils.str2Int(result[2]);

                                // This reply clears the cooldown; RunDaoJishi below restarts the
                                // countdown with zero, which hides the time panel.
                                MiaoCha = 0;

                                startview1.SetActive(true);

                                setlast_xs_Label();

                                RunDaoJishi(MiaoCha);
                                break;
                }
        }

        /// <summary>
        /// Called with the fight outcome; the reward dialog is built in a coroutine so it can wait
        /// before being shown.
        /// </summary>
        public override void busiPKFinshData(PKInfo pkinfo)
        {
                myPkInfo = pkinfo;
                StartCoroutine(getGoodsDialog());
        }

        private IEnumerator getGoodsDialog()
        {
                // The fight result string is split on ';': field 0 is "0" for a loss, field 2 is
                // the silver gained, field 3 the experience gained, and field 4 the item list or
                // "null".
                GameObject dialog = showDialog("CXL_Battle");

                string[] getInfo = myPkInfo.GetInfo.Split(new char[] { ';' });

                BattleBehaviour bb = dialog.GetComponentInChildren<BattleBehaviour>();

                BattleData data = null;
                isWin = !getInfo[0].Equals("0");

                if (!isWin)
                {
                        // Loss branch: fills the loss panel and animates the experience bar.
                        SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
                        bb.Init(BattleType.Gk_Lost);
                        data = bb.GetData();

                        BattleGkLost bgl = data as BattleGkLost;
                        bgl.guanKaName.text = string.Empty;
                        bgl.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;

                        bgl.playerData.setSpriteExp(Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang), Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang));
                        bgl.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
                        bgl.playerData.setYinBi(getInfo[2]);                   //银币+
                        bgl.playerData.setExp(getInfo[3]);

                        bgl.tieShi.call = OnTieShi;
                        // Read before Utils.addMenpaiExp so the bar animates from the value the
                        // player had before the fight to that value plus the gain.
                        int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
                        int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
                        int addMoney = Utils.str2Int(getInfo[2]);
                        int addExp = Utils.str2Int(getInfo[3]);

                        Utils.addMenpaiExp(addExp);

                        bgl.playerData.lvText.text = BaseMonoBehaviour.getLevel() + string.Empty;           //等级
                        bgl.playerData.setYinBi(getInfo[2]);                   //银币.
                        bgl.playerData.setExp(getInfo[3]);
                        bgl.playerData.setSpriteExp(curExp, maxExp);
                        bgl.playerData.setAddExp(curExp, curExp + addExp, maxExp, .3f);

                        // After the bar animation, an upgrade message other than "null" that
                        // contains ';' is split, and its parts fill the level-up dialog.
                        bgl.playerData.animationOver = delegate(GameObject go)
                        {
                            if (!myPkInfo.UpgradeMsg.Equals("null") && myPkInfo.UpgradeMsg.Contains(";"))
                            {
                                IsUpLevel = true;
                                string[] str = myPkInfo.UpgradeMsg.Split(new char[] { ';' });
                                bgl.playerData.lvText.text = str[0];//1级提升到2级

                                TweenLevelUpAnim tlu = showDialog("DQ_LevelUp_dialog").GetComponent<TweenLevelUpAnim>();
                                tlu.setDataValue(str[0], str[2], str[1]);

                                tlu.PlayLevelUpAnim();
                            }
                        };

                        // Only the loss branch calls setTili.
                        setTili(2, false);
                }
                else
                {
                        SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);
                        bb.Init(BattleType.Gk_Win);
                        data = bb.GetData();

                        // Win branch: same player and experience setup, plus the item list and a
                        // win animation whose end callback handles level-up.
                        BattleGkWin bgw = data as BattleGkWin;
                        bgw.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
                        bgw.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;

                        bgw.guanKaName.text = string.Empty;
                        int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
                        int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
                        int addMoney = Utils.str2Int(getInfo[2]);
                        int addExp = Utils.str2Int(getInfo[3]);

                        Utils.addMenpaiExp(addExp);

                        bgw.playerData.lvText.text = BaseMonoBehaviour.getLevel() + string.Empty;           //等级
                        bgw.playerData.setYinBi(getInfo[2]);                   //银币.
                        bgw.playerData.setExp(getInfo[3]);
                        bgw.playerData.setSpriteExp(curExp, maxExp);
                        bgw.playerData.setAddExp(curExp, curExp + addExp, maxExp, .3f);

                        // The "null" text means no items, so the item template is destroyed
                        // instead of being filled.
                        if (!getInfo[4].Equals("null"))                     //物品
                        {
                                setGoods(bgw, getInfo[4]);
                        }
                        else
                        {
                                UnityEngine.Object.Destroy(bgw.getGoodsData.Item);
                        }
                        BattleWinAnim bwa = bb.gameObject.AddComponent<BattleWinAnim>();
                        // Unlike the loss branch, this callback also writes the new level back to
                        // ApplicationData.MenPaiInfo.groupDegree.
                        bwa.mCall = delegate() {
                                if (!myPkInfo.UpgradeMsg.Equals("null") && myPkInfo.UpgradeMsg.Contains(";"))
                                {
                                    IsUpLevel = true;
                                    string[] str = myPkInfo.UpgradeMsg.Split(new char[] { ';' });
                                    bgw.playerData.lvText.text = str[0];//1级提升到2级
                                    ApplicationData.MenPaiInfo.groupDegree = str[0];
                                    
                                    TweenLevelUpAnim tlu = showDialog("DQ_LevelUp_dialog").GetComponent<TweenLevelUpAnim>();
                                    tlu.setDataValue(str[0], str[2], str[1]);
                                    
                                    tlu.PlayLevelUpAnim();
                                }
                        };
                        bwa.PlayBattleWinAnim();
                }

                DisposeFightOverData(isWin);

                // The dialog button closes it through OnGoodsDialog, which also opens the
                // follow-up dialog when a level-up happened.
                GetEventListener(data._button).onClick = OnGoodsDialog;

                // The dialog is created first and only made visible 0.2 seconds later.
                yield return new WaitForSeconds(0.2f);
                dialog.SetActive(true);
        }

        public void OnJieShuDialog(GameObject go)
        {
                // Continues the new-player guide only when its current step is 11.
                if (XinShouYinDao.Instance.SelectIndex == 11) {
                        XinShouYinDao.Instance.show(11, 0, true);
                }
        }

        /// <summary>
        /// 设置物品
        /// </summary>
        /// <param name="goodsInfo">格式为：id*数量[*唯一id]，多个以","分隔</param>
        public void setGoods(BattleGkWin bgw, string goodsInfo)
        {
                // Each comma-separated entry has the form id*count or id*count*uniqueId.
                string[] arrs = goodsInfo.Split(new char[] { ',' });
                UIGrid goodsGrid = bgw.getGoodsData.goodsGrid;

                for (int i = 0; i < arrs.Length; i++)
                {
                        Transform goodsTrans = null;
                        // Entry 0 reuses the grid's existing first child, and each later entry is
                        // a copy of the item template added to the grid.
                        if (i != 0)
                        {
                                goodsTrans = NGUITools.AddChild(goodsGrid.gameObject, bgw.getGoodsData.Item).transform;
                        }
                        else
                        {
                                goodsTrans = goodsGrid.transform.GetChild(0);
                        }

                        goodsTrans.name = Utils.getFourStrByZero(i);// 物品名字包含奖励位置 范围从0000到9999  一般只有4种，0，1，2，3

                        string[] resultData = arrs[i].Split(new char[] { '*' });
                        // A third '*' field becomes the unique id passed to the icon builder,
                        // which is also told to show the item name.
                        addGetgoodsItemValue(goodsTrans.gameObject, resultData[0], resultData[1], true, resultData.Length > 2 ? resultData[2] : null, null, true);
                }
                // Re-lays out the grid once, after all copies have been added.
                goodsGrid.Reposition();
        }

        /// <summary>
        /// Fills a reward icon prefab for any reward type; GetOrAddCommonInfo returns an object
        /// whose runtime type picks which atlas, frame and badge are shown, and a type that matches
        /// none of the branches only sets the count label.
        /// </summary>
        private void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null, bool isShowName = false)
        {
                object get_Info = Utils.GetOrAddCommonInfo(id, num, flag, only_ID, only_GenCodeID);//进行处理，装备技能英雄为新增属性，物品为查找属性

                // The prefab must have icon, num_bg/num_lbl, suipian, vip_kuang,
                // vip_kuang/black_bg and kuang children, plus name_lbl when isShowName is true.
                Transform trans = item.transform;
                UISprite goodsSprite = trans.Find("icon").GetComponent<UISprite>();
                UILabel goodsNumLabel = trans.Find("num_bg/num_lbl").GetComponent<UILabel>();
                GameObject goodsNbg_GameObject = trans.Find("num_bg").gameObject;
                GameObject suipian_GameObject = trans.Find("suipian").gameObject;

                UISprite vip_kuang_UISprite = trans.Find("vip_kuang").GetComponent<UISprite>();
                UISprite isBlackUISprite = trans.Find("vip_kuang/black_bg").GetComponent<UISprite>();

                UISprite kuang_UISprite = trans.Find("kuang").GetComponent<UISprite>();
                goodsNumLabel.text = num;

                if (get_Info is GoodsInfo)
                {
                        suipian_GameObject.SetActive(false);
                        goodsNbg_GameObject.SetActive(true);
                        vip_kuang_UISprite.gameObject.SetActive(false);

                        GoodsInfo info = get_Info as GoodsInfo;
                        SetImage(goodsSprite, Good_IconAtlas, info.ImageID, false);
                        setEquKuangSprite(kuang_UISprite, get_Info);
                        if (isShowName)
                        {
                                trans.Find("name_lbl").GetComponent<UILabel>().text = info.name;
                        }
                }
                else if (get_Info is EquInfo)
                {
                        EquInfo info = get_Info as EquInfo;
                        SetImage(goodsSprite, Equ_IconAtlas, info.EquID, false);

                        suipian_GameObject.SetActive(false);
                        goodsNbg_GameObject.SetActive(true);
                        vip_kuang_UISprite.gameObject.SetActive(false);

                        setEquKuangSprite(kuang_UISprite, get_Info);
                        if (isShowName)
                        {
                                trans.Find("name_lbl").GetComponent<UILabel>().text = info.EquName;
                        }
                }
                else if (get_Info is EquDuanZaoInfo)
                {
                        //物品不更新的话，不获取该英雄的前提下数据获取显示出错
                        EquDuanZaoInfo info = get_Info as EquDuanZaoInfo;
                        // The icon and frame come from the resulting equipment found in DBData by
                        // resultEquId, so that id must exist in the dictionary.
                        EquInfo equ = DBData.Equ_Base_Dics[info.resultEquId];
                        SetImage(goodsSprite, Equ_IconAtlas, equ.EquID, false);

                        suipian_GameObject.SetActive(false);
                        goodsNbg_GameObject.SetActive(false);
                        vip_kuang_UISprite.gameObject.SetActive(false);
                        setEquKuangSprite(kuang_UISprite, equ);

                        // Adds a copy of the icon sprite as a 75-by-75 background, then raises the
                        // original icon's depth by 3 so it draws above the copy.
                        UISprite dz_sprite = NGUITools.AddChild(trans.gameObject, goodsSprite.gameObject).GetComponent<UISprite>();
                        SetImage(dz_sprite, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg", false);
                        dz_sprite.height = dz_sprite.width = 75;
                        goodsSprite.depth += 3;
                        if (isShowName)
                        {
                                trans.Find("name_lbl").GetComponent<UILabel>().text = info.name;
                        }
                }
                else if (get_Info is Dizi)
                {
                        Dizi info = get_Info as Dizi;
                        SetImage(goodsSprite, Gen_IconAtlas, info.ImageID, false);

                        suipian_GameObject.SetActive(false);
                        goodsNbg_GameObject.SetActive(false);
                        kuang_UISprite.gameObject.SetActive(false);
                        vip_kuang_UISprite.gameObject.SetActive(true);

                        if (isShowName)
                        {
                                trans.Find("name_lbl").GetComponent<UILabel>().text = info.GenName;
                        }

                        // VIP players get the larger 90-unit rank frame, others the 85-unit one;
                        // both sprite names end with GenRank.
                        if (getVip() > 0)
                        {
                                vip_kuang_UISprite.spriteName = "vip_kuang_rank_" + info.GenRank;//0绿,1蓝,2金
                                vip_kuang_UISprite.height = vip_kuang_UISprite.width = 90;
                        }
                        else
                        {
                                vip_kuang_UISprite.spriteName = "kuang_rank_" + info.GenRank;//0绿,1蓝,2金
                                vip_kuang_UISprite.height = vip_kuang_UISprite.width = 85;
                        }
                }
                else if (get_Info is HunPoInfo)
                {
                        HunPoInfo info = get_Info as HunPoInfo;
                        // A soul item is shown with the disciple it belongs to, found through
                        // SoulGenID, together with the fragment badge and count.
                        Dizi diziinfo = DBData.Dizi_Base_Dics[info.SoulGenID];
                        SetImage(goodsSprite, Gen_IconAtlas, diziinfo.ImageID, false);

                        suipian_GameObject.SetActive(true);
                        goodsNbg_GameObject.SetActive(true);
                        goodsNumLabel.text = num;
                        kuang_UISprite.gameObject.SetActive(false);
                        vip_kuang_UISprite.gameObject.SetActive(true);

                        if (isShowName)
                        {
                                trans.Find("name_lbl").GetComponent<UILabel>().text = diziinfo.GenName;
                        }

                        if (getVip() > 0)
                        {
                                vip_kuang_UISprite.spriteName = "vip_kuang_rank_" + diziinfo.GenRank;//0绿,1蓝,2金
                                vip_kuang_UISprite.height = vip_kuang_UISprite.width = 90;
                        }
                        else
                        {
                                vip_kuang_UISprite.spriteName = "kuang_rank_" + diziinfo.GenRank;//0绿,1蓝,2金
                                vip_kuang_UISprite.height = vip_kuang_UISprite.width = 85;
                        }
                }
                else if (get_Info is QiangInfo)
                {
                        QiangInfo info = get_Info as QiangInfo;
                        // Shown as the equipment with the matching id, with the fragment badge and
                        // count visible.
                        EquInfo equInfo = DBData.Equ_Base_Dics[info.id];
                        SetImage(goodsSprite, Equ_IconAtlas, equInfo.EquID, false);

                        suipian_GameObject.SetActive(true);
                        goodsNbg_GameObject.SetActive(true);
                        goodsNumLabel.text = num;

                        vip_kuang_UISprite.gameObject.SetActive(false);
                        setEquKuangSprite(kuang_UISprite, equInfo);
                        if (isShowName)
                        {
                                trans.Find("name_lbl").GetComponent<UILabel>().text = equInfo.EquName;
                        }
                }
        }

        public void OnGoodsDialog(GameObject go)
        {
                closeDlgDialog();
                // IsUpLevel is set only by the level-up callbacks, so the follow-up dialog opens
                // once per level-up and the flag is then reset.
                if (IsUpLevel) {
                        ShowQianWangDialog(getLevel());
                        IsUpLevel = false;
                }
        }

        public void OnNewSceneDialog(GameObject go)
        {
                closeDlgDialog();
        }

        private void OnTieShi(GameObject go)
        {
                // The tab bar is made active before the scene switch so its tab highlight can run.
                if (!TabControllerBehaviour.TabUI.activeInHierarchy) {
                        TabControllerBehaviour.TabUI.SetActive(true);
                }

                TabControllerBehaviour tcb = TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour>();
                // Each tip icon name maps to a scene and a tab index to highlight; unknown names
                // only close the dialog.
                switch (go.name)
                {
                        case "icon_zhuangbeiqh":
                                toSceneView("FH_zhuangbei");
                                tcb.setLightonTabIEnumerator(0, true, .6f);
                                break;
                        case "icon_jineng":
                                toSceneView("DQ_ZhenRong_UI");
                                tcb.setLightonTabIEnumerator(1, true, .6f);
                                break;
                        case "icon_renwu":
                                toSceneView("Zyx_huoban");
                                tcb.setLightonTabIEnumerator(0, true, .6f);
                                break;
                }

                closeDlgDialog();
        }

        void DisposeFightOverData(bool isWin)
        {
        }

        /// <summary>
        /// 进入战斗场景
        /// </summary>
        private void enterFight(PKInfo pkinfo)
        {
                // A reply that could not be parsed only shows a toast, and the views are left as
                // they are.
                if (pkinfo == null) {
                        showToast("数据错误！", null);
                        return;
                }

                closeDlgDialog();
                ZENRIDEXBuZhenBehaviour.busiBuzhenSuc();

                //更新追杀卡玄赏数目，次数
                string[] results = pkinfo.GetInfo.Split(new char[] { ';' });

                // Same rule as getGoodsDialog: a field 0 of "0" means a loss, and a loss does not
                // use up a count.
                isWin = !results[0].Equals("0");

                if (isWin) {
                        pkCount++;
                        setZhuishacishu();
                        setlast_xs_Label();

                        ApplicationData.MenPaiInfo.pantaocishu = pkCount;
                        // A win that is not the last one starts the 600-second cooldown and stores
                        // the server time in milliseconds as the last fight time, so OnEnable can
                        // compute the cooldown again later.
                        if (pkCount < 2)
                        {
                                // The running countdown coroutine picks up this new value on its
                                // next tick.
                                MiaoCha = 600;

                                ApplicationData.MenPaiInfo.pantaoTime = Utils.getDetailDateTimeByMillisecond(Utils.getServerTimeNow() * 1000);
                        }

                        SendZhiYinResquest();
                }

                // Returns to the start panel before the fight view opens, so the screen shows the
                // start panel again afterwards.
                startview1.SetActive(true);
                startview2.SetActive(false);

                enterFightView("蟠桃盛会", pkinfo, FightType.ISXUANSHANG);//正常情况
        }

        void OnDisable()
        {
                // Both panels are hidden here, and OnEnable turns the start panel back on.
                startview1.SetActive(false);
                startview2.SetActive(false);
        }
}
