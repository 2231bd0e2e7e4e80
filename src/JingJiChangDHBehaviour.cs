/*
 * Shows a shop list in an NGUI scroll view and handles buying rows and refreshing the list against
 * a balance held in nowJiFen. Start wires the controls first and then requests the shop. Each
 * server reply arrives in busiFinish, which reads mType (set by whichever Demand method sent the
 * request) to decide whether to rebuild the list, apply a purchase or apply a refresh. Grid rows
 * are named by their index, so one name serves as the key into mDhData, the FindChild lookup and
 * the value OnButtonClick parses. A buy goes through a confirmation dialog whose callback, OnBuy,
 * checks the balance and the row's bought mark before sending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class JingJiChangDHBehaviour : BaseMonoBehaviour
{
	/// <summary>
	/// InitControl must finish before DemandGetShop, because the reply handler relies on mGrid,
	/// mItem and mJiFen, which it assigns.
	/// </summary>
	private IEnumerator Start()
	{
		this.mTrans = base.transform;
		this.showProcess(false, null);
		yield return base.StartCoroutine(this.InitControl());
		this.DemandGetShop();
		yield break;
	}

	/// <summary>
	/// Caches the scroll view pieces and takes the grid's first child as the row template that
	/// DisposeShop clones.
	/// </summary>
	private IEnumerator InitControl()
	{
		PublicFuntion.setButtonClick(this.mTrans.FindChild("Auto/button"), new UIEventListener.VoidDelegate(this.OnButtonClick));
		Transform tf = this.mTrans.FindChild("Auto/Goods");
		this.mPanel = tf.FindChild("Scroll View").GetComponent<UIPanel>();
		this.mUb = this.mPanel.GetComponent<UIScrollBar>();
		this.xiangshang = tf.FindChild("AnNiu/xiangshang").gameObject;
		this.xiangxia = tf.FindChild("AnNiu/xiangxia").gameObject;
		this.mScroll = this.mPanel.GetComponent<UIScrollView>();
		this.mGrid = this.mPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		this.mItem = this.mGrid.transform.GetChild(0).gameObject;
		this.xiangshang.SetActive(false);
		this.xiangxia.SetActive(false);
		// The arrows change only after a drag and only when the grid has more than six rows, so
		// with six or fewer they stay hidden. A scroll bar value of 0.1 shows only xiangxia, 0.9
		// shows only xiangshang, and 0.5 shows both.
		this.mScroll.onDragFinished = delegate()
		{
			if (this.mGrid.transform.childCount > 6)
			{
				if (this.mUb.value < 0.2f)
				{
					this.xiangshang.SetActive(false);
					this.xiangxia.SetActive(true);
				}
				else if (this.mUb.value > 0.8f)
				{
					this.xiangshang.SetActive(true);
					this.xiangxia.SetActive(false);
				}
				else
				{
					this.xiangshang.SetActive(true);
					this.xiangxia.SetActive(true);
				}
			}
		};
		this.mJiFen = this.mTrans.Find("Auto/topInfo/jiFen").GetComponent<UILabel>();
		yield return null;
		yield break;
	}

	private void OnButtonClick(GameObject go)
	{
		// Row objects carry purely numeric names, so a matching name is parsed as an index into
		// mDhData. The grid child with that same name becomes the row that a later purchase marks.
		if (Regex.IsMatch(go.name, "^[+-]?\\d*$"))
		{
			int id = Utils.str2Int(go.name);
			this.selectData = this.mDhData[id];
			this.selectItem = this.mGrid.transform.FindChild(id.ToString());
			GameObject buyDialog = base.showDialog("CXL_DHBuy", "Prefabs/", true);
			DuiHuanBuyBehaviour buy = buyDialog.GetComponent<DuiHuanBuyBehaviour>();
			buy.Init(this, this.selectData);
			buy.mCall = new PublicFuntion.CallGetString(this.OnBuy);
		}
		else
		{
			switch (go.name)
			{
			case "update":
				// A refresh is allowed only when nowJiFen is at least nowNumber. For example, with
				// a balance of 50 and a cost of 20, a confirmation dialog opens showing "20" and
				// its callback sends DemandUpdateShop. With a balance of 10, only a toast is
				// shown.
				if (this.nowJiFen >= this.nowNumber)
				{
					GameObject tiLiBuZuDialog = base.showDialog("CXL_TiLiBuZu", "Prefabs/", true);
					TiLiBuZuBehaviour tiLiBuZu = tiLiBuZuDialog.GetComponent<TiLiBuZuBehaviour>();
					tiLiBuZu.init(BuZuType.JingJiChangDuiHuan, delegate(string data)
					{
						this.DemandUpdateShop();
					}, this.nowNumber.ToString());
				}
				else
				{
					this.showToast("积分不足！", null);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Receives the confirmation dialog's result, where "1" means confirm. A confirmed buy is
	/// rejected if the price exceeds the balance or if the row's shouQin marker (set by setBuy) is
	/// already active. Only then is the request sent. Any other result simply closes the dialog.
	/// </summary>
	private void OnBuy(string data)
	{
		if (data.Equals("1"))
		{
			if (Utils.str2Int(this.selectData.price) > this.nowJiFen)
			{
				this.showToast("积分不足!", null);
			}
			else if (this.selectItem.FindChild("shouQin").gameObject.activeSelf)
			{
				this.showToast("已经购买过了!", null);
			}
			else
			{
				this.DemandBuyGoods(this.selectData.number);
				this.closeDlgDialog(null);
			}
		}
		else
		{
			this.closeDlgDialog(null);
		}
	}

	private void addItem(Transform tf, int index)
	{
		DhData dhData = this.mDhData[index];
		UILabel priceLabel = tf.Find("jiaGe/Label").GetComponent<UILabel>();
		// NGUI colour tags prefix the price: white when affordable, red otherwise. For example,
		// price "30" with a balance of 20 gives "[ff0000]30".
		priceLabel.text = ((Utils.str2Int(dhData.price) <= this.nowJiFen) ? "[ffffff]" : "[ff0000]");
		priceLabel.text += dhData.price;
		tf.Find("numSprite/Label").GetComponent<UILabel>().text = dhData.num;
		this.setBuy(tf, dhData.isBuy.Equals("1"));
		UISprite icon = tf.Find("icon").GetComponent<UISprite>();
		// The runtime type of the returned info object selects the icon atlas, the name source and
		// the frame style in the branches below.
		object info = Utils.GetOrAddCommonInfo(dhData.ID, dhData.num, false, null, null);
		UILabel nameLabel = tf.Find("name").GetComponent<UILabel>();
		nameLabel.gameObject.SetActive(true);
		GameObject suiPian = tf.Find("suipian").gameObject;
		UISprite vipKuang = tf.Find("vip_kuang").GetComponent<UISprite>();
		UISprite kuang = tf.Find("kuang").GetComponent<UISprite>();
		// Rows are reused across refreshes, so these overlays are reset here and each branch turns
		// back on only what it needs.
		suiPian.SetActive(false);
		vipKuang.gameObject.SetActive(false);
		// dzt_bg is created on the first EquDuanZaoInfo row that lacks it, and is only toggled
		// after that.
		Transform dztBg = tf.Find("icon/dzt_bg");
		if (dztBg != null)
		{
			dztBg.gameObject.SetActive(false);
		}
		if (info is GoodsInfo)
		{
			GoodsInfo goodsInfo = info as GoodsInfo;
			base.SetImage(icon, base.Good_IconAtlas, goodsInfo.ImageID, false);
			nameLabel.text = goodsInfo.name;
			this.setEquKuangSprite(kuang, info);
		}
		else if (info is EquInfo)
		{
			EquInfo equInfo = info as EquInfo;
			base.SetImage(icon, base.Equ_IconAtlas, equInfo.EquID, false);
			nameLabel.text = equInfo.EquName;
			this.setEquKuangSprite(kuang, info);
		}
		else if (info is SkillInfo)
		{
			SkillInfo skillInfo = info as SkillInfo;
			base.SetImage(icon, base.Skill_IconAtlas, skillInfo.SkillID, false);
			nameLabel.text = skillInfo.SkillName;
			this.setEquKuangSprite(kuang, info);
		}
		else if (info is Dizi)
		{
			Dizi dizi = info as Dizi;
			base.SetImage(icon, base.Gen_IconAtlas, dizi.ImageID, false);
			nameLabel.text = dizi.GenName;
			vipKuang.gameObject.SetActive(true);
			kuang.gameObject.SetActive(false);
			if (this.getVip() > 0)
			{
				vipKuang.spriteName = "vip_kuang_rank_" + dizi.GenRank;
			}
			else
			{
				vipKuang.spriteName = "kuang_rank_" + dizi.GenRank;
			}
		}
		else if (info is EquDuanZaoInfo)
		{
			EquDuanZaoInfo equDuanZaoInfo = info as EquDuanZaoInfo;
			EquInfo equInfo2 = DBData.Equ_Base_Dics[equDuanZaoInfo.resultEquId];
			base.SetImage(icon, base.Equ_IconAtlas, equInfo2.EquID, false);
			nameLabel.text = equDuanZaoInfo.name;
			this.setEquKuangSprite(kuang, equInfo2);
			if (dztBg != null)
			{
				dztBg.gameObject.SetActive(true);
			}
			else
			{
				// Instantiates a copy of the icon under itself and reskins it as a 62x62
				// background. Raising the icon's depth by 3 keeps the icon drawn above the copy,
				// which inherits the icon's old depth.
				UISprite dztBgSprite = NGUITools.AddChild(icon.gameObject, icon.gameObject).GetComponent<UISprite>();
				base.SetImage(dztBgSprite, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg", false);
				dztBgSprite.width = (dztBgSprite.height = 62);
				dztBgSprite.gameObject.name = "dzt_bg";
				icon.depth += 3;
			}
		}
		else if (info is HunPoInfo)
		{
			HunPoInfo hunPoInfo = info as HunPoInfo;
			Dizi dizi2 = DBData.Dizi_Base_Dics[hunPoInfo.SoulGenID];
			base.SetImage(icon, base.Gen_IconAtlas, dizi2.ImageID, false);
			nameLabel.text = dizi2.GenName;
			suiPian.SetActive(true);
			vipKuang.gameObject.SetActive(true);
			kuang.gameObject.SetActive(false);
			if (this.getVip() > 0)
			{
				vipKuang.spriteName = "vip_kuang_rank_" + dizi2.GenRank;
			}
			else
			{
				vipKuang.spriteName = "kuang_rank_" + dizi2.GenRank;
			}
		}
		else if (info is QiangInfo)
		{
			QiangInfo qiangInfo = info as QiangInfo;
			// A type of 0 reads the skill table and any other type reads the equipment table. For
			// equipment, an empty index leaves the second name line without a number.
			if (qiangInfo.type == 0)
			{
				SkillInfo skillInfo2 = DBData.Skill_Base_Dics[qiangInfo.id];
				nameLabel.text = skillInfo2.SkillName + "\n碎片" + qiangInfo.index;
				base.SetImage(icon, base.Skill_IconAtlas, skillInfo2.SkillID, false);
				suiPian.SetActive(true);
				this.setEquKuangSprite(kuang, skillInfo2);
			}
			else
			{
				EquInfo equInfo3 = DBData.Equ_Base_Dics[qiangInfo.id];
				base.SetImage(icon, base.Equ_IconAtlas, equInfo3.EquID, false);
				if (qiangInfo.index != string.Empty)
				{
					nameLabel.text = equInfo3.EquName + "\n碎片" + qiangInfo.index;
				}
				else
				{
					nameLabel.text = equInfo3.EquName + "\n碎片";
				}
				suiPian.SetActive(true);
				this.setEquKuangSprite(kuang, equInfo3);
			}
		}
	}

	/// <summary>
	/// Bought rows get sprite xdh_1, lose press scaling and the click handler, and show shouQin.
	/// Available rows assign the handler with =, which replaces existing handlers so repeated
	/// refreshes never stack duplicate subscriptions. MakePixelPerfect resizes the background to
	/// the new sprite's native size.
	/// </summary>
	private void setBuy(Transform tf, bool isbuy)
	{
		if (isbuy)
		{
			UISprite backGround = tf.FindChild("backGround").GetComponent<UISprite>();
			backGround.spriteName = "xdh_1";
			backGround.MakePixelPerfect();
			tf.gameObject.GetComponent<UIButtonScale>().enabled = false;
			base.GetEventListener(tf.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnButtonClick);
			tf.FindChild("shouQin").gameObject.SetActive(true);
		}
		else
		{
			UISprite backGround = tf.FindChild("backGround").GetComponent<UISprite>();
			backGround.spriteName = "xdh_0";
			backGround.MakePixelPerfect();
			tf.gameObject.GetComponent<UIButtonScale>().enabled = true;
			base.GetEventListener(tf.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButtonClick);
			tf.FindChild("shouQin").gameObject.SetActive(false);
		}
	}

	private void UpdateJiFen()
	{
		this.mJiFen.text = this.nowJiFen.ToString();
	}

	/// <summary>
	/// Looks up the entry with a count of "1" and sets only the icon and the optional name. go is
	/// activated only for QiangInfo entries, and other info types set nothing.
	/// </summary>
	public void setImage(UISprite sp, string ID, UILabel name = null, GameObject go = null)
	{
		object info = Utils.GetOrAddCommonInfo(ID, "1", false, null, null);
		if (info is GoodsInfo)
		{
			GoodsInfo goodsInfo = info as GoodsInfo;
			base.SetImage(sp, base.Good_IconAtlas, goodsInfo.ImageID, false);
			if (name != null)
			{
				name.text = goodsInfo.name;
			}
		}
		else if (info is EquInfo)
		{
			EquInfo equInfo = info as EquInfo;
			base.SetImage(sp, base.Equ_IconAtlas, equInfo.EquID, false);
			if (name != null)
			{
				name.text = equInfo.EquName;
			}
		}
		else if (info is SkillInfo)
		{
			SkillInfo skillInfo = info as SkillInfo;
			base.SetImage(sp, base.Skill_IconAtlas, skillInfo.SkillID, false);
			if (name != null)
			{
				name.text = skillInfo.SkillName;
			}
		}
		else if (info is Dizi)
		{
			Dizi dizi = info as Dizi;
			base.SetImage(sp, base.Gen_IconAtlas, dizi.ImageID, false);
			if (name != null)
			{
				name.text = dizi.GenName;
			}
		}
		else if (info is QiangInfo)
		{
			QiangInfo qiangInfo = info as QiangInfo;
			if (qiangInfo.type == 0)
			{
				SkillInfo skillInfo2 = DBData.Skill_Base_Dics[qiangInfo.id];
				base.SetImage(sp, base.Skill_IconAtlas, skillInfo2.SkillID, false);
				if (name != null)
				{
					name.text = skillInfo2.SkillName;
				}
			}
			else
			{
				EquInfo equInfo2 = DBData.Equ_Base_Dics[qiangInfo.id];
				base.SetImage(sp, base.Equ_IconAtlas, equInfo2.EquID, false);
				if (name != null)
				{
					name.text = equInfo2.EquName;
				}
			}
			if (go != null)
			{
				go.SetActive(true);
			}
		}
	}

	private IEnumerator DisposeShop(List<string> result)
	{
		yield return null;
		this.mDhData.Clear();
		// Each entry has the form number;ID*num;price;isBuy. For example, "5;1001*3;20;0" yields
		// number 5, ID 1001, num 3, price 20 and isBuy 0.
		for (int i = 0; i < result.Count; i++)
		{
			DhData data = new DhData();
			string[] dt = result[i].Split(new char[]
			{
				';'
			});
			data.number = dt[0];
			data.ID = dt[1].Split(new char[]
			{
				'*'
			})[0];
			data.num = dt[1].Split(new char[]
			{
				'*'
			})[1];
			data.price = dt[2];
			data.isBuy = dt[3];
			this.mDhData.Add(data);
		}
		// Rows are built only while the grid holds fewer than two children, that is, on first
		// load. The template becomes row "0" and Count-1 clones become rows "1" onward, one clone
		// per frame. Later refreshes reuse the existing rows.
		if (this.mGrid.transform.childCount < 2)
		{
			this.mItem.gameObject.name = "0";
			for (int j = 0; j < result.Count - 1; j++)
			{
				GameObject tempObj = NGUITools.AddChild(this.mGrid.gameObject, this.mItem);
				tempObj.name = (j + 1).ToString();
				yield return null;
			}
			PublicFuntion.setButtonClick(this.mGrid.transform, new UIEventListener.VoidDelegate(this.OnButtonClick));
		}
		this.mGrid.Reposition();
		Transform tf = this.mGrid.transform;
		// Each row is looked up by its index name, matching the names assigned above, so row k
		// always shows mDhData[k].
		for (int k = 0; k < result.Count; k++)
		{
			this.addItem(tf.FindChild(k.ToString()), k);
		}
		// Closes the busy indicator that DemandBuyGoods and DemandUpdateShop open.
		this.closeProcess();
		yield break;
	}

	/// <summary>
	/// result[0] has the form ID*num with an optional third part, and it is passed to
	/// GetOrAddCommonInfo with true.
	/// </summary>
	private void DisposeBuyGoods(List<string> result)
	{
		string[] parts = result[0].Split(new char[]
		{
			'*'
		});
		Utils.GetOrAddCommonInfo(parts[0], parts[1], true, (parts.Length <= 2) ? null : parts[2], null);
		this.setBuy(this.selectItem, true);
		this.selectData.isBuy = "1";
		// The balance is reduced locally instead of being reread. Every price label is then
		// recoloured, because rows that were affordable may no longer be. For example, a balance
		// of 50 with a price of 30 leaves 20, and a row priced 25 turns red.
		this.nowJiFen -= Utils.str2Int(this.selectData.price);
		this.UpdateJiFen();
		for (int i = 0; i < this.mDhData.Count; i++)
		{
			Transform row = this.mGrid.transform.FindChild(i.ToString());
			UILabel priceLabel = row.Find("jiaGe/Label").GetComponent<UILabel>();
			priceLabel.text = ((Utils.str2Int(this.mDhData[i].price) <= this.nowJiFen) ? "[ffffff]" : "[ff0000]");
			priceLabel.text += this.mDhData[i].price;
		}
		this.showToast("兑换成功！", null);
	}

	protected override void busiFinish(List<string> result)
	{
		// A reply starting with "1" is a success, and its first two entries are dropped. For modes
		// 1 and 3, the next two entries are the balance and nowNumber, followed by the shop
		// entries. On failure, result[1] is shown as a toast.
		if (result[0].Equals("1"))
		{
			result.RemoveRange(0, 2);
			switch (this.mType)
			{
			case 1:
				this.nowJiFen = Utils.str2Int(result[0]);
				this.nowNumber = Utils.str2Int(result[1]);
				MonoBehaviour.print("nowNumber====>" + this.nowNumber);
				this.UpdateJiFen();
				result.RemoveRange(0, 2);
				base.StartCoroutine(this.DisposeShop(result));
				break;
			case 2:
				this.DisposeBuyGoods(result);
				break;
			case 3:
				this.nowJiFen = Utils.str2Int(result[0]);
				this.nowNumber = Utils.str2Int(result[1]);
				this.UpdateJiFen();
				result.RemoveRange(0, 2);
				base.StartCoroutine(this.DisposeShop(result));
				// Mode 3 also closes the refresh confirmation dialog that OnButtonClick opened.
				this.closeDlgDialog(null);
				break;
			}
		}
		else
		{
			this.showToast(result[1], null);
		}
	}

	/// <summary>
	/// Each Demand method sets mType before sending so that busiFinish can route the reply. Because
	/// a new request overwrites mType, only the latest request's reply is routed by its own kind.
	/// </summary>
	private void DemandGetShop()
	{
		this.mType = 1;
		this.SendWCFRequest(18, 1, Utils.str2Int(this.getGroupId()), this.getMacAddress(), null);
	}

	private void DemandBuyGoods(string id)
	{
		this.mType = 2;
		this.showProcess();
		this.SendWCFRequest(18, 2, Utils.str2Int(this.getGroupId()), this.getMacAddress(), new string[]
		{
			id
		});
	}

	private void DemandUpdateShop()
	{
		this.mType = 3;
		this.showProcess();
		this.SendWCFRequest(18, 3, Utils.str2Int(this.getGroupId()), this.getMacAddress(), null);
	}

	public int mType;

	public PublicFuntion.CallGetInt mCall;

	private Transform mTrans;

	/// <summary>
	/// The server's balance, lowered locally after each purchase and compared against prices and
	/// nowNumber.
	/// </summary>
	private int nowJiFen;

	/// <summary>
	/// The refresh cost from the server, which OnButtonClick checks against nowJiFen.
	/// </summary>
	private int nowNumber;

	private UILabel mJiFen;

	private UIGrid mGrid;

	private UIPanel mPanel;

	private UIScrollView mScroll;

	/// <summary>
	/// Indexed identically to the grid rows' names.
	/// </summary>
	private List<DhData> mDhData = new List<DhData>();

	/// <summary>
	/// The template row, which DisposeShop renames to "0".
	/// </summary>
	private GameObject mItem;

	private UIScrollBar mUb;

	private GameObject xiangshang;

	private GameObject xiangxia;

	/// <summary>
	/// Set when a row is clicked and read by OnBuy and DisposeBuyGoods. It must still refer to the
	/// same row when the buy reply arrives.
	/// </summary>
	private DhData selectData;

	private Transform selectItem;
}
