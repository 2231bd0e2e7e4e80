/// <summary>
/// 法宝套装信息.
/// </summary>
public class EquSuit
{
    public string ID;
    /// <summary>IDs of the pieces of the suit (the table key).</summary>
    public string suit_idStr;
    /// <summary>"1" to "5": which attribute the suit raises.</summary>
    public string suitType;
    /// <summary>Percentage added.</summary>
    public string addValue;
    public string explain;
}
