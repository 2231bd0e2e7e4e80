/// <summary>
/// Holds one shop row as raw strings split from a server entry by DisposeShop.
/// </summary>
public class DhData
{
    public string number;
    public string ID;
    public string num;
    public string price;
    public string priceType;
    public string isBuy;
}
