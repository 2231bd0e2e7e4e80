using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能: the skill table (S_Strings/GameSkill) and the player's skills (DBData.Skill_Data_Dics).
/// A disciple has four skills, SkillID1 to SkillID4 of its table row, at the levels Skill1Lv to
/// Skill4Lv; level 0 means not yet open.
/// </summary>
public class SkillHelper
{
    //技能基础表
    private static Dictionary<string, SkillInfo> m_SkillBaseInfo;

    /// <summary>
    /// 技能基础表, by SkillID. Each row is
    /// SkillID_SkillName_SkillRank_SkillType_BuffType_ATT_DEF_MAG_STR_GrowUp_SkillPrice_SkillDirections_SkillDirections1,
    /// split on '_'. Read once; a repeated SkillID keeps the later row.
    /// </summary>
    public static Dictionary<string, SkillInfo> get_Base_SkillDics()
    {
        if (m_SkillBaseInfo == null)
        {
            Dictionary<string, SkillInfo> dics = new Dictionary<string, SkillInfo>();
            List<string> txtlist = ReadTxtUtils.getTxtList("GameSkill");
            string[] infoArr = null;
            SkillInfo info = null;
            foreach (string item in txtlist)
            {
                infoArr = item.Split(new char[] { '_' });
                if (infoArr.Length < 13)
                {
                    Debug.LogError("GameSkill: short row " + item);
                    continue;
                }
                info = new SkillInfo();
                info.SkillID = infoArr[0];
                info.SkillName = infoArr[1];
                info.SkillRank = infoArr[2];
                info.SkillType = infoArr[3];
                info.BuffType = infoArr[4];
                info.ATT = infoArr[5];
                info.DEF = infoArr[6];
                info.MAG = infoArr[7];
                info.STR = infoArr[8];
                info.GrowUp = Utils.str2double(infoArr[9]);
                info.SkillPrice = infoArr[10];
                info.SkillDirections = infoArr[11];
                info.SkillDirections1 = infoArr[12];
                // A base skill is at level 1, unplaced, with the attribute its BuffType picks.
                info.SkillLevel = "1";
                info.Place = "0";
                info.exp = "0";
                info.Attribute = getBaseAttribute(info);
                dics[info.SkillID] = info;
            }
            m_SkillBaseInfo = dics;
        }
        return m_SkillBaseInfo;
    }

    // 根据技能Id获取基础技能信息 (a copy, which the caller may change). Throws for an unknown id.
    public static SkillInfo getBaseSkillBySkillId(string skillId)
    {
        return DBData.Skill_Base_Dics[skillId].getCopySkillInfo();
    }

    /// <summary>
    /// 设置实际技能数据: completes the skills of a server reply from the table (name, rank,
    /// descriptions, growth and the four base values; type and price where the reply leaves them
    /// out) and makes them the player's skill table, by their unique ID. A null or empty list
    /// leaves the table as it was.
    /// </summary>
    public static void InsertValuesToSkillDics(List<SkillInfo> list)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }

        Dictionary<string, SkillInfo> result = new Dictionary<string, SkillInfo>();
        Dictionary<string, SkillInfo> base_skillInfo = DBData.Skill_Base_Dics;
        SkillInfo baseSkill = null;
        foreach (SkillInfo item in list)
        {
            if (item == null || item.ID == null)
            {
                continue;
            }
            if (item.SkillID != null && base_skillInfo.TryGetValue(item.SkillID, out baseSkill))
            {
                item.SkillName = baseSkill.SkillName;
                item.SkillRank = baseSkill.SkillRank;
                item.SkillDirections = baseSkill.SkillDirections;
                item.SkillDirections1 = baseSkill.SkillDirections1;
                item.GrowUp = baseSkill.GrowUp;
                item.ATT = baseSkill.ATT;
                item.DEF = baseSkill.DEF;
                item.MAG = baseSkill.MAG;
                item.STR = baseSkill.STR;
                if (string.IsNullOrEmpty(item.SkillType)) item.SkillType = baseSkill.SkillType;
                if (string.IsNullOrEmpty(item.BuffType)) item.BuffType = baseSkill.BuffType;
                if (string.IsNullOrEmpty(item.SkillPrice)) item.SkillPrice = baseSkill.SkillPrice;
                if (string.IsNullOrEmpty(item.Attribute)) item.Attribute = getBaseAttribute(item);
            }
            result[item.ID] = item;
        }
        DBData.Skill_Data_Dics = result;
    }

    // 增加 (or replace) one of the player's skills, by its unique ID; a skill without one is not
    // kept.
    public static void addSkill(SkillInfo info)
    {
        if (info == null || string.IsNullOrEmpty(info.ID))
        {
            Debug.LogWarning("SkillHelper.addSkill: skill without an ID is not kept");
            return;
        }
        DBData.Skill_Data_Dics[info.ID] = info;
    }

    /// <summary>
    /// 设置弟子技能: gives each disciple its four skills in skillInfo_arrs, slot i holding
    /// SkillID(i+1) at level Skill(i+1)Lv with Place "i+1". Each is a copy of the table row, so a
    /// change to it stays with that disciple. A slot whose skill is not in the table stays null.
    /// </summary>
    public static void setUpDiziSkillValue(List<Dizi> upDiziList)
    {
        if (upDiziList == null)
        {
            return;
        }
        Dictionary<string, SkillInfo> base_skillInfo = DBData.Skill_Base_Dics;
        foreach (Dizi dizi in upDiziList)
        {
            if (dizi == null)
            {
                continue;
            }
            string[] skillIds = new string[] { dizi.SkillID1, dizi.SkillID2, dizi.SkillID3, dizi.SkillID4 };
            int[] skillLvs = new int[] { dizi.Skill1Lv, dizi.Skill2Lv, dizi.Skill3Lv, dizi.Skill4Lv };
            SkillInfo[] arrs = new SkillInfo[4];
            SkillInfo baseSkill = null;
            for (int i = 0; i < 4; i++)
            {
                if (skillIds[i] == null || !base_skillInfo.TryGetValue(skillIds[i], out baseSkill))
                {
                    continue;
                }
                SkillInfo info = baseSkill.getCopySkillInfo();
                info.SkillLevel = skillLvs[i] + string.Empty;
                info.Place = (i + 1) + string.Empty;
                info.GenID = dizi.GenId;
                info.GenName = dizi.GenName;
                info.GenCodeID = dizi.ID;
                info.Attribute = getBaseAttribute(info);
                arrs[i] = info;
            }
            dizi.skillInfo_arrs = arrs;
        }
    }

    // The skill's base attribute as Utils reads it from its BuffType; "0" for any other type.
    private static string getBaseAttribute(SkillInfo info)
    {
        string str = Utils.getSkillAttribute(info);
        return string.IsNullOrEmpty(str) ? "0" : str;
    }
}
