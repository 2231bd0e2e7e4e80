/// <summary>
/// 通天塔排行: one row of the tower's ranking (9,9), "id;name;level;floors;stars".
/// </summary>
public class XzPaiHangInfo
{
    public string GroupID;
    public string GroupName;
    public string Level;
    /// <summary>Floors climbed.</summary>
    public string Barrier;
    /// <summary>Stars won.</summary>
    public string GetStar;
}
