/// <summary>
/// First command numbers of game-server requests, passed where SendWCFRequest takes an int.
/// </summary>
public class Stype
{
    /// <summary>The sect (宗派): its requests are 22,x.</summary>
    public const int ZongPai = 22;
}
