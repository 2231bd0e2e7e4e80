/*
 * Runs the equipment wash screen for the static m_SelectEqu. OnEnable binds the widgets and fills
 * the panel, and ButtonClick then drives a two-request cycle. A wash click checks stones and the
 * chosen mode's currency, then sends request 4/7. On a "1" reply, busiFinish keeps the reply and
 * plays an animation, and the animation's end callback applies the stat deltas locally while
 * old_equ keeps the prior copy. A confirm click sends request 4/14, after which busiFinish stores
 * the equipment and makes its current values the new baseline. m_SendMsgState is set before each
 * request and tells busiFinish which reply it is handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquXilianBehaviour : BaseMonoBehaviour
{
	/// <summary>
	/// The numeric values are sent to the server as the wash mode, so Putong_Xilian starts at 1 and
	/// the other two follow as 2 and 3.
	/// </summary>
	private enum XilianState
	{
		Putong_Xilian = 1,
		Yinliang_Xilian,
		Yuanbao_Xilian
	}

	private EquXilianBehaviour.XilianState m_XilianState = EquXilianBehaviour.XilianState.Putong_Xilian;

	private EquXilianBehaviour.XilianState m_LastXilianState = EquXilianBehaviour.XilianState.Putong_Xilian;

	private int m_Yiliang;

	private int m_Yuanbao;

	private UILabel jichu_now_add;

	private UILabel jichu_change_right;

	private UISprite jichu_jiantou;

	private UILabel add1_now_add;

	private UILabel add1_change_right;

	private UISprite add1_jiantou;

	private UILabel xilianshi_num;

	private GameObject queding_btn;

	private GameObject xilian_xilian_btn;

	/// <summary>
	/// Static so a caller can set it through SetSelEqu before the screen is enabled;
	/// ShowXilianPanel dereferences it during OnEnable, so it must not be null by then.
	/// BusiXiLianValue changes this object in place.
	/// </summary>
	public static EquInfo m_SelectEqu = null;

	/// <summary>
	/// Records which request is pending so busiFinish can route the reply; it is set just before
	/// each SendWCFRequest.
	/// </summary>
	private ZhuangBeiBehaviour.SendMsgState m_SendMsgState;

	private AutoFindWidget m_afw;

	/// <summary>
	/// The raw wash reply, held from busiFinish until the animation ends and BusiXiLianValue reads
	/// indexes 2 and 3 from it.
	/// </summary>
	private List<string> xilian_result;

	private int Attribute_add;

	private int AddAttribute_add;

	private int XilianAttribute_add;

	private string m_ToViewName = "FH_zhuangbei";

	/// <summary>
	/// Copy of the equipment taken before the last unconfirmed wash, or after the last confirm. A
	/// new wash restores m_SelectEqu from it so deltas don't stack on a preview that was never
	/// confirmed. It is cleared on each enable.
	/// </summary>
	private EquInfo old_equ = null;

	private UITexture anim_Tx;
	private void autoFindView()
	{
		// Lookup and callback registration happen once; later enables reuse the cached finder.
		if (m_afw == null)
		{
			m_afw = AutoFindWidget.Get(gameObject);
			m_afw.setCallBack(ButtonClick);
		}
	}

	private void OnEnable()
	{
		old_equ = null;
		autoFindView();
		ShowXilianPanel();
	}

	private void SetToViewName(string name)
	{
		m_ToViewName = name;
	}

	public static void SetSelEqu(EquInfo info)
	{
		m_SelectEqu = info;
	}

	private void SetXilianState(EquXilianBehaviour.XilianState state)
	{
		m_XilianState = state;
	}

	private void ButtonClick(GameObject obj)
	{
		switch (obj.name)
		{
		case "sel1":
			SetXilianState(EquXilianBehaviour.XilianState.Putong_Xilian);
			break;
		case "sel2":
			SetXilianState(EquXilianBehaviour.XilianState.Yinliang_Xilian);
			break;
		case "sel3":
			SetXilianState(EquXilianBehaviour.XilianState.Yuanbao_Xilian);
			break;
		case "btn_back":
			toSceneView(m_ToViewName, false);
			break;
		case "xilian_xilian_btn":
		{
			if (!IsCanXiLian())
			{
				break;
			}
			// If a wash was already previewed, roll m_SelectEqu back to the saved copy and reset
			// the labels, so the new reply is applied to the baseline values.
			if (old_equ != null)
			{
				m_SelectEqu = old_equ;
				jichu_now_add.text = m_SelectEqu.Attribute.ToString();
				add1_now_add.text = m_SelectEqu.AddAttribute;
				hideJiantou(jichu_jiantou, jichu_change_right);
				hideJiantou(add1_jiantou, add1_change_right);
			}
			showProcess();
			this.m_SendMsgState = ZhuangBeiBehaviour.SendMsgState.XilianMsg;
			// Request 4/7 carries the equipment ID and the mode's numeric value; for example,
			// Yinliang_Xilian sends "2".
			SendWCFRequest(4, 7, Utils.str2Int(getGroupId()), getMacAddress(), new string[]
			{
				m_SelectEqu.ID,
				((int)m_XilianState).ToString()
			});
			break;
		}
		case "xilian_queding_btn":
			showProcess();
			this.m_SendMsgState = ZhuangBeiBehaviour.SendMsgState.XiLianSure;
			// Confirm sends the ID with a fixed "2", and the reply is handled in the XiLianSure
			// branch of busiFinish.
			SendWCFRequest(4, 14, Utils.str2Int(getGroupId()), getMacAddress(), new string[]
			{
				m_SelectEqu.ID,
				2.ToString()
			});
			break;
		}
	}

	private bool IsCanXiLian()
	{
		bool result = true;
		// Every mode needs at least 5 stones, the same amount XiLianCut later removes;
		// Putong_Xilian needs nothing else.
		if (getXlshiCount() < 5)
		{
			showToast("洗炼石不足！");
			return false;
		}
		switch (m_XilianState)
		{
		case EquXilianBehaviour.XilianState.Yinliang_Xilian:
			// Yinliang mode needs 2000 from getYinLiang. On a shortfall, the purchase dialog's
			// callback refreshes the shown amount and this click sends nothing.
			if (getYinLiang() < 2000)
			{
				ShowBuyYinLiangDialog(delegate(string str)
				{
					UpdateYinliang();
				}, "元宝不足,是否使用招财购买元宝?");
				return false;
			}
			break;
		case EquXilianBehaviour.XilianState.Yuanbao_Xilian:
			if (getGold() < 5)
			{
				showToast("灵石不足！");
				return false;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// With the confirm button shown, the two buttons sit 120 units right and left of centre; with
	/// it hidden, the wash button returns to the centre.
	/// </summary>
	private void showQuedingBtn(bool flag = true)
	{
		if (flag)
		{
			queding_btn.SetActive(true);
			queding_btn.transform.localPosition = Vector3.right * 120f;
			xilian_xilian_btn.transform.localPosition = Vector3.left * 120f;
		}
		else
		{
			queding_btn.SetActive(false);
			xilian_xilian_btn.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Binds and caches the widgets that later methods write to, so it must run before any click or
	/// reply is handled. It also hides the confirm button and arrows and clears the change labels,
	/// resetting any preview left from an earlier visit.
	/// </summary>
	private void ShowXilianPanel()
	{
		m_afw.MyGetComponentByName<UILabel>("jichu_left").text = ZhuangBeiBehaviour.GetCharaTypeByNum(m_SelectEqu.AttributeType) + ":";
		m_afw.MyGetComponentByName<UILabel>("add1_left").text = ZhuangBeiBehaviour.GetCharaTypeByNum(m_SelectEqu.AddAttributeType) + ":";
		m_afw.MyGetComponentByName<UILabel>("need_lv_right").text = m_SelectEqu.GEquLevel;
		m_afw.MyGetComponentByName<UISprite>("Xilian_Equ_Spr").spriteName = m_SelectEqu.EquID;
		m_afw.MyGetComponentByName<UILabel>("equipname").text = m_SelectEqu.EquName;
		xilian_xilian_btn = m_afw.MyGetComponentByName<UISprite>("xilian_xilian_btn").gameObject;
		queding_btn = m_afw.MyGetComponentByName<UISprite>("xilian_queding_btn").gameObject;
		queding_btn.SetActive(false);
		xilian_xilian_btn.transform.localPosition = Vector3.zero;
		setEquKuangSprite(m_afw.MyGetComponentByName<UISprite>("Equ_kuang"), m_SelectEqu);
		jichu_now_add = m_afw.MyGetComponentByName<UILabel>("jichu_now_add_right");
		jichu_change_right = m_afw.MyGetComponentByName<UILabel>("jichu_change_right");
		jichu_jiantou = m_afw.MyGetComponentByName<UISprite>("jichu_jiantou");
		add1_now_add = m_afw.MyGetComponentByName<UILabel>("add1_now_add_right");
		add1_change_right = m_afw.MyGetComponentByName<UILabel>("add1_change_right");
		add1_jiantou = m_afw.MyGetComponentByName<UISprite>("add1_jiantou");
		add1_change_right.text = string.Empty;
		jichu_change_right.text = string.Empty;
		jichu_now_add.text = m_SelectEqu.Attribute.ToString();
		add1_now_add.text = m_SelectEqu.AddAttribute;
		jichu_jiantou.gameObject.SetActive(false);
		add1_jiantou.gameObject.SetActive(false);
		UpdateYinliang();
		UpdateYuanbao();
		xilianshi_num = m_afw.MyGetComponentByName<UILabel>("num6");
		xilianshi_num.text = ApplicationData.MenPaiInfo.xlshiCount;
		m_afw.MyGetComponentByName<UILabel>("equ_lv").text = "LV." + m_SelectEqu.EquLevel;
	}

	private void UpdateYinliang()
	{
		m_Yiliang = getYinLiang();
		m_afw.MyGetComponentByName<UILabel>("Xilian_yinliang_num").text = m_Yiliang.ToString();
	}

	private void UpdateYuanbao()
	{
		m_Yuanbao = getGold();
		m_afw.MyGetComponentByName<UILabel>("Xilian_yuanbao_num").text = m_Yuanbao.ToString();
	}

	private void XiLianCut(int num)
	{
		// Subtracts num from the stored stone count string and clamps at zero; for example, "3"
		// minus 5 stores "0" and "12" minus 5 stores "7".
		ApplicationData.MenPaiInfo.xlshiCount = ((Utils.str2Int(ApplicationData.MenPaiInfo.xlshiCount) - num < 0) ? 0 : (Utils.str2Int(ApplicationData.MenPaiInfo.xlshiCount) - num)).ToString();
	}

	/// <summary>
	/// Shows one stat delta. A delta of 0 hides the arrow and writes a green "0"; 3 shows sprite
	/// equip40 with a green "+3"; -2 shows sprite equip39 with a red "-2".
	/// </summary>
	private void SetXilianChangeSpr(int changenum, UISprite jiantou, UILabel now_change)
	{
		if (changenum == 0)
		{
			if (jiantou.gameObject.activeInHierarchy)
			{
				jiantou.gameObject.SetActive(false);
			}
			now_change.color = Color.green;
			now_change.text = "0";
			return;
		}
		if (!jiantou.gameObject.activeInHierarchy)
		{
			jiantou.gameObject.SetActive(true);
		}
		if (changenum > 0)
		{
			now_change.color = Color.green;
			jiantou.spriteName = "equip40";
			now_change.text = "+" + changenum;
		}
		else
		{
			now_change.color = Color.red;
			jiantou.spriteName = "equip39";
			now_change.text = changenum.ToString();
		}
	}

	private void hideJiantou(UISprite jiantou, UILabel now_change)
	{
		jiantou.gameObject.SetActive(false);
		now_change.text = string.Empty;
	}

	protected override void busiFinish(List<string> result)
	{
		switch (m_SendMsgState)
		{
		case ZhuangBeiBehaviour.SendMsgState.XilianMsg:
			// Any reply without "1" in the first slot leaves the panel unchanged and no animation
			// plays.
			if (result[0].Equals("1"))
			{
				xilian_result = result;
				showQuedingBtn();
				PlayXiLianAnim();
			}
			break;
		case ZhuangBeiBehaviour.SendMsgState.XiLianSure:
			// m_SelectEqu already holds the previewed values from BusiXiLianValue, so those are
			// the values stored here. A GenID above zero also triggers setDiziNewValueByGenCodeId.
			EquHelper.upDateEqu(m_SelectEqu);
			if (Utils.str2Int(m_SelectEqu.GenID) > 0)
			{
				Utils.setDiziNewValueByGenCodeId(m_SelectEqu.GenCodeID);
			}
			jichu_now_add.text = m_SelectEqu.Attribute.ToString();
			add1_now_add.text = m_SelectEqu.AddAttribute;
			// The confirmed values become the new baseline copy, so the next wash restores to
			// them.
			old_equ = m_SelectEqu.getCopyEqu();
			hideJiantou(jichu_jiantou, jichu_change_right);
			hideJiantou(add1_jiantou, add1_change_right);
			showQuedingBtn(false);
			break;
		}
	}

	private void BusiXiLianValue(List<string> result)
	{
		// Both arrows are switched on together, keyed only on the base arrow's state;
		// SetXilianChangeSpr then hides whichever one has a zero delta.
		if (!jichu_jiantou.gameObject.activeInHierarchy)
		{
			jichu_jiantou.gameObject.SetActive(true);
			add1_jiantou.gameObject.SetActive(true);
		}
		old_equ = m_SelectEqu.getCopyEqu();
		// Deltas are added to the stored strings. For example, Attribute "50" with result[2] "3"
		// becomes "53", while the now-label shows the old "50" and the change label shows "+3".
		m_SelectEqu.Attribute = (Utils.str2Int(m_SelectEqu.Attribute) + (Attribute_add = Utils.str2Int(result[2]))).ToString();
		m_SelectEqu.AddAttribute = (Utils.str2Int(m_SelectEqu.AddAttribute) + (AddAttribute_add = Utils.str2Int(result[3]))).ToString();
		// XilianAttribute accumulates only the base delta from result[2].
		m_SelectEqu.XilianAttribute += (XilianAttribute_add = Utils.str2Int(result[2]));
		jichu_now_add.text = old_equ.Attribute.ToString();
		add1_now_add.text = old_equ.AddAttribute;
		int attributeChange = Utils.str2Int(result[2]);
		int addAttributeChange = Utils.str2Int(result[3]);
		SetXilianChangeSpr(attributeChange, jichu_jiantou, jichu_change_right);
		SetXilianChangeSpr(addAttributeChange, add1_jiantou, add1_change_right);
		// Costs mirror IsCanXiLian: 5 stones in every mode, plus 2000 through setYinliang or 5
		// through setGold for the other two modes, with the matching label refreshed.
		switch (m_XilianState)
		{
		case EquXilianBehaviour.XilianState.Putong_Xilian:
			XiLianCut(5);
			break;
		case EquXilianBehaviour.XilianState.Yinliang_Xilian:
			XiLianCut(5);
			setYinliang(2000, false);
			UpdateYinliang();
			break;
		case EquXilianBehaviour.XilianState.Yuanbao_Xilian:
			XiLianCut(5);
			setGold(5, false);
			UpdateYuanbao();
			break;
		}
		xilianshi_num.text = ApplicationData.MenPaiInfo.xlshiCount;
	}

	private void PlayXiLianAnim()
	{
		// lockEvent is balanced by unlockEvent in aminTexturePlayEnd, which runs only when the
		// animation reports its end; this is why IsNeedNotifyEnd is passed as true.
		lockEvent();
		if (anim_Tx == null)
		{
			anim_Tx = m_afw.MyGetComponentByName<UITexture>("Qianghua_Anim");
		}
		SoundBehaviour.PlayOneShotMusic(MusicState.XILIAN);
		anim_Tx.transform.localPosition = Vector3.down * 20f;
		anim_Tx.transform.localScale = Vector3.one * 2f;
		playAmin(anim_Tx.gameObject, "qh_xl_anim", true, false, 1);
	}

	private void playAmin(GameObject anim_obj, string Anim_id, bool IsNeedNotifyEnd = true, bool IsNeedRote = false, int DoSomeTingFrameCount = 2)
	{
		anim_obj.SetActive(true);
		// Reuses an existing player component on the object and adds one only the first time.
		AminTexturePlay aminTexturePlay = anim_obj.GetComponent<AminTexturePlay>();
		if (aminTexturePlay == null)
		{
			aminTexturePlay = anim_obj.AddComponent<AminTexturePlay>();
		}
		aminTexturePlay.Location = anim_obj.transform.localPosition;
		aminTexturePlay.IsNeedNotifyEnd = IsNeedNotifyEnd;
		aminTexturePlay.IsNeedRote = IsNeedRote;
		// Frames are loaded from the Resources folder "S_Images/skill_anim/" plus Anim_id and
		// played at 12 frames per second.
		aminTexturePlay.Texture2Ds = Resources.LoadAll<Texture2D>("S_Images/skill_anim/" + Anim_id);
		aminTexturePlay.FramePerSecond = 12;
		aminTexturePlay.DoSomeTingFrameCount = DoSomeTingFrameCount;
		aminTexturePlay.IsOnePic = false;
		// The end callback is assigned only while it is empty, so repeated plays keep a single
		// handler.
		if (aminTexturePlay.aminTexturePlayEnd == null)
		{
			aminTexturePlay.aminTexturePlayEnd = aminTexturePlayEnd;
		}
		aminTexturePlay.playAnim();
	}

	private void aminTexturePlayEnd()
	{
		// The held reply is applied only after the animation finishes, and then the lock taken in
		// PlayXiLianAnim is released.
		BusiXiLianValue(xilian_result);
		unlockEvent();
	}
}
