/*
 * Builds one row per member of the list passed to ShowList, and keeps that list object itself
 * rather than a copy. A button click stores the pending request in _sendType, sel_memberinfo and
 * sel_zhiwei, then sends it. busiFinish reads those fields when the reply comes, changes the
 * shared list in place, rebuilds every row and then calls mCallNull. Only one pending request is
 * held, so a second click before the reply overwrites it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sect's member management list (DQ_ZongPaiChengyuanGuanli), opened from the sect screen's
/// management dialog with the sect screen's own member list. Each row, made from the
/// "ZongPai_Item" template under "Scroll View/Grid", shows a member and, as the player's position
/// allows, "renming_btn" (the leader makes a member an elder or an elder a member again) and
/// "tichu_btn" (the leader expels elders and members, an elder expels members). A change is made
/// in that same list once the server agrees, and mCallNull then lets the sect screen redraw it.
/// </summary>
public class ZENRIDEXZongPaiChengyuanGuanLiBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Tells busiFinish which of the two requests the current reply answers.
    /// </summary>
    private enum SendType
    {
        RenMing,
        TiChu
    }

    // Positions, as ZongPaiMemberInfo.zhiwei and ZENRIDEXZongPaiInfoBehaviour._zhuJiaoZhiWei hold them.
    private const int ZongZhu = 1;
    private const int ZhangLao = 2;
    private const int ChengYuan = 3;

    public PublicFuntion.CallGetNull mCallNull;

    private Transform _mTrans;
    private GameObject _zongPai_Item;
    private UIGrid _zongPai_Grid;
    private UILabel _zpcy_num_lbl;
    /// <summary>
    /// ShowList replaces this with the caller's list, so removing a member here also removes it
    /// from the sect screen's list.
    /// </summary>
    private List<ZongPaiMemberInfo> _chengyuan_list = new List<ZongPaiMemberInfo>();
    /// <summary>
    /// Every row built by the last rebuild, kept so the next rebuild can destroy them.
    /// </summary>
    private List<GameObject> _items = new List<GameObject>();

    /// <summary>
    /// Set by each send and read by busiFinish; together with sel_memberinfo and sel_zhiwei this
    /// describes the request that is waiting for a reply.
    /// </summary>
    private SendType _sendType;
    private ZongPaiMemberInfo sel_memberinfo;
    private string sel_zhiwei;

    void Awake()
    {
        _mTrans = transform;
        _zongPai_Item = _mTrans.Find("ZongPai_Item").gameObject;
        // The template stays hidden so it never shows as a row; each clone is activated when it is
        // added.
        _zongPai_Item.SetActive(false);
        _zongPai_Grid = _mTrans.Find("Scroll View/Grid").GetComponent<UIGrid>();
        _zpcy_num_lbl = _mTrans.Find("zpcy_num").GetComponent<UILabel>();
        GetEventListener(_mTrans.Find("exit_btn").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog(null);
        };
    }

    public void ShowList(List<ZongPaiMemberInfo> list)
    {
        _chengyuan_list = list;
        UpdateListView();
    }

    private void UpdateListView()
    {
        _zpcy_num_lbl.text = "宗派成员数量:[ffff00]" + _chengyuan_list.Count + "/50";
        // Each rebuild starts from nothing: old rows are destroyed and every member gets a new
        // row.
        foreach (GameObject item in _items)
        {
            Destroy(item);
        }
        _items.Clear();
        for (int i = 0; i < _chengyuan_list.Count; i++)
        {
            GameObject item = NGUITools.AddChild(_zongPai_Grid.gameObject, _zongPai_Item);
            item.name = Utils.getFourStrByZero(i);
            item.SetActive(true);
            addZongPaiItem(item, _chengyuan_list[i]);
            _items.Add(item);
        }
        _zongPai_Grid.Reposition();
    }

    private void addZongPaiItem(GameObject item, ZongPaiMemberInfo member)
    {
        Transform tf = item.transform;
        tf.Find("juese_name").GetComponent<UILabel>().text = member.name;
        tf.Find("juese_zhiwei").GetComponent<UILabel>().text = getZhiWeiName(member.zhiwei);
        tf.Find("title").GetComponent<UISprite>().spriteName = "vip_kuang_rank_" + member.rank;
        tf.Find("dengji_lbl").GetComponent<UILabel>().text = member.level;
        tf.Find("title_icon").GetComponent<UISprite>().spriteName = member.zhujiaoId;
        tf.Find("des_lbl").GetComponent<UILabel>().text = "最后登录:[ffff00]" + member.GetNeed_LoginTime
            + "[-]  七日贡献:[ffff00]" + member.qiri_GongxianDian + "[-]  副本挑战:[ffff00]" + member.tuandui_TZCount;

        // A lower number is a higher rank (1 leader, 2 elder, 3 member), which lets a plain
        // comparison decide who may act on whom.
        int myZhiWei = ZENRIDEXZongPaiInfoBehaviour._zhuJiaoZhiWei;
        int zhiwei = Utils.str2Int(member.zhiwei);
        bool isMe = member.id.Equals(getGroupId());

        GameObject renming_btn = tf.Find("renming_btn").gameObject;
        // Only the leader sees this button, and only on rows for other people who are not the
        // leader.
        renming_btn.SetActive(!isMe && myZhiWei == ZongZhu && zhiwei != ZongZhu);
        // The label and the request both depend on the rank shown when the row was built. For
        // example, a member of rank 3 shows "任命长老" and the click sends 2.
        renming_btn.transform.Find("Label").GetComponent<UILabel>().text = zhiwei == ZhangLao ? "解除长老" : "任命长老";
        GetEventListener(renming_btn).onClick = delegate(GameObject go)
        {
            sendRenMingRequest(member, zhiwei == ZhangLao ? ChengYuan : ZhangLao);
        };

        GameObject tichu_btn = tf.Find("tichu_btn").gameObject;
        // The target must rank strictly below the player. The leader (1) can expel ranks 2 and 3;
        // an elder (2) can expel only rank 3.
        tichu_btn.SetActive(!isMe && (myZhiWei == ZongZhu || myZhiWei == ZhangLao) && zhiwei > myZhiWei);
        GetEventListener(tichu_btn).onClick = delegate(GameObject go)
        {
            showTiChuDialog(member);
        };
    }

    private string getZhiWeiName(string zhiwei)
    {
        switch (zhiwei)
        {
            case "1":
                return "宗主";
            case "2":
                return "长老";
            default:
                return "成员";
        }
    }

    private void showTiChuDialog(ZongPaiMemberInfo member)
    {
        // NO only closes the dialog. YES closes it and then sends the expulsion.
        GameObject dlg = showDialog("NORRIVEL_YesOrNo");
        dlg.transform.Find("AutoScale/info").GetComponent<UILabel>().text = "确定要将" + member.name + "逐出宗派么？";
        GetEventListener(dlg.transform.Find("AutoScale/NO").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog(null);
        };
        GetEventListener(dlg.transform.Find("AutoScale/YES").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog(null);
            sendTiChuRequest(member);
        };
    }

    #region 请求服务器服务
    // 任命 / 解除长老
    private void sendRenMingRequest(ZongPaiMemberInfo member, int zhiwei)
    {
        _sendType = SendType.RenMing;
        sel_memberinfo = member;
        sel_zhiwei = zhiwei.ToString();
        showProcess();
        // Sends the member's id and the new rank as text; on success the same text is stored on
        // the member.
        SendWCFRequest(Stype.ZongPai, 7, getGroupIdInt(), getMacAddress(), new string[] { member.id, sel_zhiwei });
    }

    // 逐出宗派
    private void sendTiChuRequest(ZongPaiMemberInfo member)
    {
        _sendType = SendType.TiChu;
        sel_memberinfo = member;
        showProcess();
        SendWCFRequest(Stype.ZongPai, 8, getGroupIdInt(), getMacAddress(), new string[] { member.id });
    }
    #endregion

    /// <summary>
    /// Success is "1" then "0", as the sect's other replies.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        // Any other reply leaves the list, the rows and the sect screen unchanged.
        if (!(result[0].Equals("1") && result[1].Equals("0")))
        {
            Debug.Log("未知错误");
            return;
        }
        switch (_sendType)
        {
            case SendType.RenMing:
                // Changes the shared member object in place, so the sect screen's list has the new
                // rank too.
                sel_memberinfo.zhiwei = sel_zhiwei;
                showToast(sel_memberinfo.name + "现在是" + getZhiWeiName(sel_zhiwei));
                break;
            case SendType.TiChu:
                _chengyuan_list.Remove(sel_memberinfo);
                showToast(sel_memberinfo.name + "已被逐出宗派");
                break;
        }
        // Rebuilds the rows first, then tells the sect screen to redraw from the same changed
        // list.
        UpdateListView();
        if (mCallNull != null)
        {
            mCallNull();
        }
    }
}
