/*
 * Covers recruiting, the shop's item and black-market tabs, and the recharge screen of the trading
 * house. Open first resets static shop lists and the disciple dictionary so no earlier test leaves
 * items or heroes behind. It then opens home with the scripted replies, fixes currency and timer
 * fields and taps tab 5. Recharge builds on Open with a 3,25 totals reply and taps the recharge
 * button. Each test checks requests, toasts, visible text and the MenPaiInfo fields the screens
 * change.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Recruiting (tab 5), the shop's item and black-market panels, and recharge.</summary>
public class ShangHuiTests
{
    const string S = "Public_UI/ZBH_ShangHui_UI/";
    const string R = S + "shanghui/Market_recruit/";
    const string A = S + "DQ_ZhaoMuBaoxiangAnim/";

    /// <summary>Home with a VIP 1 player (3000 gold, 100000 silver; the gold draw never used, the silver
    /// one 5 minutes ago with 5 free left, the hero box from VIP 10), then tab 5.</summary>
    static GameHarness Open(string replies)
    {
        foreach (string f in new[] { "Goods_Info", "HeiShi_Info" })
            ((IList)typeof(ZENRIDEXShangDianBehaviour).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        DBData.Dizi_Data_Dics.Clear();
        GameHarness game = Daily.Open(replies, "1");
        MenpaiInfo m = ApplicationData.MenPaiInfo;
        m.groupYuanbao = "3000"; m.groupYinliang = "100000"; m.lastshouTuTime = "#"; m.lastshouTuTime_Yin = "2016-12-24 09:55:00";
        m.LastMianFeiCount = 5; m.realtimeSinceStartup = Time.realtimeSinceStartup; m.vipboxLevel = "10"; m.HeiShiOpenLastTime = 3600; m.RenmenGenIds = "1001,1002,1003,1004";
        // The extra argument runs the game for that many seconds after the tap so the tab can
        // build.
        game.Tap("Tab_UI/Grid/Tab_5", 1f);
        return game;
    }

    [Fact]
    public void FreeGoldDrawRevealsTheHeroAndTheDrawAgainIsPaid()
    {
        // The first reply is a hero (gen 1001, count 1, new disciple key G9001); the second is two
        // 4016 items.
        using (GameHarness game = Open("11,2 => 1 => 0 => 1001*1*G9001\n11,2 => 1 => 0 => 4016*2"))
        {
            Assert.Equal("本次免费", game.CamText(R + "recruit_2/gold_Label"));
            Assert.StartsWith("00:05:", game.CamText(R + "recruit_1/yin_time_Label"));
            int pills = GoodsHelper.GetGoodNumByID("4016");
            game.Tap(R + "recruit_2/btn_yi_2", 3f);
            // Draw arguments read as count, kind and paid flag: one gold draw, kind 2, free. Later
            // draws send [1,2,1], [1,1,0], [1,1,1] and [10,1,1].
            Assert.EndsWith("[1,2,0]", game.LastSent("11,2"));
            Assert.Equal("柳青云", game.CamText(A + "Item/name"));
            Assert.True(game.CamShown(A + "DQ_ZhaoPerson_Anim") && !game.CamShown(A + "btn_widget"));
            Assert.Equal("1001", DBData.Dizi_Data_Dics["G9001"].GenId);
            // The free draw leaves gold at 3000. The paid repeat costs the 300 shown on its
            // button, so gold ends at 2700.
            Assert.Equal("3000", ApplicationData.MenPaiInfo.groupYuanbao);
            // Once the free draw is used, the gold timer restarts from 48 hours.
            Assert.StartsWith("48:00:", game.CamText(R + "recruit_2/time_Label"));
            game.Tap(A + "DQ_ZhaoPerson_Anim/black/close_btn", 1f);
            Assert.Equal("300", game.CamText(A + "btn_widget/money_bg/Label"));
            game.Tap(A + "btn_widget/again_zhaomu", 3f);
            Assert.EndsWith("[1,2,1]", game.LastSent("11,2"));
            Assert.Equal("体力丹", game.CamText(A + "Item/name"));
            Assert.Equal(pills + 2, GoodsHelper.GetGoodNumByID("4016"));
            Assert.Equal("2700", ApplicationData.MenPaiInfo.groupYuanbao);
        }
    }

    [Fact]
    public void LastFreeSilverDrawUsesUpTheDayThenDrawsArePaidAndTenFillTheGrid()
    {
        string ten = "4016*1,4009*1,4015*1,4019*2,4016*1,4009*2,4015*1,4019*1,4016*1,4036*5000";
        using (GameHarness game = Open("11,2 => 1 => 0 => 4016*1\n11,2 => 1 => 0 => 4009*1\n11,2 => 1 => 0 => " + ten))
        {
            // Leaving for tab 0 and coming back rebuilds the silver label from the lowered count
            // and the cleared timestamp.
            ApplicationData.MenPaiInfo.LastMianFeiCount = 1;
            ApplicationData.MenPaiInfo.lastshouTuTime_Yin = "#";
            game.Tap("Tab_UI/Grid/Tab_0");
            game.Tap("Tab_UI/Grid/Tab_5", 1.1f);
            Assert.Equal("今日免费次数(1/5)", game.CamText(R + "recruit_1/yin_time_Label"));
            game.Tap(R + "recruit_1/btn_yi_1", 3f);
            Assert.EndsWith("[1,1,0]", game.LastSent("11,2"));
            Assert.Equal("100000", ApplicationData.MenPaiInfo.groupYinliang);
            Assert.Equal("今日免费次数已用完", game.CamText(R + "recruit_1/yin_time_Label"));
            game.Tap(A + "btn_widget/btn_anim_back");
            game.Tap(R + "recruit_1/btn_yi_1", 3f);
            Assert.EndsWith("[1,1,1]", game.LastSent("11,2"));
            // One paid silver draw takes 10000, from 100000 down to 90000.
            Assert.Equal("90000", ApplicationData.MenPaiInfo.groupYinliang);
            game.Tap(A + "btn_widget/btn_anim_back");
            game.Tap(R + "recruit_1/btn_shi_1", 4f);
            Assert.EndsWith("[10,1,1]", game.LastSent("11,2"));
            // Ten results fill the reveal grid with one child each.
            Assert.Equal(10, game.At(A + "Grid").transform.childCount);
            Assert.Equal("90000", game.CamText(A + "btn_widget/money_bg/Label"));
            Assert.Equal("5000", ApplicationData.MenPaiInfo.groupYinliang);
        }
    }

    [Fact]
    public void DrawsWithoutTheMoneyOrTheVipSendNothing()
    {
        using (GameHarness game = Open(""))
        {
            // 2000 gold is too little for the ten gold draw, and 5000 silver too little for a paid
            // silver draw. The silver case opens a dialog rather than a toast.
            ApplicationData.MenPaiInfo.groupYuanbao = "2000";
            ApplicationData.MenPaiInfo.groupYinliang = "5000";
            game.Tap(R + "recruit_2/btn_shi_2");
            Assert.Equal("灵石不足，请充值！", game.Toast());
            game.Tap(R + "recruit_1/btn_yi_1");
            Assert.NotNull(game.At(Daily.Dlg + "1").GetComponent<TiLiBuZuBehaviour>());
            // The preview lists popular heroes from RenmenGenIds. The box itself refuses because
            // vipboxLevel is 10 while the player is VIP 1.
            game.Tap(R + "recruit_3/btn_look_3");
            Assert.Equal("苏婉儿", game.CamText(Daily.Dlg + "2/Auto/bg_title/bg_texture/bg_kuang/Item_remen_1/name"));
            game.Tap(Daily.Dlg + "2/Auto/bg_title/bg_texture/btn_yi_3");
            Assert.Equal("英雄宝箱vip10开启!", game.Toast());
            Assert.Null(game.LastSent("11,2"));
        }
    }

    /// <summary>
    /// Reply header 20 is the refresh cost. Each row's third field picks gold (1) or silver (0),
    /// and a 1 in the last field gives the xdh_1 background.
    /// </summary>
    const string Props = "18,4 => 1 => 0 => 20 => 0 => 1;4016*2;1;60;0 => 2;4009*5;0;20000;0 => 3;4015*3;1;30;1\n";
    const string P = S + "shanghui/Market_props/ZENRIDEX_ShangDian/";

    [Fact]
    public void ShopListsBuysThroughTheDialogAndRefreshesForGold()
    {
        using (GameHarness game = Open(Props + "18,5 => 1 => 0 => 4016*2\n18,6 => 1 => 0 => 20 => 0 => 4;4019*5;0;5000;0\n"
            + "18,7 => 1 => 0 => 50 => 0 => 6;1002*1;1;800;0"))
        {
            game.Tap(S + "DQ_titleBack/tab_obj/Tab_1");
            Assert.Equal(new[] { "体力丹", "60", "xdh_0" }, new[] { game.CamText(P + "Grid/0000/name"), game.CamText(P + "Grid/0000/jiage_lbl"), game.At(P + "Grid/0000/backGround").GetComponent<UISprite>().spriteName });
            Assert.Equal("xdh_1", game.At(P + "Grid/0002/backGround").GetComponent<UISprite>().spriteName);
            int pills = GoodsHelper.GetGoodNumByID("4016");
            game.Tap(P + "Grid/0000");
            Assert.Equal("购买2件", game.CamText(Daily.Dlg + "1/panel/info/jiaGe/num"));
            game.Tap(Daily.Dlg + "1/panel/button/queDing_bt");
            Assert.EndsWith("[1]", game.LastSent("18,5"));
            // Item 1 costs 60 gold, so 3000 becomes 2940. The refresh then takes the header's 20,
            // leaving 2920.
            Assert.Equal("2940", ApplicationData.MenPaiInfo.groupYuanbao);
            Assert.Equal(pills + 2, GoodsHelper.GetGoodNumByID("4016"));
            Assert.True(game.CamShown(P + "Grid/0000/shouQin"));
            game.Tap(P + "update");
            Assert.NotNull(game.LastSent("18,6"));
            Assert.Equal("2920", ApplicationData.MenPaiInfo.groupYuanbao);
            Assert.Equal("小经验丹", game.CamText(P + "Grid/0000/name"));
            // The refresh reply has one row, so the grid is rebuilt with a single child.
            Assert.Equal(1, game.At(P + "Grid").transform.childCount);
            game.Tap(S + "DQ_titleBack/tab_obj/Tab_2");
            Assert.Equal("苏婉儿", game.CamText(S + "shanghui/Market_packs/ZENRIDEX_ShangDian/Grid/0000/name"));
        }
    }

    [Fact]
    public void SilverItemsSpendSilverAndRefusedOrDeclinedBuysChangeNothing()
    {
        // The first buy reply carries a message where 0 would be, so it is shown as a toast and
        // nothing changes.
        using (GameHarness game = Open(Props + "18,5 => 1 => 已售罄\n18,5 => 1 => 0 => 4009*5"))
        {
            game.Tap(S + "DQ_titleBack/tab_obj/Tab_1");
            game.Tap(P + "Grid/0000");
            game.Tap(Daily.Dlg + "1/panel/button/close_bt");
            Assert.Null(game.LastSent("18,5"));
            game.Tap(P + "Grid/0000");
            game.Tap(Daily.Dlg + "1/panel/button/queDing_bt");
            Assert.Equal("已售罄", game.Toast());
            Assert.Equal("3000", ApplicationData.MenPaiInfo.groupYuanbao);
            Assert.False(game.CamShown(P + "Grid/0000/shouQin"));
            game.Tap(P + "Grid/0001");
            game.Tap(Daily.Dlg + "1/panel/button/queDing_bt");
            // Item 2 is priced in silver: 100000 minus 20000 gives 80000, and gold stays put.
            Assert.Equal("80000", ApplicationData.MenPaiInfo.groupYinliang);
            Assert.Equal("3000", ApplicationData.MenPaiInfo.groupYuanbao);
            ApplicationData.MenPaiInfo.groupYuanbao = "10";
            game.Tap(P + "update");
            // 10 gold is below the refresh cost of 20, so no 18,6 request is sent.
            Assert.Equal("灵石不足!", game.Toast());
            Assert.Null(game.LastSent("18,6"));
            game.Tap(S + "DQ_titleBack/tab_obj/Tab_0");
            game.Tap(S + "DQ_titleBack/tab_obj/Tab_1");
            // Returning to the tab must reuse the loaded list rather than ask 18,4 a second time.
            Assert.Single(game.Requests.FindAll(r => r.StartsWith("DoCommand 18,4 ")));
        }
    }

    const string C = "Public_UI/ZBH_ChongZhi_UI/";
    const string Items = C + "middle/scrollview/scroll/";

    /// <summary>The recharge screen from the shop's button: 6 yuan paid so far, the 30 and 1980 offers open.</summary>
    static GameHarness Recharge(string replies)
    {
        GameHarness game = Open("3,25 => 1 => 0 => 60 => 0 => 1 => 1 => 0\n" + replies);
        game.Tap(S + "DQ_titleBack/tab_obj/btn_cz");
        return game;
    }

    [Fact]
    public void RechargeShowsTheTotalAndOffersAndAnUnpaidOrderGrantsNothing()
    {
        using (GameHarness game = Recharge("ailpayadd_ky => 1"))
        {
            Assert.Equal("您现在是VIP1再充值4元成为VIP2", game.CamText(C + "Left_bottom/title_lbl"));
            Assert.Equal(new[] { "赠送600", "赠送298" }, new[] { game.CamText(Items + "item_1/zengsong_lbl"), game.CamText(Items + "item_3/zengsong_lbl") });
            game.Tap(Items + "item_1", 0.1f);
            // Item 1 is the 30 offer worth 300 gold, and the order request carries both values.
            Assert.Contains("&Recharge_Gold_Count=300&Recharge_Money=30&", game.Requests.Find(r => r.StartsWith("CMD=ailpayadd_ky")));
            Assert.Contains("ucSdkPay", AndroidJavaObject.Calls);
            // With no PayResult set, the stubbed payment ends in the cancel toast, and five
            // seconds pass without a single status poll.
            Assert.Equal("支付取消", game.Toast());
            game.Run(5f);
            Assert.DoesNotContain(game.Requests, r => r.StartsWith("CMD=ailpaystatu"));
            Assert.Equal("3000", ApplicationData.MenPaiInfo.groupYuanbao);
            game.Tap(C + "DQ_titleBack/right_btn/btn_back");
            Assert.True(game.CamShown(S) && !game.CamShown(C));
            game.Tap(S + "DQ_titleBack/tab_obj/btn_cz");
            game.Tap(C + "Left_bottom/btn_tequan");
            Assert.True(game.CamShown("Public_UI/LKL_viptequan"));
        }
    }

    [Fact]
    public void PaidOrderIsPolledUntilCreditedAndRaisesTheVip()
    {
        // The first status reply, 0, is not yet credited; the second, 1, carries the rewards. The
        // screen keeps polling until it gets the second.
        using (GameHarness game = Recharge("ailpayadd_ky => 1\nailpaystatu => 0\nailpaystatu => 1|4037*60,vip*2"))
        {
            AndroidJavaObject.PayResult = "1";
            // The first-recharge part of the message is expected because isShouchong is 0.
            ApplicationData.MenPaiInfo.isShouchong = "0";
            game.Tap(Items + "item_0", 4f);
            Assert.Equal(2, game.Requests.FindAll(r => r.StartsWith("CMD=ailpaystatu")).Count);
            Assert.Equal("恭喜！您充值的[ffd800]60[ffffff]灵石已到账！由于累计充值超过10元，您已成为[ffd800]VIP2[ffffff]！由于是首次充值，您还额外获得了一份礼包，请到传书领取！",
                game.CamText(Daily.Dlg + "1/Auto/bg_title/bg_texture/Label"));
            // The 60 credited gold lifts 3000 to 3060, and the VIP line moves on to the next
            // level.
            Assert.Equal("3060", ApplicationData.MenPaiInfo.groupYuanbao);
            Assert.Equal("您现在是VIP2再充值18元成为VIP3", game.CamText(C + "Left_bottom/title_lbl"));
        }
    }

    [Fact]
    public void RefusedOrdersShowTheirToastAndNeverPay()
    {
        using (GameHarness game = Recharge("ailpayadd_ky => -1\nailpayadd_ky => 0"))
        {
            game.Tap(Items + "a_yueka", 0.1f);
            // The monthly card order sends money 25 and Card=1. The -1 reply shows its own toast,
            // and the 0 reply for item 2 shows the order failure; payment is never started.
            Assert.Contains("&Recharge_Gold_Count=300&Recharge_Money=25&", game.Requests.Find(r => r.StartsWith("CMD=ailpayadd_ky")));
            Assert.EndsWith("&Card=1&_gameCode=TS_CN", game.Requests.Find(r => r.StartsWith("CMD=ailpayadd_ky")));
            Assert.Equal("5分钟内不准连续购买月卡！", game.Toast());
            game.Tap(Items + "item_2", 0.1f);
            Assert.Equal("生成订单失败！", game.Toast());
            Assert.DoesNotContain("ucSdkPay", AndroidJavaObject.Calls);
        }
    }
}
