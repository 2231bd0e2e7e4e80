/*
 * Runs a bounty-style fight screen with a start view, a four-row list of targets and a result
 * dialog. OnEnable reads the used attempt count and the last-fight time from
 * ApplicationData.MenPaiInfo, then starts a once-per-second cooldown coroutine. The start button
 * opens the list only when the cooldown has run out and fewer than two attempts are used. A row's
 * pk_btn opens a formation dialog, and its success delegate sends request (21,3). busiFinish
 * routes that reply through _sendType to enterFight, and busiPKFinshData then shows the win or
 * loss dialog with rewards. XuanShangInfo parses a text resource once into a static list of
 * targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

public class TransView3Behaviour : FightControlorBehaviour
{
	#region Variables
	/// <summary>
	/// Records which request is in flight so busiFinish knows how to read the reply; it is set just
	/// before each SendWCFRequest.
	/// </summary>
	private enum SendType
	{
		NONE,
		ZHUISHA,
		CISHU,
	}
	private Transform mTransform;
	private List<XuanShangInfo> xs_list = new List<XuanShangInfo>();
	/// <summary>
	/// Shown in each row's "right" label, indexed by row position; its four entries match the four
	/// rows filled in doThenLogic.
	/// </summary>
	int[] shangyin_arrs = new int[] { 200000, 400000, 600000, 800000, };
	AutoFindWidget afw;
	UIScrollView uisv;
	UIGrid mGrid;

	GameObject startview1, startview2;
	UILabel time_Label;
	UILabel last_xs_Label;
	/// <summary>
	/// Attempts used today; 2 is the hard limit checked in ButtonOnclick, and wins copy it back to
	/// MenPaiInfo.zhuishacishu.
	/// </summary>
	int pkCount;
	bool djs_flag = true;
	SendType _sendType;
	XuanShangInfo sel_xsInfo;
	/// <summary>
	/// Remaining cooldown in the units the countdown subtracts once per second; the start button is
	/// refused while it is above zero.
	/// </summary>
	long MiaoCha;
	bool isOpenDjs;

	PKInfo myPkInfo;

	bool IsInitFinish;

	bool IsUpLevel;

	bool isWin;
	#endregion

	#region Methods

	void Awake()
	{
		mTransform = transform;
	}

	void OnEnable ()
	{
		InitView ();	
		// Back handler: from the start view it hides this panel and shows the main UI; from the
		// list it returns to the start view. Each enable replaces the previously assigned handler.
		FuBenBehaviour.mCallBack = (go) => {
			if (startview1.activeInHierarchy == true) {
				base.gameObject.SetActive(false);
				TranscriptBehaviour.FuBen_Main_UI.SetActive(true);
			} else {
				startview1.SetActive(true);
				startview2.SetActive(false);
			}
		};
		pkCount = ApplicationData.MenPaiInfo.zhuishacishu;
		// Cooldown is 600 after the last fight time, minus now. Example: last fight at 1000 and
		// now 1250 gives 600 + 1000 − 1250 = 350 left. If more than 600 has passed the value is
		// negative, so the timer stays hidden and starting is allowed.
		MiaoCha = 600L + Utils.getMiaoTime (ApplicationData.MenPaiInfo.zhuishanTime) - Utils.getServerTimeNow ();
		startview1.SetActive (true);
		setlast_xs_Label ();
		RunDaoJishi (MiaoCha);
	}
	
	void InitView()
	{
		InitViewByEnumerator ();
	}

	private void InitViewByEnumerator ()
	{
		// Lookups run only on the first enable; afw stays set afterwards, so later enables reuse
		// the cached widgets.
		if (this.afw == null) {
			afw = AutoFindWidget.Get (mTransform.gameObject);
			this.afw.setCallBack (this.ButtonOnclick);
			uisv = afw.MyGetComponentByName<UIScrollView> ("Scroll View");
			mGrid = afw.MyGetComponentByName<UIGrid> ("Grid");
			mGrid = this.afw.MyGetComponentByName <UIGrid> ("Grid");
			this.startview1 = this.afw.MyGetComponentByName <Transform> ("startview1").gameObject;
			this.startview2 = this.afw.MyGetComponentByName <Transform> ("startview2").gameObject;
			this.time_Label = this.afw.MyGetComponentByName<UILabel> ("time_Label");
			this.last_xs_Label = afw.MyGetComponentByName<UILabel> ("last_xs_Label");
		}
	}

	void setlast_xs_Label ()
	{
		// With pkCount 1 this reads 1 fight joined and 2 − 1 = 1 chance left.
		last_xs_Label.text = string.Format ("已参加{0}场，剩{1}次机会", pkCount, 2 - pkCount);
	}

	private void doThenLogic ()
	{
		startview1.SetActive (false);
		startview2.SetActive (true);
		List<XuanShangInfo> _list = XuanShangInfo.getXuanXiangList ();
		xs_list.Clear ();
		foreach(XuanShangInfo xsInfo in _list) {
			// Only targets whose GuankaID parses below 7004 are kept. The loop below reads
			// xs_list[0..3], so at least four must survive the filter.
			if (Utils.str2Int (xsInfo.GuankaID) < 7004) {
				xs_list.Add (xsInfo);
			}
		}
		for (int i = 0; i < 4; i++) {
			// The grid's children must be named "0" to "3"; ButtonOnclick parses that parent name
			// back into the xs_list index.
			addItem (mGrid.transform.Find (i.ToString ()).gameObject, i);
		}

		setZhuishacishu ();

		uisv.ResetPosition ();
	}

	void setZhuishacishu()
	{
		afw.MyGetComponentByName<UILabel> ("cishu_lbl").text = string.Format ("周二，周四，周六，周日开放  当前次数：{0}/2", pkCount);
	}

	private void addItem (GameObject item, int i)
	{
		XuanShangInfo xsInfo = xs_list [i];
		AutoFindWidget afw = AutoFindWidget.Get (item);
		afw.setCallBack (this.ButtonOnclick);
		// A gray button only marks a locked row; the level check still happens on click.
		afw.MyGetComponentByName<UISprite> ("pk_btn").spriteName = (xsInfo.needLevel <= getLevel ()) ? "btn_item_bg" : "btn_item_bg_gray";
		afw.MyGetComponentByName<UILabel> ("right").text = shangyin_arrs [i].ToString ();
		afw.MyGetComponentByName<UILabel> ("open_Label").text = xsInfo.needLevel + "级开放";
		// The row preview treats ImageID as the goods id and shows a count of "1".
		addGetgoodsItemValue (afw.MyGetComponentByName<Transform> ("Item").gameObject, xs_list [i].ImageID, "1");
	}

	#region sendWCF

	void sendGetCiShuRequest()
	{
		_sendType = SendType.CISHU;
		
		showProcess(); 
		// The reply to this request is ignored in busiFinish.
		SendWCFRequest (21, 2, getGroupIdInt (), getMacAddress (), null);
		
	}

	#endregion

	void ButtonOnclick (GameObject go)
	{
		string btn_name = go.name;
		switch (btn_name) {
		case "pk_btn":
			// pk_btn sits under the row object, so the parent's name is the row index set in
			// doThenLogic.
			int i = Utils.str2Int (go.transform.parent.name);
			sel_xsInfo = xs_list [i];
			// Level is checked before the attempt count, so a locked row reports the level message
			// even when no attempts remain.
			if (getLevel () < sel_xsInfo.needLevel) {
				showToast ("未达到开放等级，无法追杀！");
				return;
			}
			if (pkCount >= 2) {
				showToast ("今日追杀次数已用完！");
				return;
			}
			ShowBuzhen(ZhenRongType.XuanShangLing,sel_xsInfo.GuankaID);
			break;
		case "startbtn":
			// Cooldown is checked before the attempt count.
			if (MiaoCha > 0) {
				showToast ("冷却时间未到");
				return;
			} else if (pkCount >= 2) {
				showToast ("今日次数已用完！");
				return;
			}
			doThenLogic ();
			break;
		default:
			break;
		}
	}

	void ShowBuzhen(ZhenRongType zrtype=ZhenRongType.XianTu,string _parmstr=null){
		
		// The formation type is stored in a static before the dialog is created.
		ZENRIDEXBuZhenBehaviour.zr_Type = zrtype;
		GameObject buzhen = showDialog("ZENRIDEX_BuZhen","Prefabs/");
		// The delegate captures _parmstr (the target's GuankaID) and sends it with the formation
		// result; ZHUISHA makes busiFinish hand the reply to enterFight.
		buzhen.GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result) {
			_sendType = SendType.ZHUISHA;
			
			showProcess();
			
			SendWCFRequest(21,3,getGroupIdInt(),getMacAddress(),new string[]{_parmstr,result});
			
		};
	}
	void RunDaoJishi (long miaocha)
	{
		MiaoCha = miaocha;
		// Stopping by name before starting keeps a single countdown running when OnEnable runs
		// again.
		StopCoroutine ("startDaoJishi");
		StartCoroutine ("startDaoJishi");
	}
	IEnumerator startDaoJishi ()
	{
		this.time_Label.transform.parent.gameObject.SetActive (MiaoCha > 0);
		// The loop keeps running after the countdown reaches zero, so a later assignment to
		// MiaoCha (as in enterFight) shows the timer again without a restart.
		while (djs_flag) {
			if (MiaoCha > 0) {
				this.time_Label.transform.parent.gameObject.SetActive (true);
				int[] arrs = Utils.getEndDate (MiaoCha);
				string time = Utils.addZero (arrs [0]) + ":" + Utils.addZero (arrs [1]) + ":" + Utils.addZero (arrs [2]);
				this.time_Label.text = time;
				// The value shown is taken before the decrement. With MiaoCha 1 the label shows
				// it, MiaoCha drops to 0, and after the one-second wait the timer hides.
				MiaoCha--;
			}
			yield return new WaitForSeconds (1f);
			if (MiaoCha <= 0) {
				time_Label.transform.parent.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Splits the selected target's getInfo on ';' and keeps the first comma field of each entry;
	/// "a,1;b,2" yields ["a","b"].
	/// </summary>
	string[] getgoodStr {
		get{
			string[] firstArrs = (sel_xsInfo.getInfo).Split (';');
			int len = firstArrs.Length;
			string[] goodarrs = new string[len];
			for (int i = 0; i < len; i++) {
				string[] second = firstArrs [i].Split (',');
				goodarrs [i] = second [0];
			}
			return goodarrs;
		}
	}

	protected override void busiFinish (List<string> result)
	{
		switch (_sendType) {
		case SendType.ZHUISHA:
			// A null parse result is handled inside enterFight.
			enterFight(PKInfoSAXHandler.getPKInfo(result));
			break;
		case SendType.CISHU:
			break;
		}
	}

	public override void busiPKFinshData (PKInfo pkinfo)
	{
		// Kept in a field so the coroutine and the level-up callbacks can read it later.
		myPkInfo = pkinfo;
		StartCoroutine (getGoodsDialog ());
	}

	IEnumerator getGoodsDialog(){
		GameObject dialog = null;
		dialog = showDialog("CXL_Battle","Prefabs/");
		// GetInfo is ';'-separated. Field 0 equal to "0" means a loss, field 2 is money and field
		// 3 is experience; both branches need at least four fields, and the win branch may read a
		// goods list from field 4.
		string[] getInfo =(myPkInfo.GetInfo).Split(';');
		BattleBehaviour bb = dialog.GetComponentInChildren<BattleBehaviour>();
		BattleData data = null;
		isWin = getInfo[0] != "0";
		if(!isWin){ 
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
			bb.Init(BattleType.Gk_Lost);
			data = bb.GetData();
			BattleGkLost bgl = data as BattleGkLost;
			bgl.guanKaName.text = string.Empty;
			bgl.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
			bgl.playerData.setSpriteExp(Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang),Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang));
			bgl.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
			
			bgl.playerData.setYinBi(getInfo[2]);
			bgl.playerData.setExp(getInfo[3]);
			
			bgl.tieShi.call = OnTieShi;

			// Current and maximum values are read before addMenpaiExp, so the bar animates from
			// the old value. Example: cur 40, add 25, max 100 animates 40→65 over 0.3.
			int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
			int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
			int addMoney= Utils.str2Int(getInfo[2]);
			int addExp= Utils.str2Int(getInfo[3]);
			Utils.addMenpaiExp (addExp, false);
			
			bgl.playerData.lvText.text = getLevel() + string.Empty;
			bgl.playerData.setYinBi(getInfo[2]);
			bgl.playerData.setExp(getInfo[3]);
			bgl.playerData.setSpriteExp(curExp,maxExp);
			bgl.playerData.setAddExp(curExp,curExp + addExp,maxExp,0.3f);
			bgl.playerData.animationOver = (go) => {
				// No level-up is shown when UpgradeMsg is the literal "null" or has no ';'.
				// upInfo[0] is shown as the new level, and the three fields go to setDataValue in
				// order 0, 2, 1.
				if( myPkInfo.UpgradeMsg != "null" && myPkInfo.UpgradeMsg.Contains(";")) {
					IsUpLevel = true;
					string[] upInfo = myPkInfo.UpgradeMsg.Split(';');
					bgl.playerData.lvText.text = upInfo[0];
					TweenLevelUpAnim levelup = showDialog ("DQ_LevelUp_dialog", "Prefabs/").GetComponent<TweenLevelUpAnim>();
					levelup.setDataValue(upInfo[0], upInfo[2], upInfo[1]);
					levelup.PlayLevelUpAnim ();
				}
			};
			// Only the loss branch calls setTili.
			setTili(2,false);
		}else{
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);
			bb.Init(BattleType.Gk_Win);
			data = bb.GetData();
			BattleGkWin bgw = data as BattleGkWin;
			bgw.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
			bgw.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
			bgw.guanKaName.text = string.Empty;
			

			int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
			int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
			int addMoney= Utils.str2Int(getInfo[2]);
			int addExp= Utils.str2Int(getInfo[3]);
			Utils.addMenpaiExp (addExp, false);
			
			bgw.playerData.lvText.text = getLevel() + string.Empty;
			bgw.playerData.setYinBi(getInfo[2]);
			bgw.playerData.setExp(getInfo[3]);
			

			bgw.playerData.setSpriteExp(curExp,maxExp);
			bgw.playerData.setAddExp(curExp,curExp + addExp,maxExp,0.3f);


			// Goods are built only when a non-"null" field 4 exists; otherwise the template item
			// is destroyed so the list is empty.
			if(getInfo.Length>4 && getInfo[4] != "null") {
				setGoods(bgw,getInfo[4]); 
			}else{
				Destroy(bgw.getGoodsData.Item);
			}
			BattleWinAnim bwa = bb.gameObject.AddComponent<BattleWinAnim>();
			bwa.mCall = () => {
				// Unlike the loss branch, this one also stores the new level in
				// MenPaiInfo.groupDegree.
				if( myPkInfo.UpgradeMsg != "null" && myPkInfo.UpgradeMsg.Contains(";")) {
					IsUpLevel = true;
					string[] upInfo = myPkInfo.UpgradeMsg.Split(';');
					bgw.playerData.lvText.text = upInfo[0];
					ApplicationData.MenPaiInfo.groupDegree = upInfo[0];
					TweenLevelUpAnim levelup = showDialog ("DQ_LevelUp_dialog", "Prefabs/").GetComponent<TweenLevelUpAnim>();
					levelup.setDataValue(upInfo[0], upInfo[2], upInfo[1]);
					levelup.PlayLevelUpAnim ();
				}
			};
			bwa.PlayBattleWinAnim();
		}
		DisposeFightOverData(isWin);

		// The dialog's button closes it; OnGoodsDialog then opens the level prompt if a level-up
		// was flagged.
		GetEventListener (data._button).onClick = OnGoodsDialog;
		// The dialog is only activated after a 0.2 second wait.
		yield return new WaitForSeconds(.2f);
		dialog.SetActive(true);
	
	}
	
	public void OnJieShuDialog(GameObject go){
		if (XinShouYinDao.Instance.SelectIndex == 11) {
			XinShouYinDao.Instance.show(11, 0f, true);
		}
	}
	
	/// <summary>
	/// goodsInfo is comma-separated entries of "id*num" or "id*num*onlyId". The first entry reuses
	/// the grid's existing child 0, and later ones clone the Item template. Example: "a*2,b*1*x"
	/// fills child 0 and one clone, the second with onlyId x.
	/// </summary>
	public void setGoods(BattleGkWin bgw,string goodsInfo){
		
		string[] goodinfo = goodsInfo.Split (',');
		
		UIGrid grid = bgw.getGoodsData.goodsGrid;
		for (int i = 0; i < goodinfo.Length; ++i) {
			Transform goodsObj = null;
			if (i != 0) {
				goodsObj = NGUITools.AddChild (grid.gameObject, bgw.getGoodsData.Item).transform;
			} else {
				goodsObj = grid.transform.GetChild (0);
			}
			// Padded names keep the Reposition order the same as the entry order.
			goodsObj.name = Utils.getFourStrByZero (i);
			string[] goodnum = goodinfo [i].Split ('*');
			addGetgoodsItemValue (goodsObj.gameObject, goodnum [0], goodnum [1], true, goodnum.Length > 2 ? goodnum [2] : null, null, true);
		}
		grid.Reposition ();
	}
	
	private void addGetgoodsItemValue (GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null, bool isShowName = false)
	{
		// The returned object can be any of several types, and the branch below picks the atlas,
		// frame and count display for it.
		object goodsInfo = Utils.GetOrAddCommonInfo (id, num, flag, only_ID, only_GenCodeID);
		Transform tr_item = item.transform;
		UISprite spr_icon = tr_item.Find ("icon").GetComponent<UISprite> ();
		UILabel lbl_num = tr_item.Find ("num_bg/num_lbl").GetComponent<UILabel> ();
		GameObject go_numBg = tr_item.Find ("num_bg").gameObject;
		GameObject go_suipian = tr_item.Find ("suipian").gameObject;
		UISprite BgVipBlack_Dikuang = tr_item.Find ("vip_kuang").GetComponent<UISprite> ();
		UISprite BgVipBlack = tr_item.Find ("vip_kuang/black_bg").GetComponent<UISprite> ();
		UISprite BgKuang = tr_item.Find ("kuang").GetComponent<UISprite> ();
		lbl_num.text = num;
		// Ordinary items (道具): fragment mark and rank frame hidden, count shown.
		if (goodsInfo is GoodsInfo) {//道具
			go_suipian.SetActive (false);
			go_numBg.SetActive (true);
			BgVipBlack_Dikuang.gameObject.SetActive (false);
			GoodsInfo good = goodsInfo as GoodsInfo;
			base.SetImage (spr_icon, Good_IconAtlas, good.ImageID, false);
			base.setEquKuangSprite(BgKuang,goodsInfo);

			if(isShowName) {
				tr_item.FindChild("name_lbl").GetComponent<UILabel>().text = good.name;
			}
		} else if (goodsInfo is EquInfo) {
			EquInfo good = goodsInfo as EquInfo;
			base.SetImage (spr_icon, Equ_IconAtlas, good.EquID, false);
			go_suipian.SetActive(false);
			go_numBg.SetActive(true);
			BgVipBlack_Dikuang.gameObject.SetActive (false);
			base.setEquKuangSprite(BgKuang,goodsInfo);

			if(isShowName) {
				tr_item.FindChild("name_lbl").GetComponent<UILabel>().text = good.EquName;
			}
		} else if (goodsInfo is EquDuanZaoInfo) {
			EquDuanZaoInfo good = goodsInfo as EquDuanZaoInfo;
			// Forge entries show the resulting equipment's icon and frame; no count is shown.
			EquInfo result = DBData.Equ_Base_Dics [good.resultEquId];
			base.SetImage (spr_icon, Equ_IconAtlas, result.EquID, false);
			go_suipian.SetActive(false);
			go_numBg.SetActive(false);
			BgVipBlack_Dikuang.gameObject.SetActive (false);
			base.setEquKuangSprite(BgKuang,result);
			
			//此处追加应该显示的内容
			UISprite spr_icon_dz = NGUITools.AddChild (tr_item.gameObject, spr_icon.gameObject).GetComponent<UISprite> ();
			base.SetImage (spr_icon_dz, Resources.Load<UIAtlas> ("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg", false);
			spr_icon_dz.height = spr_icon_dz.width = 75;
			spr_icon.depth = spr_icon.depth + 3;

			if(isShowName) {
				tr_item.FindChild("name_lbl").GetComponent<UILabel>().text = good.name;
			}
		} else if (goodsInfo is Dizi) {
			Dizi good = goodsInfo as Dizi;
			base.SetImage (spr_icon, Gen_IconAtlas, good.ImageID, false);
			go_suipian.SetActive(false);
			go_numBg.SetActive(false);
			BgKuang.gameObject.SetActive (false);
			BgVipBlack_Dikuang.gameObject.SetActive (true);
			if(isShowName) {
				tr_item.FindChild("name_lbl").GetComponent<UILabel>().text = good.GenName;
			}
			// The VIP state picks the frame sprite family and size, 90 with VIP and 85 without,
			// using the character's rank.
			if (getVip() > 0) {
				BgVipBlack_Dikuang.spriteName = "vip_kuang_rank_" + good.GenRank;
				BgVipBlack_Dikuang.width = BgKuang.height = 90;
			} else {
				BgVipBlack_Dikuang.spriteName = "kuang_rank_" + good.GenRank;
				BgVipBlack_Dikuang.width = BgKuang.height = 85;
			}
		} else if (goodsInfo is HunPoInfo) {
			HunPoInfo good = goodsInfo as HunPoInfo;
			Dizi result = DBData.Dizi_Base_Dics [good.SoulGenID];
			base.SetImage (spr_icon, Gen_IconAtlas, result.ImageID, false);
			// Soul entries use the base character's image, rank and name, with the fragment marker
			// and count shown.
			go_suipian.SetActive(true);
			go_numBg.SetActive(true);
			lbl_num.text = num;
			BgKuang.gameObject.SetActive (false);
			BgVipBlack_Dikuang.gameObject.SetActive (true);
			if(isShowName) {
				tr_item.FindChild("name_lbl").GetComponent<UILabel>().text = result.GenName;
			}
			if (getVip() > 0) {
				BgVipBlack_Dikuang.spriteName = "vip_kuang_rank_" + result.GenRank;
				BgVipBlack_Dikuang.width = BgKuang.height = 90;
			} else {
				BgVipBlack_Dikuang.spriteName = "kuang_rank_" + result.GenRank;
				BgVipBlack_Dikuang.width = BgKuang.height = 85;
			}
		} else if (goodsInfo is QiangInfo) {
			QiangInfo good = goodsInfo as QiangInfo;
			EquInfo result = DBData.Equ_Base_Dics [good.id];
			base.SetImage (spr_icon, Equ_IconAtlas, result.EquID, false);
			// These entries use the linked equipment's icon and frame, with the fragment marker
			// and count.
			go_suipian.SetActive(true);
			go_numBg.SetActive(true);
			lbl_num.text = num;
			BgVipBlack_Dikuang.gameObject.SetActive (false);
			setEquKuangSprite(BgKuang,result);
			if(isShowName) {
				tr_item.FindChild("name_lbl").GetComponent<UILabel>().text = result.EquName;
			}
		}
	}
	
	public void OnGoodsDialog(GameObject go){
		closeDlgDialog (null);
		if (IsUpLevel) {
			ShowQianWangDialog (getLevel ());
			// The flag is cleared so the next dialog does not show the level prompt again.
			IsUpLevel = false;
		}
	}

	public void OnNewSceneDialog(GameObject go)
	{
		closeDlgDialog (null);
	}

	void OnTieShi (GameObject go)
	{
		// The tab bar is made visible first, then the clicked icon's name picks the target view
		// and the tab to highlight.
		if (!TabControllerBehaviour.TabUI.activeInHierarchy)
			TabControllerBehaviour.TabUI.SetActive (true);
		TabControllerBehaviour tc = TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour> ();
		
		switch (go.name)
		{
		case "icon_zhuangbeiqh":
			toSceneView ("FH_zhuangbei",false);
			tc.setLightonTabIEnumerator(0,true,0.6f);
			break;
		case "icon_jineng":
			toSceneView ("DQ_ZhenRong_UI",false);
			tc.setLightonTabIEnumerator(1,true,0.6f);
			break;
		case "icon_renwu":
			toSceneView ("Zyx_huoban",false);
			tc.setLightonTabIEnumerator(0,true,0.6f);
			break;
		}

		closeDlgDialog (null);
	}

	void DisposeFightOverData(bool isWin){
	}
	void enterFight (PKInfo pkinfo)
	{
		// A missing parse result only shows a toast; no count or view state changes.
		if (pkinfo == null) {
			showToast ("数据错误！");
			return;
		}
		
		closeDlgDialog (null);

		ZENRIDEXBuZhenBehaviour.busiBuzhenSuc ();

		string[] datasArr = pkinfo.GetInfo.Split (';');
		isWin = datasArr [0] != "0";
		// Only wins use an attempt. On the first win pkCount goes 0→1, the labels show 1/2, and
		// the cooldown restarts at 600 with zhuishanTime set to now. This matches the formula in
		// OnEnable, and the still-running countdown loop picks the value up. A second win reaches
		// 2, where the count checks block further fights, so no cooldown is set.
		if (isWin) {//win
			pkCount++;
			setZhuishacishu();
			setlast_xs_Label();
			ApplicationData.MenPaiInfo.zhuishacishu = pkCount;
			if (pkCount < 2) {
				MiaoCha = 600;
				ApplicationData.MenPaiInfo.zhuishanTime = Utils.getDetailDateTimeByMillisecond (Utils.getServerTimeNow () * 1000);
			}
			Public_UI.GetComponent<ClearStausBehavour>().SendZhiYinResquest();
		}
		// The start view is restored before the fight view opens, so returning lands there.
		startview1.SetActive (true);
		startview2.SetActive (false);
		enterFightView ("悬赏令", pkinfo, FightType.ISXUANSHANG, false,false,false);
	}
	
	void OnDisable ()
	{
		startview1.SetActive (false);
		startview2.SetActive (false);
	}
	#endregion
}

/// <summary>
/// One '_'-separated line of the RewardBarrier text resource.
/// </summary>
class XuanShangInfo
{
	public string GuankaID;
	public int orderNum;
	public int needTiNum;
	public int needLevel;
	public int maxCount;
	public string getInfo;
	public string xingqi_str;
	public string ImageID;
	/// <summary>
	/// Filled once on first request and shared by every caller afterwards.
	/// </summary>
	private static List<XuanShangInfo> list;

	public static List<XuanShangInfo> getXuanXiangList ()
	{
		if (list == null) {
			readText ();
		}
		return list;
	}

	private static void readText ()
	{
		StringReader reader = null;
		try {
			// Each line needs eight '_' fields in the order assigned below; only IOException is
			// caught.
			string filesString = Resources.Load<TextAsset>("S_Strings/RewardBarrier").text;
			reader = new StringReader (filesString);
			string line = null;
			list = new List<XuanShangInfo> ();
			while ((line = reader.ReadLine ()) != null) {
				string[] arr = line.Split ('_');
				XuanShangInfo xsInfo = new XuanShangInfo ();
				xsInfo.GuankaID = arr [0];
				xsInfo.orderNum = Utils.str2Int (arr [1]);
				xsInfo.needTiNum = Utils.str2Int (arr [2]);
				xsInfo.needLevel = Utils.str2Int (arr [3]);
				xsInfo.maxCount = Utils.str2Int (arr [4]);
				xsInfo.getInfo = arr [5];
				xsInfo.xingqi_str = arr [6];
				xsInfo.ImageID = arr [7];
				list.Add (xsInfo);
			}
		} catch (IOException e) {
			Debug.LogError (e.ToString ());
		} finally {
			// The reader is closed in finally whether parsing finished or threw.
			if (reader != null)
				reader.Close ();
		}
	}
}
