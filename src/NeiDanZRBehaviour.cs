/*
 * Shows one character's inner-core slots: a horizontal strip of character portraits, eight slot
 * buttons placed around a centre, and the selected character's stat labels. On each enable it
 * copies the selected index from ZhenRongBehaviour, builds the UI once in init, and then
 * doThenLogic reloads the characters and refreshes the view. Choosing a character by dragging or
 * through setNDZrTab updates select_index and calls freshView, which reads
 * list_dizi[select_index]. An empty slot opens the NeiDanSaiXuanBehaviour pick list filtered by
 * the types already equipped, and a filled slot opens an info dialog. After an equip, the pick
 * list calls OnList, which reloads everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NeiDanZRBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Called by the goback_bt button before this object is deactivated.
    /// </summary>
    public PublicFuntion.CallGetNull mCall;
    private bool isCreate = false;
    private Transform mTrans;


    #region civ UI
    private Transform mSlotTrans;
    /// <summary>
    /// One transform per slot; the index equals the object's name.
    /// </summary>
    private Transform[] mSlot = new Transform[8];
    /// <summary>
    /// Label for each slot, in slot order. Its length must match SlotDot's eight entries, because
    /// createSlot indexes both with the same counter.
    /// </summary>
    private string[] grow_stageArrs = { "炼气期", "筑基期", "金丹期", "元婴期", "化神期", "炼虚期", "合体期", "大乘期" };
    /// <summary>
    /// Local positions of the slots. Only entries 1 to 7 are applied; slot 0 keeps the template's
    /// position.
    /// </summary>
    private Vector2[] SlotDot = {
			new Vector2(-254,21),
			new Vector2(-185,171),
			new Vector2(0,256),
			new Vector2(185,171),
			new Vector2(254,21),
			new Vector2(185,-128),
			new Vector2(0,-213),
			new Vector2(-185,-128),
			};
    private UILabel mButelb;
    private UILabel mNamelb;
    //原画
    private UITexture gen_tx;
    #endregion

    #region smallView
    //主角滑动列表的UI
    private UIScrollView center_sv;
    private UIGrid center_grid;
    /// <summary>
    /// Width of one portrait cell, used to turn an index into a scroll offset.
    /// </summary>
    private float center_GridWidth;
    private GameObject mTemplate_center;

    //人物头像滑动列表的数据
    private int select_index;
    private LerpScrollView center_lerp_sv;
    private List<Dizi> list_dizi = null;
    
    #endregion
    /// <summary>
    /// The character currently shown. freshView sets it, and the slot handlers and
    /// NeiDanSaiXuanBehaviour read it.
    /// </summary>
    public Dizi dizi=null;
    private NeiDanSaiXuanBehaviour mSaiXuan;
    /// <summary>
    /// Top bar that showList hides while the pick list is open; the pick list's goBack restores it.
    /// </summary>
    public GameObject topGo;
    private ZhenRongBehaviour zrBehaviour;
    private Transform down;
    /// <summary>
    /// The last slot clicked. NeiDanSaiXuanBehaviour parses its name as the 0-based slot index.
    /// </summary>
    public Transform selectSlot;

    // Use this for initialization
    void Awake()
    {
        mTrans = transform;
        zrBehaviour = FindObjectOfType<ZhenRongBehaviour>();
    }

    void OnEnable()
    {
        // Taken from ZhenRongBehaviour on every enable so both views show the same character.
        select_index = ZhenRongBehaviour.select_index;
        StartCoroutine(InitViewByEnumerator());
    }

    IEnumerator InitViewByEnumerator()
    {
        if (!isCreate)
        {
            // The UI is built only once, but every enable still reloads data through doThenLogic.
            yield return StartCoroutine(init());

            isCreate = true;
        }

        doThenLogic();
    }

    IEnumerator init()
    {
        var tmp = mTrans.FindChild("widget");

        Transform top = tmp.FindChild("top");
        Transform center = tmp.FindChild("center");
        down = tmp.FindChild("down");

        setButtonClick(down);

        #region 上部分UI
        gen_tx = center.Find("playerhead/playerBack").GetComponent<UITexture>();
        mNamelb = top.Find("gen_name_sp/gen_name_lbl").GetComponent<UILabel>();
        #endregion
        #region 中间UI
        center_sv = center.FindChild("Scroll View").GetComponent<UIScrollView>();
        center_grid = center.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
        center_GridWidth = center_grid.cellWidth;
        mTemplate_center = Resources.Load<GameObject>("Prefabs/DQ_zr_item_center");
        // Snapping in the portrait grid reports the selected item through OnDragFinished.
        center_grid.GetComponent<UICenterOnChild_My>().sendDelegate = OnDragFinished;
        center_lerp_sv = center_sv.GetComponent<LerpScrollView>();
        if (center_lerp_sv == null) { center_lerp_sv = center_sv.gameObject.AddComponent<LerpScrollView>(); }

        mSlotTrans = center.FindChild("nd");

        yield return StartCoroutine(createSlot());
        #endregion

        mSaiXuan = mTrans.FindChild("saixuan").GetComponent<NeiDanSaiXuanBehaviour>();
        mSaiXuan.mNdzBehaviour = this;
        // The pick list starts hidden; showList activates it.
        mSaiXuan.gameObject.SetActive(false);
    }

    #region 创建内丹槽

    IEnumerator createSlot()
    {
        GameObject prefab = mSlotTrans.FindChild("Item").gameObject;
        GameObject parent = mSlotTrans.gameObject;

        // The template becomes slot 0 and is named "0". Slot names are parsed in OnSlotClick and
        // looked up in setSlot.
        prefab.name = "0";
        GetEventListener(prefab).onClick = OnSlotClick;
        mSlot[0] = prefab.transform;
        mSlot[0].FindChild("text").GetComponent<UILabel>().text = grow_stageArrs[0];

        // One fewer than the eight positions, because the template already serves as slot 0.
        int max = SlotDot.Length - 1;

        for (int i = 0; i < max; i++)
        {
            GameObject item = NGUITools.AddChild(parent, prefab);

            GetEventListener(item).onClick = OnSlotClick;

            item.name = (i + 1).ToString();

            item.transform.FindChild("text").GetComponent<UILabel>().text = grow_stageArrs[i + 1];
            item.transform.localPosition = SlotDot[i + 1];
            mSlot[i + 1] = item.transform;

            // Yields a frame after each slot, so the seven copies are created over seven frames.
            yield return null;
        }
    }

    #endregion 

    public void doThenLogic()
    {
        // Reloads and sorts the characters and their core values on every call. It then creates or
        // reuses the portraits and jumps the strip without animation. With a cell width of 200 and
        // select_index 2, the strip moves to x=-400 and the clip offset to 400, which keeps the
        // clipped area over the same cell.
        list_dizi = DiziHelper.getDataDiziList(0, ZhenRongType.ZhenRong);
        Utils.SortList<Dizi>(list_dizi);
        DataMingGeHelper.setUpDiziMinggeValue(list_dizi, null);
        AddCenterView();//smallview

        center_sv.ResetPosition();
        center_sv.transform.localPosition = new Vector3(-1 * center_GridWidth * select_index, 0, 0);
        center_sv.GetComponent<UIPanel>().clipOffset = new Vector2(center_GridWidth * select_index, 0);
        freshView();
    }

    /// <summary>
    /// 主角滑动列表点击事件
    /// </summary>
    /// <param name="click_pos"></param>
    public void setNDZrTab(int click_pos)
    {
        // Positions beyond the loaded list are ignored.
        if (click_pos >= list_dizi.Count)
            return;

        // While the object is inactive, the position and clip offset are set directly instead of
        // lerped.
        if (gameObject.activeInHierarchy)
        {
            var temp = center_sv.transform.localPosition;
            center_lerp_sv.to = new Vector3(-1 * center_GridWidth * click_pos, temp.y, temp.z);
            center_lerp_sv.PlayLerp();
        }
        else
        {
            center_sv.transform.localPosition = new Vector3(-1 * center_GridWidth * click_pos, 0, 0);
            center_sv.GetComponent<UIPanel>().clipOffset = new Vector2(center_GridWidth * click_pos, 0);
        }

        select_index = click_pos;
        freshView();
    }
		
	/// <summary>
	/// Creates or reuses one portrait per character, named center_item_ plus its index, and loads
	/// its big image from ImageID.
	/// </summary>
	void AddCenterView(){
        Dizi temp_dizi = null;
        Transform temp_trans = null;
		for(int i = 0,j=list_dizi.Count;i<j;i++){
			temp_dizi = list_dizi[i];
			temp_trans = GetAddTransform(center_grid.gameObject,mTemplate_center,"center_item_",i);
			UITexture main_texture= temp_trans.Find("DQ_zr_item_center").GetComponent<UITexture>();
			main_texture.mainTexture =Resources.Load<Texture2D>("S_Images/gen_big_img/"+temp_dizi.ImageID);
			main_texture.transform.Find("Label").gameObject.SetActive(false);
		}
		center_grid.Reposition();
	}
	
	/// <summary>
	/// Looks the child up by name first so repeated calls reuse it. Only new instances get the
	/// click listener, so each one is registered once.
	/// </summary>
	Transform GetAddTransform(GameObject parent,GameObject child,string item_name,int i){
		Transform temp = parent.transform.Find(item_name+i);
		if(temp == null){
			GameObject temp_go = GameObject.Instantiate(child) as GameObject;
			temp_go.name = item_name+i;
			addChildToParent(parent,temp_go);
            GetEventListener(temp_go).onClick = OnButtonClick;
			temp = temp_go.transform;
		}
		return temp;
	}

	void freshView(){

        // Reads the character at select_index, then fills the slots, the name, five stat labels
        // and a rank-based background.
        dizi = list_dizi[select_index];

        setSlot(dizi);

		mNamelb.text = dizi.GenName;//genName

		down.Find("xgfn_obj/xue/lv_lbl").GetComponent<UILabel>().text = dizi.IHP;//hp
		down.Find("xgfn_obj/gong/lv_lbl").GetComponent<UILabel>().text = dizi.IATT;//att
		down.Find("xgfn_obj/fang/lv_lbl").GetComponent<UILabel>().text = dizi.IDEF;//def
		down.Find("xgfn_obj/nei/lv_lbl").GetComponent<UILabel>().text = dizi.IMAG;//mag
		down.Find("xgfn_obj/fafang/lv_lbl").GetComponent<UILabel>().text = dizi.IFDEF;//fdef

		// The background is chosen by GenRank: rank 3 loads zr_genbg_3.
		gen_tx.mainTexture = Resources.Load<Texture2D>("S_Images/public_Pic/zr_genbg_"+dizi.GenRank);
	}
	
    /// <summary>
    /// 主角滑动列表拖拽回调
    /// </summary>
    /// <param name="sel_obj"></param>
    /// <param name="sel_index"></param>
	public void OnDragFinished(GameObject sel_obj,int sel_index){
        // Acts only when the snapped item differs from the current one. ZhenRongBehaviour is
        // updated first so both views stay on the same index.
        if (select_index != sel_index)
        {
            zrBehaviour.OnDragFinished(sel_obj, sel_index);
            zrBehaviour.setTab(sel_index);
            this.select_index = sel_index;
            freshView();
        }
		
	}

	void setButtonClick(Transform parent) {
        PublicFuntion.setButtonClick(parent, OnButtonClick);
	}
	/// <summary>
	///  guid 装备 升级 等等功能点击函数
	/// </summary>
	/// <param name="go"></param>
	void OnButtonClick(GameObject go)
	{
		switch(go.name){
		case "goback_bt":
            // mCall is invoked without a null check, so it must be assigned before this button is
            // used.
            mCall();
			this.gameObject.SetActive(false);
			break;
        case "nd_bt":
            // The inner-core feature requires player level 60; below that, only a toast is shown.
            if (getLevel() < 60)
            {
                showToast("内丹" + 60 + "级开放！");
            }
            else
            {
                toSceneView("Cxl_liandan");
            } break;
        // The shengJie button in the info dialog opens the pick list.
        case "shengJie": showList(); break;
        // Any other button, including the rest of the info dialog's buttons, closes the dialog.
        default:
            closeDlgDialog();
			break;
		}
	}

    public void OnList(MingGeInfo info, int index)
    {
        // Reloads the character list so the newly equipped item shows in its slot.
        doThenLogic();
    }

    /// <summary>
    /// 内丹槽点击事件
    /// </summary>
    /// <param name="go"></param>
    void OnSlotClick(GameObject go)
    {
        // Stored for NeiDanSaiXuanBehaviour, which reads its name to compute the slot number.
        selectSlot = go.transform;

        int index = Utils.str2Int(go.name);


        // This handler runs only for unlocked slots, because setSlot disables the collider on
        // locked ones.
        if (dizi.minggeInfo_arrs[index] == null)
        {
            showList();
        }
        else
        {
            showInfoDialog(dizi.minggeInfo_arrs[index]);
        }
    }

    void showList()
    {
        topGo.SetActive(false);
        closeDlgDialog();
        mSaiXuan.gameObject.SetActive(true);

        string condition = string.Empty;

        // Joins the KismetType of every equipped item with commas and drops the trailing comma:
        // types A and B give "A,B". The result is empty when nothing is equipped.
        for (int i = 0; i < dizi.minggeInfo_arrs.Length; i++)
        {
            if (dizi.minggeInfo_arrs[i] != null)
                condition += dizi.minggeInfo_arrs[i].KismetType + ",";
        }

        if (!condition.Equals(string.Empty))
            condition = condition.Substring(0, condition.Length - 1);

        mSaiXuan.showList(condition);
    }

    void setSlotIcon(Transform tf, string name)
    {
        tf.FindChild("icon").GetComponent<UISprite>().spriteName = name;
    }

    void setSlot(Dizi dizi)
    {
        // Slot i is unlocked only when i is below growStage and the player is at least level 60,
        // so growStage 3 unlocks slots 0 to 2. Slots are found by name, which relies on
        // createSlot's naming.
        int stage = Utils.str2Int(dizi.growStage);

        for (int i = 0; i < 8; i++)
        {
            Transform tf = mSlotTrans.FindChild(i.ToString());

            setSlotActivate(tf, i < stage && !(getLevel() < 60));

            if (dizi.minggeInfo_arrs[i] != null)
            {
                setIcon(tf, dizi.minggeInfo_arrs[i]);
            }

            // The icon is shown only for an occupied slot, so an emptied slot hides the sprite it
            // had before.
            tf.FindChild("icon").gameObject.SetActive(dizi.minggeInfo_arrs[i] == null ? false : true);
        }
    }

    void setSlotActivate(Transform tf, bool isAction)
    {
        tf.FindChild("lock").gameObject.SetActive(!isAction);
        tf.GetComponent<BoxCollider>().enabled = isAction;
    }

    public void setIcon(Transform tf, MingGeInfo info)
    {
        tf = tf.FindChild("icon");
        // The sprite name is the item's KismetID followed by "_1".
        tf.GetComponent<UISprite>().spriteName = info.KismetID + "_1";
        tf.GetComponent<PlayAnimation>().mIsPlay = true;
    }


    void showInfoDialog(MingGeInfo info)
    {
        GameObject infoGo = showDialog("CXL_ndInfo", "Prefabs/");
        Transform tf = infoGo.transform.Find("auto");

        setButtonClick(tf);

        // Sets the caption sprite of the dialog's shengJie button; clicking that button reaches
        // showList through OnButtonClick.
        UISprite sp = tf.FindChild("shengJie/text").GetComponent<UISprite>();
        sp.spriteName = "zhuangbeind";
        sp.MakePixelPerfect();

        NdControlGet data = new NdControlGet();
        data.setTransform(tf);
        data.setNdInfoData(info);
    }
}
