/*
 * Shows the details of the static m_SelEqu, which callers set through SetSelEqu and SetToViewName
 * before the view is enabled, and lays out the action buttons from the show flag and the return
 * view name. The second button opens the upgrade view with a list of items whose EquType contains
 * "2". A list passed in is used directly; otherwise one is filtered from the cached equipment, or,
 * if nothing has been fetched yet, from the reply to request 4/1 handled in busiFinish. The third
 * button opens the change view, and btn_back returns to toviewname.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FabaoInfoBehaviour : BaseMonoBehaviour
{
	private GameObject EquInfo_second_btn;
	public static List<EquInfo> m_FabaoList;
	public static bool m_IsShowBtn;
	private GameObject EquInfo_third_btn;
	public static string toviewname;
	public static EquInfo m_SelEqu;
	public static bool m_IsSix;
	private AutoFindWidget m_afw;
	private void autoFindView()
	{
		if (m_afw == null)
		{
			m_afw = AutoFindWidget.Get(gameObject);
			m_afw.setCallBack(ButtonClick);
			// Both buttons are looked up once, with the finder, so InitViewValue can reposition
			// them on every enable.
			EquInfo_second_btn = m_afw.MyGetComponentByName<UISprite>("EquInfo_second_btn").gameObject;
			EquInfo_third_btn = m_afw.MyGetComponentByName<UISprite>("EquInfo_third_btn").gameObject;
		}
	}

	private void OnEnable()
	{
		autoFindView();
		InitViewValue();
	}

	public static void SetToViewName(string name)
	{
		toviewname = name;
	}

	public static void SetSelEqu(EquInfo info, bool bol, List<EquInfo> list = null)
	{
		m_SelEqu = info;
		m_IsShowBtn = bol;
		// The list is optional; a null list makes the second button build one on demand.
		m_FabaoList = list;
	}

	private void ButtonClick(GameObject obj)
	{
		switch (obj.name)
		{
		case "btn_back":
			toSceneView(toviewname, false);
			break;
		case "EquInfo_second_btn":
			FabaoUplvBehaviour.SetToViewName(toviewname);
			if (m_FabaoList == null)
			{
				if (IsGetEqu())
				{
					List<EquInfo> dataEquList = EquHelper.getDataEquList(0);
					m_FabaoList = new List<EquInfo>();
					for (int i = 0; i < dataEquList.Count; i++)
					{
						// Contains matches any EquType string holding the character "2", so both
						// "2" and "12" pass.
						if (dataEquList[i].EquType.Contains("2"))
						{
							m_FabaoList.Add(dataEquList[i]);
						}
					}
					FabaoUplvBehaviour.SetNowFabao(m_SelEqu, m_FabaoList);
					toSceneView("FH_fabaoshengji", false);
				}
				else
				{
					GetZhuangbeiList();
				}
			}
			else
			{
				FabaoUplvBehaviour.SetNowFabao(m_SelEqu, m_FabaoList);
				toSceneView("FH_fabaoshengji", false);
			}
			break;
		case "EquInfo_third_btn":
			ChangeBehaviour.change_type = ChangeBehaviour.ChangeType.EQU_CHANGE;
			toSceneView("DQ_Change_UI", false);
			break;
		}
	}

	private void GetZhuangbeiList()
	{
		showProcess();
		SendWCFRequest(4, 1, Utils.str2Int(getGroupId()), getMacAddress(), null);
	}

	protected override void busiFinish(List<string> result)
	{
		// This view sends only request 4/1, so every reply is parsed as an equipment list. The
		// list is added to the shared dictionaries and marked as fetched, so later IsGetEqu checks
		// can use the cache.
		List<EquInfo> result2 = EquSAXHandler.getResult(result);
		EquHelper.InsertValuesToEquDics(result2, true);
		SetGetEquStatus(true);
		m_FabaoList = new List<EquInfo>();
		for (int i = 0; i < result2.Count; i++)
		{
			if (result2[i].EquType.Contains("2"))
			{
				m_FabaoList.Add(result2[i]);
			}
		}
		FabaoUplvBehaviour.SetNowFabao(m_SelEqu, m_FabaoList);
		toSceneView("FH_fabaoshengji", false);
	}

	private void InitViewValue()
	{
		// Only the two named return views are laid out; for any other toviewname the buttons keep
		// their previous state. From the lineup view with buttons shown, both buttons sit 140
		// units either side of centre; otherwise at most one button shows.
		if (m_IsShowBtn)
		{
			switch (toviewname)
			{
			case "FH_zhuangbei":
				EquInfo_second_btn.transform.localPosition = Vector3.zero;
				EquInfo_second_btn.SetActive(true);
				EquInfo_third_btn.SetActive(false);
				break;
			case "DQ_ZhenRong_UI":
				EquInfo_second_btn.transform.localPosition = new Vector3(140f, 0f, 0f);
				EquInfo_second_btn.SetActive(true);
				EquInfo_third_btn.transform.localPosition = new Vector3(-140f, 0f, 0f);
				EquInfo_third_btn.SetActive(true);
				break;
			}
		}
		else
		{
			switch (toviewname)
			{
			case "FH_zhuangbei":
				EquInfo_third_btn.SetActive(false);
				EquInfo_second_btn.SetActive(false);
				break;
			case "DQ_ZhenRong_UI":
				EquInfo_third_btn.transform.localPosition = Vector3.zero;
				EquInfo_second_btn.SetActive(false);
				EquInfo_third_btn.SetActive(true);
				break;
			}
		}
		m_afw.MyGetComponentByName<UILabel>("Equname").text = m_SelEqu.EquName;
		m_afw.MyGetComponentByName<UISprite>("Equ_Spr").spriteName = m_SelEqu.EquID;
		setEquKuangSprite(m_afw.MyGetComponentByName<UISprite>("kuang"), m_SelEqu);
		m_afw.MyGetComponentByName<UILabel>("zuidi_lv_right").text = m_SelEqu.GEquLevel;
		m_afw.MyGetComponentByName<UILabel>("lv_text").text = "LV." + m_SelEqu.EquLevel;
		ZhuangBeiBehaviour.SetAttLeft(m_afw.MyGetComponentByName<UILabel>("chara_left1"), m_SelEqu.AttributeType);
		m_afw.MyGetComponentByName<UILabel>("chara_right1").text = "+" + m_SelEqu.Attribute + "%";
		m_afw.MyGetComponentByName<UILabel>("jianjie").text = m_SelEqu.EquDirections;
		// An AddAttributeType of "0" hides the second attribute row; otherwise the row shows, for
		// example, "+12%" for AddAttribute "12".
		if (!(m_SelEqu.AddAttributeType == "0"))
		{
			m_afw.MyGetComponentByName<Transform>("fabao_two").gameObject.SetActive(true);
			ZhuangBeiBehaviour.SetAttLeft(m_afw.MyGetComponentByName<UILabel>("chara_left2"), m_SelEqu.AddAttributeType);
			m_afw.MyGetComponentByName<UILabel>("chara_right2").text = "+" + m_SelEqu.AddAttribute + "%";
		}
		else
		{
			m_afw.MyGetComponentByName<Transform>("fabao_two").gameObject.SetActive(false);
		}
	}
}
