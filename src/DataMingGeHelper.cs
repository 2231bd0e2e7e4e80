/*
 * Loads the mingge base table from a text resource and manages the player's mingge entries held in
 * DBData.Mingge_Data_Dics. The base table is parsed once into a static cache by whichever runs
 * first, the property or the ID lookup. Player entries are replaced by InsertValuesToMinggeDics
 * and then edited by the add and delete methods. The set-up methods read them back and place each
 * equipped entry into a disciple's eight-slot array by its Place value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DataMingGeHelper
{

    public Dictionary<string,MingGeInfo> getMinggeDics
    {
        get
        {
            if (mBasisMinggeInfo == null) readText();

            return mBasisMinggeInfo;
        }
    }
    private static Dictionary<string, MingGeInfo> mBasisMinggeInfo = null;

    private static void readText()
    {
        StringReader reader = null;
        try
        {
            // The dictionary is assigned before parsing starts, so a failure part way leaves a
            // partly filled cache that later calls do not reload.
            UnityEngine.TextAsset txt = Resources.Load<TextAsset>("S_Strings/GameKismet");
            string binStr = txt.text;

            reader = new StringReader(binStr);
            string line = null;

            mBasisMinggeInfo = new Dictionary<string,MingGeInfo>();

            while ((line = reader.ReadLine()) != null)
            {
                // Each line needs at least five underscore-separated fields and a unique first
                // field, which becomes the key; for example "a_b_c_d_e" gives ID a, name b, level
                // c, type d and value e.
                string[] minggev_arr = line.Split(new char[] { '_' });

                MingGeInfo bg = new MingGeInfo();
                bg.KismetID = minggev_arr[0];
                bg.KismetName = minggev_arr[1];
                bg.KismetLV = minggev_arr[2];
                bg.KismetType = minggev_arr[3];
                bg.KismetValue = minggev_arr[4];

                mBasisMinggeInfo.Add(bg.KismetID, bg);
            }
        }
        catch (IOException ex)
        {
            Debug.LogError(ex.ToString());
        }
        finally
        {
            if (reader != null)
                reader.Close();
        }
    }
    public static MingGeInfo GetMinggeBasisByID(string ID)
    {
        if (mBasisMinggeInfo == null) readText();
        // An unknown ID throws KeyNotFoundException rather than returning null.
        return mBasisMinggeInfo[ID];
    }

    /// <summary>
    /// 将表里面的数据插入到已有人物的Dics里
    /// </summary>
    /// <param name="list">The list.</param>
    public static void InsertValuesToMinggeDics(List<MingGeInfo> list,bool flag=true)
    {
        // A null or empty list leaves the current player data as it is instead of clearing it.
        if (list == null || list.Count == 0)
        {
            return;
        }

        var dics = new Dictionary<string, MingGeInfo>();
        foreach (MingGeInfo mgo in list)
        {
            dics.Add(mgo.ID, mgo);
        }
        if (flag)
        {
            DBData.Mingge_Data_Dics = dics;
        }



    }
    /// <summary>
    /// 取出所有明格
    /// </summary>
    /// <returns></returns>
    public static List<MingGeInfo> getMinggeList(int type=0)//0取出所有明格 1取已经镶嵌的
    {
        List<MingGeInfo> mggl = new List<MingGeInfo>();

        foreach(KeyValuePair<string,MingGeInfo> kv in DBData.Mingge_Data_Dics)
        {
            switch (type)
            {
                case 0:
                    mggl.Add(kv.Value);
                    break;
                case 1:
                    // Type 1 keeps only entries with a positive Place, the same test the slot
                    // methods use; any other type besides 0 returns an empty list.
                    if (kv.Value.Place > 0)
                    {
                        mggl.Add(kv.Value);
                    }
                    break;
                default:
                    break;
            }
        }

        return mggl;
    }

    public static void deleteMinggeByID(string ID)
    {
        DBData.Mingge_Data_Dics.Remove(ID);
    }
    public static void deletesMinggeByID(List<string> IDS)
    {
        foreach (string id in IDS)
        {
            DBData.Mingge_Data_Dics.Remove(id);
        }
    }

    public static void addMingge(MingGeInfo mgi)
    {
        // Add throws on a duplicate ID, and addMinggeRange stops at the first duplicate with the
        // earlier items kept.
        DBData.Mingge_Data_Dics.Add(mgi.ID, mgi);
    }
    public static void addMinggeRange(List<MingGeInfo> mgiList)
    {
        foreach (MingGeInfo mginfo in mgiList)
        {
            DBData.Mingge_Data_Dics.Add(mginfo.ID,mginfo);
        }
    }


    /// <summary>
    /// 设置弟子的明格信息
    /// </summary>
    /// <param name="dizi"></param>
    public static void setDiziMinggearrs(Dizi dizi)
    {
        var MGIList = DBData.Mingge_Data_Dics.Values;
        // Slots are indexed by Place minus one, so Place must be 1 to 8; Place 3 lands at index 2,
        // and a later entry with the same Place overwrites an earlier one.
        MingGeInfo[] arr = new MingGeInfo[8];

        foreach (MingGeInfo mgi in MGIList)
        {
            if (mgi.Place>0 && mgi.GenCodeID!=null && mgi.GenCodeID.Equals(dizi.ID))
            {
                arr[mgi.Place - 1] = mgi;
            }
        }

        dizi.minggeInfo_arrs = arr;
    }

    /// <summary>
    /// 给上阵的弟子设置明格数据
    /// </summary>
    /// <param name="upDiziList"></param>
    /// <param name="list"></param>
    public static void setUpDiziMinggeValue(List<Dizi> upDiziList, List<MingGeInfo> list=null)
    {
        if (list == null)
        {
            // By default only entries with a positive Place are used; a caller-supplied list is
            // not filtered, so each entry's Place must already be between 1 and 8.
            list = getMinggeList(1);
        }

        foreach (Dizi item in upDiziList)
        {
            // Every listed disciple gets a fresh empty array first, so slots from an earlier call
            // never linger.
            item.minggeInfo_arrs = new MingGeInfo[8];
        }

        foreach (MingGeInfo item in list)
        {
            foreach(Dizi di in upDiziList)
            {
                if (item.GenCodeID != null && item.GenCodeID.Equals(di.ID))
                {
                    di.minggeInfo_arrs[item.Place - 1] = item;
                }
            }
        }
    }
}
