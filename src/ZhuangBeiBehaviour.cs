using UnityEngine;

/// <summary>
/// The equipment screen (FH_zhuangbei). Other screens use its attribute names, its bag flag and
/// its request states.
/// </summary>
public class ZhuangBeiBehaviour : BaseMonoBehaviour
{
    /// <summary>Which request an equipment screen waits for: a reroll, or keeping the rerolled values.</summary>
    public enum SendMsgState
    {
        XilianMsg,
        XiLianSure
    }

    /// <summary>
    /// False when the equipment bag is full: the stage screen sets it before sending the player
    /// here to sell equipment.
    /// </summary>
    public static bool IsEquBagCountEnough = true;

    /// <summary>
    /// The name of an attribute type number ("1" 血量, "2" 攻击, "3" 物防, "4" 内力, ... "9" 法防),
    /// the same names the inner pills use; empty for "0" or an unknown number.
    /// </summary>
    public static string GetCharaTypeByNum(string num)
    {
        int type = Utils.str2Int(num);
        if (type < 1 || type > NdTypeData.ndShuXing.Length)
        {
            return string.Empty;
        }
        return NdTypeData.ndShuXing[type - 1];
    }

    /// <summary>Writes an attribute row's left text, its name and a colon, e.g. "攻击:".</summary>
    public static void SetAttLeft(UILabel label, string attType)
    {
        label.text = GetCharaTypeByNum(attType) + ":";
    }
}
