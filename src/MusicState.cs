/// <summary>
/// Sound ids: the value is the key of the "sound" table (lines "id=path") that
/// SoundBehaviour.PlayMuisc plays. Values stay below SoundBehaviour's MAX_MusicState_Count (25);
/// 22 is the walking sound SoundBehaviour plays by number.
/// </summary>
public enum MusicState
{
    /// <summary>主UI背景音效</summary>
    ZHUUIBACKGROUND = 1,
    /// <summary>进入游戏</summary>
    ENTERGAME1 = 2,
    /// <summary>关卡地图 (stage map) music</summary>
    RENWU = 3,
    /// <summary>战斗胜利</summary>
    FIGHTSUC = 4,
    /// <summary>战斗失败</summary>
    FIGHTLOSE = 5,
    /// <summary>升级</summary>
    SHENGJI = 6,
    /// <summary>洗练</summary>
    XILIAN = 7,
    /// <summary>合成</summary>
    HECHENG = 8,
    /// <summary>吞卡升级</summary>
    TUNKAUP = 9
}
