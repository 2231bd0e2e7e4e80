using System;

/// <summary>
/// 弟子(武将)信息。Base rows come from the GameGen table (DiziHelper.get_Base_DiziDics); owned
/// disciples come from the server reply (DiziInfoSAXHandler) and are completed from the base row.
/// Numbers are kept as strings, the way the tables and replies give them.
/// </summary>
public class Dizi
{
    /// <summary>
    /// Number of formation slots kept per disciple; ZhenRongType values index into GenOrderNums
    /// (the mine-defence teams use indices 12 to 15).
    /// </summary>
    private const int ZhenRongCount = 16;

    /// <summary>唯一编码ID (owned instance, contains "G")</summary>
    public string ID;
    /// <summary>武将ID (base table key)</summary>
    public string GenId;
    public string GenName;
    public string GenRank;
    public string GenDirections;
    /// <summary>"1" when the disciple is open in this version; "0" otherwise.</summary>
    public string GenIsUse;
    public string ImageID;
    public string GenPrice;
    public string book;

    /// <summary>Position in the formation last queried by DiziHelper.getDataDiziList; "0" = not placed.</summary>
    public string GenOrderNum = "0";
    /// <summary>Position in each formation, indexed by (int)ZhenRongType; "0" = not placed.</summary>
    public string[] GenOrderNums = newOrderNums();

    public string GenLevel;
    public string GenEXP;
    public string GenNextEXP;
    public string growStage;
    public string NuQiValue;

    // 当前属性
    public string IHP;
    public string IATT;
    public string IDEF;
    public string IMAG;
    public string IFDEF;

    // 基础属性(等级与突破后, 不含装备)
    public string PIHP;
    public string PIATT;
    public string PIDEF;
    public string PIMAG;
    public string PIFDEF;

    // 初始属性(表)
    public string BIHP;
    public string BIATT;
    public string BIDEF;
    public string BIMAG;
    public string BIFDEF;

    // 成长值(表)
    public string BGHP;
    public string BGATT;
    public string BGDEF;
    public string BGMAG;
    public string BGFDEF;

    // 每级成长: the table's growth values, used per level by Utils.setDiziNewValue.
    public string GHP { get { return BGHP; } }
    public string GATT { get { return BGATT; } }
    public string GDEF { get { return BGDEF; } }
    public string GMAG { get { return BGMAG; } }
    public string GFDEF { get { return BGFDEF; } }

    // 服务器数据串: ',' lists of '_' joined entries, parsed by EquSAXHandler, SkillSAXHandler and
    // MingGeSAXHandler.
    public string equ_str;
    public string skill_str;
    public string mingge_str;

    public string SkillID;
    public string SkillID1;
    public string SkillID2;
    public string SkillID3;
    public string SkillID4;
    public int Skill1Lv;
    public int Skill2Lv;
    public int Skill3Lv;
    public int Skill4Lv;

    public string ZhuType;
    public string menPaiType;
    /// <summary>功法类型: "1" 武, "2" 法.</summary>
    public string AttType;

    /// <summary>Health left as a rate from 0 to 1 (mine fights).</summary>
    public float bloodRate;

    /// <summary>装备, indexed by EquType - 1.</summary>
    public EquInfo[] equInfo_arrs = new EquInfo[10];
    public SkillInfo[] skillInfo_arrs;
    /// <summary>明格(内丹), indexed by Place - 1.</summary>
    public MingGeInfo[] minggeInfo_arrs = new MingGeInfo[8];

    /// <summary>
    /// Member-wise copy. The arrays are copied too (their elements are shared), so changing a slot
    /// in the copy leaves this disciple as it was.
    /// </summary>
    public Dizi getCopyDizi()
    {
        Dizi copy = (Dizi)MemberwiseClone();
        if (GenOrderNums != null) copy.GenOrderNums = (string[])GenOrderNums.Clone();
        if (equInfo_arrs != null) copy.equInfo_arrs = (EquInfo[])equInfo_arrs.Clone();
        if (skillInfo_arrs != null) copy.skillInfo_arrs = (SkillInfo[])skillInfo_arrs.Clone();
        if (minggeInfo_arrs != null) copy.minggeInfo_arrs = (MingGeInfo[])minggeInfo_arrs.Clone();
        return copy;
    }

    /// <summary>
    /// Sets the position in the given formation (0 = not placed), and GenOrderNum with it.
    /// </summary>
    public void setGenOrderNum(ZhenRongType type, int orderNum)
    {
        int index = (int)type;
        if (GenOrderNums == null || GenOrderNums.Length <= index)
        {
            string[] nums = newOrderNums(Math.Max(index + 1, ZhenRongCount));
            if (GenOrderNums != null) Array.Copy(GenOrderNums, nums, GenOrderNums.Length);
            GenOrderNums = nums;
        }
        GenOrderNums[index] = orderNum.ToString();
        GenOrderNum = GenOrderNums[index];
    }

    private static string[] newOrderNums()
    {
        return newOrderNums(ZhenRongCount);
    }

    private static string[] newOrderNums(int count)
    {
        string[] nums = new string[count];
        for (int i = 0; i < count; i++)
        {
            nums[i] = "0";
        }
        return nums;
    }
}
