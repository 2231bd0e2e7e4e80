/*
 * Builds a list dialog of goods from an encoded result string and shows it. The caller sets the
 * flags first, then calls showGoodDialog. That method picks the header sprites, then clones one
 * row prefab per entry and fills it through addGetgoodsItemValue, which looks up each id and
 * styles the row by the type of record it gets back. Clicking a row opens that item's info. The
 * confirm button closes the dialog and then runs mCall.
 */
using UnityEngine;

public class GoodListBehaviour : BaseMonoBehaviour {
	public PublicFuntion.CallGetNull mCall;
	[HideInInspector]
	public bool IsLiBao;
	public bool IsBaoxiang;
	[HideInInspector]
	public int vip;
	[HideInInspector]
	public UISprite zi_sp;
	[HideInInspector]
	public UISprite zi_sp1;
	[HideInInspector]
	public bool IsVipLiBao = true;

	/// <summary>
	/// Entries are separated by commas, so "1001*5,tili*20" yields two rows.
	/// </summary>
	public void showGoodDialog(string reslut_value, bool isAdd = false) {
		string[] arr = reslut_value.Split(',');
		showGoodDialog (arr, isAdd);
	}
	
	public void showGoodDialog(string[] result_arrs, bool isAdd = false) {
		Transform mTransform = transform.Find ("middle");
		zi_sp = mTransform.Find ("hengtiao/libao_wenzi").GetComponent<UISprite> ();

		// The flags are checked in a fixed order: IsVipLiBao first, then IsLiBao, then IsBaoxiang,
		// then the default. IsVipLiBao starts as true, so callers must clear it to reach the other
		// headers. Only the VIP branch leaves zi_sp1 unassigned.
		if (IsVipLiBao) {
			zi_sp.spriteName = "libaoyulan";
			mTransform.Find ("hengtiao/tishi_vip").gameObject.SetActive (true);
			mTransform.Find ("hengtiao/tishi_vip/vip_sp").GetComponent<UILabel> ().text = "" + vip;
		} else {
			if (IsLiBao) {
				zi_sp.spriteName = "libaoyulan";
				mTransform.Find ("hengtiao/tishi_lbl").gameObject.SetActive (true);
				zi_sp1 = mTransform.Find ("hengtiao/tishi_lbl/get_lbl").GetComponent<UISprite> ();
				zi_sp1.spriteName = "zi_libaoneirongruxia";
				zi_sp1.MakePixelPerfect ();
			} else {
				if(IsBaoxiang){
					// Both header sprites are switched to the market atlas before their sprite
					// names are set, because those names are looked up in whichever atlas the
					// sprite currently holds.
					UIAtlas al = Resources.Load<UIAtlas> ("S_Atlases/Atlas_Market/Atlas_jishi");
					zi_sp.atlas=al;
					zi_sp.spriteName = "bxwp";
					zi_sp.MakePixelPerfect ();
					mTransform.Find ("hengtiao/tishi_lbl").gameObject.SetActive (true);
					mTransform.Find ("hengtiao/tishi_vip").gameObject.SetActive (false);
					zi_sp1 = mTransform.Find ("hengtiao/tishi_lbl/get_lbl").GetComponent<UISprite> ();
					zi_sp1.atlas=al;
					zi_sp1.spriteName = "bxbh";
					zi_sp1.MakePixelPerfect ();
				}
				else{
				zi_sp.spriteName = "zi_gxhd";
				mTransform.Find ("hengtiao/tishi_lbl").gameObject.SetActive (true);
				zi_sp1 = mTransform.Find ("hengtiao/tishi_lbl/get_lbl").GetComponent<UISprite> ();
				zi_sp1.spriteName = "zi_wpnrrx";
				zi_sp1.MakePixelPerfect ();
				}
			}
		}
		// MakePixelPerfect resizes the sprite to the newly chosen sprite's native size.
		zi_sp.MakePixelPerfect ();
		GetEventListener (mTransform.Find ("btn").gameObject).onClick = ButtonClick;
		UIPanel mPanel = mTransform.Find ("panel").GetComponent<UIPanel> ();
		UIGrid mGrid = mTransform.GetComponentInChildren<UIGrid> ();
        GameObject chat_Item = Resources.Load<GameObject>("Prefabs/DQ_GoodsList_item");
		string[] item = null;
		for (int i = 0, max = result_arrs.Length; i < max; i++) {
			// Each entry must have at least id*num. Optional third and fourth parts are passed on
			// as only_ID and only_GenCodeID, and are null when absent.
			item = result_arrs [i].Split ('*');
			GameObject mItem = GameObject.Instantiate (chat_Item) as GameObject;
			addGetgoodsItemValue (mItem, item [0], item [1], isAdd, item.Length > 2 ? item [2] : null, item.Length > 3 ? item [3] : null);
            
			addChildToParent (mGrid.gameObject, mItem);
			// The id is copied into a variable declared inside the loop so each click handler
			// keeps its own value. The shared item array is overwritten on every pass.
			string id = item [0];
			GetEventListener (mItem).onClick = delegate(GameObject gogogo) {
				showInfoDialog (id);
			};
		}

		// The grid is laid out only after all rows are added. The panel is then made visible and
		// the scroll view reset to its starting position.
		mGrid.Reposition ();
		mPanel.alpha = 1;
		mPanel.GetComponent<UIScrollView> ().ResetPosition ();
	}

	// 按钮点击事件
	public void ButtonClick(GameObject go) {
		// The dialog is closed before the callback runs, and the callback is skipped when mCall is
		// null.
		closeDlgDialog ();
		if (mCall != null) {
			mCall ();
		}
	}

	// 添加获取物品到到类表
	private void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null) {
		Transform mTrans = item.transform;
		
		UILabel name = mTrans.Find ("name").GetComponent<UILabel> ();
		UILabel numLbl = mTrans.Find ("num").GetComponent<UILabel> ();
		numLbl.text = "数量:" + num;

		// 根据id信息获取物品通用信息
		object temp = Utils.GetOrAddCommonInfo (id, num, flag, only_ID, only_GenCodeID);
		
		// 获取子控件
		UISprite icon = mTrans.Find ("Item/icon").GetComponent<UISprite> ();
		GameObject SuiPian = mTrans.Find ("Item/suipian").gameObject;
		UISprite VIP_kuang = mTrans.Find ("Item/vip_kuang").GetComponent<UISprite> ();
		
		UISprite kuang = mTrans.Find ("Item/kuang").GetComponent<UISprite> ();
		
		if (temp is GoodsInfo) {
			SuiPian.SetActive (false);
			VIP_kuang.gameObject.SetActive (false);
			GoodsInfo goodsInfo = temp as GoodsInfo;
			
			// 设置物品图标
			SetImage (icon,Good_IconAtlas, goodsInfo.ImageID);
			setEquKuangSprite(kuang, temp);
			
			// 设置名字
			name.text = goodsInfo.name;
			if(id == "tili")
			{
				// The "tili" id gets its frame forced to 78 by 78.
				kuang.height = kuang.width = (int)(78 * 1f);
			}
		} else if (temp is EquInfo) {
			EquInfo equInfo = temp as EquInfo;
			
			SetImage (icon,Equ_IconAtlas, equInfo.EquID);
			//设置装备品级框
			SuiPian.SetActive (false);
			VIP_kuang.gameObject.SetActive (false);
			setEquKuangSprite (kuang, temp);
			
			name.text = equInfo.EquName + " 需求等级:" + equInfo.GEquLevel;

		} else if (temp is EquDuanZaoInfo) {
			EquDuanZaoInfo equDuanZaoInfo = temp as EquDuanZaoInfo;
			
			string level = DBData.Equ_Base_Dics [equDuanZaoInfo.resultEquId].GEquLevel;
			
			SuiPian.SetActive (false);
			VIP_kuang.gameObject.SetActive (false);
			setEquKuangSprite (kuang, DBData.Equ_Base_Dics [equDuanZaoInfo.resultEquId]);
			SetImage (icon,Equ_IconAtlas, DBData.Equ_Base_Dics [equDuanZaoInfo.resultEquId].EquID);
			
			// 添加特效icon
			UISprite feiRuYi = NGUITools.AddChild (icon.gameObject, icon.gameObject).GetComponent<UISprite> ();
			
			SetImage (feiRuYi,Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg");
			
			feiRuYi.height = feiRuYi.width = (int)(75 * 1.0f);
			
			icon.depth += 3;

			name.text = equDuanZaoInfo.name;
		} else if (temp is Dizi) {
			Dizi dizi = temp as Dizi;
			
			SetImage (icon,Gen_IconAtlas, dizi.ImageID);
			SuiPian.SetActive (false);
			kuang.gameObject.SetActive (false);
			
			VIP_kuang.gameObject.SetActive (true);
			
			name.text = dizi.GenName + " 品级:" + Utils.getRankStr (dizi.GenRank);
			if (getVip () > 0) {
				VIP_kuang.spriteName = "vip_kuang_rank_" + dizi.GenRank;
				// With VIP above zero, 85 * 1.06 = 90.1 truncates to 90. This chained assignment
				// sets VIP_kuang's width and kuang's height.
				VIP_kuang.width = kuang.height = (int)(85 * 1.06f);
			}
			else {
				VIP_kuang.spriteName = "kuang_rank_" + dizi.GenRank;
				VIP_kuang.width = kuang.height = (int)(85 * 1f);
			}
		} else if (temp is HunPoInfo) {
			HunPoInfo hunPoInfo = temp as HunPoInfo;
			
			// The fragment's general record is fetched by SoulGenID to supply the image, rank and
			// name.
			Dizi dizi = DBData.Dizi_Base_Dics[hunPoInfo.SoulGenID];
			
			SetImage (icon,Gen_IconAtlas, dizi.ImageID);
			SuiPian.SetActive (true);
			kuang.gameObject.SetActive (false);
			VIP_kuang.gameObject.SetActive (true);
			
			if (getVip () > 0) {
				VIP_kuang.spriteName = "vip_kuang_rank_" + dizi.GenRank;
				VIP_kuang.width = kuang.height = (int)(85 * 1.06f);
			}
			else {
				VIP_kuang.spriteName = "kuang_rank_" + dizi.GenRank;
				VIP_kuang.width = kuang.height = (int)(85 * 1f);
			}
			name.text = dizi.GenName + "碎片 品级:" + Utils.getRankStr (dizi.GenRank);
		} else if (temp is QiangInfo) {
			QiangInfo qiangInfo = temp as QiangInfo;
			EquInfo info = DBData.Equ_Base_Dics [qiangInfo.id];
			
			SetImage (icon,Equ_IconAtlas, info.EquID);
			SuiPian.SetActive (true);
			// For equipment fragments the quantity label shows the bare number, replacing the
			// prefixed text set earlier.
			numLbl.text = num;
			VIP_kuang.gameObject.SetActive (false);
			setEquKuangSprite (kuang, info);
			name.text = info.EquName + "碎片 需求等级:" + info.GEquLevel;
		} 
	}
}
