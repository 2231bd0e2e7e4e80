/*
 * Drives a screen that lists three realms and, inside each, four stages the player can fight.
 * Clicking a realm entry checks the open-day value, shows that realm's panel, fills its four stage
 * cells and starts its cooldown countdown. A stage's fight button passes a level check, a
 * two-fight daily limit and the cooldown, then opens a lineup dialog whose success sends request
 * 21/3. The reply reaches busiFinish, which passes it to enterFight. A win uses up one fight and
 * restarts the 600-second cooldown. When the fight ends, busiPKFinshData builds the win or loss
 * result dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransView5Behaviour : FightControlorBehaviour
{
	/// <summary>
	/// Records which request is in flight so busiFinish can route the reply; only ZHUISHA is set
	/// and handled.
	/// </summary>
	private SendType _sendType = SendType.NONE;
	
	private enum SendType
	{
		NONE = 0,
		ZHUISHA = 1,
		CISHU = 2,
	}
	
	/// <summary>
	/// Stage entries of the open realm, rebuilt by doThenLogic; index i feeds grid cell "i" and is
	/// used again by the fight button.
	/// </summary>
	List<XuanShangInfo> xs_list = new List<XuanShangInfo> ();
	
	/// <summary>
	/// Realm last set by setTimeAndLastCount; enterFight uses it to choose which stored count and
	/// time to update.
	/// </summary>
	ZhenRongType zr_type = ZhenRongType.ChuanChengZhiDi;
	
	//选关名称
	string gkName = null;
	//秒差
	long MiaoCha = 0;
	
	bool isOpenDjs = false;
	
	XuanShangInfo sel_xsInfo = null;
	
	/// <summary>
	/// Keeps the countdown loop running; nothing here sets it false, so the loop runs until the
	/// coroutine is stopped or the object is disabled.
	/// </summary>
	bool djs_flag = true;
	
	Transform mTransform;
	
	bool IsInitFinish = false;
	
	/// <summary>
	/// Starts as this object's finder and is replaced with the open realm panel's finder on entry;
	/// since it is then no longer null, InitViewByEnumerator does not look the widgets up again.
	/// </summary>
	AutoFindWidget afw; //展示副本
	UIScrollView uisv;
	/// <summary>
	/// Starts as the realm list's grid and is replaced with the open panel's grid before
	/// doThenLogic reads cells "0" to "3".
	/// </summary>
	UIGrid mGrid;
	
	/// <summary>
	/// The three realm panels; which one is active decides the GuankaID filter in doThenLogic and
	/// the branch taken in ButtonOnclick.
	/// </summary>
	GameObject mijing0;
	GameObject mijing1;
	GameObject mijing2;
	GameObject strech;
	
	/// <summary>
	/// Compared with 2, the daily limit shown and checked before a fight.
	/// </summary>
	int pkCount = 0;//已打次数
	
	UILabel last_xs_Label; //今日副本次数
	UILabel time_Label;
	
	PKInfo myPkInfo;
	
	/// <summary>
	/// Set when a result carries an upgrade message; OnGoodsDialog reads it and resets it.
	/// </summary>
	bool IsUpLevel = false;
	
	bool isWin;
	
	void Awake ()
	{
		mTransform = transform;
		
	}
	
	void OnEnable ()
	{
		InitView ();
		// Static back handler. From the realm list it returns to the main screen and hides this
		// one. From an open realm it returns to the list and hides all three panels.
		FuBenBehaviour.mCallBack = delegate(GameObject go) {
			if (uisv.gameObject.activeSelf) {
				TranscriptBehaviour._FuBen_zi_spr.spriteName = "title_fuben";
				TranscriptBehaviour.FuBen_Main_UI.SetActive (true);
				gameObject.SetActive (false);
				
				//修改图片大小
				TranscriptBehaviour._FuBen_zi_spr.MakePixelPerfect ();
			} else {
				TranscriptBehaviour._FuBen_zi_spr.spriteName = "title_mijing";
				uisv.gameObject.SetActive (true);
				strech.SetActive (true);
				mijing0.SetActive (false);
				mijing1.SetActive (false);
				mijing2.SetActive (false);
				//修改图片大小
				TranscriptBehaviour._FuBen_zi_spr.MakePixelPerfect ();
			}
		};
	}
	
	/// <summary>
	/// Loads the chosen realm's fight count and cooldown, points both labels at that panel's
	/// widgets and restarts the countdown. Only the three realm types have a case.
	/// </summary>
	void setTimeAndLastCount (ZhenRongType zr_type)
	{
		
		GameObject tmpMijing = null;
		
		this.zr_type = zr_type;
		switch (zr_type) {
		case ZhenRongType.ChuanChengZhiDi:
			gkName = "传承之地";
			tmpMijing = mijing0;
			pkCount = ApplicationData.MenPaiInfo.chuanchengcishu;
			// Seconds left on a 600-second cooldown since the stored fight time; e.g. stored 1000
			// and now 1250 give 600 + 1000 - 1250 = 350. A zero or negative result means no
			// cooldown, and the timer stays hidden.
			MiaoCha = 600 + Utils.getMiaoTime (ApplicationData.MenPaiInfo.chuanchengTime) - Utils.getServerTimeNow ();
			break;
		case ZhenRongType.XianRenDongFu:
			gkName = "仙人洞府";
			tmpMijing = mijing1;
			pkCount = ApplicationData.MenPaiInfo.xianrencishu;
			MiaoCha = 600 + Utils.getMiaoTime (ApplicationData.MenPaiInfo.xianrenTime) - Utils.getServerTimeNow ();
			break;
		case ZhenRongType.ShenMoZhanChang:
			gkName = "神魔战场";
			tmpMijing = mijing2;
			pkCount = ApplicationData.MenPaiInfo.shenmocishu;
			MiaoCha = 600 + Utils.getMiaoTime (ApplicationData.MenPaiInfo.shenmoTime) - Utils.getServerTimeNow ();
			break;	
		}

		// Looked up on every call so the labels belong to the panel opened just now, not to one
		// opened before.
		last_xs_Label = tmpMijing.transform.Find ("topsp/cishu_lbl").GetComponent<UILabel> ();
		time_Label = tmpMijing.transform.Find ("topsp/shengyu_Label/time_Label").GetComponent<UILabel> ();
		
		
		setlast_xs_Label ();
		RunDaoJishi (MiaoCha);
	}
	
	void InitView ()
	{
		InitViewByEnumerator ();
	}
	
	void InitViewByEnumerator ()
	{
		// Widgets are found and the click handler is registered only once; later enables reuse
		// them.
		if (afw == null) {
			afw = AutoFindWidget.Get (gameObject);
			afw.setCallBack (ButtonOnclick);
			
			strech = afw.MyGetComponentByName<Transform> ("strech").gameObject;
			uisv = afw.MyGetComponentByName<UIScrollView> ("Scroll View");
			mijing0 = afw.MyGetComponentByName<Transform> ("mijing0").gameObject;
			mijing1 = afw.MyGetComponentByName<Transform> ("mijing1").gameObject;
			mijing2 = afw.MyGetComponentByName<Transform> ("mijing2").gameObject;
			mGrid = afw.MyGetComponentByName<UIGrid> ("Grid");
		}
	}
	
	void setlast_xs_Label ()
	{
		// Shows fights used over the limit of 2, e.g. 1 gives "当前次数:1/2".
		last_xs_Label.text = string.Format ("当前次数:{0}/2", pkCount, 2 - pkCount);
	}
	
	/// <summary>
	/// Ticks once per second: formats MiaoCha through Utils.getEndDate into three zero-padded parts
	/// joined by colons, then counts down. Because the loop keeps running at zero, a new value
	/// written to MiaoCha (as enterFight does) shows again on the next tick.
	/// </summary>
	IEnumerator startDaoJishi ()
	{
		// Hides the timer row at once when no cooldown is left, before the first tick.
		time_Label.transform.parent.gameObject.SetActive (MiaoCha > 0);
		while (djs_flag) {
			if (MiaoCha > 0) {
				time_Label.transform.parent.gameObject.SetActive (true);
				int[] arrs = Utils.getEndDate (MiaoCha);
				string time = Utils.addZero (arrs [0]) + ":" + Utils.addZero (arrs [1]) + ":" + Utils.addZero (arrs [2]);
				time_Label.text = time;
				MiaoCha--;
			}			
			yield return new WaitForSeconds (1);
			// Checked after the wait so the row hides on the tick where the count reaches zero.
			if (MiaoCha <= 0) {
				time_Label.transform.parent.gameObject.SetActive (false);
					
			}
		}
	}
	
	
	/// <summary>
	/// MiaoCha 秒为单位
	/// </summary>
	/// <param name="miaocha">秒为单位</param>
	void RunDaoJishi (long miaocha)
	{
		MiaoCha = miaocha;
		// Started and stopped by name, because Unity's StopCoroutine(string) only stops coroutines
		// that were started with a string; any earlier countdown ends before a new one begins.
		StopCoroutine ("startDaoJishi");
		StartCoroutine ("startDaoJishi");
	}
	
	/// <summary>
	/// Filters all stage entries to the open realm's four-id GuankaID range: 7008–7011, 7012–7015
	/// or 7016–7019. It keeps them in source order and fills grid cells "0" to "3". At least four
	/// entries must match, or addItem's index throws.
	/// </summary>
	void doThenLogic ()
	{
		List<XuanShangInfo> _xs_list = XuanShangInfo.getXuanXiangList ();
		xs_list.Clear ();
		foreach (XuanShangInfo _xsinfo in _xs_list) {
			if (mijing0.activeSelf) {
				//传承之地
				if (Utils.str2Int (_xsinfo.GuankaID) >= 7008 && Utils.str2Int (_xsinfo.GuankaID) < 7012) {
					xs_list.Add (_xsinfo);
				}
			} else if (mijing1.activeSelf) {
				//仙人洞府
				if (Utils.str2Int (_xsinfo.GuankaID) >= 7012 && Utils.str2Int (_xsinfo.GuankaID) < 7016) {
					xs_list.Add (_xsinfo);
				}
			} else if (mijing2.activeSelf) {
				//神魔战场
				if (Utils.str2Int (_xsinfo.GuankaID) >= 7016 && Utils.str2Int (_xsinfo.GuankaID) < 7020) {
					xs_list.Add (_xsinfo);
				}
			}
		}
		
		// Cells are found by name, so the grid must hold children named "0" to "3".
		for (int i = 0; i < 4; i++) {
			addItem (mGrid.transform.Find (i.ToString ()).gameObject, i);
		}
		uisv.ResetPosition ();
	}
	
	/// <summary>
	/// Fills one stage cell. The fight button turns gray when the player's level is below
	/// needLevel. The cell shows the opening level and the stage image with a count of "1".
	/// Registering ButtonOnclick here makes the cell's button clicks come back to this class.
	/// </summary>
	void addItem (GameObject item, int i)
	{
		XuanShangInfo _xsInfo = xs_list [i];
		AutoFindWidget afw = AutoFindWidget.Get (item);
		afw.setCallBack (ButtonOnclick);
		
		afw.MyGetComponentByName<UISprite> ("pk_btn").spriteName = _xsInfo.needLevel <= getLevel () ? "btn_item_bg" : "btn_item_bg_gray";
		
		afw.MyGetComponentByName<UILabel> ("open_Label").text = _xsInfo.needLevel + "级开放";
		addGetgoodsItemValue (afw.MyGetComponentByName<Transform> ("Item").gameObject, _xsInfo.ImageID, "1");
	}
	
	/// <summary>
	/// Handles two kinds of click. A "pk_btn" inside a stage cell starts a fight. A child of the
	/// realm list's "Grid" named "0", "1" or "2" opens that realm.
	/// </summary>
	void ButtonOnclick (GameObject go)
	{
		string name = go.name;
		switch (name) {
		case "pk_btn":
			// The cell's name is its index in xs_list.
			int cur_index = Utils.str2Int (go.transform.parent.name);
			sel_xsInfo = xs_list [cur_index];
			
			if (mijing0.activeSelf) {
				// Checks run in a fixed order: level, then daily limit, then cooldown. Only the
				// first failure is shown, and return skips the rest of the method.
				if (getLevel () < sel_xsInfo.needLevel) {
					showToast ("未达到开放等级");
					return;
				} else if (pkCount == 2) {
					showToast ("今日次数已用完！");
					return;
				} else if (MiaoCha > 0) {
					showToast ("冷却时间未到！");
					return;
				}
				ShowBuzhen (ZhenRongType.ChuanChengZhiDi, sel_xsInfo.GuankaID);
			} else if (mijing1.activeSelf) {
				if (getLevel () < sel_xsInfo.needLevel) {
					showToast ("未达到开放等级");
					return;
				} else if (pkCount == 2) {
					showToast ("今日次数已用完！");
					return;
				} else if (MiaoCha > 0) {
					showToast ("冷却时间未到！");
					return;
				}
				ShowBuzhen (ZhenRongType.XianRenDongFu, sel_xsInfo.GuankaID);
			} else if (mijing2.activeSelf) {
				
				if (getLevel () < sel_xsInfo.needLevel) {
					showToast ("未达到开放等级");
					return;
				} else if (pkCount == 2) {
					showToast ("今日次数已用完！");
					return;
				} else if (MiaoCha > 0) {
					showToast ("冷却时间未到！");
					return;
				}
				ShowBuzhen (ZhenRongType.ShenMoZhanChang, sel_xsInfo.GuankaID);
			}
			break;
		}
		// A stage button's parent is named by its index, not "Grid", so this part runs only for
		// realm entries while the list is showing.
		if (go.transform.parent.name.Equals ("Grid") && uisv.gameObject.activeSelf) {//切换至秘境
			int xinqi = -1;
			int index = Utils.str2Int (name);
			switch (index) {
			case 0:{
					// Each realm opens only for certain values of this day number; 0 opens all
					// three, and any other value shows a toast listing the open days.
					xinqi = Utils.GetXingQi_FiveBeforToday ();
					switch (xinqi) {
					case 0://开放
					case 2:
					case 5:
						// The panel's grid replaces mGrid because doThenLogic fills cells from
						// mGrid.
						afw = AutoFindWidget.Get (mijing0);
						mGrid = afw.MyGetComponentByName<UIGrid> ("Grid");
						uisv.gameObject.SetActive (false);
						strech.SetActive (false);
						mijing1.SetActive (false);
						mijing2.SetActive (false);
						TranscriptBehaviour._FuBen_zi_spr.spriteName = "mijing_chuancheng";
						mijing0.SetActive (true);
						// The panel must be active before doThenLogic, which picks its filter by
						// activeSelf. setTimeAndLastCount then finds its labels under the same
						// panel.
						doThenLogic ();
						setTimeAndLastCount (ZhenRongType.ChuanChengZhiDi);
						break;
					default:
						showToast ("此副本每周二，周五，周日开放");
						break;
					}
				}
				break;
			case 1:{
					xinqi = Utils.GetXingQi_FiveBeforToday ();
					switch (xinqi) {
					case 0://开放
					case 1:
					case 4:
						afw = AutoFindWidget.Get (mijing1);
						mGrid = afw.MyGetComponentByName<UIGrid> ("Grid");
						uisv.gameObject.SetActive (false);
						strech.SetActive (false);
						mijing0.SetActive (false);
						mijing2.SetActive (false);
						TranscriptBehaviour._FuBen_zi_spr.spriteName = "mijing_xianren";
						mijing1.SetActive (true);
						doThenLogic ();
						setTimeAndLastCount (ZhenRongType.XianRenDongFu);
						break;
					default:
						showToast ("此副本每周一，周四，周日开放");
						break;
					}
				}
				break;
			case 2:{
					xinqi = Utils.GetXingQi_FiveBeforToday ();
					switch (xinqi) {
					case 0://开放
					case 3:
					case 6:
						afw = AutoFindWidget.Get (mijing2);
						mGrid = afw.MyGetComponentByName<UIGrid> ("Grid");
						uisv.gameObject.SetActive (false);
						strech.SetActive (false);
						mijing1.SetActive (false);
						mijing0.SetActive (false);
						TranscriptBehaviour._FuBen_zi_spr.spriteName = "mijing_chuancheng";
						mijing2.SetActive (true);
						doThenLogic ();
						setTimeAndLastCount (ZhenRongType.ShenMoZhanChang);
						break;
					default:
						showToast ("此副本每周三，周六，周日开放");
						break;
					}
				}
				break;
			}
			//修改图片大小
			TranscriptBehaviour._FuBen_zi_spr.MakePixelPerfect ();
		}
	}
	
	/// <summary>
	/// Sets the lineup dialog's static realm type, opens the dialog and registers its success
	/// callback. The callback captures the stage id and sends it with the lineup result.
	/// </summary>
	void ShowBuzhen (ZhenRongType zrtype = ZhenRongType.XianTu, string _parmstr = null)
	{
		
		ZENRIDEXBuZhenBehaviour.zr_Type = zrtype;
		showDialog ("ZENRIDEX_BuZhen", "Prefabs/", true).GetComponentInChildren<ZENRIDEXBuZhenBehaviour> ().buZhenSucDelegate = delegate(string result) {
			// Set before sending so that busiFinish recognizes the reply.
			_sendType = SendType.ZHUISHA;
			showProcess ();
			SendWCFRequest (21, 3, getGroupIdInt (), getMacAddress (), new string[]{_parmstr , result});		
		};
	}
	
	/// <summary>
	/// Only the fight request is handled; a reply while _sendType is NONE is ignored.
	/// </summary>
	protected override void busiFinish (List<string> result)
	{
		switch (_sendType) {
		case SendType.ZHUISHA:
			enterFight (PKInfoSAXHandler.getPKInfo (result));
			break;

		}
	}
	
	/// <summary>
	/// Called when the fight ends; the stored info is read by getGoodsDialog and its callbacks.
	/// </summary>
	public override void busiPKFinshData (PKInfo pkinfo)
	{
		myPkInfo = pkinfo;
		StartCoroutine (getGoodsDialog ());
	}
	
	#region 获得物品
	/// <summary>
	/// Builds the result dialog from GetInfo's ';'-separated fields: [0] is "0" for a loss, [2] is
	/// silver, [3] is exp, and [4] is a goods list or "null". It fills the dialog, then shows it
	/// after a short wait.
	/// </summary>
	IEnumerator getGoodsDialog ()
	{
		GameObject dialog = showDialog ("CXL_Battle", "Prefabs/", true);
		string[] getInfo = myPkInfo.GetInfo.Split (';');
		BattleBehaviour bb = dialog.GetComponentInChildren<BattleBehaviour> ();
		BattleData data = null;
		isWin = !getInfo [0].Equals ("0");
		if (!isWin) {
			SoundBehaviour.PlayOneShotMusic (MusicState.FIGHTLOSE);
			bb.Init (BattleType.Gk_Lost);//初始化
			data = bb.GetData ();
			BattleGkLost bgl = data as BattleGkLost;
			bgl.guanKaName.text = string.Empty;
			bgl.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
			bgl.playerData.setSpriteExp (Utils.str2Int (ApplicationData.MenPaiInfo.groupNowWeiwang), Utils.str2Int (ApplicationData.MenPaiInfo.groupAllWeiwang));
			bgl.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
			bgl.playerData.setYinBi (getInfo [2]);
			bgl.playerData.setExp (getInfo [3]);
			bgl.tieShi.call = OnTieShi;
			
			// Current and max values are read before Utils.addMenpaiExp changes them, so the bar
			// animates from the pre-fight value to that value plus addExp.
			int curExp = Utils.str2Int (ApplicationData.MenPaiInfo.groupNowWeiwang);
			int maxExp = Utils.str2Int (ApplicationData.MenPaiInfo.groupAllWeiwang);
			int addMoney = Utils.str2Int (getInfo [2]);
			int addExp = Utils.str2Int (getInfo [3]);
			Utils.addMenpaiExp (addExp, false);
			
			bgl.playerData.lvText.text = getLevel () + string.Empty;
			bgl.playerData.setYinBi (getInfo [2]);
			bgl.playerData.setExp (getInfo [3]);
			bgl.playerData.setSpriteExp (curExp, maxExp);
			bgl.playerData.setAddExp (curExp, curExp + addExp, maxExp, 0.3f);
			bgl.playerData.animationOver = delegate(GameObject go) {
				// UpgradeMsg is either "null" or ';'-separated; [0] is the new level shown on the
				// label, and the order passed to setDataValue is [0], [2], [1].
				if(!myPkInfo.UpgradeMsg.Equals("null") && myPkInfo.UpgradeMsg.Contains(";")){
					IsUpLevel= true;
					string[] arrs= myPkInfo.UpgradeMsg.Split(';');
					bgl.playerData.lvText.text = arrs[0];
					
					TweenLevelUpAnim tlua = showDialog ("DQ_LevelUp_dialog", "Prefabs/", true).GetComponent<TweenLevelUpAnim>();
					tlua.setDataValue(arrs[0],arrs[2],arrs[1]);
					tlua.PlayLevelUpAnim();
				}
			};
			
			setTili (2, false);
		} else {
			SoundBehaviour.PlayOneShotMusic (MusicState.FIGHTSUC);
			bb.Init (BattleType.Gk_Win);
			data = bb.GetData ();
			
			BattleGkWin bgw = data as BattleGkWin;
			bgw.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
			bgw.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
			bgw.guanKaName.text = string.Empty;

			int curExp = Utils.str2Int (ApplicationData.MenPaiInfo.groupNowWeiwang);
			int maxExp = Utils.str2Int (ApplicationData.MenPaiInfo.groupAllWeiwang);
			int addMoney = Utils.str2Int (getInfo [2]);
			int addExp = Utils.str2Int (getInfo [3]);
			Utils.addMenpaiExp (addExp, false);
			
			bgw.playerData.lvText.text = getLevel () + string.Empty;
			bgw.playerData.setYinBi (getInfo [2]);
			bgw.playerData.setExp (getInfo [3]);
			bgw.playerData.setSpriteExp (curExp, maxExp);
			
			bgw.playerData.setAddExp (curExp, curExp + addExp, maxExp, 0.3f);
			
			// With no goods, the template item cell is destroyed so the goods grid stays empty.
			if (!getInfo [4].Equals ("null")) {
				setGoods (bgw, getInfo [4]);
			} else {
				Destroy (bgw.getGoodsData.Item);
			}
			
			// On a win the level-up check waits until the win animation calls back.
			BattleWinAnim bwa = bb.gameObject.AddComponent<BattleWinAnim> ();
			bwa.mCall = delegate() {
				if(!myPkInfo.UpgradeMsg.Equals("null") && myPkInfo.UpgradeMsg.Contains(";")){
					IsUpLevel= true;
					string[] arrs= myPkInfo.UpgradeMsg.Split(';');
					bgw.playerData.lvText.text = arrs[0];
					ApplicationData.MenPaiInfo.groupDegree = arrs[0];
					TweenLevelUpAnim tlua = showDialog ("DQ_LevelUp_dialog", "Prefabs/", true).GetComponent<TweenLevelUpAnim>();
					tlua.setDataValue(arrs[0],arrs[2],arrs[1]);
					tlua.PlayLevelUpAnim();
				}
			};
			bwa.PlayBattleWinAnim ();
		}
		// Either branch's button closes the dialog through OnGoodsDialog.
		GetEventListener (data._button).onClick = OnGoodsDialog;
		
		// The dialog is made active only after 0.2 seconds, once all its fields are set.
		yield return  new WaitForSeconds (0.2f);
		dialog.SetActive (true);
		
	}
	//设置物品
	public void setGoods (BattleGkWin bgw, string goodsInfo)
	{
		// Goods are ','-separated, each "id*count" with an optional third '*' part passed as
		// only_ID. For "a*3,b*1*c", cell 0 reuses the grid's existing first child with a and 3.
		// Cell 1 is a clone of the template with b, 1 and c. Names come from
		// Utils.getFourStrByZero and Reposition lays them out.
		string[] goodsArr = goodsInfo.Split (',');
		UIGrid grid = bgw.getGoodsData.goodsGrid;
		for (int i = 0; i < goodsArr.Length; i++) {
			Transform ts = null;
			if (i != 0) {
				ts = NGUITools.AddChild (grid.gameObject, bgw.getGoodsData.Item).transform;
			} else {
				ts = grid.transform.GetChild (0);
			}
			ts.name = Utils.getFourStrByZero (i);
			string[] itemArr = goodsArr [i].Split ('*');
			addGetgoodsItemValue (ts.gameObject, itemArr [0], itemArr [1], true, itemArr.Length > 2 ? itemArr [2] : null, null, true);
		}
		grid.Reposition ();
	}
	
	/// <summary>
	/// Resolves id and count to an info object and sets up one item cell for that object's type.
	/// The cell needs children icon, num_bg/num_lbl, suipian, vip_kuang, vip_kuang/black_bg and
	/// kuang, plus name_lbl when isShowName. If the object matches none of the types, only the
	/// count text is set.
	/// </summary>
	void addGetgoodsItemValue (GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null, bool isShowName = false)
	{
		object _Info = Utils.GetOrAddCommonInfo (id, num, flag, only_ID, only_GenCodeID);
		Transform parent = item.transform;
		//显示图标
		UISprite item_icon_sprite = parent.Find ("icon").GetComponent<UISprite> ();
		UILabel num_label = parent.Find ("num_bg/num_lbl").GetComponent<UILabel> ();
		GameObject num_bg_go = parent.Find ("num_bg").gameObject;
		GameObject suipian_go = parent.Find ("suipian").gameObject;
		UISprite genVip_bg_spr = parent.Find ("vip_kuang").GetComponent<UISprite> ();
		UISprite genVip_black_bg_spr = parent.Find ("vip_kuang/black_bg").GetComponent<UISprite> ();
		UISprite kuang_bg = parent.Find ("kuang").GetComponent<UISprite> ();
		
		num_label.text = num;
		
		// For each type the branch sets the icon atlas and the frame. Count and suipian are shown
		// only for goods and for the two fragment types (HunPoInfo, QiangInfo).
		if (_Info is GoodsInfo) {//物品信息
			suipian_go.SetActive (false);
			num_bg_go.SetActive (true);
			
			genVip_bg_spr.gameObject.SetActive (false);
			GoodsInfo _goodInfo = _Info as GoodsInfo;
			
			SetImage (item_icon_sprite, Good_IconAtlas, _goodInfo.ImageID, false);
			setEquKuangSprite (kuang_bg, _Info);
			
			if (isShowName) {
				parent.FindChild ("name_lbl").GetComponent<UILabel> ().text = _goodInfo.name;
			}
			
		} else if (_Info is EquInfo) {//装备信息
			
			EquInfo _equInfo = _Info as EquInfo;
			SetImage (item_icon_sprite, Equ_IconAtlas, _equInfo.EquID, false);
			suipian_go.SetActive (false);
			num_bg_go.SetActive (false);
			genVip_bg_spr.gameObject.SetActive (false);
			setEquKuangSprite (kuang_bg, _Info);
			if (isShowName) {
				parent.FindChild ("name_lbl").GetComponent<UILabel> ().text = _equInfo.EquName;
			}
			
		} else if (_Info is EquDuanZaoInfo) {
			EquDuanZaoInfo _equDuanZaoInfo = _Info as EquDuanZaoInfo;
			EquInfo _equInfo = DBData.Equ_Base_Dics [_equDuanZaoInfo.resultEquId];
			SetImage (item_icon_sprite, Equ_IconAtlas, _equInfo.EquID, false);
			suipian_go.SetActive (false);
			num_bg_go.SetActive (false);
			genVip_bg_spr.gameObject.SetActive (false);
			setEquKuangSprite (kuang_bg, _equInfo);
			// Adds a copy of the icon as a 75×75 backdrop, then raises the original icon's depth
			// by 3 so it draws above the copy.
			UISprite tempDuanZaoIcon = NGUITools.AddChild (parent.gameObject, item_icon_sprite.gameObject).GetComponent<UISprite> ();
			SetImage (tempDuanZaoIcon, Resources.Load<UIAtlas> ("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg", false);
			tempDuanZaoIcon.width = tempDuanZaoIcon.height = 75;
			item_icon_sprite.depth += 3;
			if (isShowName) {
				parent.FindChild ("name_lbl").GetComponent<UILabel> ().text = _equDuanZaoInfo.name;
			}
			
		} else if (_Info is Dizi) { //弟子信息
			
			Dizi _diziInfo = _Info as Dizi;
			SetImage (item_icon_sprite, Gen_IconAtlas, _diziInfo.ImageID, false);
			suipian_go.SetActive (false);
			num_bg_go.SetActive (false);
			kuang_bg.gameObject.SetActive (false);
			genVip_bg_spr.gameObject.SetActive (true);
			if (isShowName) {
				parent.FindChild ("name_lbl").GetComponent<UILabel> ().text = _diziInfo.GenName;
			}
			// Disciples use the rank frame in vip_kuang in place of kuang. A VIP above 0 picks the
			// "vip_" frame at 90, otherwise the plain frame at 85. Each assignment sets both the
			// frame's width and kuang's height.
			if (getVip () > 0) {
				genVip_bg_spr.spriteName = "vip_kuang_rank_" + _diziInfo.GenRank;
				genVip_bg_spr.width = kuang_bg.height = 90;
			} else {
				genVip_bg_spr.spriteName = "kuang_rank_" + _diziInfo.GenRank;
				genVip_bg_spr.width = kuang_bg.height = 85;
			}
			
		} else if (_Info is HunPoInfo) {
			HunPoInfo _hunpoInfo = _Info as HunPoInfo;
			Dizi _diziInfo = DBData.Dizi_Base_Dics [_hunpoInfo.SoulGenID];
			SetImage (item_icon_sprite, Gen_IconAtlas, _diziInfo.ImageID, false);
			// Fragments show the disciple's image with the fragment marker and the count.
			suipian_go.SetActive (true);
			num_bg_go.SetActive (true);
			num_label.text = num;
			kuang_bg.gameObject.SetActive (false);
			genVip_bg_spr.gameObject.SetActive (true);
			if (isShowName) {
				parent.FindChild ("name_lbl").GetComponent<UILabel> ().text = _diziInfo.GenName;
			}
			if (getVip () > 0) {
				genVip_bg_spr.spriteName = "vip_kuang_rank_" + _diziInfo.GenRank;
				genVip_bg_spr.width = kuang_bg.height = 90;
			} else {
				genVip_bg_spr.spriteName = "kuang_rank_" + _diziInfo.GenRank;
				genVip_bg_spr.width = kuang_bg.height = 85;
			}
			
		} else if (_Info is QiangInfo) {
			
			QiangInfo _qiangInfo = _Info as QiangInfo;
			EquInfo _equInfo = DBData.Equ_Base_Dics [_qiangInfo.id];
			SetImage (item_icon_sprite, Equ_IconAtlas, _equInfo.EquID, false);
			suipian_go.SetActive (true);
			num_bg_go.SetActive (true);
			num_label.text = num;
			genVip_bg_spr.gameObject.SetActive (false);
			setEquKuangSprite (kuang_bg, _equInfo);
			if (isShowName) {
				parent.FindChild ("name_lbl").GetComponent<UILabel> ().text = _equInfo.EquName;
			}
		}
	}
	
	
	/// <summary>
	/// Closes the result dialog; if the fight raised the level, it then shows ShowQianWangDialog
	/// once for the new level.
	/// </summary>
	public void OnGoodsDialog (GameObject go)
	{
		closeDlgDialog (null);
		
		if (IsUpLevel) {
			ShowQianWangDialog (getLevel ());
			IsUpLevel = false;
		}
	}
	#endregion
	#region 进入新场景
	public void OnNewSceneDialog (GameObject go)
	{
		closeDlgDialog (null);
	}
	
	/// <summary>
	/// Loss-dialog tip icons: the tab bar is made visible, the matching screen opens, a tab index
	/// is lit, and the dialog closes.
	/// </summary>
	private void OnTieShi (GameObject go)
	{
		if (!TabControllerBehaviour.TabUI.activeInHierarchy)
			TabControllerBehaviour.TabUI.SetActive (true);
		TabControllerBehaviour tab = TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour> ();
		switch (go.name) {
		case "icon_zhuangbeiqh":
			toSceneView ("FH_zhuangbei", false);
			tab.setLightonTabIEnumerator (0, true, 0.6f);
			break;
		case "icon_jineng":
			toSceneView ("DQ_ZhenRong_UI", false);
			tab.setLightonTabIEnumerator (1, true, 0.6f);
			break;
		case "icon_renwu":
			toSceneView ("Zyx_huoban", false);
			tab.setLightonTabIEnumerator (0, true, 0.6f);
			break;
		}
		closeDlgDialog (null);
	}
	#endregion
	
	/// <summary>
	/// Handles the fight reply. Unparseable data only shows a toast. Otherwise it closes the lineup
	/// dialog and, on a win, updates counts and cooldown before entering the fight view. A loss
	/// uses up no fight.
	/// </summary>
	void enterFight (PKInfo pkinfo)
	{
		if (pkinfo == null) {
			showToast ("数据错误！");
			return;
		}
		closeDlgDialog (null);
		ZENRIDEXBuZhenBehaviour.busiBuzhenSuc ();
		string[] pk_arr = pkinfo.GetInfo.Split (';');
		isWin = !pk_arr [0].Equals ("0");
		if (isWin) {
			// A win spends one of the two daily fights, and the count is written back to the
			// shared MenPaiInfo.
			pkCount++;
			setlast_xs_Label ();
			switch (zr_type) {
			case ZhenRongType.ChuanChengZhiDi:
				ApplicationData.MenPaiInfo.chuanchengcishu = pkCount;
				// A cooldown starts only while fights remain. MiaoCha is set for the running
				// countdown, and the stored time lets setTimeAndLastCount rebuild the same
				// countdown later.
				if (pkCount < 2) {//启动冷却时间
					MiaoCha = 600;
					ApplicationData.MenPaiInfo.chuanchengTime = Utils.getDetailDateTimeByMillisecond (Utils.getServerTimeNow () * 1000);
				}
				break;
			case ZhenRongType.XianRenDongFu:
				ApplicationData.MenPaiInfo.xianrencishu = pkCount;
				if (pkCount < 2) {//启动冷却时间
					MiaoCha = 600;
					ApplicationData.MenPaiInfo.xianrenTime = Utils.getDetailDateTimeByMillisecond (Utils.getServerTimeNow () * 1000);
				}
				break;
			case ZhenRongType.ShenMoZhanChang:
				ApplicationData.MenPaiInfo.shenmocishu = pkCount;
				if (pkCount < 2) {//启动冷却时间
					MiaoCha = 600;
					ApplicationData.MenPaiInfo.shenmoTime = Utils.getDetailDateTimeByMillisecond (Utils.getServerTimeNow () * 1000);
				}
				
				break;
			}
			//发送执医院，清除出窍阵死亡状态
			Public_UI.GetComponent<ClearStausBehavour> ().SendZhiYinResquest ();
		}
		// gkName comes from the last setTimeAndLastCount, i.e. the realm that is open.
		enterFightView (gkName, pkinfo, FightType.ISXUANSHANG, false,false, false);
	}
	/// <summary>
	/// Resets to the realm list so the next enable starts there; Unity also stops this object's
	/// coroutines on disable, which ends the countdown.
	/// </summary>
	void OnDisable ()
	{
		mijing0.SetActive (false);
		mijing1.SetActive (false);
		mijing2.SetActive (false);
		uisv.gameObject.SetActive (true);
		strech.SetActive (true);
	}
}
