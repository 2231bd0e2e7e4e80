/*
 * Maps the server's group result list into one MenpaiInfo by fixed positions, returning null
 * unless the list is non-empty and its first entry is "1". Entry 21 is a comma list of extra
 * flags. Several of those flags are "time#count" pairs whose count is kept only when the stored
 * time falls on the same day as the server time in entry 24, and is otherwise reset to 0. Entries
 * from 25 on are read only in longer lists. The static isSetName flag lets the first parse that
 * completes the extended block also rename the role's base record and set MeiPaiName.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// 宗派对象解析器 
/// </summary>
public class MenPaiInfoHandler {
    /// <summary>
    /// Static, so the rename below happens once per process rather than once per call.
    /// </summary>
    private static bool isSetName = false;
    /// <summary>
    /// Set from the role's base name minus its last character on the first extended parse; it stays
    /// null until then.
    /// </summary>
    public static string MeiPaiName
    { get; set; }
    public MenPaiInfoHandler() { 
    
    }
    /// <summary>
    /// 转化为MenpaiInfo对象
    /// </summary>
    /// <param name="infos"></param>
    /// <returns></returns>
    public static MenpaiInfo getMenpaiInfo(List<string> infos)
    {

        // Declared outside the try so the catch path returns whatever was filled before an
        // exception. That result is a partly populated object, not null.
        MenpaiInfo info = null;
        try
        {
            if (infos.Count > 0 && infos[0].Equals("1"))
            {
                info = new MenpaiInfo();
                info.groupId = infos[2];
                info.roleId = infos[3];
                // A null entry becomes an empty string; the other fields are taken as they are.
                info.groupName = infos[4] != null ? infos[4] : string.Empty;
                info.groupDegree = infos[5];
                info.groupVip = infos[6];
                info.groupNowWeiwang = infos[7];
                info.groupAllWeiwang = infos[8];
                info.groupYuanbao = infos[9];
                info.groupYinliang = infos[10];
                info.groupTili = infos[11];
                info.maxgroupTili = infos[12];
                info.groupYuanqi = infos[13];
                info.maxgroupYuanqi = infos[14];
                info.all_price = infos[15];
                info.shengjie_dan = infos[16];
                info.xlshiCount = infos[17];

                info.labashu = Utils.str2Int(infos[18]);//拉霸次数
                info.allTiLiTime = infos[19];//体力最大恢复时间
                info.allYuanQiTime = infos[20];//元气恢复时间


                info.isShouchong = infos[22];
                info.chuangShuNum = infos[23];

                info.severNowTime = infos[24];

                // Captured at parse time so this Unity clock reading corresponds to the server
                // time just stored.
                info.realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;

                // Entry 21 splits on ','. Index 0 exists after any Split, but later indices are
                // checked against Length before use.
                string[] datas = infos[21].Split(',');
                info.isNeedYindao = Utils.str2Int(datas[0]);
                // Only an exact "1" at index 4 counts as true; a missing index gives false.
                info.IsNeiDan_HaveTishi = datas.Length > 4 ? datas[4].Equals("1") : false; //内丹 是否有可提升的属性
                // A missing index 5, or a value that converts to 0, gives 1. For example "3" gives
                // 3 and "0" gives 1.
                info.haveOpenCZLibaoCount = datas.Length > 5 ? Utils.str2Int(datas[5]) == 0 ? 1 : Utils.str2Int(datas[5]) : 1;

                if (datas.Length > 6)
                {
                    // Example "T#2": zhuishanTime becomes "T", and the count is 2 only if T and
                    // severNowTime map to the same day string; otherwise it is 0.
                    if (datas[6].Contains("#"))
                    {
                        info.zhuishanTime = datas[6].Split('#')[0];
                        //判定今天是第几次
                        string oldtime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.zhuishanTime) - 18000) * 1000);
                        // Both times get the same 18000 subtracted, and the result is multiplied
                        // by 1000 before conversion. Only the resulting day strings are compared,
                        // not the raw values.
                        string nowTime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.severNowTime) - 18000) * 1000);

                        if (oldtime.Equals(nowTime))
                        {
                            info.zhuishacishu = Utils.str2Int(datas[6].Split('#')[1]);
                        }
                        else
                        {
                            info.zhuishacishu = 0;  //记录第几次搜山
                        }
                    }
                    else
                    {
                        // Without '#', or without index 6, the count is 0 and zhuishanTime is left
                        // unset.
                        info.zhuishacishu = 0;  //记录第几次搜山
                    }
                }
                else
                {
                    info.zhuishacishu = 0;  //记录第几次搜山
                }

                if (datas.Length > 7)
                {
                    // Applies the same time#count rule as index 6, here to index 7 for pantaoTime
                    // and pantaocishu.
                    if (datas[7].Contains("#"))
                    {
                        info.pantaoTime = datas[7].Split('#')[0];
                        string oldtime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.pantaoTime) - 18000) * 1000);
                        string nowTime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.severNowTime) - 18000) * 1000);

                        if (oldtime.Equals(nowTime))
                        {
                            info.pantaocishu = Utils.str2Int(datas[7].Split('#')[1]);
                        }
                        else
                        {
                            info.pantaocishu = 0; //记录第几次偷桃
                        }
                    }
                    else
                    {
                        info.pantaocishu = 0; //记录第几次偷桃
                    }
                }
                else
                {
                    info.pantaocishu = 0; //记录第几次偷桃
                }
                if (datas.Length > 8)
                {
                    // Index 8 is kept raw here and also copied to ZhenMoSaveStr below, so both
                    // fields hold the same string.
                    info.QiRiLoginStr = datas[8];
                    if (datas[8].Contains("#"))
                    {
                        string oldtime = datas[8].Split('#')[0];
                        string old = Utils.getRiQiByMillisecond((Utils.getMiaoTime(oldtime) 
                            - 18000) * 1000);
                        string nowTime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.severNowTime) - 18000) * 1000);
                        
                        if (old.Equals(nowTime))
                        {
                            // True only when the day matches and the part after '#' is exactly
                            // "1".
                            info.IsTodayQianDao = datas[8].Split('#')[1] == "1";
                        }
                        else
                        {
                            info.IsTodayQianDao = false;
                        }
                    }
                    else
                    {
                        info.IsTodayQianDao = false;
                    }
                }
                else
                {
                    info.IsTodayQianDao = false;
                }
                if (datas.Length > 8)
                {
                    info.ZhenMoSaveStr = datas[8];
                }
                if (datas.Length > 9)
                {
                    // Index 9 is stored as given, with no day check.
                    info.jingjiTime = datas[9];
                }
                if (datas.Length > 10)
                {
                    // Indexes 10, 11 and 12 repeat the time#count rule for chuancheng, xianren and
                    // shenmo.
                    if (datas[10].Contains("#"))
                    {
                        info.chuanchengTime = datas[10].Split('#')[0];
                        string oldtime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.chuanchengTime) - 18000) * 1000);
                        string nowTime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.severNowTime) - 18000) * 1000);

                        if (oldtime.Equals(nowTime))
                        {
                            info.chuanchengcishu = Utils.str2Int(datas[10].Split('#')[1]);
                        }
                        else
                        {
                            info.chuanchengcishu = 0; //记录第几次传承
                        }
                    }
                    else
                    {
                        info.chuanchengcishu = 0; //记录第几次传承
                    }
                }
                else
                {
                    info.chuanchengcishu = 0; //记录第几次传承
                }
                if (datas.Length > 11)
                {
                    if (datas[11].Contains("#"))
                    {
                        info.xianrenTime = datas[11].Split('#')[0];
                        string oldtime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.xianrenTime) - 18000) * 1000);
                        string nowTime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.severNowTime) - 18000) * 1000);

                        if (oldtime.Equals(nowTime))
                        {
                            info.xianrencishu = Utils.str2Int(datas[11].Split('#')[1]);
                        }
                        else
                        {
                            info.xianrencishu = 0; //记录第几次仙人岛
                        }
                    }
                    else
                    {
                        info.xianrencishu = 0; //记录第几次仙人岛
                    }
                }
                else
                {
                    info.xianrencishu = 0; //记录第几次仙人岛
                }

                if (datas.Length > 12)
                {
                    if (datas[12].Contains("#"))
                    {
                        info.shenmoTime = datas[12].Split('#')[0];
                        string oldtime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.shenmoTime) - 18000) * 1000);
                        string nowTime = Utils.getRiQiByMillisecond((Utils.getMiaoTime(info.severNowTime) - 18000) * 1000);

                        if (oldtime.Equals(nowTime))
                        {
                            info.shenmocishu = Utils.str2Int(datas[12].Split('#')[1]);
                        }
                        else
                        {
                            info.shenmocishu = 0; //记录第几次深墨洞
                        }
                    }
                    else
                    {
                        info.shenmocishu = 0; //记录第几次深墨洞
                    }
                }
                else
                {
                    info.shenmocishu = 0; //记录第几次深墨洞
                }
                // The extended block is read only when more than 25 fields are present. It still
                // indexes up to 58 even though 43 and 60 are checked separately.
                if (infos.Count > 25)
                {
                    //mac地址
                    ApplicationData.MacAddress = infos[25];
                    // Entries 26 to 42 follow in fixed order. The str2Int fields are converted
                    // through Utils, and the rest are stored as strings.
                    info.Growstage = infos[26];
                    info.roleGenId = infos[27];
                    info.addNewGenStr = infos[28];
                    info.pinheGenCount = Utils.str2Int(infos[29]);
                    info.pinheEquCount = Utils.str2Int(infos[30]);
                    info.jingliGetCount = Utils.str2Int(infos[31]);
                    info.taskGetCount = Utils.str2Int(infos[32]);
                    //获得装备
                    info.addNewEquStr = infos[33];
                    //技能
                    info.jiNengDianCount = Utils.str2Int(infos[34]);
                    info.jiNengDianHuifuTime = infos[35];
                    info.jiNengDianBuyCount = Utils.str2Int(infos[36]);

                    info.lastshouTuTime = infos[37];
                    info.shimenKeLingqu = Utils.str2Int(infos[38]);

                    info.kewudaoGenCodeIdStr = infos[39];
                    info.keshangZhenCount = Utils.str2Int(infos[40]);

                    info.jingjiKeLingjiang = Utils.str2Int(infos[41]);

                    info.RenmenGenIds = infos[42];

                    if (infos.Count > 43)
                    {
                        info.GenRank = infos[43];
                    }

                    //签到提醒
                    info.qiandaoTishi = infos[44];

                    info.lastshouTuTime_Yin = infos[45];
                    info.LastMianFeiCount = Utils.str2Int(infos[46]);
                    //成长考核奖励
                    info.shimenKeGrowLingqu = Utils.str2Int(infos[47]);

                    //月卡相关
                    info.IsBuyYueKa = !infos[48].Equals("0");
                    // IsBuyYueKa and IsLingYueKa treat every value except "0" as true, while
                    // haveReviewJiangli needs exactly "1".
                    info.IsLingYueKa = !infos[49].Equals("0");
                    info.lastYueKaDayCount = Utils.str2Int(infos[50]);
                    info.haveReviewJiangli = infos[51].Equals("1");
                    info.putongGuankaJindu = Utils.str2Int(infos[52]);
                    // "0" leaves JingYingJinDuDics as it was. Any other value clears the
                    // dictionary and refills it from ';'-separated "key,value" pairs, with each
                    // value prefixed by "1": for example "3,5;4,2" gives {"3":"15","4":"12"}.
                    if (!infos[53].Equals("0"))
                    {
                        info.JingYingJinDuDics.Clear();
                        string[] jindustrs = infos[53].Split(';');
                        foreach (var item in jindustrs)
                        {
                            // A repeated key makes Add throw, and a pair without ',' makes index 1
                            // throw; either one ends in the catch below.
                            info.JingYingJinDuDics.Add(item.Split(',')[0], "1"+item.Split(',')[1]);
                        }
                    }
                    info.HeiShiOpenLastTime = Utils.str2Int(infos[54]);

                    //筹钱消耗物品是否为金币
                    info.IsShouChouUseGold = infos[55].Equals("1");

                    info.zongPaiMingCheng = infos[56];
                    info.zongPaiID = infos[57];
                    info.userOnlyID = infos[58];
                    // infos[60] requires at least 61 entries, hence the stricter check for these
                    // two fields.
                    if (infos.Count > 60)
                    {
                        info.vipboxLevel = infos[59];
                        info.shouchongGoods = infos[60];
                    }
                    // Runs on the first call that gets this far. MeiPaiName takes the base GenName
                    // for roleGenId without its last character (for example "ABC" gives "AB").
                    // Then that base record's GenName is replaced by the group name in entry 4.
                    if (!isSetName)
                    { 
                        // An unknown roleGenId throws KeyNotFoundException, and an empty GenName
                        // makes Substring throw. In both cases isSetName stays false, so a later
                        // call tries again.
                        string meipainame=  DBData.Dizi_Base_Dics[info.roleGenId].GenName;
                        MeiPaiName = meipainame.Substring(0,meipainame.Length-1);
                        DBData.Dizi_Base_Dics[info.roleGenId].GenName = infos[4];
                        isSetName = true;
                    }

                }
            }
            return info;
        }
        catch (Exception ex)
        {
            // Exceptions are logged as warnings rather than rethrown, so callers see no error,
            // only the partial info.
            LogUtils.LogWarning("Exception==>" + ex.ToString());
        }
        return info;
    }
}
