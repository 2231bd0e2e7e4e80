/// <summary>
/// 功能开放等级: the player level at which each feature of the home screen opens. Below it the
/// button shows its lock and a tap gives "...N级开放！".
/// </summary>
public enum FunctionOpenLevel
{
    //竞技场 (NewSceneBehaviour announces it at level 12)
    jingjiisOpen = 12,
    //掠夺
    lueduo = 15,
    //锻造
    duanzao = 20,
    //宗派
    zongpai = 30,
    //内丹 (the same level ZhenRong and NeiDanZR check)
    neidan = 60
}
