/// <summary>
/// First command numbers (cmd1) of game-server requests, passed where SendWCFRequest takes an int.
/// </summary>
public class SERVICE_TYPE
{
    /// <summary>The player's service: the announcements the home fetches as (3,17), friends,
    /// stamina and the other 3,x requests.</summary>
    public const int USER = 3;
}
