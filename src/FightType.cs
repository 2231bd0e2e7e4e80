/// <summary>
/// Which kind of fight FightControlorBehaviour.enterFightView starts.
/// </summary>
public enum FightType
{
    /// <summary>关卡 (stages)</summary>
    ISRENWU,
    /// <summary>竞技场</summary>
    ISJINGJI,
    /// <summary>抢法宝 (plunder)</summary>
    ISQIANGFABAO,
    /// <summary>虚拟战斗: the scripted first fight of a new area</summary>
    ISXUNIZHANDOU,
    /// <summary>通天塔</summary>
    ISTONGTIANTA,
    /// <summary>悬赏令 and the other 副本</summary>
    ISXUANSHANG,
    /// <summary>打矿</summary>
    ISDAKUANG
}
