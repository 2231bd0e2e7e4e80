/// <summary>
/// The arena's requests (JingJiChangBehaviour): the one sent last tells busiFinish how to read
/// the reply.
/// </summary>
public enum JJCDemandType
{
    /// <summary>比武信息 (8,1): the rows of opponents and ranking, the player's row and record.</summary>
    GetBiWuInfo,
    /// <summary>积分更新 (8,3)</summary>
    GetJiFenUpdate,
    /// <summary>领取奖励 (8,5)</summary>
    GetLingQu,
    /// <summary>挑战 (8,6): the fight.</summary>
    GetPkInfo,
    /// <summary>守护阵容 (2,9): the defence lineup.</summary>
    GetPkShouHu
}
