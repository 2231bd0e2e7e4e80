using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 宗派(门派)信息: the player's account data, filled by MenPaiInfoHandler.getMenpaiInfo from the
/// group reply. Numbers the server sends as text stay strings, as the handler stores them.
/// </summary>
public class MenpaiInfo
{
    public string groupId;
    public string roleId;
    public string groupName;
    /// <summary>等级</summary>
    public string groupDegree;
    public string groupVip;
    /// <summary>威望 (experience): current and total for the level.</summary>
    public string groupNowWeiwang;
    public string groupAllWeiwang;
    /// <summary>灵石/元宝</summary>
    public string groupYuanbao;
    /// <summary>银两</summary>
    public string groupYinliang;
    public string groupTili;
    public string maxgroupTili;
    public string groupYuanqi;
    public string maxgroupYuanqi;
    public string all_price;
    public string shengjie_dan;
    public string xlshiCount;
    /// <summary>拉霸次数</summary>
    public int labashu;
    /// <summary>体力最大恢复时间</summary>
    public string allTiLiTime;
    /// <summary>元气恢复时间</summary>
    public string allYuanQiTime;
    public string isShouchong;
    public string chuangShuNum;
    /// <summary>Server time of the reply, "yyyy-MM-dd HH:mm:ss".</summary>
    public string severNowTime;
    /// <summary>Time.realtimeSinceStartup when severNowTime was read.</summary>
    public float realtimeSinceStartup;

    // Packed state (reply index 21, sent back by zhiYinSendStr).
    /// <summary>新手引导 step; -1 once the guide is over.</summary>
    public int isNeedYindao;
    /// <summary>The hero rank-up guide has been shown.</summary>
    public bool IsRenWuSJ_HaveTishi;
    /// <summary>内丹 是否有可提升的属性 (the inner-pill guide has been shown).</summary>
    public bool IsNeiDan_HaveTishi;
    public int haveOpenCZLibaoCount = 1;
    /// <summary>搜山: last win time and today's count.</summary>
    public string zhuishanTime;
    public int zhuishacishu;
    /// <summary>偷桃: last win time and today's count.</summary>
    public string pantaoTime;
    public int pantaocishu;
    /// <summary>七日登录 "time#flag"; the same slot is kept as ZhenMoSaveStr.</summary>
    public string QiRiLoginStr;
    public bool IsTodayQianDao;
    public string ZhenMoSaveStr;
    /// <summary>竞技场 last fight time.</summary>
    public string jingjiTime;
    /// <summary>传承之地 / 仙人洞府 / 神魔战场: last win time and today's count.</summary>
    public string chuanchengTime;
    public int chuanchengcishu;
    public string xianrenTime;
    public int xianrencishu;
    public string shenmoTime;
    public int shenmocishu;

    // Extended block (reply index 25 on).
    public string Growstage;
    /// <summary>The leading hero's GenId.</summary>
    public string roleGenId;
    /// <summary>New heroes not yet seen, "0" when none.</summary>
    public string addNewGenStr;
    public int pinheGenCount;
    public int pinheEquCount;
    public int jingliGetCount;
    public int taskGetCount;
    /// <summary>New equipment not yet seen, "0" when none.</summary>
    public string addNewEquStr;
    /// <summary>技能点</summary>
    public int jiNengDianCount;
    public string jiNengDianHuifuTime;
    public int jiNengDianBuyCount;
    /// <summary>Last free premium (灵石) and silver (银两) recruit times.</summary>
    public string lastshouTuTime;
    public string lastshouTuTime_Yin;
    public int shimenKeLingqu;
    /// <summary>Heroes that can rank up, "0" when none.</summary>
    public string kewudaoGenCodeIdStr;
    public int keshangZhenCount;
    public int jingjiKeLingjiang;
    public string RenmenGenIds;
    public string GenRank;
    /// <summary>签到提醒, "0" when a check-in is due.</summary>
    public string qiandaoTishi;
    /// <summary>Free silver recruits left today.</summary>
    public int LastMianFeiCount;
    /// <summary>成长考核奖励</summary>
    public int shimenKeGrowLingqu;
    /// <summary>月卡</summary>
    public bool IsBuyYueKa;
    public bool IsLingYueKa;
    public int lastYueKaDayCount;
    public bool haveReviewJiangli;
    /// <summary>普通关卡进度 (stage ID).</summary>
    public int putongGuankaJindu;
    /// <summary>精英关卡进度 by chapter ID (values are "1" + stage ID).</summary>
    public Dictionary<string, string> JingYingJinDuDics = new Dictionary<string, string>();
    /// <summary>黑市 seconds left.</summary>
    public int HeiShiOpenLastTime;
    /// <summary>筹钱消耗物品是否为金币</summary>
    public bool IsShouChouUseGold;
    public string zongPaiMingCheng;
    public string zongPaiID;
    public string userOnlyID;
    public string vipboxLevel;
    public string shouchongGoods;

    /// <summary>Recruit cooldowns in seconds (silver, premium), plus the 30 s margin the shop adds.</summary>
    private const long YinCoolDown = 600 + 30;
    private const long GoldCoolDown = 172800 + 30;

    public MenpaiInfo()
    {
    }

    /// <summary>
    /// Account known only by its group ID, until the group reply has been read.
    /// </summary>
    public MenpaiInfo(string groupId)
    {
        this.groupId = groupId;
    }

    /// <summary>
    /// The packed state (reply index 21) as it stands now, for the 指引 request (3, 14): the guide
    /// step, flags, and each daily activity as "time#count", ',' separated, in the slots the
    /// handler reads them from. Slots 1 and 2 are not known to the client and are sent as "0".
    /// </summary>
    public string zhiYinSendStr
    {
        get
        {
            string[] slots = new string[13];
            slots[0] = isNeedYindao.ToString();
            slots[1] = "0";
            slots[2] = "0";
            slots[3] = IsRenWuSJ_HaveTishi ? "1" : "0";
            slots[4] = IsNeiDan_HaveTishi ? "1" : "0";
            slots[5] = haveOpenCZLibaoCount.ToString();
            slots[6] = timeAndCount(zhuishanTime, zhuishacishu);
            slots[7] = timeAndCount(pantaoTime, pantaocishu);
            slots[8] = orZero(QiRiLoginStr != null ? QiRiLoginStr : ZhenMoSaveStr);
            slots[9] = orZero(jingjiTime);
            slots[10] = timeAndCount(chuanchengTime, chuanchengcishu);
            slots[11] = timeAndCount(xianrenTime, xianrencishu);
            slots[12] = timeAndCount(shenmoTime, shenmocishu);
            return string.Join(",", slots);
        }
    }

    /// <summary>
    /// A free recruit is waiting: the silver one (cooled down and free draws left today) or the
    /// premium one (cooled down). Server time now is severNowTime plus the real time since it was
    /// read. False while the times are unknown.
    /// </summary>
    public bool IsKaiBaoXiangTishi
    {
        get
        {
            long serverTime;
            if (!tryParseSeconds(severNowTime, out serverTime))
            {
                return false;
            }
            long now = serverTime + (long)(Time.realtimeSinceStartup - realtimeSinceStartup);
            if (LastMianFeiCount > 0 && isCooledDown(lastshouTuTime_Yin, now, YinCoolDown))
            {
                return true;
            }
            return isCooledDown(lastshouTuTime, now, GoldCoolDown);
        }
    }

    /// <summary>"#" means never used; an unknown time counts as not cooled down.</summary>
    private static bool isCooledDown(string lastTime, long now, long coolDown)
    {
        if (lastTime == null)
        {
            return false;
        }
        if (lastTime.Trim().Equals("#"))
        {
            return true;
        }
        long last;
        return tryParseSeconds(lastTime, out last) && now - last >= coolDown;
    }

    /// <summary>Seconds of a "yyyy-MM-dd HH:mm:ss" time ('/' also accepted between date parts).</summary>
    private static bool tryParseSeconds(string time, out long seconds)
    {
        seconds = 0;
        if (time == null)
        {
            return false;
        }
        DateTime dt;
        if (DateTime.TryParse(time.Trim().Replace("/", "-"), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
        {
            seconds = dt.Ticks / 10000000;
            return true;
        }
        return false;
    }

    private static string timeAndCount(string time, int count)
    {
        if (time == null || time.Length == 0 || time.Equals("0"))
        {
            return "0";
        }
        return time + "#" + count;
    }

    private static string orZero(string str)
    {
        return str == null || str.Length == 0 ? "0" : str;
    }
}
