/*
 * Static helpers for a Unity game client. They turn server time strings into seconds counted from
 * DateTime's year-one epoch and back, map levels to experience thresholds through fixed tables,
 * and rebuild a Dizi's stats. Experience gain goes through addMenpaiExp or addExpDizi, which walk
 * thresholds from ZhuJiaoNextEXP or HeroNextEXP and then call setDiziNewValue. That method
 * rebuilds stats from base values, growth stages, equipment, suits and mingge entries, and can
 * persist them. GetOrAddCommonInfo turns an id into an item object by numeric range and can add it
 * to inventory. Most numbers travel as strings read through str2Int, which turns bad input into 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Holds only static members. It reads and writes shared game state in ApplicationData.MenPaiInfo
/// and the DBData dictionaries, so calls have side effects beyond their return values.
/// </summary>
public class Utils
{
	/// <summary>
	/// Eight labels read by getWgType, where skill type "1" maps to index 0 and "8" to index 7.
	/// </summary>
	private static String[] skill_type_arrs = { "单体攻击", "群体攻击", "BUFF技能", "后排攻击", "竖排攻击", "前排攻击", "单体治疗", "群体治疗" };

    /// <summary>
    /// Per-level experience needed to reach the next level. Index 0 is level 1, and the table
    /// covers levels 1–100. HeroNextEXP reads it, so level 1 needs 250 and level 10 needs 1800.
    /// </summary>
    private static int[] GenNextExp = new int[] { 250, 300, 400, 600, 800, 1000, 1300, 1500, 1800, 1800, //01-10
            2100, 2200, 2200, 2300, 2400, 2700, 2800, 2900, 2900, 3000, //11-20
            3100, 3200, 3300, 3400, 3500, 3600, 3700, 3800, 3900, 4000, //21-30
            5300, 6800, 8300, 9800, 11000, 14000,17000,20000,23000,26000, //31-40
            30000,33000,37000,41000,45000,50000,54000,59000,64000,70000,//41-50
            75000,81000,87000,93000,100000,110000, 110000, 120000, 130000, 140000, //51 - 60
            150000, 150000, 160000, 170000, 180000, 200000, 210000, 220000, 230000, 240000, //61 - 70
            260000, 270000, 280000, 300000, 310000, 330000, 350000, 360000, 380000, 400000, //71 - 80
            410000, 430000, 450000, 460000, 480000, 500000, 520000, 540000, 560000, 580000, //81 - 90
            600000, 630000, 660000, 690000, 720000, 750000, 780000, 810000, 840000, 900000  //91 - 100
     };

    /// <summary>
    /// A 99-entry table for levels 1–99. It is identical to lead_ary_AZ through level 69 and
    /// differs from level 70 on (4700 here against 5000 there).
    /// </summary>
    private static int[] lead_ary = new int[] { 5, 7, 25,35, 35, 35, 50, 80,100,130,//1-10
             130, 130,130,130,130,130,130,130,130, 130, //11-20
             150,160,180,190,200,240,280,300,350,400,//21-30
             450,500,610,720,830,1100,1200, 1200, 1500, 1500, //31 - 40
             1700, 1700, 1700, 1800, 2000, 2000, 2200, 2200, 2300, 2300, //41 - 50
             2300, 2500, 2700, 2700, 2800, 3000, 3200, 3300, 3300, 3300, //51 - 60
              3500, 3500, 3700, 3800, 4000, 4200, 4300, 4500, 4700, 4700, //61 - 70
              4700, 4700, 4700, 4700, 4700, 4700, 4700, 4800, 4800, 4800, //71  - 80
              4800,4800,4800,4800,4900,4900,4900,4900,4900,5000, //81 - 90
              5000,5000,5000,5000,5000,5000,5000,5000,5000 //91 - 99

        };


    /// <summary>
    /// Per-level threshold for the leader's experience, read by ZhuJiaoNextEXP. Index 0 is level 1
    /// and the last entry is level 99; level 100 and above are handled before any lookup.
    /// </summary>
    private static int[] lead_ary_AZ = new int[] { 5, 7, 25, 35, 35, 35, 50, 80,100,130,//1-10
             130, 130,130,130,130,130,130,130,130, 130, //11-20
             150,160,180,190,200,240,280,300,350,400,//21-30
             450,500,610,720,830,1100,1200, 1200, 1500, 1500, //31 - 40
             1700, 1700, 1700, 1800, 2000, 2000, 2200, 2200, 2300, 2300, //41 - 50
             2300, 2500, 2700, 2700, 2800, 3000, 3200, 3300, 3300, 3300, //51 - 60
              3500, 3500, 3700, 3800, 4000, 4200, 4300, 4500, 4700, 5000, //61 - 70
              5500, 6000, 6500, 7000, 7500,8000,8500,9000,9500, 11000, //71  - 80
              12500, 14000, 15500, 17000, 18500, 20000, 21500, 23000,25000,27000, //81 - 90
              29000, 32000, 35000, 38000, 41000, 44000, 47000, 50000, 50000 //91 - 99

        };

    
    //根据时间差获取时分秒
    public static int[] getEndDate(long betweenTimes)
    {
        // Splits a duration in seconds into [hours, minutes, seconds], with hours not capped at
        // 24. For example, 3725 gives hour 1, minute 3725/60 − 60 = 2 and second 5.
        int[] a = new int[3];
        // 时
       int hour = (int)(betweenTimes / 3600);
        // 分
        int minute = (int)(betweenTimes / 60 - hour * 60);
        // 秒
       int second = (int)(betweenTimes % 60);
        a[0] = hour;
        a[1] = minute;
        a[2] = second;
        return a;
    }

    //根据时间差获取天数
    public static int[] getEndDateAndDay(long betweenTimes)
    {
        // Splits a duration into [days, hours, minutes, seconds]. For example, 90061 gives day 1,
        // hour 25 − 24 = 1, minute 1501 − 1440 − 60 = 1 and second 1.
        int[] a = new int[4];
        // 天
        int day = (int)(betweenTimes / 86400);
        // 时
        int hour = (int)(betweenTimes / 3600 - day * 24);
        // 分
        int minute = (int)(betweenTimes / 60 - day * 24 * 60 - hour * 60);
        // 秒
        int second = (int)(betweenTimes % 60);
        a[0] = day;
        a[1] = hour;
        a[2] = minute;
        a[3] = second;
        return a;
    }
    //字符为数字英文以及汉字
    public static 	bool IsMatchHanzi (string name) {
		// Accepts one or more ASCII letters, digits or CJK ideographs in U+4E00–U+9FA5. An empty
		// string or any space or punctuation fails the match.
		return Regex.IsMatch(name,"^[a-zA-Z0-9\\u4e00-\\u9fa5]+$");
	}

    //将时间格式化为2位
    public static String addZero(int value)
    {
        // D2 pads to at least two digits: 5 becomes "05", while 123 stays "123".
        return string.Format("{0:D2}", value);
    }
    //将时间格式化为2位
    public static String addZero(String value)
    {
        // Text that is not a number goes through str2Int as 0, so the result is "00".
        return string.Format("{0:D2}", str2Int(value));
    }

    public static int ConvertRiqiToXingQi(long miao)
    {
        // A tick is 100 ns, so seconds × 10,000,000 gives ticks. The input must therefore be
        // seconds since 0001-01-01, the scale parseTimeToSecond produces, not Unix time. The
        // result follows DayOfWeek, with Sunday as 0 and Saturday as 6.
        System.DateTime dt = new System.DateTime(miao * 10000 * 1000);
        int dayOfWeek = (int)dt.DayOfWeek; //本周的第几天
        return dayOfWeek;
	}

	//服务器时间提前5小时后的星期几
	public static int GetXingQi_FiveBeforToday() {
		// Subtracts 18000 seconds (5 hours), so the weekday changes at 05:00 server time instead
		// of midnight.
		return ConvertRiqiToXingQi(getServerTimeNow()-18000);
	}
    
    // 获取搜图的时差
    public static int getMiaoCha(string lastShouTuTime, String serverNowTime)
    {
        // Returns −1 for the "#" marker and −2 when either argument is null or parsing throws.
        // Otherwise it returns the elapsed seconds, which callers can tell apart from the codes
        // only when the time difference is not negative.
        if (lastShouTuTime != null && serverNowTime != null)
        {
            if (lastShouTuTime.Equals("#"))
            {
                return -1;
            }

            // Both strings are parsed on the same year-one second scale, so the difference is a
            // plain number of seconds.
            String format = "yyyy-MM-dd HH:mm:ss";
            try
            {
                long lastBiDiDate = parseTimeToSecond(lastShouTuTime, format);
                long nowDate = parseTimeToSecond(serverNowTime, format);


                // The long difference is cast to int, which holds differences of up to about 68
                // years.
                return (int)(nowDate - lastBiDiDate);

            }
            catch (Exception e)
            {
                Debug.Log(e);

            }
        }
        return -2;
    }
    // 格式化时间
    public static long parseTimeToSecond(String timeStr, String format)
    {
        // Slash-separated dates are rewritten with dashes, so "2020/01/05" is parsed the same way
        // as "2020-01-05".
        if (timeStr.Contains("/"))
        {
            timeStr = timeStr.Replace("/","-");
        }
        long r = 0;
        DateTime myDt = DateTime.Now; 
        try
        {
          // The first attempt uses DateTime.Parse with the current culture. The format argument is
          // used only in the fallback below.
          myDt = DateTime.Parse(timeStr);
        
        }
        catch (Exception e)
        {

            // Fallback when the lenient parse throws. A string shorter than the format has each
            // date and time part padded to two digits, so "2020-1-5 8:3:9" becomes "2020-01-05
            // 08:03:09". A string with no space makes timeStrs[1] throw IndexOutOfRangeException,
            // which leaves this method.
            if (timeStr.Length != format.Length)
            {
                String[] timeStrs = timeStr.Split(' ');
                String[] yearMonthDayArys = timeStrs[0].Split('-');
                String[] yearTimeStr = timeStrs[1].Split(':');
                timeStr = yearMonthDayArys[0] + "-" + Utils.addZero(yearMonthDayArys[1]) + "-" + Utils.addZero(yearMonthDayArys[2]) + " "
                 + Utils.addZero(yearTimeStr[0]) + ":" + Utils.addZero(yearTimeStr[1]) + ":" + Utils.addZero(yearTimeStr[2]);
            }
            Debug.Log(e);
            System.IFormatProvider culture = new System.Globalization.CultureInfo("zh-CN", true);
            // If ParseExact also throws, the exception propagates after the finally block runs,
            // and no value is returned. getMiaoCha catches this case and returns −2.
            myDt = DateTime.ParseExact(timeStr, format, culture);
            Debug.Log("转换不正常");
        }
        finally
        {
            // Ticks ÷ 10,000,000 gives whole seconds since 0001-01-01, the unit every other time
            // helper here assumes.
            r = myDt.Ticks / 10000000;
        }
        return r;

    }


    //新获取服务器时间now
    public static long getServerTimeNow()
    {
        // Server time is the last recorded server timestamp plus the real time elapsed since it
        // was recorded. Both fields must be set together, or the result drifts by the gap between
        // them.
        return parseTimeToSecond(ApplicationData.MenPaiInfo.severNowTime, "yyyy-MM-dd HH:mm:ss") + (long)(Time.realtimeSinceStartup - ApplicationData.MenPaiInfo.realtimeSinceStartup);
    }

       // 获取详细时间
    public static String GetDetailDateTimeServerTimeNowStr
    {
        get
        {
            // Seconds become milliseconds and then ticks (× 10,000), which is exact because the
            // source is already whole seconds.
            long nowTime = getServerTimeMilliSecondNow();
            DateTime dt = new DateTime(nowTime * 10000);
            string nowStr =  string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
            return nowStr;
        }
    }

    //获取服务器时间毫秒now
    public static long getServerTimeMilliSecondNow()
    {
        // Only whole-second precision: the last three digits are always zero.
        return getServerTimeNow() * 1000;
    }


    // 获取搜图的时差
    public static int getMiaoCha(string lastShouTuTime, long serverNowTime)
    {
        // Same return codes as the string overload (−1 for "#", −2 for null or a parse failure).
        // Here the current time is already in seconds, as from getServerTimeNow.
        if (lastShouTuTime != null)
        {
            if (lastShouTuTime.Equals("#"))
            {
                return -1;
            }

            String format = "yyyy-MM-dd HH:mm:ss";
            try
            {
                long lastBiDiDate = parseTimeToSecond(lastShouTuTime, format);

                return (int)(serverNowTime - lastBiDiDate);

            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
        return -2;
    }

  



    // 转换为时间
    public static long getMiaoTime(string time)
    {
        // Returns −1 for the "#" marker and seconds since year one otherwise. A null argument
        // throws before the check.
        if (time.Equals("#"))
        {
            return -1;
        }

        String format = "yyyy-MM-dd HH:mm:ss";
        return parseTimeToSecond(time, format);
    }

    // 毫秒获取时间
    public static string getDetailDateTimeByMillisecond(long str)
    {
        // Expects milliseconds since 0001-01-01 (milliseconds × 10,000 = ticks), matching
        // getServerTimeMilliSecondNow, not Unix milliseconds.
        DateTime dt = new DateTime(str * 10000);
        return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
    }


    // 毫秒获取日期
    public static string getRiQiByMillisecond(long str)
    {
        // Same millisecond scale as getDetailDateTimeByMillisecond, formatted as the date only.
        DateTime dt = new DateTime(str * 10000);
        return string.Format("{0:yyyy-MM-dd}", dt);
    }

    public static String getRankStr(String xingType)
    {
        // "1" through "4" select four fixed labels. Every other string, including "0" or "5",
        // falls through to the last label. A null argument throws NullReferenceException.
        if (xingType.Equals("1"))
        {
            return "天阶";
        }
        else if (xingType.Equals("2"))
        {
            return "地阶";
        }
        else if (xingType.Equals("3"))
        {
            return "玄阶";
        }
        else if (xingType.Equals("4"))
        {
            return "黄阶";
        }
        return "仙阶";
    }


    public static int str2Int(string str)
    {
        try
        {
            // Convert.ToInt32 returns 0 for a null string. Text that is empty, has a decimal point
            // or overflows int throws and is caught as 0, so a result of 0 cannot be told apart
            // from invalid input.
            return Convert.ToInt32(str);
        }
        catch (Exception)
        {

            return 0;
        }
    }

   

    public static string getFourStrByZero(int num) {
		string str = num + string.Empty;
		// Pads with leading zeros to four characters: 7 becomes "0007". Numbers of four or more
		// digits are left unchanged because n is then zero or negative.
		int n = 4 - str.Length;
		for (int i = 0; i < n; i++) {
			str = "0" + str;
		}
		return str;
	}
	
	public static string getMenpaiName() {
        // The three lists must exist under these keys in ApplicationData.ArraysDics, and each must
        // be non-empty. Random.Range with int bounds excludes the upper bound, so each index is a
        // valid position.
        List<String> first_pingyin = ApplicationData.ArraysDics["first_name"];
        List<String> middle_pingyin = ApplicationData.ArraysDics["middle_name"];
        List<String> last_pingyin = ApplicationData.ArraysDics["last_name"];
        int firstIndex = UnityEngine.Random.Range(0, first_pingyin.Count);
        int middleIndex = UnityEngine.Random.Range(0, middle_pingyin.Count);
        int lastIndex = UnityEngine.Random.Range(0, last_pingyin.Count);
        return first_pingyin[firstIndex] + middle_pingyin[middleIndex] + last_pingyin[lastIndex];
	}


    public static string getJieshuStr(string Jieshu)
    {
        string r = string.Empty;
        string[] ones = new string[] { string.Empty, "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        string[] tens = new string[] { string.Empty, "十", "二十", "三十", "四十", "五十", "六十", "七十", "八十", "九十" };
        int num = str2Int(Jieshu);

        // Builds a Chinese numeral for 0–99 from the tens and ones tables. For example, 23 gives
        // tens[2] + ones[3], and 10 gives tens[1] alone. For 0 both parts are empty, so an empty
        // string is returned without the suffix. Values outside 0–99 also give an empty string.
        if (num >= 0 && num < 100)
        {
            r = tens[num / 10] + ones[num % 10];
            if (r.Equals(string.Empty))
            {
                return string.Empty;
            }
            return r + "阶";
        }
        return r;
    }


    public static string getTwoPointNum(string num)
    {
        double value = Convert.ToDouble(num); 
        // Values below 1 are read as fractions and shown as truncated percentages: 0.355 gives
        // "35%". Values of 1 or more are truncated to an integer: 12.8 gives "12".
        if(value <1){
            value *=100;
            return (int)value+"%";
        }
        return (int)value+string.Empty;
    }
    
    public static string getYuanStr(string str) {
		// "#" serves as a line-break marker in stored text and is turned into a real newline for
		// display.
		if( str.Contains("#")){
			return str.Replace("#","\n");
		}
		return str;
	}
    public static double str2double(string str)
    {
        try
        {
            // Invalid text is logged and yields 0, the same convention as str2Int.
            return Convert.ToDouble(str);
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return 0;

        }
    }

    public static float str2Float(string str)
    {
        try
        {
            // Invalid text is logged and yields 0f.
            return Convert.ToSingle(str);
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return 0f;
        }
    }

    public static int getType(string id)
    {
        int r = 0;
        // Buckets the trimmed numeric id by thousands: 1000–1999 gives 2, 2000–2999 gives 4,
        // 3000–3999 gives 3, 4000–4999 gives 0, and anything else gives 5. Non-numeric ids parse
        // to 0 and so give 5. A null id throws on Trim.
        int id_num = str2Int(id.Trim());

        if (1000 <= id_num && id_num < 2000)
        {
            r = 2;
        }
        else if (2000 <= id_num && id_num < 3000)
        {
            r = 4;
        }
        else if (3000 <= id_num && id_num < 4000)
        {
            r = 3;
        }
        else if (4000 <= id_num && id_num < 5000)
        {
            r = 0;
        }
        else
        {
            r = 5;
        }
        return r;
	}


    // 递增英雄，解锁站位
    public static bool calDiziNum(string dizi_level, int num)
    {
        bool r = false;
        int level_num = str2Int(dizi_level);
        if (level_num >= 1 && level_num < 8 && num < 2)
        {
            r = true;
        }
        else if (level_num >= 8 && level_num < 18 && num < 3)
        {
            r = true;
        }
        else if (level_num >= 18 && level_num < 28 && num < 4)
        {
            r = true;
        }
        else if (level_num >= 28 && level_num < 38 && num < 5)
        {
            r = true;
        }
        else if (level_num >= 38 && num < 6)
        {
            r = true;
        }
        return num < 6;
    }

    // 这个不一样
    public static int getShanZhenNum(string dizi_level)
    {
        int level_num = str2Int(dizi_level);
        int r = 0;
        if (level_num >= 1 && level_num < 8)
        {
            r = 2;
        }
        else if (level_num >= 8 && level_num < 18)
        {
            r = 3;
        }
        else if (level_num >= 18 && level_num < 28)
        {
            r = 4;
        }
        else if (level_num >= 28 && level_num < 38)
        {
            r = 5;
        }
        else if (level_num >= 38)
        {
            r = 6;
        }
        return 6;
    }


	public static string calDiziLock( string dizi_level) {
		// Thresholds 8, 18, 28 and 38 match the level bands tested in calDiziNum and
		// getShanZhenNum.
		string[] unlockLevels = {"8","18","28","38"};
        string r = string.Empty;
		string first = "别心急,等到";
		int level_num = str2Int(dizi_level);

		// Picks the next threshold above the current level: level 5 gives "8" and level 20 gives
		// "28". Level 38 or above returns a fixed message. A level of 0 or below, including
		// unparseable text, leaves r empty, so the message carries no number.
		if (level_num >= 1 && level_num < 8) {
			r = unlockLevels[0];
		} else if (level_num >= 8 && level_num < 18) {
			r = unlockLevels[1];
		} else if (level_num >= 18 && level_num < 28) {
			r = unlockLevels[2];
		} else if (level_num >= 28 && level_num < 38) {
			r = unlockLevels[3];
		} else if (level_num >= 38) {
			return "需要解锁";
		}

		r = r + "级就能解锁啦！";
		r = first + r;
		return r;
	}

	public static int getMinggeExp(String lv) {
		// Grade "1" is worth the most, and each lower grade halves it: 960, 480, 240, then 120 for
		// every other string.
		if (lv.Equals("1")){
			return 960;
		}else if (lv.Equals( "2")){
			return 480;
		}else if (lv.Equals( "3")){
			return 240;
		}
		return 120;
	}

	public static int getMinggeValue( String lv) {
		// Flat value per grade: 60, 30, 20, then 10 for any other string.
		if (lv.Equals("1")) {
			return 60;
		}else if (lv.Equals( "2")){
			return 30;
		}else if (lv.Equals( "3")){
			return 20;
		}
		return 10;
	}


	public static int calMinggeLevel( int allExp, int baseExp) {
		int i = 0;


		int rr = 0;
		// Finds the first i at which allExp falls below 2^(i−1) × baseExp and returns that i. With
		// baseExp 100 and allExp 250, the loop tests 250−100, then 250−200, then 250−400 < 0 and
		// returns 3. An allExp below baseExp returns 1. baseExp must be positive, otherwise rr
		// never goes negative and the loop does not end.
		while (rr >= 0) {

			rr = allExp-(int)Math.Pow(2, i)* baseExp;
			i++;

		}

		return i;
	}

	public static int calMinggeExp( int level, int baseExp) {
		// Levels 0 and 1 both cost baseExp, and each later level doubles it: level 3 with base 120
		// gives 4 × 120 = 480.
		if (level == 0) {
			return baseExp;
		}
		return (int)Math.Pow(2, level - 1) * baseExp;
	}

	public static int calUpdateMinggeExp( int level, String grade) {
		int minggeValue = 0;
		// Level 0 yields only the grade's flat value. Otherwise the result is 2^(level−1) ×
		// getMinggeExp(grade) + getMinggeValue(grade), so level 2, grade "1" gives 2 × 960 + 60 =
		// 1980.
		if (level == 0) {
			minggeValue = getMinggeValue(grade+string.Empty);
			return minggeValue;
		}
        minggeValue = getMinggeValue(grade + string.Empty);
		return (int)Math.Pow(2, level - 1) * getMinggeExp(grade) + minggeValue;
	}

	public static string getWgType(string skillType) {
        // skillType must parse to 1–8. A value of 0 or invalid text gives index −1, and this
        // throws IndexOutOfRangeException.
        return skill_type_arrs[str2Int(skillType)-1];
	}

    public static String getSkillAttStr(SkillInfo info)
    {
        double att = str2double(info.Attribute);
        String attStr = null;
        int sl = str2Int(info.SkillLevel);
          
        // A negative stored attribute is shown as its magnitude.
        if (att < 0)
        {
            att *= -1;
        }
        if (sl == 0)
        {
            return "0";
        }
        // A base strictly between 0 and 1 is treated as a fraction and shown as a percentage with
        // one decimal. Base 0.1, GrowUp 0.02 and level 3 give (0.1 + 0.04) × 100 = "14.0%". Other
        // bases show as points: with two decimals when GrowUp is below 1, otherwise rounded half
        // up to an integer.
        if (att < 1 && att > 0)
        {
            attStr = ((att +info.GrowUp * (sl -1))*100).ToString("0.0")+ "%";
        }else if (info.GrowUp< 1)
        {
            attStr = (att + info.GrowUp * (sl - 1)).ToString("0.00") + "点";
        }else
        {
            attStr = (int)Math.Floor(att +info.GrowUp * (sl - 1)+0.5)+ "点";
        }
        return attStr;

    }


    public static int myRound(double num)
    {

        // Rounds half up toward positive infinity: 2.5 gives 3 and −2.5 gives −2.
        return (int)Math.Floor(num + 0.5);
    }


	public static string getgrowStageStr( string growStage) {
		string stageName = "炼气前期";
		string str2 = (str2Int(growStage)-1)/3 +1+string.Empty;
        // Stages "1" to "9" each map to a name, and the result always ends with the stage suffix.
        switch (growStage) {
        case "1":
                stageName = "炼气";
			break;
        case "2":
                stageName = "筑基";
			break;
        case "3":
			   stageName = "金丹";
			break;
        case "4":
                stageName = "元婴";
			break;
        case "5":
                stageName = "化神";
			break;
        case "6":
                stageName = "炼虚";
			break;
        case "7":
                stageName = "合体";
			break;
        case "8":
                stageName = "大乘";
			break;
        case "9":
                stageName = "大神";
			break;
		}
		return stageName + "期";
	}

    public static int addMenpaiExp(int addExp, bool isUpdateLevel = false)
    {
        // Group progress is stored as strings: groupNowWeiwang is the experience within the
        // current level, groupDegree the level, and groupAllWeiwang the amount needed for the next
        // level.
        int wh = str2Int(ApplicationData.MenPaiInfo.groupNowWeiwang);
        int level = str2Int(ApplicationData.MenPaiInfo.groupDegree);
        int nextExp = str2Int(ApplicationData.MenPaiInfo.groupAllWeiwang);
        int expCananAdd = addExp;
        // Spends the added experience level by level. With wh 200, nextExp 250 and addExp 100, the
        // first pass uses 50 to level up, resets wh to 0 and loads the new threshold. The
        // remaining 50 then sits in wh if it is below that threshold. A non-positive addExp
        // changes nothing.
        while (expCananAdd > 0)
        {
            if (expCananAdd + wh >= nextExp)
            {
                expCananAdd -= (nextExp - wh);
                level++;
                // ZhuJiaoNextEXP returns 100000 from level 100 on, so experience keeps
                // accumulating past that level.
                nextExp = ZhuJiaoNextEXP(level);
                wh = 0;
            }
            else
            {
                wh += expCananAdd;
                expCananAdd = 0;
            }
        }
        // The leader's Dizi is looked up by roleId and must exist in Dizi_Data_Dics when a
        // level-up happens, or the indexer throws. Its stats are then rebuilt and saved through
        // setDiziNewValue.
        if (str2Int(ApplicationData.MenPaiInfo.groupDegree) < level){
            //掌教升级了
            Dizi zhuJiao = DBData.Dizi_Data_Dics[ApplicationData.MenPaiInfo.roleId];//掌教
            zhuJiao.GenLevel = string.Concat(level, string.Empty);
            zhuJiao.GenEXP = wh.ToString();
            zhuJiao.GenNextEXP = nextExp.ToString();
            //更新掌教属性
            setDiziNewValue(zhuJiao, true);
        }
        // The level is written back only when isUpdateLevel is true. Progress and the next
        // threshold below are always written, even when the stored level is left unchanged.
        if (isUpdateLevel)
        {
            ApplicationData.MenPaiInfo.groupDegree = level.ToString();
        }
        ApplicationData.MenPaiInfo.groupNowWeiwang = wh.ToString();
        ApplicationData.MenPaiInfo.groupAllWeiwang = nextExp.ToString();
        return level;
    }

    public static Dizi addExpDizi(int addExp, Dizi dizi)
    {
        // The leveling below runs on the object returned by getCopyDizi, which is also the return
        // value. The experience fields go through the same threshold walk as addMenpaiExp but use
        // HeroNextEXP.
        Dizi copyDizi = dizi.getCopyDizi();
        int wh = str2Int(copyDizi.GenEXP);
        int level = str2Int(copyDizi.GenLevel);
        int nextExp = str2Int(copyDizi.GenNextEXP);
        int expCananAdd = addExp;
        while (expCananAdd > 0)
        {
            if (expCananAdd + wh >= nextExp)
            {
                expCananAdd -= (nextExp - wh);
                level++;
                nextExp = HeroNextEXP(str2Int(copyDizi.GenRank), level);
                wh = 0;
            }
            else
            {
                wh += expCananAdd;
                expCananAdd = 0;
            }
        }
        copyDizi.GenLevel = level.ToString();
        copyDizi.GenEXP = wh.ToString();
        copyDizi.GenNextEXP = nextExp.ToString();
        // Stats are recomputed for the new level without a database write, so the caller decides
        // whether to persist the result.
        setDiziNewValue(copyDizi, false);
        return copyDizi;
    }

    //根据英雄的等级计算获得的累计经验
    public static int GetSumExpDizi(int curLv, int nowExp)
    {
        // Adds the thresholds of every level below curLv to the progress in the current level.
        // curLv 3 with nowExp 100 gives 250 + 300 + 100 = 650. This is the inverse of
        // GetDiziCurLvBySumExp.
        int sumexp = nowExp;
        for (int i = 1; i < curLv; i++)
        {
            sumexp += HeroNextEXP(1,i);
        }

        return sumexp;
    }


    //根据累计经验计算英雄等级,当前等级的经验,当前等级须升级的经验
    public static int[] GetDiziCurLvBySumExp(int sumExp) {
        int wh = 0;
        int level = 1;
        int nextExp = HeroNextEXP(1, level);

        int expCananAdd = sumExp;
        // Walks a total from level 1 upward. 650 spends 250 to reach level 2 and 300 to reach
        // level 3, leaving 100, so the result is [3, 100, 400]. A non-positive total returns [1,
        // 0, 250].
        while (expCananAdd > 0)
        {
            if (expCananAdd + wh >= nextExp)
            {
                expCananAdd -= (nextExp - wh);
                level++;
                nextExp = HeroNextEXP(1, level);
                wh = 0;
            }
            else
            {
                wh += expCananAdd;
                expCananAdd = 0;
            }
        }
        return new int[] { level, wh, HeroNextEXP ( 1, level) };
    }


    public static int EnlightGgoods(int rank)
    {
        // Per-rank count used by IsCanWuDao and GetHunpoAllNum: rank 0 needs the most (1000) down
        // to rank 4 (20). Any other rank gives 320.
        switch (rank)
        {
            case 0:
                return 1000;
            case 1:
                return 150;
            case 2:
                return 100;
            case 3:
                return 50;
            case 4:
                return 20;
            default:
                return 320;
        }
    }

    public static int EnlightGSilver(int rank)
    {
        // Per-rank amount from 1,000,000 for rank 0 down to 10,000 for rank 4. Ranks outside 0–4
        // give 320.
        switch (rank)
        {
            case 0:
                return 1000000;
            case 1:
                return 150000;
            case 2:
                return 80000;
            case 3:
                return 30000;
            case 4:
                return 10000;
            default:
                return 320;
        }
    }

    public static int EnlightGLevel(int rank)
    {
        return 0;
    }


    public static string[] GetGrowStageLv(int growlv)
    {
        // Returns three strings per growth stage. Element 1 is a comma-separated list of
        // "key*count" entries, empty for stage 1. Element 2 equals the growth points
        // setDiziNewValue adds when a Dizi passes into that stage: stage 2 gives "15" and stage 9
        // gives "30". Stages outside 1–9 take the default row.
        string[] returnary = new string[3];
        switch (growlv)
        {
            case 1: //炼气
                returnary[0] = "0";
                returnary[1] = string.Empty;
                returnary[2] = string.Empty;
                break;
            case 2:
                returnary[0] = "30";
                returnary[1] = "4036*300000,4008*200,genid*20";
                returnary[2] = "15";
                break;
            case 3:
                returnary[0] = "40";
                returnary[1] = "4036*300000,4008*200,genid*20";
                returnary[2] = "15";
                break;
            case 4:
                returnary[0] = "50";
                returnary[1] = "4036*500000,4008*300,genid*30";
                returnary[2] = "15";
                break;
            case 5:
                returnary[0] = "60";
                returnary[1] = "4036*500000,4008*300,genid*40";
                returnary[2] = "20";
                break;
            case 6:
                returnary[0] = "70";
                returnary[1] = "4036*1000000,4008*500,genid*50";
                returnary[2] = "20";
                break;
            case 7:
                returnary[0] = "80";
                returnary[1] = "4036*1000000,4008*500,genid*50";
                returnary[2] = "20";
                break;
            case 8:
                returnary[0] = "90";
                returnary[1] = "4036*1500000,4008*1000,genid*100";
                returnary[2] = "25";
                break;
            case 9:
                returnary[0] = "100";
                returnary[1] = "4036*1500000,4008*1000,genid*100";
                returnary[2] = "30";
                break;
            default:
                returnary[0] = "1000";
                returnary[1] = "4036*1500000,4008*3000,genid*500";
                returnary[2] = "30";
                break;
        }
        return returnary;
    }

    public static int AngerNum(int glevel, int lv)
    {
        // Only glevel 25, 45, 65, 85 and 100 are recognised. Each uses base b with a step of b/5,
        // so glevel 45 at lv 3 gives 15 + 2 × 3 = 21. Other glevel values give 0.
        switch (glevel)
        {
            case 25: // 10 12 14 16 18
                return 10 + (lv - 1) * 2;
            case 45: // 15 18 21 24 27
                return 15 + (lv - 1) * 3;
            case 65: // 20 24 28 32 36
                return 20 + (lv - 1) * 4;
            case 85: // 25 30 35 40 45
                return 25 + (lv - 1) * 5;
            case 100: // 30 36 42 48 54
                return 30 + (lv - 1) * 6;
        }
        return 0;
    }

    /// <summary>
    /// 根据物品id，不存在是否添加物品平台
    /// object类型int
    /// </summary>
    /// <param name="id">英雄id，装备id</param>
    /// <param name="num">默认数量</param>
    /// <param name="isAdd">true代表添加物品，false不会添加物品到平台</param>
    /// <returns></returns>
    public static object GetOrAddCommonInfo(string id, string num, bool isAdd = false,string only_ID = null,string only_GenCodeID = null )
    {
        // Returns an object whose type depends on the id's range. When isAdd is true it also
        // changes inventory or currency, which makes the method a lookup or a grant. The result is
        // null for ranges none of the branches match, such as 5000–20000, exactly 20000 or 25000,
        // or 40000 and above.
        object r = null;
        // Every "gen" in the id is replaced by the player's roleGenId before parsing. Non-numeric
        // ids parse to 0 and reach the named-resource branch at the end.
        int id_num = str2Int(id.Replace("gen", ApplicationData.MenPaiInfo.roleGenId).Trim());
        // Negative ids mark fragment counts: −1000 to −1999 give a HunPoInfo and −2000 to −2999
        // give a QiangInfo of type 1. With isAdd true, the magnitude of num is added through
        // DiziHelper or EquHelper.
        if (id_num < 0)
        {
            id_num = Math.Abs(id_num);
            if (1000 <= id_num && id_num < 2000)
            {
                HunPoInfo hunPoInfo = new HunPoInfo();
                hunPoInfo.SoulGenID = string.Concat(id_num, string.Empty);
                hunPoInfo.SoulCount = num;
                r = hunPoInfo;
                if (isAdd)
                {
                    DiziHelper.UpDateHunPoByChangeNum(hunPoInfo.SoulGenID, str2Int(num), true);
                }
            }
            else if (1999 < id_num && id_num < 3000)
            {
                QiangInfo qiangInfo = new QiangInfo();
                qiangInfo.id = string.Concat(id_num, string.Empty);
                qiangInfo.type = 1;
                r = qiangInfo;
                if (isAdd)
                {
                    EquHelper.UpDateEquSuiPianByChangeNum(qiangInfo.id, str2Int(num), true);
                    TabControllerBehaviour.zr_tishi.SetActive(ZhenRongBehaviour.JustZhengRongTishi(null));
                }
            }

        }
		else if ( 1000 <= id_num && id_num < 2000 ) {
            Dizi dizi = DiziHelper.getBaseDiziByGenId(id);
            // Passes only_GenCodeID before only_ID. getOrAddDizi picks whichever argument contains
            // "G", so the order matters only when both do. num plays no part in this branch.
            r = getOrAddDizi(id, only_GenCodeID, only_ID, isAdd);

        }else if ( 1999 < id_num && id_num < 3000 ) {
			// The base equipment is reset to an unowned level-1 item with base attributes. Its
			// price is computed through GetEquInfoPrice at level 1.
			EquInfo equInfo = EquHelper.getBaseEquByEquId(id);
            equInfo.ID = only_ID;
            equInfo.GenName = string.Empty;
			equInfo.GenID = string.Empty;
            equInfo.GenCodeID = string.Empty;
			equInfo.AddAttribute = equInfo.Base_AddAttribute;
			equInfo.Attribute = equInfo.Base_Attribute;
			equInfo.EquLevel = "1";
			equInfo.EquPrice = GetEquInfoPrice(str2Int(equInfo.GEquLevel), str2Int(equInfo.EquLevel))+string.Empty;
            r = equInfo;
            if (isAdd)
            {
                EquHelper.addEqu(equInfo);
                TabControllerBehaviour.zr_tishi.SetActive(ZhenRongBehaviour.JustZhengRongTishi(null));
            }

        }else if ( 2999 < id_num && id_num < 4000 ) {
			// The base skill is reset to an unowned level-1 skill in place 0 with zero experience.
			// Its attribute is taken from the field that BuffType selects.
			SkillInfo skillInfo = SkillHelper.getBaseSkillBySkillId(id);
            skillInfo.GenID = string.Empty;
            skillInfo.GenName = string.Empty;
            skillInfo.ID = only_ID;//物生编码ID
			skillInfo.GenCodeID = string.Empty;
            skillInfo.SkillLevel = "1";
            skillInfo.Place = "0";
			skillInfo.Attribute = getSkillAttribute(skillInfo);
			skillInfo.exp = "0";
            r = skillInfo;
            if(isAdd)
            {
                SkillHelper.addSkill(skillInfo);    
            }

        }else if ( 3999 < id_num && id_num < 5000 ) {
			GoodsInfo goodsInfo = GoodsHelper.getBaseGoodsInfoByGoodsId(id);
			goodsInfo.GoodsNum = num;
            r = goodsInfo;

            // With isAdd true, 4037 and 4036 are routed to the two currency setters on the tab
            // controller. Every other goods id changes the stored goods count.
            if(isAdd){
                 switch(id_num){
                    case 4037:
                    TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour>().setGold(str2Int(num), isAdd);
					break;
				    case 4036:
                    TabControllerBehaviour.TabUI.GetComponent<TabControllerBehaviour>().setYinliang(str2Int(num), isAdd);
					break;
				    default:
                    GoodsHelper.UpDateGoodsByChangeNum(id, num, true);
					break;
                 
                 }
		}
        }else if ( 25000 < id_num && id_num < 40000) {
            // Ids above 25000 and below 40000 pack an id and a one-character index: "25013" splits
            // into id "2501" and index "3". Type 1 is set when the leading part lies in 2000–2999.
            QiangInfo qiangInfo = new QiangInfo();
            qiangInfo.id = id.Substring(0,id.Length-1);
            qiangInfo.index = id.Substring(id.Length-1);
            qiangInfo.type = str2Int(qiangInfo.id) > 1999 && str2Int(qiangInfo.id) < 3000 ? 1 : 0;
            r = qiangInfo; 
        }
		else if ( 20000 < id_num && id_num < 25000 ) {
			EquDuanZaoInfo duanZaoInfo = null;
            // Ids missing from DuanZao_Dics fall back to the entry under key 22030, whose name is
            // overwritten with an error label. That key must exist, or the indexer throws.
            if (DBData.DuanZao_Dics.ContainsKey(id))
            {
                duanZaoInfo = DBData.DuanZao_Dics[id];
            }else{
				duanZaoInfo = DBData.DuanZao_Dics[ string.Concat( 22030 , string.Empty)];
				duanZaoInfo.name = "数据错误！";
			}
            if (isAdd)
            {
                EquHelper.UpDateEquDZTByChangeNum(id, num, true);
                TabControllerBehaviour.zr_tishi.SetActive(ZhenRongBehaviour.JustZhengRongTishi(null));
            }
			duanZaoInfo.num = str2Int(num);
            r = duanZaoInfo;
        }
        else if (id_num == 0)
        {
            // A numeric value of 0 covers text ids. Four known keys get a name and image. Any
            // other text id returns a GoodsInfo with only Rank set.
            GoodsInfo goodsInfo = new GoodsInfo();
            goodsInfo.Rank = "2";
            if (id.Equals("jld"))
            {
                goodsInfo.name = "宗派奖励点";
                goodsInfo.ImageID = "jld";
            }
            else if (id.Equals("gxd"))
            {
                goodsInfo.name = "宗派贡献点";
                goodsInfo.ImageID = "gxd";
            }
           else if (id.Equals("tili"))
            {
                goodsInfo.name = "体力";
                goodsInfo.ImageID = "tili";
            }
              else if (id.Equals("jjcjf"))
            {
                goodsInfo.name = "竞技场积分";
                goodsInfo.ImageID = "jjcjf";
            }
            r = goodsInfo;
        }
        return r;
    }

    public static Dizi getOrAddDizi(string id, string only_ID,string only_GenCodeID, bool isAdd) {
        // Chooses the first argument that contains "G" as the new Dizi's ID, or null if neither
        // does.
        only_GenCodeID = only_ID != null && only_ID.Contains("G") ? only_ID : only_GenCodeID != null && only_GenCodeID.Contains("G") ? only_GenCodeID : null;
        // The base Dizi is reset to level 1 with zero experience and growth stage 1. Both the PI*
        // and I* stat fields are copied from the B* base values, and the next threshold comes from
        // HeroNextEXP for level 1.
        Dizi dizi = DiziHelper.getBaseDiziByGenId(id);
        dizi.ID = only_GenCodeID;
        dizi.GenOrderNum = "0";
        dizi.GenLevel = "1";
        dizi.GenEXP = "0";
        dizi.GenNextEXP = HeroNextEXP(str2Int(dizi.GenRank), str2Int(dizi.GenLevel))+string.Empty;
        dizi.PIHP = dizi.BIHP;
        dizi.PIATT = dizi.BIATT;
        dizi.PIDEF = dizi.BIDEF;
        dizi.PIMAG = dizi.BIMAG;
        dizi.PIFDEF = dizi.BIFDEF;
        dizi.IHP = dizi.BIHP;
        dizi.IATT = dizi.BIATT;
        dizi.IDEF = dizi.BIDEF;
        dizi.IMAG = dizi.BIMAG;
        dizi.IFDEF = dizi.BIFDEF;
        dizi.growStage = "1";
        if (isAdd) {
            DiziHelper.addDizi(dizi);
        }
        return dizi;
    }

    public static string getSkillAttribute(SkillInfo info)
    {
        string attribute = string.Empty;
        // BuffType "1"–"4" selects ATT, DEF, MAG or STR. Any other value leaves the attribute
        // empty.
        switch (info.BuffType)
        {
            case "1":
                attribute = info.ATT;
                break;
            case "2":
                attribute = info.DEF;
                break;
            case "3":
                attribute = info.MAG;
                break;
            case "4":
                attribute = info.STR;
                break;
        }
        return attribute;
    }

    
    public static void SortStrList(List<string> list,bool isUp = true)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }
        // Compares numerically through str2Int, so ["10", "9", "2"] sorts to "2", "9", "10" when
        // isUp is true, and the reverse when it is false. Non-numeric entries compare as 0. The
        // caller's list is changed in place.
        int Xishu = isUp ? -1 : 1;
        list.Sort((string left, string right) =>
        {
            int order=0;
            if (str2Int(left) > str2Int(right))
            {
                order =  Xishu * -1;
            }
            else if (str2Int(left) < str2Int(right))
            {
                order = Xishu * 1;
            }
            return order;
        });
    }

    /// <summary>
    /// Requires exactly six ids. The caller's list is sorted ascending in place, and the
    /// comma-joined ids form the lookup key in Suit_Dics, so the order of equipping does not
    /// matter.
    /// </summary>
    public static bool IsEquTzTrue(List<string> list)
    {
        //先判断个数是否符合条件6  再判断是否在表格suit.csv
        if (list.Count != 6)
        {
            return false;
        }
        SortStrList(list);
        return DBData.Suit_Dics.ContainsKey(String.Join(",", list.ToArray()));
    }
    /// <summary>
    /// Same key scheme as IsEquTzTrue, but for exactly three ids.
    /// </summary>
    public static bool IsSpTzTrue(List<string> list)
    {
        //先判断个数是否符合条件3  再判断是否在表格suit.csv
        if (list.Count != 3)
        {
            return false;
        }
        SortStrList(list);
        return DBData.Suit_Dics.ContainsKey(String.Join(",", list.ToArray()));
    }

    public static void setDiziNewValueByGenCodeId(string GenCodeId)
    {
        // A null or unknown GenCodeId is silently ignored. Otherwise the stored Dizi is recomputed
        // and saved.
        if (GenCodeId == null)
        {
            return;
        }
        if ( DBData.Dizi_Data_Dics.ContainsKey(GenCodeId))
        {
            setDiziNewValue(DBData.Dizi_Data_Dics[GenCodeId]);
        }
    }

    public static void setDiziNewValue(Dizi dizi, bool isNeedUpdateDb = true)
    {
        //--设置dizi装备、铭阁数组等 --开始
        EquHelper.setDiziEquarrs(dizi);
        // Both arrays must be filled before the loops below read dizi.equInfo_arrs and
        // dizi.minggeInfo_arrs.
        DataMingGeHelper.setDiziMinggearrs(dizi);
        //--设置dizi装备、铭阁数组等 --结束
        //角色基本属性
        dizi.PIHP = dizi.IHP = (Convert.ToInt32(str2Int(dizi.BIHP) + (str2Int(dizi.GenLevel) - 1) * str2double((dizi.GHP)))) + string.Empty;
        dizi.PIATT = dizi.IATT = (Convert.ToInt32(str2Int(dizi.BIATT) + (str2Int(dizi.GenLevel) - 1) * str2double((dizi.GATT)))) + string.Empty;
        dizi.PIDEF = dizi.IDEF = (Convert.ToInt32(str2Int(dizi.BIDEF) + (str2Int(dizi.GenLevel) - 1) * str2double((dizi.GDEF)))) + string.Empty;
        dizi.PIMAG = dizi.IMAG = (Convert.ToInt32(str2Int(dizi.BIMAG) + (str2Int(dizi.GenLevel) - 1) * str2double((dizi.GMAG)))) + string.Empty;
        dizi.PIFDEF = dizi.IFDEF = (Convert.ToInt32(str2Int(dizi.BIFDEF) + (str2Int(dizi.GenLevel) - 1) * str2double((dizi.GFDEF)))) + string.Empty;
        //突破后按累计成长值乘1.8倍加到原本属性上
        if (str2Int(dizi.growStage) > 1)
        {
            // Adds up growth points for each stage already passed: 15 each for stages 1–3, 20 each
            // for 4–6, 25 for 7 and 30 for 8. growStage 4 gives 45 points.
            int growStageNum = str2Int(dizi.growStage);
            int grows = 0;
            for (int i = 1; i < growStageNum; i++)
            {
                switch (i)
                {
                    case 1:
                    case 2:
                    case 3:
                        grows += 15;
                        break;
                    case 4:
                    case 5:
                    case 6:
                        grows += 20;
                        break;
                    case 7:
                        grows += 25;
                        break;
                    case 8:
                        grows += 30;
                        break;
                    default:
                        break;

                }

            }
            //需要重新计算属性； 不叠加计算
            dizi.IHP = dizi.PIHP = Convert.ToInt32((str2double(dizi.BGHP) * 1.8 * grows + str2Int(dizi.IHP) + 0.5)) + string.Empty;
            dizi.IATT = dizi.PIATT = Convert.ToInt32((str2double(dizi.BGATT) * 1.8 * grows + str2Int(dizi.IATT) + 0.5)) + string.Empty;
            dizi.IDEF = dizi.PIDEF = Convert.ToInt32((str2double(dizi.BGDEF) * 1.8 * grows + str2Int(dizi.IDEF) + 0.5)) + string.Empty;
            dizi.IMAG = dizi.PIMAG = Convert.ToInt32((str2double(dizi.BGMAG) * 1.8 * grows + str2Int(dizi.IMAG) + 0.5)) + string.Empty;
            dizi.IFDEF = dizi.PIFDEF = Convert.ToInt32((str2double(dizi.BGFDEF) * 1.8 * grows + str2Int(dizi.IFDEF) + 0.5)) + string.Empty;
        }


        //装备基本属性
        EquInfo[] equs = dizi.equInfo_arrs; //声明武器
        List<string> EquList = new List<string>(); //组统装备
        List<string> PetList = new List<string>(); //组特殊装备
        int a_num_add = 0;
        // Null slots are skipped. EquType "2" items add percentages of the PI* values, so several
        // percentages do not compound. Other items add flat amounts and are collected for the set
        // checks.
        foreach (EquInfo quinfo in equs)
        {
            if (quinfo == null)
            {
                continue;
            }
            a_num_add = str2Int(quinfo.Attribute);
            if (quinfo.EquType.Equals("2"))
            {//宝石百分比属性，得按照最终属性的百分比计算
                switch (quinfo.AttributeType)
                {
                    case "1":
                        // PIHP 312 with attribute 10 gives 312 + 31.2 + 0.5 = 343.7, which
                        // Convert.ToInt32 rounds to 344.
                        dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + (str2Int(dizi.PIHP) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    case "2":
                        dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + (str2Int(dizi.PIATT) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    case "3":
                        dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + (str2Int(dizi.PIDEF) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    case "4":
                        dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + (str2Int(dizi.PIMAG) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    default:
                        break;
                }

                // The secondary attribute goes through the same switch, using AddAttribute and
                // AddAttributeType.
                a_num_add = str2Int(quinfo.AddAttribute);
                switch (quinfo.AddAttributeType)
                {
                    case "1":
                        dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + (str2Int(dizi.PIHP) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    case "2":
                        dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + (str2Int(dizi.PIATT) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    case "3":
                        dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + (str2Int(dizi.PIDEF) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    case "4":
                        dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + (str2Int(dizi.PIMAG) * a_num_add) / 100f + 0.5f) + string.Empty;
                        break;
                    default:
                        break;
                }

            }
            else
            {
                switch (quinfo.AttributeType)
                {
                    case "1":
                        dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + a_num_add) + string.Empty;
                        break;
                    case "2":
                        dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + a_num_add) + string.Empty;
                        break;
                    case "3":
                        dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + a_num_add) + string.Empty;
                        break;
                    case "4":
                        dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + a_num_add) + string.Empty;
                        break;
                    case "9":
                        dizi.IFDEF = Convert.ToInt32(str2Int(dizi.IFDEF) + a_num_add) + string.Empty;
                        break;
                    default:
                        break;
                }
                a_num_add = str2Int(quinfo.AddAttribute);
                switch (quinfo.AddAttributeType)
                {
                    case "1":
                        dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + a_num_add) + string.Empty;
                        break;
                    case "2":
                        dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + a_num_add) + string.Empty;
                        break;
                    case "3":
                        dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + a_num_add) + string.Empty;
                        break;
                    case "4":
                        dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + a_num_add) + string.Empty;
                        break;
                    case "9":
                        dizi.IFDEF = Convert.ToInt32(str2Int(dizi.IFDEF) + a_num_add) + string.Empty;
                        break;
                    default:
                        break;
                }
                // EquType "8", "9" and "10" go to the three-piece list, and every other flat item
                // goes to the six-piece list. Percentage items join neither list.
                switch (quinfo.EquType)
                {
                    case "8":
                    case "9":
                    case "10":
                        PetList.Add(quinfo.EquID);
                        break;
                    default:
                        EquList.Add(quinfo.EquID);
                        break;
                }
            }
        }

        //装备套装属性
        string key = null;
        EquSuit suit = null;
        // A full six-piece match adds the suit's addValue as a percentage of the matching PI*
        // stat. IsEquTzTrue has already sorted EquList, so the joined key matches the dictionary
        // key.
        if (IsEquTzTrue(EquList))
        {
            key = String.Join(",", EquList.ToArray());
            suit = DBData.Suit_Dics[key];
            a_num_add = str2Int(suit.addValue);
            switch (suit.suitType)
            {
                case "1":
                    dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + (str2Int(dizi.PIHP) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "2":
                    dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + (str2Int(dizi.PIATT) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "3":
                    dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + (str2Int(dizi.PIDEF) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "4":
                    dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + (str2Int(dizi.PIMAG) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "9":
                    dizi.IFDEF = Convert.ToInt32(str2Int(dizi.IFDEF) + (str2Int(dizi.PIFDEF) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                default:
                    break;
            }
        }
        // Same bonus rule for a matching three-piece set.
        if (IsSpTzTrue(PetList))
        {
            key = String.Join(",", PetList.ToArray());
            suit = DBData.Suit_Dics[key];
            a_num_add = str2Int(suit.addValue);
            switch (suit.suitType)
            {
                case "1":
                    dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + (str2Int(dizi.PIHP) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "2":
                    dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + (str2Int(dizi.PIATT) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "3":
                    dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + (str2Int(dizi.PIDEF) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "4":
                    dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + (str2Int(dizi.PIMAG) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                case "9":
                    dizi.IFDEF = Convert.ToInt32(str2Int(dizi.IFDEF) + (str2Int(dizi.PIFDEF) * a_num_add) / 100f + 0.5f) + string.Empty;
                    break;
                default:
                    break;
            }
        }
        //铭阁属性
        MingGeInfo[] minggeinfoearrs = dizi.minggeInfo_arrs; //声明铭阁
        // Mingge entries add flat values for types "1"–"4". Null slots are skipped.
        foreach (MingGeInfo ssi in minggeinfoearrs)
        {
            if (ssi == null)
            {
                continue;
            }
            a_num_add = str2Int(ssi.KismetValue);
            switch (ssi.KismetType)
            {
                case "1":
                    dizi.IHP = Convert.ToInt32(str2Int(dizi.IHP) + a_num_add) + string.Empty;
                    break;
                case "2":
                    dizi.IATT = Convert.ToInt32(str2Int(dizi.IATT) + a_num_add) + string.Empty;
                    break;
                case "3":
                    dizi.IDEF = Convert.ToInt32(str2Int(dizi.IDEF) + a_num_add) + string.Empty;
                    break;
                case "4":
                    dizi.IMAG = Convert.ToInt32(str2Int(dizi.IMAG) + a_num_add) + string.Empty;
                    break;


                default:
                    break;
            }
        }



        // Skill unlocks depend on GenLevel and are refreshed after every recompute.
        OpenSkill(dizi); //重新计算 解锁条件
        if (isNeedUpdateDb)
        {
            // Persisting is optional. addExpDizi passes false, so a computed preview is never
            // written.
            DiziHelper.upDateDizi(dizi);
        }
    }

    public static void OpenSkill(Dizi _gen)
    {
        // Skills 2, 3 and 4 unlock at levels 20, 40 and 50 by going from 0 to level 1. Skills
        // already above 0 are left as they are.
        if (_gen.Skill2Lv == 0 && str2Int(_gen.GenLevel) >= 20) {
             _gen.Skill2Lv = 1;
		}
		if (_gen.Skill3Lv == 0 && str2Int(_gen.GenLevel) >= 40) {
			  _gen.Skill3Lv = 1;
		}
		if (_gen.Skill4Lv == 0 && str2Int(_gen.GenLevel) >= 50) {
			  _gen.Skill4Lv = 1;
		}
	}
	
	public static string getSkillOpenTishiStr( int place) {
		// place is 1-based and must be 1–4. The thresholds match those in OpenSkill.
		place--;
		string tishi ="";
		string[] openLevels = { "0","20","40","50"};
		tishi = "英雄等级升至" + openLevels[place] + "级或以上可开启此技能";
		return tishi;
	}
	
	public static int getCanOpenCZLibaoCount( int level) {
		int r = 0;
		// One more slot for every five levels, capped at 6: level 17 gives 3 and level 30 or above
		// gives 6.
		if (level < 5) {
			r = 0;
		}else if (level < 10) {
			r = 1;
		}else if (level < 15) {
			r = 2;
		}else if (level < 20) {
			r = 3;
		}else if (level < 25) {
			r = 4;
		}else if (level < 30) {
			r = 5;
		}else{
			r = 6;
		}
		return r;
	}
	
	public static int GetEquIntensifyPrice( int EquType, int EquLevel, int GEquLevel){
		// EquLevel 10 gives 20^2.5 × 0.5 + 200 ≈ 894.4 + 200 = 1094.4, which rounds to 1094.
		return Convert.ToInt32(Math.Pow(EquLevel * 2, 2.5) * 0.5 + 200);
	}

	public static int EquGrowNum(int glevel, int  AttributeType)
	{
		// A lookup by attribute type and glevel. Types 5–8 share one table, and type 9 uses the
		// same numbers as type 3. A glevel outside 0, 20–80 in steps of 10, or 100, or an
		// attribute type outside 1–9, gives 0.
		switch (AttributeType)
		{
			case 1:
				switch (glevel)
				{
					case 0:
						return 8;
					case 20:
						return 20;
					case 30:
						return 35;
					case 40:
						return 35;
					case 50:
						return 50;
					case 60:
						return 50;
					case 70:
						return 70;
					case 80:
						return 70;
					case 100:
						return 95;
					default: break;

				}
			
				break;
			case 2:
				switch (glevel)
				    {
				    case 0:
				        return 4;
				    case 20:
				        return 14;
				    case 30:
				        return 22;
				    case 40:
				        return 22;
				    case 50:
				        return 30;
				    case 60:
				        return 30;
				    case 70:
				        return 38;
				    case 80:
				        return 38;
				    case 100:
				        return 45;

						default: break;
				    }
				
				break;
			case 3:
				switch (glevel)
				{
					case 0:
						return 2;
					case 20:
						return 10;
					case 30:
						return 18;
					case 40:
						return 18;
					case 50:
						return 25;
					case 60:
						return 25;
					case 70:
						return 32;
					case 80:
						return 32;
					case 100:
						return 40;
					default: break;

				}
				
				break;
			case 4:
				switch (glevel)
				{
					case 0:
						return 4;
					case 20:
						return 12;
					case 30:
						return 20;
					case 40:
						return 20;
					case 50:
						return 28;
					case 60:
						return 28;
					case 70:
						return 35;
					case 80:
						return 35;
					case 100:
						return 42;
					default: break;

				}
				
				break;
			case 5:
			case 6:
			case 7:
			case 8:
				switch (glevel)
				{
					case 0:
						return 2;
					case 20:
						return 4;
					case 30:
						return 6;
					case 40:
						return 6;
					case 50:
						return 8;
					case 60:
						return 8;
					case 70:
						return 10;
					case 80:
						return 10;
					case 100:
						return 12;
					default: break;

				}
				
				break;
			case 9:
				switch (glevel)
				{
					case 0:
						return 2;
					case 20:
						return 10;
					case 30:
						return 18;
					case 40:
						return 18;
					case 50:
						return 25;
					case 60:
						return 25;
					case 70:
						return 32;
					case 80:
						return 32;
					case 100:
						return 40;
					default: break;

				}
				
				break;
			
			
		}
		return 0;
	}
   #region 静态方法,获取某个经验升级经验
    public static int HeroNextEXP(int _genrank, int _genlevel)
    {
        // Levels above 100 are read as 100. Level 0 or below gives a negative index and throws.
        if (_genlevel > 100)
        {
            _genlevel = 100;
        }
        return GenNextExp[_genlevel - 1];
    }

    public static int ZhuJiaoNextEXP(int _genLevel)
    {
        // From level 100 on, a fixed 100000 is returned, because lead_ary_AZ covers only levels
        // 1–99.
        if (_genLevel >= 100)
        {
            return 100000;
        }
        return lead_ary_AZ[_genLevel - 1];
    }
    #endregion

    public static bool IsZhuJiao(string genId)
    {
        int intGenId = str2Int(genId);
        // Gen ids 1994–1999 count as the leader. sorts in SortList put them first.
        return intGenId > 1993 && intGenId < 2000;
    }



    /// <summary>
    /// 排序  == 尽量使用此方法==
    /// </summary>
    /// <param name="list"></param>
    public static void SortList<T>(List<T> list)
    {
        // Chooses a comparer from the runtime element type. Lists of any other type are left
        // unsorted. The shared order variable is set on each comparison path before it is
        // returned.
        Type type = typeof(T);
        int order = 0;
        if (type == typeof(Dizi))
        {
            List<Dizi> diziList = list as List<Dizi>;
            diziList.Sort((Dizi d1, Dizi d2) =>
            {

                // Order of Dizi: leader ids first; then those with a positive GenOrderNum before
                // those with 0; then GenOrderNum and GenRank compared as strings; then higher
                // GenLevel first; then higher growStage first.
                if (IsZhuJiao(d1.GenId))
                {
                    order = -1;
                }
                else if (IsZhuJiao(d2.GenId))
                {
                    order = 1;
                }
                else if (str2Int(d1.GenOrderNum) > 0 && str2Int(d2.GenOrderNum) == 0)
                {
                    order = -1;
                }
                else if (str2Int(d1.GenOrderNum) == 0 && str2Int(d2.GenOrderNum) > 0)
                {
                    order = 1;
                }
                else
                {
                    order = d1.GenOrderNum.CompareTo(d2.GenOrderNum);
                    if (order == 0)
                    {
                        order = d1.GenRank.CompareTo(d2.GenRank);
                        if (order == 0)
                        {
                            if (str2Int(d1.GenLevel) > str2Int(d2.GenLevel))
                            {
                                order = -1;
                            }
                            else if (str2Int(d1.GenLevel) < str2Int(d2.GenLevel))
                            {
                                order = 1;
                            }
                            else if (str2Int(d1.growStage) > str2Int(d2.growStage))
                            {
                                order = -1;
                            }
                            else if (str2Int(d1.growStage) < str2Int(d2.growStage))
                            {
                                order = 1;
                            }
                        }

                    }
                }
                return order;
            });
        }
        else if (type == typeof(EquInfo))
        {
            List<EquInfo> equList = list as List<EquInfo>;
            equList.Sort(delegate(EquInfo equ1, EquInfo equ2)
            {

                // Equipment with a positive GenID comes first, then EquType compared as a string,
                // then higher GEquLevel and then higher EquLevel.
                if (str2Int(equ1.GenID) > 0 && str2Int(equ2.GenID) == 0)
                {
                    order = -1;
                }
                else if (str2Int(equ1.GenID) == 0 && str2Int(equ2.GenID) > 0)
                {
                    order = 1;
                }
                else
                {
                    order = equ1.EquType.CompareTo(equ2.EquType);
                    if (order == 0)
                    {
                        if (str2Int(equ1.GEquLevel) > str2Int(equ2.GEquLevel))
                        {
                            order = -1;
                        }
                        else if (str2Int(equ1.GEquLevel) < str2Int(equ2.GEquLevel))
                        {
                            order = 1;
                        }
                        else if (str2Int(equ1.EquLevel) > str2Int(equ2.EquLevel))
                        {
                            order = -1;
                        }
                        else if (str2Int(equ1.EquLevel) < str2Int(equ2.EquLevel))
                        {
                            order = 1;
                        }
                    }
                }
                return order;
            });
        }
        else if (type == typeof(EquSuipianInfo))
		{
            List<EquSuipianInfo> equSuipianlist = list as List<EquSuipianInfo>;
            equSuipianlist.Sort(delegate(EquSuipianInfo a, EquSuipianInfo b)
            {
				// Pieces flagged IsJiqi come first, then EquType as a string, then higher glevel,
				// then larger num.
				if (a.IsJiqi && !b.IsJiqi)
                {
                    return -1;
                }
                else if (!a.IsJiqi && b.IsJiqi)
                {
                    return 1;
                }
                else
                {
                    order = a.EquType.CompareTo(b.EquType);
                    if (order == 0)
                    {
                        if (str2Int(a.glevel) > str2Int(b.glevel))
                        {
                            order = -1;
                        }
                        else if (str2Int(a.glevel) < str2Int(b.glevel))
                        {
                            order = 1;
                        }
                        else if (a.num > b.num)
                        {
                            order = -1;
                        }
                        else if (a.num < b.num)
                        {
                            order = 1;
                        }
                    }
                }
                return order;
            });
        }
        else if (type == typeof(HunPoInfo))
        {
            List<HunPoInfo> hunpoList = list as List<HunPoInfo>;
            hunpoList.Sort(delegate(HunPoInfo h1, HunPoInfo h2)
            {
                // Fragments come in priority groups. First are those that can combine into a Dizi
                // not yet owned. Next are owned Dizi with enough fragments for IsCanWuDao. Then
                // owned before unowned, then SoulGenRank as a string, then a larger SoulCount.
                // Each IsContainsDizi call scans every stored Dizi, so the sort costs one scan per
                // check.
                if (!IsContainsDizi(h1.SoulGenID) && IsCanPinHe(h1))
                {//可以拼合
                    if (IsContainsDizi(h2.SoulGenID) || !IsCanPinHe(h2))
                    {
                        order = -1;
                        return order;
                    }
                }
                if (!IsContainsDizi(h2.SoulGenID) && IsCanPinHe(h2))
                {//可以拼合
                    if (IsContainsDizi(h1.SoulGenID) || !IsCanPinHe(h1))
                    {
                        order = 1;
                        return order;
                    }
                }
                if (IsContainsDizi(h1.SoulGenID) && IsCanWuDao(h1))
                {//已有英雄可以进阶
                    if (!IsContainsDizi(h2.SoulGenID) || !IsCanWuDao(h2))
                    {
                        order = -1;
                        return order;
                    }
                }
                if (IsContainsDizi(h2.SoulGenID) && IsCanWuDao(h2))
                {//已有英雄可以进阶
                    if (!IsContainsDizi(h1.SoulGenID) || !IsCanWuDao(h1))
                    {
                        order = 1;
                        return order;
                    }
                }

                if (IsContainsDizi(h1.SoulGenID) && !IsContainsDizi(h2.SoulGenID))
                {//已有英雄权重高
                    order = -1;
                }
                else if (IsContainsDizi(h2.SoulGenID) && !IsContainsDizi(h1.SoulGenID))
                {//已有英雄权重高
                    order = 1;
                }
                else
                {
                    order = h1.SoulGenRank.CompareTo(h2.SoulGenRank);
                    if (order == 0)
                    {
                        if (str2Int(h1.SoulCount) > str2Int(h2.SoulCount))
                        {
                            order = -1;
                        }
                        else if (str2Int(h1.SoulCount) < str2Int(h2.SoulCount))
                        {
                            order = 1;
                        }
                    }
                }
                return order;
            });
        }
        
    }

    //根据等级获取 拼合等级数量
    public static int getHunPoNumByRank(string _genRank)
    {
        int count = 0;
        // Fragments needed to combine a Dizi, by rank: 330 for rank 0 down to 10 for rank 4. Other
        // ranks need 0, so IsCanPinHe accepts any non-negative count for them.
        switch (str2Int(_genRank))
        {
            case 0:
                count = 330;
                break;
            case 1:
                count = 180;
                break;
            case 2:
                count = 80;
                break;
            case 3:
                count = 30;
                break;
            case 4:
                count = 10;
                break;
            default:
                break;

        }
        return count;
    }

    //获取英雄已经吸收的魂魄
    public static int GetHunpoAllNum(string genId)
    {
        ICollection<Dizi> col = DBData.Dizi_Data_Dics.Values;
        Dizi haveDizi = null;
        // The scan keeps the last Dizi with a matching GenId. Without one, the count comes from
        // the base table, which must contain genId or the lookup throws.
        foreach (Dizi item in col)
        {
            if (item.GenId.Equals(genId))
            {
                haveDizi = item;
            }
        }
        if (haveDizi == null)
        {
            return getHunPoNumByRank(DBData.Dizi_Base_Dics[genId].GenRank);
        }
        else
        {
            return EnlightGgoods(str2Int(haveDizi.GenRank));
        }
    }

    //是否已经持有英雄
    public static bool IsContainsDizi(string genId)
    {
        // A linear scan over all stored Dizi that compares GenId, so the cost grows with the
        // number owned.
        ICollection<Dizi> col = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi item in col)
        {
            if (item.GenId.Equals(genId))
            {
                return true;
            }
        }
        return false;
    }

    //是否已经持有英雄
    public static bool IsContainsDizi(Dizi gen)
    {
        ICollection<Dizi> col = DBData.Dizi_Data_Dics.Values;
        foreach (Dizi item in col)
        {
            if (item.GenId.Equals(gen.GenId))
            {
                return true;
            }
        }
        return false;
    }

    //是否可以拼合英雄
    public static bool IsCanPinHe(HunPoInfo hunpo)
    {
        // True once the fragment count reaches getHunPoNumByRank for the fragment's rank.
        return str2Int(hunpo.SoulCount) >= getHunPoNumByRank(hunpo.SoulGenRank);
    }

    //是否可以进阶英雄
    public static bool IsCanWuDao(HunPoInfo hunpo)
    {
        // Compares the count with EnlightGgoods, so rank 4 needs 20 and an unknown rank needs 320.
        return str2Int(hunpo.SoulCount) >= EnlightGgoods(str2Int(hunpo.SoulGenRank));
    }

    public static string GetNumOfGood(string id)
    {
        int count = 0;
        // GetOrAddCommonInfo is called with isAdd false, so it only classifies the id without
        // changing inventory. A result that matches none of the checked types gives "0".
        object info =GetOrAddCommonInfo(id, "1");
        if (info is GoodsInfo)
        {
            count = GoodsHelper.GetGoodNumByID(id);//物品
        }
        else if (info is SuiPianInfo)
        { //装备碎片
            SuiPianInfo spt = info as SuiPianInfo;
            count = EquHelper.GetEquSuiPianNumByID(spt.EquID);
        }
        else if (info is HunPoInfo)
        {
            HunPoInfo hunpo = info as HunPoInfo;
            count = DiziHelper.getHunPoNum(hunpo.SoulGenID);
        }
        else if (info is EquDuanZaoInfo)
        {
            EquDuanZaoInfo dz = info as EquDuanZaoInfo;
            count = EquHelper.GetEquDZTNumByID(dz.ID);
        }
        return count.ToString();
    }
    

    public static int GetEquInfoPrice(int GEquLevel, int EquLevel)
	{
		int equPrice = 0;//价格

		// GEquLevel 20 with EquLevel 1 gives (1 + 2000) × 0.6 = 1200.6, which rounds to 1201. A
		// GEquLevel outside 0 and 20–80 in steps of 10 gives 0.
		switch (GEquLevel)
		{
			case 0:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel, 2) + 1000) * 0.6);
				break;
			case 20:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel, 2.5) + 2000) * 0.6);
				break;
			case 30:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel, 2.5) * 2 + 4000) * 0.6);
				break;
			case 40:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel, 2.5) * 2 + 4000) * 0.6);
				break;
			case 50:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel, 2.5) * 4 + 6000) * 0.6);
				break;
			case 60:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel,2.5) * 4 + 6000) * 0.6);
				break;
			case 70:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel,2.5) * 6 + 8000) * 0.6);
				break;
			case 80:
				equPrice = Convert.ToInt32((Math.Pow(EquLevel,2.5) * 6 + 8000) * 0.6);
				break;
		}
		return equPrice;
	}



	public static int EnlightGEnligh(int glevel)
	{
		// glevel 20–80 in steps of 10 maps to fixed amounts. Any other value returns 1000.
		switch (glevel)
		{
			case 20:
				return 5;
			case 30:
				return 10;
			case 40:
				return 10;
			case 50:
				return 20;
			case 60:
				return 20;
			case 70:
				return 35;
			case 80:
				return 35;
			default:
				return 1000;
		}
	}

	public static int GetForgingNum(int level)
	{
		// Same level keys as EnlightGEnligh. Any other level returns 1000.
		switch (level)
		{
			case 20:
				return 5;
			case 30:
				return 20;
			case 40:
				return 20;
			case 50:
				return 50;
			case 60:
				return 50;
			case 70:
				return 80;
			case 80:
				return 80;
			default:
				return 1000;
		}
	}

	public static int GetForgingYLNum(int level)
	{
		// Same level keys again. Any other level returns 100000000.
		switch (level)
		{
			case 20:
				return 50000;
			case 30:
				return 100000;
			case 40:
				return 100000;
			case 50:
				return 200000;
			case 60:
				return 200000;
			case 70:
				return 500000;
			case 80:
				return 500000;
			default:
				return 100000000;
		}
	}

    public static string GetLabelNum(string num) {
        int intnum =  str2Int(num);
        // Values below 10000, including text that parses to 0, are returned unchanged. Larger
        // values are shown in units of ten thousand with one truncated digit: 123456 gives
        // "12.3W", 120000 gives "12W" and 129999 gives "12.9W".
        if (intnum < 10000)
        {
            return num;
        }
        int tenThousands = intnum / 10000;
        int thousands = (intnum % 10000 / 1000);
        if (thousands == 0)
        {
            return tenThousands + "W";
        }
        return tenThousands + "." + thousands + "W";
	}
	
}
