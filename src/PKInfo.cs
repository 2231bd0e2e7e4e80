/// <summary>
/// 胜负信息: the fight reply, one string per field (PKInfoSAXHandler).
/// </summary>
public class PKInfo
{
    public string VIG;
    public string BuffInfo;
    public string Array1;
    public string PK1;
    /// <summary>';' list: [0] "0" for a loss, then the rewards.</summary>
    public string GetInfo;
    /// <summary>Level-up message, "null" when none.</summary>
    public string UpgradeMsg;
    public string TitleMsg;
    public string TacticsInfo;
    public string foeTotalxues;
}
