/*
 * Shows a scrolling pick list of inner-core items (MingGeInfo) for the slot chosen in
 * NeiDanZRBehaviour, and equips the picked item on that view's current character. showList stores
 * a filter string and starts the show coroutine. The first time, create calls IsGetMingGe and then
 * either sends a fetch request, whose reply in busiFinish builds the rows, or reads the list from
 * DataMingGeHelper and builds the rows directly. On later shows the list is read again, culled and
 * pushed into the existing LoopScrollView. mType records which request is pending so busiFinish
 * knows how to parse the reply, and mNdzBehaviour must be set before any row button is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeiDanSaiXuanBehaviour: BaseMonoBehaviour
{
    private Transform mTrans;
    private GameObject mWidget;
    /// <summary>
    /// Set true once the rows and the LoopScrollView exist; show uses it to choose between building
    /// the view and refreshing it.
    /// </summary>
    private bool isCreate = false;
    /// <summary>
    /// Which server request is outstanding, set by DemandGetData or DemandGenHuanData and read in
    /// busiFinish to pick how the reply is parsed.
    /// </summary>
    private NdSxType mType;
    /// <summary>
    /// Items on offer after cullItem. A row's data index is its position here, and rows are looked
    /// up by parsing their object names back to that index.
    /// </summary>
    private List<MingGeInfo> mMgiAll;

    private UIGrid mGrid;
    private UIPanel mPanel;
    private UIScrollView mView;
    private LoopScrollView mLoopView;

    /// <summary>
    /// One helper shared by every row: addNdData points it at a row with setTransform and then
    /// fills it, so setTransform must always come before the fill call.
    /// </summary>
    private NdControlGet mControlGet = new NdControlGet();
    private UIWidget uiWidget;
    /// <summary>
    /// Comma-joined KismetType values of the items already equipped, as built by
    /// NeiDanZRBehaviour.showList; null or empty means nothing is filtered.
    /// </summary>
    private string strCull;
    public NeiDanZRBehaviour mNdzBehaviour;
    /// <summary>
    /// Item and 1-based slot number of the pending equip request, kept so busiFinish can update
    /// both once the server answers.
    /// </summary>
    private MingGeInfo selectMgi;
    private int selectSolt;
    /// <summary>
    /// Gates OnButtonClick: goBack clears it so clicks on the hidden list are ignored, and show
    /// sets it again.
    /// </summary>
    private bool isPress = true;

    public void showList(string condition)
    {
        this.strCull = condition;
        StartCoroutine(show(condition));
    }

    void Awake()
    {
        mTrans = transform;
        uiWidget = mTrans.GetComponent<UIWidget>();
        // The sibling named widget is the character panel; show hides it and goBack shows it
        // again.
        mWidget = mTrans.parent.FindChild("widget").gameObject;
    }

    IEnumerator show(string condition)
    {
        mWidget.SetActive(false);
        isPress = true;

        if (!isCreate)
        {
            // On the first show, create may only send a request and return; the loop below then
            // waits until createItem, started from busiFinish, sets isCreate.
            yield return StartCoroutine(create());

            while (!isCreate)
            {
                yield return null;
            }
        }
        else
        {
            // The list is read again before culling because cullItem removes entries from mMgiAll
            // in place.
            mMgiAll = DataMingGeHelper.getMinggeList(0);

            cullItem();
            resetList();
        }

        // The grid's TweenAnimation is added only once and is replayed on every show.
        TweenAnimation tanim = mGrid.GetComponent<TweenAnimation>();
        if (tanim == null)
        {
            tanim = mGrid.gameObject.AddComponent<TweenAnimation>();
            tanim.mIsCull = true;
        }
        tanim.Play(true, true);

        // Alpha 1 makes the list visible again after goBack set it to 0.
        uiWidget.alpha = 1f;
    }

    IEnumerator create()
    {
        if (!isCreate)
        {
            initControl();

            if (!IsGetMingGe())
                DemandGetData();
            else
            {
                mMgiAll = DataMingGeHelper.getMinggeList(0);

                cullItem();

                yield return StartCoroutine(createItem());

                isCreate = true;

                yield return null;
            }
        }
    }

    void initControl()
    {
        mPanel = mTrans.FindChild("AutoScale_Obj/panel").GetComponent<UIPanel>();
        mView = mPanel.GetComponent<UIScrollView>();
        mGrid = mPanel.transform.FindChild("Grid").GetComponent<UIGrid>();

        PublicFuntion.setButtonClick(mTrans.FindChild("DQ_titleBack"), OnButtonClick);
    }

    void OnButtonClick(GameObject go)
    {
        if (!isPress)
        {
            return;
        }
        switch (go.name)
        {
            case "shengJi":
                // The row's parent is named by its data index, so the name is parsed to pick the
                // item. selectSlot names are 0-based, so 1 is added for the slot number sent to
                // the server: for example, slot object "2" becomes slot 3.
                selectMgi = mMgiAll[Utils.str2Int(go.transform.parent.name)];
                selectSolt = Utils.str2Int(mNdzBehaviour.selectSlot.name) + 1;

                // The reply is handled in busiFinish under NdSxType.Zb.
                DemandGenHuanData(selectMgi.ID, ZhenRongBehaviour.Gen.ID, selectSolt.ToString());
                break;
            case "iconBack":

                // Uses the same info dialog as a filled slot, but hides its shengJie button and
                // moves the tuiChu button to x=0.
                GameObject infoGo = showDialog("CXL_ndInfo", "Prefabs/");
                Transform info = infoGo.transform.Find("auto");
                
                PublicFuntion.setButtonClick(info, OnInfoClick);

                info.FindChild("shengJie").gameObject.SetActive(false);
                info.FindChild("tuiChu").localPosition = new Vector3(0, -215, 0);

                NdControlGet data = new NdControlGet();
                data.setTransform(info);
                data.setNdInfoData(mMgiAll[Utils.str2Int(go.transform.parent.name)]);

                break;
            case "btn_back":
                goBack();

                break;
        }
    }

    void OnInfoClick(GameObject go)
    {
        closeDlgDialog();
    }

    void goBack()
    {
        // The list is hidden by alpha rather than deactivated, and the character panel and
        // NeiDanZRBehaviour's top bar are shown again.
        isPress = false;
        uiWidget.alpha = 0;
        mWidget.SetActive(true);
        mNdzBehaviour.topGo.SetActive(true);
    }

    IEnumerator createItem()
    {
        // The template row in the grid gets the same listeners as its copies, so it also works as
        // a row.
        GameObject prafab = mGrid.transform.FindChild("Item").gameObject;

        GetEventListener(prafab.transform.FindChild("shengJi").gameObject).onClick = OnButtonClick;
        GetEventListener(prafab.transform.FindChild("iconBack").gameObject).onClick = OnButtonClick;

        GameObject parent = mGrid.gameObject;

        // Eight copies plus the template give the grid nine rows. LoopScrollView receives the item
        // count through UpdateList and reports row changes through OnChangeItem.
        for (int i = 0; i < 8; i++)
        {
            var item = NGUITools.AddChild(parent, prafab);

            GetEventListener(item.transform.FindChild("shengJi").gameObject).onClick = OnButtonClick;
            GetEventListener(item.transform.FindChild("iconBack").gameObject).onClick = OnButtonClick;
        }

        yield return null;

        mLoopView = parent.AddComponent<LoopScrollView>();
        // OnChangeItem is given by name as a string, so renaming that method breaks the callback.
        mLoopView.Init(this.gameObject, "OnChangeItem", UIWidget.Pivot.Top);
        mLoopView.UpdateList(mMgiAll.Count);

        mView.ResetPosition();
        updateList();

        yield return null;

        isCreate = true;
    }

    void updateList()
    {
        // Fills each row from GetList with the item at the same position. Rows past the end of
        // mMgiAll keep their old content, because addNdData writes only in range.
        List<UIWidget> list = mLoopView.GetList();
        for (int i = 0; i < list.Count; i++)
        {
            addNdData(list[i].transform, i);
        }

        mGrid.Reposition();
    }

    void resetList()
    {
        mGrid.Reposition();
        mLoopView.UpdateList(mMgiAll.Count);
        updateList();
        mView.ResetPosition();
    }

    /// <summary>
    /// Called for a row LoopScrollView has changed; the row's name carries its new data index.
    /// </summary>
    void OnChangeItem(GameObject item)
    {
        addNdData(item.transform, Utils.str2Int(item.name));
    }

    void addNdData(Transform tf, int index)
    {
        mControlGet.setTransform(tf);

        if (index < mMgiAll.Count)
        {
            mControlGet.setNdData(mMgiAll[index]);
        }
    }

    /// <summary>
    /// Removes every item whose KismetType appears in strCull, so a type already equipped on the
    /// character is not offered for another slot.
    /// </summary>
    void cullItem()
    {
        if (strCull == null || strCull.Equals(string.Empty))
        {
            return;
        }

        mMgiAll.RemoveAll(info => strCull.Contains(info.KismetType));
    }

    enum NdSxType
    {
        Get,
        Zb,
    }

    protected override void busiFinish(List<string> result)
    {
        // A first field of "1" means success; otherwise result[1] holds the message that is shown.
        if (result[0].Equals("1"))
        {
            switch (mType)
            {
                case NdSxType.Get:

                    // In the fetch reply, fields 0 to 4 form a header with the maximum count at
                    // index 4. They are removed so that only item data reaches MingGeSAXHandler.
                    NeiDanBehaviour.mMaxNum = Utils.str2Int(result[4]);

                    result.RemoveRange(0, 5);

                    MingGeSAXHandler mgsh = new MingGeSAXHandler(result);

                    mMgiAll = mgsh.getResult();
                    mMgiAll.Sort(PublicFuntion.NdSort);

                    // Marks the data as fetched and stores it in DataMingGeHelper, which show
                    // reads on later calls.
                    this.SetGetMingGeStatus(true);
                    DataMingGeHelper.InsertValuesToMinggeDics(mMgiAll, true);
                    cullItem();

                    // Started without waiting; the loop in show waits for isCreate instead.
                    StartCoroutine(createItem());

                    break;
                case NdSxType.Zb:

                    // The item now in the chosen slot, or null. selectSolt is 1-based, so 1 is
                    // subtracted: slot 3 reads index 2.
                    MingGeInfo tempInfo = mNdzBehaviour.dizi.minggeInfo_arrs[selectSolt - 1];

                    // The picked item's previous owner, kept so that character's values can be
                    // recomputed after the move.
                    string tempID = selectMgi.GenCodeID;

                    selectMgi.GenCodeID = mNdzBehaviour.dizi.ID;
                    selectMgi.GenID = mNdzBehaviour.dizi.GenId;
                    selectMgi.Place = selectSolt;

                    DBData.Mingge_Data_Dics[selectMgi.ID] = selectMgi;

                    // The displaced item is unequipped by clearing its owner and setting Place to
                    // 0.
                    if (tempInfo != null)
                    {
                        tempInfo.GenCodeID = string.Empty;
                        tempInfo.GenID = string.Empty;
                        tempInfo.Place = 0;

                        DBData.Mingge_Data_Dics[tempInfo.ID] = tempInfo;
                    }

                    // Recomputes values for the item's former owner and then for the current
                    // character.
                    Utils.setDiziNewValueByGenCodeId(tempID);
                    Utils.setDiziNewValue(mNdzBehaviour.dizi, true);

                    // Returns to the character view, then has it reload through OnList.
                    goBack();
                    mNdzBehaviour.OnList(selectMgi, selectSolt);

                    break;
            }

        }
        else
        {
            showToast(result[1]);
        }
    }

    void DemandGetData()
    {
        showProcess();
        mType = NdSxType.Get;

        SendWCFRequest(10, 2, Utils.str2Int(getGroupId()), getMacAddress());
    }

    /// <summary>
    /// index is the 1-based slot number as text.
    /// </summary>
    void DemandGenHuanData(string mgID, string genID, string index)
    {
        mType = NdSxType.Zb;

        showProcess();
        SendWCFRequest(10, 5, Utils.str2Int(getGroupId()), getMacAddress(), mgID, genID, index.ToString());
    }
}
