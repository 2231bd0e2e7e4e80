/// <summary>
/// 比武信息: one row of the arena list (8,1), "type;name;grade;dizi;ranking;groupID". Type "1" is
/// a ranking row (its button shows the lineup), "2" and "4" rows can be challenged, "3" is the
/// player's own row (PlayerBiWuInfo). Every field stays the raw string.
/// </summary>
public class BiWuInfo
{
    public string type;
    public string groupID;
    public string name;
    /// <summary>Level.</summary>
    public string grade;
    /// <summary>The lineup's heroes, "genId,rank" joined by '_'.</summary>
    public string dizi;
    public string ranking;
}
