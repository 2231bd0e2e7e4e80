/// <summary>
/// Formation (阵容) kinds. The value is the index into Dizi.GenOrderNums and the team number the
/// server uses: 11 is the mine-attack team and 12 to 15 the four mine-defence teams (MRSK to
/// MRSK + 3), and the arena defence team is sent as "3".
/// </summary>
public enum ZhenRongType
{
    /// <summary>主阵容</summary>
    ZhenRong = 0,
    /// <summary>仙途 (stages)</summary>
    XianTu = 1,
    /// <summary>竞技场 attack</summary>
    JingJiChang = 2,
    /// <summary>竞技场 defence (守护)</summary>
    JingJiShouHu = 3,
    /// <summary>悬赏令</summary>
    XuanShangLing = 4,
    /// <summary>蟠桃盛会</summary>
    PanTao = 5,
    /// <summary>传承之地</summary>
    ChuanChengZhiDi = 6,
    /// <summary>仙人洞府</summary>
    XianRenDongFu = 7,
    /// <summary>神魔战场</summary>
    ShenMoZhanChang = 8,
    /// <summary>个人模式</summary>
    Gerenmoshi = 9,
    /// <summary>打矿 (mine attack)</summary>
    DaKuang = 11,
    /// <summary>守矿: first of four consecutive defence teams (12 to 15).</summary>
    MRSK = 12
}
