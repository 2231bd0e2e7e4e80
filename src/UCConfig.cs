/// <summary>
/// Static debug flag and two integer IDs, false and zero by default.
/// </summary>
public static class UCConfig
{
    public static bool debugMode = false;

    public static int cpid = 0;

    public static int gameid = 0;
}
