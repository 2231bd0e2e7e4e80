/// <summary>
/// 传书信息: one letter of the letters list, as ChuanshuSAXHandler reads it from a reply row
/// "id;title;content;time;from;type;state".
/// </summary>
public class ChuanShuInfo
{
    public string ID = string.Empty;
    public string Title = string.Empty;
    public string Content = string.Empty;
    public string Time = string.Empty;
    /// <summary>The sender's group id.</summary>
    public string FromID = string.Empty;
    /// <summary>What the letter is: "0" an invitation to be friends, "3" a message (the last field
    /// HaoyouBehaviour sends with (3,2)).</summary>
    public string Type = string.Empty;
    /// <summary>Whether the letter has been dealt with.</summary>
    public string ISOK = string.Empty;
}
