/// <summary>
/// 关卡对应信息: a stage where something drops, with its chapter.
/// </summary>
public class GuanKaDuiYingInfo
{
    /// <summary>精英 (elite) stage rather than 普通.</summary>
    public bool IsJingYing;
    public BigBarrierInfo bigBarrierInfo;
    public SmallBarrierInfo smallBarrierInfo;
}
