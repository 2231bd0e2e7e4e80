/*
 * Drives a stage-selection screen built on Unity and NGUI: a scrolled map of chapter sprites and,
 * for the chosen chapter, a panel of up to thirteen stage nodes with three difficulty tabs, a
 * fight dialog, sweeps and team-raid progress. Chapter and stage tables are parsed once from text
 * resources into static dictionaries that every instance shares, and per-chapter progress lives in
 * the static guanKaRecord. Each server call sets mType before sending, and the single busiFinish
 * handler routes the reply by whichever request set mType last. The usual path runs OnEnable,
 * Create, InitControl and anchorRemove, then DisposeBigData or initBigWidget for the map. A
 * chapter opens through DisposeBigClick or DisposeSmallData with setGkRecord and UpdateSmallData,
 * and a fight runs OnSmallGuanKaClick, ShowBuzhen, DisposePk, busiPKFinshData, getGoodsDialog and
 * OnGoodsDialog, which advances progress through moveNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class GuanKaBehaviour : FightControlorBehaviour
{
	/// <summary>
	/// Local positions of the stage nodes, one per slot. addSmallItem creates one node per entry,
	/// and UpdateSmallData places the i-th stage of the chosen chapter at entry i, so a chapter can
	/// show at most these thirteen stages.
	/// </summary>
	private Vector2[] mlistSmallPosition = new Vector2[]
	{
		new Vector2(143f, -1948f),
		new Vector2(-158f, -1779f),
		new Vector2(61f, -1630f),
		new Vector2(-162f, -1451f),
		new Vector2(169f, -1299f),
		new Vector2(-128f, -1179f),
		new Vector2(67f, -1013f),
		new Vector2(-61f, -829f),
		new Vector2(126f, -662f),
		new Vector2(-145f, -586f),
		new Vector2(32f, -435f),
		new Vector2(192f, -293f),
		new Vector2(10f, -140f)
	};

	/// <summary>
	/// Thirty map entries, one chapter sprite each. maxBigNum is this length and sprite j is named
	/// bigStartID + j (5001 to 5030), so bigBarrierData must hold all those IDs. After
	/// InitBigManage each sprite i sits at the position of entry i % 5, so the first five positions
	/// repeat for every group of five sprites.
	/// </summary>
	private BigGkData[] mlistBigData = new BigGkData[]
	{
		new BigGkData(new Vector2(-143f, 357f), "FZ_Back_61"),
		new BigGkData(new Vector2(176f, 297f), "FZ_Back_64"),
		new BigGkData(new Vector2(-11f, 121f), "FZ_Back_63"),
		new BigGkData(new Vector2(-144f, -59f), "FZ_Back_62"),
		new BigGkData(new Vector2(146f, -134f), "FZ_Back_61"),
		new BigGkData(new Vector2(809f, -191f), "FZ_Back_61"),
		new BigGkData(new Vector2(1128f, -251f), "FZ_Back_64"),
		new BigGkData(new Vector2(941f, -427f), "FZ_Back_63"),
		new BigGkData(new Vector2(808f, -607f), "FZ_Back_62"),
		new BigGkData(new Vector2(1098f, -682f), "FZ_Back_61"),
		new BigGkData(new Vector2(1409f, -191f), "FZ_Back_61"),
		new BigGkData(new Vector2(1728f, -251f), "FZ_Back_64"),
		new BigGkData(new Vector2(1541f, -427f), "FZ_Back_63"),
		new BigGkData(new Vector2(1408f, -607f), "FZ_Back_62"),
		new BigGkData(new Vector2(1698f, -682f), "FZ_Back_61"),
		new BigGkData(new Vector2(2009f, -191f), "FZ_Back_61"),
		new BigGkData(new Vector2(2328f, -251f), "FZ_Back_64"),
		new BigGkData(new Vector2(2141f, -427f), "FZ_Back_63"),
		new BigGkData(new Vector2(2008f, -607f), "FZ_Back_62"),
		new BigGkData(new Vector2(2298f, -607f), "FZ_Back_61"),
		new BigGkData(new Vector2(2609f, -191f), "FZ_Back_61"),
		new BigGkData(new Vector2(2928f, -251f), "FZ_Back_64"),
		new BigGkData(new Vector2(2741f, -427f), "FZ_Back_63"),
		new BigGkData(new Vector2(2608f, -607f), "FZ_Back_62"),
		new BigGkData(new Vector2(2898f, -607f), "FZ_Back_61"),
		new BigGkData(new Vector2(3209f, -191f), "FZ_Back_61"),
		new BigGkData(new Vector2(3528f, -251f), "FZ_Back_64"),
		new BigGkData(new Vector2(3341f, -427f), "FZ_Back_63"),
		new BigGkData(new Vector2(3208f, -607f), "FZ_Back_62"),
		new BigGkData(new Vector2(3498f, -607f), "FZ_Back_61")
	};

	/// <summary>
	/// ID of the chapter being viewed, the key into bigBarrierData, smallBarrierData and
	/// guanKaRecord for most methods below. initBigWidget leaves it at the highest chapter whose
	/// IsPK is "1"; a map click, a jump or the continue dialog in moveNext replaces it.
	/// </summary>
	private string mBigSlelectPkID = string.Empty;

	/// <summary>
	/// ID of the stage that the fight dialog, fight requests and sweep requests refer to;
	/// setSmallInfo, the marker click, the sweep button and DemandPk set it.
	/// </summary>
	private string mSmallSelectPkID = string.Empty;

	/// <summary>
	/// Chapter ID of map sprite 0; a chapter's sprite index is its ID minus this value.
	/// </summary>
	public readonly int bigStartID = 5001;

	private Transform localityTransform;

	private bool isStageOver;

	private GameObject mTitleInfo;

	private GameObject TabUI;

	private GuanKaDemand mType;

	private SmallBarrierInfo mNowPkInfo;

	private UIPanel mMapPanel;

	private UIScrollView mMapView;

	private UITexture mMapTexture;

	private List<UISprite> mMaplistBigGunaKa = new List<UISprite>();

	private UITexture mGrayTexture;

	private GuanKaDifficulty mGkDifficulty;

	private UIPanel mSmallPanel;

	private UIPanel mSmallCenterPanel;

	private UIScrollView mSmallCenterView;

	private Transform mSmallGuanKa;

	private GameObject mSmallPrefab;

	private Transform mSmallGetTili;

	private Transform mCollide;

	private UIDragScrollView mCollideView;

	private Transform mSelectTab;

	private UISprite[] mTabSprite = new UISprite[3];

	private GameObject mPkImage;

	private GameObject mPkParent;

	private GuanKaInfo mGuanKaInfo = new GuanKaInfo();

	private GameObject btn_shanghai;

	private GameObject Tdfb_bottom;

	private GameObject btn_zhanlipin;

	private UILabel shengyucishu_num;

	private UILabel ewaijiangli_num;

	/// <summary>
	/// False until the first Create has run; later enables skip building the widgets and only show
	/// the screen again.
	/// </summary>
	private bool mIsCreate;

	/// <summary>
	/// Current frame, 1 to 15, of the marker animation that Play advances.
	/// </summary>
	private int animIndex = 1;

	/// <summary>
	/// True while the map accepts clicks. setSmallGuanKaVisible clears it while the stage panel is
	/// open, and DisposeBigClick ignores clicks during that time.
	/// </summary>
	private bool mIsBigControl = true;

	private Transform nextTransform;

	/// <summary>
	/// OrderNumber of the stage to scroll to when the stage panel opens without a pending jump.
	/// </summary>
	private string selectIndex;

	/// <summary>
	/// Tab switch stored by OnFiltrate and run by DisposeTuanDuiFuBenSmallData once the team-raid
	/// data has arrived.
	/// </summary>
	private PublicFuntion.CallGetNull td_Call;

	/// <summary>
	/// Extra scroll correction for setDingWei, read at index order - 1, so stage orders 1 to 15 are
	/// accepted. Orders 8 and above have 0.08 subtracted from the drag amount.
	/// </summary>
	private float[] dyOffset = new float[]
	{
		0f,
		0f,
		0f,
		0f,
		0f,
		0f,
		0f,
		0.08f,
		0.08f,
		0.08f,
		0.08f,
		0.08f,
		0.08f,
		0.08f,
		0.08f
	};

	private GameObject bigItem;

	/// <summary>
	/// Team-raid fights already used today, taken from the first entry of the team-data reply;
	/// OnSmallGuanKaClick refuses a team fight at 2 or more.
	/// </summary>
	private int today_havePkCount;

	/// <summary>
	/// Tab index last handled by OnFiltrate. A click on the same tab is ignored, and -1 forces the
	/// next click to be handled.
	/// </summary>
	private int nowDiff = -1;

	/// <summary>
	/// Cleared before a stage-data request and set once the stage panel has been shown, from the
	/// reply or from cached data.
	/// </summary>
	private bool isDisposeOver;

	/// <summary>
	/// Set by moveNext() when the won stage was not the chapter's last; OnGoodsDialog then moves
	/// the marker to the new current stage.
	/// </summary>
	private bool isMoveNect;

	/// <summary>
	/// Keeps the sweep result list scrolling in BarGunDong; a mouse press clears it.
	/// </summary>
	private bool IsHuaDong = true;

	private PKInfo myPkInfo;

	/// <summary>
	/// A level-up was shown and the follow-up from ShowQianWangDialog is still owed; the dialog
	/// close handlers show it and clear the flag.
	/// </summary>
	private bool IsUpLevel;

	private bool isWin;

	/// <summary>
	/// Static, so it outlives this component. Once DisposeBigData has applied the server's chapter
	/// list, later Create calls build the map from the cached data without a request.
	/// </summary>
	private static bool IsGetGuanKaInfo = false;

	/// <summary>
	/// Chapter table by ID, parsed by readBaseGuankaInfo and then given server values (IsPK,
	/// IsInit, IsWinAddPHY, IsOpenTuanDuiFuben) that every instance shares.
	/// </summary>
	private static Dictionary<string, BigBarrierInfo> bigBarrierData = new Dictionary<string, BigBarrierInfo>();

	/// <summary>
	/// Stages per chapter ID in file order. getIndexByID, setDingWei, UpdateSmallData and the row
	/// mapping in DisposeSmallData and DisposeTuanDuiFuBenSmallData all depend on that order.
	/// </summary>
	private static Dictionary<string, List<SmallBarrierInfo>> smallBarrierData = new Dictionary<string, List<SmallBarrierInfo>>();

	private static Dictionary<string, SmallBarrierInfo> smallBarrierDics = new Dictionary<string, SmallBarrierInfo>();

	/// <summary>
	/// Progress per chapter ID: the current difficulty, and the next stage to clear there or "0"
	/// once the last difficulty is finished. setGkRecord adds entries with Dictionary.Add, which
	/// throws on a repeated key, so it runs once per chapter; IsInit keeps a chapter from being
	/// requested again.
	/// </summary>
	private static Dictionary<string, GuanKaRecord> guanKaRecord = new Dictionary<string, GuanKaRecord>();

	private string buzhen_str = "G41151506710,G42311439420,G42221085310,G40209320200,G40209240180,G40213553790";

	/// <summary>
	/// Pending jump set by JumpGuanKa. The stage ID may carry an offset of 10000 or 20000, which
	/// jumpToSmallGuanKa turns into a tab choice.
	/// </summary>
	private static bool IsNeedJumpGuanka = false;

	private static string jumpBigGuanKaID = "5001";

	private static string jumpSmallGuanKaID = "16005";

	/// <summary>
	/// Node sprite per stage, indexed by the stage's IsBoss value parsed as an integer, so that
	/// value must be 0, 1 or 2.
	/// </summary>
	public static string[] strGuanKaDengJi = new string[]
	{
		"guan_55",
		"guan_54",
		"guan_53"
	};

	/// <summary>
	/// ID on the last line of the chapter table; moveNext reads it to stop unlocking past the final
	/// chapter.
	/// </summary>
	private static string mMaxBigID = null;

	/// <summary>
	/// Foes of the stage last opened in the fight dialog, grouped by OrderNum / 10 and rebuilt by
	/// each getFoeinSmallGuankaList call.
	/// </summary>
	public static Dictionary<int, List<FoeInSmallInfo>> foeinSmallDics = new Dictionary<int, List<FoeInSmallInfo>>();

	/// <summary>
	/// Records a jump target and switches to tab view 2. The flags are read when the screen next
	/// shows: ToSmallGuanKa opens the chapter, setSmallGuanKaVisible calls jumpToSmallGuanKa to
	/// pick the tab, and setSmallDifficulty selects the stage and clears IsNeedJumpGuanka.
	/// </summary>
	public static void JumpGuanKa(string smallID, string bigID)
	{
		GuanKaBehaviour.IsNeedJumpGuanka = true;
		GuanKaBehaviour.jumpBigGuanKaID = bigID;
		GuanKaBehaviour.jumpSmallGuanKaID = smallID;
		TabControllerBehaviour.ToTabView(2);
	}

	/// <summary>
	/// Looks up the title and the tab bar under a scene object named Camera, which must exist when
	/// this component wakes; OnEnable and setSmallGuanKaVisible use TabUI.
	/// </summary>
	private void Awake()
	{
		this.mTitleInfo = UnityEngine.GameObject.Find("Camera").transform.FindChild("TitleInfo_big").gameObject;
		this.TabUI = UnityEngine.GameObject.Find("Camera").transform.FindChild("Tab_UI").gameObject;
		this.localityTransform = base.transform;
	}

	/// <summary>
	/// Coroutine wrapper that lets Create wait for the tables; it loads them only while no chapter
	/// list has been applied yet.
	/// </summary>
	private IEnumerator readBaseBarrier()
	{
		if (!GuanKaBehaviour.IsGetGuanKaInfo)
		{
			GuanKaBehaviour.readBaseGuankaInfo();
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Parses both tables once. The Count check makes later calls return at once, which lets the
	/// three static properties call this on every access. Lines are split on '_', so no field may
	/// contain an underscore; chapter lines need four fields and stage lines sixteen.
	/// </summary>
	private static void readBaseGuankaInfo()
	{
		if (GuanKaBehaviour.bigBarrierData.Count == 0)
		{
			string tableText = Resources.Load<TextAsset>("S_Strings/BigBarrier").text;
			StringReader stringReader = new StringReader(tableText);
			string line;
			while ((line = stringReader.ReadLine()) != null)
			{
				BigBarrierInfo bigBarrierInfo = new BigBarrierInfo();
				string[] fields = line.Split(new char[]
				{
					'_'
				});
				bigBarrierInfo.BigBarrierID = fields[0];
				bigBarrierInfo.BigBarrierName = fields[1];
				bigBarrierInfo.IsWinAddPHY = fields[2];
				bigBarrierInfo.NeedLevel = Utils.str2Int(fields[3]);
				// Overwritten on every line, so it ends holding the ID from the table's last line.
				GuanKaBehaviour.mMaxBigID = bigBarrierInfo.BigBarrierID;
				GuanKaBehaviour.bigBarrierData.Add(bigBarrierInfo.BigBarrierID, bigBarrierInfo);
				// Each chapter line gets an empty stage list, so stage lines can be appended to it
				// by chapter ID.
				GuanKaBehaviour.smallBarrierData.Add(bigBarrierInfo.BigBarrierID, new List<SmallBarrierInfo>());
			}
			tableText = Resources.Load<TextAsset>("S_Strings/SmallBarrier").text;
			stringReader = new StringReader(tableText);
			while ((line = stringReader.ReadLine()) != null)
			{
				SmallBarrierInfo smallBarrierInfo = new SmallBarrierInfo();
				string[] fields = line.Split(new char[]
				{
					'_'
				});
				smallBarrierInfo.SmallBarrierID = fields[0];
				smallBarrierInfo.SmallBarrierName = fields[1];
				smallBarrierInfo.OrderNumber = fields[2];
				smallBarrierInfo.BigBarrierID = fields[3];
				smallBarrierInfo.NeedVIT = fields[4];
				smallBarrierInfo.SuggestLevel = fields[5];
				smallBarrierInfo.MaxPK = fields[6];
				smallBarrierInfo.GetEXP = fields[7];
				smallBarrierInfo.GetSilver = fields[8];
				smallBarrierInfo.IsBoss = fields[9];
				smallBarrierInfo.GetThing = fields[10];
				smallBarrierInfo.Description = fields[11];
				smallBarrierInfo.FirstFoeID = fields[12];
				smallBarrierInfo.GetThing2 = fields[13];
				smallBarrierInfo.td_all_GetThing = fields[14];
				smallBarrierInfo.td_self_GetThing = fields[15];
				// Field 3 must name a chapter read above, otherwise the lookup throws. Stages are
				// appended in file order, and that order becomes their index within the chapter.
				GuanKaBehaviour.smallBarrierData[fields[3]].Add(smallBarrierInfo);
				// Stage IDs must be unique across all chapters, since Add throws on a repeated
				// key.
				GuanKaBehaviour.smallBarrierDics.Add(smallBarrierInfo.SmallBarrierID, smallBarrierInfo);
			}
		}
	}

	/// <summary>
	/// Each accessor loads the tables first, so callers outside this screen can read them before
	/// any instance has run.
	/// </summary>
	public static Dictionary<string, BigBarrierInfo> BigBarrierData
	{
		get
		{
			GuanKaBehaviour.readBaseGuankaInfo();
			return GuanKaBehaviour.bigBarrierData;
		}
	}

	public static Dictionary<string, SmallBarrierInfo> SmallBarrierDics
	{
		get
		{
			GuanKaBehaviour.readBaseGuankaInfo();
			return GuanKaBehaviour.smallBarrierDics;
		}
	}

	public static Dictionary<string, List<SmallBarrierInfo>> SmallBarrierData
	{
		get
		{
			GuanKaBehaviour.readBaseGuankaInfo();
			return GuanKaBehaviour.smallBarrierData;
		}
	}

	/// <summary>
	/// Freezes the layout after the NGUI anchors have placed the widgets. The anchors get one frame
	/// and are then disabled; the map panel's clip region is pinned to x = 0 and its position
	/// reset; the stage panel is hidden at full alpha; and the drag collider is detached from its
	/// anchor and moved under the Small node.
	/// </summary>
	private IEnumerator anchorRemove()
	{
		UIAnchor[] anchor = base.transform.GetComponentsInChildren<UIAnchor>();
		yield return null;
		foreach (UIAnchor an in anchor)
		{
			an.enabled = false;
		}
		PublicFuntion.removeWidgetAnchor(this.mGrayTexture);
		PublicFuntion.removePanelAnchor(this.mSmallCenterPanel);
		Vector4 basePos = this.mMapPanel.baseClipRegion;
		// Only the x of the clip region changes; y, width and height are kept.
		this.mMapPanel.baseClipRegion = new Vector4(0f, basePos.y, basePos.z, basePos.w);
		PublicFuntion.setPanelPos(this.mMapPanel, Vector2.zero);
		yield return null;
		PublicFuntion.removePanelAnchor(this.mMapPanel);
		yield return null;
		this.mSmallPanel.alpha = 1f;
		this.mSmallPanel.gameObject.SetActive(false);
		this.mSmallCenterView.ResetPosition();
		// The collider is found after the anchor pass. Its UIDragScrollView is kept so Play can
		// keep pointing it at the stage scroll view.
		this.mCollide = this.mSmallCenterPanel.transform.FindChild("anchor").FindChild("collider");
		this.mCollideView = this.mCollide.GetComponent<UIDragScrollView>();
		PublicFuntion.removeWidgetAnchor(this.mCollide.GetComponent<UIWidget>());
		this.mCollide.parent = this.localityTransform.FindChild("Small");
		yield return null;
		yield break;
	}

	/// <summary>
	/// The tab bar is shown on the first enable, and on later ones unless the stage panel was left
	/// open. Each enable starts Create, which builds the screen the first time and only shows it
	/// again afterwards.
	/// </summary>
	private void OnEnable()
	{
		this.TabUI.SetActive(!this.mIsCreate || !this.localityTransform.FindChild("Small").gameObject.activeSelf);
		SoundBehaviour.PlayFightMusic(MusicState.RENWU);
		base.StartCoroutine(this.Create());
	}

	/// <summary>
	/// Restores the background music that OnEnable replaced.
	/// </summary>
	private void OnDisable()
	{
		SoundBehaviour.PlayBackgroundMusic(MusicState.ZHUUIBACKGROUND);
	}

	/// <summary>
	/// Centres the map on the group of five chapters that holds bigID: 5012 gives index 11 and
	/// group 2. The mMapPanel object must carry a GunaKaChildManage.
	/// </summary>
	private void setBigDingWei(string bigID)
	{
		int bigIndex = int.Parse(bigID) - this.bigStartID;
		GunaKaChildManage childManage = this.mMapPanel.GetComponent<GunaKaChildManage>();
		childManage.SetCenter(bigIndex / 5);
	}

	/// <summary>
	/// The first run builds the controls, hides the map, loads the tables and removes the anchors
	/// before filling the map. Without cached server data it requests the chapter list and returns,
	/// and DisposeBigData finishes the work; with cached data it builds, centres and shows the map
	/// here. mIsCreate is set in both cases, so the request is not sent again on the next enable.
	/// </summary>
	private IEnumerator Create()
	{
		if (this.mIsCreate)
		{
			this.closeProcess();
			yield return base.StartCoroutine(this.gameShow(false));
		}
		else
		{
			// Hide runs after InitControl because it needs mGrayTexture and mMapPanel.
			yield return base.StartCoroutine(this.InitControl());
			this.Hide();
			yield return base.StartCoroutine(this.readBaseBarrier());
			yield return base.StartCoroutine(this.anchorRemove());
			if (!GuanKaBehaviour.IsGetGuanKaInfo)
			{
				this.mTitleInfo.SetActive(false);
				this.DemandGetBigData();
			}
			else
			{
				yield return base.StartCoroutine(this.initBigWidget(null));
				yield return base.StartCoroutine(this.InitBigManage());
				this.closeProcess();
				this.setBigDingWei(this.mBigSlelectPkID);
				PublicFuntion.setPanelPos(this.mMapPanel, Vector2.zero);
				yield return base.StartCoroutine(this.gameShow(true));
			}
			this.mIsCreate = true;
		}
		yield break;
	}

	/// <summary>
	/// Runs every 0.1 s from InitControl and acts only while the stage panel is open. It steps the
	/// marker sprite through jh_ani1 to jh_ani15 and reassigns the drag collider's scroll view on
	/// each tick.
	/// </summary>
	private void Play()
	{
		if (this.mSmallPanel.gameObject.activeSelf)
		{
			UISprite animSprite = this.mPkImage.transform.FindChild("animation").GetComponent<UISprite>();
			// Pre-increment: the frame goes 2, 3 … 15, then back to 1.
			if (++this.animIndex > 15)
			{
				this.animIndex = 1;
			}
			animSprite.spriteName = "jh_ani" + this.animIndex;
			this.mCollideView.scrollView = this.mSmallCenterView;
		}
	}

	/// <summary>
	/// Finds every widget by child path and wires the click handlers, so renaming a prefab child
	/// breaks these lookups. The tabs are the children named 0, 1 and 2 under Top, and OnFiltrate
	/// parses that name as the difficulty value, so the names must stay numeric.
	/// </summary>
	private IEnumerator InitControl()
	{
		this.GetEventListener(this.localityTransform.Find("DQ_titleBack/right_btn/btn_back").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnCloseClick);
		this.mSmallPrefab = (Resources.Load("Prefabs/CXL_SmallGuanKa") as GameObject);
		Transform mapTran = this.localityTransform.FindChild("Map");
		this.mMapPanel = mapTran.FindChild("Panel").GetComponent<UIPanel>();
		this.mMapView = this.mMapPanel.GetComponent<UIScrollView>();
		this.mMapTexture = this.mMapPanel.transform.Find("map/mapTexture").GetComponent<UITexture>();
		this.mGrayTexture = mapTran.Find("Border").GetComponent<UITexture>();
		yield return null;
		Transform smallTran = this.localityTransform.FindChild("Small");
		for (int i = 0; i < 3; i++)
		{
			this.mTabSprite[i] = smallTran.Find("Top/" + i).GetComponent<UISprite>();
			this.GetEventListener(this.mTabSprite[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnFiltrate);
		}
		// mSelectTab is the highlight child of tab 0; it is reparented onto whichever tab is
		// chosen.
		this.mSelectTab = this.mTabSprite[0].transform.FindChild("Sprite");
		this.mSmallPanel = smallTran.GetComponent<UIPanel>();
		this.mSmallCenterPanel = smallTran.FindChild("Center").GetComponent<UIPanel>();
		this.mSmallCenterView = this.mSmallCenterPanel.GetComponent<UIScrollView>();
		this.mSmallGuanKa = this.mSmallCenterPanel.transform.Find("anchor/gk");
		this.mPkImage = this.mSmallCenterPanel.transform.FindChild("pkImage").gameObject;
		this.mPkParent = this.mSmallCenterPanel.gameObject;
		// Play starts half a second from now and repeats every 0.1 s for the life of the
		// component.
		base.InvokeRepeating("Play", 0.5f, 0.1f);
		yield return null;
		// A click on the marker animation opens the fight dialog of the stage the marker sits on.
		this.GetEventListener(this.mPkImage.transform.FindChild("animation").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSmallGuanKaClick);
		this.Tdfb_bottom = base.transform.Find("Tdfb_bottom").gameObject;
		Transform Tdfb_bottom_bg_tf = this.Tdfb_bottom.transform.Find("bg/Tdfb_bottom_bg");
		this.btn_shanghai = Tdfb_bottom_bg_tf.Find("btns/btn_shanghai").gameObject;
		this.btn_zhanlipin = Tdfb_bottom_bg_tf.Find("btns/btn_zhanlipin").gameObject;
		this.shengyucishu_num = Tdfb_bottom_bg_tf.Find("shengyucishu_num").GetComponent<UILabel>();
		this.ewaijiangli_num = Tdfb_bottom_bg_tf.Find("ewaijiangli_num").GetComponent<UILabel>();
		this.GetEventListener(this.btn_shanghai).onClick = new UIEventListener.VoidDelegate(this.OnTDFuBenClick);
		this.GetEventListener(this.btn_zhanlipin).onClick = new UIEventListener.VoidDelegate(this.OnTDFuBenClick);
		yield break;
	}

	/// <summary>
	/// Acts only while a jump is pending: sets the alpha of the map's parent panel and of the stage
	/// centre panel to 0 or 1. gameShow hides them before the jump is handled, and
	/// setSmallDifficulty shows them once the jump stage is selected.
	/// </summary>
	private void JumpShowPanel(bool isShow)
	{
		if (GuanKaBehaviour.IsNeedJumpGuanka)
		{
			this.mMapPanel.transform.parent.GetComponent<UIPanel>().alpha = ((!isShow) ? 0f : 1f);
			this.mSmallPanel.transform.Find("Center").GetComponent<UIPanel>().alpha = ((!isShow) ? 0f : 1f);
		}
	}

	/// <summary>
	/// Both team-raid buttons open a dialog and send its request for the current chapter; the
	/// button name picks which dialog.
	/// </summary>
	private void OnTDFuBenClick(GameObject go)
	{
		switch (go.name)
		{
		case "btn_shanghai":
			this.showDialog("DQ_ZongPaishangHaiPaiHang", "Prefabs/", true).GetComponentInChildren<ZENRIDEXZongPaiSxPhBehaviour>().sendGetHurtPaiHangRequest(this.mBigSlelectPkID);
			break;
		case "btn_zhanlipin":
			this.showDialog("DQ_ZongPaiZhanliPin", "Prefabs/", true).GetComponentInChildren<ZENRIDEXZongPaiZhanLiPinBehaviour>().sendGetZhanLiPinListRequest(this.mBigSlelectPkID);
			break;
		}
	}

	private void Hide()
	{
		this.mGrayTexture.color = PublicFuntion.Vanish;
		this.mMapPanel.alpha = 0f;
	}

	/// <summary>
	/// Fades the map in when asked, then starts ToSmallGuanKa, which acts only when a jump is
	/// pending. After half a second it shows XinShouYinDao step 10 if that is the step currently
	/// selected.
	/// </summary>
	private IEnumerator gameShow(bool fadeIn = true)
	{
		if (fadeIn)
		{
			this.localityTransform.gameObject.SetActive(true);
			PublicFuntion.BeginTweenAlpha(this.mMapPanel.gameObject, 0f, 1f, 0.5f, true);
		}
		this.JumpShowPanel(false);
		base.StartCoroutine(this.ToSmallGuanKa(0.2f));
		yield return new WaitForSeconds(0.5f);
		int index = XinShouYinDao.Instance.SelectIndex;
		bool otherStep = index != 10;
		if (!otherStep)
		{
			XinShouYinDao.Instance.show(10, 0f, true);
		}
		yield break;
	}

	/// <summary>
	/// Switches between the map and the stage panel. The tab bar, map scrolling and mIsBigControl
	/// are set to the opposite of the panel's visibility, and the selection frame returns to tab 0
	/// each time. On opening, the scroll view is positioned between Press(true) and Press(false),
	/// either by the pending jump or at selectIndex.
	/// </summary>
	private void setSmallGuanKaVisible(bool isVisible)
	{
		this.TabUI.SetActive(!isVisible);
		this.mGrayTexture.gameObject.SetActive(isVisible);
		this.mIsBigControl = !isVisible;
		if (isVisible)
		{
			this.mGrayTexture.alpha = 1f;
		}
		this.mSmallPanel.gameObject.SetActive(isVisible);
		this.mMapView.enabled = !isVisible;
		this.addChildToParent(this.mTabSprite[0].gameObject, this.mSelectTab.gameObject);
		if (!isVisible)
		{
			this.mPkImage.SetActive(false);
			this.Tdfb_bottom.SetActive(false);
		}
		else
		{
			this.mSmallCenterView.Press(true);
			if (GuanKaBehaviour.IsNeedJumpGuanka)
			{
				this.jumpToSmallGuanKa();
			}
			else
			{
				this.setDingWei(this.selectIndex);
			}
			this.mSmallCenterView.Press(false);
			// Tab 2 is shown only for chapter 5013 and above and when zongPaiID is not "0";
			// chapter 5012 hides it.
			this.mTabSprite[2].gameObject.SetActive(Utils.str2Int(this.mBigSlelectPkID) >= 5013 && ApplicationData.MenPaiInfo.zongPaiID != "0");
		}
		// These XinShouYinDao steps are shown again whenever the panel opens or closes while one
		// of them is current.
		switch (XinShouYinDao.Instance.SelectIndex)
		{
		case 11:
		case 27:
		case 55:
		case 74:
			XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0f, true);
			break;
		}
	}

	/// <summary>
	/// Unlocks a chapter sprite: collider on, a UIButtonColor added, the lock hidden, and the
	/// middle part dropped from the sprite name, so FZ_Back_61 becomes FZ_61. The name needs at
	/// least three parts, so each sprite can be activated only once; FZ_61 has only two.
	/// </summary>
	private void activateItem(Transform item)
	{
		item.GetComponent<BoxCollider>().enabled = true;
		item.gameObject.AddComponent<UIButtonColor>();
		item.FindChild("lock").gameObject.SetActive(false);
		UISprite itemSprite = item.GetComponent<UISprite>();
		string[] nameParts = itemSprite.spriteName.Split(new char[]
		{
			'_'
		});
		itemSprite.spriteName = nameParts[0] + "_" + nameParts[2];
	}

	private int maxBigNum
	{
		get
		{
			return this.mlistBigData.Length;
		}
	}

	/// <summary>
	/// With a server result it only applies the rows through updateBigWidgetData. Without one it
	/// builds a sprite per map entry, names it by chapter ID and activates those whose IsPK is "1".
	/// The loop runs upward, so mBigSlelectPkID ends at the highest unlocked chapter. parent is set
	/// only while bigItem is still null, so the build path runs once per instance.
	/// </summary>
	private IEnumerator initBigWidget(List<string> result = null)
	{
		if (result != null)
		{
			this.updateBigWidgetData(result);
		}
		else
		{
			Transform parent = null;
			if (this.bigItem == null)
			{
				parent = this.mMapPanel.transform.Find("map/mapTexture");
				this.bigItem = (Resources.Load("Prefabs/CXL_BigGk") as GameObject);
			}
			for (int i = 0; i < this.maxBigNum; i++)
			{
				// Each sprite yields a frame, which spreads the thirty instantiations over thirty
				// frames.
				GameObject child = NGUITools.AddChild(parent.gameObject, this.bigItem);
				UISprite sp = child.GetComponent<UISprite>();
				child.name = i.ToString();
				sp.spriteName = this.mlistBigData[i].imageName;
				sp.MakePixelPerfect();
				child.transform.localPosition = this.mlistBigData[i].lPos;
				this.mMaplistBigGunaKa.Add(sp);
				this.GetEventListener(child).onClick = new UIEventListener.VoidDelegate(this.OnBigGuanKaClick);
				yield return null;
			}
			// Sprites are first named by index and then renamed to their chapter IDs, which
			// DisposeBigClick reads back from go.name.
			for (int j = 0; j < this.maxBigNum; j++)
			{
				string bigID = (j + this.bigStartID).ToString();
				this.mMaplistBigGunaKa[j].transform.FindChild("name1").GetComponent<UILabel>().text = GuanKaBehaviour.bigBarrierData[bigID].BigBarrierName;
				this.mMaplistBigGunaKa[j].gameObject.name = bigID;
				if (GuanKaBehaviour.bigBarrierData[bigID].IsPK.Equals("1"))
				{
					this.activateItem(this.mMaplistBigGunaKa[j].transform);
					this.mBigSlelectPkID = bigID;
				}
			}
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Applies one reply row per sprite, in order. The fields are chapter ID, IsPK, IsWinAddPHY and
	/// a team-raid flag that is true only for "1". The sprite takes the row's ID as its name, so
	/// row order decides which sprite shows which chapter, and the reply needs at least as many
	/// rows as there are sprites.
	/// </summary>
	private void updateBigWidgetData(List<string> result)
	{
		for (int i = 0; i < this.mMaplistBigGunaKa.Count; i++)
		{
			string[] fields = result[i].Split(new char[]
			{
				';'
			});
			GuanKaBehaviour.bigBarrierData[fields[0]].IsPK = fields[1];
			GuanKaBehaviour.bigBarrierData[fields[0]].IsOpenTuanDuiFuben = (fields[3] == "1");
			this.mMaplistBigGunaKa[i].transform.FindChild("name1").GetComponent<UILabel>().text = GuanKaBehaviour.bigBarrierData[fields[0]].BigBarrierName;
			this.mMaplistBigGunaKa[i].gameObject.name = fields[0];
			if (fields[1].Equals("1"))
			{
				this.activateItem(this.mMaplistBigGunaKa[i].transform);
				this.mBigSlelectPkID = fields[0];
			}
			GuanKaBehaviour.bigBarrierData[fields[0]].IsWinAddPHY = fields[2];
		}
	}

	/// <summary>
	/// Makes a stage node clickable and white, including the UIButtonColor default and the
	/// TweenColor target, so colour effects also end on white.
	/// </summary>
	private void activateSmallItem(Transform item)
	{
		item.GetComponent<UISprite>().color = Color.white;
		item.FindChild("headIcon").GetComponent<UISprite>().color = Color.white;
		item.GetComponent<UIButtonColor>().defaultColor = Color.white;
		item.GetComponent<TweenColor>().to = Color.white;
		item.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Mirror of activateSmallItem: greys the node and its head icon, sets both colour targets to
	/// gray and disables the collider.
	/// </summary>
	private void disableSmallItem(Transform item)
	{
		item.GetComponent<UISprite>().color = PublicFuntion.Gray;
		item.FindChild("headIcon").GetComponent<UISprite>().color = PublicFuntion.Gray;
		item.GetComponent<UIButtonColor>().defaultColor = PublicFuntion.Gray;
		item.GetComponent<TweenColor>().to = PublicFuntion.Gray;
		item.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Instantiates one stage node per position slot under the gk node, each wired to
	/// OnSmallGuanKaClick. UpdateSmallData calls this only while there are fewer children than
	/// slots, and it sets the local positions itself.
	/// </summary>
	private void addSmallItem()
	{
		for (int i = 0; i < this.mlistSmallPosition.Length; i++)
		{
			GameObject smallItem = UnityEngine.Object.Instantiate(this.mSmallPrefab) as GameObject;
			this.addChildToParent(this.mSmallGuanKa.gameObject, smallItem);
			this.GetEventListener(smallItem).onClick = new UIEventListener.VoidDelegate(this.OnSmallGuanKaClick);
			smallItem.transform.position = this.mlistSmallPosition[i];
		}
	}

	/// <summary>
	/// Linear search in the current chapter; returns null when the ID is not there.
	/// </summary>
	private SmallBarrierInfo getInfoByID(string id)
	{
		return GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Find((SmallBarrierInfo info) => info.SmallBarrierID.Equals(id));
	}

	/// <summary>
	/// Assumes stage IDs within a chapter are consecutive and in list order: with a first ID of
	/// 6001, "6005" gives index 4. An ID from another chapter gives an index outside the list.
	/// </summary>
	private int getIndexByID(string id)
	{
		int firstID = Utils.str2Int(GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][0].SmallBarrierID);
		return Utils.str2Int(id) - firstID;
	}

	/// <summary>
	/// Moves the marker onto a stage node. The previous holder gets its collider back, unless it is
	/// the initial parent named Center, and the new holder's collider is turned off so only the
	/// marker animation receives clicks there. With IsfreshData it also opens the fight dialog for
	/// that node.
	/// </summary>
	private void setPkSelectItem(GameObject go, bool IsfreshData = false)
	{
		if (!this.mPkParent.name.Equals("Center"))
		{
			this.mPkParent.GetComponent<BoxCollider>().enabled = true;
		}
		this.mPkParent = go;
		this.mPkImage.SetActive(true);
		go.GetComponent<BoxCollider>().enabled = false;
		this.addChildToParent(go, this.mPkImage);
		if (IsfreshData)
		{
			base.StartCoroutine(this.setSmallInfo(this.getInfoByID(go.name)));
		}
	}

	/// <summary>
	/// Builds the foe preview for a stage. Every foe goes into foeinSmallDics under OrderNum / 10
	/// (OrderNum 23 gives key 2), and the preview keeps the first entry for each foeId. The preview
	/// is sorted boss first (IsBoss descending), then by OrderNum as text, so "10" sorts before
	/// "9".
	/// </summary>
	private List<FoeInSmallInfo> getFoeinSmallGuankaList(string smallID)
	{
		// The stage must have an entry in the foe table, otherwise the lookup throws.
		List<FoeInSmallInfo> allFoes = FoeHelper.get_FoeInSmallDics()[smallID];
		GuanKaBehaviour.foeinSmallDics.Clear();
		List<FoeInSmallInfo> previewFoes = new List<FoeInSmallInfo>();
		foreach (FoeInSmallInfo item in allFoes)
		{
			FoeInSmallInfo info = item;
			int key = Utils.str2Int(info.OrderNum) / 10;
			if (!GuanKaBehaviour.foeinSmallDics.ContainsKey(key))
			{
				GuanKaBehaviour.foeinSmallDics.Add(key, new List<FoeInSmallInfo>());
			}
			GuanKaBehaviour.foeinSmallDics[key].Add(info);
			// The lambda compares foeId with the entries already kept, so a foe that appears in
			// several waves is previewed once.
			if (previewFoes.Find((FoeInSmallInfo _info) => info.foeId.Equals(_info.foeId)) == null)
			{
				previewFoes.Add(info);
			}
		}
		previewFoes.Sort((FoeInSmallInfo f1, FoeInSmallInfo f2) => (f2.IsBoss.CompareTo(f1.IsBoss) != 0) ? f2.IsBoss.CompareTo(f1.IsBoss) : f1.OrderNum.CompareTo(f2.OrderNum));
		return previewFoes;
	}

	/// <summary>
	/// Opens the fight dialog for a stage and fills in name, description, stamina cost, sweep
	/// ticket count, attempts, foes and rewards. The stamina cost is (difficulty value + 1) × 6, so
	/// 6 at value 0 and 12 at value 1. info.Difficulty holds the highest difficulty cleared,
	/// counted from 1, so the sweep row is offered only once it reaches the current tab.
	/// </summary>
	private IEnumerator setSmallInfo(SmallBarrierInfo info)
	{
		this.mSmallSelectPkID = info.SmallBarrierID;
		GameObject ft_dialog = this.showDialog("DQ_GuanKaFightDialog", "Prefabs/", true);
		this.mGuanKaInfo.Init(ft_dialog.transform.FindChild("Auto"));
		this.GetEventListener(this.mGuanKaInfo.SaoDan).onClick = new UIEventListener.VoidDelegate(this.OnSmallGuanKaClick);
		this.GetEventListener(this.mGuanKaInfo.SaoDan10).onClick = new UIEventListener.VoidDelegate(this.OnSmallGuanKaClick);
		this.GetEventListener(this.mGuanKaInfo.pk_btn).onClick = new UIEventListener.VoidDelegate(this.OnSmallGuanKaClick);
		this.GetEventListener(this.mGuanKaInfo.close_btn).onClick = new UIEventListener.VoidDelegate(this.OnSmallGuanKaClick);
		this.mGuanKaInfo.name.text = info.SmallBarrierName;
		this.mGuanKaInfo.setDescribe(info.Description);
		this.mGuanKaInfo.setTili((((int)this.mGkDifficulty + 1) * 6).ToString());
		this.setsdNum();
		// The close button appears only when isNeedYindao is -1.
		this.mGuanKaInfo.close_btn.SetActive(ApplicationData.MenPaiInfo.isNeedYindao == -1);
		// Cleared stage: Easy shows an unlimited attempt label and a 10-round sweep button, and
		// other tabs show LyPkCount out of 3 and a 3-round sweep button. The sprite name carries
		// the count that OnSmallGuanKaClick parses back.
		if (Utils.str2Int(info.Difficulty) >= (int)this.mGkDifficulty + 1)
		{
			UISprite saoDanSprite = this.mGuanKaInfo.SaoDan10.transform.Find("Sprite").GetComponent<UISprite>();
			if (this.mGkDifficulty == GuanKaDifficulty.Easy)
			{
				this.mGuanKaInfo.setCiShu(info.PKCount, "无限");
				saoDanSprite.spriteName = "saodang_10";
			}
			else
			{
				this.mGuanKaInfo.setCiShu(info.LyPkCount, "3");
				saoDanSprite.spriteName = "saodang_3";
			}
			saoDanSprite.MakePixelPerfect();
		}
		else
		{
			// Stage not cleared: no sweep row. On the team-raid tab the attempt label shows
			// lastXueNum out of totalXueNum, stamina shows 0, and the fight button is hidden once
			// lastXueNum is "0".
			if (this.mGkDifficulty == GuanKaDifficulty.Easy)
			{
				this.mGuanKaInfo.setCiShu(info.PKCount, "无限");
			}
			else if (this.mGkDifficulty == GuanKaDifficulty.Trouble)
			{
				this.mGuanKaInfo.setCiShu(info.LyPkCount, "3");
			}
			else
			{
				this.mGuanKaInfo.tzCiShu.text = string.Concat(new object[]
				{
					"剩余血量: ",
					info.lastXueNum,
					"/",
					info.totalXueNum
				});
				this.mGuanKaInfo.setTili("0");
				this.mGuanKaInfo.pk_btn.SetActive(info.lastXueNum != "0");
			}
			this.mGuanKaInfo.SaoDan10.transform.parent.gameObject.SetActive(false);
		}
		// Reward list by tab: td_self_GetThing for team raid, GetThing on Easy and GetThing2
		// otherwise, with entries separated by ';'.
		string[] goodsID = (this.mGkDifficulty == GuanKaDifficulty.TuanDui) ? info.td_self_GetThing.Split(new char[]
		{
			';'
		}) : ((this.mGkDifficulty != GuanKaDifficulty.Easy) ? info.GetThing2.Split(new char[]
		{
			';'
		}) : info.GetThing.Split(new char[]
		{
			';'
		}));
		List<FoeInSmallInfo> foes = this.getFoeinSmallGuankaList(this.mSmallSelectPkID);
		int i = 0;
		GameObject foeItem = null;
		int imax = foes.Count;
		// The first foe, a boss when the stage has one because of the sort, reuses the template
		// boss_item and gets the boss mark. Each further foe is a clone of that template, added to
		// m_df_Grid and named by its index.
		while (i < imax)
		{
			if (i == 0)
			{
				foeItem = this.mGuanKaInfo.boss_item;
			}
			else
			{
				foeItem = NGUITools.AddChild(this.mGuanKaInfo.m_df_Grid.gameObject, this.mGuanKaInfo.boss_item);
				foeItem.name = Utils.getFourStrByZero(i);
			}
			foeItem.transform.Find("boss").gameObject.SetActive(i == 0);
			foeItem.transform.Find("icon").GetComponent<UISprite>().spriteName = DBData.Foe_Dics[foes[i].foeId].ImageID;
			foeItem.transform.Find("vip_kuang").GetComponent<UISprite>().spriteName = "vip_kuang_rank_" + DBData.Foe_Dics[foes[i].foeId].rank;
			i++;
		}
		this.mGuanKaInfo.m_df_Grid.Reposition();
		i = 0;
		Transform gridTrans = this.mGuanKaInfo.mGrid.transform;
		PublicFuntion.trimChild(gridTrans);
		while (i < goodsID.Length)
		{
			GameObject item = NGUITools.AddChild(gridTrans.gameObject, this.mGuanKaInfo.prefabItem);
			item.name = Utils.getFourStrByZero(i);
			string id = null;
			string count = null;
			// An entry "301*5,2" gives ID 301 and count 5, the text between '*' and the first ','.
			// A bare ID counts as 1 and gets a '-' prefix when it lies in 1000–1999 or 2030–3000,
			// so "1500" becomes "-1500".
			if (goodsID[i].Contains("*"))
			{
				id = goodsID[i].Split(new char[]
				{
					'*'
				})[0];
				count = goodsID[i].Split(new char[]
				{
					'*'
				})[1].Split(new char[]
				{
					','
				})[0];
			}
			else
			{
				id = ((Utils.str2Int(goodsID[i]) >= 1000 && Utils.str2Int(goodsID[i]) <= 1999 || (Utils.str2Int(goodsID[i]) >= 2030 && Utils.str2Int(goodsID[i]) <= 3000)) ? ("-" + goodsID[i]) : goodsID[i]);
				count = "1";
			}
			this.addGetgoodsItemValue(item, id, count, false, null, null, true);
			i++;
		}
		// The reward grid is sorted one frame after the items are added, and then its scroll view
		// is reset to the start.
		yield return null;
		PublicFuntion.SortHengGridChild(this.mGuanKaInfo.mGrid);
		this.mGuanKaInfo.mGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		yield break;
	}

	/// <summary>
	/// Sets sp to the image of a Dizi when GetOrAddCommonInfo returns one for id; any other kind of
	/// object leaves sp unchanged.
	/// </summary>
	private void setDiziImage(UISprite sp, string id)
	{
		object info = Utils.GetOrAddCommonInfo(id, "1", false, null, null);
		if (info is Dizi)
		{
			Dizi dizi = info as Dizi;
			this.SetImage(sp, this.Gen_IconAtlas, dizi.ImageID, false);
		}
	}

	/// <summary>
	/// Overload used after a win: moves the marker to smallID and activates the node of the
	/// chapter's record stage, which nextRecord has already advanced.
	/// </summary>
	private IEnumerator moveNext(string smallID)
	{
		this.nextTransform = this.mSmallGuanKa.FindChild(smallID);
		this.mPkImage.transform.parent = this.nextTransform;
		this.setPkSelectItem(this.nextTransform.gameObject, false);
		this.activateSmallItem(this.mSmallGuanKa.FindChild(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID));
		yield return null;
		yield break;
	}

	/// <summary>
	/// A tab is unlocked when its index is at most the record difficulty. When the chapter's team
	/// raid is open, tab 2 is compared as 1, so it unlocks together with tab 1: at record
	/// difficulty 1 all three tabs are unlocked, and at 0 only tab 0.
	/// </summary>
	private void setTabButton(GuanKaDifficulty diff)
	{
		int diffIndex = (int)diff;
		for (int i = 0; i < this.mTabSprite.Length; i++)
		{
			bool unlocked = ((!GuanKaBehaviour.bigBarrierData[this.mBigSlelectPkID].IsOpenTuanDuiFuben) ? i : ((i <= 1) ? i : 1)) <= diffIndex;
			PublicFuntion.setStateSprite(this.mTabSprite[i], unlocked);
		}
	}

	/// <summary>
	/// Fills the stage panel for a chapter whose data is loaded and whose record exists. The stage
	/// to show is the record's stage while the record is on Easy, and otherwise the chapter's last
	/// stage. Nodes for passed stages and the record stage are active, the rest are greyed, and
	/// spare nodes beyond the chapter's count are hidden.
	/// </summary>
	private IEnumerator UpdateSmallData(string bigID)
	{
		SmallBarrierInfo showInfo = null;
		if (GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].Difficulty == GuanKaDifficulty.Easy)
		{
			// An Easy record always holds a real stage ID, because setGkRecord and nextRecord set
			// the stage to "0" only on a Trouble record.
			showInfo = GuanKaBehaviour.smallBarrierData[bigID][this.getIndexByID(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID)];
		}
		else
		{
			showInfo = GuanKaBehaviour.smallBarrierData[bigID][GuanKaBehaviour.smallBarrierData[bigID].Count - 1];
		}
		this.selectIndex = showInfo.OrderNumber;
		this.setTabButton(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].Difficulty);
		// Backgrounds cycle through gk_bg1 to gk_bg11: chapter 5001 uses gk_bg1, 5011 uses gk_bg11
		// and 5012 uses gk_bg1 again.
		this.mGrayTexture.mainTexture = Resources.Load<Texture2D>("S_Images/gk_bg/gk_bg" + ((Utils.str2Int(bigID) - this.bigStartID) % 11 + 1));
		if (this.mSmallGuanKa.childCount < this.mlistSmallPosition.Length)
		{
			this.addSmallItem();
		}
		yield return null;
		for (int i = 0; i < GuanKaBehaviour.smallBarrierData[bigID].Count; i++)
		{
			Transform child = this.mSmallGuanKa.GetChild(i);
			SmallBarrierInfo info = GuanKaBehaviour.smallBarrierData[bigID][i];
			child.name = info.SmallBarrierID;
			child.gameObject.SetActive(true);
			child.FindChild("processBar").gameObject.SetActive(this.mGkDifficulty == GuanKaDifficulty.TuanDui);
			child.FindChild("headIcon").GetComponent<UISprite>().spriteName = info.FirstFoeID;
			child.localPosition = this.mlistSmallPosition[i];
			UISprite sp = child.GetComponent<UISprite>();
			child.FindChild("name").GetComponent<UILabel>().text = info.SmallBarrierName;
			// A node is active if its stage has been passed or if it is the chapter's record
			// stage, the next one to clear.
			if (info.IsPK.Equals("1") || GuanKaBehaviour.guanKaRecord[bigID].smallID.Equals(info.SmallBarrierID))
			{
				this.activateSmallItem(child);
			}
			else
			{
				this.disableSmallItem(child);
			}
			sp.spriteName = GuanKaBehaviour.strGuanKaDengJi[Utils.str2Int(info.IsBoss)];
			sp.MakePixelPerfect();
		}
		int j = GuanKaBehaviour.smallBarrierData[bigID].Count;
		while (j < this.mSmallGuanKa.childCount)
		{
			this.mSmallGuanKa.GetChild(j).gameObject.SetActive(false);
			j++;
		}
		Transform showTf = this.mSmallGuanKa.FindChild(showInfo.SmallBarrierID);
		this.setPkSelectItem(showTf.gameObject, false);
		// Resetting nowDiff lets the next tab click be handled even when it repeats the previous
		// tab.
		this.nowDiff = -1;
		// During a jump, setSmallDifficulty sets the scroll position instead.
		if (!GuanKaBehaviour.IsNeedJumpGuanka)
		{
			this.setDingWei(showInfo.OrderNumber);
		}
		yield break;
	}

	/// <summary>
	/// Scrolls the stage view so stage number order (counted from 1) is in view. The drag amount is
	/// 1 - order / count + 1 / count - dyOffset[order - 1], and 0 for the last stage: with 10
	/// stages, order 3 gives 0.8 and order 8 gives 0.22. The order must be between 1 and 15 because
	/// of dyOffset.
	/// </summary>
	private void setDingWei(string OrderNumber)
	{
		int order = Utils.str2Int(OrderNumber);
		PublicFuntion.getRote();
		float step = 1f / (float)GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count;
		float dragY = 1f - (float)order / (float)GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count + step - this.dyOffset[order - 1];
		if (order == GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count)
		{
			dragY = 0f;
		}
		this.mSmallCenterView.SetDragAmount(0f, dragY, false);
	}

	/// <summary>
	/// Team-raid target: the first stage whose jinduValue is below 1, or the last stage once all
	/// are complete.
	/// </summary>
	private string getTuanDuiFuBenselectID()
	{
		int count = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count;
		for (int i = 0; i < GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count; i++)
		{
			SmallBarrierInfo smallBarrierInfo = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][i];
			if (smallBarrierInfo.jinduValue < 1f)
			{
				return smallBarrierInfo.SmallBarrierID;
			}
		}
		return GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][count - 1].SmallBarrierID;
	}

	/// <summary>
	/// Applies the tab in mGkDifficulty to the stage nodes. By default the last stage is selected;
	/// when the record's difficulty equals the tab and the record is not finished, the record's
	/// stage is selected instead. A pending jump overrides the selection once and clears the jump
	/// flag, and team raid selects the first unfinished stage.
	/// </summary>
	private void setSmallDifficulty()
	{
		int difficulty = (int)this.mGkDifficulty + 1;
		string selectID = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count - 1].SmallBarrierID;
		// difficulty is the tab counted from 1, which matches the values stored in
		// SmallBarrierInfo.Difficulty.
		if (!GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID.Equals("0") && (int)GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].Difficulty == difficulty - 1)
		{
			selectID = GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID;
		}
		string unlockedID = selectID;
		if (GuanKaBehaviour.IsNeedJumpGuanka)
		{
			this.JumpShowPanel(true);
			selectID = GuanKaBehaviour.jumpSmallGuanKaID;
			GuanKaBehaviour.IsNeedJumpGuanka = false;
			// unlockedID keeps whichever of the two IDs is larger numerically: a record stage of
			// 6005 and a jump to 6003 keep 6005 enabled.
			unlockedID = Mathf.Max(Utils.str2Int(unlockedID), Utils.str2Int(selectID)).ToString();
		}
		if (this.mGkDifficulty == GuanKaDifficulty.TuanDui)
		{
			selectID = this.getTuanDuiFuBenselectID();
		}
		this.Tdfb_bottom.SetActive(this.mGkDifficulty == GuanKaDifficulty.TuanDui);
		for (int i = 0; i < GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count; i++)
		{
			SmallBarrierInfo smallBarrierInfo = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][i];
			Transform node = this.mSmallGuanKa.FindChild(smallBarrierInfo.SmallBarrierID);
			node.FindChild("processBar").gameObject.SetActive(this.mGkDifficulty == GuanKaDifficulty.TuanDui);
			// Team raid: stages before the target are active and those after it are greyed. Each
			// bar shows jinduValue, with the fixed completion text at exactly 1.
			if (this.mGkDifficulty == GuanKaDifficulty.TuanDui)
			{
				if (smallBarrierInfo.SmallBarrierID.Equals(selectID))
				{
					this.setPkSelectItem(node.gameObject, false);
					this.setDingWei(smallBarrierInfo.OrderNumber);
					this.activateSmallItem(node);
				}
				else
				{
					if (Utils.str2Int(smallBarrierInfo.SmallBarrierID) < Utils.str2Int(selectID))
					{
						this.activateSmallItem(node);
					}
					else
					{
						this.disableSmallItem(node);
					}
				}
				node.FindChild("processBar").GetComponent<UIProgressBar>().value = smallBarrierInfo.jinduValue;
				node.FindChild("processBar/processBar_lbl").GetComponent<UILabel>().text = ((smallBarrierInfo.jinduValue != 1f) ? smallBarrierInfo.jinduValuePercent : "已完成");
			}
			else
			{
				if (smallBarrierInfo.SmallBarrierID.Equals(selectID))
				{
					this.setPkSelectItem(node.gameObject, false);
					this.setDingWei(smallBarrierInfo.OrderNumber);
					this.activateSmallItem(node);
				}
				else
				{
					// Other tabs compare Difficulty as text with the tab number. On tab 1
					// (difficulty 2), a stage with "1" is greyed and a stage with "2" stays
					// active; single-digit values keep the text comparison in numeric order.
					if (smallBarrierInfo.Difficulty.CompareTo(difficulty.ToString()) < 0)
					{
						this.disableSmallItem(node);
					}
					else
					{
						this.activateSmallItem(node);
					}
					if (smallBarrierInfo.SmallBarrierID.Equals(unlockedID))
					{
						this.activateSmallItem(node);
					}
				}
			}
		}
	}

	/// <summary>
	/// Advances the chapter's record after its current stage is won. A middle stage moves to the
	/// next ID and scrolls there, so 6004 becomes 6005. The last stage on Easy moves the record to
	/// Trouble at the first stage, and the last stage on Trouble sets the stage to "0", which marks
	/// the chapter as finished.
	/// </summary>
	private void nextRecord()
	{
		GuanKaRecord record = GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID];
		List<SmallBarrierInfo> stages = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID];
		if (record.smallID.Equals(stages[stages.Count - 1].SmallBarrierID))
		{
			if (record.Difficulty != GuanKaDifficulty.Trouble)
			{
				record.Difficulty++;
				record.smallID = stages[0].SmallBarrierID;
			}
			else
			{
				record.smallID = "0";
			}
		}
		else
		{
			record.smallID = (Utils.str2Int(record.smallID) + 1).ToString();
			this.setDingWei(GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][this.getIndexByID(record.smallID)].OrderNumber);
		}
	}

	public void OnBigGuanKaClick(GameObject go)
	{
		base.StartCoroutine(this.DisposeBigClick(go));
	}

	/// <summary>
	/// Ignored while the stage panel is open. Otherwise the clicked sprite's name becomes the
	/// current chapter. Below NeedLevel a toast names the required level, a chapter that is already
	/// loaded opens at once, and any other chapter is requested from the server.
	/// </summary>
	private IEnumerator DisposeBigClick(GameObject go)
	{
		bool panelOpen = !this.mIsBigControl;
		if (!panelOpen)
		{
			this.mBigSlelectPkID = go.name;
			BigBarrierInfo bigInfo = GuanKaBehaviour.bigBarrierData[this.mBigSlelectPkID];
			if (BaseMonoBehaviour.getLevel() < bigInfo.NeedLevel)
			{
				this.showToast("该关卡" + bigInfo.NeedLevel + "级开放", null);
			}
			else
			{
				if (bigInfo.IsInit.Equals("1"))
				{
					yield return base.StartCoroutine(this.UpdateSmallData(this.mBigSlelectPkID));
					this.setSmallGuanKaVisible(true);
				}
				else
				{
					this.DemandGetSmallData(this.mBigSlelectPkID);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Single handler for the stage nodes and the fight dialog's buttons, told apart by the clicked
	/// object's name. Stage nodes have numeric names (the pattern also matches an empty name) and
	/// receive the marker plus the fight dialog. The marker animation's grandparent is the stage
	/// node under it.
	/// </summary>
	public void OnSmallGuanKaClick(GameObject go)
	{
		if (Regex.IsMatch(go.name, "^[+-]?\\d*$"))
		{
			this.setPkSelectItem(go, true);
		}
		else
		{
			if (go.name.Equals("animation"))
			{
				this.mSmallSelectPkID = go.transform.parent.parent.name;
				base.StartCoroutine(this.setSmallInfo(this.getInfoByID(this.mSmallSelectPkID)));
			}
			else
			{
				// Fight: Easy has no attempt limit (int.MaxValue) and Trouble allows 3 by
				// LyPkCount. Team raid allows 2 per day and goes straight to the lineup without a
				// stamina check. The other tabs check attempts before stamina.
				if (go.name.Equals("pk_btn"))
				{
					this.mNowPkInfo = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][this.getIndexByID(this.mSmallSelectPkID)];
					int pkCount = 0;
					int maxPkCount = 0;
					if (this.mGkDifficulty == GuanKaDifficulty.Easy)
					{
						pkCount = Utils.str2Int(this.mNowPkInfo.PKCount);
						maxPkCount = int.MaxValue;
					}
					else
					{
						if (this.mGkDifficulty == GuanKaDifficulty.Trouble)
						{
							pkCount = Utils.str2Int(this.mNowPkInfo.LyPkCount);
							maxPkCount = 3;
						}
						else
						{
							if (this.mGkDifficulty == GuanKaDifficulty.TuanDui)
							{
								if (this.today_havePkCount >= 2)
								{
									this.showToast("今日团队副本攻打次数已用完！", null);
								}
								else
								{
									this.DemandPk(this.mSmallSelectPkID);
								}
								return;
							}
						}
					}
					if (pkCount >= maxPkCount)
					{
						TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
						buZuDialog.init(BuZuType.CiShu, new PublicFuntion.CallGetString(this.OnQuanShao), string.Empty);
					}
					else
					{
						if (this.getTili() < ((int)this.mGkDifficulty + 1) * 6)
						{
							TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
							buZuDialog.init(BuZuType.Tili, new PublicFuntion.CallGetString(this.OnQuanShao), string.Empty);
						}
						else
						{
							this.DemandPk(this.mSmallSelectPkID);
						}
					}
				}
				else
				{
					if (go.name.Equals("close_btn"))
					{
						this.closeDlgDialog(null);
					}
					else
					{
						// Sweep: the count comes from the button's sprite name, so saodang_10
						// gives 10, and the stage is the one holding the marker. The checks run in
						// order: level or VIP gate, stage cleared on this tab, attempts left,
						// count within the remaining attempts, stamina, tickets. On Trouble with
						// LyPkCount 1, a 3-round sweep fails the remaining check (3 > 2).
						if (go.name.Contains("saoDan_"))
						{
							int saoDanCount = Utils.str2Int(go.transform.Find("Sprite").GetComponent<UISprite>().spriteName.Split(new char[]
							{
								'_'
							})[1]);
							this.mSmallSelectPkID = this.mPkImage.transform.parent.name;
							this.mNowPkInfo = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][this.getIndexByID(this.mSmallSelectPkID)];
							if (saoDanCount == 1)
							{
								// A one-round sweep opens at level 30 or with any VIP level;
								// larger counts need VIP 4.
								if (BaseMonoBehaviour.getLevel() < 30 && this.getVip() == 0)
								{
									this.showToast("扫荡" + saoDanCount + "次功能30级开放,vip1及以上用户直接开放", null);
									return;
								}
							}
							else
							{
								if (this.getVip() < 4)
								{
									this.showToast("扫荡" + saoDanCount + "次功能vip4开放", null);
									return;
								}
							}
							int pkCount = 0;
							int maxPkCount = 0;
							if (this.mGkDifficulty == GuanKaDifficulty.Easy)
							{
								pkCount = Utils.str2Int(this.mNowPkInfo.PKCount);
								maxPkCount = int.MaxValue;
							}
							else
							{
								pkCount = Utils.str2Int(this.mNowPkInfo.LyPkCount);
								maxPkCount = 3;
							}
							// Sweep stamina is count × per-fight cost, so 3 rounds on Trouble need
							// 3 × 12 = 36.
							int needTili = saoDanCount * (((int)this.mGkDifficulty + 1) * 6);
							if (Utils.str2Int(this.mNowPkInfo.Difficulty) < (int)this.mGkDifficulty + 1)
							{
								this.showToast("该关卡没有通过,不能进行扫荡", null);
							}
							else
							{
								if (maxPkCount == pkCount)
								{
									TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
									buZuDialog.init(BuZuType.CiShu, new PublicFuntion.CallGetString(this.OnQuanShao), string.Empty);
								}
								else
								{
									if (saoDanCount > maxPkCount - pkCount)
									{
										this.showToast("大于剩余挑战次数!", null);
									}
									else
									{
										if (needTili > this.getTili())
										{
											TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
											buZuDialog.init(BuZuType.Tili, new PublicFuntion.CallGetString(this.OnQuanShao), string.Empty);
										}
										else
										{
											// The ticket count is read back from the label text
											// after ':', so the label format in setsdNum must keep
											// a single colon.
											if (Utils.str2Int(this.mGuanKaInfo.sdNum.text.Split(new char[]
											{
												':'
											})[1]) < saoDanCount)
											{
												TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
												// The dialog receives "count;owned", and its choice
												// comes back through OnQuanShao.
												buZuDialog.init(BuZuType.SdQuang, new PublicFuntion.CallGetString(this.OnQuanShao), saoDanCount.ToString() + ";" + this.mGuanKaInfo.sdNum.text.Split(new char[]
												{
													':'
												})[1]);
											}
											else
											{
												this.DemandSaoDan(this.mSmallSelectPkID, saoDanCount.ToString(), "0");
											}
										}
									}
								}
							}
						}
						else
						{
							switch (go.name)
							{
							case "buZheng":
								break;
							case "paiHang":
								this.showToast("未开放! ", null);
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Callback from the shortage dialog with "Sd;n" or "Cs". Sd repeats a sweep of n rounds with
	/// the last request field set to "1" instead of "0"; Cs resets the attempt count when groupVip
	/// is at least 2. The dialog is closed in every case, including an unknown code.
	/// </summary>
	public void OnQuanShao(string data)
	{
		string[] fields = data.Split(new char[]
		{
			';'
		});
		switch (fields[0])
		{
		case "Sd":
			this.DemandSaoDan(this.mSmallSelectPkID, fields[1], "1");
			break;
		case "Cs":
			if (Utils.str2Int(ApplicationData.MenPaiInfo.groupVip) < 2)
			{
				this.showToast("至少VIP2才能重置次数!", null);
			}
			else
			{
				this.DemandResetNum(this.mSmallSelectPkID);
			}
			break;
		}
		this.closeDlgDialog(null);
	}

	/// <summary>
	/// Back button. With the stage panel open, it stops the scroll spring and momentum, hides the
	/// panel and resets the tab to Easy; from the map, it leaves for the home scene.
	/// </summary>
	public void OnCloseClick(GameObject go)
	{
		if (this.mSmallPanel.gameObject.activeSelf)
		{
			SpringPanel spring = this.mSmallCenterView.GetComponent<SpringPanel>();
			if (spring != null)
			{
				spring.enabled = false;
			}
			this.mSmallCenterView.currentMomentum = new Vector3(0f, 0f, 0f);
			this.setSmallGuanKaVisible(false);
			this.mGkDifficulty = GuanKaDifficulty.Easy;
		}
		else
		{
			BaseMonoBehaviour.toSceneView("DQ_Shouye_UI", true);
		}
	}

	/// <summary>
	/// Tab handler; the tab's name is its index and also its difficulty value. Tab 1 stays closed
	/// while putongGuankaJindu is 6028 or lower, and a click on the tab already handled does
	/// nothing. A tab up to the record difficulty switches at once; tab 2 beyond that first
	/// requests team-raid data and switches later through td_Call; any other locked tab shows a
	/// toast.
	/// </summary>
	private void OnFiltrate(GameObject go)
	{
		int select = Utils.str2Int(go.name);
		int recordDiff = (int)GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].Difficulty;
		if (select == 1 && ApplicationData.MenPaiInfo.putongGuankaJindu <= 6028)
		{
			this.showToast("精英关卡通过 第三章 " + GuanKaBehaviour.SmallBarrierDics[6028.ToString()].SmallBarrierName + " 关卡后 开启！", null);
		}
		else
		{
			bool sameTab = select == this.nowDiff;
			if (!sameTab)
			{
				this.nowDiff = select;
				if (select <= recordDiff)
				{
					this.mGkDifficulty = (GuanKaDifficulty)select;
					this.mSmallCenterView.ResetPosition();
					PublicFuntion.stopScroll(this.mSmallCenterView);
					this.setSmallDifficulty();
					this.addChildToParent(go, this.mSelectTab.gameObject);
				}
				else
				{
					if (select == 2)
					{
						// The closure captures go and select, so the tab that was clicked is
						// applied when the reply arrives.
						this.td_Call = delegate()
						{
							this.mGkDifficulty = (GuanKaDifficulty)select;
							this.mSmallCenterView.ResetPosition();
							PublicFuntion.stopScroll(this.mSmallCenterView);
							this.setSmallDifficulty();
							this.addChildToParent(go, this.mSelectTab.gameObject);
						};
						this.DemandGetTuanDuiFuBenSmallData(this.mBigSlelectPkID, true);
					}
					else
					{
						this.showToast("上一个难度没有通关!", null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles the chapter-list reply: builds the map sprites as initBigWidget does, hands them to
	/// the map manager and then applies the rows. StartCoroutine runs initBigWidget synchronously
	/// up to its first yield, so the rows and mBigSlelectPkID are set before setBigDingWei reads
	/// them. Setting IsGetGuanKaInfo here makes later instances use the cached data.
	/// </summary>
	private IEnumerator DisposeBigData(List<string> result)
	{
		Transform parent = null;
		if (this.bigItem == null)
		{
			parent = this.mMapPanel.transform.Find("map/mapTexture");
			this.bigItem = (Resources.Load("Prefabs/CXL_BigGk") as GameObject);
		}
		for (int i = 0; i < this.maxBigNum; i++)
		{
			GameObject child = NGUITools.AddChild(parent.gameObject, this.bigItem);
			UISprite sp = child.GetComponent<UISprite>();
			child.name = i.ToString();
			sp.spriteName = this.mlistBigData[i].imageName;
			sp.MakePixelPerfect();
			child.transform.localPosition = this.mlistBigData[i].lPos;
			this.mMaplistBigGunaKa.Add(sp);
			this.GetEventListener(child).onClick = new UIEventListener.VoidDelegate(this.OnBigGuanKaClick);
			yield return null;
		}
		yield return base.StartCoroutine(this.InitBigManage());
		base.StartCoroutine(this.initBigWidget(result));
		yield return null;
		this.closeProcess();
		this.setBigDingWei(this.mBigSlelectPkID);
		PublicFuntion.setPanelPos(this.mMapPanel, Vector2.zero);
		GuanKaBehaviour.IsGetGuanKaInfo = true;
		base.StartCoroutine(this.gameShow(true));
		yield break;
	}

	/// <summary>
	/// Passes the sprites and the map texture to GunaKaChildManage with TextureLeng 2, waits a
	/// frame, then moves each sprite to the position of entry i % 5.
	/// </summary>
	private IEnumerator InitBigManage()
	{
		GunaKaChildManage gkc = this.mMapPanel.GetComponent<GunaKaChildManage>();
		List<GameObject> bigGo = new List<GameObject>();
		foreach (UISprite bigSprite in this.mMaplistBigGunaKa)
		{
			bigGo.Add(bigSprite.gameObject);
		}
		gkc.BackGround = this.mMapTexture;
		gkc.TextureLeng = 2;
		gkc.Init(bigGo);
		yield return null;
		for (int i = 0; i < bigGo.Count; i++)
		{
			bigGo[i].transform.localPosition = this.mlistBigData[i % 5].lPos;
		}
		yield break;
	}

	/// <summary>
	/// Team-raid reply. Entry 0 is the fights used today and is shown as the remainder of 2 (1 used
	/// shows 1/2); entry 1 goes to GetLastEWaiJiangLiTimeMethod. Each further row
	/// "x_remaining_total" fills lastXueNum and totalXueNum of the stage at the same index, and
	/// then the pending td_Call applies the tab switch.
	/// </summary>
	private IEnumerator DisposeTuanDuiFuBenSmallData(List<string> result)
	{
		yield return null;
		SmallBarrierInfo info = null;
		this.today_havePkCount = Utils.str2Int(result[0]);
		this.shengyucishu_num.text = string.Format("今日剩余次数: [ffff00]{0}/2", 2 - this.today_havePkCount);
		this.ewaijiangli_num.text = string.Format("额外奖励剩余: [ffff00]{0}", ZongPaiFuBenBigGuanKaInfo.GetLastEWaiJiangLiTimeMethod(result[1]));
		result.RemoveRange(0, 2);
		for (int i = 0; i < result.Count; i++)
		{
			string[] fields = result[i].Split(new char[]
			{
				'_'
			});
			info = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][i];
			info.lastXueNum = fields[1];
			info.totalXueNum = fields[2];
		}
		if (this.td_Call != null)
		{
			this.td_Call();
		}
		yield break;
	}

	/// <summary>
	/// Stage-data reply, one ';' row per stage in list order, where fields 1, 2, 3, 6 and 7 are
	/// IsPK, PKCount, Record, Difficulty and LyPkCount. IsInit is set first, so the chapter is not
	/// requested again. A Difficulty of "2" is lowered to "1" when the last row's value is below 1,
	/// so rows 2,2,0 become 1,1,0. The record is built next, and then the panel is shown.
	/// </summary>
	private IEnumerator DisposeSmallData(List<string> result)
	{
		GuanKaBehaviour.bigBarrierData[this.mBigSlelectPkID].IsInit = "1";
		SmallBarrierInfo info = null;
		int maxGuankaNanDu = Utils.str2Int(result[result.Count - 1].Split(new char[]
		{
			';'
		})[6]);
		for (int i = 0; i < result.Count; i++)
		{
			string[] fields = result[i].Split(new char[]
			{
				';'
			});
			info = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][i];
			info.IsPK = fields[1];
			info.PKCount = fields[2];
			info.Record = fields[3];
			if (fields[6] == "2" && maxGuankaNanDu < 1)
			{
				info.Difficulty = "1";
			}
			else
			{
				info.Difficulty = fields[6];
			}
			info.LyPkCount = fields[7];
		}
		this.setGkRecord();
		yield return base.StartCoroutine(this.UpdateSmallData(this.mBigSlelectPkID));
		yield return null;
		this.setSmallGuanKaVisible(true);
		yield return null;
		this.isDisposeOver = true;
		yield break;
	}

	/// <summary>
	/// Keeps the first entry for each item ID from a "id*n,..." list. The check is a substring test
	/// on the text built so far. An empty input leaves filtered empty and Substring(0, -1) throws.
	/// </summary>
	private string filterGoods(string goodsData)
	{
		string filtered = string.Empty;
		string[] entries = goodsData.Split(new char[]
		{
			','
		});
		for (int i = 0; i < entries.Length; i++)
		{
			string[] entryParts = entries[i].Split(new char[]
			{
				'*'
			});
			// The test runs on substrings of the text built so far: after "12*3," an entry "1*2"
			// is dropped because "1" occurs in that text.
			if (!filtered.Contains(entryParts[0]))
			{
				filtered = filtered + entries[i] + ",";
			}
		}
		filtered = filtered.Substring(0, filtered.Length - 1);
		return filtered;
	}

	/// <summary>
	/// Derives the chapter's progress record from the stage difficulties. The scan keeps the
	/// highest Difficulty and stops at the first "2"; the record difficulty is one below that
	/// value, and the record stage is the first whose Difficulty equals the lower value.
	/// Difficulties 2,2,1,1,0 give Trouble at the third stage, all "1" give Trouble at the first
	/// stage through the fallback, all "2" give Trouble with stage "0", and all "0" give Easy at
	/// the first stage.
	/// </summary>
	private void setGkRecord()
	{
		GuanKaRecord record = new GuanKaRecord();
		SmallBarrierInfo lastStage = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count - 1];
		string lv = "0";
		GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Find(delegate(SmallBarrierInfo info)
		{
			if (info.Difficulty.CompareTo(lv) > 0)
			{
				lv = info.Difficulty;
			}
			return lv.Equals("2");
		});
		string highestLv = lv;
		// lv drops to one below the highest value, or stays "0", so "2" gives "1".
		lv = (lv.Equals("0") ? lv : (Utils.str2Int(lv) - 1).ToString());
		record.Difficulty = (GuanKaDifficulty)Utils.str2Int(lv);
		SmallBarrierInfo startStage = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Find((SmallBarrierInfo info) => info.Difficulty.Equals(lv));
		if (startStage == null)
		{
			startStage = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][0];
			if (startStage.SmallBarrierID.Equals(GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][0].SmallBarrierID))
			{
				if (record.Difficulty != GuanKaDifficulty.Trouble)
				{
					record.Difficulty = (GuanKaDifficulty)Utils.str2Int(highestLv);
					record.smallID = startStage.SmallBarrierID;
				}
				else
				{
					record.smallID = "0";
				}
			}
		}
		else
		{
			record.smallID = startStage.SmallBarrierID;
		}
		GuanKaBehaviour.guanKaRecord.Add(this.mBigSlelectPkID, record);
	}

	/// <summary>
	/// Fight reply: the whole list, headers included, goes to PKInfoSAXHandler, and enterFight
	/// shows a toast when that returns null.
	/// </summary>
	private void DisposePk(List<string> result)
	{
		this.closeProcess();
		PKInfo pkinfo = PKInfoSAXHandler.getPKInfo(result);
		this.enterFight(pkinfo);
	}

	private void DisposeLingQu()
	{
	}

	/// <summary>
	/// Sweep reply. busiFinish has already dropped two header entries; the next entry is the
	/// level-up message, and two more are dropped. That leaves one row per round with silver in
	/// field 2, experience in field 3 and ','-separated drops in field 4 ("null" for none).
	/// Attempts, stamina (rounds × cost), silver, tickets and experience are then updated locally.
	/// </summary>
	private void DisposeSaoDan(List<string> result)
	{
		string upgradeMsg = result[0];
		result.RemoveRange(0, 2);
		GameObject saoDanDialog = this.showDialog("CXL_SaoDangOver", "Prefabs/", true);
		Transform dialogTf = saoDanDialog.transform;
		UIScrollView scrollView = dialogTf.Find("Panel/Auto/Panel").GetComponent<UIScrollView>();
		UIProgressBar progressBar = dialogTf.Find("Panel/Auto/Panel").GetComponent<UIProgressBar>();
		UITable table = dialogTf.Find("Panel/Auto/Panel/Table").GetComponent<UITable>();
		GameObject tableItem = dialogTf.FindChild("Table_item").gameObject;
		GameObject gridItem = dialogTf.FindChild("Grid_Item").gameObject;
		int totalExp = 0;
		int totalSilver = 0;
		// A single round is laid out upward, several rounds downward.
		table.direction = ((result.Count != 1) ? UITable.Direction.Down : UITable.Direction.Up);
		for (int i = 0; i < result.Count; i++)
		{
			string[] fields = result[i].Split(new char[]
			{
				';'
			});
			totalSilver += Utils.str2Int(fields[2]);
			totalExp += Utils.str2Int(fields[3]);
			GameObject row = UnityEngine.Object.Instantiate(tableItem) as GameObject;
			row.name = Utils.getFourStrByZero(i);
			row.SetActive(true);
			row.transform.Find("top/title_bg/title_lbl").GetComponent<UILabel>().text = string.Format("第[ffff00]{0}[-]场战斗", i + 1);
			row.transform.Find("top/exp").GetComponent<UILabel>().text = "+" + fields[3];
			row.transform.Find("top/money").GetComponent<UILabel>().text = "+" + fields[2];
			UIGrid rowGrid = row.transform.Find("Grid").GetComponent<UIGrid>();
			string[] drops = fields[4].Split(new char[]
			{
				','
			});
			if (drops[0].Equals("null"))
			{
				this.addChildToParent(table.gameObject, row);
			}
			else
			{
				// Identical drop strings are merged with a count, so a,a,b shows a ×2 and b ×1.
				Dictionary<string, int> dropCounts = new Dictionary<string, int>();
				for (int j = 0; j < drops.Length; j++)
				{
					if (dropCounts.ContainsKey(drops[j]))
					{
						dropCounts[drops[j]] = dropCounts[drops[j]] + 1;
					}
					else
					{
						dropCounts.Add(drops[j], 1);
					}
				}
				row.transform.Find("Container").GetComponent<UIWidget>().height += (dropCounts.Count - 1) / 5 * 0;
				int itemIndex = 0;
				foreach (KeyValuePair<string, int> drop in dropCounts)
				{
					GameObject goodsItem = NGUITools.AddChild(rowGrid.gameObject, gridItem);
					goodsItem.name = Utils.getFourStrByZero(++itemIndex);
					goodsItem.SetActive(true);
					string[] dropParts = drop.Key.Split(new char[]
					{
						'*'
					});
					// A third '*' part, when present, is passed on as the item's unique ID.
					this.addGetgoodsItemValue(goodsItem, dropParts[0], drop.Value.ToString(), true, (dropParts.Length <= 2) ? null : dropParts[2], null, true);
				}
				rowGrid.Reposition();
				this.addChildToParent(table.gameObject, row);
			}
		}
		table.Reposition();
		scrollView.ResetPosition();
		this.IsHuaDong = true;
		base.StartCoroutine(this.BarGunDong(progressBar, scrollView));
		this.GetEventListener(dialogTf.Find("Panel/Auto/button/close_bt").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSaoDanOver);
		// The rounds are added to the attempt counter: 2 rounds on a Trouble stage with LyPkCount
		// 1 leave 3.
		if (this.mGkDifficulty == GuanKaDifficulty.Easy)
		{
			this.mNowPkInfo.PKCount = (Utils.str2Int(this.mNowPkInfo.PKCount) + result.Count).ToString();
			this.mGuanKaInfo.setCiShu(this.mNowPkInfo.PKCount, "无限");
		}
		else
		{
			this.mNowPkInfo.LyPkCount = (Utils.str2Int(this.mNowPkInfo.LyPkCount) + result.Count).ToString();
			this.mGuanKaInfo.setCiShu(this.mNowPkInfo.LyPkCount, "3");
		}
		this.setTili(result.Count * (((int)this.mGkDifficulty + 1) * 6), false);
		this.setYinliang(totalSilver, true);
		GoodsHelper.UpDateGoodsByChangeNum(PublicFuntion.SDQ_ID, result.Count, false);
		this.setsdNum();
		Utils.addMenpaiExp(totalExp, true);
		// A level-up message has the form "level;x;y" and is passed to the animation as parts 0, 2
		// and 1.
		if (!upgradeMsg.Equals("null") && upgradeMsg.Contains(";"))
		{
			this.IsUpLevel = true;
			string[] levelParts = upgradeMsg.Split(new char[]
			{
				';'
			});
			TweenLevelUpAnim levelUpAnim = this.showDialog("DQ_LevelUp_dialog", "Prefabs/", true).GetComponent<TweenLevelUpAnim>();
			levelUpAnim.setDataValue(levelParts[0], levelParts[2], levelParts[1]);
			levelUpAnim.PlayLevelUpAnim();
		}
	}

	/// <summary>
	/// Auto-scrolls the sweep results when the table has more than two rows. Every 0.01 s the clip
	/// offset moves down 5 units while the panel moves up 5, until the progress bar reaches 1 or a
	/// mouse press stops it.
	/// </summary>
	private IEnumerator BarGunDong(UIProgressBar bar, UIScrollView view)
	{
		UIPanel panel = view.gameObject.GetComponent<UIPanel>();
		if (view.transform.FindChild("Table").childCount > 2)
		{
			while (bar.value < 1f && this.IsHuaDong)
			{
				yield return new WaitForSeconds(0.01f);
				panel.clipOffset = new Vector2(panel.clipOffset.x, panel.clipOffset.y - 5f);
				panel.transform.localPosition = new Vector3(panel.transform.localPosition.x, panel.transform.localPosition.y + 5f, 0f);
				view.UpdateScrollbars();
				if (Input.GetMouseButtonDown(0))
				{
					this.IsHuaDong = false;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Closes the sweep result and shows the owed level-up follow-up once.
	/// </summary>
	private void OnSaoDanOver(GameObject go)
	{
		this.closeDlgDialog(null);
		if (this.IsUpLevel)
		{
			this.ShowQianWangDialog(BaseMonoBehaviour.getLevel());
			this.IsUpLevel = false;
		}
	}

	/// <summary>
	/// Attempt-reset reply: the counter for the current tab's kind is set to "0" and its label
	/// refreshed.
	/// </summary>
	private void DisposeResetNum(List<string> result)
	{
		if (this.mGkDifficulty == GuanKaDifficulty.Easy)
		{
			this.mNowPkInfo.PKCount = "0";
			this.mGuanKaInfo.setCiShu(this.mNowPkInfo.PKCount, "无限");
		}
		else
		{
			this.mNowPkInfo.LyPkCount = "0";
			this.mGuanKaInfo.setCiShu(this.mNowPkInfo.LyPkCount, "3");
		}
	}

	/// <summary>
	/// For fight and sweep requests, only the full-equipment-bag message is handled, with a dialog
	/// that closes this screen and opens the equipment scene; other messages for those two requests
	/// are not passed on. Every other request type falls back to the base handler.
	/// </summary>
	protected override void busiErorFinish(List<string> result)
	{
		switch (this.mType)
		{
		case GuanKaDemand.SmallPk:
		case GuanKaDemand.SaoDan:
		{
			if (result[1].Equals("装备包裹数量不足"))
			{
				this.closeDlgDialog(null);
				TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
				buZuDialog.init(BuZuType.EquSaleTishi, delegate(string data)
				{
					this.OnCloseClick(null);
					ZhuangBeiBehaviour.IsEquBagCountEnough = false;
					TabControllerBehaviour.last_sel = 0;
					BaseMonoBehaviour.toSceneView("FH_zhuangbei", false);
				}, "装备包裹数量不足,请前往装备列表出售装备！");
			}
			break;
		}
		default:
			base.busiErorFinish(result);
			break;
		}
	}

	/// <summary>
	/// Single reply handler, routed by the mType of the last request sent. A first entry of "1"
	/// means success. Two header entries are dropped for every type except SmallPk, whose full list
	/// is parsed into fight data. Any other first entry shows entry 1 as a toast.
	/// </summary>
	protected override void busiFinish(List<string> result)
	{
		if (result[0].Equals("1"))
		{
			if (this.mType != GuanKaDemand.SmallPk)
			{
				result.RemoveRange(0, 2);
			}
			switch (this.mType)
			{
			case GuanKaDemand.GetBigData:
				base.StartCoroutine(this.DisposeBigData(result));
				break;
			case GuanKaDemand.GetSmallData:
				base.StartCoroutine(this.DisposeSmallData(result));
				break;
			case GuanKaDemand.GetTuanDuiFuBenSmallData:
				base.StartCoroutine(this.DisposeTuanDuiFuBenSmallData(result));
				break;
			case GuanKaDemand.SmallPk:
				this.closeDlgDialog(null);
				ZENRIDEXBuZhenBehaviour.busiBuzhenSuc();
				this.DisposePk(result);
				break;
			case GuanKaDemand.LingQu:
				this.DisposeLingQu();
				break;
			case GuanKaDemand.SaoDan:
				this.DisposeSaoDan(result);
				break;
			case GuanKaDemand.ResetNum:
				this.DisposeResetNum(result);
				break;
			case GuanKaDemand.Inquire:
				// For Inquire, entry 0 after the headers is the ticket count.
				this.mGuanKaInfo.sdNum.text = "扫荡券         :" + result[0];
				break;
			}
		}
		else
		{
			this.showToast(result[1], null);
		}
	}

	/// <summary>
	/// Label format "text :count"; OnSmallGuanKaClick parses the count back from after the colon.
	/// </summary>
	private void setsdNum()
	{
		this.mGuanKaInfo.sdNum.text = "扫荡券        :" + GoodsHelper.GetGoodNumByID(PublicFuntion.SDQ_ID);
	}

	/// <summary>
	/// Each request method sets mType before sending, because busiFinish routes the reply by it.
	/// </summary>
	private void DemandGetBigData()
	{
		this.mType = GuanKaDemand.GetBigData;
		this.showProcess(false, null);
		this.SendWCFRequest(6, 1, Utils.str2Int(this.getGroupId()), this.getMacAddress(), null);
	}

	private void DemandGetSmallData(string bigID)
	{
		this.isDisposeOver = false;
		this.mType = GuanKaDemand.GetSmallData;
		this.showProcess(true, null);
		string[] requestArray = new string[]
		{
			bigID
		};
		this.SendWCFRequest(6, 2, Utils.str2Int(this.getGroupId()), this.getMacAddress(), requestArray);
	}

	private void DemandGetTuanDuiFuBenSmallData(string bigID, bool IsNeedShow = true)
	{
		this.mType = GuanKaDemand.GetTuanDuiFuBenSmallData;
		if (IsNeedShow)
		{
			this.showProcess(true, null);
		}
		string[] requestArray = new string[]
		{
			bigID
		};
		this.SendWCFRequest(22, 20, Utils.str2Int(this.getGroupId()), this.getMacAddress(), requestArray);
	}

	/// <summary>
	/// Sends nothing itself: it closes the fight dialog and opens the lineup dialog, whose success
	/// callback in ShowBuzhen sends the fight request.
	/// </summary>
	private void DemandPk(string smallID)
	{
		this.mSmallSelectPkID = smallID;
		this.closeDlgDialog(null);
		this.ShowBuzhen(ZhenRongType.XianTu);
	}

	/// <summary>
	/// The lineup callback sends the fight. Team raid sends the stage, the lineup and the part
	/// after '#' ("a#b" gives "b", and no '#' gives an empty string); other tabs send the stage,
	/// the difficulty counted from 1 and the lineup.
	/// </summary>
	private void ShowBuzhen(ZhenRongType zrtype = ZhenRongType.XianTu)
	{
		ZENRIDEXBuZhenBehaviour.zr_Type = zrtype;
		this.showDialog("ZENRIDEX_BuZhen", "Prefabs/", true).GetComponentInChildren<ZENRIDEXBuZhenBehaviour>().buZhenSucDelegate = delegate(string result)
		{
			this.mType = GuanKaDemand.SmallPk;
			this.showProcess(true, null);
			if (this.mGkDifficulty == GuanKaDifficulty.TuanDui)
			{
				string afterHash = string.Empty;
				if (result.Contains("#"))
				{
					afterHash = result.Split(new char[]
					{
						'#'
					})[1];
				}
				string[] requestArray = new string[]
				{
					this.mSmallSelectPkID,
					result,
					afterHash
				};
				this.SendWCFRequest(22, 21, Utils.str2Int(this.getGroupId()), this.getMacAddress(), requestArray);
			}
			else
			{
				string[] requestArray = new string[]
				{
					this.mSmallSelectPkID,
					((int)this.mGkDifficulty + 1).ToString(),
					result
				};
				this.SendWCFRequest(6, 7, Utils.str2Int(this.getGroupId()), this.getMacAddress(), requestArray);
			}
		};
	}

	/// <summary>
	/// Fights every stage whose ID is not below putongGuankaJindu, chapter by chapter in the
	/// dictionary's enumeration order. The lineup is up to six IDs from Dizi_Data_Dics, padded with
	/// empty entries to six. Each request is awaited: a network error, a failed reply or a lost
	/// fight shows a toast and ends the run, each win waits 0.1 s, and a reply with fewer than two
	/// entries moves on to the next stage.
	/// </summary>
	private IEnumerator fastFight()
	{
		yield return null;
		this.showProcess(false, null);
		List<string> lineup = new List<string>();
		foreach (Dizi dizi in DBData.Dizi_Data_Dics.Values)
		{
			if (lineup.Count >= 6)
			{
				break;
			}
			lineup.Add(dizi.ID);
		}
		while (lineup.Count < 6)
		{
			lineup.Add(string.Empty);
		}
		this.buzhen_str = string.Join(",", lineup.ToArray());
		foreach (KeyValuePair<string, List<SmallBarrierInfo>> chapter in GuanKaBehaviour.smallBarrierData)
		{
			foreach (SmallBarrierInfo smallinfo in chapter.Value)
			{
				bool passed = Utils.str2Int(smallinfo.SmallBarrierID) < ApplicationData.MenPaiInfo.putongGuankaJindu;
				if (!passed)
				{
					WWW wwwtemp = WEBUtils.GetWWW(6, 7, Utils.str2Int(this.getGroupId()), this.getMacAddress(), new string[]
					{
						smallinfo.SmallBarrierID,
						"1",
						this.buzhen_str
					});
					yield return wwwtemp;
					if (wwwtemp == null || wwwtemp.error != null)
					{
						this.showToast("网络连接失败！", null);
						this.closeProcess();
						yield break;
					}
					List<string> result = WEBUtils.getRequestResult(wwwtemp.text);
					if (result.Count >= 2)
					{
						if (!result[0].Equals("1"))
						{
							this.showToast(result[1], null);
							this.closeProcess();
							yield break;
						}
						PKInfo pk_info = PKInfoSAXHandler.getPKInfo(result);
						string[] getInfo = pk_info.GetInfo.Split(new char[]
						{
							';'
						});
						bool isWin = !getInfo[0].Equals("0");
						if (!isWin)
						{
							this.showToast("大关卡ID:" + smallinfo.BigBarrierID + ",小关卡ID:" + smallinfo.SmallBarrierID + " 挑战失败!", null);
							this.closeProcess();
							yield break;
						}
						LogUtils.Log("大关卡ID:" + smallinfo.BigBarrierID + ",小关卡ID:" + smallinfo.SmallBarrierID + " 胜利!", LogType.Log);
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
		}
		yield break;
	}

	private void DemandLingQu(string bigID)
	{
		this.mType = GuanKaDemand.LingQu;
		this.showProcess(true, null);
		string[] requestArray = new string[]
		{
			bigID
		};
		this.SendWCFRequest(6, 4, Utils.str2Int(this.getGroupId()), this.getMacAddress(), requestArray);
	}

	/// <summary>
	/// yuanBao is "0" from the sweep button and "1" when OnQuanShao repeats a sweep.
	/// </summary>
	private void DemandSaoDan(string smallID, string num, string yuanBao = "0")
	{
		this.mType = GuanKaDemand.SaoDan;
		this.showProcess(true, null);
		this.SendWCFRequest(6, 5, Utils.str2Int(this.getGroupId()), this.getMacAddress(), new string[]
		{
			smallID,
			((int)this.mGkDifficulty + 1).ToString(),
			num,
			yuanBao
		});
	}

	private void DemandResetNum(string smallID)
	{
		this.mType = GuanKaDemand.ResetNum;
		this.showProcess(true, null);
		this.SendWCFRequest(6, 6, Utils.str2Int(this.getGroupId()), this.getMacAddress(), new string[]
		{
			smallID
		});
	}

	private void DemandNum(string ID)
	{
		this.mType = GuanKaDemand.Inquire;
		this.SendWCFRequest(7, 9, Utils.str2Int(this.getGroupId()), this.getMacAddress(), new string[]
		{
			ID.ToString()
		});
	}

	/// <summary>
	/// Receives the finished fight and opens the matching result dialog; team raid has its own
	/// layout.
	/// </summary>
	public override void busiPKFinshData(PKInfo pkinfo)
	{
		this.myPkInfo = pkinfo;
		if (this.mGkDifficulty == GuanKaDifficulty.TuanDui)
		{
			base.StartCoroutine(this.getGoodsDialogtdFuben());
		}
		else
		{
			base.StartCoroutine(this.getGoodsDialog());
		}
	}

	/// <summary>
	/// Advances progress after a win, but only when the stage won is the record's current stage on
	/// the record's difficulty, so replays change nothing. It marks the stage passed and, after the
	/// last stage on a tab other than Trouble, unlocks the next chapter, with a continue dialog on
	/// Easy. It then updates the player's progress values, calls nextRecord and refreshes the tabs.
	/// </summary>
	private void moveNext()
	{
		if (GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].Difficulty == this.mGkDifficulty && GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID.Equals(this.mSmallSelectPkID))
		{
			// IsPK "1" makes the node count as passed in UpdateSmallData.
			this.getInfoByID(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID).IsPK = "1";
			string lastID = GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID][GuanKaBehaviour.smallBarrierData[this.mBigSlelectPkID].Count - 1].SmallBarrierID;
			if (this.mSmallSelectPkID.Equals(lastID))
			{
				bool isLastBig = this.mBigSlelectPkID.Equals(GuanKaBehaviour.mMaxBigID);
				if (!isLastBig)
				{
					if (this.mGkDifficulty != GuanKaDifficulty.Trouble)
					{
						string nextBigID = (Utils.str2Int(this.mBigSlelectPkID) + 1).ToString();
						this.activateItem(this.mMaplistBigGunaKa.Find((UISprite sp) => sp.name.Equals(nextBigID)).transform);
						BigBarrierInfo nextbigInfo = GuanKaBehaviour.bigBarrierData[nextBigID];
						nextbigInfo.IsPK = "1";
						if ((int)this.mGkDifficulty == 0)
						{
							GameObject jiXuDialog = this.showDialog("DQ_GuanKaJiXu_dialog", "Prefabs/", true);
							UILabel contextLabel = jiXuDialog.transform.Find("Add/context").GetComponent<UILabel>();
							contextLabel.text = string.Format(contextLabel.text, GuanKaBehaviour.bigBarrierData[this.mBigSlelectPkID].BigBarrierName);
							// Continue: below the next chapter's NeedLevel a toast is shown;
							// otherwise the next chapter opens, from the cache or by request.
							this.GetEventListener(jiXuDialog.transform.Find("Add/btns/Button_sure").gameObject).onClick = delegate(GameObject go)
							{
								if (BaseMonoBehaviour.getLevel() < nextbigInfo.NeedLevel)
								{
									this.showToast("下一章节" + nextbigInfo.NeedLevel + "级开放", null);
									this.closeDlgDialog(null);
								}
								else
								{
									this.mBigSlelectPkID = nextBigID;
									if (!GuanKaBehaviour.bigBarrierData[this.mBigSlelectPkID].IsInit.Equals("1"))
									{
										this.DemandGetSmallData(this.mBigSlelectPkID);
									}
									else
									{
										base.StartCoroutine(this.UpdateSmallData(this.mBigSlelectPkID));
										this.setSmallGuanKaVisible(true);
									}
									this.closeDlgDialog(null);
								}
							};
							this.GetEventListener(jiXuDialog.transform.Find("Add/btns/Button_cancel").gameObject).onClick = delegate(GameObject go)
							{
								this.closeDlgDialog(null);
							};
						}
					}
				}
				this.isMoveNect = false;
			}
			else
			{
				this.isMoveNect = true;
			}
			// On Easy, the follow-up dialog gets the old putongGuankaJindu, and the value is then
			// incremented by one.
			if ((int)this.mGkDifficulty == 0)
			{
				this.ShowQianWangDialog(ApplicationData.MenPaiInfo.putongGuankaJindu);
				ApplicationData.MenPaiInfo.putongGuankaJindu++;
			}
			else
			{
				if (this.mGkDifficulty == GuanKaDifficulty.Trouble)
				{
					// JingYingJinDuDics holds "1" followed by a stage ID. A first win on stage
					// 6005 adds "16005" and, since 6005 is not the last stage, raises it to
					// "16006". After the last stage, the next chapter gets an entry at its first
					// stage once putongGuankaJindu is beyond that chapter's last stage ID.
					if (!ApplicationData.MenPaiInfo.JingYingJinDuDics.ContainsKey(this.mBigSlelectPkID))
					{
						ApplicationData.MenPaiInfo.JingYingJinDuDics.Add(this.mBigSlelectPkID, "1" + this.mSmallSelectPkID);
					}
					if (!this.mSmallSelectPkID.Equals(lastID))
					{
						ApplicationData.MenPaiInfo.JingYingJinDuDics[this.mBigSlelectPkID] = (Utils.str2Int(ApplicationData.MenPaiInfo.JingYingJinDuDics[this.mBigSlelectPkID]) + 1).ToString();
					}
					else
					{
						if (!this.mBigSlelectPkID.Equals(GuanKaBehaviour.mMaxBigID))
						{
							string nextBigID = (Utils.str2Int(this.mBigSlelectPkID) + 1).ToString();
							string nextLastID = GuanKaBehaviour.smallBarrierData[nextBigID][GuanKaBehaviour.smallBarrierData[nextBigID].Count - 1].SmallBarrierID;
							if (!ApplicationData.MenPaiInfo.JingYingJinDuDics.ContainsKey(nextBigID) && ApplicationData.MenPaiInfo.putongGuankaJindu > Utils.str2Int(nextLastID))
							{
								string smallBarrierID = GuanKaBehaviour.smallBarrierData[nextBigID][0].SmallBarrierID;
								ApplicationData.MenPaiInfo.JingYingJinDuDics.Add(nextBigID, "1" + smallBarrierID);
							}
						}
					}
				}
			}
			this.nextRecord();
			this.setTabButton(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].Difficulty);
		}
	}

	/// <summary>
	/// Builds the result dialog from GetInfo split on ';': field 0 "0" is a loss, field 2 is
	/// silver, field 3 is experience and field 4 is drops or "null". Both outcomes add the
	/// experience and animate the bar from the current value. A level-up message appears when the
	/// bar animation ends on a loss, or when the win animation ends. The dialog is activated 0.2 s
	/// after it is filled.
	/// </summary>
	private IEnumerator getGoodsDialog()
	{
		GameObject battleDialog = this.showDialog("CXL_Battle", "Prefabs/", true);
		string[] getInfo = this.myPkInfo.GetInfo.Split(new char[]
		{
			';'
		});
		BattleBehaviour bb = battleDialog.GetComponentInChildren<BattleBehaviour>();
		BattleData data = null;
		// isWin is kept for OnGoodsDialog, which advances progress only after a win.
		this.isWin = !getInfo[0].Equals("0");
		if (!this.isWin)
		{
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
			this.isMoveNect = false;
			bb.Init(BattleType.Gk_Lost);
			data = bb.GetData();
			BattleGkLost bgl = (BattleGkLost)data;
			bgl.guanKaName.text = this.mNowPkInfo.SmallBarrierName;
			bgl.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
			bgl.playerData.setSpriteExp(Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang), Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang));
			bgl.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
			bgl.playerData.setYinBi(getInfo[2]);
			bgl.playerData.setExp(getInfo[3]);
			bgl.tieShi.call = new UIEventListener.VoidDelegate(this.OnTieShi);
			int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
			int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
			int addMoney = Utils.str2Int(getInfo[2]);
			int addExp = Utils.str2Int(getInfo[3]);
			Utils.addMenpaiExp(addExp, false);
			bgl.playerData.lvText.text = BaseMonoBehaviour.getLevel() + string.Empty;
			bgl.playerData.setYinBi(getInfo[2]);
			bgl.playerData.setExp(getInfo[3]);
			bgl.playerData.setSpriteExp(curExp, maxExp);
			bgl.playerData.setAddExp(curExp, curExp + addExp, maxExp, 0.3f);
			bgl.playerData.animationOver = delegate(GameObject go)
			{
				if (!this.myPkInfo.UpgradeMsg.Equals("null") && this.myPkInfo.UpgradeMsg.Contains(";"))
				{
					this.IsUpLevel = true;
					string[] levelParts = this.myPkInfo.UpgradeMsg.Split(new char[]
					{
						';'
					});
					bgl.playerData.lvText.text = levelParts[0];
					TweenLevelUpAnim levelUpAnim = this.showDialog("DQ_LevelUp_dialog", "Prefabs/", true).GetComponent<TweenLevelUpAnim>();
					levelUpAnim.setDataValue(levelParts[0], levelParts[2], levelParts[1]);
					levelUpAnim.PlayLevelUpAnim();
				}
			};
			// A loss calls setTili(2) here; DisposeFightOverData below then applies the
			// per-difficulty cost.
			this.setTili(2, false);
		}
		else
		{
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);
			bb.Init(BattleType.Gk_Win);
			data = bb.GetData();
			BattleGkWin bgw = (BattleGkWin)data;
			bgw.playerData.playerName.text = ApplicationData.MenPaiInfo.groupName;
			bgw.guanKaName.text = this.mNowPkInfo.SmallBarrierName;
			bgw.playerData.playerHead.spriteName = ApplicationData.MenPaiInfo.roleGenId;
			int curExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
			int maxExp = Utils.str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
			int addMoney = Utils.str2Int(getInfo[2]);
			int addExp = Utils.str2Int(getInfo[3]);
			Utils.addMenpaiExp(addExp, false);
			bgw.playerData.lvText.text = BaseMonoBehaviour.getLevel() + string.Empty;
			bgw.playerData.setYinBi(getInfo[2]);
			bgw.playerData.setExp(getInfo[3]);
			bgw.playerData.setSpriteExp(curExp, maxExp);
			bgw.playerData.setAddExp(curExp, curExp + addExp, maxExp, 0.3f);
			bgw.playerData.animationOver = new UIEventListener.VoidDelegate(this.OnJieShuDialog);
			// Without drops, the template item is destroyed so the goods row shows nothing.
			if (!getInfo[4].Equals("null"))
			{
				this.setGoods(bgw, getInfo[4]);
			}
			else
			{
				UnityEngine.Object.Destroy(bgw.getGoodsData.Item);
			}
			BattleWinAnim battleWinAnim = bb.gameObject.AddComponent<BattleWinAnim>();
			battleWinAnim.mCall = delegate()
			{
				switch (XinShouYinDao.Instance.SelectIndex)
				{
				case 58:
				case 78:
					XinShouYinDao.Instance.show(XinShouYinDao.Instance.SelectIndex, 0f, true);
					break;
				}
				if (!this.myPkInfo.UpgradeMsg.Equals("null") && this.myPkInfo.UpgradeMsg.Contains(";"))
				{
					this.IsUpLevel = true;
					string[] levelParts = this.myPkInfo.UpgradeMsg.Split(new char[]
					{
						';'
					});
					bgw.playerData.lvText.text = levelParts[0];
					ApplicationData.MenPaiInfo.groupDegree = levelParts[0];
					TweenLevelUpAnim levelUpAnim = this.showDialog("DQ_LevelUp_dialog", "Prefabs/", true).GetComponent<TweenLevelUpAnim>();
					levelUpAnim.setDataValue(levelParts[0], levelParts[2], levelParts[1]);
					levelUpAnim.PlayLevelUpAnim();
				}
			};
			battleWinAnim.PlayBattleWinAnim();
		}
		this.DisposeFightOverData(this.isWin);
		this.GetEventListener(data._button).onClick = new UIEventListener.VoidDelegate(this.OnGoodsDialog);
		yield return new WaitForSeconds(0.2f);
		battleDialog.SetActive(true);
		yield break;
	}

	/// <summary>
	/// Team-raid result: adds a CXL_Battle_tdFuBen layout to the battle dialog and reads GetInfo
	/// fields 2 to 6 as silver, experience, own drops, damage and team reward. A loss shows the top
	/// info and the team reward at once. A win moves the base dialog to y = 1500 and shows the team
	/// reward when the win animation ends. The button requests the team data again so the stage
	/// bars refresh.
	/// </summary>
	private IEnumerator getGoodsDialogtdFuben()
	{
		GameObject battleDialog = this.showDialog("CXL_Battle", "Prefabs/", true);
		string[] getInfo = this.myPkInfo.GetInfo.Split(new char[]
		{
			';'
		});
		BattleBehaviour bb = battleDialog.GetComponentInChildren<BattleBehaviour>();
		AutoFindWidget _afw = AutoFindWidget.Get(NGUITools.AddChild(bb.gameObject, Resources.Load<GameObject>("Prefabs/CXL_Battle_tdFuBen")));
		int addMoney = Utils.str2Int(getInfo[2]);
		int addExp = Utils.str2Int(getInfo[3]);
		string get_selfInfo = getInfo[4];
		string hurtValue = getInfo[5];
		string get_tdInfo = getInfo[6];
		Utils.addMenpaiExp(addExp, false);
		this.isWin = !getInfo[0].Equals("0");
		if (!this.isWin)
		{
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTLOSE);
			this.isMoveNect = false;
			_afw.MyGetComponentByName<Transform>("topInfo").gameObject.SetActive(true);
			_afw.MyGetComponentByName<UIPanel>("CXL_Widget_TopWin").gameObject.SetActive(false);
			this.showZongPaiGetGoodDialog(get_tdInfo);
		}
		else
		{
			SoundBehaviour.PlayOneShotMusic(MusicState.FIGHTSUC);
			bb.transform.localPosition = Vector3.up * 1500f;
			BattleWinAnim battleWinAnim = bb.gameObject.AddComponent<BattleWinAnim>();
			battleWinAnim.IsTdFuBen = true;
			battleWinAnim.mCall = delegate()
			{
				this.showZongPaiGetGoodDialog(get_tdInfo);
			};
			battleWinAnim.PlayBattleWinAnim();
		}
		UIGrid grid = _afw.MyGetComponentByName<UIGrid>("Grid");
		GameObject templateItem = grid.transform.Find("Item").gameObject;
		if (!get_selfInfo.Equals("null"))
		{
			string[] dataGoods = get_selfInfo.Split(new char[]
			{
				','
			});
			int i = 0;
			while (i < dataGoods.Length)
			{
				Transform child = null;
				if (i != 0)
				{
					child = NGUITools.AddChild(grid.gameObject, templateItem).transform;
				}
				else
				{
					child = grid.transform.GetChild(0);
				}
				child.name = Utils.getFourStrByZero(i);
				string[] goodsParts = dataGoods[i].Split(new char[]
				{
					'*'
				});
				this.addGetgoodsItemValue(child.gameObject, goodsParts[0], goodsParts[1], true, (goodsParts.Length <= 2) ? null : goodsParts[2], null, true);
				i++;
			}
			grid.Reposition();
		}
		else
		{
			UnityEngine.Object.Destroy(templateItem);
		}
		// The stage's lastXueNum is updated from hurtValue through DataUtils.getSumOrJian before
		// the bar and the percentage are read.
		SmallBarrierInfo sel_SmallInfo = this.getInfoByID(this.mSmallSelectPkID);
		sel_SmallInfo.lastXueNum = DataUtils.getSumOrJian(sel_SmallInfo.lastXueNum, hurtValue, false);
		_afw.MyGetComponentByName<Transform>("processBar").GetComponent<UIProgressBar>().value = sel_SmallInfo.jinduValue;
		_afw.MyGetComponentByName<UILabel>("gongxianshanghai").text = "贡献伤害: " + hurtValue;
		_afw.MyGetComponentByName<UILabel>("processBar_lbl").text = sel_SmallInfo.jinduValuePercent;
		_afw.MyGetComponentByName<UILabel>("expText").text = "EXP:+" + addExp;
		_afw.MyGetComponentByName<UILabel>("yinBiText").text = "+" + addMoney;
		this.DisposeFightOverData(this.isWin);
		this.GetEventListener(bb.transform.Find("button").gameObject).onClick = delegate(GameObject go)
		{
			this.closeDlgDialog(null);
			this.DemandGetTuanDuiFuBenSmallData(this.mBigSlelectPkID, true);
		};
		yield return new WaitForSeconds(0.2f);
		battleDialog.SetActive(true);
		yield break;
	}

	/// <summary>
	/// Shows the team reward "id*count[*unique]" in its own dialog; "null" shows nothing.
	/// </summary>
	private void showZongPaiGetGoodDialog(string get_tdInfo)
	{
		bool noReward = get_tdInfo == "null";
		if (!noReward)
		{
			GameObject getGoodDialog = this.showDialog("DQ_ZongPaiGetGoodDialog", "Prefabs/", true);
			AutoFindWidget autoFindWidget = AutoFindWidget.Get(getGoodDialog);
			autoFindWidget.setCallBack(delegate(GameObject go)
			{
				switch (go.name)
				{
				case "sure_btn":
					this.closeDlgDialog(null);
					break;
				}
			});
			GameObject item = autoFindWidget.MyGetComponentByName<Transform>("Item").gameObject;
			string[] goodsParts = get_tdInfo.Split(new char[]
			{
				'*'
			});
			this.addGetgoodsItemValue(item, goodsParts[0], goodsParts[1], false, (goodsParts.Length <= 2) ? null : goodsParts[2], null, true);
		}
	}

	public void OnJieShuDialog(GameObject go)
	{
	}

	/// <summary>
	/// Fills the win dialog's goods grid from "id*count[*unique]" entries joined by ','. The first
	/// entry reuses the grid's existing first child, and each further entry clones
	/// bgw.getGoodsData.Item.
	/// </summary>
	public void setGoods(BattleGkWin bgw, string goodsInfo)
	{
		string[] entries = goodsInfo.Split(new char[]
		{
			','
		});
		UIGrid goodsGrid = bgw.getGoodsData.goodsGrid;
		for (int i = 0; i < entries.Length; i++)
		{
			Transform child = null;
			if (i != 0)
			{
				child = NGUITools.AddChild(goodsGrid.gameObject, bgw.getGoodsData.Item).transform;
			}
			else
			{
				child = goodsGrid.transform.GetChild(0);
			}
			child.name = Utils.getFourStrByZero(i);
			string[] goodsParts = entries[i].Split(new char[]
			{
				'*'
			});
			this.addGetgoodsItemValue(child.gameObject, goodsParts[0], goodsParts[1], true, (goodsParts.Length <= 2) ? null : goodsParts[2], null, true);
		}
		goodsGrid.Reposition();
	}

	/// <summary>
	/// Fills one reward cell according to the object GetOrAddCommonInfo returns: GoodsInfo,
	/// EquInfo, EquDuanZaoInfo, Dizi, HunPoInfo or QiangInfo. Each branch sets the icon atlas, the
	/// count, the suipian mark (shown for HunPoInfo and QiangInfo) and the frame. Any other type
	/// leaves the cell as it was, apart from hiding dzt_bg.
	/// </summary>
	private void addGetgoodsItemValue(GameObject item, string id, string num, bool isAdd = false, string only_ID = null, string only_GenCodeID = null, bool isShowName = false)
	{
		object info = Utils.GetOrAddCommonInfo(id, num, isAdd, only_ID, only_GenCodeID);
		Transform itemTf = item.transform;
		UISprite icon = itemTf.Find("icon").GetComponent<UISprite>();
		UILabel numLbl = itemTf.Find("num_bg/num_lbl").GetComponent<UILabel>();
		GameObject numBg = itemTf.Find("num_bg").gameObject;
		GameObject suipian = itemTf.Find("suipian").gameObject;
		UISprite vipKuang = itemTf.Find("vip_kuang").GetComponent<UISprite>();
		UISprite blackBg = itemTf.Find("vip_kuang/black_bg").GetComponent<UISprite>();
		UISprite kuang = itemTf.Find("kuang").GetComponent<UISprite>();
		Transform dztBg = itemTf.Find("dzt_bg");
		// dzt_bg is hidden first, so a reused cell shows it only for EquDuanZaoInfo.
		if (dztBg != null)
		{
			dztBg.gameObject.SetActive(false);
		}
		if (info is GoodsInfo)
		{
			suipian.SetActive(false);
			numBg.SetActive(true);
			numLbl.text = num;
			vipKuang.gameObject.SetActive(false);
			GoodsInfo goodsInfo = info as GoodsInfo;
			this.SetImage(icon, this.Good_IconAtlas, goodsInfo.ImageID, false);
			this.setEquKuangSprite(kuang, info);
			if (isShowName)
			{
				itemTf.FindChild("name_lbl").GetComponent<UILabel>().text = goodsInfo.name;
			}
		}
		else
		{
			if (info is EquInfo)
			{
				EquInfo equInfo = info as EquInfo;
				this.SetImage(icon, this.Equ_IconAtlas, equInfo.EquID, false);
				suipian.SetActive(false);
				numBg.SetActive(true);
				numLbl.text = num;
				vipKuang.gameObject.SetActive(false);
				this.setEquKuangSprite(kuang, info);
				if (isShowName)
				{
					itemTf.FindChild("name_lbl").GetComponent<UILabel>().text = equInfo.EquName;
				}
			}
			else
			{
				if (info is EquDuanZaoInfo)
				{
					EquDuanZaoInfo equDuanZaoInfo = info as EquDuanZaoInfo;
					EquInfo equInfo2 = DBData.Equ_Base_Dics[equDuanZaoInfo.resultEquId];
					this.SetImage(icon, this.Equ_IconAtlas, equInfo2.EquID, false);
					suipian.SetActive(false);
					numBg.SetActive(true);
					numLbl.text = num;
					vipKuang.gameObject.SetActive(false);
					this.setEquKuangSprite(kuang, equInfo2);
					// The first time, dzt_bg is created by cloning the icon, and the icon's depth
					// is raised by 3 so it draws above the clone; later calls only show it again.
					if (dztBg == null)
					{
						UISprite dztBgSprite = NGUITools.AddChild(itemTf.gameObject, icon.gameObject).GetComponent<UISprite>();
						dztBgSprite.name = "dzt_bg";
						this.SetImage(dztBgSprite, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg", false);
						dztBgSprite.width = (dztBgSprite.height = 75);
						icon.depth += 3;
					}
					else
					{
						dztBg.gameObject.SetActive(true);
					}
					if (isShowName)
					{
						itemTf.FindChild("name_lbl").GetComponent<UILabel>().text = equDuanZaoInfo.name;
					}
				}
				else
				{
					if (info is Dizi)
					{
						Dizi dizi = info as Dizi;
						this.SetImage(icon, this.Gen_IconAtlas, dizi.ImageID, false);
						suipian.SetActive(false);
						numBg.SetActive(true);
						numLbl.text = num;
						kuang.gameObject.SetActive(false);
						vipKuang.gameObject.SetActive(true);
						if (isShowName)
						{
							itemTf.FindChild("name_lbl").GetComponent<UILabel>().text = dizi.GenName;
						}
						// The frame depends on VIP: vip_kuang_rank_ at 90 for any VIP above 0,
						// otherwise kuang_rank_ at 85. The chained assignment sets vipKuang.width
						// and kuang.height to the same value.
						if (this.getVip() > 0)
						{
							vipKuang.spriteName = "vip_kuang_rank_" + dizi.GenRank;
							vipKuang.width = (kuang.height = 90);
						}
						else
						{
							vipKuang.spriteName = "kuang_rank_" + dizi.GenRank;
							vipKuang.width = (kuang.height = 85);
						}
					}
					else
					{
						if (info is HunPoInfo)
						{
							HunPoInfo hunPoInfo = info as HunPoInfo;
							Dizi dizi2 = DBData.Dizi_Base_Dics[hunPoInfo.SoulGenID];
							this.SetImage(icon, this.Gen_IconAtlas, dizi2.ImageID, false);
							suipian.SetActive(true);
							numBg.SetActive(true);
							numLbl.text = num;
							kuang.gameObject.SetActive(false);
							vipKuang.gameObject.SetActive(true);
							if (isShowName)
							{
								itemTf.FindChild("name_lbl").GetComponent<UILabel>().text = dizi2.GenName;
							}
							if (this.getVip() > 0)
							{
								vipKuang.spriteName = "vip_kuang_rank_" + dizi2.GenRank;
								vipKuang.width = (kuang.height = 90);
							}
							else
							{
								vipKuang.spriteName = "kuang_rank_" + dizi2.GenRank;
								vipKuang.width = (kuang.height = 85);
							}
						}
						else
						{
							if (info is QiangInfo)
							{
								QiangInfo qiangInfo = info as QiangInfo;
								EquInfo equInfo3 = DBData.Equ_Base_Dics[qiangInfo.id];
								this.SetImage(icon, this.Equ_IconAtlas, equInfo3.EquID, false);
								suipian.SetActive(true);
								numBg.SetActive(true);
								numLbl.text = num;
								vipKuang.gameObject.SetActive(false);
								this.setEquKuangSprite(kuang, equInfo3);
								if (isShowName)
								{
									itemTf.FindChild("name_lbl").GetComponent<UILabel>().text = equInfo3.EquName;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs when the result dialog closes. When isNeedYindao is -1 and GetInfo field 5 is present
	/// and not "0", that value in hours is stored in seconds (1.5 gives 5400) and a dialog is shown
	/// whose callback does the rest. A "0" answer switches to tab view 5; any other answer shows
	/// the owed level-up follow-up. After a win, progress advances on both paths.
	/// </summary>
	public void OnGoodsDialog(GameObject go)
	{
		SoundBehaviour.PlayFightMusic(MusicState.RENWU);
		this.closeDlgDialog(null);
		string[] fields = this.myPkInfo.GetInfo.Split(new char[]
		{
			';'
		});
		if (ApplicationData.MenPaiInfo.isNeedYindao == -1 && fields.Length > 5 && !fields[5].Equals("0"))
		{
			ApplicationData.MenPaiInfo.HeiShiOpenLastTime = (int)(Utils.str2double(fields[5]) * 60.0 * 60.0);
			TiLiBuZuBehaviour buZuDialog = this.showDialog("CXL_TiLiBuZu", "Prefabs/", true).GetComponent<TiLiBuZuBehaviour>();
			buZuDialog.init(BuZuType.HEISHIDIAOLUO, delegate(string str)
			{
				if (str == "0")
				{
					ShangHuiBehaviour.IsHeiShiTiaoZhuan = true;
					TabControllerBehaviour.ToTabView(5);
				}
				else
				{
					if (this.IsUpLevel)
					{
						this.ShowQianWangDialog(BaseMonoBehaviour.getLevel());
						this.IsUpLevel = false;
					}
				}
				if (this.isWin)
				{
					// Progress is advanced after the result dialog closes. Difficulty is then raised
					// to at least the tab just won, so sweeping unlocks.
					this.moveNext();
					this.mNowPkInfo.Difficulty = Mathf.Max(Utils.str2Int(this.mNowPkInfo.Difficulty), (int)this.mGkDifficulty + 1).ToString();
					if (this.isMoveNect)
					{
						base.StartCoroutine(this.moveNext(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID));
					}
				}
			}, fields[5]);
		}
		else
		{
			if (this.IsUpLevel)
			{
				this.ShowQianWangDialog(BaseMonoBehaviour.getLevel());
				this.IsUpLevel = false;
			}
			if (this.isWin)
			{
				this.moveNext();
				this.mNowPkInfo.Difficulty = Mathf.Max(Utils.str2Int(this.mNowPkInfo.Difficulty), (int)this.mGkDifficulty + 1).ToString();
				if (this.isMoveNect)
				{
					base.StartCoroutine(this.moveNext(GuanKaBehaviour.guanKaRecord[this.mBigSlelectPkID].smallID));
				}
			}
		}
	}

	public void OnNewSceneDialog(GameObject go)
	{
		this.closeDlgDialog(null);
	}

	/// <summary>
	/// Tip icons on the loss dialog open another scene chosen by the icon name and light a tab; the
	/// tab bar is activated first when it is inactive.
	/// </summary>
	private void OnTieShi(GameObject go)
	{
		if (!TabControllerBehaviour.TabUI.activeInHierarchy)
		{
			TabControllerBehaviour.TabUI.SetActive(true);
		}
		TabControllerBehaviour tabController = TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour>();
		switch (go.name)
		{
		case "icon_zhuangbeiqh":
			BaseMonoBehaviour.toSceneView("FH_zhuangbei", false);
			tabController.setLightonTabIEnumerator(0, true, 0.6f);
			break;
		case "icon_jineng":
			BaseMonoBehaviour.toSceneView("DQ_ZhenRong_UI", false);
			tabController.setLightonTabIEnumerator(1, true, 0.6f);
			break;
		case "icon_renwu":
			BaseMonoBehaviour.toSceneView("Zyx_huoban", false);
			tabController.setLightonTabIEnumerator(0, true, 0.6f);
			break;
		}
		this.closeDlgDialog(null);
	}

	/// <summary>
	/// Records a fight locally. A win adds one attempt to the counter of the current tab's kind and
	/// refreshes the label, and the stage's GetSilver from the table is added whatever the outcome.
	/// </summary>
	private void DisposeFightOverData(bool isWin)
	{
		if (isWin)
		{
			if (this.mGkDifficulty == GuanKaDifficulty.Easy)
			{
				this.mNowPkInfo.PKCount = (Utils.str2Int(this.mNowPkInfo.PKCount) + 1).ToString();
				this.mGuanKaInfo.setCiShu(this.mNowPkInfo.PKCount, "无限");
			}
			else
			{
				this.mNowPkInfo.LyPkCount = (Utils.str2Int(this.mNowPkInfo.LyPkCount) + 1).ToString();
				this.mGuanKaInfo.setCiShu(this.mNowPkInfo.LyPkCount, "3");
			}
		}
		// Outside team raid, stamina is deducted on a loss as well as on a win. Only a win uses up an attempt.
		if (this.mGkDifficulty != GuanKaDifficulty.TuanDui)
		{
			this.setTili(((int)this.mGkDifficulty + 1) * 6, false);
		}
		this.setYinliang(Utils.str2Int(this.mNowPkInfo.GetSilver), true);
	}

	/// <summary>
	/// XingJi is 1 when the stage was already cleared at the current tab: a Trouble fight on a
	/// stage with Difficulty "2" gives 1, and one with "1" gives 0.
	/// </summary>
	private void enterFight(PKInfo pkinfo)
	{
		if (pkinfo == null)
		{
			this.showToast("数据错误！", null);
		}
		else
		{
			FightModel.XingJi = ((Utils.str2Int(this.mNowPkInfo.Difficulty) >= (int)this.mGkDifficulty + 1) ? 1 : 0);
			this.enterFightView(this.mNowPkInfo.SmallBarrierName, pkinfo, FightType.ISRENWU, false, false, false);
		}
	}

	/// <summary>
	/// Opens the jump chapter when a jump is pending. An unloaded chapter is requested, and
	/// DisposeSmallData opens it; a loaded one is filled and shown here.
	/// </summary>
	private IEnumerator ToSmallGuanKa(float time = 0f)
	{
		if (GuanKaBehaviour.IsNeedJumpGuanka)
		{
			this.mBigSlelectPkID = GuanKaBehaviour.jumpBigGuanKaID;
			if (!GuanKaBehaviour.bigBarrierData[this.mBigSlelectPkID].IsInit.Equals("1"))
			{
				this.DemandGetSmallData(this.mBigSlelectPkID);
				yield break;
			}
			yield return base.StartCoroutine(this.UpdateSmallData(this.mBigSlelectPkID));
			this.setSmallGuanKaVisible(true);
			this.isDisposeOver = true;
		}
		yield break;
	}

	/// <summary>
	/// Turns the jump stage ID into a tab choice. Above 20000 selects tab 2 after subtracting
	/// 20000, above 10000 selects tab 1 after subtracting 10000, and anything else selects tab 0,
	/// so 16005 gives stage 6005 on tab 1. nowDiff is reset so that OnFiltrate handles the click,
	/// and setSmallDifficulty then selects the stage.
	/// </summary>
	private void jumpToSmallGuanKa()
	{
		if (GuanKaBehaviour.IsNeedJumpGuanka)
		{
			this.nowDiff = -1;
			if (Utils.str2Int(GuanKaBehaviour.jumpSmallGuanKaID) > 20000)
			{
				GuanKaBehaviour.jumpSmallGuanKaID = (Utils.str2Int(GuanKaBehaviour.jumpSmallGuanKaID) - 20000).ToString();
				this.OnFiltrate(this.mTabSprite[2].gameObject);
			}
			else
			{
				if (Utils.str2Int(GuanKaBehaviour.jumpSmallGuanKaID) > 10000)
				{
					GuanKaBehaviour.jumpSmallGuanKaID = (Utils.str2Int(GuanKaBehaviour.jumpSmallGuanKaID) - 10000).ToString();
					this.OnFiltrate(this.mTabSprite[1].gameObject);
				}
				else
				{
					this.OnFiltrate(this.mTabSprite[0].gameObject);
				}
			}
		}
	}
}
