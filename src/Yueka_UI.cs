/*
 * Drives a panel of three purchasable items, each with one button that first buys and later
 * claims. On enable it wires the buttons once, links the nested scroll views, hides the panel and
 * requests its state. Replies pass through SendWCFRequest into Sub_busiFinish, which dispatches on
 * the stored request type. Is_Buy and Is_Get decide whether a click sends a buy or a claim
 * request, and button sprites and colliders are switched to show which item is owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 月卡界面
/// 2016/12/24
/// </summary>
public class Yueka_UI : BaseMonoBehaviour {

	public const int YueKa_info=1;
	public const int YueKa_Get = 2;
	public const int YueKa_Buy = 3;
   
	private bool IsInitFinish;
	/// <summary>
	/// Type of the request in flight, read when its reply arrives; a second request started before
	/// the first returns overwrites it.
	/// </summary>
	private int m_type;
	private bool Is_Buy;
	private bool Is_Get;
	private string Buy_Number;
	public YueKa_LingQu yueka_lingqu;
	public delegate void YueKa_LingQu ();
	/// <summary>
	/// Item records keyed by their first semicolon-separated field; the third field selects which
	/// of the three buttons a record belongs to.
	/// </summary>
	private Dictionary<string, string> Yueka_Number = new Dictionary<string, string>();
	private List<string> Yueka_type = new List<string>();
	private GameObject[] items = new GameObject[3];
	private GameObject Grid;


	private void OnEnable() 
	{
		StartCoroutine(InitView());
	}
	private void Start() {

    }

    #region 初始化加载界面
    private IEnumerator InitView(){

		// The one-time setup runs first, so items and the button listeners exist before the state
		// request is sent.
		yield return StartCoroutine(InitViewByEnumerator());
		yield return null;
		try {

			// Looks up the scroll view two parents up; if the hierarchy differs, the exception is
			// logged and setup continues.
			transform.Find("bg_big/Container").GetComponent<UIDragScrollView>().scrollView = transform.parent.parent.GetComponent<UIScrollView>();
			transform.Find("Matter/Container").GetComponent<ScrollControl>().parentScroll = transform.parent.parent.GetComponent<UIScrollView>();
			      
		} catch (System.Exception e) {
			
			Debug.Log ("Error:" + e);
			
		}

		doThenLogic();
	}
	
	private IEnumerator InitViewByEnumerator() {
		if(!IsInitFinish) {
			
			IsInitFinish = true;
			Grid = transform.Find("Matter/ScrollView/Grid").gameObject;
			for (int i = 1; i <= 3; i++)
			{
				items[i - 1] = Grid.transform.Find("item_" + i).gameObject;
				GetEventListener(Grid.transform.Find("item_" + i + "/btn_lq").gameObject).onClick = ButtonOnclick;


			}
		}
		yield return 0;
	}

	private void doThenLogic() {
		
		gameObject.GetComponent<UIWidget>().alpha = 0;

		StartCoroutine (SendWCFRequest (YueKa_info, 14, 20, null));
	}
	#endregion

	#region 请求网络数据
	IEnumerator SendWCFRequest(int type, int cmd1, int cmd2, string[] _param = null) { 
		
		m_type= type;
		WWW www = WEBUtils.GetWWW(cmd1, cmd2 , int.Parse(getGroupId()), getMacAddress(), _param);
		showProcess();
		yield return www; 
		// unlockEvent runs before the reply is checked, on success and failure alike.
		IshaveBusiFinish = true; unlockEvent();
		
		string result = null; 
		try { 
			if (www.error == null) { 
				result = www.text; 
				Sub_busiFinish(WEBUtils.getRequestResult(result));
			} else { 
				showToast("网络连接失败!");
				closeProcess();
				if (type == YueKa_Buy) {
					ResetBuyButtons();
				}
			} 
		} catch (Exception ex) { 
			print(ex);
			closeProcess();
		} 
		
	}
	#endregion


	/// <summary>
	/// 购买按钮回调
	/// </summary>
	/// <param name="go">Go.</param>
	void ButtonOnclick(GameObject go)
	{
		print(go.transform.parent.name);
		IsBuy(go);
	}

	/// <summary>
	/// 购买是否重复购买
	/// </summary>
    void IsBuy(GameObject on_it)
    {
		if (!Is_Buy)
		{
           // The item number is the part of the parent's name after the first underscore, so a
           // parent named item_2 gives type 2, which matches items[1].
           int type = Utils.str2Int(on_it.transform.parent.name.Split(new char[] { '_' })[1]);
			for (int i = 0; i < items.Length; i++)
			{
				// Before the server answers, the chosen button's label changes and every other
				// button is greyed out and made unclickable.
				if (i + 1 == type)
				{
					items[i].transform.Find("btn_lq/Sprite").GetComponent<UISprite>().spriteName = "lingqu";
				}
				else 
				{
					items[i].transform.Find("btn_lq").GetComponent<UISprite>().spriteName = "button_off2";
					items[i].transform.Find("btn_lq").GetComponent<BoxCollider>().enabled = false;
				}
			}
			string _number = null;
			foreach(KeyValuePair<string, string> yk in Yueka_Number)
			{
				// Types 1, 2 and 3 pick the record whose third field is "10", "30" or "50"; if
				// several match, the last one enumerated wins, and if none match, null is sent.
				if (yk.Value.Split(new char[] { ';' })[2].Equals("10") && type == 1)
				{
					_number = yk.Value.Split(new char[] { ';' })[0];
				}
				else if (yk.Value.Split(new char[] { ';' })[2].Equals("30") && type == 2)
				{
					_number = yk.Value.Split(new char[] { ';' })[0];
				}
				else if (yk.Value.Split(new char[] { ';' })[2].Equals("50") && type == 3)
				{
					_number = yk.Value.Split(new char[] { ';' })[0];
				}
			}
			print(_number);
			string[] param = new string[] { "0", "0", _number, "0" };
			Buy_Number = _number;
			StartCoroutine(SendWCFRequest(YueKa_Buy, 14, 28, param));
		}
		else 
		{
			if(Is_Get){
				on_it.GetComponent<BoxCollider>().enabled = false;
				on_it.GetComponent<UISprite>().spriteName = "button_off2";
			}else{
				on_it.GetComponent<BoxCollider>().enabled = true;
				on_it.GetComponent<UISprite>().spriteName = "button_on2";

				string[] param = new string[] {Buy_Number};
				// The coroutine runs synchronously until it yields on the download, so the
				// callback assigned just after is in place before the reply is handled.
				StartCoroutine(SendWCFRequest(YueKa_Get, 14, 21, param));
				//完成回调
				yueka_lingqu = () =>
				{
					on_it.GetComponent<BoxCollider>().enabled = false;
					on_it.GetComponent<UISprite>().spriteName = "button_off2";
				};


			}
		}

    }

	/// <summary>
	/// 恢复所有购买按钮
	/// </summary>
	private void ResetBuyButtons()
	{
		for (int j = 0; j < items.Length; j++)
		{
			items[j].transform.Find("btn_lq").GetComponent<UISprite>().spriteName = "button_on2";
			items[j].transform.Find("btn_lq/Sprite").GetComponent<UISprite>().spriteName = "goumai";
			items[j].transform.Find("btn_lq").GetComponent<BoxCollider>().enabled = true;
		}
	}

	#region 子界面返回
	/// <summary>
	/// 子界面返回.
	/// </summary>
	void Sub_busiFinish(List<string> result) {
		
		switch (m_type) {//返回请求
		case YueKa_info: 
			// A reply succeeds only when its first two fields are "1" and "0"; otherwise the
			// second field is shown as the message.
			if (result[0].Equals("1") && result[1].Equals("0"))
			{
				
				// Both loops take the last three reply entries: for a reply of eight entries,
				// indices 7, 6 and 5.
				for (int i = result.Count - 1; i > 0; i--)
				{
					if (i < result.Count - 3)
					{
						break;
					}
					else 
					{
						Yueka_type.Add(result[i]);
					}
				}
				for (int j = result.Count - 1; j > result.Count - 4; j--)
				{
					Yueka_Number[result[j].Split(new char[] { ';' })[0]] = result[j];
				}

				InitState(result);

				StartCoroutine(HuoDongBehaviour.Set_Alpha(this.gameObject.GetComponent<UIWidget>(),0.1f, 0.3f));
			}
			else 
			{
				showToast(result[1]);
			}
			break;
		case YueKa_Buy:
			if (result[0].Equals("1") && result[1].Equals("0"))
			{
				Is_Buy = true;
				showToast("购买成功!", 1);
			}
			else 
			{
				showToast(result[1]);
				ResetBuyButtons();
			}
			break;
		case YueKa_Get:
			if (result[0].Equals("1") && result[1].Equals("0"))
			{
				if (yueka_lingqu != null)
				{
					yueka_lingqu();
				}
				// The third field is split on an asterisk, and the part after it is shown as the
				// amount gained.
				showToast(string.Format("获得灵石:{0}灵石",result[2].Split(new char[] { '*' })[1]), 2);
			}
			else 
			{
				showToast(result[1]);
			}
			break;
		}
		// The progress indicator is closed here on a parsed reply; SendWCFRequest closes it on a
		// network error or an exception.
		closeProcess();

	}
	#endregion


	/// <summary>
	/// 初始化购买状态
	/// </summary>
	/// <param name="result">Result.</param>
	void InitState(List<string> result)
	{
		// Field 5 is "0" when nothing is owned; otherwise it serves as the owned record's number,
		// and field 4 tells whether the item has been claimed.
		if (result[5].Equals("0"))
		{
			Is_Buy = false;
			ResetBuyButtons();
		}
        else
        {
            for (int j = 0; j < items.Length; j++)
            {
                items[j].transform.Find("btn_lq").GetComponent<UISprite>().spriteName = "button_off2";
                items[j].transform.Find("btn_lq/Sprite").GetComponent<UISprite>().spriteName = "goumai";
                items[j].transform.Find("btn_lq").GetComponent<BoxCollider>().enabled = false;
            }
			Is_Buy = true;
			Buy_Number =result[5];
			if (result[4].Equals("0"))
			{
				Is_Get = false;
			}
			else 
			{
				Is_Get = true;
			}
			
			if (Yueka_Number.ContainsKey(result[5]))
			{
				// Maps the record to an index into items; an unrecognised third field leaves index
				// 0.
				int type = 0;
                switch (Yueka_Number[result[5]].Split(new char[] { ';' })[2])
                {
                    case "10":
						type = 0;
                        break;
                    case "30":
						type = 1;
                        break;
                    case "50":
						type = 2;
                        break;
                }
                // A claimed item stays greyed out; an unclaimed one is re-enabled with the claim
                // label, so the next click sends a claim.
                if (Is_Get)
				{
					items[type].transform.Find("btn_lq").GetComponent<UISprite>().spriteName = "button_off2";
					items[type].transform.Find("btn_lq/Sprite").GetComponent<UISprite>().spriteName = "lingqu";
					items[type].transform.Find("btn_lq").GetComponent<BoxCollider>().enabled = false;
				}
				else 
				{
					items[type].transform.Find("btn_lq").GetComponent<UISprite>().spriteName = "button_on2";
					items[type].transform.Find("btn_lq/Sprite").GetComponent<UISprite>().spriteName = "lingqu";
					items[type].transform.Find("btn_lq").GetComponent<BoxCollider>().enabled = true;
				}
				
			}
			
		}
	}
}
