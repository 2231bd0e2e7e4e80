using UnityEngine;

/// <summary>
/// Result panel of a won stage or dungeon fight (child "Gk_Win" of CXL_Battle): the stage's name,
/// the player's row and the goods won.
/// </summary>
public class BattleGkWin : BattleData
{
    public UILabel guanKaName;
    public PlayerData playerData;
    public GetGoodsData getGoodsData;

    void Awake()
    {
        Transform tf = transform;
        guanKaName = tf.Find("guanKaName").GetComponent<UILabel>();
        playerData = new PlayerData(tf.Find("player"));
        getGoodsData = new GetGoodsData(tf.Find("goods"));
    }
}
