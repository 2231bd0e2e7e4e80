/*
 * Shows the sect's pending join requests in a recycled NGUI list and lets the player approve or
 * reject each one. OnEnable sends a query, and every reply arrives in the single busiFinish
 * override, which reads it according to sendType, the kind of the most recent request. Query
 * replies refill shenqingList and draw the list. Approve and reject replies remove the entry
 * picked by _click_index, update the labels and redraw. UpdateListView creates six item objects,
 * and the grid's Call callback fills each one from shenqingList by the index parsed from the
 * item's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// 宗派申请
public class ZongpaiShenqingBehaviour : BaseMonoBehaviour
{

    private Transform _mTrans,_mTrans_noShenqing;
    private UILabel lbl_chengyuanNum;
    /// <summary>
    /// Kind of the last request sent; set before each send so busiFinish knows how to parse the
    /// reply that follows.
    /// </summary>
    private enum SendType
    {
        Query,
        Approve,
        Reject
    }
    private SendType sendType;

    private AutoFindWidget _auto_afw;
    private GameObject _zongPai_Item;
    private UIBetterGrid _zongPai_Grid;
    private UIScrollView _uisv;
    private UIPanel _uisv_panel;
    /// <summary>
    /// Member count last written to the label; an approval reply shows this plus one.
    /// </summary>
    private int _cyNum;

    #region 成员列表

    //每屏最大显示个数
    private int mMaxShowCount = 6;
    //数据的总数
    private int mDataCount = 0;
    //是否第一次赋值
    private bool mIsInit = false;
    //点击的Index
    private int _click_index = 0;

    #endregion



    /// <summary>
    /// Pending requests in reply order; item filling, the button handlers and busiFinish all index
    /// it directly, so an entry must stay in place until its approve or reject reply has been
    /// handled.
    /// </summary>
    private List<ZongPaiMemberInfo> shenqingList = new List<ZongPaiMemberInfo>();
    // Use this for initialization
    void Awake()
    {
        _mTrans = transform;
        _mTrans_noShenqing = _mTrans.Find("Auto/top/title/noShenqing");
        lbl_chengyuanNum = _mTrans.Find("Auto/top/title/zpcy_num").GetComponent<UILabel>();
      
        // The exit button only closes the dialog; it sends nothing.
        GetEventListener(_mTrans.Find("Auto/exit_btn").gameObject).onClick = (GameObject gogogo) =>
        {
            closeDlgDialog(null);
        };

        
    }

    /// <summary>
    /// Re-queries on every enable. A query reply that carries requests replaces the contents of
    /// shenqingList.
    /// </summary>
    void OnEnable()
    {
        sendType = SendType.Query;
        showProcess();
        // Sent as 22/5 with the group id and MAC address; showProcess runs first and the reply is
        // handled under SendType.Query.
        SendWCFRequest(22, 5, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    /// <summary>
    /// Lookups run only while _auto_afw is still null, so later calls reuse the cached template,
    /// grid, scroll view and panel.
    /// </summary>
    private void InitView()
    {
      

        if (_auto_afw == null)
        {
            _auto_afw = AutoFindWidget.Get(_mTrans.gameObject);
            _zongPai_Item = _auto_afw.MyGetComponentByName<UITexture>("ZongPai_Item").gameObject;
			_zongPai_Grid = _auto_afw.MyGetComponentByName<Transform>("Grid").GetComponent<UIBetterGrid>();
            _uisv = _auto_afw.MyGetComponentByName<UIScrollView>("Scroll View");
            _uisv_panel = _uisv.GetComponent<UIPanel>();
        }
    }

    /// <summary>
    /// Draws from shenqingList, which busiFinish fills before calling this; lookups must finish
    /// before the coroutine uses the grid.
    /// </summary>
    public void ShowList(List<ZongPaiMemberInfo> _chengyuan_list)
    {
        InitView();
       
        StartCoroutine(UpdateListView());
    }


    public void SetChengyuanNumLabel(int num)
    {
        _cyNum = num;
        // With num 12 the label ends in 12/50 after a yellow colour tag; the 50 is fixed text.
        lbl_chengyuanNum.text = "宗派成员数量:[ffff00]" + num + "/50";
    }


    /// <summary>
    /// Builds the six reusable rows once (again after mIsInit is reset), then either replays the
    /// fade-in tween or restores the previous scroll offset. Every call in this class passes no
    /// argument, so the tween branch runs.
    /// </summary>
    IEnumerator UpdateListView(bool isNeedAnim = true)
    {
        mDataCount = shenqingList.Count;
        // Tells the grid how many data rows exist, so it can bound its wrapping to mDataCount.
        _zongPai_Grid.maxCount = mDataCount;

        yield return null;
        if (!mIsInit)
        {
            _uisv_panel.alpha = 0;
            PublicFuntion.trimChild(_zongPai_Grid.transform);
            int i = 0;
            // The post-increment check passes for 0 to 5, so exactly mMaxShowCount items are added
            // with i taking 1 through 6 inside the body.
            while (i++ < mMaxShowCount)
            {
                GameObject item = NGUITools.AddChild(_zongPai_Grid.gameObject, _zongPai_Item);
                item.name = Utils.getFourStrByZero(i);
            }

            // 绑定新加入item的回调
            _zongPai_Grid.Call = OnChangeItem;
            // Sorting by name puts the new items in the order of the names just assigned.
            _zongPai_Grid.SortAlphabetically();

            // Set only after the rows exist; approve and reject replies clear it so the rows are
            // destroyed and rebuilt for the shorter list.
            mIsInit = true;
           
        }
        // Panel alpha is zeroed first and the tween on the grid is then played.
        if (isNeedAnim)
        {
            _uisv_panel.alpha = 0;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(this._zongPai_Grid.gameObject);
            taim .mIsCull = true;
            taim.Play(true, true);
        }
        else
        {
            //记录scrollview之前板的偏移位置
            Vector3 old_v3 = _uisv_panel.transform.localPosition;
            Vector2 offset = _uisv_panel.clipOffset;
            //grid重置
            _zongPai_Grid.ResetPosition();
            //还原scrollview的
            _uisv_panel.transform.localPosition = old_v3;
            _uisv_panel.clipOffset = offset;
            _zongPai_Grid.WrapContent();
        }

    }

    /// <summary>
    /// 绑定新加入item的回调（可在此添加UIButtonMessage等内容）
    /// </summary>
    /// <param name="go"></param>
    private void OnChangeItem(GameObject go)
    {
        // Slots at or past mDataCount are left as they are; with two requests, only the items
        // whose names parse to 0 and 1 are filled.
        int index = Utils.str2Int(go.name);
        if (index >= mDataCount) return;
        addZongPaiItem(go, Utils.str2Int(go.name));
    }

    /// <summary>
    /// 装入成员信息
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    private void addZongPaiItem(GameObject item, int index)
    {
        // Indexes shenqingList directly, so index must be below its count; OnChangeItem checks
        // this against mDataCount.
        ZongPaiMemberInfo zpInfo = shenqingList[index];
        AutoFindWidget _item_afw = AutoFindWidget.Get(item);
        _item_afw.MyGetComponentByName<UILabel>("juese_name").text = zpInfo.name;
        _item_afw.MyGetComponentByName<UISprite>("title").spriteName = "vip_kuang_rank_" + zpInfo.rank;
        _item_afw.MyGetComponentByName<UILabel>("dengji_lbl").text = zpInfo.level;
        _item_afw.MyGetComponentByName<UISprite>("title_icon").spriteName = zpInfo.zhujiaoId;

        // Each click sets sendType before sending, so the reply is routed to the Approve branch;
        // _click_index records which row to remove when it comes back.
        GetEventListener(item.transform.Find("btnYes").gameObject).onClick = (go) =>
        {
            this.sendType = SendType.Approve;
            showProcess();
            int index2 =  Utils.str2Int(go.transform.parent.name);
            _click_index = index;
            string pp = shenqingList[index].id;
            // Command 22/4 carries the applicant id and a decision flag, "1" here and "2" in the
            // reject handler.
            SendWCFRequest(22, 4, Utils.str2Int(getGroupId()), getMacAddress(), new string[]{  pp,"1" }) ;

        };

        GetEventListener(item.transform.Find("btnNo").gameObject).onClick = (go)=>{
            this.sendType = SendType.Reject;
            showProcess();
            int index2 =  Utils.str2Int(go.transform.parent.name);
            _click_index = index;
            string bb = shenqingList[index].id;
            SendWCFRequest(22, 4, Utils.str2Int(getGroupId()), getMacAddress(), new string[]{ bb,"2" });
        };
    }
    protected override void busiFinish(List<string> result)
    {
        switch (sendType)
        {
            case SendType.Query:
               
                // A reply with only its two leading fields means no request rows: the empty-state
                // label is shown and shenqingList is left unchanged.
                if (result.Count < 3)
                {
                    _mTrans_noShenqing.gameObject.SetActive(true);
                    return;
                }
                shenqingList.Clear();
                // Rows start at result[2]; each is split on '_' into id, name, level, rank and
                // icon name, so "12_Name_30_2_icon" becomes one member, and a row with fewer than
                // five parts would throw.
                for (int t = 2; t < result.Count; t++)
                {
                  
                    string[] strs = result[t].Split('_');
                    ZongPaiMemberInfo zpInfo = new ZongPaiMemberInfo();
                    zpInfo.id = strs[0];
                    zpInfo.name = strs[1];
                    zpInfo.level = strs[2];
                    zpInfo.rank = strs[3];
                    zpInfo.zhujiaoId = strs[4];
                    shenqingList.Add(zpInfo);
                }

                ShowList(shenqingList);
                break;

            case SendType.Approve:
                // The toast reads the name before RemoveAt, since removal shifts later entries
                // down by one.
                showToast("已批准" + shenqingList[_click_index].name + "的申请");
                shenqingList.RemoveAt(_click_index);
                // Clearing mIsInit makes UpdateListView destroy and recreate the rows, so stale
                // items past the new count are removed.
                mIsInit = false;
                SetChengyuanNumLabel(_cyNum + 1);
                StartCoroutine(UpdateListView());
                break;

            case SendType.Reject:
                showToast("已拒绝"+ shenqingList[_click_index].name + "的申请");
                shenqingList.RemoveAt(_click_index);
                mIsInit = false;
                StartCoroutine(UpdateListView());
                break;
        }


    }
}
