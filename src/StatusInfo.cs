/// <summary>
/// 数据获取状态: which of the player's tables have been fetched from the server in this session
/// (ApplicationData.statusInfo). BaseMonoBehaviour reads the flags before asking the server again
/// and sets them once a reply has been stored. All start false.
/// </summary>
public class StatusInfo
{
    /// <summary>弟子 (owned disciples)</summary>
    public bool IsGetDizi;
    /// <summary>魂魄</summary>
    public bool IsGetHunPo;
    /// <summary>技能</summary>
    public bool IsGetSkill;
    /// <summary>装备(法宝)</summary>
    public bool IsGetEqu;
    /// <summary>明格(内丹)</summary>
    public bool IsGetMingGe;
    /// <summary>物品</summary>
    public bool IsGetGoods;
    /// <summary>锻造图</summary>
    public bool IsGetEquDuanZaoInfo;
    /// <summary>装备碎片</summary>
    public bool IsGetEquSuiPianInfo;
}
