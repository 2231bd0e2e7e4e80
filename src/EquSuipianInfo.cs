/// <summary>
/// 法宝碎片 list entry.
/// </summary>
public class EquSuipianInfo
{
    /// <summary>Equipment ID.</summary>
    public string ID;
    public string name;
    public int num;
    public string glevel;
    public string EquType;
    /// <summary>Enough pieces have been collected.</summary>
    public bool IsJiqi;
}
