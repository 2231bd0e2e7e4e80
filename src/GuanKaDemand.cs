/// <summary>
/// Which request GuanKaBehaviour is waiting for.
/// </summary>
public enum GuanKaDemand
{
    GetBigData,
    GetSmallData,
    GetTuanDuiFuBenSmallData,
    SmallPk,
    SaoDan,
    LingQu,
    ResetNum,
    Inquire
}
