using UnityEngine;

/// <summary>
/// Result panel of an arena or plunder fight (child "Qd_Dialog" of CXL_Battle): the win or loss
/// title, the player's row, the three cards to flip for the reward and, for a plunder, whether
/// the fragment was taken.
/// </summary>
public class BattleQdDialog : BattleData
{
    public GameObject _winTitle;
    public GameObject _loseTitle;
    public FanPaiData fanPaiData;
    /// <summary>抢夺成功 / 抢夺失败; hidden until setWinOrLost.</summary>
    public UILabel winOrLost;
    public PlayerData playerData;

    /// <summary>The cards: the GoodsFanPai on the "fanPai" child.</summary>
    public class FanPaiData
    {
        public GoodsFanPai fanPai;

        public FanPaiData(Transform root)
        {
            fanPai = root.GetComponent<GoodsFanPai>();
        }
    }

    void Awake()
    {
        Transform tf = transform;
        _winTitle = tf.Find("winTitle").gameObject;
        _loseTitle = tf.Find("loseTitle").gameObject;
        // The panel starts as a win; the screen turns the titles over for a loss.
        _loseTitle.SetActive(false);
        fanPaiData = new FanPaiData(tf.Find("fanPai"));
        winOrLost = tf.Find("winOrLost").GetComponent<UILabel>();
        playerData = new PlayerData(tf.Find("player"));
    }

    public void setWinOrLost(bool isWin)
    {
        winOrLost.gameObject.SetActive(true);
        winOrLost.text = isWin ? "抢夺成功" : "抢夺失败";
    }
}
