/*
 * Holds the game's data tables as static dictionaries in two groups. Base tables are built by
 * helper classes on first read and then cached. Player data tables start empty at type load and
 * are replaced wholesale through their setters. Callers read and edit these shared instances
 * directly, so a setter swap affects every later reader, while references taken earlier keep the
 * old dictionary. The list of opened disciples is derived once from the disciple base table and
 * cached.
 */
using System.Collections.Generic;

public class DBData
{
    //技能基础数据
    public static Dictionary<string, SkillInfo> Skill_Base_Dics
    {
        get
        {
            // The helper runs on the first read, and again only while the field is still null;
            // after that every read returns the same instance, so edits by callers persist.
            if (_skill_base_Dics == null)
            {
                _skill_base_Dics = SkillHelper.get_Base_SkillDics();
            }
            return DBData._skill_base_Dics;
        }
    }
    //弟子基础数据
    public static Dictionary<string, Dizi> Dizi_Base_Dics
    {
        get
        {
            if (_dizi_base_Dics == null)
            {
                _dizi_base_Dics = DiziHelper.get_Base_DiziDics();
            }
            return DBData._dizi_base_Dics;
        }
    }
    //法宝基础数据
    public static Dictionary<string, EquInfo> Equ_Base_Dics
    {
        get
        {
            if (_equ_base_Dics == null)
            {
                _equ_base_Dics = EquHelper.get_Base_EquDics();
            }
            return DBData._equ_base_Dics;
        }
    }
    //法宝碎片数据
    public static Dictionary<string,int> EquSuiPian_Data_Dics
    {
        // No lazy load here: the getter returns the dictionary created at type initialisation or
        // the last one assigned, and the setter stores whatever it is given, null included.
        get { return _equSuiPian_data_Dics; }
        set { _equSuiPian_data_Dics = value; }
    }
    //法宝炼制
    public static Dictionary<string, int> EquDuanZao_Data_Dics
    {
        get { return _equDuanZao_data_Dics; }
        set { _equDuanZao_data_Dics = value; }
    }
    //法宝套装基础数据
    public static Dictionary<string, EquSuit> Suit_Dics
    {
        get
        {
            if (_suit_Dics == null)
            {
                _suit_Dics = EquHelper.get_Base_SuitInfoDics();
            }
            return _suit_Dics;
        }
    }
    //法宝合成公式基础数据
    public static Dictionary<string, EquDuanZaoInfo> DuanZao_Dics
    {
        get
        {
            if (_duanzao_Dics == null)
            {
                _duanzao_Dics = EquHelper.get_Base_DuanZaoInfoDics();
            }
            return _duanzao_Dics;
        }
    }
    //BOSS基础数据
    public static Dictionary<string, FoeInfo> Foe_Dics
    {
        get
        {
            if (_foe_Dics == null)
            {
                _foe_Dics = FoeHelper.get_Base_FoeInfoDics();
            }
            return DBData._foe_Dics;
        }
    }
    //物品基础数据
    public static Dictionary<string, GoodsInfo> Goods_Dics
    {
        get
        {
            if (_goods_Dics == null)
            {
                _goods_Dics = GoodsHelper.get_Base_GoodsDics();
            }
            return DBData._goods_Dics;
        }
    }
    //明格基础数据
    public static Dictionary<string, MingGeInfo> Mingge_base_Dics
    {
        get
        {
            if (_mingge_base_Dics == null)
            {
                // Unlike the other base tables, this one comes from a helper instance whose
                // property parses a resource file into its own static cache, so both fields end up
                // holding one shared dictionary.
                _mingge_base_Dics = new DataMingGeHelper().getMinggeDics;
            }
            return DBData._mingge_base_Dics;
        }
    }
    //明格数据
    public static Dictionary<string, MingGeInfo> Mingge_Data_Dics
    {
        get { return _mingge_data_Dics; }
        // The mingge helper replaces this dictionary in full when it loads a player's list, and
        // its add and remove methods edit whichever dictionary is current here.
        set { _mingge_data_Dics = value; }
    }
    //魂魄数据
    public static Dictionary<string, int> Hunpo_Data_Dics
    {
        get { return _hunpo_data_Dics; }
        set { _hunpo_data_Dics = value; }
    }
    //物品数据
    public static Dictionary<string, int> Goods_Data_Dics
    {
        get { return _goods_data_Dics; }
        set { _goods_data_Dics = value; }
    }
    //法宝数据
    public static Dictionary<string, EquInfo> Equ_Data_Dics{
        get { return _equ_data_Dics; }
        set { _equ_data_Dics = value; }
    }
    //弟子技能数据
    public static Dictionary<string, SkillInfo> Skill_Data_Dics
    {
        get { return _skill_data_Dics; }
        set { _skill_data_Dics = value; }
    }
    //弟子数据
    public static Dictionary<string, Dizi> Dizi_Data_Dics
    {
        get { return _dizi_data_Dics; }
        set { _dizi_data_Dics = value; }
    }
    //开启了的弟子
    public static List<Dizi> HaveOpenDiziList
    {
        get{
            // Built once from Dizi_Base_Dics, which may trigger that table's own load; later
            // changes to the base table are not reflected in the list.
            if (_haveOpenDiziList == null)
            {
                _haveOpenDiziList = new List<Dizi>();
                foreach (KeyValuePair<string, Dizi> kv in Dizi_Base_Dics)
                {
                    // A disciple counts as opened when GenIsUse is anything but the string "0";
                    // GenIsUse must be non-null because Equals is called on it.
                    if (!kv.Value.GenIsUse.Equals("0"))
                    {
                        _haveOpenDiziList.Add(kv.Value);
                    }
                }
            }
            return _haveOpenDiziList;
        }
    }

    /// <summary>
    /// Backing fields for the lazily loaded base tables; each stays null until its property is
    /// first read.
    /// </summary>
    private static Dictionary<string, SkillInfo> _skill_base_Dics;                       //技能基础数据
    private static Dictionary<string, Dizi> _dizi_base_Dics;                             //弟子基础数据
    private static Dictionary<string, EquInfo> _equ_base_Dics;                           //法宝基础数据
    private static Dictionary<string, MingGeInfo> _mingge_base_Dics;                     //明格基础数据
    private static Dictionary<string, GoodsInfo> _goods_Dics;                            //物品基础数据
    private static Dictionary<string,FoeInfo> _foe_Dics;                                 //BOSS基础数据
    private static Dictionary<string, EquSuit> _suit_Dics;                               //套装基础数据
    private static Dictionary<string, EquDuanZaoInfo> _duanzao_Dics;                     //合成公式数据

    /// <summary>
    /// Player tables start empty rather than null, so callers can enumerate or add to them before
    /// any data is loaded.
    /// </summary>
    private static Dictionary<string, SkillInfo> _skill_data_Dics = new Dictionary<string,SkillInfo>();   //弟子技能数据
    private static Dictionary<string, Dizi> _dizi_data_Dics = new Dictionary<string,Dizi>();              //弟子数据
    private static Dictionary<string, EquInfo> _equ_data_Dics = new Dictionary<string,EquInfo>();         //法宝数据
    private static Dictionary<string, MingGeInfo> _mingge_data_Dics = new Dictionary<string,MingGeInfo>();//明格数据
    private static Dictionary<string, int> _hunpo_data_Dics = new Dictionary<string, int>();              //魂魄数据
    private static Dictionary<string, int> _goods_data_Dics = new Dictionary<string, int>();              //物品数据
    private static Dictionary<string, int> _equDuanZao_data_Dics = new Dictionary<string, int>();         //法宝炼制
    private static Dictionary<string, int> _equSuiPian_data_Dics = new Dictionary<string, int>();      //法宝碎片数据
    /// <summary>
    /// Null means not yet built, and nothing in this class resets it.
    /// </summary>
    private static List<Dizi> _haveOpenDiziList = null;

}
