/*
 * Opens the sect-task screen from the home button and checks the daily and growth lists and their
 * claims. Lists scripts the 15,9 daily reply and the 15,7 growth reply, and Row reads a title by
 * its four-digit grid name. Claims send 15,10, 14,7 or 15,8, update MenPaiInfo and remove the
 * claimed row. The claimable counters set before opening must drop to zero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShimenTests
{
    const string View = "Public_UI/FH_shimen/", Rows = View + "growlistview/growgrid/";
    const string Lists = "15,9 => 1 => 0 => 1;0;0 => 2;3;1 => 13;0;1\n15,7 => 1 => 0 => 745;阵法强化;强化阵法1次;1;4037*50;1 => 746;伙伴切磋;切磋1次;0;4016*2;0\n";

    static string Row(GameHarness game, int i) { return game.CamText(Rows + i.ToString("0000") + "/renwu_title"); }

    [Fact]
    public void DailyTasksClaimWithALevelUpGiveStaminaAndGoToTheirScreen()
    {
        using (GameHarness game = Daily.Open(Lists + "15,10 => 1 => 0 => 4009*2 => 11;0;100\n14,7 => 1 => 0 => 0 => 70"))
        {
            ApplicationData.MenPaiInfo.shimenKeLingqu = 2;
            game.Tap("Public_UI/DQ_Shouye_UI/shimen", 1f);
            Assert.NotNull(game.LastSent("15,9"));
            // Rows are shown in a different order from the reply: the row with progress 3 of 3
            // comes first.
            Assert.Equal(new[] { "强化装备 (3/3)", "午时体力", "挑战竞技场 (0/1)" }, Enumerable.Range(0, 3).Select(i => Row(game, i)));
            Assert.Equal("btnzi_lingqu", game.At(Rows + "0000/jieshou_text").GetComponent<UISprite>().spriteName);

            game.Tap(Rows + "0000/jieshou_btn");
            // Claiming the first row sends its id 2. The reply's 11;0;100 then brings up the level
            // dialog for LV.11.
            Assert.EndsWith("[2]", game.LastSent("15,10"));
            game.Tap(Daily.Dlg + "1/middle/btn");
            Assert.Equal("恭喜您等级升到  LV.11", game.CamText(Daily.Dlg + "1/lv_lbl"));
            Assert.Equal("11", ApplicationData.MenPaiInfo.groupDegree);
            Assert.Equal("午时体力", Row(game, 0));

            game.Tap(Rows + "0000/jieshou_btn");
            // The stamina row claims through 14,7 instead of 15,10 and takes stamina 70 from its
            // reply.
            Assert.NotNull(game.LastSent("14,7"));
            Assert.Equal("70", ApplicationData.MenPaiInfo.groupTili);
            Assert.Equal(0, ApplicationData.MenPaiInfo.shimenKeLingqu);
            Assert.Equal("挑战竞技场 (0/1)", Row(game, 0));

            game.Tap(Rows + "0000/jieshou_btn");
            // An unfinished task's button goes to its screen, here the arena, and hides the task
            // view.
            Assert.True(game.CamShown("Public_UI/CXL_jingjichang") && !game.CamShown("Public_UI/FH_shimen"));
        }
    }

    [Fact]
    public void GrowthTasksListAndClaimOnTheirTab()
    {
        using (GameHarness game = Daily.Open(Lists + "15,8 => 1 => 0 => 4037*50 => null"))
        {
            ApplicationData.MenPaiInfo.shimenKeGrowLingqu = 1;
            game.Tap("Public_UI/DQ_Shouye_UI/shimen", 1f);
            game.Tap(View + "DQ_titleBack/tab_obj/Tab_1", 0.5f);
            Assert.NotNull(game.LastSent("15,7"));
            Assert.Equal(new[] { "阵法强化", "伙伴切磋" }, new[] { Row(game, 0), Row(game, 1) });
            // Growth rows leave the experience label empty.
            Assert.Equal(string.Empty, game.CamText(Rows + "0000/jingyan_lbl"));
            int gold = int.Parse(ApplicationData.MenPaiInfo.groupYuanbao);
            game.Tap(Rows + "0000/jieshou_btn");
            Assert.EndsWith("[745]", game.LastSent("15,8"));
            // The 4037*50 reward is expected to add exactly 50 to gold.
            Assert.Equal(gold + 50, int.Parse(ApplicationData.MenPaiInfo.groupYuanbao));
            game.Tap(Daily.Dlg + "1/middle/btn");
            Assert.Equal(0, game.At(Daily.Dlg).transform.childCount);
            Assert.Equal(0, ApplicationData.MenPaiInfo.shimenKeGrowLingqu);
            // The claimed task leaves the list, so 伙伴切磋 moves up to row 0.
            Assert.Equal("伙伴切磋", Row(game, 0));
        }
    }
}
