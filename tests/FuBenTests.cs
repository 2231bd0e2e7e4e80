using System.Linq;
using UnityEngine;
using Xunit;

public class FuBenTests
{
    const string Ui = Campaign.Cam + "Public_UI/Zyx_FuBen_UI/";
    const string Fight = "21,3 => 1 => ok => vig => buff => arr => r1|r2|r3 => 1;0;800;60;4019*1 => null => t => tac";

    /// <summary>The dungeon tab, on a Sunday (every dungeon open) unless another day is given.</summary>
    static GameHarness Menu(string replies, int level = 45, string now = "2026-12-13 12:00:00")
    {
        GameHarness game = Campaign.Home(replies, level);
        MenpaiInfo p = ApplicationData.MenPaiInfo;
        p.severNowTime = now;
        p.zhuishanTime = p.pantaoTime = p.chuanchengTime = p.xianrenTime = p.shenmoTime = "#";
        Campaign.Tab(game, 3, 0.5f);
        return game;
    }

    static void Tap(GameHarness game, string path) { game.Click(Ui + path); game.Run(0.3f); }

    static void Challenge(GameHarness game, string pkButton)
    {
        Tap(game, pkButton);
        GameObject buzhen = Campaign.Newest<ZENRIDEXBuZhenBehaviour>();
        Campaign.Tap(game, buzhen, "bg/bg_title/bg_texture/bg_Shang/tiaozhan", 3f);
    }

    [Fact]
    public void BountyListsItsStagesAndAWonFightCountsAndStartsTheCooldown()
    {
        using (GameHarness game = Menu(Fight))
        {
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/0");
            Tap(game, "Transcript1/startview1/startbtn");
            GameObject row = game.Find(Ui + "Transcript1/startview2/Scroll View/Grid/1");
            Assert.Equal("400000", Campaign.Text(row, "right"));
            Assert.Equal("20级开放", Campaign.Text(row, "open_Label"));
            Challenge(game, "Transcript1/startview2/Scroll View/Grid/0/pk_btn");
            Assert.Contains("DoCommand 21,3 id=7 key= [7000,,,,,,]", game.Requests);
            Assert.Contains(game.Requests, r => r.StartsWith("DoCommand 3,14 "));
            Assert.Equal("+800", Campaign.Text(Campaign.Newest<BattleGkWin>(), "player/yinBiText"));
            Assert.Equal("已参加1场，剩1次机会", Campaign.Text(game.Find(Ui + "Transcript1/startview1"), "last_xs_Label"));
            Tap(game, "Transcript1/startview1/startbtn");
            Assert.Equal("冷却时间未到", Campaign.Toast(game));
            Campaign.NoErrorIn("TransView3Behaviour", "TranscriptBehaviour");
        }
    }

    [Fact]
    public void PeachFeastAndSecretRealmsListTheirOwnStagesAndFightThem()
    {
        using (GameHarness game = Menu(Fight))
        {
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/1");
            Tap(game, "Transcript3/startview1/startbtn");
            Assert.Equal("4016", Campaign.Under(game.Find(Ui + "Transcript3/startview2/Scroll View/Grid/0"), "Item/icon").GetComponent<UISprite>().spriteName);
            Challenge(game, "Transcript3/startview2/Scroll View/Grid/0/pk_btn");
            Assert.Contains("DoCommand 21,3 id=7 key= [7004,,,,,,]", game.Requests);
            Assert.Equal(1, ApplicationData.MenPaiInfo.pantaocishu);
            Tap(game, "title_back/right_btn/btn_back");

            Tap(game, "FuBen_Main_UI/Scroll View/Grid/3");
            Tap(game, "Transcript4/Scroll View/Grid/1");
            Assert.Equal("mijing_xianren", game.Find(Ui + "title_back/right_btn/title/zi_sp").GetComponent<UISprite>().spriteName);
            Challenge(game, "Transcript4/mijing1/Grid/0/pk_btn");
            Assert.Contains("DoCommand 21,3 id=7 key= [7012,,,,,,]", game.Requests);
            Assert.Equal("当前次数:1/2", Campaign.Text(game.Find(Ui + "Transcript4/mijing1"), "topsp/cishu_lbl"));
            Tap(game, "title_back/right_btn/btn_back");
            Assert.True(game.Find(Ui + "Transcript4/Scroll View").activeSelf);
            Tap(game, "title_back/right_btn/btn_back");
            Assert.True(game.Find(Ui + "FuBen_Main_UI").activeSelf);
            Assert.Equal("title_fuben", game.Find(Ui + "title_back/right_btn/title/zi_sp").GetComponent<UISprite>().spriteName);
            Campaign.NoErrorIn("TransView4Behaviour", "TransView5Behaviour");
        }
    }

    [Fact]
    public void DungeonsOpenByLevelAndWeekday()
    {
        using (GameHarness game = Menu("", 9))
        {
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/0");
            Assert.Equal("悬赏令10级开放！", Campaign.Toast(game));
        }
        using (GameHarness game = Menu("", 30, "2026-12-14 12:00:00"))
        {
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/0");
            Assert.Equal("此副本每周二，周四，周六，周日开放", Campaign.Toast(game));
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/4");
            Assert.Equal("紫金矿场42级开放！", Campaign.Toast(game));
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/3");
            Tap(game, "Transcript4/Scroll View/Grid/0");
            Assert.Equal("此副本每周二，周五，周日开放", Campaign.Toast(game));
            Tap(game, "Transcript4/Scroll View/Grid/1");
            Tap(game, "Transcript4/mijing1/Grid/3/pk_btn");
            Assert.Equal("未达到开放等级", Campaign.Toast(game));
        }
    }
}
