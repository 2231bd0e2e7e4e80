/*
 * Drives a multi-step challenge screen whose content all comes from server replies. Every request
 * method stores its kind in `type`, and the overridden busiFinish uses that value to pick the
 * handler for the reply. Start sends the begin request, and busiBeginInfo reads its flags to show
 * startview1 or to send a follow-up request for the views filled by initXuezhanView3, 4 or 5. Each
 * init method hides the sub-view held in current_xuezhan_view before it shows its own, and wires
 * its buttons to XuezhanView_ButtonClick, which dispatches by GameObject name. A fight result
 * arrives through busiPKFinshData; the button on the win or loss dialog starts the next request,
 * and isSameTime carries whether award info should follow an attribute pick.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransView1Behaviour : FightControlorBehaviour
{
	/// <summary>
	/// Request kinds. Each send overwrites type, so a reply is always read as the kind of the most
	/// recently sent request.
	/// </summary>
	const int TYPE_BEGIN = 0;

	const int TYPE_INSERTFIGHTRECORD=1;

	const int TYPE_GetFightPkInfo=2;

	const int TYPE_FightPK=3;

	const int TYPE_AddAttributeInfo=4;

	const int TYPE_GetAttribute=5;

	const int TYPE_AwardInfo=6;

	const int TYPE_GetAward=7;

	int type;

	Transform mTransform;

	string addPercent=string.Empty;

	string leftFightCount;

	int lastStarCount;

	/// <summary>
	/// Set when both an attribute pick and an award are pending. After a successful GetAttribute
	/// reply, it makes busiFinish request award info instead of fight info, and busiFinish clears
	/// it once used.
	/// </summary>
	bool isSameTime;

	GameObject current_xuezhan_view;
	GameObject Rank0;
	int openLevel;
	string[] jiangliInfo;
	/// <summary>
	/// Status and attribute type for the three startview4 slots. initXuezhanView4 fills them, and a
	/// btn_view4_N click reads them at index N-1.
	/// </summary>
	string[] view4_type_arrs=new string[3];
	string[] view4_status_arrs=new string[3];
	/// <summary>
	/// True only when the last startview5 reply carried a non-empty reward list. It decides whether
	/// the claim button claims the reward or just refreshes fight info.
	/// </summary>
	bool IsCanLingqu;
	void Awake() {
		// Caches the transform, because every init method looks up its sub-view under it.
		mTransform = transform;
	}

	// Use this for initialization
	void Start () {
			getBeginInfo ();
	}

	void OnEnable(){
		// A static callback is replaced on every enable, so the instance enabled most recently
		// owns it. When invoked, it hides this screen and shows the main instance UI.
		FuBenBehaviour.mCallBack = delegate(GameObject go) {
			this.gameObject.SetActive(false);
			TranscriptBehaviour.FuBen_Main_UI.SetActive(true);
		};
	}
	
	/// <summary>
	/// Fills startview1 from the begin reply. After the first two entries are dropped, entry 0 is
	/// "guarded;remaining;hp;attack[;fifth]" and entry 1 is "lastStars;percent". For example,
	/// "5;2;900;120" and "7;10%" give remaining "2", lastStarCount 7 and addPercent "10%".
	/// </summary>
	void initXuezhanView1(List<string> result)
	{
		if(current_xuezhan_view!=null)
		{
			current_xuezhan_view.SetActive (false);
		}
		
		current_xuezhan_view = mTransform.Find("startview1").gameObject;
		current_xuezhan_view.SetActive (true);
		UILabel left_UILabel = current_xuezhan_view.transform.Find("last_Label").GetComponent<UILabel>();
		
		UILabel hp_UILabel = current_xuezhan_view.transform.Find("buttom/Labelt/Label1/Label").GetComponent<UILabel>();
		
		UILabel attk_UILabel = current_xuezhan_view.transform.Find("buttom/Labelt/Label2/Label").GetComponent<UILabel>();
		
		UILabel wuxin_UILabel = current_xuezhan_view.transform.Find("buttom/Labelt/Label3/Label").GetComponent<UILabel>();

		UIEventListener.Get(current_xuezhan_view.transform.Find("buttom/startbtn").gameObject).onClick = this.XuezhanView_ButtonClick;

		UIEventListener.Get(current_xuezhan_view.transform.Find("buttom/rankbtn").gameObject).onClick = this.XuezhanView_ButtonClick;

		// Mutates the caller's list and shifts the payload to indexes 0 and 1. List.RemoveRange
		// throws if the list has fewer than two entries.
		result.RemoveRange (0, 2);
		
		string[] result1 = result [0].Split (';');
		
		string[] result2=result[1].Split(';');
		
		string left_count = result1[0];
		// Kept in fields because clickBloodBtn and initXuezhanView2 read them after this method
		// returns.
		leftFightCount = result1[1];
		string hp= result1[2];
		string attk = result1[3];
		lastStarCount = Utils.str2Int(result2[0]);
		addPercent = result2[1];
		
		left_UILabel.text = "已守卫"+left_count+ "场，  剩"+leftFightCount+"场机会";
		
		hp_UILabel.text = hp;
		attk_UILabel.text = attk;
		// The fifth field is optional. The value "0" shows a fixed text instead of the number.
		if (result1.Length == 5) {
			string wuxin=result1[4];
			if(wuxin.Equals("0"))
			{
				wuxin_UILabel.text="20开外";
			}
			else
			{
				wuxin_UILabel.text=wuxin;
			}
			
		}
	}
	/// <summary>
	/// Takes no reply and only shows lastStarCount and addPercent, so it is meaningful only after
	/// initXuezhanView1 has stored them.
	/// </summary>
	void initXuezhanView2()
	{
		if(current_xuezhan_view!=null)
		{
			current_xuezhan_view.SetActive (false);
		}
		current_xuezhan_view = mTransform.Find("startview2").gameObject;
		current_xuezhan_view.SetActive (true);
		UILabel lastStarLabel = current_xuezhan_view.transform.Find("top/Label").GetComponent<UILabel>();
		UILabel percentLabel = current_xuezhan_view.transform.Find("top/Sprite/Label").GetComponent<UILabel>();

		// Wires btn_add_1 to btn_add_4. Their click sends InsertFightRecord with the trailing
		// digit.
		for (int i=1; i<5; i++) {
			UIEventListener.Get(current_xuezhan_view.transform.Find("buttom/btns2/btn_add_"+i).gameObject).onClick = this.XuezhanView_ButtonClick;
		}

		string temp="您上次单场守卫最高得星{0}，可提前为一项属性";
		lastStarLabel.text = string.Format(temp,lastStarCount);
		percentLabel.text=addPercent;
	}
	
	/// <summary>
	/// Fills startview3. After the first two entries are dropped, entry 0 holds three
	/// "leftvright,foeId" items and entry 1 holds at least ten ';' fields.
	/// </summary>
	void initXuezhanView3(List<string> result)
	{
		if(current_xuezhan_view!=null)
		{
			current_xuezhan_view.SetActive (false);
		}
		
		current_xuezhan_view = mTransform.Find("startview3").gameObject;
		current_xuezhan_view.SetActive (true);
		Transform current_transform = current_xuezhan_view.transform;

		result.RemoveRange (0, 2);
		
		string[] result1 = result [0].Split (';');
		
		string[] result2=result[1].Split(';');

		UILabel cur_skillstarLabel = current_transform.Find("top/Sprite/StartMessage/num").GetComponent<UILabel>();
		UILabel open_levelLabel=current_transform.Find("top/open_level/open_level_lbl").GetComponent<UILabel>();
		UILabel cur_startLabel=current_transform.Find("top/Sprite/Star/num").GetComponent<UILabel>();
		UILabel cur_leftnumLabel=current_transform.Find("top/Sprite/residue/num").GetComponent<UILabel>();
		UILabel cur_awardLabel=current_transform.Find("top/Sprite/award/num").GetComponent<UILabel>();
		
		UILabel cur_hpLabel=current_transform.Find("buttom/Spritebtm/Sprite1/Label").GetComponent<UILabel>();
		UILabel cur_atkLabel=current_transform.Find("buttom/Spritebtm/Sprite2/Label").GetComponent<UILabel>();
		UILabel cur_quickLabel=current_transform.Find("buttom/Spritebtm/Sprite3/Label").GetComponent<UILabel>();
		UILabel cur_wuxinLabel=current_transform.Find("buttom/Spritebtm/Sprite4/Label").GetComponent<UILabel>();
		
		UILabel cur_rankLabel=current_transform.Find("buttom/Spritebtm/Label/max_label").GetComponent<UILabel>();
		UILabel cur_startnumLabel=current_transform.Find("buttom/Spritebtm/Label/star_label").GetComponent<UILabel>();


		UIEventListener.Get (current_transform.Find("buttom/Spritebtm/paihang_btn").gameObject).onClick = this.XuezhanView_ButtonClick;
		
		for (int i=1; i<=3; i++) {
			Transform item_transform = current_transform.Find("top/view"+i);
			UILabel left_name = item_transform.Find("view_label/lbtop/left").GetComponent<UILabel>();
			UILabel right_name=item_transform.Find("view_label/lbtop/right").GetComponent<UILabel>();
			UISprite colorSprite=item_transform.Find("pic1/Sprite").GetComponent<UISprite>();

			UIEventListener.Get (item_transform.Find("pk_btn_"+i).gameObject).onClick = this.XuezhanView_ButtonClick;

			// For example, "AvB,12" sets the left name to "A" and the right name to "B", and takes
			// the sprite from Foe_Dics["12"].
			string[] temp=result1[i-1].Split(',');
			string[] names=temp[0].Split('v');
			left_name.text = names[0];
			right_name.text=names[1];
			colorSprite.spriteName=DBData.Foe_Dics[temp[1]].ImageID;
		}
		
		// The first field is shown twice and also parsed into openLevel, which
		// XuezhanView_ButtonClick uses to gate the pk buttons.
		cur_skillstarLabel.text = result2[0];
		open_levelLabel.text=result2[0];
		openLevel=Utils.str2Int(result2[0]);
		cur_startLabel.text = result2[1];
		cur_leftnumLabel.text = result2[2];
		cur_awardLabel.text = result2[3];
		
		cur_hpLabel.text = result2[4]+"%";
		cur_atkLabel.text = result2[5]+"%";
		cur_quickLabel.text = result2[6]+"%";
		cur_wuxinLabel.text = result2[7]+"%";
		
		cur_rankLabel.text = result2[8];
		cur_startnumLabel.text = result2[9];
	}
	
	/// <summary>
	/// Fills startview4. Entry 1 after the drop holds three "status,attrType" slots, and entry 0
	/// holds the star counts and four percentages.
	/// </summary>
	void initXuezhanView4(List<string> result)
	{
		if(current_xuezhan_view!=null)
		{
			current_xuezhan_view.SetActive (false);
		}
		
		current_xuezhan_view = mTransform.Find("startview4").gameObject;
		current_xuezhan_view.SetActive (true);
		
		Transform current_transform = current_xuezhan_view.transform;

		result.RemoveRange (0, 2);
		
		string[] result1 = result [0].Split (';');
		
		string[] result2=result[1].Split(';');
		// With fewer than three slots there is nothing to choose. The view is already shown, so
		// the fight-info reply replaces it.
		if (result2.Length<3) {
			GetFightPkInfo();
			return;
		}

		UILabel cur_skillstarLabel = current_transform.Find("Spritemid/top/System_Message/StartMessage/num").GetComponent<UILabel>();	
		UILabel cur_startnumLabel=current_transform.Find("Spritemid/top/System_Message/StartMessage/starallnum").GetComponent<UILabel>();
		UILabel cur_startLabel=current_transform.Find("Spritemid/top/System_Message/StartMessage/starnum").GetComponent<UILabel>();
		UILabel cur_hpLabel=current_transform.Find("Spritebtm/Sprite1/Label").GetComponent<UILabel>();
		UILabel cur_atkLabel=current_transform.Find("Spritebtm/Sprite2/Label").GetComponent<UILabel>();
		UILabel cur_wuxinLabel=current_transform.Find("Spritebtm/Sprite3/Label").GetComponent<UILabel>();
		UILabel cur_quickLabel=current_transform.Find("Spritebtm/Sprite4/Label").GetComponent<UILabel>();


		
		
		for (int i=1; i<=3; i++) {
			
			Transform item_transform = current_transform.Find("Spritemid/addtype"+i);
			
			string[] temp=result2[i-1].Split(',');
			
			view4_status_arrs[i-1]=temp[0];
			view4_type_arrs[i-1]=temp[1];
			
			UISprite bg_typeSprite0=item_transform.Find("kk_bg/type").GetComponent<UISprite>();
			
			UISprite btn_view4 = item_transform.Find("btn_view4_"+i).GetComponent<UISprite>();
			UISprite btn_view4_Sprite = item_transform.Find("btn_view4_"+i+"/Sprite").GetComponent<UISprite>();
			// Resets the colour on every call, because an earlier call may have greyed this same
			// sprite.
			btn_view4_Sprite.color=Color.white;
			UILabel cur_LabelS=item_transform.Find("bg2/Label").GetComponent<UILabel>();
			UILabel cur_num=item_transform.Find("bg3/number").GetComponent<UILabel>();
			// Status "0" greys the button (105/255 ≈ 0.41 per channel) and disables its collider
			// so it cannot be clicked. Any other status re-enables it.
			if(temp[0].Equals("0"))
			{
				btn_view4.spriteName="btn_item_bg_gray";
				btn_view4_Sprite.color=new Color(105.0f/255, 105.0f/255, 105.0f/255);
				btn_view4.GetComponent<BoxCollider>().enabled=false;
			}
			else
			{
				btn_view4.spriteName="btn_item_bg";
				btn_view4.GetComponent<BoxCollider>().enabled=true;
			}
			
			bg_typeSprite0.spriteName=getAttributeImgID(temp[1]);
			
			// Resizes the sprite to its new image, because the image changes per slot.
			bg_typeSprite0.MakePixelPerfect();

			UIEventListener.Get (btn_view4.gameObject).onClick = this.XuezhanView_ButtonClick;
		}
		
		cur_skillstarLabel.text = result1[0];	
		cur_startnumLabel.text = result1[1];
		cur_startLabel.text = result1[2];
		
		cur_hpLabel.text = result1[3]+"%";
		cur_atkLabel.text = result1[4]+"%";
		cur_wuxinLabel.text = result1[5]+"%";
		cur_quickLabel.text = result1[6]+"%";
		
		
	}
	
	/// <summary>
	/// Maps parsed ids 1 to 4 to sprite names. Any other parsed value returns null.
	/// </summary>
	string getAttributeImgID(string id)
	{
		string retImgID=null;
		switch(Utils.str2Int(id))
		{
		case 1:
			retImgID="pic_xue";
			break;
		case 2:
			retImgID="pic_gong";
			break;
		case 3:
			retImgID="pic_fang";
			break;
		case 4:
			retImgID="pic_nei";
			break;
		}
		return retImgID;
	}

	/// <summary>
	/// Fills startview5 with the stage range, stars and a reward grid. It also sets IsCanLingqu,
	/// which sets the meaning of the claim button.
	/// </summary>
	void initXuezhanView5(List<string> result)
	{
		if(current_xuezhan_view!=null)
		{
			current_xuezhan_view.SetActive (false);
		}

		// Same lookup as mTransform.Find, made through this.transform.
		current_xuezhan_view = this.transform.transform.Find("startview5").gameObject;
		current_xuezhan_view.SetActive (true);

		Transform current_transform = current_xuezhan_view.transform;
		
		result.RemoveRange (0, 2);
		
		string[] result1 = result [0].Split (';');
		
		UILabel cur_skillstarLabel = current_transform.Find("top/fonttop2/Label/guan_Label").GetComponent<UILabel>();	
		UILabel cur_startLabel=current_transform.Find("top/fonttop2/Label/star").GetComponent<UILabel>();
		
		GameObject cur_noLabel = current_transform.Find("buttom/Sprite/noLabel").gameObject;
		GameObject cur_haveLabel = current_transform.Find("buttom/Sprite/Label").gameObject;

		// Shows a five-stage range ending at the given stage: "25" displays "21-25".
		cur_skillstarLabel.text=(Utils.str2Int(result1[0])-4)+"-"+result1[0];
		cur_startLabel.text = result1[1];
		
		GameObject cur_lingquBtn=current_transform.Find("buttom/view5_Button_lingqu").gameObject;
		UISprite bgSprite=cur_lingquBtn.transform.Find("Label").GetComponent<UISprite>();

		UIEventListener.Get (cur_lingquBtn).onClick = this.XuezhanView_ButtonClick;
		
		GameObject cur_jiangliGrid=current_transform.Find("buttom/Scroll View/grid").gameObject;

		GameObject cur_tempItem=current_transform.Find("item").gameObject;
		// A reward list is present only when a second entry exists, is non-empty and is not the
		// literal "null".
		if(result.Count>1&&result[1].Length>0&&!result[1].Equals("null"))
		{
			// Turns "id,num;id,num" into "id*num" items: "101,2;205,1" becomes "101*2;205*1", then
			// "101*2,205*1", then splits into two items.
			string[] items=result[1].Replace(",","*").Replace(";", ",").Split(',');
			jiangliInfo=items;
			bgSprite.spriteName="lingqujiangli";
			IsCanLingqu=true;
			Transform temp_transform=null;
			string itemName=string.Empty;
			int i=0;
			// Rows are named by Utils.getFourStrByZero(i) and reused when found. Otherwise a clone
			// is made from whatever cur_tempItem holds at that point: the template the first time,
			// the previous row after that.
			for(int n=items.Length;i<n;i++)
			{
				string[] itemInfo=items[i].Split('*');
				itemName=Utils.getFourStrByZero(i);
				temp_transform=cur_jiangliGrid.transform.Find(itemName);
				if(temp_transform!=null)
				{
					cur_tempItem=temp_transform.gameObject;
				}
				else
				{
					cur_tempItem=Object.Instantiate(cur_tempItem) as GameObject;
				}
				cur_tempItem.name=itemName;
				cur_tempItem.SetActive(true);
				addChildToParent(cur_jiangliGrid,cur_tempItem);
				addItemView5Value(cur_tempItem,itemInfo[0],itemInfo[1]);
			}
			// Continues i from the item count and hides every row beyond it, so rows from an
			// earlier, longer list stop showing.
			for(int n=cur_jiangliGrid.transform.childCount;i<n;i++)
			{
				itemName=Utils.getFourStrByZero(i);
				temp_transform=cur_jiangliGrid.transform.Find(itemName);
				temp_transform.gameObject.SetActive(false);
			}
			// Repositions the grid after rows are shown or hidden, so its layout matches the
			// visible rows.
			cur_jiangliGrid.GetComponent<UIGrid>().Reposition();
		}
		else
		{
			bgSprite.spriteName="zi_jixuchuangguan";
			IsCanLingqu=false;
		}
		cur_haveLabel.SetActive (IsCanLingqu);
		cur_noLabel.SetActive (!IsCanLingqu);
	}
	
	/// <summary>
	/// Resolves id and num through Utils.GetOrAddCommonInfo and picks the atlas and label from the
	/// type of the returned object. For QiangInfo, type 0 reads the skill base table, and any other
	/// type reads the equipment base table. If the object matches no type, the sprite and label are
	/// left as they were.
	/// </summary>
	void addItemView5Value(GameObject item,string id,string num, bool flag=false, string only_ID=null,string only_GenCodeID=null)
	{
		
		
		Transform current_transform = item.transform;
		UISprite cur_Sprite = current_transform.Find ("Sprite").GetComponent<UISprite> ();
		UILabel cur_Label = current_transform.Find ("Label").GetComponent<UILabel> ();
		
		object obj = Utils.GetOrAddCommonInfo(id,num,flag,only_ID,only_GenCodeID);
		
		if (obj is GoodsInfo) {
			GoodsInfo good = obj as GoodsInfo;
			SetImage (cur_Sprite, Good_IconAtlas, good.ImageID, false);
			cur_Label.text = good.name+"*"+num;
		} else if (obj is EquInfo) {
			EquInfo good = obj as EquInfo;
			SetImage (cur_Sprite, Equ_IconAtlas, good.EquID, false);
			cur_Label.text = good.EquName+"*"+num;
		} else if (obj is SkillInfo) {
			SkillInfo good = obj as SkillInfo;
			SetImage (cur_Sprite, Skill_IconAtlas, good.SkillID, false);
			cur_Label.text = good.SkillName+"*"+num;
		} else if (obj is Dizi) {
			Dizi good = obj as Dizi;
			SetImage (cur_Sprite, Gen_IconAtlas, good.ImageID, false);
			cur_Label.text = good.GenName+"*"+num;
		} else if (obj is QiangInfo) {
			QiangInfo good = obj as QiangInfo;
			if (good.type==0) {
				SkillInfo skill = DBData.Skill_Base_Dics[good.id];
				cur_Label.text = skill.SkillName+"碎片"+good.index+"*"+num;
				SetImage (cur_Sprite, Skill_IconAtlas, skill.SkillID, false);
			} else {
				EquInfo skill = DBData.Equ_Base_Dics[good.id];
				if(good.index==string.Empty)
					cur_Label.text = skill.EquName+"碎片"+good.index+"*"+num;
				else
					cur_Label.text = skill.EquName+"碎片"+good.index+"*"+num;
				SetImage (cur_Sprite, Equ_IconAtlas, skill.EquID, false);
			}
		}
	}

	void showJiangliDialog(){
		// Cleared first so a second click on the claim button refreshes instead of claiming again.
		// The dialog's callback then reloads fight info.
		IsCanLingqu=false;
		GameObject go = showDialog ("DQ_GoodsList_dialog", "Prefabs/",true);
		GoodListBehaviour goodList = go.GetComponent<GoodListBehaviour> ();
		goodList.IsLiBao = false;
		goodList.IsVipLiBao = false;
		goodList.mCall = delegate() {
			GetFightPkInfo();
		};
		goodList.showGoodDialog (jiangliInfo, true);
	}
	/// <summary>
	/// Reply dispatcher keyed on the type of the last send. The record, award and attribute replies
	/// act only when entry 0 is "1"; any other value does nothing.
	/// </summary>
	protected override void busiFinish (List<string> result)
	{
		switch (type) {
		case TYPE_BEGIN:
			busiBeginInfo(result);
			break;
		case TYPE_GetFightPkInfo:
			initXuezhanView3(result);
			break;
		case TYPE_AddAttributeInfo:
			initXuezhanView4(result);
			break;
		case TYPE_AwardInfo:
			initXuezhanView5(result);
			break;
		case TYPE_INSERTFIGHTRECORD:
			if(result[0].Equals("1"))
			{
				GetFightPkInfo();
			}
			break;
		case TYPE_FightPK:
			enterXuezhanPKView(PKInfoSAXHandler.getPKInfo(result));
			break;
		case TYPE_GetAward:
			if(result[0].Equals("1"))
			{
				showJiangliDialog();
			}
			break;
		case TYPE_GetAttribute:
			if(result[0].Equals("1"))
			{
				// The pending award is shown only after a successful attribute pick that was
				// flagged together with it; otherwise the player returns to fight info.
				if(isSameTime)
				{
					AwardInfo();
					isSameTime=false;
				}
				else
				{
					GetFightPkInfo();
				}
			}
			break;
		}
	}


	/// <summary>
	/// Every button wired by the init methods arrives here, and its GameObject name picks the
	/// action.
	/// </summary>
	void XuezhanView_ButtonClick(GameObject obj) {
		string name = obj.name;



		switch (name) {
		case "startbtn":
			clickBloodBtn();
			break;
		case "paihang_btn":
		case "rankbtn":
			{
				showDialog ("DQ_FuBen_Rank", "Prefabs/", true);
			}
			break;
		case "pk_btn_1":
		case "pk_btn_2":
		case "pk_btn_3":
			// openLevel comes from the last startview3 reply.
			if (getLevel () >= openLevel) {
				// Inverts the button index: pk_btn_1 sends "3" and pk_btn_3 sends "1".
				FightPK (4-Utils.str2Int(name.Split('_')[2])+string.Empty);
			} else {
				showToast ("本关" + openLevel + "级开放，请提升关卡等级！", null);
			}
			break;
		case "btn_view4_1":
		case "btn_view4_2":
		case "btn_view4_3":
			// btn_view4_2 gives pos 1. Only slots with status "1" send GetAttribute.
			int pos=Utils.str2Int(name.Split('_')[2])-1;
			if(view4_status_arrs[pos].Equals("1"))
			{
				GetAttribute(	view4_type_arrs[pos]);
			}
			break;
		case "btn_add_1":
		case "btn_add_2":
		case "btn_add_3":
		case "btn_add_4":
			InsertFightRecord(name.Split('_')[2]);
			break;
		case "view5_Button_lingqu":
			// With no reward pending, the button just reloads fight info.
			if(IsCanLingqu)
			{
				GetAward();
			}
			else
			{
				GetFightPkInfo();
			}
			break;
		case "Libao_close_btn":
		case "Libao_OK_btn":
			closeDlgDialog (null);
			GetFightPkInfo();
			break;
		}
	}
	/// <summary>
	/// No fights left gives a toast. A bonus other than "0%" opens startview2 to choose where it
	/// goes. Otherwise a record is inserted with type "0".
	/// </summary>
	void clickBloodBtn()
	{
		int playerLevel = getLevel ();
		if (leftFightCount.Equals ("0"))
		{
			showToast ("今天通天塔次数已用完！",null);
		} 
		else if (addPercent != null && !addPercent.Equals ("0%")) 
		{
			initXuezhanView2();			
		} 
		else 
		{
			InsertFightRecord("0");
		}

	}
	/// <summary>
	/// Entry 4 of the begin reply holds three flags. "1;…" requests fight info. "0;1;1" requests
	/// attribute info with isSameTime set. "0;1;0" requests award info. "0;0;1" requests attribute
	/// info alone. Anything else shows startview1 with the full reply.
	/// </summary>
	void busiBeginInfo(List<string> result)
	{
		string[] temp=result[4].Split(';');
		if(temp[0].Equals("1"))
		{
			GetFightPkInfo();
		}
		else if(temp[1].Equals("1"))
		{
			if(temp[2].Equals("1"))
			{
				AddAttributeInfo();
				// isSameTime is read only when the GetAttribute reply succeeds, so setting it
				// after the send still takes effect.
				isSameTime=true;
			}
			else
			{
				AwardInfo();
			}
		}
		else if(temp[2].Equals("1"))
		{
			AddAttributeInfo();
			isSameTime=false;
		}
		else
		{
			initXuezhanView1(result);
		}
	}
	//初始化接口
	void getBeginInfo()
	{
		// Every request sets type, shows the progress indicator and sends the pair (9, n) with
		// group id and MAC address. The eight methods use n from 1 to 8.
		type = TYPE_BEGIN;
		showProcess ();
		SendWCFRequest (9,1,getGroupIdInt (),getMacAddress ());
	}
	void GetFightPkInfo()
	{
		showProcess ();
		type = TYPE_GetFightPkInfo;
		SendWCFRequest (9,3,getGroupIdInt (),getMacAddress ());
	}
	//发对手信息
	void FightPK(string PkDiff)
	{
		type = TYPE_FightPK;
		showProcess ();
		SendWCFRequest (9,4,getGroupIdInt (),getMacAddress (),new string[]{PkDiff});
	}
	//插入次数
	void InsertFightRecord(string AddType)
	{
		type = TYPE_INSERTFIGHTRECORD;
		showProcess ();
		SendWCFRequest (9,2,getGroupIdInt (),getMacAddress (),new string[]{AddType});
	}
	//获得守卫中属性提升红色标签
	void AddAttributeInfo()
	{
		type = TYPE_AddAttributeInfo;
		showProcess ();
		SendWCFRequest (9,5,getGroupIdInt (),getMacAddress ());
	}
	//守卫中属性提升接口
	void GetAttribute(string AddType)
	{
		type = TYPE_GetAttribute;
		showProcess ();
		SendWCFRequest (9,6,getGroupIdInt (),getMacAddress (),new string[]{AddType});
	}
	//获得每日领取
	void AwardInfo()
	{
		type = TYPE_AwardInfo;
		showProcess ();
		SendWCFRequest (9,7,getGroupIdInt (),getMacAddress ());
	}
	//领取每日奖励
	void GetAward()
	{
		type = TYPE_GetAward;
		showProcess ();
		SendWCFRequest (9,8,getGroupIdInt (),getMacAddress ());
	}
	/// <summary>
	/// Override that receives the fight result and forwards it to the handler below.
	/// </summary>
	public override void busiPKFinshData (PKInfo pkinfo)
	{
		busiXuezhanPKFinshData (pkinfo);		
	}
	protected void busiXuezhanPKFinshData(PKInfo pkInfo)
	{

		// Field 0 is the star count, and "0" means a loss. Fields 2 to 4 fill the win texts, and
		// fields 3 and 4 also choose the next request.
		string[] data = pkInfo.GetInfo.Split (';');
		GameObject battleGo = showDialog ("CXL_Battle", "Prefabs/", true);
		BattleBehaviour battle = battleGo.GetComponentInChildren<BattleBehaviour> ();

		if (data [0].Equals ("0")) {

			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
			battle.Init (BattleType.Slt_Lost);
			BattleSltLost bsl=battle.GetData() as BattleSltLost;
			bsl.shiBaiText.text = "0x0";
			// After a loss, the button closes the dialog and restarts the whole flow with
			// getBeginInfo.
			GetEventListener (bsl._button.gameObject).onClick = (GameObject obj) => {
				closeDlgDialog (null);
				getBeginInfo ();
				SoundBehaviour.PlayBackgroundMusic(MusicState.ZHUUIBACKGROUND);
			};
			// The tip icons on the loss dialog navigate through OnTieShi.
			bsl.tieShiData.call=OnTieShi;
		} 
		else {

			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);
			battle.Init (BattleType.Slt_Win);
			
			// Starts the win dialog 1500 units above its place. A BattleWinAnim component is added
			// each time a win is shown.
			battle.transform.localPosition=Vector3.up*1500;
			battle.gameObject.AddComponent<BattleWinAnim>().PlayBattleWinAnim();
			BattleSltWin bsw = battle.GetData() as BattleSltWin;
			bsw.setStar (Utils.str2Int (data [0]));
			bsw.setGetStarText (data [2]);
			bsw.setShuXingText (data [3]);
			bsw.setJiangLiText (data [4]);
			GetEventListener (bsw._button.gameObject).onClick = (GameObject obj) => {
				SoundBehaviour.PlayBackgroundMusic(MusicState.ZHUUIBACKGROUND);
				closeDlgDialog (null);
				// Field 3 and field 4 both "0": attribute info with award to follow. Only field 3
				// "0": attribute info alone. Only field 4 "0": award info. Neither "0": fight
				// info.
				if (data [3].Equals ("0") && data [4].Equals ("0")) {
					AddAttributeInfo ();
					isSameTime = true;
				} else if (data [3].Equals ("0") && !data [4].Equals ("0")) {
					AddAttributeInfo ();
					isSameTime = false;
				} else if (!data [3].Equals ("0") && data [4].Equals ("0")) {
					AwardInfo ();
					isSameTime = false;
				} else {
					GetFightPkInfo ();
					isSameTime = false;
				}
				
			};
			
		}
	}
	/// <summary>
	/// Makes sure the tab bar is active, opens the scene matching the icon name and highlights a
	/// tab with a 0.6 second effect. An unmatched name only closes the dialog.
	/// </summary>
	void OnTieShi(GameObject go)
	{
		if(!TabControllerBehaviour.TabUI.activeInHierarchy)
		{
			TabControllerBehaviour.TabUI.SetActive(true);
		}
		TabControllerBehaviour tab =TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour>();
		switch(go.name)
		{
		case "icon_zhuangbeiqh":
			toSceneView("FH_zhuangbei");
			tab.setLightonTabIEnumerator(0,true,0.6f);
			break;
		case "icon_jineng":
			toSceneView("DQ_ZhenRong_UI");
			tab.setLightonTabIEnumerator(1,true,0.6f);
			break;
		case "icon_renwu":
			toSceneView("Zyx_huoban");
			tab.setLightonTabIEnumerator(0,true,0.6f);
			break;
		}
		closeDlgDialog (null);
		
	}
	void enterXuezhanPKView(PKInfo pkInfo)
	{		
		// A null PKInfo, for example when PKInfoSAXHandler cannot build one, only shows a toast
		// and leaves the current view as it is.
		if (pkInfo == null) {
			showToast ("数据错误！");
			return;
		}
		// The current sub-view is hidden only after the fight view has been entered.
		enterFightView(string.Empty,pkInfo, FightType.ISTONGTIANTA,false,false,false);
		
		if(current_xuezhan_view!=null)
		{
			current_xuezhan_view.SetActive (false);
		}
	}
}
