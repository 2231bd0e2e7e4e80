/// <summary>
/// 任务信息: a daily (师门) or growth (成长) task. The fixed fields come from the task table
/// (TaskHelper), the progress and state from the server's lists (15,9) and (15,7). Text fields
/// start empty, since a growth task's row in the list has no type or target count.
/// </summary>
public class TaskInfo
{
    public string ID = string.Empty;
    /// <summary>Title.</summary>
    public string Content = string.Empty;
    public string Description = string.Empty;
    /// <summary>Progress so far.</summary>
    public string Jindu = string.Empty;
    /// <summary>Rewards as "id*count,id*count".</summary>
    public string Reward = string.Empty;
    /// <summary>"0" unfinished, "1" finished and claimable.</summary>
    public string State = string.Empty;
    /// <summary>Target count; 0 or empty for tasks without one.</summary>
    public string NeedNum = string.Empty;
    /// <summary>Sect experience given when a daily task is claimed.</summary>
    public int Integral;
    /// <summary>What the task asks for, which decides the screen its "go" button leads to; daily
    /// types 13 to 15 give stamina.</summary>
    public string Type = string.Empty;
    /// <summary>"1" for a daily task, "2" for a growth task.</summary>
    public string ISRC = string.Empty;
}
