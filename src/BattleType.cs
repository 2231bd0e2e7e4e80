/// <summary>
/// Which result panel BattleBehaviour.Init shows.
/// </summary>
public enum BattleType
{
    /// <summary>关卡 win / loss</summary>
    Gk_Win,
    Gk_Lost,
    /// <summary>抢夺 (arena, plunder) result with the card flip</summary>
    Qd_Dialog,
    /// <summary>试炼(通天塔) win / loss</summary>
    Slt_Win,
    Slt_Lost
}
