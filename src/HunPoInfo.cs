using System.Collections.Generic;

/// <summary>
/// 魂魄信息: a disciple's soul fragments.
/// </summary>
public class HunPoInfo
{
    /// <summary>武将ID the souls belong to.</summary>
    public string SoulGenID;
    public string SoulCount;
    public string SoulGenRank;

    /// <summary>Enough souls to combine into the disciple.</summary>
    public bool IsCanPinHe
    {
        get { return Utils.IsCanPinHe(this); }
    }

    /// <summary>
    /// Reads the soul-list reply (status "1" at index 0, rows "genId;count" from index 2), replaces
    /// DBData.Hunpo_Data_Dics with it and returns the rows whose disciple is in the base table.
    /// Any other status leaves the table as it was and returns an empty list.
    /// </summary>
    public static List<HunPoInfo> get_Base_DiziDics(List<string> result)
    {
        List<HunPoInfo> list = new List<HunPoInfo>();
        if (result == null || result.Count == 0 || !"1".Equals(result[0]))
        {
            return list;
        }
        Dictionary<string, int> dics = new Dictionary<string, int>();
        Dictionary<string, Dizi> baseDics = DBData.Dizi_Base_Dics;
        for (int i = 2; i < result.Count; i++)
        {
            if (result[i] == null)
            {
                continue;
            }
            string[] datas = result[i].Split(';');
            if (datas.Length < 2 || datas[0].Trim().Length == 0)
            {
                continue;
            }
            string genId = datas[0].Trim();
            int count = Utils.str2Int(datas[1].Trim());
            if (count > 0)
            {
                dics[genId] = count;
            }
            if (baseDics != null && baseDics.ContainsKey(genId))
            {
                HunPoInfo info = new HunPoInfo();
                info.SoulGenID = genId;
                info.SoulCount = count.ToString();
                info.SoulGenRank = baseDics[genId].GenRank;
                list.Add(info);
            }
        }
        DBData.Hunpo_Data_Dics = dics;
        return list;
    }
}
