/// <summary>
/// Sub-commands of the hero command (2, x) sent with SendWCFRequest.
/// </summary>
public enum ChildBuzType
{
    /// <summary>悟道 (rank-up), as HuoBanBehaviour sends it: (2, 10).</summary>
    Wudao = 10
}
