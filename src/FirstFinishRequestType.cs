/// <summary>
/// Which first-time guide XinShouYinDao.NotFlowYinDao marks as done.
/// </summary>
public enum FirstFinishRequestType
{
    /// <summary>Hero upgrade guide (MenpaiInfo.IsRenWuSJ_HaveTishi).</summary>
    GENFINISH,
    /// <summary>Inner-pill guide (MenpaiInfo.IsNeiDan_HaveTishi).</summary>
    NEIDANFINISH
}
