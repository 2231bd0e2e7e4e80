/// <summary>
/// Second command number of the guide's request (Request.ZHIYIN): 14 sends the packed state of
/// MenpaiInfo.zhiYinSendStr.
/// </summary>
public enum Zhiyin
{
    Request = 14
}
