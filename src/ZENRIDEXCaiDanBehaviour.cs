/*
 * Runs a settings menu: it binds the exit, music and sound buttons, fills a grid with one menu
 * button per name in _nowp, and shows the user ID. The music and sound flags live in
 * ApplicationData, and each flag has an open/close button pair where only the button for the
 * current state is visible. Each server request stores its kind in send_Type before sending, so
 * busiFinish can act on the reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZENRIDEXCaiDanBehaviour : BaseMonoBehaviour {
	/// <summary>
	/// Request kinds; busiFinish handles a reply according to the kind stored most recently.
	/// </summary>
	public enum SEND_TYPE{
		NONE,
		SETBUG_ADD,
		SETCD_KEY,
		SETHAOYOU_KEY,
		SETUSER_PWD,
		Set_List,
		CHUANSHU,
		KY,
		QFDY
	}
	private SEND_TYPE send_Type;
	private GameObject _exit_btn;
	private GameObject _yx_close_btn;
	private GameObject _yx_open_btn;
	private GameObject _yy_close_btn;
	private GameObject _yy_open_btn;
	
	//一些列表
	private UIScrollView listview;
	private LoopScrollView lp;
	private UIGrid mGrid;
	
	//一些变化依据（名字，优先级）
	private List<string> _nowp = new List<string>(){
		"xitong_3",
		"userCenter",
		"xitong_9",
		"CDKduihuan",
	};
	private UILabel _user_name;
	private AutoFindWidget _afw_Widget;
	private Transform mTransform;
	private GameObject mTemplate;
	private List<string> _wp = new List<string>(){
		"xitong_3",
		"xitong_8",
		"xitong_9",
		"CDKduihuan",
		"xitong_7",
		"0009",
	};

	//是否拥有过复执奖励
	private bool haveReviewJiangli;
	private bool clickReview = true;
	void OnEnable(){
		StartCoroutine (InitView ());
	}

	IEnumerator InitView(){
		// The lookups run only on the first enable; later enables reuse the stored references.
		if(_afw_Widget == null){
			this.mTransform = transform;
			_afw_Widget = AutoFindWidget.Get(gameObject);
			listview = _afw_Widget.MyGetComponentByName<UIScrollView> ("Scroll View");
			mGrid = _afw_Widget.MyGetComponentByName<UIGrid>("Grid");
		}
		yield return StartCoroutine (InitViewByEnumerator ());
		doThenLogic();
	}
	
	IEnumerator InitViewByEnumerator(){
		//按钮初始化
		Transform obj = GameObject.Find ("AutoScale_Obj").transform;

		Transform xinxi = obj.transform.FindChild("bg_xinxi");
		GetEventListener (_exit_btn=obj.parent.FindChild("exit_btn").gameObject).onClick = ButtonClick;
		obj = null;
		_user_name = xinxi.transform.FindChild("user/user_name").gameObject.GetComponent<UILabel>();
		GetEventListener (_yx_close_btn=xinxi.transform.FindChild("yinxiao/yinxiao_close_btn").gameObject).onClick = ButtonClick;
		GetEventListener (_yx_open_btn=xinxi.transform.FindChild("yinxiao/yinxiao_open_btn").gameObject).onClick = ButtonClick;
		GetEventListener (_yy_close_btn=xinxi.transform.FindChild("yinyue/yinyue_close_btn").gameObject).onClick = ButtonClick;
		GetEventListener (_yy_open_btn=xinxi.transform.FindChild("yinyue/yinyue_open_btn").gameObject).onClick = ButtonClick;

		// The open button shows while music is on, and clicking it turns music off, so the two
		// buttons act as one toggle.
		if(ApplicationData.IsOpenYinYue){
			_yy_close_btn.SetActive(false);
			_yy_open_btn.SetActive(true);
		}else{
			_yy_close_btn.SetActive(true);
			_yy_open_btn.SetActive(false);
		}

		if(ApplicationData.IsOpenYinXiao){
			_yx_close_btn.SetActive(false);
			_yx_open_btn.SetActive(true);
		}else{
			_yx_close_btn.SetActive(true);
			_yx_open_btn.SetActive(false);
		}

		xinxi = null;

//		加入表格预设物体 
		if(mTemplate == null){
			//初始化列表
			mTemplate = Resources.Load<GameObject>("Prefabs/ZENRIDEX_CaiDan_Btn");
			_afw_Widget = AutoFindWidget.Get(mTemplate);
			UISprite uis = _afw_Widget.MyGetComponentByName<UISprite> ("btn_image");
			for (int i= 0; i < _nowp.Count; i++) {
				uis.spriteName = _nowp[i];
				uis.MakePixelPerfect();
				GetEventListener(NGUITools.AddChild(mGrid.gameObject,mTemplate)).onClick = ButtonClick;
			}
		}
		yield return 0;
	}

	/// <summary>
	/// 处理逻辑
	/// </summary>
	private void doThenLogic(){
		_user_name.text = ApplicationData.MenPaiInfo.userOnlyID;
	}

	/// <summary>
	/// Fixed buttons are matched by object name; the cloned menu buttons share a name, fall to the
	/// default branch and are matched by their btn_image sprite.
	/// </summary>
	private void ButtonClick(GameObject go){
		string name = go.name;
		switch (name) {
		case "exit_btn":
			closeDlgDialog();
			break;
		case "yinyue_open_btn":
			_yy_close_btn.SetActive(true);
			_yy_open_btn.SetActive(false);
			ApplicationData.IsOpenYinYue = false;
			SoundBehaviour.PauseBackgroundMusic();
			break;
		case "yinyue_close_btn":
			_yy_open_btn.SetActive(true);
			_yy_close_btn.SetActive(false);
			ApplicationData.IsOpenYinYue =true;
			SoundBehaviour.PlayBackgroundMusic(MusicState.ZHUUIBACKGROUND);
			break;
		case "yinxiao_open_btn":
			_yx_open_btn.SetActive(false);
			_yx_close_btn.SetActive(true);
			ApplicationData.IsOpenYinXiao = false;
			break;
		case "yinxiao_close_btn":
			_yx_open_btn.SetActive(true);
			_yx_close_btn.SetActive(false);
			ApplicationData.IsOpenYinXiao = true;
			break;
		default:
			Transform tf = go.transform.FindChild("btn_image");
			switch(tf.gameObject.GetComponent<UISprite>().spriteName){
			case "xitong_3":
				// Cached notices in gonggao_result are shown at once; otherwise Set_Listfun asks
				// the server, and busiFinish shows the reply.
				if(BaseMonoBehaviour.gonggao_result!= null && BaseMonoBehaviour.gonggao_result.Count>0){
					showgonggaoDialog(gonggao_result);
				}else {
					Set_Listfun();
				}
				break;
			case "userCenter":
				if(IsAnySDK){
					SDkBehaviour.Instance.enterPlatform();
				}
				break;
			case "qiehuanzhanghao":
				break;
			case "xitong_8":
				GameObject _dialog2= showDialog("LKL_newpassword","Prefabs/");
				break;
			case "CDKduihuan":
				showDialog("LKL_yqmDuihuan", "Prefabs/");
				break;
			case "0009":
				showDialog("LKL_fankui","Prefabs/");
				break;
			case "xitong_7":
				showDialog("LKL_kefu", "Prefabs/");
				break;
			case "xitong_12":
				showToast("内测期间暂未开放");
				break;
			case "xitong_9":
				toSceneView("DM_TuJianUI", false);
				closeDlgDialog();
				break;
			default:
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// send_Type says which request this reply answers. SETCD_KEY and SETHAOYOU_KEY replies change
	/// nothing here, and CHUANSHU sets haveReviewJiangli both here and in MenPaiInfo.
	/// </summary>
	protected override void busiFinish(List<string> result){
		
		switch (send_Type) {
		case SEND_TYPE.Set_List:
			showgonggaoDialog(result);
			break;
		case SEND_TYPE.SETCD_KEY:
			break;
		case SEND_TYPE.SETHAOYOU_KEY:
			break;
		case SEND_TYPE.CHUANSHU:
			ApplicationData.MenPaiInfo.haveReviewJiangli = this.haveReviewJiangli = true;
			break;
		}
	}
	
	/// <summary>
	/// 设置cd_key
	/// </summary>
	/// <param name="cd_key">Cd_key.</param>
	public void SetCD_KEY(string cd_key){
		// Each sender sets send_Type before showProcess and SendWCFRequest, and passes the group
		// ID parsed to int, the MAC address and its parameters.
		send_Type = SEND_TYPE.SETCD_KEY;
		showProcess();
		string[] p = {cd_key};
		SendWCFRequest (SERVICE_TYPE.USER,(int)Exec_PHP_Method.SERVICE_EXEC_PHP_POST_CDKEY,Utils.str2Int(getGroupId()),getMacAddress(),p);
	}
	
	/// <summary>
	/// 设置列表.
	/// </summary>
	public void Set_Listfun(){
		send_Type = SEND_TYPE.Set_List;
		showProcess();
		SendWCFRequest (SERVICE_TYPE.USER, (int)Exec_PHP_Method.SERVICE_EXEC_PHP_POST_LIST,Utils.str2Int(getGroupId()),getMacAddress(),null);
	}
	
	/// <summary>
	/// 设置好友id.
	/// </summary>
	/// <param name="haoyouma">Haoyouma.</param>
	public void SetHAOYOU(string haoyouma){
		send_Type = SEND_TYPE.SETHAOYOU_KEY;
		showProcess();
		string[] p = {haoyouma};
		SendWCFRequest (SERVICE_TYPE.USER,(int)Exec_PHP_Method.POST_HAOYOU,Utils.str2Int(getGroupId()),getMacAddress(),p);
	}
}
