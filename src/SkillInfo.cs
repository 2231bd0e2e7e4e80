/// <summary>
/// 技能信息。Base rows come from the skill table (SkillHelper); a disciple's skills come from the
/// server (SkillSAXHandler).
/// </summary>
public class SkillInfo
{
    /// <summary>唯一编码ID</summary>
    public string ID;
    /// <summary>技能ID (base table key)</summary>
    public string SkillID;
    public string SkillName;
    public string SkillDirections;
    public string SkillDirections1;
    public string SkillRank;
    public string SkillLevel;
    public string SkillType;
    /// <summary>"1" to "4": which of ATT, DEF, MAG, STR gives the attribute.</summary>
    public string BuffType;
    public string Attribute;
    /// <summary>Attribute gained per skill level.</summary>
    public double GrowUp;
    public string ATT;
    public string DEF;
    public string MAG;
    public string STR;
    public string SkillPrice;
    public string exp;
    /// <summary>技能位置 ("0" = not placed)</summary>
    public string Place;

    public string GenID;
    public string GenCodeID;
    public string GenName;

    /// <summary>Member-wise copy.</summary>
    public SkillInfo getCopySkillInfo()
    {
        return (SkillInfo)MemberwiseClone();
    }
}
