using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 新手引导: the tutorial that walks a new player through the game, step by step.
///
/// SelectIndex is the step the player is at (-1: none). Each screen, when it comes up, asks it and
/// shows the step that belongs to it (show). A shown step puts a talk box over the screen and, where
/// the step has a target button, a hand on it. Tapping the target (or the guide's mask, which passes
/// the tap on to the target) moves the tutorial to the next step before the button does its work,
/// so the screen the button opens finds the next step. Steps that no screen shows (they belong to the
/// screen already up) are shown at once.
///
/// Steps 0 to 78 are the main flow. Its progress is the sect's isNeedYindao, which follows
/// SelectIndex and goes to the server with the packed state of the (3, 14) request
/// (MenpaiInfo.zhiYinSendStr); -1 there means the tutorial is over. Steps from 90 on stand apart
/// from the flow: 90 explains the skill points and goes on to 50; 103 (hero upgrade) and 108 (inner
/// pill) are the first-time hints of showFirstTishi, ended by NotFlowYinDao.
/// </summary>
public class XinShouYinDao : BaseMonoBehaviour
{
    /// <summary>Named steps.</summary>
    public enum XSenum
    {
        /// <summary>The hero info page: tap enhance (强化).</summary>
        RenWuQhBtn = 21
    }

    /// <summary>One step: what the talk box says and what the hand points at.</summary>
    public class Procedure
    {
        public int id;
        /// <summary>The talk box text; steps 3 and 7 take the new hero's name ({0}) and rank ({1}).</summary>
        public string talk;
        /// <summary>Name of the button the hand points at and a tap goes to; null for talk only.</summary>
        public string target;
        /// <summary>Shown as soon as the step before is done (no screen shows it).</summary>
        public bool isAuto;
        /// <summary>The step that follows; -1 ends the tutorial; 0 for a first-time hint (it stays).</summary>
        public int next;

        public Procedure(int id, string talk, string target, bool isAuto, int next)
        {
            this.id = id;
            this.talk = talk;
            this.target = target;
            this.isAuto = isAuto;
            this.next = next;
        }
    }

    /// <summary>The first step shown after logging in has yet to come (set by the home screen).</summary>
    public static bool IsFirstShow = false;

    /// <summary>The steps, by number.</summary>
    public Dictionary<int, Procedure> mProcedureDics;

    /// <summary>The first step outside the main flow.</summary>
    private const int NotFlowStart = 90;
    private const string ViewPrefab = "Prefabs/DQ_XinShouYinDao";

    private static XinShouYinDao mInstance;

    private int mSelectIndex = -1;
    private int mBeforeTishiIndex = -1;
    private bool mIsCreate;
    private int mShowingIndex = -1;

    private GameObject mView;
    private UILabel mTalkLabel;
    private GameObject mHand;
    private GameObject mTarget;
    private UIEventListener mTargetListener;
    private UIEventListener.VoidDelegate mTargetOldClick;
    private int mShowVersion;

    /// <summary>
    /// The tutorial, made on first use on an object of its own that lives through scene loads.
    /// </summary>
    public static XinShouYinDao Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(XinShouYinDao)) as XinShouYinDao;
                if (mInstance == null)
                {
                    GameObject go = new GameObject("XinShouYinDao");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<XinShouYinDao>();
                }
            }
            return mInstance;
        }
    }

    /// <summary>
    /// 当前步骤: the step the player is at, -1 for none. Setting a main-flow step (or -1) also sets
    /// the sect's guide progress that the (3, 14) request sends.
    /// </summary>
    public int SelectIndex
    {
        get { return mSelectIndex; }
        set
        {
            if (mShowingIndex != -1 && mShowingIndex != value)
            {
                hide();
            }
            mSelectIndex = value;
            if (value < NotFlowStart && ApplicationData.MenPaiInfo != null)
            {
                ApplicationData.MenPaiInfo.isNeedYindao = value;
            }
        }
    }

    /// <summary>Whether the guide's view has been made (Init).</summary>
    public bool IsCreate
    {
        get { return mIsCreate; }
    }

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
        if (mProcedureDics == null)
        {
            mProcedureDics = createProcedures();
        }
    }

    /// <summary>
    /// 初始化: resumes the tutorial at the saved step and makes the guide's view.
    /// </summary>
    public void Init(int index)
    {
        SelectIndex = index;
        createView();
    }

    /// <summary>
    /// 显示: shows a step after delay seconds (it becomes the current step). With isLock, taps are
    /// blocked from now until it shows. Input is unblocked once it is up, for the player must tap.
    /// </summary>
    public void show(int index, float delay = 0f, bool isLock = false)
    {
        // A newer show replaces one still waiting for its delay.
        mShowVersion++;
        if (isLock)
        {
            lockEvent();
        }
        if (delay > 0f)
        {
            StartCoroutine(showAfter(index, delay, mShowVersion));
        }
        else
        {
            showNow(index);
        }
    }

    /// <summary>
    /// 首次提示: shows a first-time hint (103, 108) over whatever step the player is at; the step is
    /// taken up again when NotFlowYinDao ends the hint.
    /// </summary>
    public void showFirstTishi(int index, float delay)
    {
        if (mSelectIndex != index)
        {
            mBeforeTishiIndex = mSelectIndex;
        }
        show(index, delay, false);
    }

    /// <summary>
    /// 非流程引导完成: marks a first-time hint as seen, hides it if it is up, and sends the
    /// progress. Nothing happens for one already seen.
    /// </summary>
    public void NotFlowYinDao(FirstFinishRequestType type)
    {
        MenpaiInfo info = ApplicationData.MenPaiInfo;
        if (info == null)
        {
            return;
        }
        int index;
        switch (type)
        {
            case FirstFinishRequestType.GENFINISH:
                if (info.IsRenWuSJ_HaveTishi)
                {
                    return;
                }
                info.IsRenWuSJ_HaveTishi = true;
                index = 103;
                break;
            case FirstFinishRequestType.NEIDANFINISH:
                if (info.IsNeiDan_HaveTishi)
                {
                    return;
                }
                info.IsNeiDan_HaveTishi = true;
                index = 108;
                break;
            default:
                return;
        }
        if (mSelectIndex == index)
        {
            hide();
            mSelectIndex = mBeforeTishiIndex;
            mBeforeTishiIndex = -1;
        }
        SendZhiYinResquest();
    }

    /// <summary>
    /// 发送引导进度: sends the packed state with the progress as it is now (3, 14); the current step
    /// stays.
    /// </summary>
    public void SendZhiYinResquest()
    {
        if (ApplicationData.MenPaiInfo == null)
        {
            return;
        }
        SendWCFRequest(3, 14, getGroupIdInt(), getMacAddress(), new string[] { ApplicationData.MenPaiInfo.zhiYinSendStr });
    }

    protected override void busiFinish(List<string> result)
    {
    }

    protected override void busiErorFinish(List<string> result)
    {
        // The progress is sent again with the next state request; nothing to tell the player.
        Debug.LogWarning("XinShouYinDao: progress not saved");
    }

    private IEnumerator showAfter(int index, float delay, int version)
    {
        yield return new WaitForSeconds(delay);
        if (version == mShowVersion)
        {
            showNow(index);
        }
    }

    private void showNow(int index)
    {
        if (mSelectIndex != index)
        {
            SelectIndex = index;
        }
        Procedure proc;
        if (!mProcedureDics.TryGetValue(index, out proc))
        {
            Debug.LogWarning("XinShouYinDao: no step " + index);
            unlockEvent();
            return;
        }
        createView();
        unhookTarget();

        mTalkLabel.text = proc.talk;
        mTarget = proc.target != null ? GameObject.Find(proc.target) : null;
        if (mTarget != null)
        {
            mHand.SetActive(true);
            mHand.transform.position = mTarget.transform.position;
            hookTarget(mTarget);
        }
        else
        {
            mHand.SetActive(false);
        }
        mView.SetActive(true);
        mShowingIndex = index;
        if (IsFirstShow)
        {
            IsFirstShow = false;
            PublicFuntion.BeginTweenAlpha(mView, 0f, 1f, 0.3f);
        }
        unlockEvent();
    }

    /// <summary>A tap on the guide's mask goes to the target when there is one.</summary>
    private void OnMaskClick(GameObject go)
    {
        if (mShowingIndex == -1)
        {
            return;
        }
        GameObject target = mTarget;
        if (target == null)
        {
            stepDone();
            return;
        }
        if (!isHooked())
        {
            // The button's handler was set again since the step showed: move on here.
            stepDone();
        }
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The target was tapped: the step is done first, then the button does its work.</summary>
    private void OnTargetClick(GameObject go)
    {
        UIEventListener.VoidDelegate old = mTargetOldClick;
        unhookTarget();
        if (mShowingIndex != -1)
        {
            stepDone();
        }
        if (old != null)
        {
            old(go);
        }
    }

    private void stepDone()
    {
        Procedure proc;
        int index = mShowingIndex;
        hide();
        if (!mProcedureDics.TryGetValue(index, out proc) || proc.next == 0)
        {
            // A first-time hint stays the current step until NotFlowYinDao ends it.
            return;
        }
        if (proc.next == -1)
        {
            SelectIndex = -1;
            SendZhiYinResquest();
            return;
        }
        SelectIndex = proc.next;
        Procedure next;
        if (mProcedureDics.TryGetValue(proc.next, out next) && next.isAuto)
        {
            showNow(proc.next);
        }
    }

    private void hide()
    {
        unhookTarget();
        mShowingIndex = -1;
        mTarget = null;
        if (mView != null)
        {
            mView.SetActive(false);
        }
    }

    private void hookTarget(GameObject target)
    {
        mTargetListener = UIEventListener.Get(target);
        mTargetOldClick = mTargetListener.onClick;
        mTargetListener.onClick = OnTargetClick;
    }

    private bool isHooked()
    {
        return mTargetListener != null && mTargetListener.onClick == (UIEventListener.VoidDelegate)OnTargetClick;
    }

    private void unhookTarget()
    {
        if (isHooked())
        {
            mTargetListener.onClick = mTargetOldClick;
        }
        mTargetListener = null;
        mTargetOldClick = null;
    }

    /// <summary>
    /// The guide's view, over the UI: a mask taking the taps, the talk box and the hand. Made again
    /// when a scene load has taken it.
    /// </summary>
    private void createView()
    {
        if (mView == null)
        {
            GameObject parent = UICamera.mainCamera != null ? UICamera.mainCamera.gameObject : null;
            GameObject prefab = Resources.Load(ViewPrefab) as GameObject;
            mView = prefab != null ? NGUITools.AddChild(parent, prefab) : NGUITools.AddChild(parent);
            mView.name = "DQ_XinShouYinDao";
            Transform tf = mView.transform;
            mTalkLabel = tf.Find("talk/Label").GetComponent<UILabel>();
            mHand = tf.Find("hand").gameObject;
            UIEventListener.Get(tf.Find("mask").gameObject).onClick = OnMaskClick;
            mView.SetActive(false);
        }
        mIsCreate = true;
    }

    private static Dictionary<int, Procedure> createProcedures()
    {
        Dictionary<int, Procedure> dics = new Dictionary<int, Procedure>();
        Procedure[] list = new Procedure[]
        {
            // 招募
            new Procedure(0, "欢迎来到仙界！先去商会招募你的第一位伙伴吧。", "Tab_5", false, 1),
            new Procedure(1, "这里可以招募伙伴，每天都有免费的机会。", null, false, 2),
            new Procedure(2, "点击招募一次，第一次免费。", "btn_yi_1", true, 3),
            new Procedure(3, "恭喜获得{1}伙伴【{0}】！", "close_btn", false, 4),
            new Procedure(4, "伙伴已经加入队伍，点击返回。", "btn_anim_back", false, 5),
            new Procedure(5, "再招募一次，还能再得到一位伙伴。", null, true, 6),
            new Procedure(6, "点击这里，这次也免费。", "btn_yi_2", true, 7),
            new Procedure(7, "又获得了{1}伙伴【{0}】！", "close_btn", false, 8),
            new Procedure(8, "有了两位伙伴，点击返回。", "btn_anim_back", false, 9),
            // 第一次闯关
            new Procedure(9, "伙伴齐了，去关卡试试身手吧！", "Tab_2", true, 10),
            new Procedure(10, "点击第一章，开始冒险。", null, false, 11),
            new Procedure(11, "选择这一关，点击挑战。", null, false, 12),
            new Procedure(12, "出战之前，先把伙伴派上阵。", null, true, 13),
            new Procedure(13, "点击伙伴，让他上阵。", null, false, 14),
            new Procedure(14, "再派一位伙伴上阵。", null, false, 15),
            new Procedure(15, "阵容排好了，开始战斗！", null, false, 16),
            new Procedure(16, "恭喜升级！等级越高，能上阵的伙伴越多。", "Button_sure", false, 17),
            new Procedure(17, "打赢关卡能得到经验、银两和物品。", null, true, 18),
            new Procedure(18, "接下来让伙伴变得更强。", null, true, 19),
            // 强化伙伴
            new Procedure(19, "打开阵容，看看你的伙伴。", "Tab_1", true, 20),
            new Procedure(20, "点击这位伙伴，查看他的资料。", null, false, 21),
            new Procedure(21, "点击强化，提升伙伴的等级。", "thrid_btn", false, 22),
            new Procedure(22, "点击这里，选择给伙伴吞食的经验丹。", "Item_0", false, 23),
            new Procedure(23, "选择要吞食的经验丹。", null, false, 24),
            new Procedure(24, "选好了，点击确定。", "genenter", true, 25),
            new Procedure(25, "点击强化，强化要花费一些银两。", "qh_btn1", true, 26),
            new Procedure(26, "强化成功，伙伴变强了！回关卡继续挑战吧。", "Tab_2", false, 27),
            new Procedure(27, "挑战下一关。", null, false, 28),
            new Procedure(28, "点击挑战。", null, true, 29),
            new Procedure(29, "把伙伴都派上阵，开始战斗。", null, false, 30),
            new Procedure(30, "又升级了！", "Button_sure", false, 31),
            new Procedure(31, "这里能看到对手的阵容。", null, false, 32),
            // 装备
            new Procedure(32, "去阵容给伙伴穿上装备吧。", "Tab_1", true, 33),
            new Procedure(33, "点击装备格，给伙伴装上法宝。", null, false, 34),
            new Procedure(34, "选择一件法宝装备上。", null, true, 35),
            new Procedure(35, "装备之后，伙伴的属性提升了。", null, false, 36),
            new Procedure(36, "每位伙伴都能穿戴装备。", null, true, 37),
            new Procedure(37, "装备还能强化和洗练。", null, true, 38),
            new Procedure(38, "回首页看看还有什么可做。", null, true, 39),
            // 师门
            new Procedure(39, "师门里有很多任务，完成就能领奖。", null, true, 40),
            new Procedure(40, "点击师门。", null, false, 41),
            new Procedure(41, "这是成长任务，点击领取奖励。", null, false, 42),
            new Procedure(42, "奖励领到了。", null, false, 43),
            new Procedure(43, "升级了！任务还能继续领取。", "Button_sure", false, 44),
            new Procedure(44, "领取这个任务的奖励。", null, false, 45),
            // 技能
            new Procedure(45, "点击技能，给伙伴升级技能。", "jineng_sj_btn", false, 46),
            new Procedure(46, "点击升级，提升这个技能。", "btn_shengji", false, 47),
            new Procedure(47, "再升一级。", "btn_shengji", false, 48),
            new Procedure(48, "继续升级。", "btn_shengji", false, 49),
            new Procedure(49, "升级技能要用技能点。", null, false, 50),
            new Procedure(50, "回首页，去师门看看新任务。", null, false, 51),
            new Procedure(51, "又有成长任务可以领取了。", null, false, 52),
            new Procedure(52, "奖励领到了。", null, false, 53),
            new Procedure(53, "又升级了！", "Button_sure", false, 54),
            // 再次闯关
            new Procedure(54, "去关卡挑战更强的对手。", "Tab_2", true, 55),
            new Procedure(55, "选择这一关，点击挑战。", null, false, 56),
            new Procedure(56, "点击挑战。", null, true, 57),
            new Procedure(57, "排好阵容，开始战斗。", null, false, 58),
            new Procedure(58, "胜利！获得了不少奖励。", null, false, 59),
            new Procedure(59, "伙伴还可以悟道，提升品级。", null, true, 60),
            new Procedure(60, "悟道要用到伙伴的魂魄。", null, true, 61),
            new Procedure(61, "魂魄可以在关卡和商会中获得。", null, true, 62),
            // 悟道
            new Procedure(62, "打开阵容。", "Tab_1", true, 63),
            new Procedure(63, "点击悟道，提升伙伴的品级。", "wd_jiabtn", false, 64),
            new Procedure(64, "悟道成功，伙伴的品级提升了！", null, false, 65),
            new Procedure(65, "再去师门领取奖励。", null, false, 66),
            new Procedure(66, "点击任务。", null, false, 67),
            new Procedure(67, "领取这个任务的奖励。", null, false, 68),
            new Procedure(68, "奖励领到了。", null, false, 69),
            new Procedure(69, "任务都完成了。", null, false, 70),
            // 伙伴
            new Procedure(70, "去伙伴界面看看你的伙伴和魂魄。", null, false, 71),
            new Procedure(71, "这里是你拥有的全部伙伴。", null, false, 72),
            new Procedure(72, "魂魄集齐就能招募新的伙伴。", null, false, 73),
            new Procedure(73, "回关卡继续冒险吧。", null, true, 74),
            new Procedure(74, "挑战这一关。", null, false, 75),
            new Procedure(75, "点击挑战。", null, true, 76),
            new Procedure(76, "派伙伴上阵。", null, false, 77),
            new Procedure(77, "开始战斗！", null, false, 78),
            new Procedure(78, "胜利！接下来的路就靠你自己了。", null, false, -1),
            // 不在流程中
            new Procedure(90, "技能点用完了，会随时间慢慢恢复，也可以购买。", null, false, 50),
            new Procedure(103, "伙伴可以吞食经验丹提升等级，去强化试试吧。", null, false, 0),
            new Procedure(108, "炼制内丹，装备后可以提升伙伴的属性。", "fhLianZhi", false, 0)
        };
        for (int i = 0; i < list.Length; i++)
        {
            dics[list[i].id] = list[i];
        }
        return dics;
    }
}
