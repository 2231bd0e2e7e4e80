/*
 * Shows the details of one exchange entry in a popup. Awake caches the widget references that Init
 * later fills from a DhData: the price icon chosen by priceType, the purchase count, the owned
 * count, and then the icon, name, description and frame. Those last four depend on the runtime
 * type of the object that Utils.GetOrAddCommonInfo returns for the entry's ID. Button clicks are
 * reported to the caller through mCall as "0" or "1".
 */
using UnityEngine;

public class DuiHuanBuyBehaviour : BaseMonoBehaviour
{
	
	/// <summary>
	/// Called with "0" for close_bt and "1" for queDing_bt; it must be assigned before either
	/// button is clicked.
	/// </summary>
	public PublicFuntion.CallGetString mCall = null;
	
	private Transform mTrans;
	
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mHave;
	private UILabel mInfo;
	private UILabel mPrice;
	
	private DhData mData;
	private JingJiChangDHBehaviour mjjDh;

	void Awake() {
		mTrans = transform;
		PublicFuntion.setButtonClick(mTrans.Find("panel/button"), new UIEventListener.VoidDelegate(OnButtonClick));
		Transform temp = mTrans.FindChild("panel/info");
		mIcon = temp.Find("icon").GetComponent<UISprite>();
		mName = temp.FindChild("name").GetComponent<UILabel>();
		mHave = temp.FindChild("have").GetComponent<UILabel>();
		mInfo = temp.FindChild("info").GetComponent<UILabel>();
		mPrice = temp.Find("jiaGe/Label").GetComponent<UILabel>();
	}
	
	
	public void Init(JingJiChangDHBehaviour jjDh, DhData data) 
	{
		mjjDh = jjDh;
		mData = data;
		// If priceType is null, the price icon stays as it is; an unknown value still runs
		// MakePixelPerfectOnlySize on the current sprite.
		if (data.priceType != null) {
			UISprite icon = mPrice.transform.parent.GetComponent<UISprite>();
			switch (mData.priceType) {
			case "yuanbao":
				icon.atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_titleInfo/Atlas_titleInfo");
				icon.spriteName = "coin";
				break;
			case "linshi" : 
				icon.atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_titleInfo/Atlas_titleInfo");
				icon.spriteName = "gold";
				break;
			case "jianglizhi" :
				icon.atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_ZongPai/Atlas_ZongPai");
				icon.spriteName = "dh_4";
				break;
			}
			icon.MakePixelPerfectOnlySize();
		}
		// 数量和单价
		string num = mData.num;
		// A null or empty num is shown as a purchase of 1 item.
		if (num == null || num == string.Empty) {
			num = "1";
		}
		mPrice.transform.parent.Find("num").GetComponent<UILabel>().text = "购买" + num + "件";
		mPrice.text = mData.price;
		// 已有的 数目
		string haveNum = Utils.GetNumOfGood(mData.ID);
		mHave.text = string.Format("已拥有[ffff00]{0}[-]件", haveNum);
		
		UISprite icon0 = transform.Find("panel/info/icon").GetComponent<UISprite>();
		
		// The branch is chosen by the object's runtime type; if no branch matches, the icon, name
		// and description keep their earlier values. Init only ever switches suipian and vip_kuang
		// on, never off.
		object obj = Utils.GetOrAddCommonInfo(mData.ID, "1", false);
		Transform info = transform.Find("panel/info");
		GameObject suipian = info.Find("suipian").gameObject;
		UISprite vip_kuang = info.Find("vip_kuang").GetComponent<UISprite>();
		UISprite kuang = info.Find("kuang").GetComponent<UISprite>();
		if (obj is GoodsInfo) {
			GoodsInfo info0 = obj as GoodsInfo;
			SetImage(icon0, Good_IconAtlas, info0.ImageID);
			mName.text = info0.name;
			mInfo.text = info0.explain;
			setEquKuangSprite(kuang, obj);
		} else if (obj is EquInfo) {
			EquInfo info0 = obj as EquInfo;
			SetImage(icon0, Equ_IconAtlas, info0.EquID);
			mName.text = info0.EquName;
			mInfo.text = info0.EquDirections;
			setEquKuangSprite(kuang, obj);
		} else if (obj is SkillInfo) {
			SkillInfo info0 = obj as SkillInfo;
			SetImage(icon0, Skill_IconAtlas, info0.SkillID);
			mName.text = info0.SkillName;
			mInfo.text = info0.SkillDirections;
			setEquKuangSprite(kuang, info0);
		}else if (obj is Dizi) {
			Dizi d = obj as Dizi;
			SetImage(icon0, Gen_IconAtlas, d.ImageID);
			mName.text = d.GenName;
			mInfo.text = d.GenDirections;
			vip_kuang.gameObject.SetActive(true);
			// The frame sprite name ends with the rank: GenRank 3 gives "vip_kuang_rank_3" when
			// the VIP level is above 0, and "kuang_rank_3" otherwise.
			if (getVip() > 0) 
				vip_kuang.spriteName = "vip_kuang_rank_" + d.GenRank;
			else
				vip_kuang.spriteName = "kuang_rank_" + d.GenRank;
		}else if (obj is EquDuanZaoInfo) {
			EquDuanZaoInfo d = obj as EquDuanZaoInfo;
			// The frame and icon come from the equipment record for resultEquId, and the icon's
			// dzt_bg child is shown as well.
			string rank = DBData.Equ_Base_Dics[d.resultEquId].GEquLevel;
			setEquKuangSprite(kuang, DBData.Equ_Base_Dics[d.resultEquId]);
			
			mName.text = d.name;
			mInfo.text = d.explain;
			SetImage(icon0, Equ_IconAtlas, d.resultEquId);
			icon0.transform.Find("dzt_bg").gameObject.SetActive(true);
		} else if (obj is HunPoInfo) {
			// Displays the Dizi found under SoulGenID, together with the suipian marker and the
			// rank frame.
			HunPoInfo d = obj as HunPoInfo;
			Dizi gen = DBData.Dizi_Base_Dics[d.SoulGenID];
			SetImage(icon0, Gen_IconAtlas, gen.ImageID);
			mName.text = gen.GenName;
			mInfo.text = gen.GenDirections;
			suipian.SetActive(true);
			vip_kuang.gameObject.SetActive(true);
			if (getVip() > 0) 
				vip_kuang.spriteName = "vip_kuang_rank_" + gen.GenRank;
			else
				vip_kuang.spriteName = "kuang_rank_" + gen.GenRank;
		} else if (obj is QiangInfo) {
			QiangInfo qi = obj as QiangInfo;
			// Type 0 reads the skill table and any other value reads the equipment table. The
			// index is appended to the name, so index "2" gives the item name plus "碎片2".
			if (qi.type == 0) {
				//技能
				SkillInfo info0 = DBData.Skill_Base_Dics[qi.id];
				mName.text = info0.SkillName + "碎片" + qi.index;
				mInfo.text = "技能残章 " + info0.SkillDirections;
				SetImage(icon0, Skill_IconAtlas, info0.SkillID);
				suipian.SetActive(true);
				setEquKuangSprite(kuang, info0);
			} else {
				//装备
				EquInfo info0 = DBData.Equ_Base_Dics[qi.id];
				SetImage(icon0, Equ_IconAtlas, info0.EquID);
				// An empty index leaves the name with only the 碎片 suffix.
				if(qi.index != string.Empty) {
					mName.text = info0.EquName + "碎片" + qi.index;
				}
				else {
					mName.text = info0.EquName + "碎片";
				}
				mInfo.text = "装备碎片 " + info0.EquDirections;
				suipian.SetActive(true);
				setEquKuangSprite(kuang, info0);
			}
		}
	}
	
	private void OnButtonClick(GameObject go) 
	{
		// Clicks from objects with any other name are ignored.
		switch (go.name) {
		case "close_bt" : 
			mCall("0");
			break;
		case "queDing_bt" : 
			mCall("1");
			break;
		}
	}
	
}
