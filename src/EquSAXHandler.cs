/*
 * Produces EquInfo lists from two shapes of input. One is a Dizi's comma-separated equ_str, whose
 * items use '_' between fields; the other is a server result list whose rows use ';'.
 * getEquInfoList takes the owner ids from the Dizi itself, while getResult reads them from each
 * row and also stores two header values in ApplicationData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
public class EquSAXHandler {

    public EquSAXHandler()
    {

    }

    /// <summary>
    /// 从弟子对象中获得装备对象
    /// </summary>
    /// <param name="dizi"></param>
    /// <returns></returns>
    public static List<EquInfo> getEquInfoList(Dizi dizi)
    {
        string skill_str = dizi.equ_str;
        List<EquInfo> list = null;
        EquInfo info = null;
        // A null or blank string returns null, not an empty list, so callers must check for null.
        // Items without '_' are skipped.
        if (skill_str != null && skill_str.Trim().Length > 0)
        {
            string[] strs = skill_str.Split(',');
            string[] datas = null;
            list = new List<EquInfo>();
            foreach (string str in strs)
            {
                if (str.Contains('_'))
                {
                    info = new EquInfo();

                    datas = str.Split('_');
                    info.GenID = dizi.GenId;
                    info.GenCodeID = dizi.ID;
                    info.ID = datas[0];
                    info.EquID = datas[1];
                    // Field 2 of each item is not read; an item needs at least seven fields.
                    info.EquLevel = datas[3];
                    info.EquType = datas[4];
                    info.Attribute = datas[5];
                    info.AddAttribute = datas[6];
                    list.Add(info);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static List<EquInfo> getResult(List<string> result)
    {
        string[] datas = null;
        List<EquInfo> list = new List<EquInfo>();
        EquInfo info = null;
        // Entries 2 and 3 are header counts. Rows start at index 4, and each needs eight fields.
        ApplicationData.EquGeziNum = result[2];
        ApplicationData.EquMaxGeziNum = result[3];
        for (int i = 4; i < result.Count;i++ )
        {
            datas = result[i].Split(';');

            info = new EquInfo();
            info.ID = datas[0];
            info.GenCodeID = datas[1];
            info.GenID = datas[2];
            info.EquID = datas[3];
            info.EquLevel = datas[4];
            info.Attribute = datas[5];
            info.AddAttribute = datas[6];
            info.exp = datas[7];
            list.Add(info);
        }
        return list;  
    }
}
