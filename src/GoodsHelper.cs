using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 物品: the goods table (S_Strings/GameGoods) and the player's goods counts
/// (DBData.Goods_Data_Dics, goods ID to count). Silver (4036) and gold (4037) are in the table
/// but kept in the sect info, not as counts.
/// </summary>
public class GoodsHelper
{
    //物品基础表
    private static Dictionary<string, GoodsInfo> m_GoodsBaseInfo;

    /// <summary>
    /// 物品基础表, by ID. Each row is ID_name_Rank_ImageID_GoodsPrice_GVIP_explain_all_explain_goodsValue,
    /// split on '_'; goodsValue is a pack's contents ("id*count,id*count"), empty for a plain
    /// item. Read once; a repeated ID keeps the later row.
    /// </summary>
    public static Dictionary<string, GoodsInfo> get_Base_GoodsDics()
    {
        if (m_GoodsBaseInfo == null)
        {
            Dictionary<string, GoodsInfo> dics = new Dictionary<string, GoodsInfo>();
            List<string> txtlist = ReadTxtUtils.getTxtList("GameGoods");
            string[] infoArr = null;
            GoodsInfo info = null;
            foreach (string item in txtlist)
            {
                infoArr = item.Split(new char[] { '_' });
                if (infoArr.Length < 8)
                {
                    Debug.LogError("GameGoods: short row " + item);
                    continue;
                }
                info = new GoodsInfo();
                info.ID = infoArr[0];
                info.name = infoArr[1];
                info.Rank = infoArr[2];
                info.ImageID = infoArr[3];
                info.GoodsPrice = Utils.str2Int(infoArr[4]);
                info.GVIP = infoArr[5];
                info.explain = infoArr[6];
                info.all_explain = infoArr[7];
                info.goodsValue = infoArr.Length > 8 ? infoArr[8] : string.Empty;
                info.GoodsNum = "0";
                info.canBuyNum = 0;
                dics[info.ID] = info;
            }
            m_GoodsBaseInfo = dics;
        }
        return m_GoodsBaseInfo;
    }

    // 根据物品Id获取基础物品信息 (a copy, which the caller may change). Throws for an unknown id.
    public static GoodsInfo getBaseGoodsInfoByGoodsId(string goodsId)
    {
        GoodsInfo baseInfo = DBData.Goods_Dics[goodsId];
        GoodsInfo info = new GoodsInfo();
        info.ID = baseInfo.ID;
        info.name = baseInfo.name;
        info.Rank = baseInfo.Rank;
        info.ImageID = baseInfo.ImageID;
        info.GoodsPrice = baseInfo.GoodsPrice;
        info.GVIP = baseInfo.GVIP;
        info.explain = baseInfo.explain;
        info.all_explain = baseInfo.all_explain;
        info.goodsValue = baseInfo.goodsValue;
        info.GoodsNum = baseInfo.GoodsNum;
        info.canBuyNum = baseInfo.canBuyNum;
        return info;
    }

    // 查询物品数量: 0 for goods the player has none of.
    public static int GetGoodNumByID(string goodsId)
    {
        int num = 0;
        if (goodsId != null && DBData.Goods_Data_Dics.TryGetValue(goodsId, out num))
        {
            return num;
        }
        return 0;
    }

    /// <summary>
    /// 增加或修改物品: sets the count; a count of zero or less removes the entry, so the table
    /// keeps only goods the player has.
    /// </summary>
    public static void UpDateGoods(string goodsId, int goodsNum)
    {
        if (goodsId == null)
        {
            return;
        }
        if (goodsNum <= 0)
        {
            DBData.Goods_Data_Dics.Remove(goodsId);
        }
        else
        {
            DBData.Goods_Data_Dics[goodsId] = goodsNum;
        }
    }

    // Text that is not a whole number counts as 0.
    public static void UpDateGoods(string goodsId, string goodsNum)
    {
        UpDateGoods(goodsId, Utils.str2Int(goodsNum));
    }

    // 加减物品数量: from the current count (0 when there is none), never below 0.
    public static void UpDateGoodsByChangeNum(string goodsId, int changeNum, bool isJia = true)
    {
        UpDateGoods(goodsId, DataUtils.getSumOrJianInt(GetGoodNumByID(goodsId), changeNum, isJia));
    }

    public static void UpDateGoodsByChangeNum(string goodsId, string changeNum, bool isJia = true)
    {
        UpDateGoodsByChangeNum(goodsId, Utils.str2Int(changeNum), isJia);
    }
}
