using UnityEngine;

/// <summary>
/// Data of one result panel of CXL_Battle (see BattleBehaviour): each kind of result derives from
/// it, sits on its panel and finds its widgets there. The parts several panels share are the
/// nested classes below, each built on the child that holds its widgets.
/// </summary>
public abstract class BattleData : MonoBehaviour
{
    /// <summary>The panel's close button, the "button" child of CXL_Battle; set by BattleBehaviour.Init.</summary>
    public GameObject _button;

    /// <summary>
    /// The player's row: name, head, level, reputation bar ("expSprite", a filled sprite with its
    /// "expLabel" showing "now/max") and the silver and reputation gained.
    /// </summary>
    public class PlayerData
    {
        // Seconds the whole gained reputation takes to fill the bar.
        private const float ExpTime = 1f;
        private const float MinTime = 0.05f;

        public UILabel playerName;
        public UISprite playerHead;
        public UILabel lvText;
        /// <summary>Called with the row's object once setAddExp's bar has finished filling.</summary>
        public UIEventListener.VoidDelegate animationOver;

        private GameObject mRoot;
        private UISprite expSprite;
        private UILabel expLabel;
        private UILabel yinBiText;
        private UILabel expText;

        private int mAddTotal;
        private int mResidue;
        private int mLevel;

        public PlayerData(Transform root)
        {
            mRoot = root.gameObject;
            playerName = root.Find("playerName").GetComponent<UILabel>();
            playerHead = root.Find("playerHead").GetComponent<UISprite>();
            lvText = root.Find("lvText").GetComponent<UILabel>();
            expSprite = root.Find("expSprite").GetComponent<UISprite>();
            expLabel = root.Find("expSprite/expLabel").GetComponent<UILabel>();
            yinBiText = root.Find("yinBiText").GetComponent<UILabel>();
            expText = root.Find("expText").GetComponent<UILabel>();
        }

        public void setPlayerName()
        {
            playerName.text = ApplicationData.MenPaiInfo.groupName;
        }

        public void setSpriteExp(int curExp, int maxExp)
        {
            expSprite.fillAmount = maxExp > 0 ? Mathf.Clamp01((float)curExp / maxExp) : 0f;
            expLabel.text = curExp + "/" + maxExp;
        }

        public void setYinBi(string yinBi)
        {
            yinBiText.text = "+" + yinBi;
        }

        public void setExp(string exp)
        {
            expText.text = "EXP:+" + exp;
        }

        /// <summary>
        /// Fills the bar from curExp to toExp of maxExp after delay seconds. Past maxExp the bar
        /// fills up, starts again at the next level's requirement (the level read from lvText) and
        /// fills the rest, as many times as needed; then animationOver is called.
        /// </summary>
        public void setAddExp(int curExp, int toExp, int maxExp, float delay = 0f)
        {
            mAddTotal = toExp - curExp;
            mLevel = Utils.str2Int(lvText.text);
            playExpSegment(curExp, toExp, maxExp, delay);
        }

        private void playExpSegment(int curExp, int toExp, int maxExp, float delay)
        {
            mResidue = 0;
            if (maxExp > 0 && toExp > maxExp)
            {
                mResidue = toExp - maxExp;
                toExp = maxExp;
            }
            // Each segment takes its share of ExpTime.
            float duration = mAddTotal > 0 ? ExpTime * (toExp - curExp) / mAddTotal : 0f;
            float toFill = maxExp > 0 ? Mathf.Clamp01((float)toExp / maxExp) : 0f;
            TweenGkWin twg = TweenGkWin.Begin(expSprite, toFill, curExp, toExp, maxExp, Mathf.Max(duration, MinTime));
            twg.setData(expLabel);
            twg.delay = delay;
            EventDelegate.Set(twg.onFinished, OnExpSegmentOver);
        }

        private void OnExpSegmentOver()
        {
            if (mResidue > 0)
            {
                mLevel++;
                expSprite.fillAmount = 0f;
                playExpSegment(0, mResidue, Utils.ZhuJiaoNextEXP(Mathf.Max(1, mLevel)), 0f);
            }
            else if (animationOver != null)
            {
                animationOver(mRoot);
            }
        }
    }

    /// <summary>The goods won: the grid and its first child, the item template.</summary>
    public class GetGoodsData
    {
        public UIGrid goodsGrid;
        public GameObject Item;

        public GetGoodsData(Transform root)
        {
            goodsGrid = root.Find("Grid").GetComponent<UIGrid>();
            Item = goodsGrid.transform.Find("Item").gameObject;
        }
    }

    /// <summary>
    /// The tips after a loss: icons leading to the screens that make the team stronger
    /// (equipment, skills, heroes). call is the icons' click listener.
    /// </summary>
    public class TieShiData
    {
        private static readonly string[] IconNames = { "icon_zhuangbeiqh", "icon_jineng", "icon_renwu" };
        private GameObject[] mIcons;
        private UIEventListener.VoidDelegate mCall;

        public TieShiData(Transform root)
        {
            mIcons = new GameObject[IconNames.Length];
            for (int i = 0; i < IconNames.Length; i++)
            {
                mIcons[i] = root.Find(IconNames[i]).gameObject;
            }
        }

        public UIEventListener.VoidDelegate call
        {
            get { return mCall; }
            set
            {
                mCall = value;
                foreach (GameObject icon in mIcons)
                {
                    UIEventListener.Get(icon).onClick = value;
                }
            }
        }
    }
}
