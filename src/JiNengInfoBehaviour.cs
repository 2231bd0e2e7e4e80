using UnityEngine;

/// <summary>
/// The skill detail screen (ZBH_RenWujineng). show_Skill and backView are set before the screen
/// is shown.
/// </summary>
public class JiNengInfoBehaviour : BaseMonoBehaviour
{
    public static SkillInfo show_Skill;
    /// <summary>The view the screen returns to.</summary>
    public static string backView;
}
