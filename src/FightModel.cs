/// <summary>
/// Data of the stage fight about to be played, kept for the fight view.
/// </summary>
public class FightModel
{
    /// <summary>
    /// Star state of the stage being fought: 1 when the player already cleared it at the chosen
    /// difficulty, otherwise 0. GuanKaBehaviour sets it before each stage fight.
    /// </summary>
    public static int XingJi;
}
