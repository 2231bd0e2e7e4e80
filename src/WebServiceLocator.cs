/// <summary>
/// Command numbers (cmd1) of the game server's services, as enums that callers cast to int.
/// </summary>
public class WebServiceLocator
{
    /// <summary>The main service: sign-in (1,1), the player's group (1,2) and other groups.</summary>
    public enum ACTION_Main
    {
        LoadTeamInfoForGroup = 1
    }
}
