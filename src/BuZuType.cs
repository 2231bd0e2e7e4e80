/// <summary>
/// What the CXL_TiLiBuZu dialog (TiLiBuZuBehaviour.init) is opened for.
/// </summary>
public enum BuZuType
{
    /// <summary>新版本 notice</summary>
    NewBanBen,
    /// <summary>银币不足</summary>
    YinBiBuZu,
    /// <summary>挑战次数不足</summary>
    CiShu,
    /// <summary>体力不足</summary>
    Tili,
    /// <summary>扫荡券不足</summary>
    SdQuang,
    /// <summary>装备出售提示</summary>
    EquSaleTishi,
    /// <summary>黑市掉落</summary>
    HEISHIDIAOLUO,
    /// <summary>竞技场冷却时间</summary>
    JINGJITIME,
    /// <summary>战帖不足</summary>
    ZhanTie,
    /// <summary>竞技场兑换刷新</summary>
    JingJiChangDuiHuan,
    /// <summary>扩充</summary>
    KuoChong,
    /// <summary>快速吞噬提示</summary>
    FastEatTiaoZi,
    /// <summary>招财(摇钱)</summary>
    YaoQian,
    ZongPaiChongZhi,
    ZongPaiGuanKaOpen,
    /// <summary>镇魔 attack count</summary>
    ZhenMo,
    /// <summary>月卡</summary>
    YUEKA,
    /// <summary>连续招财5次 prompt and request</summary>
    YAOQIANFIVESHOW,
    YAOQIANFIVE,
    /// <summary>魂魄掉落</summary>
    SuiPianDiaoLuo,
    ZongPaiYongBingPaiZhu,
    ZongPaiYongBingGuiDui,
    /// <summary>万能锻造图</summary>
    WNDuanZaoTu
}
