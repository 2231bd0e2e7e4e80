using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 全局数据: the signed-in player's state for the whole run (account, area, sect info, slot
/// counts), the sound switches kept in PlayerPrefs, and the string tables read from Resources.
/// The string tables are read on first use and then kept.
/// </summary>
public class ApplicationData
{
    //提示文字表 (Resources/S_Strings/strings.xml, <string name="key">text</string>)
    private const string TishiPath = "S_Strings/strings";
    //数组表 (Resources/S_Strings/arrays.xml, <string-array name="key"><item>..</item></string-array>)
    private const string ArraysPath = "S_Strings/arrays";
    //屏蔽字表 (Resources/S_Strings/FilterWords.txt, one word a line)
    private const string FilterName = "FilterWords";

    //PlayerPrefs keys of the sound switches
    private const string YinYuePrefsKey = "IsOpenYinYue";
    private const string YinXiaoPrefsKey = "IsOpenYinXiao";

    #region 账号

    //用户ID (account server's uid)
    public static string UID = string.Empty;
    //用户名
    public static string UName = string.Empty;
    //密码 (MD5 of the password and salt)
    public static string PWd = string.Empty;
    //区服ID
    public static string AreaID = string.Empty;
    //区服名
    public static string AreaName = string.Empty;
    //是否新建角色 (set when a character is created; the tab bar clears it on its first show)
    public static bool IsNewArea = false;
    //验证码: the key sent with every game-server request; empty until the sect info gives it
    public static string MacAddress = string.Empty;

    #endregion

    #region 门派

    //门派信息
    public static MenpaiInfo MenPaiInfo = new MenpaiInfo();
    //数据获取状态
    public static StatusInfo statusInfo = new StatusInfo();

    //弟子格子数 (owned) / 最大格子数
    public static string DiziGeziNum = "0";
    public static string DiziMaxGeziNum = "0";
    //装备格子数 (unequipped) / 最大格子数
    public static string EquGeziNum = "0";
    public static string EquMaxGeziNum = "0";

    #endregion

    #region 声音

    private static bool isOpenYinYue = true;
    private static bool isOpenYinXiao = true;

    /// <summary>
    /// 背景音乐开关. Setting it saves it to PlayerPrefs; getMusicPrefs reads it back.
    /// </summary>
    public static bool IsOpenYinYue
    {
        get { return isOpenYinYue; }
        set
        {
            isOpenYinYue = value;
            PlayerPrefs.SetInt(YinYuePrefsKey, value ? 1 : 0);
        }
    }

    /// <summary>
    /// 音效开关. Setting it saves it to PlayerPrefs; getMusicPrefs reads it back.
    /// </summary>
    public static bool IsOpenYinXiao
    {
        get { return isOpenYinXiao; }
        set
        {
            isOpenYinXiao = value;
            PlayerPrefs.SetInt(YinXiaoPrefsKey, value ? 1 : 0);
        }
    }

    /// <summary>
    /// 读取声音设置: both switches are on unless the player turned them off before.
    /// </summary>
    public static void getMusicPrefs()
    {
        isOpenYinYue = PlayerPrefs.GetInt(YinYuePrefsKey, 1) == 1;
        isOpenYinXiao = PlayerPrefs.GetInt(YinXiaoPrefsKey, 1) == 1;
    }

    #endregion

    #region 文字表

    private static Dictionary<string, string> _tishiDics;
    private static Dictionary<string, List<string>> _arraysDics;
    private static List<string> _filterList;

    /// <summary>
    /// 提示文字, by name. Read from the strings XML on first use; a missing file gives an empty
    /// table.
    /// </summary>
    public static Dictionary<string, string> TishiDics
    {
        get
        {
            if (_tishiDics == null)
            {
                string xml = loadText(TishiPath);
                _tishiDics = xml == null ? new Dictionary<string, string>() : new StringsSAXHandler(xml).getResult();
            }
            return _tishiDics;
        }
    }

    /// <summary>
    /// 数组, by name (e.g. the parts Utils.getMenpaiName joins into a sect name). Read from the
    /// arrays XML on first use; a missing file gives an empty table.
    /// </summary>
    public static Dictionary<string, List<string>> ArraysDics
    {
        get
        {
            if (_arraysDics == null)
            {
                string xml = loadText(ArraysPath);
                _arraysDics = xml == null ? new Dictionary<string, List<string>>() : new ArraysSAXHandler(xml).getResult();
            }
            return _arraysDics;
        }
    }

    /// <summary>
    /// 屏蔽字: words that chat, sect names and sect notices may not contain. Read on first use,
    /// one word a line; blank lines are left out, since an empty word would match any text.
    /// </summary>
    public static List<string> FilterList
    {
        get
        {
            if (_filterList == null)
            {
                _filterList = new List<string>();
                foreach (string word in ReadTxtUtils.getTxtList(FilterName))
                {
                    if (word.Length > 0 && !_filterList.Contains(word))
                    {
                        _filterList.Add(word);
                    }
                }
            }
            return _filterList;
        }
    }

    private static string loadText(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("ApplicationData: no text resource " + path);
            return null;
        }
        return asset.text;
    }

    #endregion
}
