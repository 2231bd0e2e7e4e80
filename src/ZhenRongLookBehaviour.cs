/*
 * Shows a read-only view of one group's lineup. SetGroupID sends a team request, and busiFinish
 * handles the reply: it builds the UI once, parses the members with their equipment, skills and
 * inner items, then fills a top strip of portrait buttons and a centre pager of large images.
 * freshView draws the member at the static select_index: skill and equipment slots, set effects,
 * stats, level, rank and the shard progress bar, or blank placeholders when the index is past the
 * end of the list. Clicking a top item scrolls the centre pager, and ending a centre drag scrolls
 * the top strip; both then update select_index, move the light_on highlight and call freshView.
 * Gen and select_index are public statics, and the skill upgrade dialog is handed Gen.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * 查看阵容
 */

public class ZhenRongLookBehaviour : BaseMonoBehaviour
{	
	/// <summary>
	/// Replaced by the shown member's skill array in freshView, which reads it by the same index as
	/// skill_objs.
	/// </summary>
	private SkillInfo[] skill_arrs = new SkillInfo[3];
	/// <summary>
	/// Slot order matches equTypeNames and equ_objs: 0 weapon through 9 necklace. freshView
	/// replaces it with the member's own array.
	/// </summary>
	private EquInfo[] equ_arrs = new EquInfo[10];

	private UnityEngine.Transform mCenter_tf;
	private Transform center_kuang_tf;
	private Transform mTransform;
	private GameObject bar_obj;
	private GameObject xgfn_obj;
	private GameObject ndZhengRong;
	/// <summary>
	/// Filled during one-time setup from bottom children named "&lt;prefix&gt;_N" that are not
	/// equipment, stored at N-1.
	/// </summary>
	private GameObject[] skill_objs = new GameObject[4];
	private GameObject[] equ_objs = new GameObject[10];
	private UIScrollView center_sv;
	private UIScrollView top_sv;
	private UIGrid center_grid;
	private UIGrid top_grid;
	private UILabel gen_name_lbl;
	
	private List<Dizi> list_dizi;
	/// <summary>
	/// Member currently drawn by freshView; set to null when select_index is past the end of
	/// list_dizi.
	/// </summary>
	public static Dizi Gen = null;
	public static int change_place;
	/// <summary>
	/// Index into list_dizi and the numeric suffix of the selected "top_item_N"; reset to 0 on
	/// every successful reply.
	/// </summary>
	public static int select_index;
	private bool IsInitFinish;
	/// <summary>
	/// Decides which top position IsLockClick treats as the lock slot.
	/// </summary>
	private bool isCanChooseDizi = true;
	
	GameObject mTemplate_top;
	GameObject mTemplate_center;
	int topChildCount;
	
	private LerpScrollView top_lerp_sv;
	private LerpScrollView center_lerp_sv;
	
	private GameObject neidan_btn;
	private GameObject jineng_sj_btn;
	private GameObject wd_jiabtn;
	private GameObject select_obj;
	private GameObject personPanel;
	private GameObject Anim_panel;
	
	/// <summary>
	/// Placeholder captions for empty equipment slots, indexed like equ_arrs.
	/// </summary>
	string[] equTypeNames = new string[]{"武器","法宝","挂饰","头盔","铠甲","鞋子","肩甲","护符","戒指","项链"};
	string defalt_kuangName = "default_kuang";
	/// <summary>
	/// Cell widths turn an item index into a scroll offset: index times width.
	/// </summary>
	private float top_GridWidth;
	private float center_GridWidth;
	
	private NeiDanZRBehaviour ndz;
	
	/// <summary>
	/// True from Awake until the first successful reply; gates the fade-in in InitView and the
	/// unanimated setTab jump.
	/// </summary>
	private bool IsAwake;

	public GameObject goBack;
	private string groupName;
	private GameObject rank_lv;
	private GameObject qi_sp;
	private UITexture gen_tx;
	private UILabel stage_lbl;
	/// <summary>
	/// Shards still missing for the next rank. Set to 100000 at rank 0 or below so the upgrade
	/// check never treats shards as sufficient.
	/// </summary>
	private int chaSuiPianCount;
	void Awake()
	{
		mTransform = transform;
		IsAwake = true;
	}
	
	/// <summary>
	/// groupName is used as the display name for the member IsZhuJiao recognises.
	/// </summary>
	public void SetGroupID(string id,string groupName)
	{
		GetZhenRongRequest(id);
		this.groupName = groupName;
	}
	
	void OnEnable()
	{
		loadAtlas();
	}
	
	void loadAtlas()
	{
	}
	
	/**
	 * 初始化界面
	 * */
	void InitView()
	{
		// Lookups run only once; the fade to full alpha happens only while IsAwake is still set.
		InitViewByEnumerator();
		if(IsAwake)
		{
			playAlphaTween(1.0f,new GameObject[]{mTransform.gameObject});
		}
	}
	
	/// <summary>
	/// Jumps with no animation. The view moves left by width*index and the clip offset moves right
	/// by the same amount, so the clipped page stays in place. Example: width 600, index 2 gives x
	/// -1200 and clip offset 1200.
	/// </summary>
	public void setTab(int sel_index)
	{
		center_sv.ResetPosition();
		center_sv.transform.localPosition = new Vector3(-1f*center_GridWidth*sel_index,0,0);
		center_sv.panel.clipOffset = new Vector2(center_GridWidth*sel_index,0);
	}
	
	void InitViewByEnumerator ()
	{
		// Object lookups and click handlers are wired only once; later replies reuse the cached
		// references.
		if(!IsInitFinish)
		{
			GetEventListener(mTransform.parent.Find("DQ_titleBack/right_btn/btn_back").gameObject).onClick = ButtonOnclick;
			GameObject circle_btn = Resources.Load<GameObject>("Prefabs/DQ_zr_item");
			IsInitFinish = true;
			mCenter_tf = mTransform.Find("center");	
			Transform bottom_tf = mTransform.Find("center/bottom_Container/bottom/bottom");
			Transform bg = mCenter_tf.Find("center_obj/center_obj/center_stretch");
			center_kuang_tf = mTransform.Find("center/bottom_Container/center_kuang");
			gen_tx = bg.Find("playerBack").GetComponent<UITexture>();
			gen_name_lbl = mCenter_tf.Find("center_obj/center_obj/gen_name_sp/gen_name_lbl").GetComponent<UILabel>();
			personPanel = bg.Find("personPanel").gameObject;
			Anim_panel = center_kuang_tf.Find("Anim_panel").gameObject;
			bar_obj = center_kuang_tf.Find("gen_bottom_obj/bar").gameObject;
			xgfn_obj = center_kuang_tf.Find("gen_bottom_obj/xgfn_obj").gameObject;
			rank_lv = center_kuang_tf.Find("rank_lv").gameObject;
			Transform dq_sp = bg.Find("Panel");
			Transform left_sp= dq_sp.Find("left_btns");
			Transform right_sp = dq_sp.Find("right_btns");
			
			qi_sp = dq_sp.Find("qi_sp").gameObject;
			stage_lbl = qi_sp.transform.Find("stage_lbl").GetComponent<UILabel>();
			//碎片
			GetEventListener(wd_jiabtn = bar_obj.transform.Find("wd_sp/wd_jiabtn").gameObject).onClick = ButtonOnclick;
			select_obj = bar_obj.transform.Find("wd_sp/Select").gameObject;
			
			Transform child = null;
			string child_name = null;
			// Bottom children other than the two named buttons are slots named "equ_N" or
			// "<prefix>_N". The part after the first underscore, minus one, is the array index, so
			// "equ_3" becomes equ_objs[2]. Each slot gets a clickable kuang_bg frame shifted 60
			// units right.
			for (int i = 0,n = bottom_tf.childCount;i<n;i++)
			{
				child = bottom_tf.GetChild(i);
				child_name = child.name;
				if(child_name.Equals("neidan_btn"))
				{
					GetEventListener(neidan_btn = child.gameObject).onClick = ButtonOnclick;
				}else if(child_name.Equals("jineng_sj_btn"))
				{
					GetEventListener(jineng_sj_btn = child.gameObject).onClick = ButtonOnclick;	
				}else
				{
					if(child_name.Contains("equ_"))
					{
						equ_objs[Utils.str2Int(child_name.Split(new char[]{'_'})[1])-1] = child.gameObject;
					}else{
						skill_objs[Utils.str2Int(child_name.Split(new char[]{'_'})[1])-1] = child.gameObject;
					}
					GameObject btn_bg = null;
					btn_bg = NGUITools.AddChild(child.gameObject,circle_btn);
					btn_bg.name = "kuang_bg";
					btn_bg.transform.localPosition = Vector3.right * 60;
					GetEventListener (btn_bg).onClick = ButtonOnclick;
				}
				// During the first three passes, the i-th child of the left and right columns is
				// also registered when it is an equipment slot. Its frame is not shifted. This
				// needs at least three children in each column.
				if(i<3)
				{
					child = left_sp.GetChild(i);
					child_name = child.name;
					if(child_name.Contains("equ_"))
					{
						equ_objs[Utils.str2Int(child_name.Split(new char[]{'_'})[1])-1] = child.gameObject;					
						GameObject btn_bg = null;
						btn_bg = NGUITools.AddChild(child.gameObject,circle_btn);
						btn_bg.name = "kuang_bg";
						GetEventListener (btn_bg).onClick = ButtonOnclick;		
					}
					child = right_sp.GetChild(i);
					child_name = child.name;
					if(child_name.Contains("equ_"))
					{
						equ_objs[Utils.str2Int(child_name.Split(new char[]{'_'})[1])-1] = child.gameObject;		
						GameObject btn_bg = null;
						btn_bg = NGUITools.AddChild(child.gameObject,circle_btn);
						btn_bg.name = "kuang_bg";
						GetEventListener (btn_bg).onClick = ButtonOnclick;	
					}
				}
			}
			
			center_sv = bg.Find("Scroll View").GetComponent<UIScrollView>();
			center_grid = center_sv.transform.Find("Grid").GetComponent<UIGrid>();

			top_sv = mTransform.Find("Top/scrollView").GetComponent<UIScrollView>();
			top_grid = top_sv.transform.Find("Grid").GetComponent<UIGrid>();
			top_GridWidth = top_grid.cellWidth;
			
			center_GridWidth = center_grid.cellWidth;
			top_lerp_sv = top_sv.GetComponent<LerpScrollView>();
			// When the centre grid centres on a child, control passes to OnDragFinished with that
			// child's index.
			center_grid.GetComponent<UICenterOnChild_My>().sendDelegate = OnDragFinished;
			
			GetEventListener(mTransform.Find("Top/Texture/buzhen_btn").gameObject).onClick = ButtonOnclick;
			center_lerp_sv = center_sv.GetComponent<LerpScrollView>();
			// The centre view gets a LerpScrollView if it lacks one, because topItemOnClick
			// animates through it.
			if(center_lerp_sv == null)
			{
				center_lerp_sv = center_sv.gameObject.AddComponent<LerpScrollView>();
			}
			mTemplate_top = Resources.Load<GameObject>("Prefabs/DQ_zr_item_top");
			mTemplate_center = Resources.Load<GameObject>("Prefabs/DQ_zr_item_center");
		}
	}
	
	private void doThenLogic ()
	{
	}
	
	private static Dictionary<string, int> afz;
	/// <summary>
	/// Draws the member at select_index, or clears every widget when select_index is past the end
	/// of list_dizi.
	/// </summary>
	void freshView()
	{
		if(select_index < list_dizi.Count )
		{
			Gen = list_dizi [select_index];

			// The backdrop texture is chosen by rank, e.g. rank 3 loads "zr_genbg_3".
			gen_tx.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/zr_genbg_"+Gen.GenRank);
			
			qi_sp.SetActive(true);
			neidan_btn.SetActive(false);
			
			skill_arrs = Gen.skillInfo_arrs;
			
			// Skill level "0" selects the gray atlas, so unlearned skills still show an icon.
			for(int i = 0 ; i < 4 ; i++)
			{
				SkillInfo info = skill_arrs[i];
				Transform child = skill_objs[i].transform;
				if(mCenter_tf.gameObject.activeInHierarchy)
					child.GetComponentInChildren<BoxCollider>().enabled = true;
				
				UISprite icon_sp = child.Find("kuang_bg/icon").GetComponent<UISprite>();
				
				UILabel name_lbl = child.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
				UILabel level_lbl = child.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
				name_lbl.fontSize = 16;
				if (info == null)
				{
					icon_sp.spriteName = string.Empty;
					name_lbl.text = "技能";
					// An empty slot centres its caption. A filled slot moves the name 48 units
					// down, below the icon.
					name_lbl.transform.localPosition = Vector3.zero;
					level_lbl.text = string.Empty;
				}
				else
				{                                                
					SetImage(icon_sp,Utils.str2Int(info.SkillLevel)==0?Skill_IconAtlas_Gray:Skill_IconAtlas,info.SkillID);
					name_lbl.text = info.SkillName;
					name_lbl.transform.localPosition = Vector3.down*48f;
					level_lbl.text = info.SkillLevel;
				}
			}
			
			// Rank 0 or below counts as fully upgraded. Otherwise, with 12 shards of 30 required,
			// the bar is 0.4, the label reads "12/30" and 18 shards are missing.
			int hunpo_num = DiziHelper.getHunPoNum(Gen.GenId);
			int hunpo_total_num = Utils.EnlightGgoods(Utils.str2Int(Gen.GenRank));
			if(Utils.str2Int(Gen.GenRank) <= 0)
			{
				chaSuiPianCount = 100000;
				bar_obj.transform.Find("processbar").GetComponent<UIProgressBar>().value = 1.0f;
				bar_obj.transform.Find("processbar/exp_lbl").GetComponent<UILabel>().text = "升阶已满";
			}else
			{
				chaSuiPianCount = hunpo_total_num - hunpo_num;
				bar_obj.transform.Find("processbar").GetComponent<UIProgressBar>().value = hunpo_num*1f/hunpo_total_num;
				bar_obj.transform.Find("processbar/exp_lbl").GetComponent<UILabel>().text = hunpo_num+"/"+hunpo_total_num;
			}
			wd_jiabtn.GetComponent<BoxCollider>().enabled = true;
			// The ready marker appears only when no shards are missing.
			select_obj.SetActive(chaSuiPianCount <= 0);
			
			xgfn_obj.transform.Find("xue/lv_lbl").GetComponent<UILabel>().text = Gen.IHP;
			xgfn_obj.transform.Find("gong/lv_lbl").GetComponent<UILabel>().text = Gen.IATT;
			xgfn_obj.transform.Find("fang/lv_lbl").GetComponent<UILabel>().text = Gen.IDEF;
			xgfn_obj.transform.Find("nei/lv_lbl").GetComponent<UILabel>().text = Gen.IMAG;
			xgfn_obj.transform.Find("fafang/lv_lbl").GetComponent<UILabel>().text = Gen.IFDEF;
			
			rank_lv.transform.Find("lv_lbl").GetComponent<UILabel>().text = "lv."+ Gen.GenLevel;
			rank_lv.transform.Find("rank_lbl").GetComponent<UISprite>().spriteName = "rank_zi_"+ Gen.GenRank;

			
			// The member IsZhuJiao recognises shows the group name instead of its own name.
			gen_name_lbl.text = IsZhuJiao(Gen.GenId)?groupName:Gen.GenName;
			stage_lbl.text = Utils.getgrowStageStr(Gen.growStage);
			
			equ_arrs = Gen.equInfo_arrs;
			
			//设置套装特效
			List<String> equ_ids = new List<string>();
			//设置武器
			equ_ids.Add(equ_arrs[0]==null?string.Empty:equ_arrs[0].EquID);
			//挂件
			equ_ids.Add(equ_arrs[2]==null?string.Empty:equ_arrs[2].EquID);
			//设置头盔
			equ_ids.Add(equ_arrs[3]==null?string.Empty:equ_arrs[3].EquID);
			//铠甲
			equ_ids.Add(equ_arrs[4]==null?string.Empty:equ_arrs[4].EquID);
			//鞋子
			equ_ids.Add(equ_arrs[5]==null?string.Empty:equ_arrs[5].EquID);
			//肩甲
			equ_ids.Add(equ_arrs[6]==null?string.Empty:equ_arrs[6].EquID);
			// Empty slots add an empty id, so each list keeps a fixed length. This first list
			// covers slots 0 and 2 to 6; slot 1 is left out.
			bool canSetUp_TZQG = Utils.IsEquTzTrue(equ_ids);
			//设置饰品
			equ_ids = new List<string> ();
			//护符
			equ_ids.Add(equ_arrs[7]==null?string.Empty:equ_arrs[7].EquID);
			//戒指
			equ_ids.Add(equ_arrs[8]==null?string.Empty:equ_arrs[8].EquID);
			//项链
			equ_ids.Add(equ_arrs[9]==null?string.Empty:equ_arrs[9].EquID);
			// Charm, ring and necklace, slots 7 to 9, are checked as a separate accessory set.
			bool canSetUp_TZSP = Utils.IsSpTzTrue(equ_ids);
			for(int i = 0 ; i < 10 ; i++)
			{
				EquInfo info = equ_arrs[i];
				Transform child = equ_objs[i].transform;
				if(mCenter_tf.gameObject.activeInHierarchy)
					child.GetComponentInChildren<BoxCollider>().enabled = true;
				
				UISprite icon_sp = child.Find("kuang_bg/icon").GetComponent<UISprite>();
				UISprite kuang_sp = child.Find("kuang_bg").GetComponent<UISprite>();
				UILabel name_lbl = child.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
				name_lbl.fontSize = 16;
				UILabel level_lbl = child.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
				// Slot 1 never has its effect toggled. Slots 0 to 6 glow with the first set, slots
				// 7 to 9 with the second.
				if(i!=1)
				{
					child.Find("kuang_bg/anim_sp").gameObject.SetActive((canSetUp_TZQG && i<7)||(canSetUp_TZSP && i>6));
				}
				if (info == null)
				{
					icon_sp.spriteName = string.Empty;
					name_lbl.text = equTypeNames[i];
					name_lbl.transform.localPosition = Vector3.zero;
					kuang_sp.spriteName = defalt_kuangName;
					level_lbl.text = string.Empty;
				}
				else
				{
					SetImage(icon_sp,Equ_IconAtlas,info.EquID);
					name_lbl.text = info.EquName;
					name_lbl.transform.localPosition = Vector3.down*48f;
					// The frame sprite is chosen by setEquKuangSprite from the item. Empty slots
					// fall back to defalt_kuangName.
					setEquKuangSprite(kuang_sp, info);
					level_lbl.text = info.EquLevel;
				}
			}
		}else
		{
			// No member at this index, so every widget returns to its placeholder and the upgrade
			// button's collider is disabled.
			Gen = null;
			neidan_btn.SetActive(false);
			qi_sp.SetActive(false);
			gen_tx.mainTexture = null;
			select_obj.SetActive(false);
			wd_jiabtn.GetComponent<BoxCollider>().enabled = false;
			
			for(int i = 0 ; i < 4 ; i++)
			{
				Transform child = skill_objs[i].transform;
				if(mCenter_tf.gameObject.activeInHierarchy)
					child.GetComponentInChildren<BoxCollider>().enabled = true;
				
				UISprite icon_sp = child.Find("kuang_bg/icon").GetComponent<UISprite>();
				
				UILabel name_lbl = child.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
				UILabel level_lbl = child.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
				
				level_lbl.text = string.Empty;
				icon_sp.spriteName = string.Empty;
				name_lbl.text = "技能";
				name_lbl.fontSize = 16;
				name_lbl.transform.localPosition = Vector3.zero;

			}
			
			bar_obj.transform.Find("processbar").GetComponent<UIProgressBar>().value = 0;
			bar_obj.transform.Find("processbar/exp_lbl").GetComponent<UILabel>().text = "0/0";
			
			xgfn_obj.transform.Find("xue/lv_lbl").GetComponent<UILabel>().text = "0";
			xgfn_obj.transform.Find("gong/lv_lbl").GetComponent<UILabel>().text = "0";
			xgfn_obj.transform.Find("fang/lv_lbl").GetComponent<UILabel>().text = "0";
			xgfn_obj.transform.Find("nei/lv_lbl").GetComponent<UILabel>().text = "0";
			xgfn_obj.transform.Find("fafang/lv_lbl").GetComponent<UILabel>().text = "0";
			
			rank_lv.transform.Find("lv_lbl").GetComponent<UILabel>().text = string.Empty;
			rank_lv.transform.Find("rank_lbl").GetComponent<UISprite>().spriteName = string.Empty;
			gen_name_lbl.text = string.Empty;
			for(int i = 0 ; i < 10 ; i++)
			{
				Transform child = equ_objs[i].transform;
				if(mCenter_tf.gameObject.activeInHierarchy)
					child.GetComponentInChildren<BoxCollider>().enabled = true;
				
				UISprite icon_sp = child.Find("kuang_bg/icon").GetComponent<UISprite>();
				UILabel name_lbl = child.Find("kuang_bg/name_lbl").GetComponent<UILabel>();
				UILabel level_lbl = child.Find("kuang_bg/level_lbl").GetComponent<UILabel>();
				level_lbl.text = string.Empty;
				child.Find("kuang_bg").GetComponent<UISprite>().spriteName = defalt_kuangName;
				icon_sp.spriteName = string.Empty;
				name_lbl.text = equTypeNames[i];
				name_lbl.fontSize = 16;
				name_lbl.transform.localPosition = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Builds or reuses "top_item_i" for each member. The frame name depends on the viewer's VIP
	/// status and the member's rank, e.g. "vip_kuang_rank_2".
	/// </summary>
	void AddTopView()
	{
		Dizi info = null;
		Transform child = null;
		for(int i = 0 , n = list_dizi.Count;i<n;i++)
		{
			info = list_dizi[i];
			child = GetAddTransform(top_grid.gameObject,mTemplate_top,"top_item_",i);
			child.gameObject.SetActive(true);
			
			UISprite icon_sp = child.FindChild("icon").GetComponent<UISprite>();
			UISprite kuang_sp = child.FindChild("kuang").GetComponent<UISprite>();
			icon_sp.spriteName = info.ImageID;
			
			child.FindChild("jiahao").gameObject.SetActive(false);
			icon_sp.gameObject.SetActive(true);
			
			if(getVip() > 0)
			{
				kuang_sp.spriteName="vip_kuang_rank_"+info.GenRank;
			}else
			{
				kuang_sp.spriteName="kuang_rank_"+info.GenRank;
			}
			kuang_sp.MakePixelPerfect();
		}
		// Hides leftovers from a longer earlier list by walking names until one is missing. With 5
		// members and 7 old items, items 5 and 6 are hidden.
		for(int i = list_dizi.Count; top_grid.transform.Find("top_item_"+i) != null; i++)
		{
			top_grid.transform.Find("top_item_"+i).gameObject.SetActive(false);
		}
		topChildCount = list_dizi.Count;
		top_grid.Reposition();
	}
	
	/// <summary>
	/// Same reuse-and-hide scheme as AddTopView, showing each member's large image loaded by
	/// ImageID.
	/// </summary>
	void AddCenterView()
	{
		Dizi info = null;
		Transform child = null;
		for(int i = 0 , n = list_dizi.Count;i<n;i++)
		{
			info = list_dizi[i];
			child = GetAddTransform(center_grid.gameObject,mTemplate_center,"center_item_",i); 
			child.gameObject.SetActive(true);

			UITexture tx = child.Find("DQ_zr_item_center").GetComponent<UITexture>();
			
			tx.mainTexture = Resources.Load<Texture2D>("S_Images/gen_big_img/"+info.ImageID);
			
			tx.transform.Find("Label").gameObject.SetActive(false);
		}
		
		for(int i = list_dizi.Count; center_grid.transform.Find("center_item_"+i) != null; i++)
		{
			center_grid.transform.Find("center_item_"+i).gameObject.SetActive(false);
		}
		center_grid.Reposition();
	}
	
	/// <summary>
	/// Looks up the child by name and instantiates the template only if none exists. The click
	/// handler is attached only at creation.
	/// </summary>
	Transform GetAddTransform(GameObject parent,GameObject child,string item_name,int i)
	{
		Transform result = parent.transform.Find(item_name+i);
		if(result == null)
		{
			//不存在
			GameObject go = Instantiate(child) as GameObject;
			go.name = item_name+i;
			addChildToParent(parent, go);
			GetEventListener(go).onClick = ButtonOnclick;	
			result = go.transform;
		}
		return result;
	}
	
	public void ButtonOnclick(GameObject go)
	{
		string tag_name = go.name;
		// The index is the third underscore-separated part, so "top_item_4" selects 4. Centre
		// items are not clickable here; selection there comes through OnDragFinished.
		if(tag_name.Contains("top_item_"))
		{
			//顶部导航栏
			topItemOnClick(Utils.str2Int(tag_name.Split(new char[]{'_'})[2]));
		}
		else if(tag_name.Contains("center_item_"))
		{
			return;
		}
		switch(tag_name)
		{
		case "btn_back":
			closeDlgDialog(null);
			break;
		// Checks run in order: max rank, then player level against the rank's requirement, then
		// missing shards, then currency. The first failure shows its message.
		case "wd_jiabtn":
			if(Gen!=null)
			{
				int rank = Utils.str2Int(Gen.GenRank);
				if(rank<=0)
				{
					showToast("升阶已满！");
					break;
				}else if(getLevel() < Utils.EnlightGLevel(rank))
				{
					showToast("等级不足！"+Utils.EnlightGLevel(rank)+"级才可以升阶。");
					break;
				}else if(chaSuiPianCount>0)
				{
					showToast("再集齐"+chaSuiPianCount+"个此英雄碎片就可以提升小伙伴的品质啦！");
					break;
				}else if(getYinLiang() < Utils.EnlightGSilver(rank))
				{
					ShowBuyYinLiangDialog(null, "元宝不足,是否使用招财购买元宝?");
					break;
				}
			}
			break;
		case "jineng_sj_btn":
			// The dialog reads the shared Gen and index -1, and its mCall redraws this view with
			// freshView.
			SkillSJBehaviour.showGen = Gen;
			SkillSJBehaviour.showSkillIndex = -1;
			showDialog("DQ_jnsjDialog","Prefabs/").GetComponent<SkillSJBehaviour>().mCall = ()=>{
				freshView();
			};
			break;
		case "buzhen_btn":
			break;
		case "kuang_bg":
			break;
		case "neidan_btn":
			break;
		}
	}
	
	void OnChangeWidget()
	{
		mCenter_tf.gameObject.SetActive(true);
	}
	
	void ChangeOrAddGen()
	{
		ChangeBehaviour.change_type = ChangeBehaviour.ChangeType.GEN_CHANGE;
		toSceneView("DQ_Change_UI");
	}
	
	//锁屏位置点击条件
	bool IsLockClick(int click_pos)
	{
		// With 5 members, the lock slot is position 6 when choosing is allowed and 5 otherwise.
		return (isCanChooseDizi && click_pos == list_dizi.Count+1) || (!isCanChooseDizi && click_pos == list_dizi.Count);
	}
	void topItemOnClick(int click_pos)
	{
		if(IsLockClick(click_pos))
		{
			// A lock-slot click moves the highlight but leaves the view unchanged and only shows
			// the unlock hint.
			if(select_index != click_pos)
			{
				top_grid.transform.Find("top_item_"+select_index+"/light_on").gameObject.SetActive(false);
				top_grid.transform.Find("top_item_"+click_pos+"/light_on").gameObject.SetActive(true);
				select_index = click_pos;
			}
			
			showToast(Utils.calDiziLock(getLevel()+""));
		}
		else
		{
			if(select_index != click_pos)
			{
				// ndz, when present, follows the same tab. The centre pager animates when ndz is
				// missing or inactive; otherwise it jumps without animation.
				if(ndz!=null)
				{
					ndz.setNDZrTab(click_pos);
				}
				if(ndz == null || !ndz.gameObject.activeInHierarchy)
				{
					Vector3 old_lp = center_sv.transform.localPosition;
					
					center_lerp_sv.to = new Vector3(-1f*center_GridWidth*click_pos,old_lp.y,old_lp.z);
					center_lerp_sv.PlayLerp();
				}
				else
				{
					center_sv.transform.localPosition = new Vector3(-1f*center_GridWidth*click_pos,0,0);
					center_sv.panel.clipOffset = new Vector2(center_GridWidth*click_pos,0);
				}
				// The old highlight must be cleared before select_index changes, because the name
				// is built from the old index.
				top_grid.transform.Find("top_item_"+select_index+"/light_on").gameObject.SetActive(false);
				top_grid.transform.Find("top_item_"+click_pos+"/light_on").gameObject.SetActive(true);
				select_index = click_pos;
				
				freshView();
			}
		}
	}
	
	public void OnDragFinished(GameObject sel_obj,int sel_index)
	{
		// Scrolls the top strip so the selected item sits three cells from the left edge, clamped
		// at 0, with a 9-unit margin. Example: index 5 and width 100 give a target x of -209.
		int to_sel_index = sel_index - 3 < 0 ? 0 : sel_index-3;
		Vector3 old_lp = top_sv.transform.localPosition;
		top_lerp_sv.to = new Vector3(-9-top_GridWidth*to_sel_index,old_lp.y,old_lp.z);
		top_lerp_sv.PlayLerp();
		
		if(select_index != sel_index)
		{
			top_grid.transform.Find("top_item_"+select_index+"/light_on").gameObject.SetActive(false);
			top_grid.transform.Find("top_item_"+sel_index+"/light_on").gameObject.SetActive(true);
			select_index = sel_index;
			freshView();
		}
	}
	
	
	IEnumerator waitXsyd(float time)
    {
        // No tutorial step is pending when the index is -1, so this returns at once without
        // waiting.
        int index = XinShouYinDao.Instance.SelectIndex;
        if (index == -1)
        {
            yield break;
        }
        yield return new WaitForSeconds(time);
        // After the delay, steps 31, 33 and 35 lock input and show their guide step. Other steps
        // do nothing.
        switch (index)
        {
            case 31:
                lockEvent();
                XinShouYinDao.Instance.show(31, 0, true);
                break;
            case 33:
                lockEvent();
                XinShouYinDao.Instance.show(33, 0, true);
                break;
            case 35:
                lockEvent();
                XinShouYinDao.Instance.show(35, 0, true);
                break;
        }
    }
	
	/*--------------------------发送请求--------------------------------*/
	void GetZhenRongRequest(string GroupID)
	{
		// The progress indicator stays up until the reply reaches busiFinish. The request sends
		// the player's group id, MAC address and the requested GroupID.
		showProcess();
		SendWCFRequest((int)WebServiceLocator.ACTION_Main.LoadTeamInfoForGroup,13,getGroupIdInt(),getMacAddress(),GroupID);
	}
	
	
	
	
	/*---------------- 处理业务消息 ----------------------------*/
	protected override void busiFinish(List<string> result)
	{
		// Only a reply whose first entry is "1" is handled; any other reply leaves the view
		// unchanged.
		if (result != null && result[0].Equals("1"))
		{
			// InitView must run first, because AddTopView, AddCenterView and freshView use the
			// objects it looks up.
			InitView();
            List<Dizi> dz = DiziInfoSAXHandler.getResult(result, false);
            DiziHelper.InsertValuesToDiziDics(dz, false);
			//单个武将所有装备信息
            List<EquInfo> equList = new List<EquInfo>();
			//单个武将所有技能信息
			List<SkillInfo> skillList = new List<SkillInfo>();
			//单个武将所有内丹信息
			List<MingGeInfo> mingeList = new List<MingGeInfo>();
			
			List<EquInfo> equsub=null;
			List<SkillInfo> sksub=null;
			List<MingGeInfo> mgsub=null;
			
			// Each member's equipment, skills and inner items are collected into single lists, so
			// each helper cache is filled in one call.
			foreach(Dizi d in dz)
			{
				equsub = EquSAXHandler.getEquInfoList(d);
				sksub = SkillSAXHandler.getSkillInfoList(d);
				mgsub = MingGeSAXHandler.getMinggeInfoList(d);
				if(equsub!=null)
					equList.AddRange(equsub);
				if(sksub!=null)
					skillList.AddRange(sksub);
				if(mgsub!=null)
					mingeList.AddRange(mgsub);
			}
			EquHelper.InsertValuesToEquDics(equList, false);
            DataMingGeHelper.InsertValuesToMinggeDics(mingeList, false);
			
			list_dizi = dz;
			select_index = 0;
			// Attaches the parsed equipment and skills to each member, giving freshView the arrays
			// it reads.
			EquHelper.setUpDiziEquValue(list_dizi,equList);
            SkillHelper.setUpDiziSkillValue(list_dizi);
			AddTopView();
			AddCenterView();
			// Only the first reply jumps the centre pager to index 0 without animation.
			if(IsAwake)
			{
				IsAwake = false;
				setTab(select_index);
			}
			freshView();
			// select_index was reset to 0 above, so the first top item is highlighted.
			top_grid.transform.Find("top_item_"+select_index+"/light_on").gameObject.SetActive(true);
		}
	}
}
