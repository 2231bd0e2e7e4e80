/*
 * Holds references to one stage-info panel's labels, buttons, two scroll lists and the row prefab.
 * Init must run first to fill them from the given root transform. The setters format text into the
 * labels, and createItem adds rows to the first list's grid.
 */
using UnityEngine;

public class GuanKaInfo {
	public UILabel tzCiShu;
	public UILabel name;
	public UILabel describe;
	public UILabel xhTili;
	public UILabel sdNum;
	public GameObject SaoDan;
	public GameObject SaoDan10;
	public GameObject pk_btn;
	public GameObject close_btn;

	public UIGrid mGrid;        // Grid
	public UIScrollView mScroll;
	public UIPanel mPanel;

	public UIGrid m_df_Grid;        // Grid
	public UIScrollView m_df_Scroll;
	public UIPanel m_df_Panel;
	
	public GameObject prefabItem;
	public GameObject boss_item;
	
	public GuanKaInfo() {
	}
	
	// 初始化
	public void Init(Transform tf) {
		name = tf.FindChild ("name").GetComponent<UILabel> ();
		describe = tf.FindChild ("describe_Panel/describe").GetComponent<UILabel> ();
		xhTili = tf.FindChild ("saodang_left/tili").GetComponent<UILabel> ();
		tzCiShu = tf.FindChild ("saodang_left/ciChu").GetComponent<UILabel> ();

		// Each list is found through its scroll view. The UIPanel on that same object and its
		// "Grid" child are then taken from there.
		mScroll = tf.Find ("bg_diaoluo/Panel").GetComponent<UIScrollView>();
		mPanel = mScroll.GetComponent<UIPanel> ();
		mGrid = mPanel.transform.FindChild ("Grid").GetComponent<UIGrid> ();

		m_df_Scroll = tf.Find ("bg_difang/Panel").GetComponent<UIScrollView>();
		m_df_Panel = m_df_Scroll.GetComponent<UIPanel> ();
		m_df_Grid = m_df_Panel.transform.FindChild ("Grid").GetComponent<UIGrid> ();

		sdNum = tf.Find ("bg_saodang/nsaoDanQuan").GetComponent<UILabel> ();
		SaoDan = tf.Find ("bg_saodang/saoDan_1").gameObject;
		SaoDan10 = tf.Find ("bg_saodang/saoDan_10").gameObject;
		
		pk_btn = tf.Find ("pk_btn").gameObject;
		close_btn = tf.Find ("close_btn").gameObject;
		
		// The row prefab is loaded from Resources once per Init and reused by every createItem
		// call.
		prefabItem = Resources.Load ("Prefabs/CXL_GkSmallItem")as GameObject;
		
		boss_item = tf.Find ("bg_difang/boss_item").gameObject;
		
	}
	
	/// <summary>
	/// 设置体力
	/// </summary>
	/// <param name="tili">Tili.</param>
	public void setTili(string tili) {
		xhTili.text = "消耗体力: " + tili;
	}
	
	public void setCiShu(string cs, string max) {
		// Produces text such as "挑战次数: 3/5" from the count and maximum passed in.
		tzCiShu.text = "挑战次数: " + cs + "/" + max;
	}
	
	/// <summary>
	/// 设置描述信息
	/// </summary>
	/// <param name="info">Describle.</param>
	public void setDescribe(string info) {
		describe.text = info;
	}
	
	/// <summary>
	/// 创建新物品
	/// </summary>
	public void createItem() {
		// The new child is last in the grid, so childCount-1 is its index. The first row is
		// therefore named "0", the second "1", and so on.
		GameObject box = NGUITools.AddChild (mGrid.gameObject, prefabItem);
		
		// 名称
		box.name = (mGrid.transform.childCount-1).ToString ();
	}
}
