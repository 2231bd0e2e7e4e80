using UnityEngine;

/// <summary>
/// Result panel of a lost tower fight (child "Slt_Lost" of CXL_Battle): the stars and floors of
/// the run ("0x0" after a loss) and the tips on how to grow stronger.
/// </summary>
public class BattleSltLost : BattleData
{
    public UILabel shiBaiText;
    public TieShiData tieShiData;

    void Awake()
    {
        Transform tf = transform;
        shiBaiText = tf.Find("shiBaiText").GetComponent<UILabel>();
        tieShiData = new TieShiData(tf.Find("tieShi"));
    }
}
