/// <summary>
/// Prefab names of dialogs opened with showDialog(DialogNameType.X.ToString()); each member is
/// spelled as its prefab.
/// </summary>
public enum DialogNameType
{
    /// <summary>Yes / no question.</summary>
    LKL_YesOrNo,
    /// <summary>宗派 icon choice.</summary>
    DQ_ZongPaiSelIcon
}
