/// <summary>
/// 小关卡信息.
/// </summary>
public class SmallBarrierInfo
{
    public string SmallBarrierID;
    public string BigBarrierID;
    public string OrderNumber;
    public string SmallBarrierName;
    public string NeedVIT;
    public string SuggestLevel;
    public string MaxPK;
    public string GetEXP;
    public string GetSilver;
    public string IsBoss;
    public string GetThing;
    public string GetThing2;
    public string Description;
    public string FirstFoeID;
    /// <summary>团队副本 rewards: shared and own.</summary>
    public string td_all_GetThing;
    public string td_self_GetThing;

    public string IsPK = "0";
    public string PKCount;
    public string Record;
    /// <summary>Best difficulty cleared, "1" = easy.</summary>
    public string Difficulty;
    public string LyPkCount;

    /// <summary>团队副本 boss health left and total.</summary>
    public string lastXueNum;
    public string totalXueNum;

    /// <summary>
    /// Team-raid progress from 0 to 1: the share of the boss's health taken
    /// ((total - left) / total); 1 when it has none left, 0 while no total is known.
    /// </summary>
    public float jinduValue
    {
        get
        {
            double total = parse(totalXueNum);
            if (total <= 0)
            {
                return 0f;
            }
            double left = parse(lastXueNum);
            if (left <= 0)
            {
                return 1f;
            }
            if (left >= total)
            {
                return 0f;
            }
            return (float)((total - left) / total);
        }
    }

    /// <summary>jinduValue as a percentage, e.g. "37.5%".</summary>
    public string jinduValuePercent
    {
        get { return (jinduValue * 100f).ToString("0.0") + "%"; }
    }

    private static double parse(string str)
    {
        double value;
        if (str != null && double.TryParse(str.Trim(), out value))
        {
            return value;
        }
        return 0;
    }
}
