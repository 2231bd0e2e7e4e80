using UnityEngine;
using Xunit;

public class CodexTests
{
    const string Tj = Lineup.Ui + "DM_TuJianUI/AutoScale/";

    static string Cell(GameHarness game, int page, int i)
    {
        Transform cell = game.Find(Tj + "Scroll_View/Grid_0").transform.GetChild(page).Find("Item_Grid").GetChild(i);
        return cell.Find("Name").GetComponent<UILabel>().text + " " + cell.Find("Wapen").GetComponent<UISprite>().spriteName
            + " " + cell.Find("BG").GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void CodexShowsOwnedAndSeenEntriesAndLocksTheRest()
    {
        using (GameHarness game = Lineup.Home("3,12 => 1 => ok => 2001,2003|2001\n3,12 => 1 => ok => 1002,1994|1994"))
        {
            game.Click(Lineup.Ui + "DQ_Shouye_UI/haoyou");
            game.Run(0.2f);
            Assert.EndsWith("[2]", game.Sent("3,12")[0]);
            Assert.Equal("青铜剑 2001 equ_kuang_1", Cell(game, 0, 0));
            Assert.Equal("玉佩 2003 equ_kuang_3", Cell(game, 0, 1));
            Assert.Equal("布冠 suo equ_kuang_4", Cell(game, 0, 2));
            Assert.Equal("玄铁印 suo equ_kuang_4", Cell(game, 1, 5));
            game.Click(Tj + "title_back/tab_obj/Tab_2");
            game.Run(0.2f);
            Assert.EndsWith("[1]", game.Sent("3,12")[1]);
            Assert.Equal("柳青云 suo equ_kuang_4", Cell(game, 0, 0));
            Assert.Equal("苏婉儿 1002 equ_kuang_3", Cell(game, 0, 1));
            Assert.Equal("主角 1994 equ_kuang_1", Cell(game, 0, 4));
        }
    }
}
