/*
 * Shows a ranking list with tabs 4 to 6, fetching each tab's list from the server once and caching
 * it in a static dictionary. Start wires the tabs and the close button, then calls getRank.
 * getRank either draws the cached list or sends a single request. busiFinish parses the reply into
 * the cache and calls getRank again, so whichever tab is selected by then gets shown. Rows are
 * reused by name, and surplus rows are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class TongTianTaRankBehaviour : BaseMonoBehaviour {
	private const int GETRANK = 15;
	private int type;

	private GameObject item;
	private GameObject grid;
	private GameObject rank;
	private GameObject noLabel;

	private int now_LineupType;
	private int pending_LineupType = 0;//请求中的阵型，0表示无请求
	private int paiming;
	private int self_up_Num;//阵型当前显示的阵行数
	private UIScrollView usv;
	/// <summary>
	/// Static, so cached lists outlive the dialog and are shared by every instance; the shown code
	/// never removes entries.
	/// </summary>
	private static Dictionary<int, List<XzPaiHangInfo>> dics = new Dictionary<int, List<XzPaiHangInfo>>();
	private Transform mTransform;
	private bool isSetPaiming = false;//排名只设置一次
	void Awake() {
		mTransform = this.transform;
	}

	void Start () {
		// 得到预设 
		item = Resources.Load<GameObject>("Prefabs/DQ_FuBen_Rank_Item");
		grid = mTransform.Find("rankview/Grid").gameObject;
		rank = mTransform.Find("title_back/lbls/rank_lbl").gameObject;
		usv = mTransform.Find ("rankview").GetComponent<UIScrollView> ();
		now_LineupType = Utils.getShanZhenNum (getLevel() + "");
		// Keeps the unclamped value: if getShanZhenNum gives 2, tab 4 is selected, but later tab
		// clicks hide the rank label, since 2 never matches.
		self_up_Num = now_LineupType;
		noLabel = usv.transform.Find ("noLabel").gameObject;
		UIEventListener.Get( mTransform.Find("title_back/phquit").gameObject).onClick = QUIT;

		if (now_LineupType < 4) {
			now_LineupType = 4;
		}
		for(int i = 4; i <= 6; i++){
			GameObject gb = mTransform.Find("title_back/tab_obj/Tab_"+i).gameObject;
			UIEventListener.Get(gb).onClick = ButtonClick;
			gb.GetComponent<UIToggle>().value = now_LineupType == i;
		}
		this.getRank ();
	}

	private void ButtonClick(GameObject obj) {
		if (obj.transform.parent.name.Contains("item_")) {
			// Row buttons sit under objects named item_N; the index is parsed, but only a toast is
			// shown.
			int index = Utils.str2Int (obj.transform.parent.name.Split ('_') [1]);
			showToast ("阵容暂未开放");
		} else {
			string name = obj.name;
			// Tab objects are named Tab_4 to Tab_6, so the number after the underscore is the
			// lineup type; clicking the already selected tab does nothing.
			int type = Utils.str2Int (name.Split ('_') [1]);
			if (type != now_LineupType) {
				now_LineupType = type;
				rank.SetActive(self_up_Num == now_LineupType);
				this.getRank ();
			}
		}
	}

	private void QUIT(GameObject obj) {
		this.closeDlgDialog (null);
	}

	public void getRank(){
		if (dics.ContainsKey (now_LineupType)) {
			busiRankInfo(dics[now_LineupType]);
			return;
		}
		// Only one ranking request waits for its reply at a time; that reply fetches the current
		// tab if it changed.
		if (pending_LineupType != 0 && !IshaveBusiFinish) {
			return;
		}
		// Records which tab the reply belongs to, since now_LineupType can change before the reply
		// arrives.
		pending_LineupType = now_LineupType;
		//请求com.test.core.XzPaiHangInfo排行
		type = GETRANK;
		showProcess();
		SendWCFRequest(9, 9, this.getGroupIdInt(), this.getMacAddress(), now_LineupType + "");
	}

	protected override void busiErorFinish(List<string> result) {
		// An error reply of exactly two fields starting with "0" is treated as an empty ranking:
		// both header fields are stripped, an empty list is cached, and noLabel shows.
		if (result[0].Equals("0") && result.Count == 2) {
			busiFinish(result);
		} else {
			// Clearing the marker lets the next getRank send a request again.
			pending_LineupType = 0;
		}
	}
	
	protected override void busiFinish(List<string> result)
	{
		int index1 = type;
		switch (index1)
		{
		case GETRANK:
			int reqType = pending_LineupType;
			// Cleared before getRank runs, so that call may send a request for a tab chosen
			// meanwhile; the key check avoids a duplicate-key exception.
			pending_LineupType = 0;
			if (reqType != 0 && !dics.ContainsKey(reqType)) {
				dics.Add(reqType, this.SaxXzPaiHangInfo(result));
			}
			this.getRank ();
			break;
		}
	}

	private List<XzPaiHangInfo> SaxXzPaiHangInfo(List<string> result) {
		// Drops the two header fields from the caller's list. Each remaining entry is
		// id;name;level;barrier;stars, and fewer than five parts throws.
		result.RemoveRange (0, 2);
		List<XzPaiHangInfo> list = new List<XzPaiHangInfo> ();
		string[] strs = null;
		XzPaiHangInfo info = null;
		foreach (string items in result) {
			strs = items.Split (';');
			info = new XzPaiHangInfo();
			info.GroupID = strs[0];
			info.GroupName = strs[1];
			info.Level = strs[2];
			info.Barrier = strs[3];
			info.GetStar = strs[4];
			list.Add(info);
		}
		return list;
	}

	private void busiRankInfo(List<XzPaiHangInfo> list) {
		noLabel.SetActive (list.Count == 0);
		for (int i = 0, length = list.Count; i < length; i++) {
			XzPaiHangInfo info = list[i];
			// Rows are reused by name, and the rank number and click handler are set only when a
			// row is created, since both depend only on i.
			Transform tran = grid.transform.Find("item_" + i);
			if(tran == null) {
				tran = (Instantiate(item) as GameObject).transform;
				tran.name = "item_" + i;
				this.addChildToParent(grid, tran.gameObject);
				tran.Find("Ranking").GetComponent<UILabel>().text = (i + 1) + "";
				
				UIEventListener.Get(tran.Find("zrbtns").gameObject).onClick = this.ButtonClick;
			}
			if(!tran.gameObject.activeSelf){
				tran.gameObject.SetActive(true);
			}
			tran.FindChild("name").GetComponent<UILabel>().text = info.GroupName;
			tran.FindChild("lv/lv_lbl").GetComponent<UILabel>().text = info.Level;
			tran.FindChild("Sprite/chuang_lbl/lbl").GetComponent<UILabel>().text = info.Barrier;
			tran.FindChild("Sprite/star_lbl/lbl").GetComponent<UILabel>().text = info.GetStar;

			// Only the first list drawn sets the player's rank; if the group is absent, paiming
			// stays 0.
			if (!isSetPaiming) {
				if(info.GroupID.Equals(this.getGroupId())) {
					paiming = i + 1;
				}
			}
		}
		// Hides rows left over from a longer list: going from 10 rows to 3 hides children 3 to 9.
		for(int i = list.Count, length = grid.transform.childCount; i < length; i++) {
			grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		grid.GetComponent<UIGrid>().Reposition();;
		if (!isSetPaiming) {
			this.setRankValue();
			isSetPaiming = true;
		}

		usv.ResetPosition ();
	}
	
	private void setRankValue() {
		// A paiming of 0 means the group was not found in the list.
		if(paiming == 0) {
			rank.GetComponent<UILabel> ().text = "您的排名：未进榜";
		}else {
			rank.GetComponent<UILabel>().text = "您的排名：" + paiming;
		}
	}
}
