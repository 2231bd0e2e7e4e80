/*
 * Builds Dizi records from a server result list, but only when the list's first entry is "1";
 * otherwise it returns an empty list. Any entry that contains "G" is treated as a record, split on
 * ';' and mapped by fixed position, so header entries are excluded by that test rather than by
 * index. When flag is true, entry 3 is also written to ApplicationData.DiziMaxGeziNum as a side
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
public class DiziInfoSAXHandler {

    public DiziInfoSAXHandler()
	{
			
	}

    public static List<Dizi> getResult(List<string> list_result, bool flag = true)
    {
        List<Dizi> list = new List<Dizi>();
        if (list_result[0].Equals("1"))
        {
            Dizi info = null;
            if (flag)
            {
                // Entry 3 is read before the loop, so with flag true the list needs at least four
                // entries.
                ApplicationData.DiziMaxGeziNum = list_result[3];
            }
            string[] datas = null;
            for (int i = 0; i < list_result.Count; i++)
            {
                if (!list_result[i].Contains("G"))
                    continue;
                info = new Dizi();
                datas = list_result[i].Split(';');
                info.ID = datas[0];
                info.GenId = datas[1];
                // Field 2 is itself a comma list: for example "1,3,5" becomes ["1","3","5"]. Each
                // record needs at least 27 fields, up to index 26.
                info.GenOrderNums = datas[2].Split(',');
                info.GenLevel = datas[3];
                info.GenEXP = datas[4];
                info.GenNextEXP = datas[5];
                info.GenPrice = datas[6];
                info.PIHP = datas[7];
                info.PIATT = datas[8];
                info.PIDEF = datas[9];
                info.PIMAG = datas[10];
                info.IHP = datas[11];
                info.IATT = datas[12];
                info.IDEF = datas[13];
                info.IMAG = datas[14];
                info.equ_str = datas[15];
                info.skill_str = datas[16];
                info.mingge_str = datas[17];
                info.PIFDEF = datas[18];
                info.IFDEF = datas[19];
                info.NuQiValue = datas[20];
                info.growStage = datas[21];
                info.GenRank = datas[22];
                info.Skill1Lv = Utils.str2Int(datas[23]);
                info.Skill2Lv = Utils.str2Int(datas[24]);
                info.Skill3Lv = Utils.str2Int(datas[25]);
                info.Skill4Lv = Utils.str2Int(datas[26]);
                list.Add(info);
            }
        }
        return list;
    }
}
