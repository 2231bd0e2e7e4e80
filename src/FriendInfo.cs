/// <summary>
/// 好友信息: a friend or an enemy of the friends list (3,1), or a player found by name (3,4), as
/// HaoYouSAXHandler and HaoyouBehaviour fill it from a reply row.
/// </summary>
public class FriendInfo
{
    public string FromGroupID = string.Empty;
    public string GroupName = string.Empty;
    public string Menpai = string.Empty;
    public string Level = string.Empty;
    /// <summary>Heroes in the lineup, shown as "n/6".</summary>
    public string ShangZhenGen = string.Empty;
    /// <summary>Growth stage, as its text (Utils.getgrowStageStr).</summary>
    public string Xiuwei = string.Empty;
    /// <summary>"exp/next".</summary>
    public string Exp = string.Empty;
    public string VipLevel = string.Empty;
    /// <summary>"1" a friend; "2" an arena enemy, "3" to "5" one who plundered gold, pages or fragments.</summary>
    public string Type = string.Empty;
}
