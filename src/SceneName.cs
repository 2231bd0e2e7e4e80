/// <summary>
/// Prefab names of views opened with toSceneView(SceneName.X.ToString()); each member is spelled
/// as its prefab.
/// </summary>
public enum SceneName
{
    /// <summary>人物信息</summary>
    ZBH_RenWuxinxi,
    /// <summary>人物技能</summary>
    ZBH_RenWujineng,
    /// <summary>获取英雄 / 获取装备</summary>
    DQ_GetGen,
    DQ_GetEqu,
    /// <summary>更换</summary>
    DQ_Change_UI,
    /// <summary>法宝信息 / 装备信息</summary>
    FH_FabaoInfoDlg,
    FH_EquInfoDlg
}
