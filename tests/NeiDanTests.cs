/*
 * Exercises pill refining, grading, merging and equipping, and parses one pill row directly. Open
 * scripts the 10,2 list reply with the bag limit and the three Pills rows ahead of each test's own
 * replies, switches to Cxl_liandan and waits two seconds. The assertions read the bag counter,
 * currency fields on ApplicationData.MenPaiInfo and entries of DBData.Mingge_Data_Dics, all of
 * which the screens update from replies.
 */
using System.Linq;
using Xunit;

public class NeiDanTests
{
    const string Nd = Lineup.Ui + "Cxl_liandan/", Btn = Nd + "neiDanShow/lianDang/down/button/", Cells = Nd + "View(LianDan)/Anchor/Grid/";
    /// <summary>
    /// Three pill rows with ten semicolon fields each. Only M1 fills its second and third fields.
    /// </summary>
    const string Pills = " => M1;G1;1994;9001;2;200;1;300;1;0 => M2;;;9003;1;30;0;0;1;0 => M3;;;9004;1;30;0;0;1;0";

    /// <summary>
    /// max is the last header field of the 10,2 reply and shows as the bag limit; with 100 the
    /// counter reads (3/100).
    /// </summary>
    static GameHarness Open(int max, string replies)
    {
        GameHarness game = Lineup.Home("10,2 => 1 => ok => 3 => 3 => " + max + Pills + "\n" + replies);
        BaseMonoBehaviour.toSceneView("Cxl_liandan");
        game.Run(2f);
        return game;
    }

    [Fact]
    public void PillsAreRefinedGradedAndRaisedWithChosenPills()
    {
        // The second 10,3 reply carries two pills, yet the count goes only from 4 to 5 and M5 is
        // missing afterwards. The row whose last field is 1 is expected to be dropped.
        using (GameHarness game = Open(100, "10,3 => 1 => ok => M4;;;9002;1;20;0;0;2;0\n10,3 => 1 => ok => M5;;;9006;1;10;0;0;5;1 => M6;;;9005;1;50;0;0;3;0"
            + "\n10,4 => 1 => ok\n10,6 => 1 => ok => 2 => 500 => 60"))
        {
            Assert.Equal("您所拥有内丹(3/100)", game.Text(Nd + "neiDanShow/neiDang/ndNum"));
            Assert.Equal("金刚丹", game.Text(Cells + "0000/nameLabel"));
            game.Click(Btn + "fhLianZhi");
            game.Run(1.5f);
            game.Click(Btn + "lieZhiShici");
            game.Run(2.5f);
            // The single refine sends [1] and the ten-times refine sends [10].
            Assert.Equal(new[] { "[1]", "[10]" }, game.Sent("10,3").Select(r => r.Substring(r.IndexOf('['))));
            Assert.Equal("您所拥有内丹(5/100)", game.Text(Nd + "neiDanShow/neiDang/ndNum"));
            Assert.Equal("26000", ApplicationData.MenPaiInfo.groupYinliang);
            Assert.False(DBData.Mingge_Data_Dics.ContainsKey("M5"));
            game.Click(Btn + "zhLianZhi");
            Assert.Single(game.Sent("10,4"));
            Assert.Equal("300", ApplicationData.MenPaiInfo.groupYuanbao);
            game.Click(Cells + "0000");
            Assert.Equal("增加小伙伴物防:30", game.Text("UI Root/Camera/CXL_ndInfo(Clone)/auto/miaoShu"));
            game.Click("UI Root/Camera/CXL_ndInfo(Clone)/auto/shengJie");
            game.Run(0.2f);
            game.Click(Cells + "0000");
            Assert.Equal("20/240", game.Text(Nd + "neiDanUpdate/bottom/expText"));
            game.Click(Nd + "neiDanUpdate/top/rightButton");
            game.Run(0.2f);
            // Merging sends the target M2 and then the consumed M3. M3 then leaves the dictionary,
            // M2 reaches grade 2 and the count falls from 5 to 4.
            Assert.EndsWith("[M2,M3]", game.Sent("10,6").Single());
            Assert.Equal("2", DBData.Mingge_Data_Dics["M2"].Kismetgrade);
            Assert.False(DBData.Mingge_Data_Dics.ContainsKey("M3"));
            Assert.Equal("您所拥有内丹(4/100)", game.Text(Nd + "neiDanShow/neiDang/ndNum"));
        }
    }

    [Fact]
    public void AFullBagOrTooLittleGoldRefusesRefining()
    {
        // With 3 pills and a limit of 12, ten more would make 13, so the ten-times refine is
        // refused. A gold balance of 200 is then too little for zhLianZhi.
        using (GameHarness game = Open(12, ""))
        {
            ApplicationData.MenPaiInfo.groupYuanbao = "200";
            game.Click(Btn + "lieZhiShici");
            Assert.Equal("以达到背包上线!", game.Shown(Nd + "View(LianDan)/ViewCamera"));
            game.Click(Btn + "zhLianZhi");
            Assert.Equal("灵石不足!", game.Shown(Nd + "View(LianDan)/ViewCamera"));
            Assert.Empty(game.Sent("10,3").Concat(game.Sent("10,4")));
        }
    }

    [Fact]
    public void APillIsEquippedIntoAnOpenSlotOfTheLineupsHero()
    {
        using (GameHarness game = Lineup.Open("10,2 => 1 => ok => 3 => 3 => 100" + Pills + "\n10,5 => 1 => ok"))
        {
            string zr = Lineup.Zr + "CXL_NdZhengRong(Clone)/";
            game.Click(Lineup.Zr + "center/bottom_Container/bottom/bottom/neidan_btn");
            game.Run(0.5f);
            Assert.Equal("9001_3", game.Find(zr + "widget/center/nd/0/icon").GetComponent<UISprite>().spriteName);
            // Slot 2 is locked, so the test equips into slot node 1 instead.
            Assert.True(game.On(zr + "widget/center/nd/2/lock"));
            game.Click(zr + "widget/center/nd/1");
            game.Run(0.5f);
            Assert.Equal("[000000]名称: [8f3f00]金刚丹", game.Text(zr + "saixuan/AutoScale_Obj/panel/Grid/0000/name"));
            game.Click(zr + "saixuan/AutoScale_Obj/panel/Grid/0000/shengJi");
            game.Run(0.2f);
            // Equip arguments are pill M2, hero G1 taken from M1's row, and place 2 for slot node
            // 1; Place is stored as 2 as well.
            Assert.EndsWith("[M2,G1,2]", game.Sent("10,5").Single());
            Assert.True(game.On(zr + "widget/center/nd/1/icon"));
            Assert.Equal(2, DBData.Mingge_Data_Dics["M2"].Place);
        }
    }

    [Fact]
    public void APillRowWithoutItsDeleteFlagKeepsNoArea()
    {
        // A row of nine fields, one short of the usual ten. It must still parse, with KismetArea
        // left null.
        MingGeInfo pill = new MingGeSAXHandler(new System.Collections.Generic.List<string> { "M1;G1;1994;9001;2;200;1;300;4" }).getResult().Single();
        Assert.Equal("气血丹", pill.KismetName);
        Assert.Null(pill.KismetArea);
    }
}
