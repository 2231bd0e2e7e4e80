/// <summary>
/// 装备碎片信息.
/// </summary>
public class SuiPianInfo
{
    public string EquID;
}
