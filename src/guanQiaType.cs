/// <summary>
/// Levels (player level, or stage progress for the elite stages) at which a new feature opens
/// and BaseMonoBehaviour.ShowQianWangDialog offers to go there; NewSceneBehaviour.setLevel shows
/// them.
/// </summary>
public enum guanQiaType
{
    /// <summary>Level 10: new 副本 (battle tab).</summary>
    Gast_chuansongshi = 10,
    /// <summary>Level 12: 竞技场.</summary>
    My_diyi = 12,
    /// <summary>Level 60: 内丹系统.</summary>
    Question_answer = 60,
    /// <summary>Stage 6028 cleared: 精英关卡.</summary>
    Yaoqianshu_guanqia = 6028
}
