/// <summary>
/// 大关卡(章节)信息.
/// </summary>
public class BigBarrierInfo
{
    public string BigBarrierID;
    public string BigBarrierName;
    public string IsWinAddPHY;
    /// <summary>Player level needed.</summary>
    public int NeedLevel;
    /// <summary>"1" once the chapter's stage data has been loaded.</summary>
    public string IsInit = "0";
    /// <summary>"1" once the chapter has been fought.</summary>
    public string IsPK = "0";
    public bool IsOpenTuanDuiFuben;
}
