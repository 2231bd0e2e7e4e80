/*
 * Drives a two-tab task panel: tab 0 lists daily tasks and tab 1 lists growth tasks, both drawn
 * through seven reused rows under a LoopScrollView. Start builds the rows over several frames,
 * then asks the server for the daily list. Each request stores its kind in m_SendMsgState, and
 * busiFinish reads that to decide how to parse the reply. Replies fill m_DayTaskList or
 * m_GrowTaskList, and FreshListViewGrow copies the active tab's list into m_showList, sorts it and
 * redraws the rows by index. Clicking a row either claims its reward or jumps to the screen where
 * the task can be done, and tutorial steps from XinShouYinDao are shown at fixed points along the
 * way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShimenBehaviour : BaseMonoBehaviour
{
	/// <summary>
	/// Kind of request last sent. It must be set before each SendWCFRequest, because busiFinish
	/// switches on it to interpret the reply.
	/// </summary>
	private enum SendMsgState{
		GetDayTaskListMsg,
		GetGrowTaskListMsg,
		LingQuDayTask,
		LingQuDayReward,
		LingQuJifenReward,
		WanchengMsg,
		RefreshMsg,
		LingQuGrowReward,
		LingQuTili,
	}
	
	private List<TaskInfo> m_DayTaskList = new List<TaskInfo>(); //每日
	private List<TaskInfo> m_GrowTaskList = new List<TaskInfo>(); //成长
	/// <summary>
	/// Tasks currently drawn, in display order. Row names and m_SelectTaskIndex are indexes into
	/// this list, so it must match what the rows show.
	/// </summary>
	private List<TaskInfo> m_showList = new List<TaskInfo>();
	
	private TweenAnimation m_TweenAni_Grow;
	/// <summary>
	/// When true, the next FreshListViewGrow plays the grow tween once and clears the flag.
	/// </summary>
	private bool m_IsNeedToPlay_Grow = false;

    private GameObject popdialog;
	private GameObject grow_task;
    private UIScrollView growlistview;
    private UIGrid growgrid;
	private LoopScrollView growloopview;
	private UISprite big_icon;
	
	private SendMsgState m_SendMsgState;
	/// <summary>
	/// Index into m_showList of the row whose button was last clicked; setJinduValue updates that
	/// entry.
	/// </summary>
	private int          m_SelectTaskIndex;

	/// <summary>
	/// Set once a list has been fetched and cleared in OnDisable, so each activation of the panel
	/// loads fresh data once and then reuses it on tab switches.
	/// </summary>
	bool IsGetGrowTask = false;
	bool IsGetrRCTask = false;
	/// <summary>
	/// 0 selects the daily list, 1 the growth list; it also picks the claim request code and
	/// whether points are shown on rows.
	/// </summary>
	int sel_TabIndex = 0;

	GameObject tab0_tishi;
	GameObject tab1_tishi;
	/// <summary>
	/// Row and task chosen by the last claim or go click; busiFinish and setJinduValue act on these
	/// after the server or a dialog answers.
	/// </summary>
	GameObject sel_item;
	TaskInfo taskInfo;
	
	/// <summary>
	/// OnEnable runs before the Start coroutine has found the widgets, so the refresh in OnEnable
	/// is skipped until Start has built the view.
	/// </summary>
	bool m_IsFirstEnter = true;
	string itemname = "jierenwu_item";

	/// <summary>
	/// Waits for InitView to finish building the rows and loop view before requesting data, since
	/// FreshListViewGrow needs growloopview.
	/// </summary>
	IEnumerator Start ()
	{
		yield return StartCoroutine(InitView());
		GetDayTaskListInfo();
		m_IsFirstEnter = false;
	}

	void OnEnable()
	{
		// On later activations, hides the list and reloads the selected tab, whose cache flags
		// OnDisable has cleared.
		if(!m_IsFirstEnter)
		{
			growlistview.panel.alpha = 0;
			SetShimenPanel();
			setTishiStaus();
		}

		if(XinShouYinDao.Instance.SelectIndex == 66)
		{
			XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0.5f);
		}
	}

	/// <summary>
	/// Shows a tab's marker only when isNeedYindao is -1 and that tab has at least one claimable
	/// reward.
	/// </summary>
	void setTishiStaus(){

		
		tab0_tishi.SetActive(ApplicationData.MenPaiInfo.isNeedYindao == -1 && ApplicationData.MenPaiInfo.shimenKeLingqu > 0);
		tab1_tishi.SetActive(ApplicationData.MenPaiInfo.isNeedYindao == -1 && ApplicationData.MenPaiInfo.shimenKeGrowLingqu > 0);
	}
	
	/// <summary>
	/// Looks up widgets by scene path and routes the back button and both tabs to ButtonClick. The
	/// list panel starts fully transparent.
	/// </summary>
	void FindObj()
	{
		GameObject Button = GameObject.Find("DQ_titleBack/right_btn/btn_back").gameObject;
		GetEventListener(Button).onClick = ButtonClick;
		GameObject tab0 = GameObject.Find("DQ_titleBack/tab_obj/Tab_0");
		GameObject tab1 = GameObject.Find("DQ_titleBack/tab_obj/Tab_1");
		GetEventListener(tab0).onClick = ButtonClick;
		GetEventListener(tab1).onClick = ButtonClick;

		tab0_tishi = tab0.transform.Find("tishi").gameObject;
		tab1_tishi = tab1.transform.Find("tishi").gameObject;

		
		growlistview = GameObject.Find ("growlistview").GetComponent<UIScrollView>();
		growlistview.GetComponent<UIPanel>().alpha = 0;
		growgrid = growlistview.transform.FindChild("growgrid").GetComponent<UIGrid>();

		m_TweenAni_Grow = growgrid.GetComponent<TweenAnimation>();

		grow_task = GameObject.Find("grow_task_all");
		setTishiStaus();
	}
	
	/// <summary>
	/// Creates seven row prefabs, one per frame. Each row is named by its index ("0" to "6")
	/// because OnChangeItem and ButtonClick parse the row name as an index into m_showList. The
	/// LoopScrollView is added only after the rows exist, with this object and the OnChangeItem
	/// method name as its callback.
	/// </summary>
	IEnumerator InitView()
	{
		FindObj();
		yield return null;
		GameObject item = null;
		for (int i = 0; i<7; ++i)
		{
			item = (GameObject)Instantiate(Resources.Load("Prefabs/FH_jierenwu_item"));
			item.name = i.ToString();
				GetEventListener(item.transform.FindChild ("jieshou_btn").gameObject).onClick = ButtonClick;
				item.GetComponent<UIDragScrollView>().scrollView = growlistview;
			addChildToParent(growgrid.gameObject, item);
			yield return null;
		}
		growloopview = growgrid.gameObject.AddComponent<LoopScrollView>();
		growloopview.Init(gameObject, "OnChangeItem", UIWidget.Pivot.Center);
	}
	
	/// <summary>
	/// The row's name doubles as its data index; a name that is not a number, or one at or beyond
	/// m_showList.Count, breaks the lookup.
	/// </summary>
	private void OnChangeItem(GameObject go)
	{
		
		int dataIndex = int.Parse(go.name);
		AddGrowItem(go, dataIndex);
	}
	
	/// <summary>
	/// Fills one row from m_showList[index]. When NeedNum is above zero, progress is appended to
	/// the title: Content "Win battles", Jindu 2 and NeedNum 5 give "Win battles (2/5)". Points and
	/// their icon appear only on the daily tab.
	/// </summary>
	void AddGrowItem (GameObject obj, int index)
	{
		
		AutoFindWidget autoFind = AutoFindWidget.Get(obj);
		
				autoFind.setCallBack(ButtonClick);
				TaskInfo taskInfo = m_showList[index];
                UITexture sprite = obj.GetComponent<UITexture>();
			
				string stateStr;
				if(Utils.str2Int(taskInfo.NeedNum) > 0)
				{
					stateStr = taskInfo.Content+" ("+taskInfo.Jindu+"/"+taskInfo.NeedNum+")";
				}
				else
				{
					stateStr = m_showList[index].Content;
				}
				autoFind.MyGetComponentByName<UILabel>("renwu_title").text = stateStr;
                autoFind.MyGetComponentByName<UILabel>("jingyan_lbl").text = sel_TabIndex == 0? taskInfo.Integral.ToString():string.Empty;
				autoFind.MyGetComponentByName<UISprite>("exp_sprite").spriteName = sel_TabIndex == 0? "Task_13":string.Empty;
				autoFind.MyGetComponentByName<UILabel>("renwu_describe").text = taskInfo.Description;
				string[] itemArray = null;
                  // Only the first comma-separated reward is shown, split on '*' into id and
                  // count: a Reward of "phy*20,1001*1" shows "X20" and passes "phy" and "20" on.
                  autoFind.MyGetComponentByName<UILabel>("jiangli_right").text = "X" + (itemArray = taskInfo.Reward.Split(new char[] { ',' })[0].Split(new char[] { '*' }))[1];
                  addGetgoodsItemValue(autoFind.MyGetComponentByName<Transform>("Item").gameObject, itemArray[0], itemArray[1], false, null, null);
				
                  UISprite textLabel = autoFind.MyGetComponentByName<UISprite>("jieshou_text").GetComponent<UISprite>();
				// State "1" (claimable) shows the claim sprite on a gold background, and "0" shows
				// the go sprite on the plain one. Any other value leaves whatever the reused row
				// showed before.
				switch(taskInfo.State)
				{
				case "0":
						textLabel.spriteName = "btnzi_qianwang";
						sprite.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/item_bg") as Texture2D;
						break;
				case "1":
						  textLabel.spriteName = "btnzi_lingqu";
						  sprite.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/item_bg_jin") as Texture2D;
						break;
				}
	}


	#region 道具颜色
	//为道具添加题图，和相关属性值
	void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false,string only_ID = null,string only_GenCodeID = null)
	{
		// Draws one reward icon. Utils.GetOrAddCommonInfo resolves the id and count, and the
		// runtime type of the result picks the atlas, frame and fragment marker. The small icon is
		// found under the sibling "jiangli" node, and big_icon is kept in the field.
		Transform trans = item.transform;
		
		object obj = Utils.GetOrAddCommonInfo(id,num, flag, only_ID,only_GenCodeID);
		
		UISprite small_icon = trans.parent.FindChild("jiangli").FindChild("small_icon").GetComponent<UISprite>();
		big_icon =  trans.Find ("big_icon").GetComponent<UISprite>();
		GameObject suipian_icon = trans.Find ("suipian").gameObject;
		UISprite vip_kuang = trans.Find ("vip_kuang").GetComponent<UISprite>();
		UISprite kuang = trans.Find ("kuang").GetComponent<UISprite>();
		UISprite uisprite = big_icon;
		int width = 70;
		big_icon.height = width;
		uisprite.width = width;
		
		// The "phy" id is checked before any type test and gets a larger 78-pixel icon instead of
		// the default 70.
		if(id.Equals("phy"))
		{
			suipian_icon.SetActive(false);
			vip_kuang.gameObject.SetActive (false);
			SetImage (small_icon,Good_IconAtlas,id);
			SetImage (big_icon,Good_IconAtlas,id);
			UISprite wuphyuisprite = big_icon;
			width = 78;
			big_icon.height = width;
			wuphyuisprite.width = width;
		}
		else if(obj is GoodsInfo)
		{
			suipian_icon.SetActive(false);
			vip_kuang.gameObject.SetActive (false);
			GoodsInfo goodsInfo = obj as GoodsInfo;
			SetImage (small_icon,Good_IconAtlas,goodsInfo.ImageID);
			SetImage (big_icon,Good_IconAtlas,goodsInfo.ImageID);
			setEquKuangSprite(kuang,obj);
		}
		else if(obj is EquInfo)
		{
			EquInfo equInfo = obj as EquInfo;
			SetImage(small_icon,Equ_IconAtlas,equInfo.EquID);
			SetImage(big_icon,Equ_IconAtlas,equInfo.EquID);
			suipian_icon.SetActive(false);
			vip_kuang.gameObject.SetActive (false);
			setEquKuangSprite(kuang,obj);
		}
		else if(obj is EquDuanZaoInfo)
		{
			EquDuanZaoInfo equInfo = obj as EquDuanZaoInfo;
			// Forging results are drawn from the forge atlas using the produced equipment's grade
			// as the sprite name, with the frame taken from that equipment's base record.
			string grade = DBData.Equ_Base_Dics[equInfo.resultEquId].GEquLevel;
			suipian_icon.SetActive(false);
			vip_kuang.gameObject.SetActive (false);
			setEquKuangSprite(kuang,DBData.Equ_Base_Dics[equInfo.resultEquId]);
			SetImage(small_icon,Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"),grade);
			SetImage(big_icon,Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"),grade);
		}
		else if(obj is Dizi)
		{
			Dizi genInfo = obj as Dizi;
			SetImage (small_icon,Gen_IconAtlas,genInfo.ImageID);
			SetImage (big_icon,Gen_IconAtlas,genInfo.ImageID);
			suipian_icon.SetActive(false);
			kuang.gameObject.SetActive(false);
			vip_kuang.gameObject.SetActive (true);
			// Disciple frames depend on VIP status and rank: with getVip above zero, rank 3 gives
			// "vip_kuang_rank_3", otherwise "kuang_rank_3".
			if(getVip () > 0)
			{
				vip_kuang.spriteName = "vip_kuang_rank_"+genInfo.GenRank;
				UISprite uIspriteVipKuang = vip_kuang;
				width = 90;
				kuang.height = width;
				uIspriteVipKuang.width = width;
			}
			else
			{
				vip_kuang.spriteName = "kuang_rank_"+genInfo.GenRank;
				UISprite uIspriteVipKuang = vip_kuang;
				width = 85;
				kuang.height = width;
				uIspriteVipKuang.width = width;
			}
		}
		else if(obj is HunPoInfo)
		{
			// Soul items are drawn with the icon and rank frame of the disciple they belong to,
			// plus the fragment marker.
			HunPoInfo hunpoInfo = obj as HunPoInfo;
			Dizi hunpo_gen = DBData.Dizi_Base_Dics[hunpoInfo.SoulGenID];
			SetImage (small_icon,Gen_IconAtlas,hunpo_gen.ImageID);
			SetImage (big_icon,Gen_IconAtlas,hunpo_gen.ImageID);
			suipian_icon.SetActive(true);
			kuang.gameObject.SetActive (false);
			vip_kuang.gameObject.SetActive (true);
			if(getVip () > 0)
			{
				vip_kuang.spriteName = "vip_kuang_rank_"+hunpo_gen.GenRank;
				UISprite uIspriteVipKuang = vip_kuang;
				width = 90;
				kuang.height = width;
				uIspriteVipKuang.width = width;
			}
			else
			{
				vip_kuang.spriteName = "kuang_rank_"+hunpo_gen.GenRank;
				UISprite uIspriteVipKuang = vip_kuang;
				width = 85;
				kuang.height = width;
				uIspriteVipKuang.width = width;
			}
		}
		else if(obj is QiangInfo)
		{
			// This reward is drawn as the equipment with that id, with the fragment marker on.
			QiangInfo qiangInfo = obj as QiangInfo;
			EquInfo suipian = DBData.Equ_Base_Dics[qiangInfo.id];
			SetImage (small_icon,Equ_IconAtlas,suipian.EquID);
			SetImage (big_icon,Equ_IconAtlas,suipian.EquID);
			suipian_icon.SetActive(true);
			vip_kuang.gameObject.SetActive (false);
			setEquKuangSprite(kuang,suipian);
		}
		
		
	}
	#endregion

	/// <summary>
	/// Rebuilds m_showList from the selected tab's list and redraws the rows. The list is sorted by
	/// State in descending string order, so claimable "1" tasks come before "0" tasks.
	/// </summary>
	void FreshListViewGrow()
	{
		m_showList.Clear();
        switch (sel_TabIndex)
        {
				case 0:	m_showList.AddRange(m_DayTaskList);
                        break;
				case 1: m_showList.AddRange(m_GrowTaskList);
                        break;
        }

		m_showList.Sort((info1,info2) => {
			return info2.State.CompareTo(info1.State);
		});

		// Tutorial step 43 swaps task "4" to the top; an index of 0 (already first) or -1 (absent)
		// leaves the list unchanged. Step 67 instead sorts so task "745" comes first.
		if(XinShouYinDao.Instance.SelectIndex == 43){
			int index = m_showList.FindIndex((info) => info.ID.Equals("4"));
			if(index > 0){
				TaskInfo info = m_showList[index];
				m_showList[index] = m_showList[0];
				m_showList[0] = info;
			}
		}else if(XinShouYinDao.Instance.SelectIndex == 67){
			m_showList.Sort((info1,info2) => {
				int value = 0;
				if(info1.ID.Equals("745") && !info2.ID.Equals("745")){
					value = -1;
				}else if(info2.ID.Equals("745") && !info1.ID.Equals("745")){
					value = 1;
				}
				return value;
			});
		}

        // Tells the loop view how many items exist, then fills the rows it returns; rows past the
        // item count keep their old contents.
        growloopview.UpdateList(m_showList.Count);
		List<UIWidget> list = growloopview.GetList();
        for (int i = 0; i < list.Count; ++i)
        {
			   GameObject obj = list[i].gameObject;
                if (i < m_showList.Count) AddGrowItem(obj, i);
        }
		// Lays the grid out again and scrolls back to the start after the contents change.
		growlistview.GetComponentInChildren<UIGrid>().repositionNow = true;
		growlistview.GetComponentInChildren<UIGrid>().Reposition();
		growgrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();


		// After a data load the tween plays once, and tutorial steps 41, 51 and 67 are shown from
		// its finish callback. On other refreshes step 44 is shown at once.
		if(m_IsNeedToPlay_Grow)
		{
			m_TweenAni_Grow.Play(true,true);
			m_IsNeedToPlay_Grow = false;
			m_TweenAni_Grow.toFuntion = ()=>{
				switch(XinShouYinDao.Instance.SelectIndex)
				{
					case 41:
					case 51:
					case 67: 
						lockEvent();
						XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex,0);
						break;
				}

			};
		}else{
			switch(XinShouYinDao.Instance.SelectIndex)
			{
				case 44: 
					lockEvent();
					XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex,0);
					break;
			}
		}
	}

	/// <summary>
	/// Redraws from the cached daily list if it was fetched since the last enable; otherwise shows
	/// the progress indicator and requests it.
	/// </summary>
	void GetDayTaskListInfo()
	{
		if(IsGetrRCTask)
		{
			m_IsNeedToPlay_Grow = true;
			FreshListViewGrow();
			return;
		}
		showProcess();
		m_SendMsgState = SendMsgState.GetDayTaskListMsg;
		SendWCFRequest (15,9,Utils.str2Int(getGroupId()),getMacAddress(),null);
	}
	
	/// <summary>
	/// Always sends the request; SetShimenPanel checks IsGetGrowTask before calling this.
	/// </summary>
	void GetGrowTaskInfo()
	{
		showProcess();
		m_SendMsgState = SendMsgState.GetGrowTaskListMsg;
		SendWCFRequest (15,7,Utils.str2Int(getGroupId()),getMacAddress(),null);
	}
	
    /// <summary>
    /// Parses the growth reply a frame later, then redraws and hides the progress indicator.
    /// </summary>
    IEnumerator busiFinishGetGrowList(List<string> result)
    {
	    yield return null;
		GrowTaskSAXHandler handler = new GrowTaskSAXHandler(result);
		m_GrowTaskList = handler.GetList();
		FreshListViewGrow();
		closeProcess();
		yield return null;
    }

     /// <summary>
     /// Handles the server reply according to m_SendMsgState.
     /// </summary>
     protected override void busiFinish(List<string> result)
    {
        switch (m_SendMsgState)
        {
			case SendMsgState.GetDayTaskListMsg:
				m_DayTaskList.Clear();
				// Daily task lines start at index 2; each is "id;progress;state", which GetDayList
				// merges with the task's base record.
				for(int i = 2; i < result.Count;++i)
				{
					string[] richang = result[i].Split(new char[] { ';' });
					GetDayList(richang);
				}
				m_IsNeedToPlay_Grow = true;
				FreshListViewGrow();
				IsGetrRCTask = true;
				break;
			case SendMsgState.GetGrowTaskListMsg:
				m_IsNeedToPlay_Grow = true;
				StartCoroutine(busiFinishGetGrowList(result));
				IsGetGrowTask = true;
				break;
			case SendMsgState.LingQuTili:
				// result[3] is the new stamina total, and the gain is that minus the current
				// value: 120 against 60 shows "x60" and adds 60.
				int count = Utils.str2Int(result[3]) - getTili();
				showToast("恭喜获得体力x" + count);
				setTili(count,true);
				ApplicationData.MenPaiInfo.shimenKeLingqu--;
				m_DayTaskList.Remove(taskInfo);
				m_showList.Remove(taskInfo);
				FreshListViewGrow();
				setTishiStaus();
				break;
			case SendMsgState.LingQuGrowReward:
				// Opens the goods dialog for result[2] and gives it a callback that removes the
				// claimed task from its lists, lowers the tab's claimable count and redraws.
				GoodListBehaviour goodBehaviour = showDialog("DQ_GoodsList_dialog","Prefabs/",true).GetComponent<GoodListBehaviour>();
			    goodBehaviour.IsVipLiBao = false;
			    goodBehaviour.IsLiBao = false;
			    goodBehaviour.showGoodDialog(result[2],true);
			    goodBehaviour.mCall = delegate()
				{
					if(XinShouYinDao.Instance.SelectIndex == 69){
						lockEvent();
						XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex,0);
					}
					// On the daily tab the task's Integral is added as experience. A result[3]
					// containing ';' carries level-up data, with fields 0, 2 and 1 passed to the
					// level-up dialog in that order.
					if(sel_TabIndex == 0)
					{
						int old_Level = getLevel();
						Utils.addMenpaiExp(taskInfo.Integral, true);
						m_DayTaskList.Remove(taskInfo);
				        if(!result[3].Equals("null") && result[3].Contains(";"))
				        {
							string[] strs = result[3].Split(new char[] { ';' });
				          	ApplicationData.MenPaiInfo.groupDegree = strs[0];
				          	TweenLevelUpAnim tweenLevelup = showDialog("DQ_LevelUp_dialog","Prefabs/",true).GetComponent<TweenLevelUpAnim>();
				          	tweenLevelup.setDataValue(strs[0],strs[2],strs[1]);
				          	tweenLevelup.PlayLevelUpAnim();
				          	tweenLevelup.mCall = () =>{
								ShowQianWangDialog(getLevel());
				          	};
				        }
				        ApplicationData.MenPaiInfo.shimenKeLingqu--;
					}
					else
					{
						m_GrowTaskList.Remove(taskInfo);
						ApplicationData.MenPaiInfo.shimenKeGrowLingqu--;
					}
					m_showList.Remove(taskInfo);
					FreshListViewGrow();
					setTishiStaus();
				};
				// Tutorial steps 42, 52 and 68 are shown half a second after the reward dialog
				// opens.
				switch(XinShouYinDao.Instance.SelectIndex)
				{
					case 42:
					case 52:
					case 68:
			        lockEvent();
					XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex,0.5f);
						break;
				}
               break;
        }
    }
	
	/// <summary>
	/// Id, progress and state come from the server line; description, content, points, reward, need
	/// count and type are copied from TaskHelper's base record for that id.
	/// </summary>
	void GetDayList (string[] richang)
	{
		TaskInfo temptaskInfo = new TaskInfo();
		temptaskInfo.ID = richang[0];
		temptaskInfo.Jindu = richang[1];
		temptaskInfo.State = richang[2];
		TaskInfo taskbaseInfo = TaskHelper.GetTaskBaseByID(temptaskInfo.ID);
		temptaskInfo.Description = taskbaseInfo.Description;
		temptaskInfo.Content = taskbaseInfo.Content;
		temptaskInfo.Integral = taskbaseInfo.Integral;
		temptaskInfo.Reward = taskbaseInfo.Reward;
		temptaskInfo.NeedNum = taskbaseInfo.NeedNum;
		temptaskInfo.Type = taskbaseInfo.Type;
		m_DayTaskList.Add(temptaskInfo);
	}

	
	/// <summary>
	/// Adds one to the selected task's progress and redraws its row. The task turns claimable when
	/// the new count equals NeedNum as a string, so "4" becomes "5" and matches a NeedNum of "5".
	/// </summary>
	void setJinduValue(){
		AutoFindWidget autoFind = AutoFindWidget.Get(sel_item);
				TaskInfo taskInfo = m_showList[m_SelectTaskIndex];
						UITexture sprite = sel_item.GetComponent<UITexture>();
						taskInfo.Jindu = (Utils.str2Int(taskInfo.Jindu) + 1)+"";
				autoFind.MyGetComponentByName<UILabel>("renwu_title").text = taskInfo.Content+" ("+taskInfo.Jindu+"/"+taskInfo.NeedNum+")";
						if(taskInfo.Jindu.Equals (taskInfo.NeedNum))
						{
							taskInfo.State = "1";
						}
                UISprite textLabel = autoFind.MyGetComponentByName<UISprite>("jieshou_text").GetComponent<UISprite>();
				switch(taskInfo.State)
				{
						 case "0":
						textLabel.spriteName = "btnzi_qianwang";
						sprite.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/item_bg") as Texture2D;
						break;
				case "1":
						  textLabel.spriteName = "btnzi_lingqu";
						  sprite.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/item_bg_jin") as Texture2D;
						break;
				}
	}

	/// <summary>
	/// Clearing both flags makes the next activation fetch both lists again.
	/// </summary>
	void OnDisable()
	{
		IsGetGrowTask = false;
		IsGetrRCTask = false;
	}
	
	/// <summary>
	/// Sends the go button to where the task can be done. The choice comes from the task's base
	/// record: ISRC "1" or "2" selects a table of Type values, and a Type with no case does
	/// nothing.
	/// </summary>
	void QianWang(TaskInfo taskInfo)
	{
		TaskInfo temptaskInfo = TaskHelper.GetTaskBaseByID (taskInfo.ID);
		int type = Utils.str2Int(temptaskInfo.Type);
		if(temptaskInfo.ISRC.Equals("1"))
		{
		switch (type)
        {
            case 1://首次通过普通关卡
        	// Normal stage progress modulo 10000 gives the small-stage key, so 16028 looks up
        	// "6028". If the player's level is below that chapter's requirement, chapters from one
        	// below it down to 5001 are tried in turn, and the first allowed one is entered at its
        	// last stage. If none is allowed, the loop ends at 5000 and the game switches to tab
        	// 2.
        	string jingdu = ApplicationData.MenPaiInfo.putongGuankaJindu.ToString();
			string bigBarrierID = GuanKaBehaviour.SmallBarrierDics[(Utils.str2Int(jingdu)%10000).ToString()].BigBarrierID;
			int        needlevel = GuanKaBehaviour.BigBarrierData[bigBarrierID].NeedLevel;
					if (getLevel() < needlevel)
					{
						int checkLevelNewBarrier = Utils.str2Int(bigBarrierID) - 1;
						for (; checkLevelNewBarrier > 5000; checkLevelNewBarrier--)
						{
							needlevel = GuanKaBehaviour.BigBarrierData[checkLevelNewBarrier.ToString()].NeedLevel;

							if (getLevel() >= needlevel)
							{
								break;
							}
						}

						if (checkLevelNewBarrier < 5001)
						{ 
							TabControllerBehaviour.ToTabView(2);
							return;
						}
						else
						{
							bigBarrierID = checkLevelNewBarrier.ToString();
							jingdu = GuanKaBehaviour.SmallBarrierData[bigBarrierID][GuanKaBehaviour.SmallBarrierData[bigBarrierID].Count - 1].SmallBarrierID;
						}
					}
					GuanKaBehaviour.JumpGuanKa(jingdu,bigBarrierID);
			break;
			case 12://首次通过精英关卡
				if(ApplicationData.MenPaiInfo.JingYingJinDuDics.Count == 0 && ApplicationData.MenPaiInfo.putongGuankaJindu > 6028){
					jingdu = "16004";
				}

				// With no elite progress recorded, a toast is shown and nothing opens.
				if(ApplicationData.MenPaiInfo.JingYingJinDuDics.Count == 0){
					showToast("精英关卡还未开启！");
					return;
				}

			string bigbarrierID = "0";
			string smallBarrierID = "0";
			// Jumps to the elite stage reached in the chapter with the highest numeric id.
			foreach(KeyValuePair<string, string> pairString in ApplicationData.MenPaiInfo.JingYingJinDuDics){
				if(Utils.str2Int(pairString.Key) > Utils.str2Int(bigbarrierID)){
					bigbarrierID = pairString.Key;
					smallBarrierID = pairString.Value;
				}
			}
			GuanKaBehaviour.JumpGuanKa(smallBarrierID,bigbarrierID);
				break;
			case 2://参与竞技场
				BaseMonoBehaviour.toSceneView ("CXL_jingjichang");
				break;
			case 3://武将强化
				BaseMonoBehaviour.toSceneView ("FH_zhuangbei");
				break;
			case 4://阵型强化
				BaseMonoBehaviour.toSceneView ("DQ_ZhenRong_UI");
				break;
			case 16://日常普通副本
			case 17://日常普通副本
				case 18://日常普通副本
				case 19://日常普通副本
				case 20://日常普通副本
				
				BaseMonoBehaviour.toSceneView ("Zyx_FuBen_UI");
			break;
			case 6://学习技能
				BaseMonoBehaviour.toSceneView ("ZBH_ShangHui_UI");
			break;
			case 8://伙伴切磋
				HuoBanBehaviour.sel_index = 0;
				BaseMonoBehaviour.toSceneView ("Zyx_huoban");
				break;
			case 9://道具强化
				BaseMonoBehaviour.toSceneView ("FH_zhuangbei");
				break;
			case 10:
			// Types 10 and 11 open the shortage dialog for money or stamina. Its callback closes
			// the dialog and counts one step of progress through setJinduValue, which uses the row
			// chosen in ButtonClick.
			TiLiBuZuBehaviour budateli = showDialog ("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
		    budateli.init(BuZuType.YaoQian,(data)=>{
				closeDlgDialog();
				setJinduValue();
			}, string.Empty);
				break;
			case 11:
	      	TiLiBuZuBehaviour buzu = showDialog ("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
		    buzu.init(BuZuType.Tili,(data)=>{
				closeDlgDialog();
				setJinduValue();
			}, string.Empty);
				break;
		}
		}
		else if(temptaskInfo.ISRC.Equals("2"))
		{
			switch (type)
			{
				case 1://日常金币副本
				case 2://日常金币副本
					// For these types NeedNum holds the target stage id, and the jump happens only
					// if EquGetBehaviour reports that stage as open.
					string jingdu = temptaskInfo.NeedNum;
					string bigBarrierID = GuanKaBehaviour.SmallBarrierDics[(Utils.str2Int(jingdu)%10000).ToString()].BigBarrierID;

					if(!EquGetBehaviour.justGuankaOpen(jingdu,bigBarrierID)){
						showToast("该关卡还未开启！");
						return;
					}

					GuanKaBehaviour.JumpGuanKa(jingdu,bigBarrierID);
					break;
				case 3://超级远征
					// Uses the same level fallback as the normal-stage case above.
					jingdu = ApplicationData.MenPaiInfo.putongGuankaJindu.ToString();
					bigBarrierID = GuanKaBehaviour.SmallBarrierDics[(Utils.str2Int(jingdu)%10000).ToString()].BigBarrierID;
					int needlevel = GuanKaBehaviour.BigBarrierData[bigBarrierID].NeedLevel;
					if (getLevel() < needlevel)
					{
						int checkLevelNewBarrier = Utils.str2Int(bigBarrierID) - 1;
						for (; checkLevelNewBarrier > 5000; checkLevelNewBarrier--)
						{
							needlevel = GuanKaBehaviour.BigBarrierData[checkLevelNewBarrier.ToString()].NeedLevel;

							if (getLevel() >= needlevel)
							{
								break;
							}
						}
						
						if (checkLevelNewBarrier < 5001)
						{
							TabControllerBehaviour.ToTabView(2);
							return;
						}
						else
						{
							bigBarrierID = checkLevelNewBarrier.ToString();
							jingdu = GuanKaBehaviour.SmallBarrierData[bigBarrierID][GuanKaBehaviour.SmallBarrierData[bigBarrierID].Count - 1].SmallBarrierID;
						}
					}
					GuanKaBehaviour.JumpGuanKa(jingdu,bigBarrierID);
					break;
				case 4:HuoBanBehaviour.sel_index = 0;
					BaseMonoBehaviour.toSceneView ("Zyx_huoban");
					break;
				case 5://道具强化
					BaseMonoBehaviour.toSceneView ("ZBH_ShangHui_UI");
					break;
				case 6://阵法强化
					BaseMonoBehaviour.toSceneView ("DQ_ZhenRong_UI");
					break;


			}
		}
	}

	public void ButtonClick(GameObject obj)
    {
        string name = obj.name;
        switch (name)
        {
            case "btn_back":
				TabControllerBehaviour.ToTabView(0);
                break;
			case "jieshou_btn":
				// The clicked button's parent row is named by its data index, which selects the
				// task. Claimable tasks of type 13, 14 or 15 claim stamina. Other claimable tasks
				// send request 15 with 10 on the daily tab or 8 on the growth tab, plus the task
				// id. Tasks in state "0" go to QianWang.
				name = (sel_item = obj.transform.parent.gameObject).name;
				m_SelectTaskIndex = Utils.str2Int(name);
				   taskInfo = m_showList [m_SelectTaskIndex];
		
				if(taskInfo.State == "1")
				{
					if(taskInfo.Type.Equals("13") || taskInfo.Type.Equals("14") || taskInfo.Type.Equals("15"))
			          {
					sendLingquTiLiRequest();
			          }
			          else
			          {
			             showProcess();
                         m_SendMsgState = SendMsgState.LingQuGrowReward;
                         SendWCFRequest(15, sel_TabIndex == 0 ? 10 : 8, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { taskInfo.ID });
			          }
				}else if(taskInfo.State == "0")
				{
					QianWang(taskInfo);
				}
                break;
            case "Tab_0":
            case "Tab_1":
                // The tab index is the name's suffix ("Tab_1" gives 1); clicking the tab already
                // selected does nothing.
                int new_index = Utils.str2Int(name.Split(new char[]{'_'})[1]);
                if (new_index == sel_TabIndex) return;
                sel_TabIndex = new_index;
                SetShimenPanel();
                break;
            default :
                break;
        }
    }
	/// <summary>
	/// Marks the reply as a stamina claim so busiFinish reads result[3] as the new total.
	/// </summary>
	private void sendLingquTiLiRequest()
	{
		m_SendMsgState = SendMsgState.LingQuTili;
		SendWCFRequest(14, 7, getGroupIdInt(), getMacAddress(), null);
	}
	/// <summary>
	/// Tab 0 always goes through GetDayTaskListInfo, which checks its own cache. Tab 1 requests
	/// only when its list has not been fetched since the last enable, and otherwise redraws with
	/// the tween.
	/// </summary>
	void SetShimenPanel()
    {
        switch (sel_TabIndex)
        {
            case 0:
               GetDayTaskListInfo();
                break;
            case 1:
				if(!IsGetGrowTask)
				{
					GetGrowTaskInfo();
				}
				else
				{
					m_IsNeedToPlay_Grow = true;
					FreshListViewGrow();
				}
                break;
        }
    }
}
