/// <summary>
/// 碎片信息: a piece of an equipment (type 1) or skill (type 0).
/// </summary>
public class QiangInfo
{
    /// <summary>ID of the equipment or skill.</summary>
    public string id;
    /// <summary>0 = skill (技能残章), 1 = equipment (装备碎片).</summary>
    public int type;
    /// <summary>Piece number, shown after the name; empty when none.</summary>
    public string index = string.Empty;
}
