/// <summary>
/// 明格(内丹)信息。Base rows come from S_Strings/GameKismet (ID_Name_LV_Type_Value); owned ones
/// from the server (MingGeSAXHandler).
/// </summary>
public class MingGeInfo
{
    /// <summary>唯一编码ID</summary>
    public string ID;
    /// <summary>明格ID (base table key)</summary>
    public string KismetID;
    public string KismetName;
    /// <summary>品质</summary>
    public string KismetLV;
    /// <summary>属性类型</summary>
    public string KismetType;
    public string KismetValue;
    public string KismetEXP;
    /// <summary>阶级</summary>
    public string Kismetgrade;
    public string KismetArea;
    /// <summary>"1" when the stone is to be removed.</summary>
    public string IsDelete;
    /// <summary>Slot on the disciple, 1 to 8; 0 = not placed.</summary>
    public int Place;
    public string GenID;
    public string GenCodeID;

    /// <summary>
    /// Fills in what the base row gives (name, quality and type); the stone's own value, grade and
    /// experience stay as they are.
    /// </summary>
    public void addition(MingGeInfo basis)
    {
        if (basis == null)
        {
            return;
        }
        KismetName = basis.KismetName;
        KismetLV = basis.KismetLV;
        KismetType = basis.KismetType;
    }
}
