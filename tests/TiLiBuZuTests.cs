using System.Linq;
using UnityEngine;
using Xunit;

public class TiLiBuZuTests
{
    static string Auto(int n) { return Daily.Dlg + n + "/auto/"; }

    static string last;
    static TiLiBuZuBehaviour Prompt(GameHarness game, BuZuType type, string data = "")
    {
        TiLiBuZuBehaviour prompt = Daily.Dialog("CXL_TiLiBuZu").GetComponent<TiLiBuZuBehaviour>();
        prompt.init(type, d => last = d, data);
        game.Run(0.3f);
        return prompt;
    }

    [Fact]
    public void TitleBarBuysStaminaAndDrawsTheMoneyTree()
    {
        using (GameHarness game = Daily.Open("3,24 => 1 => 0 => 50 => 120 => 2\n3,23 => 1 => 0 => 50 => 110\n14,3 => 1 => 0 => 2 => 0 => 20 => 23680\n14,5 => 1 => 0 => 2 => 23680", "0", true))
        {
            const string Bar = "TitleInfo_big/bg/yuanbao_yinliang_obj/";
            game.Tap(Bar + "tili_qili_obj/tili_lbl/tili_jia");
            Assert.EndsWith("[4016]", game.LastSent("3,24"));
            Assert.Equal("是否花费[ffff00]50[-]灵石增加[ffff00]120[-]体力,是否继续?(今日已购买[ffff00]2[-]次)", game.CamText(Auto(1) + "text"));
            game.Tap(Auto(1) + "b-use-bt");
            Assert.NotNull(game.LastSent("3,23"));
            Assert.Equal("成功回复体力!", game.Toasts().Last());
            Assert.Equal("110/100", game.CamText(Bar + "tili_qili_obj/tili_lbl/tili_lbl"));
            Assert.Equal("950", ApplicationData.MenPaiInfo.groupYuanbao);

            game.Tap(Bar + "yinliang_lbl/yinliangjia");
            Assert.Equal("(今日可用2/1)", game.CamText(Auto(1) + "zhaocai/zctext/zctext"));
            Assert.Equal("20", game.CamText(Auto(1) + "zhaocai/money/yuanBao/num"));
            game.Tap(Auto(1) + "b-buy-bt");
            Assert.NotNull(game.LastSent("14,5"));
            Assert.Equal("恭喜[ff0000]暴击2倍[-],获得元宝23680", game.Toasts().Last());
            Assert.Equal("930", ApplicationData.MenPaiInfo.groupYuanbao);
            Assert.Equal("23680", game.CamText(Bar + "yinliang_lbl/yinliang_lbl"));
            Assert.Equal("(今日可用3/1)", game.CamText(Auto(1) + "zhaocai/zctext/zctext"));
        }
    }

    [Fact]
    public void MonthCardExpandArenaAndNewVersionPrompts()
    {
        using (GameHarness game = Daily.Open("14,21 => 1 => 0 => 4037*30\n3,19 => 1 => 0 => 115\n8,7 => 1 => 0"))
        {
            ApplicationData.MenPaiInfo.IsBuyYueKa = true;
            ApplicationData.MenPaiInfo.lastYueKaDayCount = 20;
            Prompt(game, BuZuType.YUEKA);
            Assert.Equal("今日月卡未领取(还剩[ffff00]20[-]次)", game.CamText(Auto(1) + "text"));
            int before = int.Parse(ApplicationData.MenPaiInfo.groupYuanbao);
            game.Tap(Auto(1) + "b-use-bt");
            Assert.NotNull(game.LastSent("14,21"));
            Assert.Equal("灵石", game.CamText(Daily.Dlg + "1/middle/panel/Grid/DQ_GoodsList_item(Clone)/name"));
            last = null;
            game.Tap(Daily.Dlg + "1/middle/btn");
            Assert.Equal("", last);
            Assert.Equal(before + 30, int.Parse(ApplicationData.MenPaiInfo.groupYuanbao));

            Prompt(game, BuZuType.KuoChong, "1;110");
            Assert.Equal("是否花费150灵石扩充!", game.CamText(Auto(1) + "text"));
            game.Tap(Auto(1) + "b-use-bt");
            Assert.EndsWith("[1]", game.LastSent("3,19"));
            Assert.Equal("115", last);

            int gold = int.Parse(ApplicationData.MenPaiInfo.groupYuanbao);
            Prompt(game, BuZuType.JINGJITIME);
            Assert.Equal("是否花费[ffff00]50[-]灵石,消除冷却时间?", game.CamText(Auto(2) + "text"));
            last = null;
            game.Tap(Auto(2) + "b-use-bt");
            Assert.NotNull(game.LastSent("8,7"));
            Assert.Equal(gold - 50, int.Parse(ApplicationData.MenPaiInfo.groupYuanbao));
            Assert.Equal("", last);

            GameObject update = Prompt(game, BuZuType.NewBanBen, "有新版本").gameObject;
            Assert.Equal("有新版本", game.CamText(Auto(2) + "text"));
            game.Tap(Auto(2) + "b-buy-bt");
            Assert.True(update == null);
        }
    }

    [Fact]
    public void PromptsRefuseWithoutGoldOrDrawsAndShowTheServersRefusal()
    {
        using (GameHarness game = Daily.Open("3,24 => 1 => 0 => 50 => 120 => 2\n14,3 => 1 => 0 => 0 => 0 => 10 => 21680\n6,8 => 0 => 今日次数已用完"))
        {
            ApplicationData.MenPaiInfo.groupYuanbao = "40";
            Prompt(game, BuZuType.Tili);
            game.Tap(Auto(1) + "b-use-bt");
            Assert.Equal("灵石不足!", game.Toasts().Last());
            Assert.Null(game.LastSent("3,23"));
            Prompt(game, BuZuType.YaoQian);
            game.Tap(Auto(2) + "b-use-bt");
            Assert.Equal("剩余次数少于5次!", game.Toasts().Last());
            Prompt(game, BuZuType.CiShu);
            Assert.Equal("今日次数已用完", game.Toasts().Last());
        }
    }

    [Fact]
    public void FiveDrawsChargeTheirSumAndListEachDraw()
    {
        using (GameHarness game = Daily.Open("14,3 => 1 => 0 => 2 => 0 => 20 => 23680\n14,37 => 1 => 0 => 1,23680 => 3,71040 => 1,23680 => 1,25680 => 1,25680", "2"))
        {
            Prompt(game, BuZuType.YaoQian);
            game.Tap(Auto(1) + "b-use-bt");
            Assert.Equal("是否花费[ffff00]120[-]灵石,连续招财5次?", game.CamText(Auto(2) + "text"));
            game.Tap(Auto(2) + "b-use-bt");
            Assert.NotNull(game.LastSent("14,37"));
            Assert.Equal("880", ApplicationData.MenPaiInfo.groupYuanbao);
            string[] lines = game.CamText(Auto(2) + "text").Split('\n');
            Assert.Equal(5, lines.Length);
            Assert.Equal("花费[ffff00]20[-]灵石 获得71040元宝 [ff0000]暴击3倍[-]", lines[1]);
            Assert.Equal((500 + 169760).ToString(), ApplicationData.MenPaiInfo.groupYinliang);
            game.Tap(Auto(2) + "b-use-bt");
            Assert.Equal("(今日可用7/20)", game.CamText(Auto(1) + "zhaocai/zctext/zctext"));
        }
    }
}
