/// <summary>
/// Which request the inner-pill screen (NeiDanBehaviour) waits for, so busiFinish knows how to
/// read the reply.
/// </summary>
public enum DemandNeiDanType
{
    /// <summary>The player's pills.</summary>
    GetData,
    /// <summary>The refining areas.</summary>
    QuYuInfo,
    /// <summary>Refining, once or several times.</summary>
    LianDan,
    LianDan10,
    /// <summary>Top-grade refining.</summary>
    DingJiLianDan,
    /// <summary>Raising a pill by feeding it others.</summary>
    NDUpdate
}
