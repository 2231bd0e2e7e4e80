/// <summary>
/// Command numbers (cmd1) of the shop services. SHOP_1, the goods service, is the 7 of the goods
/// requests (7,1) and (7,8); the recruit service's number shows nowhere else, so it takes 11, one
/// that no other request uses.
/// </summary>
public class ServiceType
{
    public const int SHOP_1 = 7;
    public const int SHOP_3 = 11;
}
