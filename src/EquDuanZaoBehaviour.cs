using UnityEngine;

/// <summary>
/// The forging screen (DQ_EquDuanZao): a piece of equipment and the forging drawing that turns
/// it into a better one. sel_equ and sel_dzinfo are what it opens with; null opens it with
/// nothing chosen.
/// </summary>
public class EquDuanZaoBehaviour : BaseMonoBehaviour
{
    public static EquInfo sel_equ;
    public static EquDuanZaoInfo sel_dzinfo;

    /// <summary>
    /// True when the equipment can be forged now: a drawing needs it (needEquId is its EquID)
    /// and the player owns as many of that drawing as forging its result takes
    /// (Utils.GetForgingNum of the result's level).
    /// </summary>
    public static bool JustEquCanDuanZao(EquInfo info)
    {
        if (info == null)
        {
            return false;
        }
        foreach (EquDuanZaoInfo dzinfo in DBData.DuanZao_Dics.Values)
        {
            if (!info.EquID.Equals(dzinfo.needEquId) || !DBData.Equ_Base_Dics.ContainsKey(dzinfo.resultEquId))
            {
                continue;
            }
            int needNum = Utils.GetForgingNum(Utils.str2Int(DBData.Equ_Base_Dics[dzinfo.resultEquId].GEquLevel));
            if (EquHelper.GetEquDZTNumByID(dzinfo.ID) >= needNum)
            {
                return true;
            }
        }
        return false;
    }
}
