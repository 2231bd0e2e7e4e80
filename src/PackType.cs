/// <summary>
/// Command numbers (cmd1) of the recruit screen: a recruit again is the same (SHOP_3, 2) request
/// that the shop sends for the first one.
/// </summary>
public class PackType
{
    public const int ac_zhaomu = ServiceType.SHOP_3;
}
