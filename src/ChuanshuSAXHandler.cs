/*
 * Turns a server result list into ChuanShuInfo records. It skips the first two entries, then
 * splits each later entry on ';' into seven fields in fixed order. A row with fewer than seven
 * fields throws, and nothing here catches it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChuanshuSAXHandler
{
    public ChuanshuSAXHandler()
    {

    }

    public static List<ChuanShuInfo> GetResult(List<string> result)
    {
        List<ChuanShuInfo> list = new List<ChuanShuInfo>();
        for (int i = 2; i < result.Count; i++)
        {
            string[] details = result[i].Split(';');
            ChuanShuInfo info = new ChuanShuInfo();
            info.ID = details[0];
            info.Title = details[1];
            info.Content = details[2];
            info.Time = details[3];
            info.FromID = details[4];
            info.Type = details[5];
            info.ISOK = details[6];
            list.Add(info);
        }
        return list;
    }
}
