/*
 * Builds MingGeInfo lists either from server rows split on ';' or from a Dizi's comma-separated
 * mingge_str whose items use '_'. Both paths look up the basis entry for each KismetID through
 * DataMingGeHelper. Only the List constructor parses; the string and parameterless constructors
 * leave list null, so getResult then returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
public class MingGeSAXHandler {
    /// <summary>
    /// Kept so ParseXMl can read the rows after the constructor assigns it; info holds the last
    /// record parsed.
    /// </summary>
    private List<string> xmlData;
    private List<MingGeInfo> list;
    private MingGeInfo info;

    public MingGeSAXHandler(List<string> xmlData) 
	{
        this.xmlData = xmlData;
        list = new List<MingGeInfo>();
        ParseXMl();
	}

    public MingGeSAXHandler(string xmlData)
    {
    }

    public MingGeSAXHandler()
    {
    }

    public List<MingGeInfo> getResult()
    {
        return list;
    }

    private void ParseXMl()
    {
        list = new List<MingGeInfo>();
        for (int i = 0; i < xmlData.Count;i++ )
        {
            info = new MingGeInfo();
            // Each row needs at least eight ';' fields.
            string[] datas = xmlData[i].Split(';');
            info.ID = datas[0];
            info.GenCodeID = datas[1];
            info.GenID = datas[2] == null ? "0" : datas[2];
            info.KismetID = datas[3];
            info.Kismetgrade = datas[4];
            info.KismetValue = datas[5];
            info.Place = Utils.str2Int(datas[6]);
            info.KismetEXP = datas[7];

            // The basis record found for KismetID is passed to info.addition after the row's own
            // fields are set.
            info.addition(DataMingGeHelper.GetMinggeBasisByID(info.KismetID));

            // Area and delete flag come as a pair.
            if (datas.Length > 9)
            {
                info.KismetArea = datas[8];
                info.IsDelete = datas[9];
            }

            list.Add(info);
        }
    }

    public static List<MingGeInfo> getMinggeInfoList(Dizi dizi)
    {
        string skill_str = dizi.mingge_str;
        List<MingGeInfo> list = null;
        MingGeInfo info = null;

        // A null or blank mingge_str returns null rather than an empty list. Items without '_' are
        // skipped.
        if (skill_str != null && skill_str.Trim().Length > 0)
        {
            string[] strs = skill_str.Split(',');
            string[] datas = null;

            list = new List<MingGeInfo>();
            foreach (string str in strs)
            {
                if (str.Contains('_'))
                {
                    info = new MingGeInfo();

                    datas = str.Split('_');
                    info.GenID = dizi.GenId;
                    info.GenCodeID = dizi.ID;
                    info.ID = datas[0];
                    info.KismetID = datas[1];
                    // Field 2 is not read, and an item needs eight '_' fields. KismetLV and
                    // KismetName come from the basis record rather than from the string.
                    info.Kismetgrade = datas[3];
                    info.KismetType = datas[4];
                    info.Place = Utils.str2Int(datas[5]);
                    info.KismetValue = datas[6];
                    info.KismetEXP = datas[7];
                    MingGeInfo MFotherinfo = DataMingGeHelper.GetMinggeBasisByID(info.KismetID);
                    info.KismetLV = MFotherinfo.KismetLV;
                    info.KismetName = MFotherinfo.KismetName;

                    list.Add(info);
                }
            }
        }
        return list;
    }
}
