/// <summary>
/// How the filter dialog (FiltrateBehaviour) lets its entries be chosen.
/// </summary>
public enum FiltratType
{
    /// <summary>One entry at most.</summary>
    Single,
    /// <summary>Any number of entries.</summary>
    Multiple
}
