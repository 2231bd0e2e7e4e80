/// <summary>
/// 物品信息 (base goods table, shop and gift-pack rows).
/// </summary>
public class GoodsInfo
{
    public string ID;
    public string name;
    public string ImageID;
    public string Rank;
    public string explain;
    public string all_explain;
    /// <summary>Price in gold.</summary>
    public int GoodsPrice;
    /// <summary>VIP level needed to buy.</summary>
    public string GVIP;
    public string GoodsNum;
    /// <summary>Contents of a pack, as GoodListBehaviour.showGoodDialog reads them.</summary>
    public string goodsValue;
    public int canBuyNum;
}
