/// <summary>
/// First command numbers (cmd1) of game-server requests that TransView4 sends by name: 21 the
/// dungeons (悬赏, 蟠桃, 秘境), 3 the player's own state (the guide's progress that the tab bar
/// sends as 3,14).
/// </summary>
public enum Request
{
    ZHIYIN = 3,
    FUBEN = 21
}
