/*
 * Builds SkillInfo lists either from a Dizi's comma-separated skill_str, whose items use '_', or
 * from a server result list whose rows use ';' and start at index 4. The two shapes order their
 * fields differently: the Dizi form carries skill type and buff type, while the row form carries a
 * price and the owner's GenID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SkillSAXHandler {

    public SkillSAXHandler()
	{
			
	}

    /// <summary>
    /// 从弟子对象中获得技能对象
    /// </summary>
    /// <param name="dizi"></param>
    /// <returns></returns>
    public static List<SkillInfo> getSkillInfoList(Dizi dizi)
    {
        string skill_str = dizi.skill_str;
        List<SkillInfo> list = null;
        // A null or blank skill_str returns null, not an empty list. Items without '_' are
        // skipped.
        if (skill_str != null && skill_str.Trim().Length > 0)
        {
            string[] strs = skill_str.Split(',');
            string[] datas = null;
            SkillInfo info = null;

            list = new List<SkillInfo>();
            foreach (string str in strs)
            {
                if (str.Contains('_'))
                {
                    info = new SkillInfo();

                    datas = str.Split('_');
                    info.GenID = dizi.GenId;
                    info.GenName = dizi.GenName;
                    info.ID = datas[0];
                    info.SkillID = datas[1];
                    // Unlike the equipment and MingGe parsers, GenCodeID comes from the item's own
                    // field 2 rather than from the Dizi. Each item needs nine fields.
                    info.GenCodeID = datas[2];
                    info.SkillLevel = datas[3];
                    info.SkillType = datas[4];
                    info.BuffType = datas[5];
                    info.Place = datas[6];
                    info.Attribute = datas[7];
                    info.exp = datas[8];
                    list.Add(info);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 解析弟子技能数据
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static List<SkillInfo> getResult(List<string> result)
    {
        List<SkillInfo> list = new List<SkillInfo>();
        string[] datas = null;
        SkillInfo info = null;
        // Entries 0 to 3 are skipped, and each row needs nine fields.
        for (int i = 4,len = result.Count; i < len; i++)
        {
            info = new SkillInfo();
            datas = result[i].Split(';');
            info.ID = datas[0];
            info.SkillID = datas[1];
            info.GenCodeID = datas[2];
            info.GenID = datas[3];
            info.SkillLevel = datas[4];
            info.SkillPrice = datas[5];
            info.Attribute = datas[6];
            info.Place = datas[7];
            info.exp = datas[8];
            list.Add(info);
        }
        return list;  
    }
}
