/// <summary>
/// Second command numbers of the sect's requests (Stype.ZongPai). The sect's other screens send
/// theirs as plain numbers: 4 and 5 the applications, 6 leaving, 9 to 14 the sect's own data,
/// 20 and 21 the team dungeon, 23 on its spoils.
/// </summary>
public enum ZongPaiMsgType
{
    /// <summary>List the sects to join.</summary>
    ZongPaiChaXun = 1,
    /// <summary>Apply to join a sect, by its number.</summary>
    ShenQingRuHui = 2,
    /// <summary>Found a sect: its name and icon.</summary>
    ChuangJianZongPai = 3,
    /// <summary>The damage ranking of a team-dungeon chapter's boss.</summary>
    GetZongPaiBossRank = 22
}
