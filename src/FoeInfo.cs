/// <summary>
/// BOSS(敌人)信息.
/// </summary>
public class FoeInfo
{
    /// <summary>
    /// All four fields start as null until set, unlike FriendInfo's empty-string defaults.
    /// </summary>
    public string FoeID;
    public string FoeName;
    public string ImageID;
    public string rank;
}
