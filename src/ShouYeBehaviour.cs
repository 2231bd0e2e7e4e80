/*
 * Drives the main home screen: it wires each active collider button to one click handler, shows
 * the player's sect info in the title bar, and toggles red-dot hints and lock icons from that
 * data. Awake plays the main background music once per process and hides the "houtai" child; Start
 * runs InitView and sets isStartRun so later OnEnable calls refresh the title and re-request sect
 * info. Replies arrive in busiFinish for the single request (routed by send_Type) and in
 * busiWCFMultiFinish for the first-entry batch (routed by model key). Both write
 * ApplicationData.MenPaiInfo before the hints are redrawn. After the batch reply, startXsyd
 * resumes the beginner guide at a checkpoint step, once per process.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShouYeBehaviour : BaseMonoBehaviour
{
	public enum SendType
	{
		NONE,
		MENPAI_NAME,
		MENPAI_INFO
	}
	/// <summary>
	/// Static and starts true; doThenLogic reads it once and clears it, so only the first InitView
	/// after it is set sends the batch request and allows the notice dialog.
	/// </summary>
	public static bool isFromChooseServer=true;		//是否从ChooseServerBehaviour进来的
	private Transform mTransform;
	private SendType send_Type;
	/// <summary>
	/// Static and set after the first Start, so OnEnable does nothing on the very first enable but
	/// refreshes on every later one, also for new instances of the screen.
	/// </summary>
	private static bool isStartRun;
	/// <summary>
	/// Static guard that lets startXsyd resume the guide at most once per process.
	/// </summary>
	private static bool IsShouYeZhiYinFirst;
	public static bool ishavePlayMusic;
	private bool IsTest = false;
	private bool IsNeedShowGongGao = false;
	/// <summary>
	/// True only between Awake and Start; Unity runs OnEnable in that window on a new instance,
	/// which OnEnable uses to tell the first enable apart.
	/// </summary>
	private bool isAwake;

	//聊天
	private GameObject liaoTian_obj;

	/// <summary>
	/// Payload of the seven-day login reply without its two header entries; rebuilt by each batch
	/// reply and read by getQiRiXX.
	/// </summary>
	private static List<string> qiri_result;
	/// <summary>
	/// Set by the notice reply while the guide is still running, so busiFinish can show the
	/// seven-day dialog once a later sect info reply reports isNeedYindao as -1, then cleared.
	/// </summary>
	private static bool isNewZhangHao;
	void Awake()
	{
		mTransform = transform;
		mTransform.Find("houtai").gameObject.SetActive(false);
		// Publishes this screen through the static shouye_obj field of the base class.
		BaseMonoBehaviour.shouye_obj = gameObject;
		if (!ishavePlayMusic) {
			SoundBehaviour.PlayBackgroundMusic (MusicState.ZHUUIBACKGROUND);
			ishavePlayMusic = true;
		}
		isAwake=true;
	}
	void Start()
	{
		StartCoroutine(InitView());
		isStartRun = true;
		isAwake=false;
	}
	void OnEnable()
	{
		// Re-enables the QuitBehaviour found in the scene each time this screen is shown.
		FindObjectOfType<QuitBehaviour>().enabled=true;
		if (isStartRun) {
			showTitleInfoValue ();
			sendMenPaiInfo();

			// On a re-enable, steps 40, 50 and 65 are reshown, except during a new instance's
			// first enable, where the side-panel tween callback shows them instead; step 70 is
			// always reshown.
			switch (XinShouYinDao.Instance.SelectIndex) {
			case 40:
			case 50:
			case 65:
				if(!isAwake)
					XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
				break;
			case 70:
				XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
				break;
			default:
				break;
			}

		}
	}
	
	/// <summary>
	/// Re-runs FindView so hint references are current, redraws hints from the cached data, and
	/// sets send_Type before sending so busiFinish parses the reply as sect info.
	/// </summary>
	void sendMenPaiInfo()
	{
		FindView ();
		setTishiStaus();
		/**门派信息cash*/
		send_Type = SendType.MENPAI_INFO;
		SendWCFRequest(1, 2, Utils.str2Int(getGroupId()), getMacAddress(), null);
	}
	private GameObject cebian_obj;
	/// <summary>
	/// Waits for the view lookup (which spends one frame), then runs the first-entry logic, then
	/// slides the side panel; isOut starts false, so this first slide moves it to the origin.
	/// </summary>
	private IEnumerator InitView()
	{
		yield return StartCoroutine(InitViewByEnumerator ());
		doThenLogic ();

		PlayCeBianTween ();
	}
	private void doThenLogic()
	{
		if (isFromChooseServer) {
			GetCacheInfoMultiRequest();
			IsNeedShowGongGao=true;
		}
		isFromChooseServer = false;
	}
	private IEnumerator InitViewByEnumerator()
	{
		cebian_obj = mTransform.Find("cebian/bg/bg").gameObject;
		// Runs when the side-panel tween finishes, showing guide steps 40, 50 or 65 if the guide
		// is at one of them.
		cebian_obj.GetComponent<TweenPosition> ().AddOnFinished (delegate {
			switch (XinShouYinDao.Instance.SelectIndex) {
			case 40:
			case 50:
			case 65:
				XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex);
				break;
			}
		});
		FindView ();

		// Yields one frame so the caller's yield return waits until the next frame before
		// continuing.
		yield return 0;
	}
	private GameObject chuanshuTishi_obj;
	private GameObject shimenTishi_obj;
	private GameObject huobanTishi_obj;
	private GameObject zhuangbeiTishi_obj;
	private GameObject jingjichangTishi_obj, zhenrongTishi_obj, beibaoTishi_obj,qiandaoTishi_obj;
	private GameObject dz_suo,neidan_suo,jingji_suo, jishiTishi_obj,zongPai_suo;
	/// <summary>
	/// Only active BoxColliders are returned by GetComponentsInChildren here. The "tishi" (hint)
	/// and "suo" (lock) children are cached for the named buttons, and every collider found gets
	/// ButtonOnclick. The jingjichang button supplies both kinds of child. Hints for tabs 1, 4 and
	/// 5 come from the shared TabControllerBehaviour.TabUI.
	/// </summary>
	private void FindView()
	{
		BoxCollider[] objs = transform.GetComponentsInChildren<BoxCollider> ();
		foreach (BoxCollider bc in objs) {
			switch(bc.name){
			case "chuanshu":
				chuanshuTishi_obj = bc.transform.Find("tishi").gameObject;
				break;
			case"shimen":
				shimenTishi_obj = bc.transform.Find("tishi").gameObject;
				break;
			case"huoban":
				huobanTishi_obj = bc.transform.Find("tishi").gameObject;
				break;
			case "zhuangbei":
				zhuangbeiTishi_obj=bc.transform.Find ("tishi").gameObject;
				break;
			case"jingjichang":
				jingjichangTishi_obj=bc.transform.Find ("tishi").gameObject;
				jingji_suo=bc.transform.Find("suo").gameObject;
				break;
			case"qiandao":
				qiandaoTishi_obj=bc.transform.Find("tishi").gameObject;
				break;
			case"liandan":
				neidan_suo=bc.transform.Find("suo").gameObject;
				break;
			case"duanzao":
				dz_suo=bc.transform.Find("suo").gameObject;
				break;
			case"zongpai":
				zongPai_suo=bc.transform.Find("suo").gameObject;
				break;
			}
			// Assigning with = replaces any earlier handler, so the repeated FindView calls from
			// sendMenPaiInfo do not stack clicks.
			GetEventListener(bc.gameObject).onClick=ButtonOnclick;
		}
	
		zhenrongTishi_obj=TabControllerBehaviour.TabUI.transform.Find("Grid/Tab_1/tishi").gameObject;
		beibaoTishi_obj=TabControllerBehaviour.TabUI.transform.Find("Grid/Tab_4/tishi").gameObject;
		jishiTishi_obj=TabControllerBehaviour.TabUI.transform.Find("Grid/Tab_5/tishi").gameObject;
	}

	/// <summary>
	/// Handles only the single sect info request; result[0] is the status entry, and "1" is treated
	/// as success here and in the batch handler.
	/// </summary>
	protected override void busiFinish (List<string> result)
	{
		switch (send_Type) {
		case SendType.MENPAI_INFO:
			if (result != null && result[0].Equals ("1")) {
				MenpaiInfo mpinfo = MenPaiInfoHandler.getMenpaiInfo (result);
				if (mpinfo != null && mpinfo.groupId != null) {
					ApplicationData.MenPaiInfo = mpinfo;
					showTitleInfoValue();
					setTishiStaus();
					// A new account whose guide has just finished gets the seven-day dialog once,
					// after which the flag is cleared.
					if (isNewZhangHao && ApplicationData.MenPaiInfo.isNeedYindao == -1) {
						getQiRiXX();
						isNewZhangHao = false;
					}
				}
			}
			break;
		default:
			break;
		}

	}
	/**
	 * 打开主界面时，启动判断是否cache缓存
	 */
	private void GetCacheInfoMultiRequest()
	{
		// Builds ten request models that share group id and MAC address; the last argument of each
		// is the key busiWCFMultiFinish looks the reply up by, so the two must stay in step.
		MultiRequestModel getMenpaiInfoModel = new MultiRequestModel (1, 
		                                                                 2, 
		                                                              getGroupIdInt(), getMacAddress(), null,"group");
		MultiRequestModel getDiziInfoModel = new MultiRequestModel (2, 
		                                                               2, 
		                                                            getGroupIdInt(), getMacAddress(), new string[]{"2"},"dizi");
		MultiRequestModel getHunpoModel = new MultiRequestModel (2, 
		                                                         6, 
		                                                         getGroupIdInt(), getMacAddress(), null,"hunpo");
		MultiRequestModel getGoodsModel = new MultiRequestModel (7, 
		                                                               1, 
		                                                               getGroupIdInt(), getMacAddress(), null,"goods");
		MultiRequestModel getLiaoTianModel = new MultiRequestModel (3, 
		                                                 15, 
		                                                 getGroupIdInt(), getMacAddress(), null,"liaotian");
		MultiRequestModel getGongGaoModel = new MultiRequestModel (3, 
		                                            17, 
		                                            getGroupIdInt(), getMacAddress(), new string[]{"3"},"gonggao");
		MultiRequestModel getSuipianModel = new MultiRequestModel (4, 
		                                                        8, 
		                                                        getGroupIdInt(), getMacAddress(), null,"suipian");
		MultiRequestModel getDZTModel = new MultiRequestModel (4, 
		                                                           11, 
		                                                           getGroupIdInt(), getMacAddress(), null,"dzt");
		MultiRequestModel getEquModel = new MultiRequestModel (4, 
		                                                       1, 
		                                                       getGroupIdInt(), getMacAddress(), null,"equ");
		MultiRequestModel getQiRiModel = new MultiRequestModel (14, 
		                                                       61, 
		                                                       getGroupIdInt(), getMacAddress(), null,"qiridenglu");
		// Opens the progress overlay that busiWCFMultiFinish closes on both its normal and its
		// exception path.
		showProcess (false);
		
		SendWCFMultiRequest (new MultiRequestModel[]{
			getMenpaiInfoModel,
			getDiziInfoModel,
			getHunpoModel,
			getGoodsModel,
			getLiaoTianModel,
			getGongGaoModel,
			getSuipianModel,
			getDZTModel,
			getEquModel,
			getQiRiModel
		});
	}
	/// <summary>
	/// Each key is handled on its own, so a missing or failed part skips only that data. Any
	/// exception is shown as a long toast, and the overlay is still closed and the guide started.
	/// </summary>
	public override void busiWCFMultiFinish (Dictionary<string, List<string>> dic){
		try{
			List<string> local_result=null;
			// A null or empty reply skips all parsing, but the overlay is still closed and the
			// guide still started below.
			if(dic!=null && dic.Count>0){
				if(dic.ContainsKey("group")){
					local_result=dic["group"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						MenpaiInfo mpinfo = MenPaiInfoHandler.getMenpaiInfo (local_result);
						if (mpinfo != null && mpinfo.groupId != null) {
							ApplicationData.MenPaiInfo = mpinfo;
							showTitleInfoValue();
						}
					}
				}
				if(dic.ContainsKey("dizi")){
					local_result=dic["dizi"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						List<Dizi> diziList=DiziInfoSAXHandler.getResult(local_result,true);
						DiziHelper.InsertValuesToDiziDics (diziList,true);

						// Replaces the parsed list with the disciples of lineup 0, so gear, skills
						// and minge are gathered only for those, then each kind is inserted once
						// in a single batch.
						diziList=DiziHelper.getDataDiziList(0,ZhenRongType.ZhenRong);
						SetGetDiziStatus(true);
						
						List<EquInfo> equlist=new List<EquInfo>();
						List<SkillInfo> skilllist=new List<SkillInfo>();
						List<MingGeInfo> minggelist= new List<MingGeInfo>();
						List<EquInfo> temp_EquL=null;
						List<SkillInfo> temp_SkillL=null;
						List<MingGeInfo> temp_MinggeL =null;
						foreach (Dizi dizi in diziList) {
							temp_EquL=EquSAXHandler.getEquInfoList(dizi);
							temp_SkillL=SkillSAXHandler.getSkillInfoList(dizi);
							temp_MinggeL=MingGeSAXHandler.getMinggeInfoList(dizi);
						
							if(temp_EquL!=null){
								equlist.AddRange(temp_EquL);
							}
							if(temp_SkillL!=null){
								skilllist.AddRange(temp_SkillL);
							}
							if(temp_MinggeL!=null){
								minggelist.AddRange(temp_MinggeL);
							}
						}

						EquHelper.InsertValuesToEquDics(equlist,true);
						SkillHelper.InsertValuesToSkillDics(skilllist);
						DataMingGeHelper.InsertValuesToMinggeDics(minggelist,true);
					}
				}
				if(dic.ContainsKey("hunpo")){
					local_result=dic["hunpo"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						HunPoInfo.get_Base_DiziDics(local_result);
						SetGetHunPoStatus(true);
					}
				}
				if(dic.ContainsKey("goods")){
					local_result=dic["goods"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						string[] sec;
						// Entries start at index 2 after the header pair, each split on ';' into
						// id and value; ids 4036 and 4037 are skipped, and ids missing from
						// DBData.Goods_Dics are ignored. For example "1001;5" becomes
						// UpDateGoods("1001", "5") when 1001 is known.
						for(int i=2;i<local_result.Count;i++){
							sec = local_result[i].Split(new char[]{';'});
							if(sec[0].Equals("4036")||sec[0].Equals("4037")){
								continue;
							}
							if(DBData.Goods_Dics.ContainsKey(sec[0])){
								GoodsHelper.UpDateGoods(sec[0],sec[1]);
							}
						}
						SetGetGoods(true);
					}
				}

				if(dic.ContainsKey("liaotian")){
					local_result=dic["liaotian"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						// Only the third entry of the chat reply is kept.
						Constant.ltip=local_result[2];
					}
				}
				if (dic.ContainsKey ("gonggao")) {
					local_result=dic["gonggao"];
					if(local_result!=null && local_result[0].Equals("1")){
						gonggao_result=local_result;
						// While the guide is running the notice is skipped and isNewZhangHao
						// defers the seven-day dialog to busiFinish; once the guide is done and
						// this is the first entry, the notice opens and the seven-day dialog
						// follows when it closes.
						isNewZhangHao = !(ApplicationData.MenPaiInfo.isNeedYindao == -1);
						if(IsNeedShowGongGao && ApplicationData.MenPaiInfo.isNeedYindao==-1){
							showgonggaoDialog(gonggao_result, ()=>{
								getQiRiXX();
							});
						}
					}
				}
				if(dic.ContainsKey("suipian")){
					local_result=dic["suipian"];//装备碎片
					if (local_result!=null && local_result[0].Equals ("1")) {
						for (int i=2; i<local_result.Count; i++) {
							// Fragment entries, from index 2, are split on '*'; forging entries
							// below are split on ';' instead.
							string[] strs = local_result [i].Split (new char[]{ '*' });
							EquHelper.UpDateEquSuiPian (strs [0], strs [1]);
						}
						SetGetEquSuiPianInfo(true);
					}
				}
				if(dic.ContainsKey("dzt")){
					local_result=dic["dzt"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						for (int i=2; i<local_result.Count; i++) {
							string[] strs = local_result [i].Split (new char[]{ ';' });
							EquHelper.UpDateDuanZaoInfo (strs [0], strs [1]);
						}
						SetGetEquDuanZaoInfo(true);
					}
				}
				if(dic.ContainsKey("equ")){
					local_result=dic["equ"];
					if (local_result!=null && local_result[0].Equals ("1")) {
						EquHelper.InsertValuesToEquDics(EquSAXHandler.getResult(local_result),true);
						SetGetEquStatus(true);
					}
				}
				
				// Runs whenever the batch reply is non-empty, whichever keys it holds.
				if(IsAnySDK){
					SDkBehaviour.Instance.submitLoginGameRole();
					SDkBehaviour.Instance.showToolBar();
				}
				if(dic.ContainsKey("qiridenglu")){
					local_result=dic["qiridenglu"];
					// Reset first, so a batch reply without this key also leaves the list empty
					// rather than keeping an older payload.
					qiri_result=new List<string>();
					// Removes the two header entries, so qiri_result[0] becomes the first payload
					// item. A missing, failed or short reply leaves it empty.
					if (local_result!=null && local_result.Count>=2 && local_result[0].Equals ("1")) {
						local_result.RemoveRange(0,2);
						qiri_result=local_result;
					}
				}
				// Called once after all keys are parsed; it returns early while the guide is
				// running.
				setTishiStaus();
			}
			closeProcess ();

			//xinshouyindao
			StartCoroutine (startXsyd ());
		}catch(System.Exception ex){
			showToast(ex.ToString(),10f);
			closeProcess ();
			StartCoroutine (startXsyd ());
		}
	}
	/// <summary>
	/// Waits frame by frame until the guide reports IsCreate, then maps the saved step to a
	/// checkpoint. For example, saved step 7 becomes 9 and step 9 is shown, while steps 1 and 2
	/// become 1 and open tab 5 instead. Step 36 and anything above 73 fall to default and end with
	/// nothing done.
	/// </summary>
	private IEnumerator startXsyd()
	{
		if (!IsShouYeZhiYinFirst) {
			IsShouYeZhiYinFirst=true;
			if (ApplicationData.MenPaiInfo.isNeedYindao != -1) {
				XinShouYinDao.Instance.Init(ApplicationData.MenPaiInfo.isNeedYindao);
				while(!XinShouYinDao.Instance.IsCreate){
					yield return null;
				}
				XinShouYinDao.IsFirstShow=true;
				switch (XinShouYinDao.Instance.SelectIndex) {
				case 0:
					XinShouYinDao.Instance.show (0);
					yield break;
				case 1:
				case 2:
					XinShouYinDao.Instance.SelectIndex = 1;
					TabControllerBehaviour.ToTabView (5);
					yield break;
				case 3:
				case 4:
				case 5:
					XinShouYinDao.Instance.SelectIndex = 5;
					TabControllerBehaviour.ToTabView (5);
					yield break;
				case 6:
				case 7:
				case 8:
				case 9:
					XinShouYinDao.Instance.SelectIndex = 9;
					XinShouYinDao.Instance.show (9);
					yield break;
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
					XinShouYinDao.Instance.SelectIndex = 10;
					TabControllerBehaviour.ToTabView (2);
					yield break;
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
					XinShouYinDao.Instance.SelectIndex = 19;
					XinShouYinDao.Instance.show (19);
					yield break;
				case 25:
				case 26:
				case 27:
					XinShouYinDao.Instance.SelectIndex = 26;
					XinShouYinDao.Instance.show (26);
					yield break;
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
					XinShouYinDao.Instance.SelectIndex = 32;
					XinShouYinDao.Instance.show (32);
					yield break;
				case 34:
				case 35:
				case 37:
					XinShouYinDao.Instance.SelectIndex = 35;
					TabControllerBehaviour.ToTabView (1);
					yield break;
				case 38:
				case 39:
				case 40:
					XinShouYinDao.Instance.SelectIndex = 39;
					XinShouYinDao.Instance.show (39);
					yield break;
				case 41:
				case 42:
				case 43:
				case 44:
				case 45:
				case 46:
				case 47:
				case 48:
					XinShouYinDao.Instance.SelectIndex = 45;
					TabControllerBehaviour.ToTabView (1);
					yield break;
				case 49:
				case 50:
					XinShouYinDao.Instance.SelectIndex = 50;
					XinShouYinDao.Instance.show (50);
					yield break;
				case 51:
				case 52:
				case 53:
				case 54:
				case 55:
				case 56:
					XinShouYinDao.Instance.SelectIndex = 54;
					XinShouYinDao.Instance.show (54);
					yield break;
				case 57:
				case 58:
				case 59:
					XinShouYinDao.Instance.SelectIndex = 59;
					XinShouYinDao.Instance.show (59);
					yield break;
				case 60:
				case 61:
				case 62:
					XinShouYinDao.Instance.SelectIndex = 62;
					XinShouYinDao.Instance.show (62);
					yield break;
				case 63:
				case 64:
				case 65:
				case 66:
					XinShouYinDao.Instance.SelectIndex = 65;
					XinShouYinDao.Instance.show (65);
					yield break;
				case 67:
				case 68:
				case 69:
				case 70:
					XinShouYinDao.Instance.SelectIndex = 70;
					XinShouYinDao.Instance.show (70);
					yield break;
				case 71:
				case 72:
				case 73:
					// Only steps 71 to 73 leave the switch and reach the request below.
					break;
				default:
					yield break;
				}
				Public_UI.GetComponent<ClearStausBehavour>().SendZhiYinResquest();
			} 
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Level-gated entries compare getLevel() with the
	/// FunctionOpenLevel value and show a toast naming that level when it is below. Unmatched names
	/// do nothing.
	/// </summary>
	public void ButtonOnclick(GameObject go)
	{
		switch (go.name) {
		case "zongpai":
			if (getLevel() < (int)FunctionOpenLevel.zongpai) {
				showToast("宗派" + (int)FunctionOpenLevel.zongpai + "级开放！");
			} else {
				toSceneView ("DQ_ZongPai_UI");
			}
			break;

		case "chongwu":
			showToast("暂未开放,敬请期待！");
			break;
		case"duanzao":
			if (getLevel () < (int)FunctionOpenLevel.duanzao) {
				showToast ("锻造功能" + (int)FunctionOpenLevel.duanzao + "级开放！");
			} else {
				// Clears the forge screen's static selection so it opens without a preselected
				// item.
				EquDuanZaoBehaviour.sel_equ=null;
				EquDuanZaoBehaviour.sel_dzinfo=null;
				toSceneView ("DQ_EquDuanZao");
			}
			break;
		case "jiangli":
			showToast ("暂未开放,敬请期待！");
			break;
		case"qiandao":
			GameObject o=showDialog ("LKL_qiandao", "Prefabs/");
			// Once sign-in is done, the hint is hidden and qiandaoTishi is set to "1";
			// setTishiStaus shows this hint only while the value is "0".
			o.GetComponent<QianDaoBehaviour>().mCall=()=>{
				qiandaoTishi_obj.SetActive(false);
				ApplicationData.MenPaiInfo.qiandaoTishi="1";	
			};
			break;
		case "huodong":
			toSceneView ("Zyx_huodong");
			break;
		case "shimen":
			toSceneView ("FH_shimen");
			break;
		case "haoyou":
			toSceneView ("DM_TuJianUI");
			break;
		case "chuanshu":	
			// Places the panel under Public_UI at (0,70,0); its callback re-sends the sect info
			// request so hints refresh when it finishes.
			GameObject chuanshu_obj=NGUITools.AddChild(Public_UI,Resources.Load<GameObject>("Prefabs/ZENRIDEX_ChuanShu"));
			chuanshu_obj.transform.localPosition=new Vector3(0,70,0);
			FindObjectOfType<ChuanshuBehaviour>().mCall=()=>{
				sendMenPaiInfo();
			};
			break;
		case "zhuangbei":
			toSceneView ("FH_zhuangbei");
			break;
		case "jineng":
			toSceneView("DQ_jineng");
			break;
		case "jingjichang":
			if (getLevel () < (int)FunctionOpenLevel.jingjiisOpen) {
				showToast ("竞技场" + (int)FunctionOpenLevel.jingjiisOpen + "级开放！");
			} else {
				toSceneView("CXL_jingjichang");
			}
			break;
		case "huoban":
			toSceneView ("Zyx_huoban");
			break;
		case "lueduo":
			if (getLevel () < (int)FunctionOpenLevel.lueduo) {
				showToast ("掠夺功能" + (int)FunctionOpenLevel.lueduo + "级开放！");
			} else {
				toSceneView ("Zyx_lueduo");
			}
			break;
		case "liaotian":
			toSceneView ("Zyx_liaotian");
			break;
		case"liandan":
			if (getLevel () < (int)FunctionOpenLevel.neidan) {
				showToast ("内丹功能" + (int)FunctionOpenLevel.neidan + "级开放！");
			} else {
				toSceneView ("Cxl_liandan");
			}
			break;
		case "gongneng":
			showDialog("ZENRIDEX_CaiDan","Prefabs/");
			break;
		case "houtai":
			toSceneView("DQ_Add_UI");
			break;
		case "jiantou":
			PlayCeBianTween();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Does nothing while the guide is running, so hints and locks keep their earlier state; needs
	/// FindView to have run first. A lock is shown while the level is below the feature's open
	/// level, so if that level were 20, level 19 shows the lock and level 20 hides it.
	/// </summary>
	private void setTishiStaus()
	{
		MenpaiInfo mpInfo = ApplicationData.MenPaiInfo;
		if (mpInfo.isNeedYindao != -1) {
			return;
		}
		chuanshuTishi_obj.SetActive ((Utils.str2Int (mpInfo.chuangShuNum) > 0));
		shimenTishi_obj.SetActive (mpInfo.shimenKeLingqu > 0 || mpInfo.shimenKeGrowLingqu > 0);
		huobanTishi_obj.SetActive (!mpInfo.addNewGenStr.Equals ("0") || mpInfo.pinheGenCount>0);
		zhuangbeiTishi_obj.SetActive (!mpInfo.addNewEquStr.Equals ("0") || mpInfo.pinheEquCount>0);
		jingjichangTishi_obj.SetActive ((mpInfo.jingjiKeLingjiang > 0));
		// The bag hint shows while the number of recharge packs openable at the current level
		// exceeds the number already opened.
		beibaoTishi_obj.SetActive((Utils.getCanOpenCZLibaoCount(getLevel())>mpInfo.haveOpenCZLibaoCount));
		zhenrongTishi_obj.SetActive (!mpInfo.kewudaoGenCodeIdStr.Equals ("0")||ZhenRongBehaviour.JustZhengRongTishi());
		qiandaoTishi_obj.SetActive (mpInfo.qiandaoTishi.Equals("0"));
		jishiTishi_obj.SetActive (mpInfo.IsKaiBaoXiangTishi);
		jingji_suo.SetActive (getLevel () < (int)FunctionOpenLevel.jingjiisOpen);
		neidan_suo.SetActive(getLevel ()< (int)FunctionOpenLevel.neidan );//内丹开放的等级
		dz_suo.SetActive(getLevel ()< (int)FunctionOpenLevel.duanzao );//锻造开放的等级
		zongPai_suo.SetActive(getLevel ()< (int)FunctionOpenLevel.zongpai );//宗派开放的等级
	}

	/**头部信息显示*/
	private void showTitleInfoValue()
	{
		MenpaiInfo mpInfo = ApplicationData.MenPaiInfo;
		if (mpInfo != null) {
			Transform info_tf = titleInfo.transform.Find("bg");
			info_tf.Find("yuanbao_yinliang_obj/tili_qili_obj/tili_lbl/tili_lbl").GetComponent<UILabel>().text = mpInfo.groupTili + "/" + mpInfo.maxgroupTili;

			yinLiang_lbl = info_tf.Find("yuanbao_yinliang_obj/yinliang_lbl/yinliang_lbl").GetComponent<UILabel>();
			// Amounts of 10,000,000 or more are shown in units of 10,000 with integer division, so
			// 12,345,678 displays as "1234万".
			if (Utils.str2Int (mpInfo.groupYinliang) < 10000000) {
				yinLiang_lbl.text = mpInfo.groupYinliang;
			} else {
				yinLiang_lbl.text = Utils.str2Int (mpInfo.groupYinliang)/10000 + "万";
			}

			yuanbao_lbl = info_tf.Find("yuanbao_yinliang_obj/yuanbao_lbl/yuanbao_lbl").GetComponent<UILabel>();
			yuanbao_lbl.text = mpInfo.groupYuanbao;

			info_tf.Find("zhujiao/kuang/lv_bg/lv_lbl").GetComponent<UILabel>().text = mpInfo.groupDegree;
			UISprite role_header = info_tf.Find("zhujiao/kuang/icon").GetComponent<UISprite>();
			UISprite vip_spr = info_tf.Find("zhujiao/kuang/vip_kuang").GetComponent<UISprite>();
			role_header.gameObject.SetActive (true);
			role_header.spriteName = mpInfo.roleGenId;

			// The frame sprite name gets a VIP prefix when getVip() is above zero, followed by the
			// rank, and is then resized to its pixel size.
			if (getVip () > 0) {
				vip_spr.spriteName = "vip_kuang_rank_" + mpInfo.GenRank;
			} else {
				vip_spr.spriteName = "kuang_rank_" + mpInfo.GenRank;
			}
			vip_spr.MakePixelPerfect ();
			info_tf.Find("zhujiao_right/qi_obj/menpai_lbl").GetComponent<UILabel>().text = MenPaiInfoHandler.MeiPaiName;
			info_tf.Find("zhujiao_right/qi_obj/qi_lbl").GetComponent<UILabel>().text = Utils.getgrowStageStr(mpInfo.Growstage);
			info_tf.Find("zhujiao_right/vip_obj/Label").GetComponent<UILabel>().text = mpInfo.groupName;
			info_tf.Find("zhujiao_right/vip_obj/vip_sp").GetComponent<UILabel>().text =mpInfo.groupVip;
			info_tf.Find("zhujiao_right/vip_obj/yue_btn/Select").gameObject.SetActive(mpInfo.IsBuyYueKa&&!mpInfo.IsLingYueKa);
			// Handlers are reassigned with = on every call, so repeated refreshes replace them.
			// Claiming the month card marks it claimed, lowers the remaining day count by one and
			// hides the claim marker.
			GetEventListener(info_tf.Find("zhujiao_right/vip_obj/yue_btn").gameObject).onClick=delegate(GameObject go) {
				TiLiBuZuBehaviour tlbc2=showDialog("CXL_TiLiBuZu","Prefabs/").GetComponent<TiLiBuZuBehaviour>();
				tlbc2.init(BuZuType.YUEKA,data=>{
					ApplicationData.MenPaiInfo.IsLingYueKa=true;
					ApplicationData.MenPaiInfo.lastYueKaDayCount--;
					info_tf.Find("zhujiao_right/vip_obj/yue_btn/Select").gameObject.SetActive(mpInfo.IsBuyYueKa&&!mpInfo.IsLingYueKa);
				});
			};
			GetEventListener(info_tf.Find("yuanbao_yinliang_obj/tili_qili_obj/tili_lbl/tili_jia").gameObject).onClick=delegate(GameObject go) {
				TiLiBuZuBehaviour tlbc2=showDialog("CXL_TiLiBuZu","Prefabs/").GetComponent<TiLiBuZuBehaviour>();
				tlbc2.init(BuZuType.Tili,data=>{
					info_tf.Find("yuanbao_yinliang_obj/tili_qili_obj/tili_lbl/tili_lbl").GetComponent<UILabel>().text=ApplicationData.MenPaiInfo.groupTili + "/" + ApplicationData.MenPaiInfo.maxgroupTili;
					closeDlgDialog();
				});
			};
			GetEventListener(info_tf.Find("yuanbao_yinliang_obj/yinliang_lbl/yinliangjia").gameObject).onClick=delegate(GameObject go) {
				TiLiBuZuBehaviour tlbc2=showDialog("CXL_TiLiBuZu","Prefabs/").GetComponent<TiLiBuZuBehaviour>();
				tlbc2.init(BuZuType.YaoQian);
			};
			GetEventListener(info_tf.Find("yuanbao_yinliang_obj/yuanbao_lbl/yuanbaojia").gameObject).onClick=delegate(GameObject go) {
				// Records this screen's view name in ChongZhiBehaviour.toviewName before switching
				// to the recharge view.
				ChongZhiBehaviour.toviewName="DQ_Shouye_UI";
				toSceneView ("ZBH_ChongZhi_UI");
			};
		}
	}
	/// <summary>
	/// Slides the side panel over 0.3 seconds between (100,0,0) and the origin; isOut is true while
	/// it rests at the origin.
	/// </summary>
	private void PlayCeBianTween()
	{
		if (isOut) {
			TweenPosition.Begin(cebian_obj,0.3f,Vector3.right*100f);
			isOut=false;
		} else {
			TweenPosition.Begin(cebian_obj,0.3f,Vector3.zero);
			isOut=true;
		}
	}
	private bool isOut=false;

	private void getQiRiXX()
	{
		// Opens the seven-day login dialog only when the payload has entries, its first entry is
		// "0" and the player has not signed in today, handing the payload to the dialog.
		if (qiri_result.Count > 0 && qiri_result[0] == "0" && !ApplicationData.MenPaiInfo.IsTodayQianDao) {
			SXT_QiRiBehaviour qiri=showDialog("SXT_QiRiDengLu","Prefabs/").GetComponent<SXT_QiRiBehaviour>();
			qiri.result=qiri_result;
		}
	}
}
