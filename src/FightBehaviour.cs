using UnityEngine;

/// <summary>
/// The fight view's settings, shared by the screens that start a fight and the fight's
/// animations.
/// </summary>
public class FightBehaviour : MonoBehaviour
{
    /// <summary>The other side's name in the next fight; set by the screen that starts it.</summary>
    public static string menpai_Name = string.Empty;

    /// <summary>Frames a second the fight's animations play at: 60 plays them at their own speed.</summary>
    public static float FPS = 60f;

    /// <summary>Steps a second of a fighter's walk.</summary>
    public static float FramePerSecond = 10f;
}
