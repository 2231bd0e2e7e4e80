using UnityEngine;

/// <summary>
/// Result panel of a lost stage or dungeon fight (child "Gk_Lost" of CXL_Battle): the stage's
/// name, the player's row and the tips on how to grow stronger.
/// </summary>
public class BattleGkLost : BattleData
{
    public UILabel guanKaName;
    public PlayerData playerData;
    public TieShiData tieShi;

    void Awake()
    {
        Transform tf = transform;
        guanKaName = tf.Find("guanKaName").GetComponent<UILabel>();
        playerData = new PlayerData(tf.Find("player"));
        tieShi = new TieShiData(tf.Find("tieShi"));
    }
}
