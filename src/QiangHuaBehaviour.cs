/*
 * Runs the hero-strengthening screen, where the player picks up to five experience items from a
 * scrolling list and sends them to the server to level up the hero in m_Dizi. InitDizi must set
 * the hero and the return scene before the screen is enabled, because OnEnable builds the main
 * view straight from m_Dizi. Picks are stored as list indexes in selGen_List, and their total
 * experience is kept in togexp. A level-up preview is built from togexp. On the server reply,
 * busiFinish starts a chain of animations: flying icons, a frame animation and the experience-bar
 * tween. Only the last step, OnOver, applies the reply and unlocks input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class QiangHuaBehaviour : BaseMonoBehaviour
{

	private Transform mTransform;
	//升级经验，升级消耗银两
	private UILabel yinliang, jingyan;

	//Tb图标
	private GameObject Tab_UI;
	//强化将领
	public static Dizi m_Dizi;
	//武将强化
	private static Dizi new_Dizi;

	public static string toSceneObj;

	private UILabel[] Old_Info = new UILabel[5];
	private UILabel[] Now_Info = new UILabel[5];
	private GameObject nowinfo;

	private UILabel Gen_Lv;  //等级
	private UISprite GenExp; //经验

	private GameObject WuJiang_List;
	private GameObject WuJiang_Main;

	private int m_MaxNum = 6;

	private int type = 0;   //type=1//强化，type=2//武将列表,type=3//道具List

	private UILabel qh_genexp, qh_gennum;
	private UIGrid m_Grid;
	private GameObject mTemplate;
	private LoopScrollView view;
	/// <summary>
	/// Selected list indexes, not goods ids; getGoodsIdByIndex turns each one back into an id when
	/// it is shown, sent or deducted.
	/// </summary>
	List<int> selGen_List = new List<int>();
	TweenAnimation playani;
	List<GoodsInfo> list_allgoods = new List<GoodsInfo>();
	private UIAtlas gen_atl_icon;

	/// <summary>
	/// Tags the last request sent, so that busiFinish knows which reply it got; only SendWCF_QHs is
	/// handled there.
	/// </summary>
	int m_type = 0;
	private UIPanel uisv_Panel;
	#region 通信参数
	/// <summary>
	/// 武将强化
	/// </summary>
	public const int SendWCF_QHs = 1;
	public const int WujiangInfo = 2;
	public const int GoodInfo = 3;
	#endregion

	/// <summary>
	/// Count and summed experience of the current selection, shown in qh_gennum and qh_genexp.
	/// </summary>
	int tognum = 0;
	int togexp = 0;

	/// <summary>
	/// Lays the three stocks end to end, in the order 4114, 4020, 4019, and maps a flat index into
	/// them. For example, with 2 of 4114, 3 of 4020 and 4 of 4019, indexes 0–1 give "4114", 2–4
	/// give "4020" and 5–8 give "4019".
	/// </summary>
	private string getGoodsIdByIndex(int index)
	{
		int gen5 = GoodsHelper.GetGoodNumByID("4019");
		int gen20 = GoodsHelper.GetGoodNumByID("4020");
		int gen125 = GoodsHelper.GetGoodNumByID("4114");

		// Any index past the first two bands falls through to "4019".
		if (index < gen125)
			return "4114";

		if (index < (gen125 + gen20) && index >= gen125)
			return "4020";

		if (index < (gen125 + gen20 + gen5) && index >= (gen125 + gen125))
			return "4019";

		return "4019";
	}

	private int getAddExpByGoodsId(string goodsid)
	{
		switch (goodsid)
		{
			case "4019": return 500;
			case "4020": return 2500;
			case "4114": return 12500;
			default:     return 500;
		}
	}

	/// <summary>
	/// Length of the flat index space that getGoodsIdByIndex maps; it is read fresh from
	/// GoodsHelper on each access.
	/// </summary>
	private int getTotalCount
	{
		get
		{
			return (GoodsHelper.GetGoodNumByID("4019") + GoodsHelper.GetGoodNumByID("4020") + GoodsHelper.GetGoodNumByID("4114"));
		}
	}

	/// <summary>
	/// The first run instantiates m_MaxNum (6) pooled rows, attaches a LoopScrollView that calls
	/// OnChangeItem by name, and waits one frame before laying them out. Later runs only reset and
	/// refill.
	/// </summary>
	IEnumerator InitLoop()
	{
		if (mTemplate == null)
		{
			mTemplate = Resources.Load("Prefabs/Zyx_huoban_item3") as GameObject;
			for (int i = 0; i < m_MaxNum; ++i)
			{
				NGUITools.AddChild(m_Grid.gameObject, mTemplate);
			}
			view = m_Grid.gameObject.AddComponent<LoopScrollView>();
			view.Init(gameObject, "OnChangeItem", UIWidget.Pivot.Top);
			yield return null;
		}

		m_Grid.Reposition();
		view.mScrollView.ResetPosition();
		// Sets the virtual list length; rows past getTotalCount are left unfilled by the check
		// below.
		view.UpdateList(getTotalCount);
		
		List<UIWidget> widgetList = view.GetList();
		for (int i = 0; i < widgetList.Count; ++i)
		{
			GameObject item = widgetList[i].gameObject;
			if (i < getTotalCount)
			{
				addItemValue(item, i);
			}
		}
		
		if (m_Grid.gameObject.GetComponent<TweenAnimation>() == null)
		{
			playani = m_Grid.gameObject.AddComponent<TweenAnimation>();
		}
		playani.Play(true, true);
		// When the list tween finishes, continues the tutorial only if it is on step 23.
		playani.toFuntion = delegate
		{
			int gindex = XinShouYinDao.Instance.SelectIndex;
			if (gindex != 23) return;
			XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
		};

	}

	private void OnChangeItem(GameObject go)
	{
		// Pooled rows are named by their flat index, so the name is parsed back into an index.
		int index = int.Parse(go.name);
		int totalCount = getTotalCount;
		if (index >= totalCount)
		{
			return;
		}
		addItemValue(go, index);
	}

	/// <summary>
	/// Static cost formula: round(lv × 0.06 × rank) + rank × 100. For example, rank 3 and level 10
	/// gives round(1.8 + 0.5) = 2, plus 300, which makes 302.
	/// </summary>
	public static int ConsumeGenEXP(int _rank, int _lv)
	{
		int _exp = System.Convert.ToInt32((_lv * 0.06 * _rank) + 0.5) + (_rank * 100);
		return _exp;
	}

	/// <summary>
	/// Fills one row from the goods table entry for flat index i. The Exp label it writes is read
	/// back by Toggle_OnClick, and the toggle is restored from selGen_List so recycled rows keep
	/// their checked state.
	/// </summary>
	private void addItemValue(GameObject go, int i)
	{
		Transform item = go.transform;
		GoodsInfo good = DBData.Goods_Dics[getGoodsIdByIndex(i)];
		int exp = getAddExpByGoodsId(good.ID);
		item.transform.Find("matter/Name").GetComponent<UILabel>().text = good.name;
		item.transform.Find("matter/Pz").GetComponent<UILabel>().text = good.explain;
		setEquKuangSprite(item.transform.Find("icon0").gameObject.GetComponent<UISprite>(), good);
		SetImage(item.transform.Find("icon0/Sprite").gameObject.GetComponent<UISprite>(), Good_IconAtlas, good.ImageID);
		item.transform.Find("matter/Exp").GetComponent<UILabel>().text = exp.ToString();
		GetEventListener(item.gameObject).onClick = Toggle_OnClick;
		item.GetComponent<UIToggle>().value = selGen_List.Contains(i);
	}

	private void initListViewValue()
	{
		StartCoroutine(InitLoop());
	}

	private AutoFindWidget m_afw;
	private bool IsFastXuanze;
	/// <summary>
	/// Looks up and caches widgets only on the first enable, guarded by m_afw, but refreshes the
	/// hero view on every enable.
	/// </summary>
	void autoFindView()
	{
		if (m_afw == null)
		{
			m_afw = AutoFindWidget.Get(mTransform.gameObject);
			m_afw.setCallBack(ButtonClick);
			Tab_UI = GameObject.Find("Tab_UI");
			yinliang = m_afw.MyGetComponentByName<UILabel>("yl_Num");
			jingyan = m_afw.MyGetComponentByName<UILabel>("jy_Num");
			Old_Info[0] = m_afw.MyGetComponentByName<UILabel>("oldhp");
			Old_Info[1] = m_afw.MyGetComponentByName<UILabel>("oldatt");
			Old_Info[2] = m_afw.MyGetComponentByName<UILabel>("olddef");
			Old_Info[3] = m_afw.MyGetComponentByName<UILabel>("oldmag");
			Old_Info[4] = m_afw.MyGetComponentByName<UILabel>("oldfdef");
			Now_Info[0] = m_afw.MyGetComponentByName<UILabel>("addhp");
			Now_Info[1] = m_afw.MyGetComponentByName<UILabel>("addatt");
			Now_Info[2] = m_afw.MyGetComponentByName<UILabel>("adddef");
			Now_Info[3] = m_afw.MyGetComponentByName<UILabel>("addmag");
			Now_Info[4] = m_afw.MyGetComponentByName<UILabel>("addfdef");
			Gen_Lv = m_afw.MyGetComponentByName<UILabel>("Lv");
			GenExp = m_afw.MyGetComponentByName<UISprite>("Foreground");
			nowinfo = m_afw.MyGetComponentByName<Transform>("nowinfo").gameObject;
			WuJiang_List = m_afw.MyGetComponentByName<Transform>("wujiang_qh").gameObject;
			WuJiang_Main = m_afw.MyGetComponentByName<Transform>("matter").gameObject;
			qh_genexp = m_afw.MyGetComponentByName<UILabel>("genexp");
			qh_gennum = m_afw.MyGetComponentByName<UILabel>("gennum");
			m_Grid = m_afw.MyGetComponentByName<UIGrid>("Grid");
			yinliang.text = jingyan.text = "0";
			uisv_Panel = m_afw.MyGetComponentByName<UIPanel>("ScrollView");
			gen_atl_icon = Resources.Load("S_Atlases/Atlas_Small_icon/gen/Atlas_gen_icon") as UIAtlas;
		}
		doThenLogic();
	}

	void Awake()
	{
		mTransform = transform;
	}

	/// <summary>
	/// Refreshes the view, then shows tutorial step 22 if that step is the current one.
	/// </summary>
	void OnEnable()
	{
		autoFindView();
		int gindex = XinShouYinDao.Instance.SelectIndex;
		if (gindex != 22) return;
		XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
	}

	/// <summary>
	/// Must run before the screen is enabled. It sets both the hero and its preview to the same
	/// instance, and sets the scene that btn_back returns to.
	/// </summary>
	public static void InitDizi(Dizi dizi, string QuitScene)
	{
		m_Dizi = new_Dizi = dizi;
		toSceneObj = QuitScene;
	}


	/// <summary>
	/// Shows the main view and rebuilds it from m_Dizi. The bar fill is the current experience
	/// divided by the experience for the next level. The slot frames and counters are reset
	/// afterwards.
	/// </summary>
	private void doThenLogic()
	{
		setViewVisble(true);


		m_afw.MyGetComponentByName<UITexture>("gentex").mainTexture = (Texture)Resources.Load("S_Images/gen_big_img/" + (m_Dizi.ImageID));
		m_afw.MyGetComponentByName<UILabel>("name_lbl").text = m_Dizi.GenName;
		m_afw.MyGetComponentByName<UITexture>("pingji").mainTexture = (Texture)Resources.Load("S_Images/public_Pic/zr_bg_" + (m_Dizi.GenRank));


		Gen_Lv.text = "LV." + m_Dizi.GenLevel;

		GenExp.fillAmount = Utils.str2Float(m_Dizi.GenEXP) / Utils.str2Float(m_Dizi.GenNextEXP);

		Old_Info[0].text = m_Dizi.IHP;
		Old_Info[1].text = m_Dizi.IATT;
		Old_Info[2].text = m_Dizi.IDEF;
		Old_Info[3].text = m_Dizi.IMAG;
		Old_Info[4].text = m_Dizi.IFDEF;

		ComeBackStaus();
	}

	/// <summary>
	/// Called after the toggle has already flipped, so its value is the new state. Before a check
	/// is accepted, the preview with this item's experience added must not pass getLevel();
	/// otherwise the toggle is reverted.
	/// </summary>
	public void Toggle_OnClick(GameObject ob)
	{
		if (ob.transform.GetComponent<UIToggle>().value)
		{
			if (selGen_List.Count < 5)
			{
				int exp_temp = Utils.str2Int(ob.transform.Find("matter/Exp").GetComponent<UILabel>().text);
				new_Dizi = Utils.addExpDizi((togexp + exp_temp), m_Dizi);
				if (Utils.str2Int(new_Dizi.GenLevel) > getLevel())
				{
					showToast("所选蟠桃超过升级经验！");
					ob.transform.GetComponent<UIToggle>().value = false;
					return;
				}
				togexp += exp_temp;
				selGen_List.Add(Utils.str2Int(ob.name));
			}
			else
			{
				showToast("最多只能选择5个！");
				ob.transform.GetComponent<UIToggle>().value = false;
			}
		}
		else
		{
			// Unchecking subtracts the row's experience and removes its index. The next line
			// recounts from the list rather than decrementing.
			togexp -= Utils.str2Int(ob.transform.Find("matter/Exp").GetComponent<UILabel>().text);
			selGen_List.Remove(Utils.str2Int(ob.name));
		}
		tognum = selGen_List.Count;

		qh_gennum.text = tognum.ToString();
		qh_genexp.text = togexp.ToString();
	}

	/// <summary>
	/// Slots Item_0 to Item_4 open the item list. genenter and btn_back return to the main view,
	/// copy the first five selections into the slots and refresh the preview.
	/// </summary>
	public void QiangHua_OnClick(GameObject ob)
	{
		string _type = ob.name;
		switch (_type)
		{
			case "Item_0":
			case "Item_1":
			case "Item_2":
			case "Item_3":
			case "Item_4":
				uisv_Panel.alpha = 0f;
				setViewVisble(false);
				yinliang.text = jingyan.text = "0";
				initListViewValue();
				qh_gennum.text = tognum.ToString();
				qh_genexp.text = togexp.ToString();
				break;
			case "genenter":
			case "btn_back":
				//刷新选择的Toggle的状态
				for (int i = 0; i < 5; ++i)
				{
					UISprite item_Icon = m_afw.MyGetComponentByName<UISprite>("Item_" + i);
					UISprite item_IconVal = item_Icon.transform.Find("gen_icon").GetComponent<UISprite>();
					if (selGen_List.Count > i)
					{
						item_IconVal.gameObject.SetActive(true);

						SetImage(item_IconVal, Good_IconAtlas, getGoodsIdByIndex(selGen_List[i]));
						item_Icon.transform.Find("tween").gameObject.SetActive(false);
						// Pulses the slot's tween child with a 0.8 s alpha ping-pong, although
						// that child is hidden on the line above.
						TweenAlpha ta = TweenAlpha.Begin(item_Icon.transform.Find("tween").gameObject, 0.8f, 1f);
						ta.from = 0f;
						ta.to = 1f;
						ta.style = UITweener.Style.PingPong;
						ta.PlayForward();
					}
					else
					{
						item_IconVal.gameObject.SetActive(false);
						item_Icon.transform.Find("tween").gameObject.SetActive(true);
					}
				}
				setViewVisble(true);
				setJingYanValue();
				break;
		}
	}

	/// <summary>
	/// Rebuilds new_Dizi from togexp and shows the stat gains only if the level rises. For example,
	/// IHP going from 100 to 130 shows "+30". When the level rises, the level label also starts
	/// flashing between the old and the new level.
	/// </summary>
	private void setJingYanValue()
	{
		new_Dizi = Utils.addExpDizi(togexp, m_Dizi);
		if (Utils.str2Int(new_Dizi.GenLevel) > Utils.str2Int(m_Dizi.GenLevel))
		{
			Now_Info[0].text = "+" + (Utils.str2Int(new_Dizi.IHP) - Utils.str2Int(m_Dizi.IHP)).ToString();
			Now_Info[1].text = "+" + (Utils.str2Int(new_Dizi.IATT) - Utils.str2Int(m_Dizi.IATT)).ToString();
			Now_Info[2].text = "+" + (Utils.str2Int(new_Dizi.IDEF) - Utils.str2Int(m_Dizi.IDEF)).ToString();
			Now_Info[3].text = "+" + (Utils.str2Int(new_Dizi.IMAG) - Utils.str2Int(m_Dizi.IMAG)).ToString();
			Now_Info[4].text = "+" + (Utils.str2Int(new_Dizi.IFDEF) - Utils.str2Int(m_Dizi.IFDEF)).ToString();
			nowinfo.SetActive(true);
			StartPlayLvChangeAnim(Gen_Lv, Utils.str2Int(m_Dizi.GenLevel), Utils.str2Int(new_Dizi.GenLevel), 1f);
		}
		else
		{
			nowinfo.SetActive(false);
		}
	}

	/// <summary>
	/// Drops the selection so that a later open starts empty; tutorial follow-up depends on the
	/// flag on MenPaiInfo.
	/// </summary>
	void OnDisable()
	{
		selGen_List.Clear();
		if (ApplicationData.MenPaiInfo.IsRenWuSJ_HaveTishi == false)
		{
			XinShouYinDao.Instance.NotFlowYinDao(FirstFinishRequestType.GENFINISH);
		}
	}

	/// <summary>
	/// True shows the hero panel and tabs and hides the item list; false does the reverse.
	/// </summary>
	private void setViewVisble(bool IsFirstView)
	{
		WuJiang_List.SetActive(!IsFirstView);
		WuJiang_Main.SetActive(IsFirstView);
		Tab_UI.SetActive(IsFirstView);
		m_afw.MyGetComponentByName<UISprite>("tab_obj").gameObject.SetActive(!IsFirstView);
	}

	/// <summary>
	/// 按钮单击事件
	/// </summary>
	/// <param name="ob"></param>
	public void ButtonClick(GameObject ob)
	{
		string obj_name = ob.name;

		// Slot clicks and genenter go straight to QiangHua_OnClick. btn_back is routed below,
		// because its meaning depends on which view is open.
		if (obj_name.Contains("Item_") || obj_name.Equals("genenter"))
		{
			QiangHua_OnClick(ob);
			return;
		}
		switch (obj_name)
		{
			case "btn_back":  //返回

				// On the main view, back leaves to the scene saved by InitDizi; on the list view
				// it returns to the main view.
				if (WuJiang_Main.activeSelf)
				{
					if (toSceneObj == "DQ_ZhenRong_UI")
					{ //落阵
						ZhenRongBehaviour.isFromHuobanLevelUp = true;
					}
					toSceneView(toSceneObj, false);
				}
				else
				{
					QiangHua_OnClick(ob);
				}
				break;

			case "qh_btn1": //确定
				// Checks the preview built by the last selection change against the player level
				// before sending.
				if (Utils.str2Int(new_Dizi.GenLevel) > getLevel())
				{
					showToast("等级不能超过主角等级!", 2.0f);
					return;
				}
				if (selGen_List.Count == 0)
				{
					showToast("请选择卡片", 2.0f);
					return;
				}

				StopPlayLvChangeAnim();

				StringBuilder sbf = new StringBuilder();

				// Joins the selected goods ids with commas. For example, indexes [0, 5] with the
				// stocks traced at getGoodsIdByIndex send "4114,4019".
				for (int i = 0, length = selGen_List.Count; i < length; ++i)
				{
					if (i != length - 1)
					{
						sbf.Append(getGoodsIdByIndex(selGen_List[i]) + ",");
					}
					else
					{
						sbf.Append(getGoodsIdByIndex(selGen_List[i]));
					}
				}
				SendWCF_QH(m_Dizi.ID, sbf.ToString(), false);
				break;

			case "qh_btn2":  //自动选择
				if (getTotalCount <= 0)
				{
					showToast("暂无可消耗卡片!");
					return;
				}
				AutoAdd_Gen();
				break;

			case "qh_btn3":  //快速选择
				if (getTotalCount <= 0)
				{
					showToast("暂无可消耗卡片!");
					return;
				}
				FastAutoAdd_Gen();
				break;
		}
	}

	/// <summary>
	/// Requires VIP level 1 or higher. It walks indexes from the last one down, so the 4019 band is
	/// taken first, and it stops at the first item that would pass leftExp. There is no five-item
	/// cap here, and the picks are sent as "id*count" pairs after the player confirms a dialog.
	/// </summary>
	private void FastAutoAdd_Gen()
	{

		if (getVip() < 1)
		{
			showToast("快速选择选择Vip1开放！");
			return;
		}

		togexp = 0;
		tognum = 0;
		selGen_List.Clear();       //把 选择的Toggle集合清空
		ComeBackStaus();   //将框框背景复原
		int exp_temp;

		// leftExp is the room between the hero's cumulative experience and the total that
		// GetSumExpDizi gives for the player's level plus HeroNextEXP(1, level) minus one.
		int totalLevelExp = Utils.GetSumExpDizi(Utils.str2Int(m_Dizi.GenLevel), Utils.str2Int(m_Dizi.GenEXP));
		int MaxExp = Utils.GetSumExpDizi(getLevel(), Utils.HeroNextEXP(1, getLevel()) - 1);
		int leftExp = MaxExp - totalLevelExp;

		Dictionary<string, int> _dic_goods = new Dictionary<string, int>();

		for (int i = getTotalCount - 1; i >= 0; i--)
		{
			string goodsId = getGoodsIdByIndex(i);
			exp_temp = getAddExpByGoodsId(goodsId);

			if (togexp + exp_temp > leftExp)
			{
				break;
			}

			if (!_dic_goods.ContainsKey(goodsId))
			{
				_dic_goods.Add(goodsId, 0);
			}
			// Counts picks per goods id. For example, two 4019 picks and one 4020 pick become
			// "4019*2,4020*1" in shengjiStr.
			_dic_goods[goodsId]++;

			selGen_List.Add(i);
			togexp += exp_temp;
			tognum++;
		}
		if (selGen_List.Count == 0)
		{
			showToast("此英雄已达到主角等级，暂不需要升级！");
			return;
		}

		int index = 0;

		string msg = "        本次升级消耗:\n";
		string shengjiStr = string.Empty;
		foreach (KeyValuePair<string, int> goods in _dic_goods)
		{
			msg += "        ";
			if (index != _dic_goods.Count - 1)
			{
				msg += DBData.Goods_Dics[goods.Key].name + "[ffff00]" + goods.Value + "[-]个\n";
				shengjiStr += goods.Key + "*" + goods.Value + ",";
			}
			else
			{
				msg += DBData.Goods_Dics[goods.Key].name + "[ffff00]" + goods.Value + "[-]个";
				shengjiStr += goods.Key + "*" + goods.Value;
			}
			++index;
		}
		TiLiBuZuBehaviour tilibuzu = showDialog("CXL_TiLiBuZu").GetComponent<TiLiBuZuBehaviour>();
		tilibuzu.init(BuZuType.FastEatTiaoZi, (data) =>
		{
			closeDlgDialog(null);   //关物品面板
			// "0" from the dialog means it was closed; the selection is discarded and nothing is
			// sent.
			if (data == "0")
			{   //关闭事件
				togexp = 0;
				tognum = 0;
				selGen_List.Clear();       //把 选择的Toggle集合清空
				StopPlayLvChangeAnim();
				return;
			}
			else
			{
				if (Utils.str2Int(new_Dizi.GenLevel) > getLevel())
				{
					showToast("等级不能超过主角等级!", 2.0f);
					return;
				}
				if (selGen_List.Count == 0)
				{
					showToast("请选择卡片", 2.0f);
					return;
				}
				else
				{
					StopPlayLvChangeAnim();
					// Sends the count-pair string with isNew set, which picks request code 11
					// instead of 5.
					SendWCF_QH(m_Dizi.ID, shengjiStr, true);
				}
			}
		}, msg);
		// Runs right after the dialog opens, so the level preview shows behind it.
		setJingYanValue();
	}


	/// <summary>
	/// Walks indexes upward, so the 4114 band comes first, and stops once five are picked. An item
	/// that would pass leftExp is skipped rather than ending the loop, so smaller items later in
	/// the order can still fit.
	/// </summary>
	private void AutoAdd_Gen()
	{
		togexp = 0;
		tognum = 0;
		selGen_List.Clear();       //把 选择的Toggle集合清空
		int exp_temp;

		int totalLevelExp = Utils.GetSumExpDizi(Utils.str2Int(m_Dizi.GenLevel), Utils.str2Int(m_Dizi.GenEXP));
		int MaxExp = Utils.GetSumExpDizi(getLevel(), Utils.HeroNextEXP(1, getLevel()) - 1);
		int leftExp = MaxExp - totalLevelExp;

		for (int i = 0, length = getTotalCount; i < length; ++i)
		{
			if (selGen_List.Count > 4) 
			{
				break;
			}
			string goodsId = getGoodsIdByIndex(i);
			exp_temp = getAddExpByGoodsId(goodsId);

			if (togexp + exp_temp > leftExp)
			{
				continue;
			}
			selGen_List.Add(i); //添加选择集合
			togexp += exp_temp;
			tognum++;
		}
		if (selGen_List.Count == 0)
		{
			showToast("暂无合适的蟠桃可选！");
			return;
		}
		//刷新选择的Toggle的状态
		for (int i = 0; i < 5; ++i)
		{
			UISprite item_Icon = m_afw.MyGetComponentByName<UISprite>("Item_" + i);
			UISprite item_IconVal = item_Icon.transform.Find("gen_icon").GetComponent<UISprite>();
			if (selGen_List.Count > i)
			{
				item_IconVal.gameObject.SetActive(true);
				GoodsInfo goodinfo = DBData.Goods_Dics[getGoodsIdByIndex(selGen_List[i])];
				SetImage(item_IconVal, Good_IconAtlas, goodinfo.ImageID);
				item_Icon.transform.Find("tween").gameObject.SetActive(false);
			}
			else
			{
				item_IconVal.gameObject.SetActive(false);
				item_Icon.transform.Find("tween").gameObject.SetActive(true);
			}
		}

		// Both labels show the selected experience.
		jingyan.text = yinliang.text = togexp.ToString();
		setJingYanValue();
	}

	private void WuJiangFunc()
	{
		string[] param = { "2" };
		m_type = 2;
		showProcess();
		SendWCFRequest(WujiangInfo, 2, int.Parse(getGroupId()), getMacAddress(), param);
	}

	private void GoodInfoFunc()
	{
		showProcess();
		m_type = 3;
		SendWCFRequest(7, 1, getGroupIdInt(), getMacAddress(), null);
	}

	/// <summary>
	/// 武将强化  强化主角 第一个参数为被强化的将领ID,第二个参数为，强化道具的列表，以逗号分隔.
	/// </summary>
	private void SendWCF_QH(string GenID, string ConsumeGen, bool isNew = false)
	{
		string[] param = { GenID, ConsumeGen };
		m_type = 1;
		SendWCFRequest(2, isNew ? 11 : 5, Utils.str2Int(getGroupId()), getMacAddress(), param);
		showProcess();
	}

	//将框框背景复原
	void ComeBackStaus()
	{
		KuangKuangComeBack();
		yinliang.text = jingyan.text = "0";
		tognum = 0;
		togexp = 0;
	}

	private void KuangKuangComeBack()
	{
		for (int i = 0; i < 5; ++i)
		{
			UISprite item_Icon_main = m_afw.MyGetComponentByName<UISprite>("Item_" + i);
			UISprite item_Icon = item_Icon_main.transform.Find("gen_icon").GetComponent<UISprite>();
			item_Icon.gameObject.SetActive(false);
			item_Icon_main.transform.Find("tween").gameObject.SetActive(true);
			TweenAlpha ta = TweenAlpha.Begin(item_Icon_main.transform.Find("tween").gameObject, 0.8f, 1f);
			ta.from = 0f;
			ta.to = 1f;
			ta.style = UITweener.Style.PingPong;
			ta.PlayForward();
		}
	}

	/// <summary>
	/// On a strengthening reply, locks input and keeps the result. Nothing is applied yet: the data
	/// is written only when the animation chain ends in OnOver.
	/// </summary>
	protected override void busiFinish(List<string> result)
	{
		switch (m_type)
		{
			case SendWCF_QHs:
				lockEvent();
				upLevelup_result = result;
				playLevelUpAnim();
				break;

		}

	}
	List<string> upLevelup_result;

	/// <summary>
	/// Deducts one of each selected goods id from local stock, using per-id counts. It then copies
	/// the level, experience, next-level experience and the five stats from result entries 2 to 9
	/// into m_Dizi, redraws the view and saves the hero. This needs selGen_List intact, so it must
	/// run before anything clears the selection.
	/// </summary>
	private void UpdateLevelUpValue(List<string> result)
	{
		Dictionary<string, int> _dic_goods = new Dictionary<string, int>();
		//1、处理选中的item，并且修改本地数据库
		foreach (int index in selGen_List)
		{
			string goodsId = getGoodsIdByIndex(index);
			if (!_dic_goods.ContainsKey(goodsId))
			{
				_dic_goods.Add(goodsId, 0);
			}
			_dic_goods[goodsId]++;
		}

		foreach (var item in _dic_goods)
		{
			GoodsHelper.UpDateGoodsByChangeNum(item.Key, item.Value, false);
		}

		selGen_List.Clear();
		m_Dizi.GenLevel = result[2];
		m_Dizi.GenEXP = result[3];
		m_Dizi.GenNextEXP = result[4];
		m_Dizi.IHP = result[5];
		m_Dizi.IATT = result[6];
		m_Dizi.IDEF = result[7];
		m_Dizi.IMAG = result[8];
		m_Dizi.IFDEF = result[9];
		doThenLogic();
		Utils.OpenSkill(m_Dizi);
		DiziHelper.upDateDizi(m_Dizi);

		unlockEvent();
	}

	//播放武将升级动画
#region 人物升级
	bool changeFlag = false; //动画播放状态
	UILabel changelbl;  //用来改变
	int toLv;

	/// <summary>
	/// Named coroutines accept a single argument, so the label, old level, new level and duration
	/// arrive packed in an object array. The label then swaps between old and new level every two
	/// durations until changeFlag is cleared.
	/// </summary>
	IEnumerator _playLvChangeAnim(object value)
	{
		//----解包
		object[] values = value as object[];
		UILabel lbl = values[0] as UILabel;
		int oldLv = Utils.str2Int(values[1].ToString());
		int newLv = Utils.str2Int(values[2].ToString());
		float durtion = Utils.str2Float(values[3].ToString());
		//----
		lbl.text = "LV." + oldLv.ToString();
		bool showNewLv = true;//改变标识
		TweenAlpha ta = TweenAlpha.Begin(lbl.gameObject, durtion, 1.0f);
		ta.from = 0f;
		ta.to = 1f;
		ta.style = UITweener.Style.PingPong;
		ta.PlayForward();
		changeFlag = true;
		changelbl = lbl;
		toLv = newLv;
		while (changeFlag)
		{
			yield return new WaitForSeconds(2 * durtion);
			if (showNewLv)
			{
				lbl.text = "LV." + newLv.ToString();
			}
			else
			{
				lbl.text = "LV." + oldLv.ToString();
			}
			showNewLv = !showNewLv;
		}
	}

	/// <summary>
	/// Clears the flag and stops any running instance by name before restarting, so only one
	/// flasher drives the label.
	/// </summary>
	void StartPlayLvChangeAnim(UILabel lbl, int oldLv, int newLv, float durtion)
	{
		changeFlag = false;
		StopCoroutine("_playLvChangeAnim");
		StartCoroutine("_playLvChangeAnim", new object[] { lbl, oldLv, newLv, durtion });
	}

	/// <summary>
	/// Does nothing unless a flash is running. Otherwise it stops the alpha tween, restores full
	/// alpha, hides the stat gains and shows the real level again.
	/// </summary>
	void StopPlayLvChangeAnim()
	{
		if (changeFlag)
		{
			changeFlag = false;
			changelbl.gameObject.GetComponent<TweenAlpha>().enabled = false;
			changelbl.alpha = 1f;
			nowinfo.SetActive(false);
			Gen_Lv.text = "LV." + m_Dizi.GenLevel;
			StopCoroutine("_playLvChangeAnim");
		}
	}
#endregion

	/// <summary>
	/// Flies a copy of each of up to five selected icons to end_pos. Only the first copy's
	/// completion starts the sj_anim_2 frame animation, which later drives the experience bar.
	/// </summary>
	private void playLevelUpAnim()
	{
		UITexture anim_Tx = m_afw.MyGetComponentByName<UITexture>("anim_Tx");
		Transform obj_end = m_afw.MyGetComponentByName<Transform>("end_pos");
		GameObject mv_anim = transform.Find("Anim_icon").gameObject;
		SoundBehaviour.PlayOneShotMusic(MusicState.TUNKAUP);
		for (int i = 0; i < selGen_List.Count; ++i)
		{
			if (i >= 5) break;
			UISprite item_Icon = m_afw.MyGetComponentByName<UISprite>("Item_" + i);
			GameObject obj_MoV = NGUITools.AddChild(item_Icon.gameObject, mv_anim);
			SetImage(obj_MoV.transform.Find("icon").GetComponent<UISprite>(), Good_IconAtlas, getGoodsIdByIndex(selGen_List[i]));
			if (i == 0)
			{
				StartCoroutine(_playHuoBanSJAnim(obj_MoV, obj_end.position, delegate
				{
					anim_Tx.transform.localPosition = new Vector3(10f, -10f, 0f);
					anim_Tx.transform.localScale = Vector3.one * 1.5f;
					playAmin(anim_Tx.gameObject, "sj_anim_2", true, false, 1);

				}));
			}
			else
			{
				StartCoroutine(_playHuoBanSJAnim(obj_MoV, obj_end.position));
			}
		}

		KuangKuangComeBack();
		StopPlayLvChangeAnim();

	}


	/// <summary>
	/// With duration 0.15 s: scale and lift for 0.15 s, then wait 0.3 s, then swap the frame and
	/// start a 0.75 s move. The callback and the destroy happen 0.45 s after the move starts.
	/// </summary>
	private IEnumerator _playHuoBanSJAnim(GameObject move_obj, Vector3 end_v3, PublicFuntion.CallGetNull mCall = null)
	{
		float durtion = 0.15f;
		//1、设置显示，添加数据
		move_obj.SetActive(true);
		UITexture anim_tx = move_obj.GetComponent<UITexture>();
		GameObject icon = move_obj.transform.Find("icon").gameObject;
		anim_tx.mainTexture = (Texture)Resources.Load("S_Images/skill_anim/sj_anim_1/1");
		//2、播放效果
		TweenScale.Begin(icon, 1f * durtion, Vector3.one * 1.15f);
		TweenPosition.Begin(icon, 1f * durtion, Vector3.up * 25);
		yield return new WaitForSeconds(durtion * 2f);

		icon.SetActive(false);
		anim_tx.mainTexture = (Texture)Resources.Load("S_Images/skill_anim/sj_anim_1/2");
		anim_tx.transform.localScale = Vector3.one * 0.8f;
		iTween.MoveTo(move_obj, iTween.Hash("x", end_v3.x, "y", end_v3.y, "time", durtion * 5f));
		yield return new WaitForSeconds(durtion * 3f);

		//4、发送通知
		if (mCall != null) mCall();
		//5、删除
		Destroy(move_obj);
	}

	/// <summary>
	/// Plays the frames in S_Images/skill_anim/&lt;Anim_id&gt; at 15 fps. The frame callback is
	/// attached only if none is set yet; playLevelUpAnim passes 1 for the frame count.
	/// </summary>
	private void playAmin(GameObject anim_obj, string Anim_id, bool IsNeedNotifyEnd = true, bool IsNeedRote = false, int DoSomeTingFrameCount = 2)
	{
		anim_obj.SetActive(true);
		AminTexturePlay mAmin = anim_obj.GetComponent<AminTexturePlay>();
		mAmin.Location = anim_obj.transform.localPosition;
		mAmin.IsNeedNotifyEnd = IsNeedNotifyEnd;
		mAmin.IsNeedRote = IsNeedRote;
		mAmin.Texture2Ds = Resources.LoadAll<Texture2D>("S_Images/skill_anim/" + Anim_id);
		mAmin.FramePerSecond = 15;
		mAmin.DoSomeTingFrameCount = DoSomeTingFrameCount; //第2帧加经验
		mAmin.IsOnePic = false;
		if (mAmin.whenOnFrameDoSomeTing == null)
			mAmin.whenOnFrameDoSomeTing = whenOnFrameDoSomeTing;
		mAmin.playAnim();
	}

	#region 经验条动画
	/// <summary>
	/// Sets the bar to the pre-upgrade experience, then tweens it toward that value plus togexp.
	/// </summary>
	private void whenOnFrameDoSomeTing()
	{
		int now_exp = Utils.str2Int(m_Dizi.GenEXP);
		int max_exp = Utils.str2Int(m_Dizi.GenNextEXP);
		GenExp.fillAmount = now_exp * 1f / max_exp;
		setAddExp(now_exp, now_exp + togexp, max_exp);
	}

	int addMaxExp;   //武将升级，需要经验条加经验，递增的最大数
	int residueExp;  //剩余的可添加的满级的经验
	/// <summary>
	/// addMaxExp is set only while it is zero; every segment's duration is then its share of that
	/// total. For example, current 200, togexp 1000 and max 800 give addMaxExp 1000, a first
	/// segment to 800 lasting 0.6, and a residue of 400 for OnOver.
	/// </summary>
	public void setAddExp(int curExp, int toExp, int max, float delay = 0)
	{
		//1、设置最大值
		if (addMaxExp == 0) addMaxExp = toExp - curExp; //得到最大的
		float timecoff = 0;
		if (toExp > max)
		{
			residueExp = toExp - max; //剩余可增加经验
			toExp = max;
			timecoff = (float)(toExp - curExp) / addMaxExp;
		}
		else
		{
			timecoff = (float)(toExp - curExp) / addMaxExp;
			residueExp = 0;
		}
		float toprogress = toExp * 1f / max;
		TweenGkWin twg = TweenGkWin.Begin(GenExp, toprogress, curExp, toExp, max, timecoff);
		twg.setData(null);
		twg.delay = delay;
		twg.onFinished.Clear();
		twg.onFinished.Add(new EventDelegate(OnOver));
	}

	/// <summary>
	/// While a residue is left, raises the level by one, empties the bar and tweens the residue
	/// against the next level's requirement. When none is left, it applies the server result and
	/// shows tutorial step 26 if that step is the current one.
	/// </summary>
	public void OnOver()
	{
		if (residueExp > 0)
		{//进度条，升级
			int lv = Utils.str2Int(m_Dizi.GenLevel);
			m_Dizi.GenLevel = (lv + 1).ToString();
			Gen_Lv.text = "LV." + m_Dizi.GenLevel;
			GenExp.fillAmount = 0;
			setAddExp(0, residueExp, Utils.HeroNextEXP(Utils.str2Int(m_Dizi.GenRank), lv + 1));
		}
		else
		{

			UpdateLevelUpValue(upLevelup_result);
			int gindex = XinShouYinDao.Instance.SelectIndex;
			if (gindex != 26) return;
			XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
		}
	}
	#endregion
}
