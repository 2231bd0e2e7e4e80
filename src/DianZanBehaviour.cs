/*
 * On enable, this component requests a list from the server with request code 33 and builds a
 * scrolling grid with one row per returned record. busiFinish routes each reply by mType, which
 * DemandGetData sets to 1 and DemandDianZan sets to 2, so the right value must be set before each
 * request goes out. Clicking a row's button sends request 34 for that row, but only while its IsMb
 * flag is "0". On success, the cached record and its row are updated and a toast shows the amount
 * from getMoneyByPm. The "ok" button closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DianZanBehaviour : BaseMonoBehaviour
{
	private Transform mTrans;//null
	private UIPanel mPanel;//null
	private UIGrid mGrid;//null
	private UIScrollView mScroll;//null
	private GameObject mItem;//null
	/// <summary>
	/// Selects the reply handler in busiFinish: 1 means list data, 2 means a row request, and 0
	/// matches neither case.
	/// </summary>
	private int mType=0;
	/// <summary>
	/// Set from the clicked row's name and read again by DisposeDianZan when the reply arrives.
	/// </summary>
	private int selectIndex = 0;
	/// <summary>
	/// Holds one record per grid row, in the same order as the rows' numeric names.
	/// </summary>
	private List<MbData> mMbData = new List<MbData>();
	
	
	void Awake() {
		mTrans = transform;
	}
	
	void OnEnable () {
		DemandGetData();
	}
	
	/// <summary>
	/// Waits one frame, then looks up and caches the widgets. Every list reply reruns this, so the
	/// lookups and the ok listener are assigned again each time.
	/// </summary>
	private IEnumerator InitWidget () {
		yield return null;
		mPanel = mTrans.Find("Panel/Auto/center/Scroll View").GetComponent<UIPanel>();
		mScroll = mPanel.GetComponent<UIScrollView>();
		mGrid = mScroll.transform.FindChild("Grid").GetComponent<UIGrid>();
		mItem = mGrid.transform.FindChild("Item").gameObject;

		GetEventListener(mTrans.Find("Panel/Auto/button/ok").gameObject).onClick = new UIEventListener.VoidDelegate(OnButtonClick);
	}
	
	
	private void OnButtonClick(GameObject go)
	{
		Debug.Log(go.name);

		if (go.name.Equals("ok"))
		{
			closeDlgDialog();
		}
		else 
		{
			// DisposeGetData names each row after its index, so the parent's name parses back to
			// an index into mMbData; for example, a button under row "2" selects mMbData[2].
			selectIndex = int.Parse(go.transform.parent.name);
			if(mMbData[selectIndex].IsMb.Equals("0"))
			{
				DemandDianZan(mMbData[selectIndex].MpID, mMbData[selectIndex].Pm);
			}else {
				showToast("已经被膜拜过了!");
			}
		}
	}
	
	/// <summary>
	/// Fills one row's widgets from mMbData[index]. It serves both the first build and the redraw
	/// after the counter changes.
	/// </summary>
	private void addItem(Transform tf, int index)
	{
		MbData data = mMbData[index];
		UISprite icon =  tf.Find("iconBack/icon").GetComponent<UISprite>();
		//设置头像
		icon.spriteName = data.GenID;
		
		//设置其他字段的内容
		tf.FindChild("name").GetComponent<UILabel>().text = data.Name;
		tf.FindChild("pm").GetComponent<UILabel>().text = getPm(data.Pm);
		tf.FindChild("lv").GetComponent<UILabel>().text = "lv" + data.Lv;
		tf.FindChild("dz").GetComponent<UILabel>().text = "膜拜:" + data.MbNum + "次";
	}
	
	/// <summary>
	/// Maps "1" through "5" to amount strings; any other value gives an empty string, so the toast
	/// shows no number.
	/// </summary>
	private string getMoneyByPm(string pm) 
	{
		switch (pm) {
		case "1":
			return "3000";
		case "2":
		case "3":
		case "4":
			return "2000";
		case "5":
			return "1000";
		default:
			return string.Empty;
		}
	}
	
	private string getPm(string pm) {
		switch (pm) {
		case "1" : 
			return "第一名";
		case "2" : 
			return "第二名";
		case "3" : 
			return "第三名";
		case "4" : 
			return "第四名";
		case "5" : 
			return "第五名";
		default:
			return string.Empty;
		}
	}
	
	
	/// <summary>
	/// Needs at least seven ';'-separated fields in the order IsMb;Name;Lv;GenID;Pm;MpID;MbNum, and
	/// fewer throws. For example, "0;A;10;g1;2;77;5" gives IsMb "0", Pm "2" and MbNum "5".
	/// </summary>
	private void addMbData(int index, string data) 
	{
		MbData tmp = new MbData();
		string[] tmpStr = data.Split(new char[]{';'});
		tmp.IsMb = tmpStr[0];
		tmp.Name = tmpStr[1];
		tmp.Lv = tmpStr[2];
		tmp.GenID = tmpStr[3];
		tmp.Pm = tmpStr[4];
		tmp.MpID = tmpStr[5];
		tmp.MbNum = tmpStr[6];
		mMbData.Add(tmp);
	}

	private void DisposeDianZan(List<string> result) 
	{
		// Updates the cached record locally: MbNum "5" becomes "6" and IsMb becomes "1", so later
		// clicks on this row only show the toast.
		MbData item = mMbData[selectIndex];
		item.IsMb = "1";
		item.MbNum = (Utils.str2Int(item.MbNum) + 1).ToString();
		addItem(mGrid.transform.FindChild(selectIndex.ToString()), selectIndex);
		showToast("恭喜获得" + getMoneyByPm(item.Pm) + "元宝!");
	}
	
	private IEnumerator DisposeGetData(List<string> result)
	{
		yield return StartCoroutine(InitWidget());
	
		// Cleared before refilling because OnEnable requests the list again each time the
		// component is enabled.
		mMbData.Clear();
		for (int i = 0; i < result.Count; i++)
		{
			addMbData(i, result[i]);
			GameObject child;
			// When the row count differs from the data, the template item becomes row 0 and the
			// other rows are cloned from it.
			if (mGrid.transform.childCount != result.Count)
			{
				if (i == 0)
				{
					child = mItem;
				}else 
				{
					child = NGUITools.AddChild(mGrid.gameObject,mItem);
				}
			}
			else 
			{
				// When the counts match, existing rows are reused in place, keeping their order.
				child = mGrid.transform.GetChild(i).gameObject;
			}
			// Assigning onClick replaces any earlier delegate, so reused rows do not collect
			// duplicate handlers.
			GetEventListener(child.transform.FindChild("button").gameObject).onClick = new UIEventListener.VoidDelegate(OnButtonClick);
		
			child.name = i.ToString();
			addItem(child.transform, i);
		}
		// Waits one frame so the new or renamed children are in place before the grid lays them
		// out and the scroll view resets. The panel then fades from 0 to 1 over 0.5 seconds.
		yield return null;
		
		mGrid.Reposition();
		mScroll.ResetPosition();
		yield return null;
		PublicFuntion.BeginTweenAlpha(mPanel.gameObject, 0, 1, 0.5f);
	}
	
	/// <summary>
	/// A first entry of "1" means success; the first two entries are removed so the handlers
	/// receive only the payload. Otherwise result[1] is shown as a toast.
	/// </summary>
	protected override void busiFinish (List<string> result) {
		if (result[0].Equals("1")) {
			result.RemoveRange(0,2);
			switch (mType) {
			case 1 :
				StartCoroutine(DisposeGetData(result));
				break;
			case 2:
				DisposeDianZan(result);
				break;
			}
		} else {
			showToast(result[1]);
		}
	}
	
	
	private void DemandGetData()
	{
		mType = 1;
		showProcess();
		SendWCFRequest(14,
								33,
								Utils.str2Int(getGroupId()),
								getMacAddress(),
								null
								);
	}
	
	private void DemandDianZan(string ID, string Pm) 
	{
		mType = 2;
		showProcess();
		SendWCFRequest(14,
								34,
								Utils.str2Int(getGroupId()),
								getMacAddress(),
								new string[]{ID, Pm}
								);
	}
}
