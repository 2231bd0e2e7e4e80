/*
 * Keeps a process-wide lookup from an effect key to an exported animation file and the name of the
 * animation inside it. Init fills the static table and sets isInit, and callers then look entries
 * up by key. Several keys share one file and a few share both file and animation name, so each
 * entry, not each file, stands for one playable animation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, but the shown members are all static, so the table exists without
/// any instance in a scene.
/// </summary>
public class AniData : MonoBehaviour
{
    /// <summary>
    /// Pair of file name and animation name; the constructor stores both strings as given, with no
    /// checks.
    /// </summary>
    public class AniInfo
    {
        public string jsonFileName;
        public string aniNameInJson;
        public AniInfo(string jN, string aN)
        {
            this.jsonFileName = jN;
            this.aniNameInJson = aN;
        }
    }
    /// <summary>
    /// Static and shared by every caller for the life of the process; nothing shown removes
    /// entries.
    /// </summary>
    public static Dictionary<string,AniInfo> aniInfoDic = new Dictionary<string, AniInfo>();
    /// <summary>
    /// Flag for callers to test before calling Init, because a second Init would add the same keys
    /// again.
    /// </summary>
    public static bool isInit = false;
    /// <summary>
    /// Fills the table with fixed entries. Dictionary.Add throws ArgumentException on a repeated
    /// key, so a second call fails at the first entry; isInit is set before the adds, so it reads
    /// true even if an add throws.
    /// </summary>
    public static void Init()
    {
        isInit = true;

        // Keys in this group name a file with the same base name, and the second argument picks
        // the animation inside it; most use 0, while some use 1 or 0_Copy1.
        aniInfoDic.Add("effice_1", new AniInfo("effice_1.ExportJson", "1"));
        aniInfoDic.Add("effice_3", new AniInfo("effice_3.ExportJson", "0"));
        aniInfoDic.Add("effice_5", new AniInfo("effice_5.ExportJson", "0"));
        aniInfoDic.Add("effice_12", new AniInfo("effice_12.ExportJson", "0"));
        aniInfoDic.Add("effice_14", new AniInfo("effice_14.ExportJson", "0"));
        aniInfoDic.Add("effice_24", new AniInfo("effice_24.ExportJson", "0"));
        aniInfoDic.Add("effice_34", new AniInfo("effice_34.ExportJson", "0"));
        aniInfoDic.Add("effice_42", new AniInfo("effice_42.ExportJson", "0"));
        aniInfoDic.Add("effice_45", new AniInfo("effice_45.ExportJson", "0"));
        aniInfoDic.Add("effice_51", new AniInfo("effice_51.ExportJson", "0"));
        aniInfoDic.Add("effice_62", new AniInfo("effice_62.ExportJson", "0"));
        aniInfoDic.Add("effice_63", new AniInfo("effice_63.ExportJson", "0"));
        aniInfoDic.Add("effice_79", new AniInfo("effice_79.ExportJson", "0"));
        aniInfoDic.Add("effice_81", new AniInfo("effice_81.ExportJson", "0"));
        aniInfoDic.Add("effice_82", new AniInfo("effice_82.ExportJson", "0"));
        aniInfoDic.Add("effice_83", new AniInfo("effice_83.ExportJson", "0"));
        // Animation names are arbitrary strings from the export and must match it exactly.
        aniInfoDic.Add("hero_head_effect", new AniInfo("hero_head_effect.ExportJson", "hahaha"));
        aniInfoDic.Add("effice_19", new AniInfo("effice_19.ExportJson", "0"));
        aniInfoDic.Add("effice_113", new AniInfo("effice_113.ExportJson", "0"));
        aniInfoDic.Add("effice_119", new AniInfo("effice_119.ExportJson", "0_Copy1"));
        // Both this key and the one above point at the same file and animation name, so either key
        // loads the same animation.
        aniInfoDic.Add("neweffice_119", new AniInfo("effice_119.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_60", new AniInfo("effice_60.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_68", new AniInfo("effice_68.ExportJson", "0"));
        aniInfoDic.Add("effice_11", new AniInfo("effice_11.ExportJson", "0"));
        aniInfoDic.Add("effice_15", new AniInfo("effice_15.ExportJson", "0"));
        aniInfoDic.Add("effice_52", new AniInfo("effice_52.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_16", new AniInfo("effice_16.ExportJson", "0"));
        aniInfoDic.Add("effice_2", new AniInfo("effice_2.ExportJson", "0"));
        aniInfoDic.Add("effice_69", new AniInfo("effice_69.ExportJson", "0"));
        aniInfoDic.Add("effice_17", new AniInfo("effice_17.ExportJson", "1"));
        aniInfoDic.Add("effice_66", new AniInfo("effice_66.ExportJson", "1"));
        aniInfoDic.Add("effice_57", new AniInfo("effice_57.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_59", new AniInfo("effice_59.ExportJson", "0"));
        aniInfoDic.Add("effice_32", new AniInfo("effice_32.ExportJson", "0"));
        aniInfoDic.Add("effice_46", new AniInfo("effice_46.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_25", new AniInfo("effice_25.ExportJson", "0"));
        aniInfoDic.Add("effice_54", new AniInfo("effice_54.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_4", new AniInfo("effice_4.ExportJson", "0"));
        aniInfoDic.Add("effice_38", new AniInfo("effice_38.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_70", new AniInfo("effice_70.ExportJson", "0"));

        // Keys here add a prefix to a numeric file name and select the animation named Animation1.
        aniInfoDic.Add("new3128", new AniInfo("3128.ExportJson", "Animation1"));
        aniInfoDic.Add("new3076", new AniInfo("3076.ExportJson", "Animation1"));
        aniInfoDic.Add("new3045", new AniInfo("3045.ExportJson", "Animation1"));
        // A key need not match its file: this entry reuses the effice_25 file but selects
        // animation 1, while the effice_25 key selects animation 0.
        aniInfoDic.Add("new3009", new AniInfo("effice_25.ExportJson", "1"));
        aniInfoDic.Add("new3000", new AniInfo("3000.ExportJson", "Animation1"));
        aniInfoDic.Add("new3032", new AniInfo("3032.ExportJson", "Animation1"));
        aniInfoDic.Add("new3010", new AniInfo("3010.ExportJson", "Animation1"));
        aniInfoDic.Add("new3127", new AniInfo("3127.ExportJson", "Animation1"));
        aniInfoDic.Add("new3160", new AniInfo("3160.ExportJson", "Animation1"));
        aniInfoDic.Add("new3027", new AniInfo("3027.ExportJson", "Animation1"));

        aniInfoDic.Add("effice_89", new AniInfo("effice_89.ExportJson", "1"));
        aniInfoDic.Add("effice_89a", new AniInfo("effice_89a.ExportJson", "0"));
        aniInfoDic.Add("effice_89b", new AniInfo("effice_89b.ExportJson", "0"));
        aniInfoDic.Add("effice_21", new AniInfo("effice_21.ExportJson", "0"));
        // Same file and animation as effice_57, registered under a second key.
        aniInfoDic.Add("effice_57s", new AniInfo("effice_57.ExportJson", "0_Copy1"));
        aniInfoDic.Add("effice_zhiliao", new AniInfo("effice_zhiliao.ExportJson", "0"));
        aniInfoDic.Add("effice_86", new AniInfo("effice_86.ExportJson", "0"));
        aniInfoDic.Add("effice_92b", new AniInfo("effice_92b.ExportJson", "0"));
        aniInfoDic.Add("effice_95", new AniInfo("effice_95.ExportJson", "0"));
        aniInfoDic.Add("effice_43", new AniInfo("effice_43.ExportJson", "0"));

        aniInfoDic.Add("effice_80", new AniInfo("effice_80.ExportJson", "0"));

        aniInfoDic.Add("effice_111", new AniInfo("effice_111.ExportJson", "0"));
        aniInfoDic.Add("effice_116", new AniInfo("effice_116.ExportJson", "0"));

        aniInfoDic.Add("effice_122", new AniInfo("effice_122.ExportJson", "0"));

        aniInfoDic.Add("effice_33", new AniInfo("effice_33.ExportJson", "0"));

        // These animation names include non-ASCII characters and are matched as written.
        aniInfoDic.Add("effice_36", new AniInfo("effice_36.ExportJson", "0我方发动"));
        aniInfoDic.Add("effice_124", new AniInfo("effice_124.ExportJson", "0我方发动"));
        aniInfoDic.Add("effice_125", new AniInfo("effice_125.ExportJson", "0我方发动"));

        // Single-file effects that select Animation1.
        aniInfoDic.Add("du", new AniInfo("du.ExportJson", "Animation1"));

        aniInfoDic.Add("yun", new AniInfo("yun.ExportJson", "Animation1"));

        // One shared file holds many named animations, and each key here equals the animation name
        // it selects, so a new entry needs both a key and a matching animation in that file.
        aniInfoDic.Add("hunluan", new AniInfo("extrabuff.ExportJson", "hunluan"));
        aniInfoDic.Add("fengji", new AniInfo("extrabuff.ExportJson", "fengji"));
        aniInfoDic.Add("lianji", new AniInfo("extrabuff.ExportJson", "lianji"));
        aniInfoDic.Add("po", new AniInfo("extrabuff.ExportJson", "po"));
        aniInfoDic.Add("xuelianghuiman", new AniInfo("extrabuff.ExportJson", "xuelianghuiman"));
        aniInfoDic.Add("mianyi", new AniInfo("extrabuff.ExportJson", "mianyi"));
        aniInfoDic.Add("fuhuo", new AniInfo("extrabuff.ExportJson", "fuhuo"));
        aniInfoDic.Add("wufang_up", new AniInfo("extrabuff.ExportJson", "wufang_up"));
        aniInfoDic.Add("wufang_down", new AniInfo("extrabuff.ExportJson", "wufang_down"));
        aniInfoDic.Add("fafang_up", new AniInfo("extrabuff.ExportJson", "fafang_up"));
        aniInfoDic.Add("fafang_down", new AniInfo("extrabuff.ExportJson", "fafang_down"));
        aniInfoDic.Add("gongji_up", new AniInfo("extrabuff.ExportJson", "gongji_up"));
        aniInfoDic.Add("gongji_down", new AniInfo("extrabuff.ExportJson", "gongji_down"));
        aniInfoDic.Add("xue_up", new AniInfo("extrabuff.ExportJson", "xue_up"));
        aniInfoDic.Add("xue_down", new AniInfo("extrabuff.ExportJson", "xue_down"));
        aniInfoDic.Add("nuqi_up", new AniInfo("extrabuff.ExportJson", "nuqi_up"));
        aniInfoDic.Add("nuqi_down", new AniInfo("extrabuff.ExportJson", "nuqi_down"));
        aniInfoDic.Add("fashu_up", new AniInfo("extrabuff.ExportJson", "fashu_up"));
        aniInfoDic.Add("fashu_down", new AniInfo("extrabuff.ExportJson", "fashu_down"));
        aniInfoDic.Add("baoji_up", new AniInfo("extrabuff.ExportJson", "baoji_up"));
        aniInfoDic.Add("baoji_down", new AniInfo("extrabuff.ExportJson", "baoji_down"));
        aniInfoDic.Add("shanbi_up", new AniInfo("extrabuff.ExportJson", "shanbi_up"));
        aniInfoDic.Add("shanbi_down", new AniInfo("extrabuff.ExportJson", "shanbi_down"));

        // Two keys with parallel files that differ only in the trailing digit.
        aniInfoDic.Add("dz_guang_0", new AniInfo("dz_guang_0.ExportJson", "Animation1"));
        aniInfoDic.Add("dz_guang_1", new AniInfo("dz_guang_1.ExportJson", "Animation1"));

        // Every key in the table must be unique, or Init throws at the repeated one.
        aniInfoDic.Add("dijichang", new AniInfo("dijichang.ExportJson", "Animation1"));
    }
}
