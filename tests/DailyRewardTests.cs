using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The home scene with the player's figures set directly, for the screens it opens.</summary>
static class Daily
{
    public const string Cam = "UI Root/Camera/";
    /// <summary>The shared dialog root: the dialogs stack under it as 1, 2, ...</summary>
    public const string Dlg = "Public_UI/dialog/";

    public static GameHarness Open(string replies, string vip = "0", bool batch = false)
    {
        if (batch) replies = Batch() + "\n" + replies;
        GameHarness game = new GameHarness("uc_login => 10001|player1\n" + replies);
        game.Load("Main");
        game.Run(0.3f);
        ApplicationData.MenPaiInfo = new MenpaiInfo { groupId = "7", groupVip = vip, groupYuanbao = "1000", groupYinliang = "500", groupTili = "10", maxgroupTili = "100", groupDegree = "10", groupNowWeiwang = "0", groupAllWeiwang = "100", isNeedYindao = -1, qiandaoTishi = "0", roleGenId = "1994", userOnlyID = "U7", severNowTime = "2016-12-24 10:00:00" };
        GameHarness.SetStatic(typeof(ShouYeBehaviour), "isFromChooseServer", batch);
        game.Load("shouye");
        game.Run(batch ? 0.6f : 0.2f);
        return game;
    }

    /// <summary>The home's first batch: the player (1,2) in group 7, level 10, 1000 gold, the guide over;
    /// empty tables.</summary>
    public static string Batch()
    {
        string[] f = Enumerable.Repeat("0", 59).ToArray();
        f[0] = "1"; f[2] = "7"; f[5] = "10"; f[8] = "100"; f[9] = "1000"; f[12] = "100"; f[21] = "-1"; f[24] = "2016-12-24 10:00:00"; f[27] = "1994";
        return "1,2 => " + string.Join(" => ", f) + "\n2,2 => 0\n2,6 => 0\n7,1 => 0\n3,15 => 0\n4,8 => 0\n4,11 => 0\n4,1 => 0";
    }

    /// <summary>The game's own dialog call, made from the home's scene manager.</summary>
    public static GameObject Dialog(string prefab) { return Object.FindObjectOfType<SceneManagerBehaviour>().showDialog(prefab); }

    public static void Tap(this GameHarness game, string path, float run = 0.2f) { game.Click(Cam + path); game.Run(run); }
    public static GameObject At(this GameHarness game, string path) { return game.Find(Cam + path.TrimEnd('/')); }
    public static string CamText(this GameHarness game, string path) { return game.At(path).GetComponent<UILabel>().text; }
    public static bool CamShown(this GameHarness game, string path) { GameObject go = game.At(path); return go != null && go.activeInHierarchy; }

    /// <summary>The texts of the toasts on screen, oldest first.</summary>
    public static List<string> Toasts(this GameHarness game)
    {
        return game.Find("UI Root/Camera").transform.Cast<Transform>().Where(t => t.name == "DQ_showMsgToast(Clone)").Select(t => t.GetComponent<UILabel>().text).ToList();
    }

    public static string LastSent(this GameHarness game, string cmd) { return game.Requests.LastOrDefault(r => r.StartsWith("DoCommand " + cmd + " ")); }
}

public class DailyRewardTests
{
    const string SignIn = Daily.Dlg + "1/AutoScale/bg_title/bg_texture/", Grid = SignIn + "bg_kuang/scrollview/Grid/";
    const string Month = "14,35 => 1 => 0 => 3 => 0 => {0} => _4016*1_1_0 => _4009*2_2_0 => _4016*5_3_{1} => _4016*3_4_{1} => _4015*1_5_0\n14,36 => 1 => 0 => 4016*3";

    static GameHarness OpenSignIn(string today, string vipSlot, string vip = "0")
    {
        GameHarness game = Daily.Open(string.Format(Month, today, vipSlot), vip);
        game.Tap("Public_UI/DQ_Shouye_UI/qiandao");
        return game;
    }

    [Fact]
    public void SignInFillsTheMonthClaimsTodayAndOffersTheVipDouble()
    {
        using (GameHarness game = OpenSignIn("0", "2"))
        {
            Assert.NotNull(game.LastSent("14,35"));
            Assert.Equal(31, game.At(Grid).transform.childCount);
            Assert.Equal("本月已累计签到3次", game.CamText(SignIn + "lbl_times"));
            Assert.True(game.CamShown(Grid + "3/right") && !game.CamShown(Grid + "4/black"));
            Assert.Equal("v2", game.At(Grid + "4/vip").GetComponent<UISprite>().spriteName);
            int before = GoodsHelper.GetGoodNumByID("4016");

            game.Tap(Grid + "4");
            Assert.NotNull(game.LastSent("14,36"));
            Assert.Equal("数量:3", game.CamText(Daily.Dlg + "2/middle/panel/Grid/DQ_GoodsList_item(Clone)/num"));
            Assert.Equal(before + 3, GoodsHelper.GetGoodNumByID("4016"));
            game.Tap(Daily.Dlg + "2/middle/btn");
            Assert.Equal("本月已累计签到4次", game.CamText(SignIn + "lbl_times"));
            Assert.True(game.CamShown(Grid + "4/black") && !game.CamShown(Grid + "4/right"));
            Assert.Equal("1", ApplicationData.MenPaiInfo.qiandaoTishi);

            game.Tap(Grid + "4");
            Assert.Equal("购买VIP2可再签到1次此奖励", game.CamText(Daily.Dlg + "2/AutoScale/Label"));
            game.Tap(SignIn + "btn_rule");
            Assert.NotNull(game.At(Daily.Dlg + "3/AutoScale/quit_btn"));
        }
    }

    [Fact]
    public void AVipAtTheSlotsLevelClaimsBothAtOnceOrTheSecondLater()
    {
        using (GameHarness game = OpenSignIn("0", "2", "2"))
        {
            game.Tap(Grid + "4");
            game.Tap(Daily.Dlg + "2/middle/btn");
            Assert.True(game.CamShown(Grid + "4/black") && game.CamShown(Grid + "4/right"));
        }
        using (GameHarness game = OpenSignIn("1", "2", "2"))
        {
            Assert.True(game.CamShown(Grid + "3/black") && !game.CamShown(Grid + "3/right"));
            game.Tap(Grid + "3");
            Assert.NotNull(game.LastSent("14,36"));
            game.Tap(Daily.Dlg + "2/middle/btn");
            Assert.True(game.CamShown(Grid + "3/right"));
        }
    }

    [Fact]
    public void ClaimedSlotsRefuseAndLaterOnesShowTheirItem()
    {
        using (GameHarness game = OpenSignIn("1", "0"))
        {
            foreach (string done in new[] { "2", "3" })
            {
                game.Tap(Grid + done);
                Assert.Equal(new[] { "此奖励已领取" }, game.Toasts());
                game.Run(1f);
            }
            game.Tap(Grid + "5");
            Assert.Equal("扫荡券", game.CamText(Daily.Dlg + "2/icon/lb_name"));
            Assert.EndsWith("(累计第[ffff00]5[-]次签到才能领取此奖励)", game.CamText(Daily.Dlg + "2/lb_desc"));
            Assert.Null(game.LastSent("14,36"));
        }
    }

    [Fact]
    public void TheHomesBatchOpensTheSevenDayLoginWhoseClaimShowsTheRewards()
    {
        string days = string.Join(" => ", Enumerable.Range(1, 7).Select(d => d + (d == 1 ? "_1" : "_0")));
        using (GameHarness game = Daily.Open("3,17 => 1 => 0 => a;b|c\n14,61 => 1 => 0 => 0 => " + days + "\n14,62 => 1 => 0 => 4016*2,4009*1", "0", true))
        {
            game.Tap(Daily.Dlg + "1/LKL_gonggao/stretch/btn_close");
            Assert.True(game.CamShown(Daily.Dlg + "1/yuanbao_get") && game.CamShown(Daily.Dlg + "1/yb_yiliangqu"));
            Assert.False(game.CamShown(Daily.Dlg + "1/xushu_get") || game.CamShown(Daily.Dlg + "1/xs_yiliangqu"));
            game.Tap(Daily.Dlg + "1/lingqu1");
            Assert.NotNull(game.LastSent("14,62"));
            Transform list = game.At(Daily.Dlg + "1/middle/panel/Grid").transform;
            Assert.Equal(new[] { "体力丹", "洗练石" }, list.Cast<Transform>().Select(t => t.Find("name").GetComponent<UILabel>().text));
            Assert.EndsWith("#1", ApplicationData.MenPaiInfo.QiRiLoginStr);
        }
        using (GameHarness game = Daily.Open("3,17 => 1 => 0 => a;b|c\n14,61 => 1", "0", true))
        {
            Assert.Null(GameObject.Find("DQ_processDialog(Clone)"));
            game.Tap(Daily.Dlg + "1/LKL_gonggao/stretch/btn_close");
            Assert.Empty(EngineLoop.Errors);
        }
    }

    const string Home = "Public_UI/DQ_Shouye_UI/", Yueka = "Public_UI/Zyx_huodong/Scroll View/Grid/Yueka_UI/", Items = Yueka + "Matter/ScrollView/Grid/";

    [Fact]
    public void MonthCardShowsTheCardsBuysOneAndClaimsIt()
    {
        const string Cards = " => 101;月卡;10 => 102;季卡;30 => 103;年卡;50";
        using (GameHarness game = Daily.Open("14,20 => 1 => 0 => 0 => 0 => 0 => 0" + Cards + "\n14,28 => 0 => 灵石不足\n14,28 => 1 => 0\n14,21 => 1 => 0 => 4037*30"))
        {
            game.Tap(Home + "huodong", 0.5f);
            Assert.NotNull(game.LastSent("14,20"));
            Assert.All(new[] { "1", "2", "3" }, i => Assert.Equal("goumai", game.At(Items + "item_" + i + "/btn_lq/Sprite").GetComponent<UISprite>().spriteName));
            Assert.Equal(1f, game.At(Yueka).GetComponent<UIWidget>().alpha);
            Assert.NotNull(game.At(Yueka + "Matter/Container").GetComponent<ScrollControl>().parentScroll);
            game.Tap(Items + "item_3/btn_lq");
            Assert.Equal("灵石不足", game.Toasts().Last());
            Assert.True(game.At(Items + "item_1/btn_lq").GetComponent<BoxCollider>().enabled);
            game.Tap(Items + "item_2/btn_lq");
            Assert.EndsWith("[0,0,102,0]", game.LastSent("14,28"));
            Assert.Equal("购买成功!", game.Toasts().Last());
            Assert.False(game.At(Items + "item_1/btn_lq").GetComponent<BoxCollider>().enabled);
            game.Tap(Items + "item_2/btn_lq");
            Assert.EndsWith("[102]", game.LastSent("14,21"));
            Assert.Equal("获得灵石:30灵石", game.Toasts().Last());
            Assert.Equal(-1, (int)Camera.main.GetComponent<UICamera>().eventReceiverMask);
        }
        using (GameHarness game = Daily.Open("14,20 => 1 => 0 => 0 => 0 => 1 => 102" + Cards))
        {
            game.Tap(Home + "huodong", 0.5f);
            GameObject owned = game.At(Items + "item_2/btn_lq");
            Assert.Equal("lingqu", owned.transform.Find("Sprite").GetComponent<UISprite>().spriteName);
            Assert.False(owned.GetComponent<BoxCollider>().enabled);
        }
    }

    const string Rows = "Public_UI/Zyx_huodong/Scroll View/Grid/DianZan/Panel/Auto/center/Scroll View/Grid/";

    [Fact]
    public void RespectsListTheTopFiveAndArePaidOnceEach()
    {
        using (GameHarness game = Daily.Open("14,33 => 1 => 0 => 0;剑圣;80;1001;1;101;12 => 0;药王;75;1002;2;102;8 => 1;铁拳;70;1003;3;103;5\n14,34 => 1 => 0"))
        {
            game.Tap(Home + "huodong", 0.3f);
            Assert.NotNull(game.LastSent("14,33"));
            Assert.Equal(new[] { "剑圣", "药王", "铁拳" }, game.At(Rows).transform.Cast<Transform>().Select(r => r.Find("name").GetComponent<UILabel>().text));
            Assert.Equal("第二名", game.CamText(Rows + "1/pm"));
            game.Tap(Rows + "1/button");
            Assert.EndsWith("[102,2]", game.LastSent("14,34"));
            Assert.Equal("膜拜:9次", game.CamText(Rows + "1/dz"));
            Assert.Equal("恭喜获得2000元宝!", game.Toasts().Last());
            int sent = game.Requests.Count;
            game.Tap(Rows + "1/button");
            game.Tap(Rows + "2/button");
            Assert.Equal("已经被膜拜过了!", game.Toasts().Last());
            Assert.Equal(sent, game.Requests.Count);
        }
    }

    [Fact]
    public void ASingleRowOfRespectsTakesItsTap()
    {
        using (GameHarness game = Daily.Open("14,33 => 1 => 0 => 0;剑圣;80;1001;1;101;12\n14,34 => 1 => 0"))
        {
            game.Tap(Home + "huodong", 0.3f);
            game.Tap(Rows + "0/button");
            Assert.EndsWith("[101,1]", game.LastSent("14,34"));
        }
    }
}
