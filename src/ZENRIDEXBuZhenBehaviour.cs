/*
 * Lets the player choose up to six Dizi for a lineup of the type in the static zr_Type. A
 * scrolling list shows every candidate, and a three-column, two-row slot area shows the ones
 * already placed. The static zr_order_arrs holds one ID per slot (slot i is order number i+1, null
 * when empty), and every click, move and drag edits it. Its comma-joined form goes to
 * buZhenSucDelegate, and busiBuzhenSuc writes it back to each Dizi in DBData. Input is locked
 * while an item is moving and unlocked when the move ends.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 布阵界面 
/// </summary>
public class ZENRIDEXBuZhenBehaviour : BaseMonoBehaviour {

	//保存参阵ID数据
	static string[] zr_order_arrs;
	public delegate void BuZhenSucDelegate(string zr_result);
	public delegate void ChetuiDelegate();

	/// <summary>
	/// Static, so the caller sets it before the object is enabled; OnEnable reads it to pick the
	/// mode flags and the data lists.
	/// </summary>
	public static ZhenRongType zr_Type = ZhenRongType.Gerenmoshi;
	public BuZhenSucDelegate buZhenSucDelegate;
	public ChetuiDelegate chetuiDelegate;
	private Transform _mTransform;

	//弟子list集合
	private List<Dizi> _all_dizi;
	private List<Dizi> _data_dizi;
	private GameObject _item0;
	private GameObject _item1;

	//下方滚动列表
	private GameObject mGrid;
	//上方grid
	private GameObject _grid;
	private UIGrid bgGrid;
	private Dizi _model;
	private UISprite _OK;

	/// <summary>
	/// 自动找寻物体
	/// </summary>
	private AutoFindWidget _auto_wid;

	//判断是否是打矿界面
	private bool isDakuang;

	//判断是否是守矿布阵对话框
	private bool isShoukuang;

	/// <summary>
	/// Its alpha stays 0 from InitView until AddAllDiZi has added every list item and repositioned
	/// the grid, so the list is never seen half-built.
	/// </summary>
	private UIPanel sv_panel;

	//移动的item的panel
	private UIPanel itemPanel;

	//初始守矿阵容
	private string shoukuangZhenrongStr;

	void Awake(){
		this._mTransform = transform;
	}

	void OnEnable(){
		isDakuang = zr_Type == ZhenRongType.DaKuang ? true : false;

		// isShoukuang covers MRSK and the three ZhenRongType values after it.
		isShoukuang = zr_Type >= ZhenRongType.MRSK && zr_Type <= ZhenRongType.MRSK + 3 ? true : false;
		StartCoroutine (InitView ());
	}

	private IEnumerator InitView(){
		_auto_wid = AutoFindWidget.Get (gameObject);
		_auto_wid.setCallBack (ButtonClick);
		_grid = _auto_wid.MyGetComponentByName<UIGrid> ("S_Grid").gameObject;
		sv_panel = _auto_wid.MyGetComponentByName<UIPanel> ("Scroll View");
		sv_panel.alpha = 0.0f;
		doThenLogic ();
		yield return null;
	}

	/// <summary>
	/// 处理逻辑
	/// </summary>
	private void doThenLogic(){
		// Argument 0 gives the candidate list. In DaKuang mode, entries with bloodRate 0 are
		// dropped and their order numbers for this type reset to "0". i is stepped back after each
		// RemoveAt so the element that slides into slot i is still checked.
		_all_dizi = DiziHelper.getDataDiziList (0, zr_Type);
		//打矿排除血量为0的
		if(isDakuang){
			for(int i=0;i<_all_dizi.Count;i++){
				Dizi dizi = _all_dizi[i];
				if(dizi.bloodRate == 0){
					dizi.GenOrderNums[(int)zr_Type]= "0";
					dizi.GenOrderNum = "0";
					_all_dizi.RemoveAt(i);
					i--;
				}
			}
		}
		_data_dizi = DiziHelper.getDataDiziList (1, zr_Type);
		if(isShoukuang){
			// Builds the starting lineup in the same six-slot comma form that string.Join gives
			// for zr_order_arrs, so the OK button can tell whether anything changed; e.g. ID A at
			// order 1 and C at order 3 give "A,,C,,,".
			shoukuangZhenrongStr = string.Empty;
			string[] arrs = new string[6];
			foreach(Dizi dizi in _data_dizi){
				arrs[Utils.str2Int(dizi.GenOrderNum)-1] = dizi.ID;
			}
			for(int i=0;i<6;i++){
				if(arrs[i] != null && arrs[i] != string.Empty){
					shoukuangZhenrongStr += arrs[i];
				}
				if(i != 5){
					shoukuangZhenrongStr += ",";
				}
			}
		}

		Utils.SortList(_all_dizi);
		// Sorting by the GenOrderNum string puts order 1 first; for single-digit values 1 to 6 the
		// string order matches the numeric order.
		_data_dizi .Sort ((d1, d2) => d1.GenOrderNum.CompareTo(d2.GenOrderNum));
		AddBuZhen ();
	}

	//布阵结束，处理数据
	public static void busiBuzhenSuc(){
		Dictionary<string, int> ZR_ARRS = new Dictionary<string, int> ();
		for (int i = 0; i < zr_order_arrs.Length; i++) {
			if(zr_order_arrs[i] != null){
				ZR_ARRS.Add(zr_order_arrs[i], i+1);
			}
		}
		foreach(var item in DBData.Dizi_Data_Dics){
			if(ZR_ARRS.ContainsKey(item.Key)){
				item.Value.setGenOrderNum(zr_Type, ZR_ARRS[item.Key]);
			}else {
				item.Value.setGenOrderNum(zr_Type, 0);
			}
		}
	}

	//下武将属性
	private void AddBuZhen() {
		// The list is filled across frames by the coroutine, while the slot items, and
		// zr_order_arrs with them, are complete before this returns.
		StartCoroutine (this.AddAllDiZi ());
		AddDataDiZi();
	}

	private IEnumerator AddAllDiZi() {
		_item1 = Resources.Load<GameObject>("Prefabs/ZENRIDEX_BuZhen_item1");
		int length = _all_dizi .Count;
		for (int i = 0; i < length; i++) {
			_model = _all_dizi [i];
			GameObject obj = NGUITools.AddChild(_grid,_item1);
			// The zero-padded index is the lookup key: AllDiZiClick parses it back from the parent
			// name, and GetGenObjInScrollView finds the item by it.
			obj.name = Utils.getFourStrByZero(i);
			SetItem (obj, 1);
			yield return null;
		}
		// Reposition once every item exists, then wait one frame before revealing the list and
		// starting the guide check 0.2 s later.
		_grid.GetComponent<UIGrid> ().Reposition ();
		yield return null;
		sv_panel.alpha = 1.0f;
		StartCoroutine(this.startXsyd(0.2f));
	}

	/// <summary>
	/// 新手引导，等列表移动完再显示
	/// </summary>
	private IEnumerator startXsyd(float duration){
		yield return new WaitForSeconds(duration);
		switch (XinShouYinDao.Instance.SelectIndex) {
		case 13:
		case 14:
		case 15:
		case 29:
		case 57:
		case 76:
			this.lockEvent();
			XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0.0f, true);
			break;
		}
	}

	private void AddDataDiZi() {
		// Resets all six slots, then fills them from _data_dizi; each GenOrderNum is expected to
		// be 1 to 6, since it becomes an array index.
		zr_order_arrs = new string[6];
		_item0 = Resources.Load<GameObject>("Prefabs/ZENRIDEX_BuZhen_item0");
		int length = _data_dizi .Count;
		
		bgGrid = _auto_wid.MyGetComponentByName<UIGrid> ("bg_Grid");
		mGrid = _auto_wid.MyGetComponentByName<Transform>("Grid").gameObject;
		
		GameObject obj = null;

		for (int i = 0 ; i < length; i++) {
			_model = _data_dizi[i];
			int pos = Utils.str2Int(_model.GenOrderNum) - 1;
			zr_order_arrs[pos] = _model.ID;
			obj = Instantiate(_item0) as GameObject;
			// Slot items are named by slot index; ButtonClick, GetGenObjInDownGrid and the packing
			// in StartTweenDownDIzi find them by that name.
			obj.name = pos+"";
			addChildToParent(mGrid, obj);
			// Three cells per row: pos 4 gives column 1, row 1, at (cellWidth, -cellHeight).
			obj.transform.localPosition = new Vector3(pos%3 * bgGrid.cellWidth, -(pos/3)*bgGrid.cellHeight, 0);
			obj.GetComponent<MyUIDragItem>().dragFinishDelegate = BZDragFinished;
			SetItem(obj, 0);
		}
	}

	/// <summary>
	/// Maps an ID to its list item through its index in _all_dizi and the zero-padded name given in
	/// AddAllDiZi.
	/// </summary>
	private GameObject GetGenObjInScrollView(string GenCodeId){
		int index = _all_dizi.FindIndex(dizi => {
			return dizi.ID.Equals(GenCodeId);
		});
		return _grid.transform.Find(Utils.getFourStrByZero(index)).gameObject;
	}

	/// <summary>
	/// Returns the slot item that holds the ID; if no slot holds it, index stays 0 and slot 0's
	/// item is returned.
	/// </summary>
	private GameObject GetGenObjInDownGrid(string GenCodeId){
		int index = 0;
		for(int i = 0;i < zr_order_arrs.Length; i++){
			if(zr_order_arrs[i] != null && zr_order_arrs[i].Equals(GenCodeId)){
				index = i;
				break;
			}
		}
		return mGrid.transform.Find(index.ToString()).gameObject;
	}

	/// <summary>
	/// Swaps the two slot entries named by the drag, so dropping onto an empty slot moves the ID
	/// there and leaves null behind.
	/// </summary>
	private void BZDragFinished(string new_pos, string old_pos){
		int newPos = Utils.str2Int (new_pos);
		int oldPos = Utils.str2Int (old_pos);
		string zrid = zr_order_arrs [newPos];
		 zr_order_arrs [newPos] = zr_order_arrs [oldPos];
		 zr_order_arrs [oldPos] = zrid;
	}

	/// <summary>
	/// 弟子点击上移
	/// </summary>
	/// <param name="go">Go.</param>
	private void StartTweenUpDizi(GameObject go){
		lockEvent ();
		go = go.transform.parent.gameObject;
		int pos = Utils.str2Int (go.name);
		_model = _all_dizi [pos];
		_data_dizi.Add (_model);
		int total_pos = 0;
		for(int i = 0; i< zr_order_arrs.Length; i++){
			if(zr_order_arrs[i] == null){
				total_pos = i;
				break;
			}
		}
		zr_order_arrs[total_pos] = _model.ID;
		Vector3 toPos = bgGrid.transform.Find (total_pos.ToString ()).position;
		GameObject dg_dizi = NGUITools.AddChild (mGrid, _item0);
        dg_dizi.GetComponent<MyUIDragItem>().dragFinishDelegate = BZDragFinished;
		dg_dizi.transform.position = go.transform.position;
		dg_dizi.name = total_pos.ToString();
		SetItem (dg_dizi, 0);
		itemPanel = dg_dizi.GetComponent<UIPanel> ();
		itemPanel.depth = 50;
		iTween.MoveTo (dg_dizi, iTween.Hash("position", 
		   toPos,"time",0.5f,"oncomplete", "updiziDown", "oncompletetarget", gameObject));
	}

	//上移完成后
	private void updiziDown(){
		itemPanel.depth = 35;
		unlockEvent ();
		switch (XinShouYinDao.Instance.SelectIndex) {
		case 13: //点击武将上移让新手指引不消失
		case 14:
		case 15:
		case 77:
			this.lockEvent();
			XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0.0f, true);
			break;
		}
	}

	/// <summary>
	/// 弟子点击下移
	/// </summary>
	/// <param name="go">Go.</param>
	private void StartTweenDownDIzi(GameObject go){
		lockEvent ();
		int pos = Utils.str2Int (go.name);
		GameObject to_obj = null;
		_data_dizi.RemoveAll(dizi => {
			return dizi.ID.Equals(zr_order_arrs[pos]);
		});

		to_obj = GetGenObjInScrollView(zr_order_arrs[pos]);
		Vector3 dizi_pos = to_obj.transform.position;
		iTween.MoveTo (go, iTween.Hash ("position", 
			dizi_pos, "time", 0.5f));
		TweenAlpha.Begin (go, 0.15f, 0.0f).AddOnFinished(delegate{
			go.transform.parent = null;
			GameObject.DestroyImmediate(go);
			to_obj.transform.Find("dibg/xuanzhong").gameObject.SetActive(false);
		});

		// array keeps the remaining IDs in slot order; each one's position in it is its new slot
		// index.
		List<string> array= new List<string>();
		foreach(string dizi_id in zr_order_arrs){
			if(dizi_id!= null && !dizi_id.Equals(zr_order_arrs[pos])){
				array.Add(dizi_id);
			}
		}
		int count = 0;
		for (int i= 0; i < zr_order_arrs.Length; i++) {
			if(zr_order_arrs[i] != null && i != pos){
				int index = array.FindIndex(str => {
					return str.Equals(zr_order_arrs[i]);
				});
				dizi_pos = bgGrid.transform.Find (index.ToString()).position;
				GameObject item = mGrid.transform.Find (i.ToString ()).gameObject;
				item.name = index.ToString();
				iTween.MoveTo (item, iTween.Hash ("position", 
				                                   dizi_pos, "time", 0.2f, "delay", 0.05f*count++));
			}
		}

		// zr_order_arrs is rewritten only after the move loop, because that loop still reads each
		// item's old slot through i.
		for(int i = 0; i < array.Count; i++){
			zr_order_arrs[i] = array[i];
		}
		for(int i = array.Count; i < zr_order_arrs.Length ; i++){
			zr_order_arrs[i] = null;
		}
		// The wait covers the last staggered move: its delay of 0.05*(count-1) plus 0.2 s of
		// travel ends within 0.2+0.05*count.
		StartCoroutine (this.openEvent(0.2f+0.05f *count));
	}

	private IEnumerator openEvent(float durtion){
		yield return new WaitForSeconds (durtion);
		unlockEvent ();
	}
	
	/// <summary>
	/// p 0 fills a slot item and p 1 a list item, both from the current _model, which callers set
	/// first.
	/// </summary>
	private void SetItem(GameObject go, int p) {
		AutoFindWidget afw = AutoFindWidget.Get (go);
		switch (p) {
		case 0:
			SetDataItem(afw);
			break;
		case 1:
			SetAllItem(afw);
			break;
		default:
			Debug.Log("未知参数（上阵）");
			break;
		}
	}

	/// <summary>
	/// Fills a list item. The selection mark xuanzhong shows when GenOrderNum is not "0", and the
	/// blood bar shows only in DaKuang mode. Clicks land on the "dibg" child, which ButtonClick
	/// sends on to AllDiZiClick.
	/// </summary>
	private void SetAllItem(AutoFindWidget _dizi_wid) {
		_dizi_wid.MyGetComponentByName<UILabel> ("dengji_text").text = _model.GenLevel;
		_dizi_wid.MyGetComponentByName<UISprite> ("gen").spriteName = _model.ImageID;

		GameObject xuanzhong = _dizi_wid.MyGetComponentByName<Transform>("xuanzhong").gameObject;
		UISprite kuang = _dizi_wid.MyGetComponentByName<UISprite>("kuang");

		UISprite att_type = _dizi_wid.MyGetComponentByName<UISprite>("att_type_lbl");
		setDiziGongType (att_type, _model);
		UIProgressBar bloodBar = _dizi_wid.transform.Find("dibg/xue_bar").GetComponent<UIProgressBar>();
		if(isDakuang){
			bloodBar.value = _model.bloodRate;
			bloodBar.gameObject.SetActive(true);
		}else{
			bloodBar.gameObject.SetActive(false);
		}
		xuanzhong.SetActive(_model.GenOrderNum !=  "0");
		if (getVip() > 0) {
			kuang.spriteName = "vip_kuang_rank_"+_model.GenRank;	
		}else {
			kuang.spriteName = "kuang_rank_"+_model.GenRank;
		}
		kuang.MakePixelPerfect ();
		GetEventListener (_dizi_wid.MyGetComponentByName<Transform>("dibg").gameObject).onClick = ButtonClick;
	}

	/// <summary>
	/// 设置武将功法类型 
	/// </summary>
	private void setDiziGongType(UISprite label, Dizi dizi){
		switch (dizi.AttType) {
		case "1":
			label.spriteName = "wu_zi";
			break;
		case "2":
			label.spriteName = "fa_zi";
			break;
		default:
			label.spriteName = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Fills a slot item like SetAllItem, but without level or selection mark, and listens on the
	/// item root so ButtonClick sees it under "Grid".
	/// </summary>
	private void SetDataItem(AutoFindWidget _dizi_wid) {
		_dizi_wid.MyGetComponentByName<UISprite> ("gen").spriteName = _model.ImageID;
		UISprite kuang = _dizi_wid.MyGetComponentByName<UISprite>("kuang");
		UIProgressBar bloodBar = _dizi_wid.transform.Find("dibg/xue_bar").GetComponent<UIProgressBar>();
		UISprite att_type = _dizi_wid.MyGetComponentByName<UISprite>("att_type_lbl");
		setDiziGongType (att_type, _model);
		if(isDakuang){
			bloodBar.value = _model.bloodRate;
			bloodBar.gameObject.SetActive(true);
		}else{
			bloodBar.gameObject.SetActive(false);
		}
		if (getVip() > 0) {
			kuang.spriteName = "vip_kuang_rank_"+_model.GenRank;	
		}else {
			kuang.spriteName = "kuang_rank_"+_model.GenRank;
		}
		kuang.MakePixelPerfect ();
		GetEventListener (_dizi_wid.gameObject).onClick = ButtonClick;
	}

	/// <summary>
	/// An object whose parent is named "Grid" is a slot item and is taken down, except a Dizi
	/// passing IsZhuJiao outside DaKuang and shoukuang modes; every other object is dispatched by
	/// its name.
	/// </summary>
	public void ButtonClick(GameObject obj){
		if (obj.transform.parent.name.Equals ("Grid")) {
			int pos = Utils.str2Int(obj.name);
			_model = DBData.Dizi_Data_Dics[zr_order_arrs[pos]];
			if(!isDakuang && !isShoukuang && IsZhuJiao(_model.GenId)){
				showToast("主角不能下阵！");
				return;
			}
			StartTweenDownDIzi(GetGenObjInDownGrid(_model.ID));
		} else {
			switch (obj.name) {
			case "exit_btn":
				closeDlgDialog();
				break;
			case "dibg":
				string pos0 = obj.transform.parent.name;
				AllDiZiClick(obj, pos0);
				break;
			case "tiaozhan":
				if(buZhenSucDelegate != null){
					string str = string.Join(",",zr_order_arrs);
					// Only DaKuang refuses to go on when all six slots are empty.
					if(str == ",,,,," && zr_Type == ZhenRongType.DaKuang){
						showToast("必须有上阵英雄才能攻打！");
						return;
					}
					buZhenSucDelegate(string.Join(",",zr_order_arrs ));
				}
				break;
			case "OK":
				// In shoukuang mode, an empty lineup opens LKL_kuangChetui, whose OK calls
				// chetuiDelegate. An unchanged lineup closes with a success toast and does not
				// call buZhenSucDelegate.
				if(isShoukuang){
					string str = string.Join(",",zr_order_arrs);
					if(str == ",,,,,"){
						GameObject dlgObj = showDialog("LKL_kuangChetui","Prefabs/");
						GameObject yesObj = dlgObj.transform.Find("AutoScale/OK").gameObject;
						GameObject noObj = dlgObj.transform.Find("AutoScale/NO").gameObject;
						GetEventListener(yesObj).onClick = go => {
							closeDlgDialog();
							if(chetuiDelegate != null){
								chetuiDelegate();
							}
						};
						GetEventListener(noObj).onClick = go => {
							closeDlgDialog();
						};
						return;
					}
					if(str.Equals(shoukuangZhenrongStr)){
						showToast("守矿阵容设置成功！");
						closeDlgDialog();
						break;
					}
				}
				if(buZhenSucDelegate != null){
					buZhenSucDelegate(string.Join(",",zr_order_arrs ));
				}
				break;
			case "chetui":
				GameObject dlgObj1 = showDialog("LKL_kuangChetui","Prefabs/");
				GameObject yesObj1 = dlgObj1.transform.Find("AutoScale/OK").gameObject;
				GameObject noObj1 = dlgObj1.transform.Find("AutoScale/NO").gameObject;
				GetEventListener(yesObj1).onClick = go => {
					closeDlgDialog();
					if(chetuiDelegate != null){
						chetuiDelegate();
					}
				};
				GetEventListener(noObj1).onClick = go => {
					closeDlgDialog();
				};
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// 弟子点击
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="str">String.</param>
	private void AllDiZiClick(GameObject obj, string str){
		// The selection mark doubles as the placed flag: an unmarked item goes up if fewer than
		// six are placed, and a marked one comes down unless it passes IsZhuJiao in the normal
		// modes.
		int pos = Utils.str2Int (str);
		_model = _all_dizi [pos];
		if (!obj.transform.Find ("xuanzhong").gameObject.activeSelf) {
			if(_data_dizi.Count >= 6){
				showToast("最多可以上阵6个英雄！");
			}else{
				obj.transform.Find("xuanzhong").gameObject.SetActive(true);
				StartTweenUpDizi (obj);
			}
		} else {
			if(!isDakuang && !isShoukuang && IsZhuJiao(_model.GenId)){
				showToast("主角不能下阵！");
				return;
			}
			obj.transform.Find ("xuanzhong").gameObject.SetActive (false);
			StartTweenDownDIzi (GetGenObjInDownGrid(_model.ID));
		}
	}
}
