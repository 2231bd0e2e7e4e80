/// <summary>
/// 膜拜数据: one of the top five players in the respects list (14,33), in the reply's field order.
/// </summary>
public class MbData
{
    /// <summary>"0" while the player has not paid respects to this one today, "1" after.</summary>
    public string IsMb;
    public string Name;
    public string Lv;
    /// <summary>Head icon: the sprite name of the player's character.</summary>
    public string GenID;
    /// <summary>Rank, "1" to "5".</summary>
    public string Pm;
    /// <summary>The player's group id, sent with the respects request (14,34).</summary>
    public string MpID;
    /// <summary>How many times respects were paid to this player.</summary>
    public string MbNum;
}
