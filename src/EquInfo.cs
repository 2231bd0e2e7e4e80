/// <summary>
/// 装备(法宝)信息。Base rows come from the equipment table (EquHelper.get_Base_EquDics); owned
/// items come from the server (EquSAXHandler) and are completed from the base row.
/// </summary>
public class EquInfo
{
    /// <summary>唯一编码ID (owned item)</summary>
    public string ID;
    /// <summary>装备ID (base table key)</summary>
    public string EquID;
    public string EquName;
    public string EquDirections;
    /// <summary>洗练，强化，附魔描述</summary>
    public string XGFNDirections;
    public string EquRank;
    /// <summary>Equipment level needed to wear it (also its grade).</summary>
    public string GEquLevel;
    /// <summary>强化等级</summary>
    public string EquLevel;
    /// <summary>装备类型: slot number 1 to 10.</summary>
    public string EquType;
    /// <summary>Sects that may wear it; tested with Contains(menPaiType).</summary>
    public string MenPaiType;
    public string fromPlace;
    public string EquPrice;
    public string NuQiValue;
    public string exp;

    /// <summary>武将ID of the wearer ("0" or empty when not worn).</summary>
    public string GenID;
    /// <summary>唯一编码ID of the wearer.</summary>
    public string GenCodeID;
    public string GenName;

    /// <summary>属性类型 / 属性值</summary>
    public string AttributeType;
    public string Attribute;
    /// <summary>附加属性类型 ("0" = none) / 附加属性值</summary>
    public string AddAttributeType;
    public string AddAttribute;
    /// <summary>Table values at level 1.</summary>
    public string Base_Attribute;
    public string Base_AddAttribute;
    /// <summary>每级成长</summary>
    public string EquNum;
    /// <summary>Attribute gained by refining (洗练).</summary>
    public int XilianAttribute;

    /// <summary>Member-wise copy.</summary>
    public EquInfo getCopyEqu()
    {
        return (EquInfo)MemberwiseClone();
    }
}
