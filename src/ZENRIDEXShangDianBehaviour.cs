/*
 * A shop panel that serves three variants: the one under a parent named "Market_packs", the one
 * under "Market_props", and the one flagged by isZongpaiShop. Each time it is enabled, it looks up
 * its widgets once and then either rebuilds the item grid from a static cached list or asks the
 * server for the list. Every request records its kind in m_type, and busiFinish branches on that
 * kind to refill the cache, redraw the grid or finish a purchase. Each item is a ';'-separated
 * string whose second field is "id*count" and whose last field is a sold flag. A purchase stores a
 * closure in m_isbuy, and busiFinish runs that closure only when the server reports success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ZENRIDEXShangDianBehaviour : BaseMonoBehaviour
{
	/// <summary>
	/// These request kinds go into m_type. Store_Info and Store_Fulsh are also reused as keys of
	/// shuanXinNeedDics.
	/// </summary>
	public const int Store_Info = 1;
	public const int Store_Fulsh = 2;
	public const int Store_Buy = 3;
	private GameObject[] Itme = new GameObject[6];
	/// <summary>
	/// The lists are static, so cached goods outlive this component and a reopened panel can redraw
	/// them without a request.
	/// </summary>
	private static List<string> Goods_Info = new List<string>();
	private static List<string> HeiShi_Info = new List<string>();
	private static List<string> ZongpaiGoods_Info = new List<string>();

	/// <summary>
	/// These are cached header values of the zongpai shop: refresh count, current reward points and
	/// refresh cost. They are kept as strings so they can be copied straight into labels.
	/// </summary>
	private static string shuaxinTimes = "0";
	private static string curJld = "0";
	private static string shuaxinNeed = "0";

	/// <summary>
	/// Holds the refresh cost per shop: key 1 for packs, 2 for props, 3 for zongpai. Each key is
	/// written in the same busiFinish branch that fills the matching list, so doThenLogic reads a
	/// key only after that list has held data.
	/// </summary>
	private static Dictionary<int, int> shuanXinNeedDics = new Dictionary<int, int>();
	private static Dictionary<string, int> yk;

	/// <summary>
	/// Keeps widget lookup and listener binding to the first enable, because OnEnable runs again
	/// every time the panel is shown.
	/// </summary>
	private bool IsInitFinish = false;

	private int m_type;
	private GameObject Grid, _item, shengyu_time;
	private UILabel fulsh_money;
	private UILabel _shuaxin_lbl;
	private UILabel _dangqian_lbl;
	private GameObject xiangshang, xiangxia, _updata_btn;
	private AutoFindWidget _all_afw, _item_afw;
	private UISprite _jiage;

	private UILabel djs_lbl;

	private UIScrollBar usb;
	private UIScrollView usv;

	private IsBuy m_isbuy;
	private Transform mTransform;
	private UILabel titleLabel;
	private UILabel shuaxin;

	public bool isZongpaiShop = false;

	private delegate void IsBuy();

	void OnEnable()
	{
		mTransform = transform;
		if (isZongpaiShop)
		{
			// Assigning onClick replaces any earlier handler, so rebinding on each enable does not
			// stack listeners.
			GetEventListener(transform.Find("btn_quit").gameObject).onClick = delegate(GameObject g0) {
				closeDlgDialog();
			};
		}
		StartCoroutine(InitView());
	}

	/// <summary>
	/// Widget references must exist before doThenLogic touches Grid and the labels, so it waits for
	/// the lookup coroutine to finish.
	/// </summary>
	IEnumerator InitView()
	{
		_all_afw = AutoFindWidget.Get(mTransform.gameObject);
		yield return StartCoroutine(InitViewByEnumerator());
		doThenLogic();
	}

	IEnumerator InitViewByEnumerator()
	{
		if (IsInitFinish == false)
		{
			IsInitFinish = true;
			Grid = _all_afw.MyGetComponentByName<UIGrid>("Grid").gameObject;
			_updata_btn = _all_afw.MyGetComponentByName<UISprite>("update").gameObject;
			usv = _all_afw.MyGetComponentByName<UIScrollView>("Scroll View");
			usb = usv.gameObject.GetComponent<UIScrollBar>();
			_shuaxin_lbl = _all_afw.MyGetComponentByName<UILabel>("shuaxin_lbl");
			if (isZongpaiShop)
			{
				_dangqian_lbl = transform.Find("topInfo/dangqian_lbl").GetComponent<UILabel>();
			}
			xiangshang = _all_afw.MyGetComponentByName<UISprite>("xiangshang").gameObject;
			xiangxia = _all_afw.MyGetComponentByName<UISprite>("xiangxia").gameObject;
			xiangshang.SetActive(false);
			xiangxia.SetActive(false);
			titleLabel = _all_afw.MyGetComponentByName<UILabel>("titleLabel");
			shuaxin = _all_afw.MyGetComponentByName<UILabel>("shuaxin");

			if (titleLabel != null)
			{
				// With VIP below 9 the label shows a countdown placeholder and is handed to a
				// ShangHuiBehaviour in the scene, if there is one. Otherwise a fixed daily refresh
				// time is shown, and it differs for the zongpai shop.
				if (getVip() < 9)
				{
					titleLabel.text = "剩余时间:";
					shuaxin.text = "00:00:00";

					ShangHuiBehaviour shb = FindObjectOfType<ShangHuiBehaviour>();
					if (shb != null)
					{
						shb.heishiLabel = shuaxin;
					}
				}
				else
				{
					titleLabel.text = "下次刷新时间:";
					if (!isZongpaiShop)
					{
						shuaxin.text = "今日21:30";
					}
					else
					{
						shuaxin.text = "今日21:00";
					}
				}
			}

			// Arrows appear only when the grid has more than 7 children, and they start hidden. A
			// scroll value near 0 means the list is at the top. For example, 0.1 shows only the
			// down arrow, 0.9 only the up arrow, and 0.5 both.
			usv.onDragFinished = (() =>
			{
				if (Grid.transform.childCount > 7)
				{
					if (usb.value < 0.2f)
					{
						xiangshang.SetActive(false);
						xiangxia.SetActive(true);
					}
					else if (usb.value > 0.8f)
					{
						xiangshang.SetActive(true);
						xiangxia.SetActive(false);
					}
					else
					{
						xiangshang.SetActive(true);
						xiangxia.SetActive(true);
					}
				}
			});
			GetEventListener(_updata_btn).onClick = ButtonOnclick;
		}
		yield return 0;
	}

	/// <summary>
	/// For the active shop, a non-empty cache redraws the grid only when it holds at most one
	/// child, so a grid that is already filled is left alone. An empty cache sends an info request,
	/// using sub-command 7, 4 or 10.
	/// </summary>
	void doThenLogic()
	{
		if (mTransform.parent.name == "Market_packs")
		{
			if (HeiShi_Info.Count > 0)
			{
				if (Grid.transform.childCount <= 1)
				{
					Store_InfoFunc();
					StartCoroutine(HuoDongBehaviour.Set_Alpha(gameObject.GetComponent<UIWidget>(), 0.1f, 0.3f));
					_shuaxin_lbl.text = shuanXinNeedDics[1].ToString();
				}
			}
			else
			{
				SendWCFRequest(Store_Info, 18, 7);
			}
		}
		else if (mTransform.parent.name == "Market_props")
		{
			if (Goods_Info.Count > 0)
			{
				if (Grid.transform.childCount <= 1)
				{
					Store_InfoFunc();
					StartCoroutine(HuoDongBehaviour.Set_Alpha(gameObject.GetComponent<UIWidget>(), 0.1f, 0.3f));
					_shuaxin_lbl.text = shuanXinNeedDics[2].ToString();
				}
			}
			else
			{
				SendWCFRequest(Store_Info, 18, 4);
			}
		}
		else if (isZongpaiShop)
		{
			// The cached zongpai header is shown first, so the labels hold values before any
			// server reply arrives.
			_shuaxin_lbl.text = shuaxinNeed;
			_dangqian_lbl.text = curJld;
			if (ZongpaiGoods_Info.Count > 0)
			{
				if (Grid.transform.childCount <= 1)
				{
					Store_InfoFunc();
					_shuaxin_lbl.text = shuanXinNeedDics[3].ToString();
				}
			}
			else
			{
				SendWCFRequest(Store_Info, 18, 10);
			}
		}
	}

	void ButtonOnclick(GameObject go)
	{
		switch (go.name)
		{
			case "update":
				// The refresh is affordable when the balance is at least the cost shown in
				// _shuaxin_lbl. The zongpai shop compares its points label instead of gold. For
				// example, 50 points against a cost of 20 passes.
				bool bb = getGold() >= Utils.str2Int(_shuaxin_lbl.text);
				if (isZongpaiShop)
				{
					bb = Utils.str2Int(_dangqian_lbl.text) >= Utils.str2Int(_shuaxin_lbl.text);
				}
				if (bb)
				{
					if (mTransform.parent.name == "Market_packs")
					{
						SendWCFRequest(Store_Fulsh, 18, 9);
					}
					else if (mTransform.parent.name == "Market_props")
					{
						SendWCFRequest(Store_Fulsh, 18, 6);
					}
					else if (isZongpaiShop)
					{
						// Only the zongpai refresh asks for confirmation, and the prompt states
						// the cost and today's refresh count. The other two shops refresh at once.
						GameObject dlg = showDialog("LKL_YesOrNo");
						UILabel info = dlg.transform.Find("AutoScale/info").GetComponent<UILabel>();
						info.text = "      显示一批新物品需耗费" + _shuaxin_lbl.text + "点宗派奖励点，是否继续？（今日已刷新" + shuaxinTimes + "次）";
						GetEventListener(dlg.transform.Find("AutoScale/NO").gameObject).onClick = (g) =>
						{
							closeDialog(dlg);
						};
						GetEventListener(dlg.transform.Find("AutoScale/YES").gameObject).onClick = (g) =>
						{
							closeDialog(dlg);
							SendWCFRequest(Store_Fulsh, 18, 12);
						};
					}
				}
				else
				{
					if (isZongpaiShop)
					{
						showToast("奖励点不足!");
					}
					else
					{
						showToast("灵石不足!");
					}
				}
				break;
		}
	}

	void ItemOnclick(GameObject ob)
	{
		// Store_InfoFunc names each item by its zero-padded list index, so parsing the name gives
		// back the index into the shop's list.
		int arraynum = Utils.str2Int(ob.name);
		string[] arrs = null;
		string money = null;
		string moneyType = null;
		string ID = null;
		string count = null;
		List<string> listInfo = null;

		if (mTransform.parent.name == "Market_packs")
		{
			arrs = (HeiShi_Info[arraynum]).Split(';');
			string[] first = arrs[1].Split('*');
			ID = first[0];
			count = first[1];
			// In packs and props entries, field 2 is the currency flag ("1" means linshi) and
			// field 3 is the price. Zongpai entries have no currency field, so their price sits at
			// field 2.
			moneyType = arrs[2] == "1" ? "linshi" : "yuanbao";

			money = arrs[3];
			listInfo = HeiShi_Info;
		}
		else if (mTransform.parent.name == "Market_props")
		{
			arrs = (Goods_Info[arraynum]).Split(';');
			string[] first = arrs[1].Split('*');
			ID = first[0];
			count = first[1];
			moneyType = arrs[2] == "1" ? "linshi" : "yuanbao";

			money = arrs[3];
			listInfo = Goods_Info;
		}
		else if (isZongpaiShop)
		{
			arrs = (ZongpaiGoods_Info[arraynum]).Split(';');
			string[] first = arrs[1].Split('*');
			ID = first[0];
			count = first[1];
			moneyType = "jianglizhi";

			money = arrs[2];
			listInfo = ZongpaiGoods_Info;
		}

		// Field 0 of the entry is the only value sent with the buy request.
		string[] _param = { arrs[0] };
		_item_afw = AutoFindWidget.Get(ob);
		GameObject dhBuy = showDialog("CXL_DHBuy");
		var dh = dhBuy.GetComponent<DuiHuanBuyBehaviour>();
		DhData data = new DhData();
		data.price = money;
		data.ID = ID;
		data.priceType = moneyType;
		data.num = count;
		dh.Init(null, data);
		// The buy dialog reports "0" to cancel. Any other value sends the buy request matching the
		// current shop and then closes the dialog.
		dh.mCall = delegate (string str)
		{
			if (str == "0")
			{
				closeDlgDialog();
				return;
			}

			if (mTransform.parent.name == "Market_packs")
			{
				SendWCFRequest(Store_Buy, 18, 8, _param);
			}
			else if (mTransform.parent.name == "Market_props")
			{
				SendWCFRequest(Store_Buy, 18, 5, _param);
			}
			else if (isZongpaiShop)
			{
				SendWCFRequest(Store_Buy, 18, 11, _param);
			}
			closeDlgDialog();
		};


		// Only the last clicked item's closure is kept. busiFinish runs it after a successful buy,
		// so the item is marked sold only once the server confirms.
		m_isbuy = delegate ()
		{
			// Setting the last field to "1" and writing the entry back to the static list keeps
			// the item shown as sold on later redraws.
			arrs[arrs.Length - 1] = "1";
			listInfo[arraynum] = string.Join(";", arrs);
			ob.transform.FindChild("shouQin").gameObject.SetActive(true);
			ob.GetComponent<UIButtonScale>().enabled = false;
			GetEventListener(ob).onClick -= ItemOnclick;
			ob.transform.FindChild("backGround").gameObject.GetComponent<UISprite>().spriteName = "xdh_1";
			if (isZongpaiShop)
			{
				// The zongpai price is subtracted from the points label and from the cache. For
				// example, 50 points and a price of 20 leaves 30. The other shops pass the price
				// to setGold when the currency flag is "1", and to setYinliang otherwise.
				int curJ = Utils.str2Int(_dangqian_lbl.text) - Utils.str2Int(arrs[2]);
				_dangqian_lbl.text = curJ.ToString();
				curJld = curJ.ToString();
			}
			else if (arrs[2].Equals("1"))
			{
				setGold(Utils.str2Int(arrs[3]), false);
			}
			else
			{
				setYinliang(Utils.str2Int(arrs[3]), false);
			}
		};
	}

	/// <summary>
	/// m_type holds one kind at a time, so busiFinish reads the reply as belonging to the latest
	/// request.
	/// </summary>
	private void SendWCFRequest(int type, int cmd1, int cmd2, string[] _param = null)
	{
		showProcess();
		m_type = type;
		SendWCFRequest(cmd1, cmd2, int.Parse(getGroupId()), getMacAddress(), _param);
	}

	protected override void busiFinish(List<string> result)
	{
		List<string> itemLists = new List<string>();
		switch (m_type)
		{
			case Store_Info:
				// Success means result[0] is "1" and result[1] is "0". A failed info request shows
				// nothing, while refresh and buy failures show result[1] in a toast.
				if (result[0].Equals("1") && result[1].Equals("0"))
				{
					itemLists.Clear();
					// The header has 4 fields for packs and props, with the refresh cost at index
					// 2. The zongpai header has 5: points, cost and refresh count at indices 2 to
					// 4. For example, a 7-element packs reply yields 3 goods.
					int cFrom = 4;
					if (isZongpaiShop)
					{
						cFrom = 5;
					}
					for (int i = cFrom; i < result.Count; i++)
					{
						itemLists.Add(result[i]);
					}

					if (mTransform.parent.name == "Market_packs")
					{
						_shuaxin_lbl.text = result[2];
						HeiShi_Info.Clear();
						HeiShi_Info.AddRange(itemLists.ToArray());
						if (HeiShi_Info.Count > 0)
						{
							Store_InfoFunc();
						}
						// The packs cost is stored under key 1 (Store_Info) and the props cost
						// under key 2 (Store_Fulsh), matching the keys doThenLogic reads.
						shuanXinNeedDics[Store_Info] = Utils.str2Int(result[2]);
					}
					else if (mTransform.parent.name == "Market_props")
					{
						_shuaxin_lbl.text = result[2];
						Goods_Info.Clear();
						Goods_Info.AddRange(itemLists.ToArray());
						if (Goods_Info.Count > 0)
						{
							Store_InfoFunc();
						}
						shuanXinNeedDics[Store_Fulsh] = Utils.str2Int(result[2]);
					}

					else if (isZongpaiShop)
					{
						shuaxinTimes = result[4];
						curJld = result[2];
						shuaxinNeed = result[3];
						_shuaxin_lbl.text = result[3];
						_dangqian_lbl.text = result[2];
						ZongpaiGoods_Info.Clear();
						ZongpaiGoods_Info.AddRange(itemLists.ToArray());
						if (ZongpaiGoods_Info.Count > 0)
						{
							Store_InfoFunc();
						}
						shuanXinNeedDics[3] = Utils.str2Int(result[3]);
					}
                    // The panel fades in after every successful info reply, including when the
                    // list is empty.
                    StartCoroutine(HuoDongBehaviour.Set_Alpha(gameObject.GetComponent<UIWidget>(), 0.1f, 0.3f));
                }
                break;
			case Store_Fulsh:
				if (result[0].Equals("1") && result[1].Equals("0"))
				{
					// In the black market and props shops, result[2] after a refresh is used both
					// as the gold spent and as the next refresh cost.
					if (!isZongpaiShop)
					{
						setGold(Utils.str2Int(result[2]), false);
						_shuaxin_lbl.text = result[2];
					}
					else
					{
						// A zongpai refresh reply carries the same header layout as its info
						// reply, so points and cost are updated from indices 2 and 3.
						curJld = result[2];
						shuaxinNeed = result[3];
						_dangqian_lbl.text = result[2];
						_shuaxin_lbl.text = result[3];
					}

					itemLists.Clear();
					int cFrom = 4;
					if (isZongpaiShop)
					{
						cFrom = 5;
					}
					for (int i = cFrom; i < result.Count; i++)
					{
						itemLists.Add(result[i]);
					}
                    
					if (mTransform.parent.name == "Market_packs")
					{
						HeiShi_Info.Clear();
						HeiShi_Info.AddRange(itemLists.ToArray());
						if (HeiShi_Info.Count > 0)
						{
							Store_InfoFunc();
						}
						shuanXinNeedDics[Store_Info] = Utils.str2Int(result[2]);
					}
					else if (mTransform.parent.name == "Market_props")
					{
						Goods_Info.Clear();
						Goods_Info.AddRange(itemLists.ToArray());
						if (Goods_Info.Count > 0)
						{
							Store_InfoFunc();
						}
						shuanXinNeedDics[Store_Fulsh] = Utils.str2Int(result[2]);
                    }
                    else if (isZongpaiShop)
					{
						shuaxinTimes = result[4];
						ZongpaiGoods_Info.Clear();
						ZongpaiGoods_Info.AddRange(itemLists.ToArray());
						if (ZongpaiGoods_Info.Count > 0)
						{
							Store_InfoFunc();
						}
						shuanXinNeedDics[3] = Utils.str2Int(result[3]);
                    }
				}
				else
				{
					showToast(result[1]);
				}
				break;
			case Store_Buy:
				if (result[0].Equals("1") && result[1].Equals("0"))
				{
					// The reward comes as "id*count", with an optional third part, and is handed
					// to Utils.GetOrAddCommonInfo with true.
					string[] Reward = result[2].Split('*');
					Utils.GetOrAddCommonInfo(Reward[0], Reward[1], true, (Reward.Length > 2) ? Reward[2] : null);
					showToast("购买成功!");
					if (m_isbuy != null)
					{
						m_isbuy();
					}
				}
				else
				{
					showToast(result[1]);
				}
				break;
		}
	}

	void Store_InfoFunc()
	{
		List<string> vsNames = new List<string>();
		// DestroyImmediate removes the old items right away. Destroy is deferred to the end of the
		// frame, so the old items would still be present when the new ones are added and
		// repositioned.
		for (int i = Grid.transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(Grid.transform.GetChild(i).gameObject);
		}

		//初始化              
		_item = Resources.Load<GameObject>("Prefabs/ZENRIDEX_HeiShi_Item");
		// The grid draws the same static list that ItemOnclick indexes and that m_isbuy updates.
		if (mTransform.parent.name == "Market_packs")
		{
			vsNames = HeiShi_Info;
		}
		else if (mTransform.parent.name == "Market_props")
		{
			vsNames = Goods_Info;
		}
		else if (isZongpaiShop)
		{
			vsNames = ZongpaiGoods_Info;
		}
		Transform tempTra = null;
		for (int i = 0; i < vsNames.Count; i++)
		{
			tempTra = NGUITools.AddChild(Grid, _item).transform;
			// The zero-padded index becomes the name that ItemOnclick parses back into a list
			// position.
			tempTra.name = Utils.getFourStrByZero(i);
			_item_afw = AutoFindWidget.Get(tempTra.gameObject);
			string[] num = vsNames[i].Split(';');

			// A last field of "0" means still for sale: the click handler is bound and the normal
			// look is restored. Any other value shows the sold look, with the handler removed.
			if (num[num.Length - 1].Equals("0"))
			{
				GetEventListener(tempTra.gameObject).onClick = ItemOnclick;
				_item_afw.MyGetComponentByName<UISprite>("backGround").spriteName = "xdh_0";
				_item_afw.MyGetComponentByName<UISprite>("shouQin").gameObject.SetActive(false);
				tempTra.gameObject.GetComponent<UIButtonScale>().enabled = true;
			}
			else
			{
				GetEventListener(tempTra.gameObject).onClick -= ItemOnclick;
				_item_afw.MyGetComponentByName<UISprite>("backGround").spriteName = "xdh_1";
				tempTra.gameObject.GetComponent<UIButtonScale>().enabled = false;
				_item_afw.MyGetComponentByName<UISprite>("shouQin").gameObject.SetActive(true);
			}

			_jiage = _item_afw.MyGetComponentByName<UISprite>("jiaGe");
			fulsh_money = _item_afw.MyGetComponentByName<UILabel>("jiage_lbl");
			// The price is the second-to-last field. That is index 3 in a 5-field packs or props
			// entry and index 2 in a 4-field zongpai entry.
			fulsh_money.text = num[num.Length - 2];
			if (isZongpaiShop)
			{
				_jiage.atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_ZongPai/Atlas_ZongPai");
				_jiage.spriteName = "dh_4";
			}
			else if (num[2].Equals("1"))
			{
				_jiage.spriteName = "gold";
			}
			else
			{
				_jiage.spriteName = "coin";
			}
			int a = Utils.str2Int(num[1].Split('*')[0]);
			string name = null;
			Convert_Type(tempTra.gameObject, num[1].Split('*')[0], num[1].Split('*')[1], ref name);
			// A name ending in the three-character suffix "锻造图" is split onto two lines. For
			// example, "X锻造图" becomes "X" followed by a line break and "锻造图".
			if (name.EndsWith("锻造图"))
			{
				_item_afw.MyGetComponentByName<UILabel>("name").text = name.Substring(0, name.Length - 3) + "\n锻造图";
			}
			else
			{
				_item_afw.MyGetComponentByName<UILabel>("name").text = name;
			}
		}
		// After repositioning, the scroll view and bar go back to the top, so a redraw always
		// starts at the first item.
		Grid.GetComponent<UIGrid>().Reposition();

		usv.ResetPosition();
		usb.value = 0;
	}

	/// <summary>                                        
	/// ImageID 转换  
	/// </summary>
	void Convert_Type(GameObject item, string id, string num, ref string name)
	{
		object temp_Info = Utils.GetOrAddCommonInfo(id, num);
		Transform tra_item = item.transform;
		UISprite _icon = _item_afw.MyGetComponentByName<UISprite>("icon");
		UILabel _num_lbl = _item_afw.MyGetComponentByName<UILabel>("num_lbl");
		GameObject _numSprite = _item_afw.MyGetComponentByName<UISprite>("numSprite").gameObject;
		GameObject _suipian = _item_afw.MyGetComponentByName<UISprite>("suipian").gameObject;
		UISprite _vip_kuang = _item_afw.MyGetComponentByName<UISprite>("vip_kuang");
		UISprite _black_Bg = _item_afw.MyGetComponentByName<UISprite>("black_bg");
		UISprite _kuang = _item_afw.MyGetComponentByName<UISprite>("kuang");
		// The forge-blueprint backdrop is hidden by default and shown again only in the
		// EquDuanZaoInfo branch.
		Transform dzt_bg = tra_item.FindChild("icon/dzt_bg");
		if (dzt_bg != null)
		{
			dzt_bg.gameObject.SetActive(false);
		}

		if (temp_Info is GoodsInfo)
		{
			_suipian.SetActive(false);
			_numSprite.SetActive(true);
			_num_lbl.text = num;
			_vip_kuang.gameObject.SetActive(false);
			GoodsInfo info = temp_Info as GoodsInfo;
			SetImage(_icon, Good_IconAtlas, info.ImageID);
			setEquKuangSprite(_kuang, temp_Info);
			name = info.name;
		}
		else if (temp_Info is EquInfo)
		{
			EquInfo info = temp_Info as EquInfo;
			SetImage(_icon, Equ_IconAtlas, info.EquID);
			_suipian.SetActive(false);
			_numSprite.SetActive(true);
			_num_lbl.text = num;
			_vip_kuang.gameObject.SetActive(false);
			setEquKuangSprite(_kuang, temp_Info);
			name = info.EquName;
		}
		else if (temp_Info is EquDuanZaoInfo)
		{
			EquDuanZaoInfo info = temp_Info as EquDuanZaoInfo;
			// A forge blueprint has no icon of its own: the icon and frame come from the equipment
			// it produces, looked up in DBData.Equ_Base_Dics.
			EquInfo eInfo = DBData.Equ_Base_Dics[info.resultEquId];
			SetImage(_icon, Equ_IconAtlas, eInfo.EquID);
			_suipian.SetActive(false);
			_numSprite.SetActive(true);
			_num_lbl.text = num;
			_vip_kuang.gameObject.SetActive(false);
			name = info.name;
			setEquKuangSprite(_kuang, eInfo);
			if (dzt_bg != null)
			{
				dzt_bg.gameObject.SetActive(true);
			}
		}
		else if (temp_Info is Dizi)
		{
			Dizi info = temp_Info as Dizi;
			SetImage(_icon, Gen_IconAtlas, info.ImageID);
			_suipian.SetActive(false);
			_numSprite.SetActive(true);
			_num_lbl.text = num;
			_kuang.gameObject.SetActive(false);
			_vip_kuang.gameObject.SetActive(true);
			name = info.GenName;
			// Dizi and soul items use the rank frame instead of the normal one, with a VIP variant
			// of the sprite when VIP is above 0.
			if (getVip() > 0)
				_vip_kuang.spriteName = "vip_kuang_rank_" + info.GenRank;
			else
				_vip_kuang.spriteName = "kuang_rank_" + info.GenRank;
		}

		else if (temp_Info is HunPoInfo)
		{
			HunPoInfo info = temp_Info as HunPoInfo;
			// A soul item is drawn as the Dizi it belongs to, looked up by SoulGenID, with the
			// fragment overlay turned on.
			Dizi diZiInfo = DBData.Dizi_Base_Dics[info.SoulGenID];
			SetImage(_icon, Gen_IconAtlas, diZiInfo.ImageID);
			_suipian.SetActive(true);
			_numSprite.SetActive(true);
			_num_lbl.text = num;
			_kuang.gameObject.SetActive(false);
			_vip_kuang.gameObject.SetActive(true);
			name = diZiInfo.GenName;
			if (getVip() > 0)
				_vip_kuang.spriteName = "vip_kuang_rank_" + diZiInfo.GenRank;
			else
				_vip_kuang.spriteName = "kuang_rank_" + diZiInfo.GenRank;
		}
		else if (temp_Info is QiangInfo)
		{
			QiangInfo info = temp_Info as QiangInfo;
			// A QiangInfo item takes its icon, frame and name from the equipment with the same id,
			// and it also shows the fragment overlay.
			EquInfo eInfo = DBData.Equ_Base_Dics[info.id];
			SetImage(_icon, Equ_IconAtlas, eInfo.EquID);
			_suipian.SetActive(true);
			_numSprite.SetActive(true);
			_num_lbl.text = num;
			_vip_kuang.gameObject.SetActive(false);
			setEquKuangSprite(_kuang, eInfo);
			name = eInfo.EquName;
		}
	}
}
