using System.Linq;
using UnityEngine;
using Xunit;

public class FuBenTests
{
    const string Ui = Campaign.Cam + "Public_UI/Zyx_FuBen_UI/";
    /// <summary>
    /// Replies are fields split by " =&gt; ". The 800 in the result row is what the win screen
    /// shows as "+800".
    /// </summary>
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

    /// <summary>
    /// Each tap runs 0.3 s so that the reply and the screen change have landed before the next
    /// check.
    /// </summary>
    static void Tap(GameHarness game, string path) { game.Click(Ui + path); game.Run(0.3f); }

    static void Challenge(GameHarness game, string pkButton)
    {
        Tap(game, pkButton);
        GameObject buzhen = Campaign.Newest<ZENRIDEXBuZhenBehaviour>();
        // Three seconds let the battle play out to its result screen.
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
            // The first bounty stage is sent as 7000. The peach feast's first stage is sent as
            // 7004, and the second realm's first as 7012.
            Challenge(game, "Transcript1/startview2/Scroll View/Grid/0/pk_btn");
            Assert.Contains("DoCommand 21,3 id=7 key= [7000,,,,,,]", game.Requests);
            Assert.Contains(game.Requests, r => r.StartsWith("DoCommand 3,14 "));
            Assert.Equal("+800", Campaign.Text(Campaign.Newest<BattleGkWin>(), "player/yinBiText"));
            // One won fight counts as one entry, and starting again at once runs into the
            // cooldown.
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
            // Back from a realm's stages returns to the realm list first. A second back returns to
            // the dungeon menu, with its own title.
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
        // Level 9 is one below the bounty's opening level of 10.
        using (GameHarness game = Menu("", 9))
        {
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/0");
            Assert.Equal("悬赏令10级开放！", Campaign.Toast(game));
        }
        // This is the day after the default Sunday, a Monday, when the bounty and the first secret
        // realm are closed.
        using (GameHarness game = Menu("", 30, "2026-12-14 12:00:00"))
        {
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/0");
            Assert.Equal("此副本每周二，周四，周六，周日开放", Campaign.Toast(game));
            // At level 30 the mine, which opens at 42, is still shut.
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/4");
            Assert.Equal("紫金矿场42级开放！", Campaign.Toast(game));
            Tap(game, "FuBen_Main_UI/Scroll View/Grid/3");
            Tap(game, "Transcript4/Scroll View/Grid/0");
            Assert.Equal("此副本每周二，周五，周日开放", Campaign.Toast(game));
            Tap(game, "Transcript4/Scroll View/Grid/1");
            // The second realm is open on this day, but its fourth stage needs a higher level than
            // 30.
            Tap(game, "Transcript4/mijing1/Grid/3/pk_btn");
            Assert.Equal("未达到开放等级", Campaign.Toast(game));
        }
    }

    const string Mine = "Transcript5/";
    const string Find = "23,2 => 1 => ok => x => 1500 => NPC,5,h1,0,800011|100|100,0;NPC,5,h2,1,800031|100|100,0 => null";

    /// <summary>The mine screen, with hero G1 (the lead) the only hero.</summary>
    static GameHarness Mines(string replies)
    {
        GameHarness game = Menu(replies);
        // player1 matches the owner field of the owned-mine rows used below.
        ApplicationData.UName = "player1";
        Dizi g1 = DBData.Dizi_Base_Dics["1994"].getCopyDizi();
        g1.ID = "G1";
        // Clearing the hero table leaves G1 as the only hero, so the formation's first slot is
        // always G1.
        DBData.Dizi_Data_Dics.Clear();
        DBData.Dizi_Data_Dics["G1"] = g1;
        Tap(game, "FuBen_Main_UI/Scroll View/Grid/4");
        return game;
    }

    /// <summary>Places the hero in the open formation and taps one of its buttons.</summary>
    static void Formation(GameHarness game, string button)
    {
        GameObject buzhen = Campaign.Newest<ZENRIDEXBuZhenBehaviour>();
        // The hero's card is tapped first to place it. The action button then sends G1 in the
        // first slot.
        Campaign.Tap(game, buzhen, "Scroll View/S_Grid/0000/dibg", 1f);
        Campaign.Tap(game, buzhen, "bg/bg_title/bg_texture/bg_Shang/" + button, 3f);
    }

    [Fact]
    public void MineIsFoundAttackedGarrisonedAndWithdrawnFrom()
    {
        // Replies are taken in request order. The 3,28 reply of four empty rows means no hero is
        // on guard when the screen opens.
        string replies = "3,28 => 1 => ok => ,,,,,;,,,,,;,,,,,;,,,,,\n23,1 => 1 => ok => b => 1000 => null\n" + Find
            + "\n23,3 => 1 => ok => vig => buff => arr => r1|r2 => 1;0;200;20;null => null => t => tac => a => 12 => x => null"
            + "\n23,4 => 1 => ok => 0 => 50 => 125 => null\n23,5 => 1 => ok => 12.7 => null";
        using (GameHarness game = Mines(replies))
        {
            Assert.Contains("DoCommand 3,28 id=7 key= [12,15]", game.Requests);
            Assert.Equal("1000", Campaign.Text(game.Find(Ui + Mine + "iHaveNothing"), "AutoScale/lbCost"));
            Tap(game, Mine + "iHaveNothing/AutoScale/btnFind");
            Assert.Contains("DoCommand 23,2 id=7 key= []", game.Requests);
            Assert.Equal("0", ApplicationData.MenPaiInfo.groupYinliang);
            Tap(game, Mine + "iHave/0/AutoScale/hill_0");
            Assert.Equal("守矿人：NPC", Campaign.Text(Campaign.Dialog(game, "LKL_showDefends"), "AutoScale/Label"));
            Campaign.Tap(game, Campaign.Dialog(game, "LKL_showDefends"), "AutoScale/btn_zhandou");
            Formation(game, "tiaozhan");
            Assert.Contains("DoCommand 23,3 id=7 key= [h1,G1,,,,,]", game.Requests);
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            GameObject hill = game.Find(Ui + Mine + "iHave/0/AutoScale/hill_0");
            Assert.Equal("paizhu", Campaign.Under(hill, "spState").GetComponent<UISprite>().spriteName);

            Tap(game, Mine + "iHave/0/AutoScale/hill_0");
            Formation(game, "OK");
            Assert.Contains("DoCommand 23,4 id=7 key= [h1,G1,,,,,]", game.Requests);
            // The 125 in the garrison reply is shown as 2 hours 5 minutes: 2 × 60 + 5 = 125.
            Assert.Equal("约2小时5分后开采完", Campaign.Text(game.Find(Ui + Mine + "iHave/0/AutoScale/kaicai"), "lbShengyu"));
            Tap(game, Mine + "iHave/0/AutoScale/hill_0");
            Campaign.Tap(game, Campaign.Newest<ZENRIDEXBuZhenBehaviour>(), "bg/bg_title/bg_texture/bg_Shang/chetui");
            Campaign.Tap(game, Campaign.Dialog(game, "LKL_kuangChetui"), "AutoScale/OK");
            Assert.Contains("DoCommand 23,5 id=7 key= [h1]", game.Requests);
            GameObject yes = Campaign.Dialog(game, "LKL_Yes");
            // The 12.7 in the withdraw reply is shown as 12.
            Assert.Equal("撤退成功，矿场收益共计12仙桃已发至传书，请注意查收！", Campaign.Text(yes, "AutoScale/info"));
            Campaign.Tap(game, yes, "AutoScale/YES");
            Assert.True(game.Find(Ui + Mine + "iHaveNothing").activeSelf);
            Campaign.NoErrorIn("TransView6Behaviour");
        }
    }

    [Fact]
    public void WithdrawingFromTheSecondMineClearsItsGuardTeamAndFreesItsOwnObject()
    {
        string owned = "player1,k1,1,1,h1,1,null,10,50,60,x,12;player1,k2,1,1,h2,1,null,20,50,90,x,13";
        // Here G1 is on guard in the second row of the 3,28 reply. The second owned row ends in
        // 13, the GenOrderNums slot that is cleared after withdrawing from it.
        string replies = "3,28 => 1 => ok => ,,,,,;G1,,,,,;,,,,,;,,,,,\n23,1 => 1 => ok => a => " + owned + " => null => 1000 => null\n"
            + Find + "\n23,5 => 1 => ok => 3 => null";
        using (GameHarness game = Mines(replies))
        {
            Tap(game, Mine + "sharedUI/AutoScale/btnRule");
            Campaign.Tap(game, Campaign.Dialog(game, "LKL_kuangRule"), "AutoScale/btnOK");
            Tap(game, Mine + "iHave/0/AutoScale/next");
            Assert.Equal("20", Campaign.Text(game.Find(Ui + Mine + "iHave/1/AutoScale/kaicai"), "leiji/lbNum"));
            Tap(game, Mine + "iHave/1/AutoScale/hill_0");
            Campaign.Tap(game, Campaign.Newest<ZENRIDEXBuZhenBehaviour>(), "bg/bg_title/bg_texture/bg_Shang/chetui");
            Campaign.Tap(game, Campaign.Dialog(game, "LKL_kuangChetui"), "AutoScale/OK");
            Campaign.Tap(game, Campaign.Dialog(game, "LKL_Yes"), "AutoScale/YES");
            Assert.Equal("0", DBData.Dizi_Data_Dics["G1"].GenOrderNums[13]);

            Tap(game, Mine + "sharedUI/AutoScale/btnReFind");
            Assert.True(game.Find(Ui + Mine + "iHave/0/AutoScale/gongda").activeSelf);
            Assert.Equal("10", Campaign.Text(game.Find(Ui + Mine + "iHave/1/AutoScale/kaicai"), "leiji/lbNum"));
        }
    }

    const string Tower = "Transcript2/";

    /// <summary>The tower, the dungeon menu's index 2.</summary>
    static GameHarness TowerOf(string replies)
    {
        GameHarness game = Menu(replies);
        Tap(game, "FuBen_Main_UI/Scroll View/Grid/2");
        return game;
    }

    /// <summary>
    /// Begin gives 3 fights done and 2 left, and 5% is the boost shown on the next view.
    /// </summary>
    const string Begin = "9,1 => 1 => ok => 3;2;10;15;0 => 12;5% => 0;0;0";
    const string Opponents = "9,3 => 1 => ok => 甲v乙,80001;丙v丁,80002;戊v己,80003 => 5;30;2;100;10;15;5;5;3;45";
    const string TowerPk = "9,4 => 1 => ok => vig => buff => arr => r1|r2 => ";

    [Fact]
    public void TowerRunGoesFromTheStartThroughABoostAFightAnAttributeAndItsReward()
    {
        string replies = Begin + "\n9,2 => 1 => ok\n" + Opponents + "\n" + TowerPk + "3;x;+3;0;0 => null => t => tac"
            + "\n9,5 => 1 => ok => 5;33;3;10;15;5;5 => 1,2;0,3;1,4\n9,6 => 1 => ok\n9,7 => 1 => ok => 10;33 => 4019,2;4036,1000\n9,8 => 1 => ok";
        using (GameHarness game = TowerOf(replies))
        {
            Assert.Contains("DoCommand 9,1 id=7 key= []", game.Requests);
            GameObject view = game.Find(Ui + Tower + "startview1");
            Assert.Equal("已守卫3场，  剩2场机会", Campaign.Text(view, "last_Label"));
            Assert.Equal("20开外", Campaign.Text(view, "buttom/Labelt/Label3/Label"));
            Tap(game, Tower + "startview1/buttom/startbtn");
            Assert.Equal("5%", Campaign.Text(game.Find(Ui + Tower + "startview2"), "top/Sprite/Label"));
            Tap(game, Tower + "startview2/buttom/btns2/btn_add_2");
            Assert.Contains("DoCommand 9,2 id=7 key= [2]", game.Requests);
            view = game.Find(Ui + Tower + "startview3");
            Assert.Equal("丙", Campaign.Text(view, "top/view2/view_label/lbtop/left"));
            // view2 shows the second opponent's first name, and view1 shows the first opponent's
            // picture, 80001.
            Assert.Equal("80001", Campaign.Under(view, "top/view1/pic1/Sprite").GetComponent<UISprite>().spriteName);
            Tap(game, Tower + "startview3/top/view1/pk_btn_1");
            // view1's button sends 3, and in the next test view3's button sends 1, so the slots
            // are sent in reverse order.
            Assert.Contains("DoCommand 9,4 id=7 key= [3]", game.Requests);
            game.Run(3f);
            GameObject win = Campaign.Newest<BattleSltWin>();
            Assert.True(Campaign.Under(win, "stars/star_3").activeSelf);
            Assert.Equal("+3", Campaign.Text(win, "getStarText"));
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            Assert.Contains("DoCommand 9,5 id=7 key= []", game.Requests);
            view = game.Find(Ui + Tower + "startview4");
            Assert.False(Campaign.Under(view, "Spritemid/addtype2/btn_view4_2").GetComponent<BoxCollider>().enabled);
            Tap(game, Tower + "startview4/Spritemid/addtype1/btn_view4_1");
            Assert.Contains("DoCommand 9,6 id=7 key= [2]", game.Requests);
            Assert.Equal("6-10", Campaign.Text(game.Find(Ui + Tower + "startview5"), "top/fonttop2/Label/guan_Label"));
            Tap(game, Tower + "startview5/buttom/view5_Button_lingqu");
            Assert.Contains("DoCommand 9,8 id=7 key= []", game.Requests);
            Assert.NotNull(Campaign.Newest<GoodListBehaviour>());
            Campaign.NoErrorIn("TransView1Behaviour");
        }
    }

    [Fact]
    public void TowerMidRunGoesToItsOpponentsAndALossRestartsIt()
    {
        // The first 9,1 reply opens straight on the opponents. The second, asked for after the
        // loss, has 0 fights left, so starting again is refused.
        string replies = "9,1 => 1 => ok => 3;1;10;15 => 12;0% => 1;0;0\n9,1 => 1 => ok => 3;0;10;15 => 12;0% => 0;0;0\n"
            + Opponents + "\n" + TowerPk + "0;x;0;0;0 => null => t => tac";
        using (GameHarness game = TowerOf(replies))
        {
            Assert.Contains("DoCommand 9,3 id=7 key= []", game.Requests);
            // Level 4 is below the first opponent's stage level of 5. Level 45 is restored before
            // fighting the third opponent.
            ApplicationData.MenPaiInfo.groupDegree = "4";
            Tap(game, Tower + "startview3/top/view1/pk_btn_1");
            Assert.Equal("本关5级开放，请提升关卡等级！", Campaign.Toast(game));
            ApplicationData.MenPaiInfo.groupDegree = "45";
            Tap(game, Tower + "startview3/top/view3/pk_btn_3");
            Assert.Contains("DoCommand 9,4 id=7 key= [1]", game.Requests);
            game.Run(3f);
            Assert.Equal("0x0", Campaign.Text(Campaign.Newest<BattleSltLost>(), "shiBaiText"));
            Campaign.Tap(game, Campaign.Newest<BattleBehaviour>(), "button");
            Assert.Equal(2, game.Requests.Count(r => r.StartsWith("DoCommand 9,1 ")));
            Tap(game, Tower + "startview1/buttom/startbtn");
            Assert.Equal("今天通天塔次数已用完！", Campaign.Toast(game));
        }
    }

    [Fact]
    public void TowerRankingIsFetchedOncePerTeamSizeAndShowsTheOwnRank()
    {
        ((System.Collections.IDictionary)typeof(TongTianTaRankBehaviour).GetField("dics",
            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
        // The three 9,9 replies answer in request order. The second is a failure, shown as the
        // empty-list label on the 4 tab.
        string replies = Begin + "\n9,9 => 1 => ok => 9;甲;50;30;88 => 7;侠客;45;20;60\n9,9 => 0 => 无数据\n9,9 => 1 => ok => 8;乙;48;25;70";
        using (GameHarness game = TowerOf(replies))
        {
            Tap(game, Tower + "startview1/buttom/rankbtn");
            GameObject rank = Campaign.Newest<TongTianTaRankBehaviour>();
            Assert.Contains("DoCommand 9,9 id=7 key= [6]", game.Requests);
            Assert.Equal("2", Campaign.Text(rank, "rankview/Grid/item_1/Ranking"));
            Assert.Equal("88", Campaign.Text(rank, "rankview/Grid/item_0/Sprite/star_lbl/lbl"));
            Assert.Equal("您的排名：2", Campaign.Text(rank, "title_back/lbls/rank_lbl"));
            GameHarness.Tap(Campaign.Under(rank, "title_back/tab_obj/Tab_4"));
            Campaign.Tap(game, rank, "title_back/tab_obj/Tab_5");
            Assert.Equal("乙", Campaign.Text(rank, "rankview/Grid/item_0/name"));
            Campaign.Tap(game, rank, "title_back/tab_obj/Tab_4");
            Assert.Contains("DoCommand 9,9 id=7 key= [4]", game.Requests);
            Assert.True(Campaign.Under(rank, "rankview/noLabel").activeSelf);
            // Going back to a size already fetched makes no new request, leaving three in all.
            Campaign.Tap(game, rank, "title_back/tab_obj/Tab_6");
            Assert.Equal(3, game.Requests.Count(r => r.StartsWith("DoCommand 9,9 ")));
            Assert.True(Campaign.Under(rank, "rankview/Grid/item_1").activeSelf);
            Campaign.NoErrorIn("TongTianTaRankBehaviour");
        }
    }
}
