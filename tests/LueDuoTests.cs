/*
 * Drives the plunder screen through a harness opened with scripted server replies, one per
 * expected request: 13,1 lists fragments, 13,3 combines, 13,4 searches rivals and 13,5 fights. The
 * tests then check the grid text, the requests sent and shared static state in DBData and
 * ApplicationData. Every path is built from JingJiChangTests.Ui, so the panel hierarchy must match
 * these strings exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Plunder: the fragment lists, combining, rivals and the fight.</summary>
public class LueDuoTests
{
    const string Ld = JingJiChangTests.Ui + "Zyx_lueduo/Panel/";
    const string Mid = Ld + "canzhang/hc_ui/midview/Scroll View/Grid/";
    const string Top = Ld + "canzhang/hc_ui/topview/Scroll View/Grid/";
    const string Rivals = Ld + "canzhang/qd_ui/top view/Scroll View/roots/";
    /// <summary>
    /// Fragment list with three rows. Only the first two appear in the middle grid. The third row
    /// is all zeros after its id, and the tests expect no 0002 entry for it.
    /// </summary>
    const string Two = "13,1 => 1 => 0 => 3001;1;1;1;1;1;0;0;0 => 3003;0;2;1;1;1;0;0;0 => 3005;0;0;0;0;0;0;0;0\n";
    /// <summary>
    /// Rival search reply with two rivals. The second row's name is expected under Pk_1, and the
    /// first row's id 7001 is what the fight request sends.
    /// </summary>
    const string Found = "13,4 => 1 => 0 => 7001;柳青云;18;1001_1004 => 7002;苏婉儿;19;1002\n";

    static string Text(GameHarness game, string path) { return JingJiChangTests.Text(game, path); }

    [Fact]
    public void PlunderCombinesAFullSetThenFightsForAMissingFragment()
    {
        // Reload after combining 3001 leaves only 3003, so 火球术 is expected to move up into slot
        // 0000. It is supplied twice because the close of the fight result reloads the list as
        // well.
        string after = "13,1 => 1 => 0 => 3003;0;2;1;1;1;0;0;0\n";
        using (GameHarness game = JingJiChangTests.Open("lueduo", Two + after + after + "13,3 => 1 => 0 => S101\n" + Found
            + "13,5 => 1 => 0 => v => b => a => r1|r2 => 1;0;0;30;4008*1,4009*2,4016*1;1 => null => t => c"))
        {
            Assert.Equal(new[] { "青锋斩", "火球术" }, new[] { "0000", "0001" }.Select(p => Text(game, Mid + p + "/mid/Name")));
            Assert.Null(game.Find(Mid + "0002"));
            Assert.Equal("2", Text(game, Mid + "0001/suipian/item_2/Num"));
            game.Click(Ld + "canzhang/hc_ui/midview/hecheng");
            game.Run(3f);
            // The combine request ends with the session's id and key, followed by the skill id of
            // the selected entry in brackets.
            Assert.EndsWith("13,3 id=1001 key=mac01 [3001]", game.Requests.First(r => r.Contains(" 13,3 ")));
            Assert.Equal("3001", DBData.Skill_Data_Dics["S101"].SkillID);
            Assert.Equal("火球术", Text(game, Mid + "0000/mid/Name"));
            game.Click(Mid + "0000/suipian/item_1");
            game.Click(JingJiChangTests.Ui + "dialog/1/qdbtn");
            game.Run(0.5f);
            // The fragment request joins the skill id 3003 now in slot 0000 with the clicked
            // fragment slot 1.
            Assert.EndsWith("[30031]", game.Requests.Last());
            Assert.Equal("苏婉儿", Text(game, Rivals + "Pk_1/mat/Lv/Name"));
            game.Click(Rivals + "Pk_0/btns");
            game.Run(3f);
            // Fight arguments are the rival from Pk_0 (7001), the skill 3003 and the fragment slot
            // 1.
            Assert.EndsWith("13,5 id=1001 key=mac01 [7001,3003,1]", game.Requests.Last());
            string qd = JingJiChangTests.Ui + "dialog/1/Qd_Dialog/";
            Assert.Equal("抢夺成功", Text(game, qd + "winOrLost"));
            Assert.Equal("54", ApplicationData.MenPaiInfo.groupTili);
            int had = GoodsHelper.GetGoodNumByID("4008");
            game.Click(qd + "fanPai/goods3");
            game.Run(2f);
            Assert.Equal(had + 1, GoodsHelper.GetGoodNumByID("4008"));
            game.Click(JingJiChangTests.Ui + "dialog/1/button");
            game.Run(0.5f);
            // Three list requests in all: the first open, the reload after combining and the
            // reload after closing the result dialog.
            Assert.Equal(3, game.Requests.Count(r => r.Contains(" 13,1 ")));
            Assert.True(game.Find(Ld + "canzhang/hc_ui").activeSelf);
        }
    }

    [Fact]
    public void CombiningAwayTheLastSkillSelectsTheOneBeforeIt()
    {
        // The list holds 3003 then 3001. Selecting 0001 and combining removes the last entry, so
        // the selection must fall back to the entry before it.
        using (GameHarness game = JingJiChangTests.Open("lueduo", "13,1 => 1 => 0 => 3003;0;2;1;1;1;0;0;0 => 3001;1;1;1;1;1;0;0;0\n"
            + "13,1 => 1 => 0 => 3003;0;2;1;1;1;0;0;0\n13,3 => 1 => 0 => S101\n"))
        {
            game.Click(Top + "0001");
            game.Click(Ld + "canzhang/hc_ui/midview/hecheng");
            game.Run(3f);
            // Asserts that nothing in PlundeBehaviour logged an error while the selection pointed
            // past the shortened list.
            Campaign.NoErrorIn("PlundeBehaviour");
            Assert.True(game.Find(Top + "0000/title_kk").activeSelf);
            Assert.False(game.Find(Ld + "canzhang/keepout").activeSelf);
        }
    }

    [Fact]
    public void PlunderRefusesAnIncompleteSetAnEmptySearchAndLowStamina()
    {
        // The first 13,4 reply has a 1 in its third field and no rows, and the test expects the
        // no-fragment toast from it. Found is then consumed by the exchange button.
        using (GameHarness game = JingJiChangTests.Open("lueduo", Two + "13,4 => 1 => 1\n" + Found))
        {
            game.Click(Top + "0001");
            game.Click(Ld + "canzhang/hc_ui/midview/hecheng");
            Assert.Equal("碎片不足!", game.Toast());
            game.Click(Mid + "0001/suipian/item_1");
            game.Click(JingJiChangTests.Ui + "dialog/1/qdbtn");
            game.Run(0.5f);
            Assert.Equal("没有碎片可以抢夺", game.Toast());
            game.Click(Ld + "canzhang/qd_ui/naili/exchange");
            game.Run(0.5f);
            // Stamina is lowered only after the rival list has loaded, so the check has to happen
            // on the fight click itself.
            ApplicationData.MenPaiInfo.groupTili = "5";
            game.Click(Rivals + "Pk_0/btns");
            Assert.Equal("体力不足!", game.Toast());
            // None of the three refusals may reach the server with a combine or fight request.
            Assert.DoesNotContain(game.Requests, r => r.Contains(" 13,3 ") || r.Contains(" 13,5 "));
        }
    }

    [Fact]
    public void EachTabKeepsItsPageAndReloadsDoNotAddASecondSet()
    {
        // The second tab loads its own list through 16,1. Tab 1 must keep its earlier selection of
        // 0001.
        using (GameHarness game = JingJiChangTests.Open("lueduo", Two + "16,1 => 1 => 0 => 2001;1;0;1;2;1;0;0;0 => 2005;1;1;1;1;1;0;0;0"))
        {
            game.Click(Top + "0001");
            game.Click(Ld + "rest/btns/tab2");
            game.Run(0.5f);
            Assert.Equal("布甲", Text(game, Mid + "0001/mid/Name"));
            game.Click(Ld + "rest/btns/tab1");
            game.Run(0.5f);
            Assert.True(game.Find(Top + "0001/title_kk").activeSelf);
            game.Click(Ld + "rest/beijin/quit");
            game.Click(JingJiChangTests.Ui + "DQ_Shouye_UI/lueduo");
            game.Run(0.5f);
            // No second 13,1 reply is scripted, so reopening from the home screen must reuse the
            // loaded rows. The grid must still hold two children, not four.
            Assert.Equal(2, game.Find(Mid.TrimEnd('/')).transform.childCount);
            Assert.Equal("2", Text(game, Mid + "0001/suipian/item_2/Num"));
        }
    }
}
