/*
 * Loads underscore-separated text tables into dictionaries and keeps the owned Dizi, equipment,
 * HunPo, SuiPian and DuanZao records held on DBData in step with them. Each owned record is
 * enriched by copying fields from its base-table entry, found by GenId or EquID. Equipment whose
 * GenCodeID matches a Dizi's ID is placed into that Dizi's ten-slot array by EquType. The count
 * stores share one rule: a count of zero or less removes the key, and a positive count adds or
 * overwrites it. Listing owned Dizi or equipment also updates ApplicationData counters as a side
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Base Dizi entries are keyed by GenId while owned ones in DBData.Dizi_Data_Dics are keyed by ID,
/// so several owned entries can share one GenId.
/// </summary>
public class DiziHelper
{

    //弟子基础表

    private static Dictionary<string, Dizi> _basedzdics;

    //获取弟子基础表信息

    public static Dictionary<string, Dizi> get_Base_DiziDics()
    {
        //只读取一次
        if (_basedzdics == null)
        {
            // The cache is built only while the field is still null, so later calls return the
            // same dictionary. An exception partway through the loop leaves a partly filled table
            // cached.
            _basedzdics = new Dictionary<string, Dizi>();
            // Each returned line is one Dizi row whose fields are read by their position after
            // splitting on '_'.
            List<string> txtlist = ReadTxtUtils.getTxtList("GameGen");
            Dizi _baseInfo = null;
            string[] infoArr = null;

            foreach (string item in txtlist)
            {
                _baseInfo = new Dizi();

                // A row needs at least 24 fields for indexes up to 23. AttType is always taken
                // from the last field, so extra trailing fields change only that value.
                infoArr = item.Split(new char[] { '_' });
                _baseInfo.GenId = infoArr[0];
                _baseInfo.GenName = infoArr[1];
                _baseInfo.GenRank = infoArr[2];
                _baseInfo.SkillID = infoArr[3];
                // Each I* stat and its B* counterpart are set from the same column, so a fresh
                // base entry starts with both equal.
                _baseInfo.IHP = _baseInfo.BIHP = infoArr[3];
                _baseInfo.IATT = _baseInfo.BIATT = infoArr[4];
                _baseInfo.IDEF = _baseInfo.BIDEF = infoArr[5]; 
                _baseInfo.IMAG = _baseInfo.BIMAG = infoArr[6]; 
                _baseInfo.IFDEF = _baseInfo.BIFDEF = infoArr[7]; 
                _baseInfo.BGHP = infoArr[8]; 
                _baseInfo.BGATT = infoArr[9]; 
                _baseInfo.BGDEF = infoArr[10]; 
                _baseInfo.BGMAG = infoArr[11]; 
                _baseInfo.BGFDEF = infoArr[12]; 
                _baseInfo.GenDirections = infoArr[13]; 
                _baseInfo.GenIsUse = infoArr[15]; 
                _baseInfo.ImageID = infoArr[17]; 
                _baseInfo.SkillID1 = infoArr[18]; 
                _baseInfo.SkillID2 = infoArr[19]; 
                _baseInfo.SkillID3 = infoArr[20]; 
                _baseInfo.SkillID4 = infoArr[21];
                _baseInfo.ZhuType = infoArr[22];
                _baseInfo.menPaiType = infoArr[23];
                _baseInfo.AttType = infoArr[infoArr.Length - 1];
                _baseInfo.GenEXP = "0";
                // The next-level requirement comes from the rank column read as an int, at level
                // 1, which fits GenEXP starting at "0".
                _baseInfo.GenNextEXP = Utils.HeroNextEXP(Utils.str2Int(infoArr[2]), 1).ToString(); //下次经验要求
                // Dictionary.Add throws on a repeated GenId, so each row's first field must be
                // unique.
                _basedzdics.Add(_baseInfo.GenId, _baseInfo);

            }
        }

        return _basedzdics;
    }


    // 获取 已开启 弟子 列表
    public static List<Dizi> getOpenDiziList()
    {
        List<Dizi> baseDiziList = new List<Dizi>();

        foreach (var item in DBData.Dizi_Base_Dics)
        {
            // Only the exact string "1" counts as open; any other value, including "01" or " 1",
            // is left out. The order follows the enumeration order of the base dictionary.
            if (item.Value.GenIsUse.Equals("1"))
            {
                baseDiziList.Add(item.Value);
            }
        }
        return baseDiziList;
    }

    // 获取 已开启 弟子 列表 并除去 已有 弟子
    public static List<Dizi> getNotHaveDiziList()
    {
        // Type 0 with ZhenRong lists every owned Dizi, and the call also rewrites each owned
        // entry's GenOrderNum and ApplicationData.DiziGeziNum.
        List<Dizi> datadizi_list = getDataDiziList(0, ZhenRongType.ZhenRong);
        List<Dizi> dizi_list = getOpenDiziList() ;

        foreach (Dizi item in datadizi_list)
        {
            // The loop variable is copied into a local before the lambda captures it. RemoveAll
            // drops every open entry sharing that GenId, so two owned copies of one GenId remove
            // it only once.
            Dizi _dizi = item ;
            dizi_list.RemoveAll((dizi1) => {
                return dizi1.GenId.Equals(_dizi.GenId) ;
            });
        }
        
        return dizi_list;
    }

    #region set 基本表弟子 到 实际弟子 数据

    // 设置 实际 弟子数据
    public static void InsertValuesToDiziDics(List<Dizi> list, bool flag = true)
    {
        // A null or empty list returns early and leaves the existing DBData.Dizi_Data_Dics in
        // place, so an empty save does not clear the owned table.
        if (list == null || list.Count == 0)
        {
            return;
        }

        Dictionary<string, Dizi> result = new Dictionary<string, Dizi>();

        Dictionary<string, Dizi> base_diziInfo = DBData.Dizi_Base_Dics;
        Dizi baseDizi = null;
        foreach (Dizi item in list)
        {
            // The indexer throws KeyNotFoundException if an owned entry's GenId is missing from
            // the base table.
            baseDizi = base_diziInfo[item.GenId];
            item.GenName = baseDizi.GenName;
            item.SkillID = baseDizi.SkillID;
            item.BIHP = baseDizi.BIHP;
            item.BIATT = baseDizi.BIATT;
            item.BIDEF = baseDizi.BIDEF;
            item.BIMAG = baseDizi.BIMAG;
            item.BIFDEF = baseDizi.BIFDEF;
            item.BGHP = baseDizi.BGHP;
            item.BGATT = baseDizi.BGATT;
            item.BGDEF = baseDizi.BGDEF;
            item.BGMAG = baseDizi.BGMAG;
            item.BGFDEF = baseDizi.BGFDEF;
            item.GenDirections = baseDizi.GenDirections;
            item.GenPrice = baseDizi.GenPrice;
            item.book = baseDizi.book;
            item.ImageID = baseDizi.ImageID;
            item.SkillID1 = baseDizi.SkillID1;
            item.SkillID2 = baseDizi.SkillID2;
            item.SkillID3 = baseDizi.SkillID3;
            item.SkillID4 = baseDizi.SkillID4;
            item.ZhuType = baseDizi.ZhuType;
            item.menPaiType = baseDizi.menPaiType;
            item.AttType = baseDizi.AttType;

            // The items in the caller's list are changed in place even when flag is false. Add
            // throws if two items share an ID.
            result.Add(item.ID, item);
        }
        if (flag)
        {
            // The whole owned dictionary is replaced, so entries missing from the list are
            // dropped.
            DBData.Dizi_Data_Dics = result ;
        }
        

    }

    #endregion


    #region 弟子基础表

    // 根据GenId 获取武将信息
    public static Dizi getBaseDiziByGenId(string genId)
    {
        // The indexer throws for an unknown genId instead of returning null.
        return DBData.Dizi_Base_Dics[genId].getCopyDizi();
    }

    #endregion


    #region  弟子实际数据

    // 获取弟子数据 集合
    /// <param name="type">0：全部弟子;1:已上阵弟子;2:未上阵弟子</param>
    public static List<Dizi> getDataDiziList(int type = 0, ZhenRongType z_type = ZhenRongType.ZhenRong) {

        List<Dizi> result = new List<Dizi>();

        Dictionary<string, Dizi>.ValueCollection diziInfo = DBData.Dizi_Data_Dics.Values;
        // The ZhenRongType value is used directly as the index into each Dizi's GenOrderNums.
        int pos = (int)z_type;
        int minPos = 12;//情侣位置开始
        int maxPos = 15;//情侣位置结尾
        foreach (Dizi item in diziInfo) {
            // GenOrderNum is refreshed on every owned Dizi before any filtering, including ones
            // skipped below, so it always reflects the requested slot set.
            item.GenOrderNum = item.GenOrderNums[pos].ToString();

            // For slots 12 to 15 and type 0, a Dizi already placed in another slot of that range
            // is skipped. For example, with pos 13 and GenOrderNums[12] = "2", isQuhe becomes true
            // and the Dizi is left out.
            if (pos >= minPos && pos <= maxPos && type == 0) {
                bool isQuhe = false;
                for (int i = minPos; i <= maxPos; i++) {
                    if (i != pos && item.GenOrderNums[i] != "0") {
                        isQuhe = true;
                        break;
                    }
                }
                if (isQuhe) {
                    continue;
                }
            }
            switch (type) {
                case 0:
                    result.Add(item);
                    break;
                case 1:
                    // Type 1 keeps Dizi with a nonzero order in the current slot, and type 2 keeps
                    // those with "0". Any other type returns an empty list.
                    if (!item.GenOrderNum.Equals("0")) result.Add(item);
                    break;
                case 2:
                    if (item.GenOrderNum.Equals("0")) result.Add(item);
                    break;
                default:
                    break;
            }
        }
        // The counter is the total number of owned Dizi, not the length of the filtered result.
        ApplicationData.DiziGeziNum = diziInfo.Count + "";
        return result;
    }

    // 根据GenId 查找 实际 弟子
    public static Dizi FindDataDiziByGenId(string genid)
    {
        Dictionary<string, Dizi>.ValueCollection diziInfo = DBData.Dizi_Data_Dics.Values;

        // This is a linear scan over owned entries. Since several can share a GenId, it returns
        // whichever comes first in enumeration order, or null if none match.
        foreach (Dizi item in diziInfo)
        {
            if (item.GenId.Equals(genid))
            {
                return item;
            }
        }
        return null;
    }

    // 增加
    public static void addDizi(Dizi dizi)
    {
        // Add throws if the ID is already present; use upDateDizi to replace an entry.
        DBData.Dizi_Data_Dics.Add(dizi.ID, dizi);
    }

    // 删除
    public static void deleteDiziById(string id)
    {
        // A missing id is a no-op.
        if (DBData.Dizi_Data_Dics.ContainsKey(id))
        {
            DBData.Dizi_Data_Dics.Remove(id);
        }
    }


    // 修改
    public static void upDateDizi(Dizi dizi)
    {
        // The indexer either inserts or overwrites, so this works for new IDs too.
        DBData.Dizi_Data_Dics[dizi.ID] = dizi;
    }

    #endregion

    #region  魂魄操作

    //获取魂魄数据 和拼合魂魄list
    public static List<HunPoInfo> getDataHunPoList(ref List<HunPoInfo> pinhe_list)
    {
        List<HunPoInfo> result = new List<HunPoInfo>();
        // Whatever the caller passed in through the ref parameter is replaced by a new list, and
        // the caller's previous list is not modified.
        pinhe_list = new List<HunPoInfo>();


        // HunPo entries are built only for open Dizi the player does not own yet.
        List<Dizi> dizi_list = getNotHaveDiziList();
        HunPoInfo _hunpo = null;
        foreach (Dizi item in dizi_list)
        {
            _hunpo = new HunPoInfo();
            _hunpo.SoulGenID = item.GenId;
            // getHunPoNum yields 0 when no count is stored, so every unowned open Dizi appears,
            // even with no HunPo.
            _hunpo.SoulCount = getHunPoNum(_hunpo.SoulGenID).ToString();
            _hunpo.SoulGenRank = DBData.Dizi_Base_Dics[_hunpo.SoulGenID].GenRank;

            // Each entry goes into exactly one list: the ref list if IsCanPinHe holds, otherwise
            // the returned list.
            if (_hunpo.IsCanPinHe)
            {
                pinhe_list.Add(_hunpo);
            }
            else
            {
                result.Add(_hunpo);
            }

        }

        return result;
    }


    // 增加或修改魂魄
    public static void UpDateHunPo(string SoulGenID, int SoulCount)
    {
        // For example, a count of 3 stores 3 whether or not the key existed, 0 removes an existing
        // key, and -2 for an absent key changes nothing, so stored counts stay positive.
        if (DBData.Hunpo_Data_Dics.ContainsKey(SoulGenID))
        {
            if (SoulCount <= 0)
            {
                DBData.Hunpo_Data_Dics.Remove(SoulGenID);
            }
            else
            {
                DBData.Hunpo_Data_Dics[SoulGenID] = SoulCount;
            }

        }
        else if (SoulCount > 0)
        {
            DBData.Hunpo_Data_Dics.Add(SoulGenID, SoulCount);
        }

    }

    // 加减
    public static void UpDateHunPoByChangeNum(string SoulGenID, int changeCount, bool isjia)
    {
        // The current count is combined with changeCount by DataUtils.getSumOrJianInt, and the
        // result goes through UpDateHunPo, so a result of zero or less removes the entry.
        UpDateHunPo(SoulGenID, DataUtils.getSumOrJianInt(getHunPoNum(SoulGenID), changeCount, isjia));
    }

    // 查询魂魄数量
    public static int getHunPoNum(string SoulGenID)
    {
        // Missing keys read as 0, matching UpDateHunPo's removal of non-positive counts.
        if (DBData.Hunpo_Data_Dics.ContainsKey(SoulGenID))
        {
            return DBData.Hunpo_Data_Dics[SoulGenID];
        }
        return 0;
    }

    #endregion

}


/// <summary>
/// The equipment base table is cached in m_EquBaseInfo, while owned items, SuiPian counts and
/// DuanZao counts live on DBData.
/// </summary>
public class EquHelper
{


    //读取装备表
    private static Dictionary<string, EquInfo> m_EquBaseInfo = null;
    public static Dictionary<string, EquInfo> get_Base_EquDics()
    {

        // The table is loaded lazily on first use. Several accessors repeat this null check
        // because any of them may be called first.
        if (m_EquBaseInfo == null)
        {
            readText();
        }
        return m_EquBaseInfo;
    }




    //读取txt文件
    private static void readText()
    {
        StringReader sr = null;
        try
        {
            //打开文本读取器
            string blockString = Resources.Load<TextAsset>("S_Strings/GameEqu").text;
            sr = new StringReader(blockString);
            string curLine = null;

            // The dictionary is assigned before the loop, so a row that throws leaves a partial,
            // non-null table that later calls will not reload.
            m_EquBaseInfo = new Dictionary<string, EquInfo>();
            while ((curLine = sr.ReadLine()) != null)
            {
                //每一行为一个信息
                string[] curLineCoordinate = curLine.Split(new char[] { '_' });
                EquInfo equInfo = new EquInfo();

                equInfo.EquID = curLineCoordinate[0];//装备ID
                equInfo.EquName = curLineCoordinate[1];//装备名
                equInfo.EquType = curLineCoordinate[2];//装备类型
                equInfo.GEquLevel = curLineCoordinate[3];//装备基本等级
                equInfo.AttributeType = curLineCoordinate[4];//装备属性类型
                equInfo.Base_Attribute = curLineCoordinate[5];//装备属性值
                equInfo.AddAttributeType = curLineCoordinate[6];//装备附加属性类型
                equInfo.Base_AddAttribute = curLineCoordinate[7];//装备附加属性值
                equInfo.NuQiValue = curLineCoordinate[8];//装备怒气
                equInfo.EquDirections = curLineCoordinate[9];//基础装备描述
                equInfo.XGFNDirections = curLineCoordinate[10];//洗练，强化，附魔描述
                // EquNum is derived from the base level and attribute type, and
                // InsertValuesToEquDics later uses it as the per-level growth step.
                equInfo.EquNum = Utils.EquGrowNum(Utils.str2Int(equInfo.GEquLevel), Utils.str2Int(equInfo.AttributeType)) + "";

                equInfo.MenPaiType = curLineCoordinate[11];
                equInfo.fromPlace = curLineCoordinate[12];

                // Add throws on a repeated EquID.
                m_EquBaseInfo.Add(equInfo.EquID, equInfo);
            }
        }
        catch (IOException e)
        {
            // Only IOException is caught and logged. An IndexOutOfRangeException from a short row
            // or an ArgumentException from a duplicate ID still propagates, after the finally
            // block closes the reader.
            Debug.LogError(e.ToString());
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
    }


    //根据ID值获取装备Info对象
    public static EquInfo GetEquBaseByID(string ID)
    {
        if (m_EquBaseInfo == null)
        {
            readText();
        }
        // Reads this class's own cache, not DBData.Equ_Base_Dics, and throws KeyNotFoundException
        // for an unknown ID.
        return m_EquBaseInfo[ID];
    }

    // 根据装备基础Id获取基础装备信息
    public static EquInfo getBaseEquByEquId(string equId)
    {
        // Unlike GetEquBaseByID, this goes through DBData.Equ_Base_Dics and returns the result of
        // getCopyEqu on the entry.
        return DBData.Equ_Base_Dics[equId]. getCopyEqu();
    }


    //根据装备名称获取ID
    public static string GetEquIDByName(string name)
    {
        if (m_EquBaseInfo == null)
        {
            readText();
        }
        // The name match is exact and ordinal. The first match in enumeration order wins, and no
        // match gives string.Empty.
        foreach (KeyValuePair<string, EquInfo> item in m_EquBaseInfo)
        {
            if (item.Value.EquName == name)
            {
                return item.Value.EquID;
            }
        }
        return string.Empty;
    }

    #region 装备集合
        //套装表
        private static List<List<string>> m_EquTzList;
        //读取txt文件
        private static void readTextTz()
        {
            StringReader sr = null;
            try
            {
                //打开文本读取器
                string blockString = Resources.Load<TextAsset>("S_Strings/GameSuit").text;
                sr = new StringReader(blockString);
                string curLine = null;
                // Each GameSuit row becomes one list of the comma-separated equipment IDs in its
                // second field, and the other fields are ignored here.
                m_EquTzList = new List<List<string>>();
                while ((curLine = sr.ReadLine()) != null)
                {
                    //每一行为一个信息
                    string[] curLineCoordinate = curLine.Split(new char[] { '_' });
                    //装备ID
                    string[] curId=curLineCoordinate[1].Split(new char[] { ','});
                    List<string> thisIdTzList = new List<string>();
                    foreach(string item in curId)
                    {
                        thisIdTzList.Add(item);
                    }
                    m_EquTzList.Add(thisIdTzList);

                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }
        public static List<string> GetTZlistID(string ID)
        {
            if (m_EquTzList == null)
            {
                readTextTz();
            }
            // This scans suit lists in file order. For example, a row whose second field is
            // "101,102,103" makes ID "102" return the list [101, 102, 103], including "102"
            // itself.
            for (int i = 0; i < m_EquTzList.Count; i++)
            {
                for (int j = 0; j < m_EquTzList[i].Count; j++)
                {

                    if (ID == m_EquTzList[i][j])
                    {
                        return m_EquTzList[i];
                    }
                }

            }
            // null means the ID is in no suit.
            return null;
        }
        
    #endregion


    #region  装备methods

    // 设置 实际 装备数据
    public static void InsertValuesToEquDics(List<EquInfo> list, bool flag = true)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }

        Dictionary<string, EquInfo> result = new Dictionary<string, EquInfo>();

        Dictionary<string, EquInfo> base_equInfo = DBData.Equ_Base_Dics;
        // The base Dizi table is needed only to fill GenName for equipped items.
        Dictionary<string, Dizi> base_diziInfo = DBData.Dizi_Base_Dics;

        EquInfo baseEqu = null;
        foreach (EquInfo item in list)
        {
            // The indexer throws if an item's EquID is missing from DBData.Equ_Base_Dics.
            baseEqu = base_equInfo[item.EquID];
            item.EquName = baseEqu.EquName;
            item.EquType = baseEqu.EquType;
            item.GEquLevel = baseEqu.GEquLevel;
            item.AttributeType = baseEqu.AttributeType;
            item.Base_Attribute = baseEqu.Base_Attribute;
            item.AddAttributeType = baseEqu.AddAttributeType;
            item.Base_AddAttribute = baseEqu.Base_AddAttribute;
            item.EquDirections = baseEqu.EquDirections;
            item.XGFNDirections = baseEqu.XGFNDirections;
            item.MenPaiType = baseEqu.MenPaiType;
            item.fromPlace = baseEqu.fromPlace;

            item.EquNum = baseEqu.EquNum;

            // The price depends on the base level and the item's current EquLevel, so it is
            // recomputed every time owned data is inserted.
            item.EquPrice = Utils.GetEquInfoPrice(Utils.str2Int(item.GEquLevel), Utils.str2Int(item.EquLevel)).ToString();

            // A GenID that parses to 0 or less means not equipped, so GenName keeps whatever it
            // had.
            if (Utils.str2Int(item.GenID) > 0)
            {
                item.GenName = base_diziInfo[item.GenID].GenName;
            }

            // XilianAttribute is the part of Attribute beyond the base value plus level growth.
            // For example, Attribute 130, Base_Attribute 100, EquLevel 3 and EquNum 10 give 130 -
            // (100 + 2 * 10) = 10.
            item.XilianAttribute = Utils.str2Int(item.Attribute) - (Utils.str2Int(item.Base_Attribute) + (Utils.str2Int(item.EquLevel) - 1) * Utils.str2Int(item.EquNum));
            // With flag false, the items are still enriched in place, but nothing is collected and
            // DBData.Equ_Data_Dics is left unchanged.
            if (flag)
            {
                result.Add(item.ID, item);
            }
        }

        if (flag)
        {
            DBData.Equ_Data_Dics = result;
        }
    }


    // 获取装备数据 集合
    /// <param name="type">0：全部装备 ; 1：已装备</param>
    public static List<EquInfo> getDataEquList(int type = 0)
    {
        List<EquInfo> equlist = new List<EquInfo>();
        // When there is no owned equipment, the method returns an empty list and
        // ApplicationData.EquGeziNum keeps its previous value.
        if (DBData.Equ_Data_Dics.Count>0)
        {
            Dictionary<string, EquInfo>.ValueCollection equInfo = DBData.Equ_Data_Dics.Values;
            
            int number = 0;
            foreach (EquInfo item in equInfo) {
                switch (type) {
                    case 0:
                        equlist.Add(item);
                        break;
                    case 1:
                        if (Utils.str2Int(item.GenID) > 0) equlist.Add(item);
                        break;
                    default:
                        break;
                }
                // Unequipped items are counted regardless of type, so EquGeziNum is the number of
                // items whose GenID parses to exactly 0.
                if (Utils.str2Int(item.GenID) == 0)
                    number++;
            }
            ApplicationData.EquGeziNum = number + "";
        }
        


        return equlist;
    }


    // 增加
    public static void addEqu(EquInfo equ)
    {
        // Add throws on an existing ID.
        DBData.Equ_Data_Dics.Add(equ.ID, equ);
    }

    // 删除
    public static void deleteEquById(string id)
    {
        // Dictionary.Remove returns false for a missing key, so an unknown id is silently ignored.
        DBData.Equ_Data_Dics.Remove(id);
    }


    // 修改
    public static void upDateEqu(EquInfo equ)
    {
        // Inserts or overwrites by ID.
        DBData.Equ_Data_Dics[equ.ID] = equ;
    }

    // 设置弟子装备属性
    public static void setUpDiziEquValue(List<Dizi> upDiziList, List<EquInfo> list = null)
    {
        // Without a list, only items whose GenID parses above 0 are considered.
        if (list == null)
        {
            //获取已装备装备
            list = getDataEquList(1);
        }

        EquInfo _equInfo;
        foreach (Dizi dizi in upDiziList)
        {
            // Each Dizi gets a fresh array, so items previously in its slots are dropped.
            dizi.equInfo_arrs = new EquInfo[10];

            for (int i = 0; i < list.Count; i++)
            {
                _equInfo = list[i];
                // The match is on GenCodeID against the Dizi's owned ID, not its GenId. EquType
                // "3" goes into index 2, so EquType must parse to 1 through 10, and a later item
                // of the same type overwrites an earlier one.
                if (_equInfo.GenCodeID.Equals(dizi.ID))
                {
                    //根据装备类型进行装备
                    dizi.equInfo_arrs[Utils.str2Int(_equInfo.EquType) - 1] = _equInfo;
                }

            }
        }

    }

    // 设置弟子装备属性
    public static void setDiziEquarrs(Dizi dizi)
    {
        //获取已装备装备
        List<EquInfo> list = getDataEquList(1);

        // This matches setUpDiziEquValue for a single Dizi, always using the currently equipped
        // list.
        dizi.equInfo_arrs = new EquInfo[10];

        EquInfo _equInfo;
        for (int i = 0; i < list.Count; i++)
        {
            _equInfo = list[i];
            if (_equInfo.GenCodeID.Equals(dizi.ID))
            {
                //根据装备类型进行装备
                dizi.equInfo_arrs[Utils.str2Int(_equInfo.EquType) - 1] = _equInfo;
            }

        }

    }

    #endregion
    #region 套装

        //套装表
        internal static Dictionary<string, EquSuit> get_Base_SuitInfoDics()
        {

            // Unlike the other tables, this one is not cached, and every call reloads and reparses
            // GameSuit.
            Dictionary<string, EquSuit> suitDics = new Dictionary<string, EquSuit>();
            StringReader sr = null;
            try
            {
                //打开文本读取器
                string blockString = Resources.Load<TextAsset>("S_Strings/GameSuit").text;
                sr = new StringReader(blockString);
                string curLine = null;
                while ((curLine = sr.ReadLine()) != null)
                {
                    EquSuit _baseInfo = new EquSuit();
                    //每一行为一个信息
                    string[] infoArr = curLine.Split(new char[] { '_' });
                    _baseInfo.ID = infoArr[0];
                    _baseInfo.suit_idStr = infoArr[1];
                    _baseInfo.suitType = infoArr[2];
                    _baseInfo.addValue = infoArr[3];
                    _baseInfo.explain = infoArr[4];

                    // Keyed by the comma-joined ID string, the same field GetTZlistID splits. Add
                    // throws on a repeated key, and that exception is not caught below.
                    suitDics.Add(_baseInfo.suit_idStr, _baseInfo);

                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            return suitDics;
        }
    #endregion
    #region 装备碎片

    // 增加或修改装备碎片
    public static void UpDateEquSuiPian(string EquID, int num)
    {
        // This follows the same rule as UpDateHunPo: non-positive counts remove the key, positive
        // counts add or overwrite it.
        if (DBData.EquSuiPian_Data_Dics.ContainsKey(EquID))
        {
            if (num <= 0)
            {
                DBData.EquSuiPian_Data_Dics.Remove(EquID);
            }
            else
            {
                DBData.EquSuiPian_Data_Dics[EquID] = num;
            }

        }
        else if (num > 0)
        {
            DBData.EquSuiPian_Data_Dics.Add(EquID, num);
        }

    }

    public static void UpDateEquSuiPian(string EquID, string num)
    {
        // The string overload converts with Utils.str2Int and then applies the same rule.
        UpDateEquSuiPian(EquID, Utils.str2Int(num));
    }

    // 加减碎片数量
    public static void UpDateEquSuiPianByChangeNum(string EquID, int ChangeNum, bool IsJia = true)
    {
        // The new total comes from DataUtils.getSumOrJianInt applied to the current count, with a
        // missing key counting as 0.
        UpDateEquSuiPian(EquID, DataUtils.getSumOrJianInt(GetEquSuiPianNumByID(EquID), ChangeNum, IsJia));
    }

    public static void UpDateEquSuiPianByChangeNum(string EquID, string ChangeNum, bool IsJia = true)
    {
        UpDateEquSuiPian(EquID, DataUtils.getSumOrJianInt(GetEquSuiPianNumByID(EquID), Utils.str2Int(ChangeNum), IsJia));
    }

    // 获取装备碎片数量
    public static int GetEquSuiPianNumByID(string EquID)
    {
        int num = 0;

        // Absent IDs read as 0.
        if (DBData.EquSuiPian_Data_Dics.ContainsKey(EquID))
        {
            num = DBData.EquSuiPian_Data_Dics[EquID];
        }


        return num;
    }

    public static List<EquSuipianInfo> GetSuipianList()
    {
        List<EquSuipianInfo> listtest = new List<EquSuipianInfo>();
        Dictionary<string, int>.KeyCollection infoKey = DBData.EquSuiPian_Data_Dics.Keys;

        EquSuipianInfo sinfo;
        // One entry is built per stored SuiPian ID in the count dictionary's enumeration order.
        foreach(KeyValuePair<string,int> item in DBData.EquSuiPian_Data_Dics){
            sinfo = new EquSuipianInfo();
            sinfo.ID = item.Key;
            sinfo.num = item.Value;

            // Name, level and type come from the base table, and the indexer throws if a SuiPian
            // ID has no base equipment entry.
            EquInfo einfo = DBData.Equ_Base_Dics[sinfo.ID];

            sinfo.name = einfo.EquName;
            sinfo.glevel = einfo.GEquLevel;
            sinfo.EquType = einfo.EquType;
            listtest.Add(sinfo);
        }
        return listtest;
    }

    #endregion

    #region 装备锻造
        public static List<EquDuanZaoInfo> getDuanZaoList()
        {
            List<EquDuanZaoInfo> listtest = new List<EquDuanZaoInfo>();
            foreach (KeyValuePair<string, int> item in DBData.EquDuanZao_Data_Dics)
            {
                // The returned objects are the entries held in DBData.DuanZao_Dics with num set to
                // the owned count, not new objects, and an unknown key throws.
                EquDuanZaoInfo dzinfo = DBData.DuanZao_Dics[item.Key];
                dzinfo.num = item.Value;
                listtest.Add(dzinfo);
            }
            return listtest;
        }

        // 锻造表
        public static Dictionary<string, EquDuanZaoInfo> get_Base_DuanZaoInfoDics()
        {

            Dictionary<string, EquDuanZaoInfo> DuanZaoInfoDics = new Dictionary<string, EquDuanZaoInfo>();
            StringReader sr = null;
            try
            {
                //打开文本读取器
                string blockString = Resources.Load<TextAsset>("S_Strings/GameReel").text;
                sr = new StringReader(blockString);
                string curLine = null;
                while ((curLine = sr.ReadLine()) != null)
                {
                    EquDuanZaoInfo _DZBaseInfo = new EquDuanZaoInfo();
                    //每一行为一个信息
                    string[] infoArr = curLine.Split(new char[] { '_' });
                    // A GameReel row needs five '_' fields, and the fifth is split again on '#'.
                    _DZBaseInfo.ID = infoArr[0];
                    _DZBaseInfo.name = infoArr[1];
                    _DZBaseInfo.resultEquId = infoArr[2];
                    _DZBaseInfo.needEquId = infoArr[3];
                    // For example, "short#long" gives explain "short" and allexplain "long". A
                    // fifth field without '#' throws at the [1] index.
                    _DZBaseInfo.explain = infoArr[4].Split(new char[] { '#' })[0];
                    _DZBaseInfo.allexplain = infoArr[4].Split(new char[] { '#' })[1];

                    DuanZaoInfoDics.Add(_DZBaseInfo.ID, _DZBaseInfo);

                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            return DuanZaoInfoDics;
        }

        // 增加或修改锻造的数量
        public static void UpDateDuanZaoInfo(string id, string num)
        {
            // The string overload parses the count and then applies the same remove-or-store rule
            // as the int overload below.
            int numInt = Utils.str2Int(num);
            if (DBData.EquDuanZao_Data_Dics.ContainsKey(id))
            {
                if (numInt <= 0)
                {
                    DBData.EquDuanZao_Data_Dics.Remove(id);
                }
                else
                {
                    DBData.EquDuanZao_Data_Dics[id] = numInt;
                }

            }
            else if (numInt > 0)
            {
                DBData.EquDuanZao_Data_Dics.Add(id, numInt);
            }

        }
        public static void UpDateDuanZaoInfo(string id, int Goodsnum)
        {
            
            // A count of zero or less removes the ID, so stored DuanZao counts stay positive.
            if (DBData.EquDuanZao_Data_Dics.ContainsKey(id))
            {
                if (Goodsnum <= 0)
                {
                    DBData.EquDuanZao_Data_Dics.Remove(id);
                }
                else
                {
                    DBData.EquDuanZao_Data_Dics[id] = Goodsnum;
                }

            }
            else if (Goodsnum > 0)
            {
                DBData.EquDuanZao_Data_Dics.Add(id, Goodsnum);
            }

        }

        // 获取锻造数量
        public static int GetEquDZTNumByID(string EquDZTID)
        {
            int num = 0;

            if (DBData.EquDuanZao_Data_Dics.ContainsKey(EquDZTID))
            {
                num = DBData.EquDuanZao_Data_Dics[EquDZTID];
            }


            return num;
        }

        // 加减锻造数量
        public static void UpDateEquDZTByChangeNum(string EquID, int ChangeNum, bool IsJia = true)
        {
            // The int result selects the int overload of UpDateDuanZaoInfo.
            UpDateDuanZaoInfo(EquID, DataUtils.getSumOrJianInt(GetEquDZTNumByID(EquID), ChangeNum, IsJia));
        }

        // 加减锻造数量
        public static void UpDateEquDZTByChangeNum(string EquID, string ChangeNum, bool IsJia = true)
        {
            UpDateDuanZaoInfo(EquID, DataUtils.getSumOrJianInt(GetEquDZTNumByID(EquID), Utils.str2Int(ChangeNum), IsJia));
        }

    #endregion

}



public class FoeHelper
{

    //根据ID值获取Foe对象
    private static Dictionary<string, FoeInfo> m_baseFoeInfo;
    public static Dictionary<string, FoeInfo> get_Base_FoeInfoDics()
    {
        // The foe table is loaded lazily and cached in m_baseFoeInfo.
        if (m_baseFoeInfo == null)
        {
            readText();
        }
        return m_baseFoeInfo;
    }


    //读取txt文件
    private static void readText()
    {
        StringReader sr = null;
        try
        {
            //打开文本读取器
            string blockString = Resources.Load<TextAsset>("S_Strings/GameFoeInfo").text;
            sr = new StringReader(blockString);
            string curLine = null;

            m_baseFoeInfo = new Dictionary<string, FoeInfo>();
            while ((curLine = sr.ReadLine()) != null)
            {
                //每一行为一个信息
                string[] curLineCoordinate = curLine.Split(new char[] { '_' });
                FoeInfo foeInfo = new FoeInfo();

                // Only fields 0, 1, 10 and 11 of each row are read. Rows need at least 12 fields,
                // and Add throws on a repeated FoeID.
                foeInfo.FoeID = curLineCoordinate[0];
                foeInfo.FoeName = curLineCoordinate[1];
                foeInfo.ImageID = curLineCoordinate[10];

                foeInfo.rank = curLineCoordinate[11];

                m_baseFoeInfo.Add(foeInfo.FoeID, foeInfo);
            }
        }
        catch (IOException e)
        {
            Debug.LogError(e.ToString());
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
    }
    /*************-----------小怪------------***************/
    private static Dictionary<string, List<FoeInSmallInfo>> FoeInSmallDics = null;
    public static Dictionary<string, List<FoeInSmallInfo>> get_FoeInSmallDics()
    {

        // Lazily built and then cached, like the other tables.
        if (FoeInSmallDics == null)
        {
            readfoeText();
        }
        return FoeInSmallDics;
    }
    //读取txt文件
    private static void readfoeText()
    {
        StringReader sr = null;
        try
        {
            //打开文本读取器
            string blockString = Resources.Load<TextAsset>("S_Strings/FoeInSmallBarrier").text;
            sr = new StringReader(blockString);
            string curLine = null;
            // Rows are grouped by SmallBarrierID, and each group keeps file order.
            FoeInSmallDics = new Dictionary<string, List<FoeInSmallInfo>>();
            while ((curLine = sr.ReadLine()) != null)
            {
                //每一行为一个信息
                string[] curLineCoordinate = curLine.Split(new char[] { '_' });
                FoeInSmallInfo foeInfo = new FoeInSmallInfo();
                foeInfo.id = curLineCoordinate[0];
                foeInfo.foeId = curLineCoordinate[1];
                foeInfo.SmallBarrierID = curLineCoordinate[2];
                // Orders below 10 get a "1" prefix, so "3" becomes "13" while "12" stays "12".
                foeInfo.OrderNum = Utils.str2Int(curLineCoordinate[3]) < 10 ? "1" + curLineCoordinate[3] : curLineCoordinate[3];
                foeInfo.IsBoss = curLineCoordinate[4];
                foeInfo.IsBigPic = curLineCoordinate[5];
                // The foe ID is joined with the last digit of the raw order. For example, foe
                // "205" with order "3" gives "2053", and with order "12" gives "2052".
                foeInfo.pkArrayId = curLineCoordinate[1] + (Utils.str2Int(curLineCoordinate[3]) % 10);
                // The group list is created on the first row seen for a SmallBarrierID.
                if (!FoeInSmallDics.ContainsKey(foeInfo.SmallBarrierID))
                {
                    FoeInSmallDics.Add(foeInfo.SmallBarrierID,new List<FoeInSmallInfo>());
                }
                FoeInSmallDics[foeInfo.SmallBarrierID].Add(foeInfo);
            }
        }
        catch (IOException e)
        {
            Debug.LogError(e.ToString());
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
    }

}
/***********小怪信息class*************/
public class FoeInSmallInfo
{
    /// <summary>
    /// Every field is filled only by FoeHelper.readfoeText, from one FoeInSmallBarrier row.
    /// </summary>
    public string id;
    public string foeId;
    public string pkArrayId;
    public string SmallBarrierID;
    /// <summary>
    /// Holds the order after readfoeText prefixes values below 10 with "1", not the raw column.
    /// </summary>
    public string OrderNum;
    public string IsBoss;
    public string IsBigPic;
}
