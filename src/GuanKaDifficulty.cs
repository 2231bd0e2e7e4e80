/// <summary>
/// Stage difficulty; the value + 1 is what the server uses, and (value + 1) * 6 the stamina cost.
/// </summary>
public enum GuanKaDifficulty
{
    /// <summary>普通</summary>
    Easy = 0,
    /// <summary>精英</summary>
    Trouble = 1,
    /// <summary>团队副本</summary>
    TuanDui = 2
}
