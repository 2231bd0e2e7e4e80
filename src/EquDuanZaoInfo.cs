/// <summary>
/// 锻造图(法宝合成公式)信息.
/// </summary>
public class EquDuanZaoInfo
{
    public string ID;
    public string name;
    /// <summary>Equipment needed for the forging.</summary>
    public string needEquId;
    /// <summary>Equipment the forging gives.</summary>
    public string resultEquId;
    public string explain;
    public string allexplain;
    /// <summary>Number owned.</summary>
    public int num;
}
