using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The home scene with a signed-in player, for the campaign and dungeon tests.</summary>
static class Campaign
{
    /// <summary>
    /// Paths start at the home scene's UI root and camera; Gk is the campaign view under them.
    /// </summary>
    public const string Cam = "UI Root/Camera/";
    public const string Gk = Cam + "Public_UI/CXL_GuanKa/";

    /// <summary>(6,1) with chapters 5001 and 5002 open and 5013's team dungeon too.</summary>
    public static readonly string BigData = "6,1 => 1 => ok => " + string.Join(" => ",
        Enumerable.Range(5001, 30).Select(i => i + ";" + (i < 5003 || i == 5013 ? 1 : 0) + ";0;" + (i == 5013 ? 1 : 0)));
    /// <summary>(6,2) of chapter 5001: 6001 and 6002 cleared on normal, 6003 the next.</summary>
    public const string SmallData = "6,2 => 1 => ok => 6001;1;3;0;0;0;1;0 => 6002;1;0;0;0;0;1;0 => 6003;0;0;0;0;0;0;0 => 6004;0;0;0;0;0;0;0 => 6005;0;0;0;0;0;0;0";

    /// <summary>
    /// Every campaign test starts here: replies is the reply text handed to GameHarness, and level
    /// becomes the player's groupDegree, which the sweep and level-up tests depend on.
    /// </summary>
    public static GameHarness Home(string replies, int level = 20)
    {
        GameHarness game = new GameHarness(replies);
        GameHarness.SetStatic(typeof(BaseMonoBehaviour), "isFight", false);
        GameHarness.SetStatic(typeof(GuanKaBehaviour), "IsGetGuanKaInfo", false);
        // These four static dictionaries are emptied so that the campaign is built only from this
        // run's replies.
        foreach (string f in new[] { "bigBarrierData", "smallBarrierData", "smallBarrierDics", "guanKaRecord" })
            ((IDictionary)typeof(GuanKaBehaviour).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // The id "7" is the id= in every request the tests look for; stamina 60 of 100, silver
        // 1000 and groupNowWeiwang 10 are the bases the assertions add to or take from, and
        // putongGuankaJindu 6003 makes 6003 the next normal stage.
        MenpaiInfo p = new MenpaiInfo("7");
        p.groupName = "侠客"; p.groupDegree = level.ToString(); p.groupVip = "0"; p.isNeedYindao = -1; p.zongPaiID = "0";
        p.groupTili = "60"; p.maxgroupTili = "100"; p.groupYinliang = "1000"; p.groupNowWeiwang = "10"; p.groupAllWeiwang = "1000";
        p.severNowTime = "2026-12-13 12:00:00"; p.realtimeSinceStartup = Time.realtimeSinceStartup;
        p.putongGuankaJindu = 6003;
        ApplicationData.MenPaiInfo = p;
        // Goods counts start empty, so a sweep has no tickets unless a test adds them.
        DBData.Goods_Data_Dics.Clear();
        Object.Instantiate(Resources.Load<GameObject>("Prefabs/DQ_SoundMain"));
        game.Load("shouye");
        game.Run(0.2f);
        return game;
    }

    /// <summary>Taps a main tab, as the player does.</summary>
    public static void Tab(GameHarness game, int i, float wait = 2f)
    {
        // Tab 2 opens the campaign and tab 0 goes back home.
        game.Click(Cam + "Tab_UI/Grid/Tab_" + i);
        game.Run(wait);
    }

    /// <summary>The campaign with chapter 5001's stages open.</summary>
    public static GameHarness Chapter(string replies, int level = 20)
    {
        // Replies are one per line: the chapter list and 5001's stages come first and the test's
        // own replies follow; with an empty string the text just ends in a newline.
        GameHarness game = Home(BigData + "\n" + SmallData + "\n" + replies, level);
        Tab(game, 2);
        game.Click(Gk + "Map/Panel/0000/5001");
        game.Run(0.5f);
        return game;
    }

    /// <summary>With the normal stages cleared, chapter 5001's elite tab and the dialog of its stage 6004.</summary>
    public static GameObject EliteStageDialog(GameHarness game)
    {
        // Progress 6029 gets past the elite tab's stage check; the tab still needs the chapter's
        // normal stages cleared in the replies, as the elite test shows.
        ApplicationData.MenPaiInfo.putongGuankaJindu = 6029;
        Tab(game, 2);
        game.Click(Gk + "Map/Panel/0000/5001");
        game.Run(0.5f);
        // Top/1 is the elite tab; the tests use Top/0 for the normal one and Top/2 for the team
        // dungeon.
        game.Click(Gk + "Small/Top/1");
        game.Click(Gk + "Small/Center/anchor/gk/6004");
        game.Run(0.2f);
        return Dialog(game, "DQ_GuanKaFightDialog");
    }

    /// <summary>The newest dialog that showDialog opened: the top of the dialog root where there is
    /// one, else the prefab's clone under the camera.</summary>
    public static GameObject Dialog(GameHarness game, string prefab)
    {
        GameObject root = game.Find(Cam + "Public_UI/dialog");
        // The root's children are looked up by number, so with two dialogs open the newest is the
        // child named "2".
        if (root != null && root.transform.childCount > 0)
            return game.Find(Cam + "Public_UI/dialog/" + root.transform.childCount);
        // With no dialog root, or an empty one, the clone under the camera is used, and null comes
        // back when that is missing too.
        return game.Find(Cam + prefab + "(Clone)");
    }

    /// <summary>The newest active object carrying T (dialogs left open stack up before it).</summary>
    public static GameObject Newest<T>() where T : Component { return Object.FindObjectsOfType<T>().Last().gameObject; }

    /// <summary>An existing object under go, or null.</summary>
    public static GameObject Under(GameObject go, string path)
    {
        Transform t = go.transform;
        foreach (string n in path.Split('/'))
        {
            Transform next = null;
            // Where two children share a name the last one wins; a missing name ends the walk with
            // null, not an exception.
            foreach (Transform c in t) if (c.name == n) next = c;
            if (next == null) return null;
            t = next;
        }
        return t.gameObject;
    }

    /// <summary>No exception was thrown in these scripts (the home screen's are another matter).</summary>
    public static void NoErrorIn(params string[] scripts)
    {
        // Errors are matched by the stack frame text "at <script>.", so errors from other scripts,
        // such as the home screen's, don't fail the test.
        foreach (string s in scripts) Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("at " + s + "."));
    }

    /// <summary>The toast on the home scene's camera, or null.</summary>
    public static string Toast(GameHarness game)
    {
        GameObject toast = game.Find(Cam + "DQ_showMsgToast(Clone)");
        return toast == null ? null : toast.GetComponent<UILabel>().text;
    }

    public static string Text(GameObject go, string path) { return Under(go, path).GetComponent<UILabel>().text; }

    public static void Tap(GameHarness game, GameObject go, string path, float wait = 0.5f)
    {
        // A wrong path makes Under return null, and the tap then throws on it, so a bad path shows
        // up as an exception here.
        GameHarness.Tap(Under(go, path));
        game.Run(wait);
    }

    /// <summary>Under the selected stage, the battle marker that takes its taps (the stage's own collider is off).</summary>
    public const string Marker = "/pkImage/animation";

    /// <summary>Taps the selected stage's marker on the chapter's map, then the dialog's fight
    /// button and the formation's challenge button.</summary>
    public static void Fight(GameHarness game, string stage, float wait = 4f)
    {
        // The stage must already be selected, as after Chapter or a click on it, since only its
        // marker takes taps.
        game.Click(Gk + "Small/Center/anchor/gk/" + stage + Marker);
        game.Run(0.2f);
        // pk_btn opens the formation view, found as the newest ZENRIDEXBuZhenBehaviour, whose
        // tiaozhan button starts the fight; wait lets the battle play out before its result is
        // read.
        Tap(game, Dialog(game, "DQ_GuanKaFightDialog"), "Auto/pk_btn");
        GameObject buzhen = Campaign.Newest<ZENRIDEXBuZhenBehaviour>();
        Tap(game, buzhen, "bg/bg_title/bg_texture/bg_Shang/tiaozhan", wait);
    }
}

public class GuanKaTests
{
    [Fact]
    public void CampaignTabShowsTheChaptersFivePerPageAndAChaptersStagesAndStageDialog()
    {
        using (GameHarness game = Campaign.Chapter(""))
        {
            // 6,1 is asked with an empty key; the 6,2 request checked below is keyed by the opened
            // chapter 5001.
            Assert.Contains("DoCommand 6,1 id=7 key= []", game.Requests);
            GameObject page = game.Find(Campaign.Gk + "Map/Panel/0001");
            // BigData lists chapters 5001 to 5030, five to a page, so page 0001 holds 5006 to
            // 5010, and 5013 is on page 0002: (5013 − 5001) / 5 = 2.
            Assert.Equal(new[] { "5006", "5007", "5008", "5009", "5010" }, page.transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal("苍龙岭", Campaign.Text(page, "5006/name1"));
            Assert.Equal("FZ_61", game.Find(Campaign.Gk + "Map/Panel/0000/5001").GetComponent<UISprite>().spriteName);
            // 5003 is closed in BigData, so its collider is off and Tap refuses it with an
            // exception.
            Assert.Throws<System.Exception>(() => game.Click(Campaign.Gk + "Map/Panel/0000/5003"));
            Assert.Contains("DoCommand 6,2 id=7 key= [5001]", game.Requests);
            GameObject gk = game.Find(Campaign.Gk + "Small/Center/anchor/gk");
            Assert.Equal("山道遇袭", Campaign.Text(gk, "6001/name"));
            // Progress 6003 puts the battle marker on 6003, while 6004, beyond it, can't be
            // tapped.
            Assert.True(Campaign.Under(gk, "6003/pkImage").activeSelf);
            Assert.False(Campaign.Under(gk, "6004").GetComponent<BoxCollider>().enabled);

            game.Click(Campaign.Gk + "Small/Center/anchor/gk/6001");
            game.Run(0.2f);
            GameObject dlg = Campaign.Dialog(game, "DQ_GuanKaFightDialog");
            Assert.Equal("山道遇袭", Campaign.Text(dlg, "Auto/name"));
            // A normal stage costs 6 stamina and has unlimited attempts; the elite stage in the
            // next test shows 12 and 1/3.
            Assert.Equal("消耗体力: 6", Campaign.Text(dlg, "Auto/saodang_left/tili"));
            Assert.Equal("挑战次数: 3/无限", Campaign.Text(dlg, "Auto/saodang_left/ciChu"));
            Assert.Equal("小经验丹", Campaign.Text(dlg, "Auto/bg_diaoluo/Panel/Grid/0000/name_lbl"));
            Campaign.NoErrorIn("GuanKaBehaviour");

            // The home music goes on from where the campaign's own music cut in.
            Campaign.Tab(game, 0);
            SoundBehaviour.Background.time = 30f;
            Campaign.Tab(game, 2);
            Assert.Equal("关卡地图", SoundBehaviour.Background.clip.name);
            Campaign.Tab(game, 0);
            Assert.Equal("主UI背景音效", SoundBehaviour.Background.clip.name);
            Assert.Equal(30f, SoundBehaviour.Background.time);
        }
    }

    [Fact]
    public void EliteTabOpensOnlyAfterStage6028AndAfterTheNormalStagesAreCleared()
    {
        using (GameHarness game = Campaign.Chapter(""))
        {
            // At progress 6003 the elite tab refuses with the stage it waits for; at 6029 it
            // refuses again because 6003 to 6005 are still uncleared in SmallData.
            game.Click(Campaign.Gk + "Small/Top/1");
            Assert.Equal("精英关卡通过 第三章 寨后密道 关卡后 开启！", Campaign.Toast(game));
            ApplicationData.MenPaiInfo.putongGuankaJindu = 6029;
            game.Click(Campaign.Gk + "Small/Top/1");
            Assert.Equal("上一个难度没有通关!", Campaign.Toast(game));
        }
        // The pattern matches only the all-zero stages 6003, 6004 and 6005, so each becomes e.g.
        // "6003;1;0;0;0;0;2;1", while 6001 and 6002 keep their own data.
        string allCleared = Campaign.SmallData.Replace(";0;0;0;0;0;0;0", ";1;0;0;0;0;2;1");
        using (GameHarness game = Campaign.Home(Campaign.BigData + "\n" + allCleared + "\n" + Pk + "1;0;520;55;null;0 => null => t => tac"))
        {
            GameObject dlg = Campaign.EliteStageDialog(game);
            Assert.Equal("消耗体力: 12", Campaign.Text(dlg, "Auto/saodang_left/tili"));
            Assert.Equal("挑战次数: 1/3", Campaign.Text(dlg, "Auto/saodang_left/ciChu"));
            // The normal tab is picked again to fight 6005 there; after that win the elite 6005
            // dialog must show its sweep panel.
            game.Click(Campaign.Gk + "Small/Top/0");
            Campaign.Fight(game, "6005");
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            game.Click(Campaign.Gk + "Small/Top/1");
            game.Click(Campaign.Gk + "Small/Center/anchor/gk/6005");
            game.Run(0.2f);
            Assert.True(Campaign.Under(Campaign.Dialog(game, "DQ_GuanKaFightDialog"), "Auto/bg_saodang").activeSelf);
        }
    }

    /// <summary>
    /// Fight reply for 6,7; each test appends the result line, then null or a level-up line, then
    /// two more fields. In the result line the first field is 1 for a win and 0 for a loss, the
    /// third is the silver, and the fifth the goods as id*count or null.
    /// </summary>
    const string Pk = "6,7 => 1 => ok => vig => buff => arr => r1|r2|r3 => ";

    [Fact]
    public void WonStageFightShowsTheRewardsAndMovesToTheNextStage()
    {
        using (GameHarness game = Campaign.Chapter(Pk + "1;0;520;55;4019*2;0 => null => t => tac"))
        {
            Campaign.Fight(game, "6003");
            // The fight key holds the stage and 1 in the first of its eight slots, the rest empty.
            Assert.Contains("DoCommand 6,7 id=7 key= [6003,1,,,,,,]", game.Requests);
            GameObject win = Campaign.Newest<BattleGkWin>();
            Assert.Equal("夜探山寨", Campaign.Text(win, "guanKaName"));
            Assert.Equal("+520", Campaign.Text(win, "player/yinBiText"));
            Assert.Equal("2", Campaign.Text(win, "goods/Grid/0000/num_bg/num_lbl"));
            // A win at 6003: stamina 60 − 6 = 54 and silver 1000 + 520 = 1540.
            Assert.Equal("54", ApplicationData.MenPaiInfo.groupTili);
            Assert.Equal("1540", ApplicationData.MenPaiInfo.groupYinliang);
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            // After the win the battle marker moves under 6004 and the progress follows it.
            Assert.Equal("6004", game.Find(Campaign.Gk + "Small/Center/anchor/gk/6004/pkImage").transform.parent.name);
            Assert.Equal(6004, ApplicationData.MenPaiInfo.putongGuankaJindu);
            Campaign.NoErrorIn("GuanKaBehaviour");
        }
    }

    [Fact]
    public void LostFightCostsTwoMoreStaminaAndItsTipsLeadToTheEquipment()
    {
        using (GameHarness game = Campaign.Chapter(Pk + "0;0;100;10;null;0 => null => t => tac"))
        {
            Campaign.Fight(game, "6003");
            // A loss takes 8 stamina, 60 − 8 = 52, two more than the 6 of a win.
            Assert.Equal("52", ApplicationData.MenPaiInfo.groupTili);
            Campaign.Tap(game, Campaign.Newest<BattleGkLost>(), "tieShi/icon_zhuangbeiqh");
            Assert.True(game.Find(Campaign.Cam + "Public_UI/FH_zhuangbei").activeSelf);
        }
    }

    [Fact]
    public void LevelUpShowsItsDialogAndThenTheFeatureItOpens()
    {
        // The player starts at level 11, and the level-up line "12;100;2000" names level 12 and
        // brings 2000 silver.
        using (GameHarness game = Campaign.Chapter(Pk + "1;0;520;55;null;0 => 12;100;2000 => t => tac", 11))
        {
            Campaign.Fight(game, "6003");
            GameObject up = Campaign.Newest<TweenLevelUpAnim>();
            Assert.Equal("恭喜您等级升到  LV.12", Campaign.Text(up, "lv_lbl"));
            // 1000 at the start + 520 from the fight + 2000 from the level-up = 3540.
            Assert.Equal("3540", ApplicationData.MenPaiInfo.groupYinliang);
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            // Closing the battle must show the feature opened at the new level.
            Assert.Equal("竞技场开启", Campaign.Text(Campaign.Newest<NewSceneBehaviour>(), "title"));
        }
    }

    [Fact]
    public void TooLittleStaminaOffersMoreInsteadOfTheFormation()
    {
        using (GameHarness game = Campaign.Chapter(""))
        {
            // 5 is below the stage's cost of 6, so pk_btn leads to the stamina offer and no
            // formation view opens.
            ApplicationData.MenPaiInfo.groupTili = "5";
            game.Click(Campaign.Gk + "Small/Center/anchor/gk/6003" + Campaign.Marker);
            game.Run(0.2f);
            Campaign.Tap(game, Campaign.Dialog(game, "DQ_GuanKaFightDialog"), "Auto/pk_btn");
            Assert.NotNull(Object.FindObjectOfType<TiLiBuZuBehaviour>());
            Assert.Null(Object.FindObjectOfType<ZENRIDEXBuZhenBehaviour>());
        }
    }

    /// <summary>Taps a stage (or the selected one's marker) and its dialog's sweep button (saoDan_1 or saoDan_10).</summary>
    static void Sweep(GameHarness game, string stage, string button)
    {
        // The stage must take taps: for a stage already selected, pass its marker path, as the
        // second call in the refusal test does.
        game.Click(Campaign.Gk + "Small/Center/anchor/gk/" + stage);
        game.Run(0.2f);
        Campaign.Tap(game, Campaign.Dialog(game, "DQ_GuanKaFightDialog"), "Auto/bg_saodang/" + button);
    }

    [Fact]
    public void SweepShowsEachRunAndAddsItsSilverExpAndCosts()
    {
        // The sweep reply holds two runs though ten are asked for, so the numbers below count
        // those two.
        using (GameHarness game = Campaign.Chapter("6,5 => 1 => ok => null => x => 1;6001;500;50;4019,4019 => 2;6001;500;50;null"))
        {
            // VIP 4 allows ten sweeps, and 20 of goods 4015 are there to be used up by them.
            ApplicationData.MenPaiInfo.groupVip = "4";
            DBData.Goods_Data_Dics["4015"] = 20;
            Sweep(game, "6001", "saoDan_10");
            // The key holds stage 6001, 1, ten runs and 0 because tickets are used; the gold case
            // in the next test sends 1.
            Assert.Contains("DoCommand 6,5 id=7 key= [6001,1,10,0]", game.Requests);
            GameObject over = Campaign.Dialog(game, "CXL_SaoDangOver");
            Assert.Equal("+500", Campaign.Text(over, "Panel/Auto/Panel/Table/0000/top/money"));
            Assert.Equal("2", Campaign.Text(over, "Panel/Auto/Panel/Table/0000/Grid/0001/num_bg/num_lbl"));
            // Two runs of 500 silver and 50 groupNowWeiwang: 1000 + 2 × 500 = 2000 and 10 + 2 × 50
            // = 110; stamina 60 − 2 × 6 = 48 and goods 4015 20 − 2 = 18.
            Assert.Equal("2000", ApplicationData.MenPaiInfo.groupYinliang);
            Assert.Equal("110", ApplicationData.MenPaiInfo.groupNowWeiwang);
            Assert.Equal("48", ApplicationData.MenPaiInfo.groupTili);
            Assert.Equal(18, GoodsHelper.GetGoodNumByID("4015"));
            Campaign.NoErrorIn("GuanKaBehaviour");
        }
    }

    [Fact]
    public void SweepNeedsLevelOrVipAClearedStageAndTicketsOrGold()
    {
        using (GameHarness game = Campaign.Chapter(""))
        {
            // Each refusal needs its own state: level 20 and VIP 0 for one sweep, VIP below 4 for
            // ten, VIP 1 on the uncleared 6003, then 6001 with no tickets.
            Sweep(game, "6001", "saoDan_1");
            Assert.Equal("扫荡1次功能30级开放,vip1及以上用户直接开放", Campaign.Toast(game));
            // 6001 is selected after the first tap, so its marker takes the tap.
            Sweep(game, "6001" + Campaign.Marker, "saoDan_10");
            Assert.Equal("扫荡10次功能vip4开放", Campaign.Toast(game));
            ApplicationData.MenPaiInfo.groupVip = "1";
            Sweep(game, "6003", "saoDan_1");
            Assert.Equal("该关卡没有通过,不能进行扫荡", Campaign.Toast(game));
            Sweep(game, "6001", "saoDan_1");
            GameObject buy = Campaign.Newest<TiLiBuZuBehaviour>();
            Assert.Equal("扫荡券不够!是否花费1灵石.进行扫荡!", Campaign.Text(buy, "auto/text"));
            // Accepting the gold offer sends the sweep with 1 as its last field.
            Campaign.Tap(game, buy, "auto/b-use-bt");
            Assert.Contains("DoCommand 6,5 id=7 key= [6001,1,1,1]", game.Requests);
        }
    }

    [Fact]
    public void UsedUpEliteAttemptsAreResetFromVip2()
    {
        // Stages 6003 to 6005 become cleared with 3 as their last field, which shows as used-up
        // elite attempts; 6,6 is the reset request checked below.
        string elite = Campaign.SmallData.Replace(";0;0;0;0;0;0;0", ";1;0;0;0;0;2;3");
        using (GameHarness game = Campaign.Home(Campaign.BigData + "\n" + elite + "\n6,8 => 1 => ok => 20 => 0 => 5\n6,6 => 1 => ok"))
        {
            GameObject dlg = Campaign.EliteStageDialog(game);
            Campaign.Tap(game, dlg, "Auto/pk_btn");
            GameObject reset = Campaign.Newest<TiLiBuZuBehaviour>();
            Campaign.Tap(game, reset, "auto/b-use-bt");
            // Below VIP 2 the reset offer is turned down with a toast.
            Assert.Equal("至少VIP2才能重置次数!", Campaign.Toast(game));
            ApplicationData.MenPaiInfo.groupVip = "2";
            Campaign.Tap(game, dlg, "Auto/pk_btn");
            Campaign.Tap(game, Campaign.Newest<TiLiBuZuBehaviour>(), "auto/b-use-bt");
            Assert.Contains("DoCommand 6,6 id=7 key= [6004]", game.Requests);
            // After the reset the same dialog shows no attempts used.
            Assert.Equal("挑战次数: 0/3", Campaign.Text(dlg, "Auto/saodang_left/ciChu"));
        }
    }

    [Fact]
    public void TeamDungeonShowsItsBossesFightsThemAndAddsTheSilverOnce()
    {
        // The 6,2 reply holds 5013's two stages; 22,20 gives the dungeon's attempts, extra-reward
        // end time and each boss's HP as shown, e.g. 3000/5000; 22,21 is the fight, whose result
        // line carries 800 damage.
        string replies = Campaign.BigData + "\n6,2 => 1 => ok => 6061;1;0;0;0;0;1;0 => 6062;0;0;0;0;0;0;0"
            + "\n22,20 => 1 => ok => 0 => 2026-12-13 13:00:00 => x_3000_5000 => x_6000_6000"
            + "\n22,21 => 1 => ok => vig => buff => arr => r1|r2 => 1;0;300;30;4114*1;800;4036*5000 => null => t => tac";
        using (GameHarness game = Campaign.Home(replies, 40))
        {
            ApplicationData.MenPaiInfo.zongPaiID = "3001";
            Campaign.Tab(game, 2);
            // 5013 is on page 0002 and is open in BigData with its team dungeon on.
            game.Click(Campaign.Gk + "Map/Panel/0002/5013");
            game.Run(0.5f);
            game.Click(Campaign.Gk + "Small/Top/2");
            game.Run(0.2f);
            Assert.Contains("DoCommand 22,20 id=7 key= [5013]", game.Requests);
            GameObject bottom = game.Find(Campaign.Gk + "Tdfb_bottom/bg/Tdfb_bottom_bg");
            Assert.Equal("今日剩余次数: [ffff00]2/2", Campaign.Text(bottom, "shengyucishu_num"));
            // Server time is 12:00:00 and the reward ends at 13:00:00, so under an hour is left;
            // the seconds depend on how long the run took, so only the start is compared.
            Assert.StartsWith("额外奖励剩余: [ffff00]00:59:", Campaign.Text(bottom, "ewaijiangli_num"));
            game.Click(Campaign.Gk + "Small/Center/anchor/gk/6061");
            game.Run(0.2f);
            Assert.Equal("剩余血量: 3000/5000", Campaign.Text(Campaign.Dialog(game, "DQ_GuanKaFightDialog"), "Auto/saodang_left/ciChu"));
            Campaign.Fight(game, "6061", 3.5f);
            Assert.Contains("DoCommand 22,21 id=7 key= [6061,,,,,,,]", game.Requests);
            GameObject td = Campaign.Under(Campaign.Newest<BattleBehaviour>(), "CXL_Battle_tdFuBen");
            Assert.Equal("贡献伤害: 800", Campaign.Text(td, "gongxianshanghai"));
            // 800 damage to a boss with 3000 of 5000 left: (5000 − 3000 + 800) / 5000 = 0.56,
            // shown as 56.0%.
            Assert.Equal("56.0%", Campaign.Text(td, "processBar_lbl"));
            Assert.Equal("2500", ApplicationData.MenPaiInfo.groupYinliang);
            // The dungeon fight leaves stamina at 60.
            Assert.Equal("60", ApplicationData.MenPaiInfo.groupTili);
            Assert.Equal("4036", Campaign.Under(Campaign.Dialog(game, "DQ_ZongPaiGetGoodDialog"), "Item/icon").GetComponent<UISprite>().spriteName);
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            // 22,20 is sent twice: once when the dungeon tab opens and once after the battle is
            // closed.
            Assert.Equal(2, game.Requests.Count(r => r.StartsWith("DoCommand 22,20 ")));

            // The damage button must ask 22,22 for chapter 5013.
            Campaign.Tap(game, bottom, "btns/btn_shanghai");
            Assert.Contains("DoCommand 22,22 id=7 key= [5013]", game.Requests);
            Campaign.NoErrorIn("GuanKaBehaviour");
        }
    }
}
