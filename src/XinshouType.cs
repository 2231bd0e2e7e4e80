/// <summary>
/// 新手引导 steps, compared with XinShouYinDao.Instance.SelectIndex: the value is the step number.
/// </summary>
public enum XinshouType
{
    /// <summary>First recruit: the hero is introduced.</summary>
    YinDao3 = 3,
    /// <summary>Second recruit: the hero is introduced.</summary>
    YinDao7 = 7
}
