using UnityEngine;

/// <summary>
/// The change screen (DQ_Change_UI), where a hero, a piece of equipment or a martial skill of the
/// line-up is swapped. change_type says which, and is set before the screen is shown.
/// </summary>
public class ChangeBehaviour : BaseMonoBehaviour
{
    public enum ChangeType
    {
        GEN_CHANGE,
        EQU_CHANGE,
        WUGONG_CHANGE
    }

    public static ChangeType change_type;
}
