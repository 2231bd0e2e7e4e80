/// <summary>
/// First command number of a game-server request (DoCommand's cmd1), by feature.
/// </summary>
public enum IflyCommand
{
    /// <summary>The inner pills (内丹); the second number is a DanYaoCommand.</summary>
    danyao = 10
}
