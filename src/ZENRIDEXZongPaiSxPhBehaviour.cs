/*
 * Shows a damage ranking of guild members for one boss stage. sendGetHurtPaiHangRequest sends the
 * stage ID. On a successful reply, busiFinish replaces _hurtList, starts UpdateListView and
 * toggles the "no_lbl" empty label. On first use UpdateListView builds six pooled rows, hands
 * OnChangeItem to the UIBetterGrid, and then either replays the fade animation or refreshes the
 * rows where they are. addZongPaiItem turns one '_'-separated record into a row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZENRIDEXZongPaiSxPhBehaviour : BaseMonoBehaviour {
    private GameObject _zongPai_Item;
    private UIBetterGrid _zongPai_Grid;
    private UIScrollView _uisv;
    private UIPanel _uisv_panel;

    private Transform _mTrans;
    private AutoFindWidget _auto_afw = null;
    private UILabel _zpcy_num_lbl;
    private int sel_type;

    public PublicFuntion.CallGetNull mCallNull = null;

    private int mMaxShowCount = 6;
    private int mDataCount = 0;
    private bool mIsInit = false;

    private ZongPaiMemberInfo sel_memberinfo;
    private int _sendType;

    //伤害信息
    private List<string> _hurtList = new List<string>();

    void Awake()
    {
        _mTrans = this.transform;
        InitView();
    }
    void InitView() {
        if (_auto_afw == null) {
            _auto_afw = AutoFindWidget.Get(this.gameObject);
            _auto_afw.setCallBack(ButtonClick);

            _zongPai_Item = _auto_afw.MyGetComponentByName<UITexture>("ZongPai_Item").gameObject;
            _zongPai_Grid = _auto_afw.MyGetComponentByName<Transform>("Grid").GetComponent<UIBetterGrid>();
            _uisv = _auto_afw.MyGetComponentByName<UIScrollView>("Scroll View");

            _uisv_panel = _uisv.GetComponent<UIPanel>();
        }
    }
    IEnumerator UpdateListView(bool isNeedAnim = true)
    {
        mDataCount = _hurtList.Count;
		// maxCount is set before the frame wait, so the grid already knows the new data count when
		// the rows are built or refreshed.
		_zongPai_Grid.maxCount = mDataCount;
        yield return null;

        if (!mIsInit)
        {
            //先隐藏界面
            _uisv_panel.alpha = 0;
            PublicFuntion.trimChild(_zongPai_Grid.transform);

            int index = 0;
            // Post-increment makes the loop run six times, naming the rows 1 to 6.
            while (index++ < mMaxShowCount)
            {
                GameObject item = NGUITools.AddChild(_zongPai_Grid.gameObject, _zongPai_Item.gameObject);
                item.name = Utils.getFourStrByZero(index);
            }
            _zongPai_Grid.Call = OnChangeItem;
            _zongPai_Grid.SortAlphabetically();

            mIsInit = true;
        }
        if (isNeedAnim)
        {
            //使用动画和修改Panel的alpha来控制表现
            _uisv_panel.alpha = 0;
            TweenAnimation taim = PublicFuntion.GetOrAddComp<TweenAnimation>(_zongPai_Grid.gameObject);
            taim.mIsCull = true;
            taim.Play(true, true);
        }
        else
        {
            //直接重置刷新
            _uisv_panel.alpha = 1;

            // The panel position and clip offset are saved around ResetPosition, so the rows are
            // rewritten without moving the scrolled view.
            Vector3 old_v3 = _uisv_panel.transform.localPosition;
            Vector2 offset = _uisv_panel.clipOffset;
            _zongPai_Grid.ResetPosition();
            _uisv_panel.transform.localPosition = old_v3;
            _uisv_panel.clipOffset = offset;
            _zongPai_Grid.WrapContent();
        }
    }
    void OnChangeItem(GameObject go)
    {
        // The row name is the data index, and rows at or past mDataCount are skipped.
        int index = Utils.str2Int(go.name);
        if (index >= mDataCount)
        {
            return;
        }
        addZongPaiItem(go, Utils.str2Int(go.name));
    }
    void addZongPaiItem(GameObject item, int index) {
        // Field 1 is the name, 2 the level, 3 the role code, 4 the damage, 5 the icon sprite and 6
        // the VIP frame suffix, so each record needs at least seven fields.
        string[] str_list = _hurtList[index].Split('_');
        AutoFindWidget afw = AutoFindWidget.Get(item);
        afw.MyGetComponentByName<UILabel>("juese_name").text = str_list[1];

		// Codes 1, 2 and 3 show leader, elder and member. Any other code leaves the label as it
		// was.
		switch(str_list[3])
		{
			case "1":	
				afw.MyGetComponentByName<UILabel>("juese_zhiwei").text = "宗主";
				break ;
			case "2":
				afw.MyGetComponentByName<UILabel>("juese_zhiwei").text = "长老" ;
				break ;
			case "3":
				afw.MyGetComponentByName<UILabel>("juese_zhiwei").text = "成员";
				break ;
		}

        afw.MyGetComponentByName<UISprite>("title").spriteName = "vip_kuang_rank_" + str_list[6];
        afw.MyGetComponentByName<UILabel>("dengji_lbl").text = str_list[2];
        afw.MyGetComponentByName<UISprite>("title_icon").spriteName = str_list[5];
        afw.MyGetComponentByName<UILabel>("des_lbl").text = "伤害血量:[ffff00] " + str_list[4];
        afw.MyGetComponentByName<UILabel>("paiHang_Label").text = (index+1).ToString();
    }
    protected override void busiFinish(List<string> result)
    {
        // Success needs "1" and "0" as the first two entries, which are dropped before the records
        // are stored.
        if (result[0].Equals("1") && result[1].Equals("0"))
        {
            result.RemoveRange(0, 2);
            switch (_sendType)
            {
                case 1:
                    _hurtList.Clear();
                    _hurtList.AddRange(result);
                    StartCoroutine(UpdateListView());

                    // The empty label is shown only when the reply has no records.
                    _auto_afw.MyGetComponentByName<UILabel>("no_lbl").gameObject.SetActive(_hurtList.Count == 0);
                    break;
            }


        }
        else
        {
            Debug.Log("未知错误");
        }

    }

    /// <summary>
    /// 发送获取伤害排行
    /// </summary>
    /// <param name="bigGuanKaID"></param>
    public void sendGetHurtPaiHangRequest(string bigGuanKaID)
    {
        // 1 is the only type this class sends, and busiFinish handles only that case.
        _sendType = 1;
        showProcess();
        SendWCFRequest(Stype.ZongPai, (int)ZongPaiMsgType.GetZongPaiBossRank, Utils.str2Int(getGroupId()), getMacAddress(), bigGuanKaID);

    }

    void ButtonClick(GameObject go)
    {
        string name = go.name;
        if (name.Equals("exit_btn"))
        {
            closeDlgDialog();
        }

    }
}
