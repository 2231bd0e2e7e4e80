/*
 * Opens the lineup screen through Lineup.Open with scripted server replies and exercises the
 * artifact screens. These are the detail dialog and its upgrade with a chosen material, the reroll
 * dialog with its stone check and confirm, and the where-to-get list for an empty slot. Assertions
 * read label texts and the requests sent for each command through game.Sent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArtifactTests
{
    const string Fi = Lineup.Ui + "FH_FabaoInfoDlg/", Up = Lineup.Ui + "FH_fabaoshengji/";

    [Fact]
    public void ArtifactDetailFetchesTheEquipmentAndUpgradesWithChosenMaterials()
    {
        // The 4,1 reply carries three equipment records, E1, E3 and E4; the second line answers
        // the 4,10 upgrade.
        using (GameHarness game = Lineup.Open("4,1 => 1 => 0 => 2 => 50 => E1;G1;1994;2001;3;80;0;0 => E3;G1;1994;2030;2;8;5;0 => E4;0;0;2031;3;5;3;0"
            + "\n4,10 => 1 => ok => 3 => 4000 => 13 => 8"))
        {
            // With this flag cleared, the detail's second button sends one more 4,1 request, which
            // the before-and-after count shows.
            ApplicationData.statusInfo.IsGetEqu = false;
            game.Click(Lineup.Zr + "center/bottom_Container/bottom/bottom/equ_2/kuang_bg");
            Assert.Equal("LV.2", game.Text(Fi + "lv_text"));
            Assert.Equal("+8%", game.Text(Fi + "chara_right1"));
            Assert.Equal("攻击:", game.Text(Fi + "chara_left2"));
            int before = game.Sent("4,1").Length;
            game.Click(Fi + "EquInfo_second_btn");
            game.Run(0.2f);
            Assert.Equal(before + 1, game.Sent("4,1").Length);
            Assert.Equal("玄铁印", game.Text(Up + "ScrollView/Grid/0000/Label"));
            // Picking one material fills the experience line to 4000/5000.
            game.Click(Up + "ScrollView/Grid/0000/jipin_spr_icon");
            Assert.Equal("4000/5000", game.Text(Up + "lv_line_text"));
            game.Click(Up + "fabaoshengji_shengji_btn");
            game.Run(0.2f);
            Assert.EndsWith("[E3,E4]", game.Sent("4,10").Single());
            Assert.Equal("LV.3", game.Text(Up + "fabao_lv1"));
            Assert.Equal("13%", game.Text(Up + "fabao_chara1"));
            // After the upgrade reply, the consumed E4 is dropped from the local equipment table.
            Assert.False(DBData.Equ_Data_Dics.ContainsKey("E4"));
        }
    }

    [Fact]
    public void RerollNeedsStonesShowsTheChangeAndKeepsItOnConfirm()
    {
        using (GameHarness game = Lineup.Open("4,7 => 1 => ok => 5 => -2\n4,14 => 1 => ok"))
        {
            string xl = Lineup.Ui + "FH_xilian/";
            // The reroll dialog is built by hand under the UI root, with E1 selected before the
            // behaviour is added, instead of being opened from a button.
            EquXilianBehaviour.SetSelEqu(DBData.Equ_Data_Dics["E1"]);
            GameObject go = new GameObject("FH_xilian");
            go.transform.parent = game.Find(Lineup.Ui.TrimEnd('/')).transform;
            go.AddComponent<EquXilianBehaviour>();
            // Four stones are too few and give the shortage message; with ten, the 4,7 request
            // goes out.
            ApplicationData.MenPaiInfo.xlshiCount = "4";
            game.Click(xl + "xilian_xilian_btn");
            Assert.Equal("洗炼石不足！", game.Shown());
            ApplicationData.MenPaiInfo.xlshiCount = "10";
            game.Click(xl + "xilian_xilian_btn");
            game.Run(1f);
            Assert.EndsWith("[E1,1]", game.Sent("4,7").Single());
            Assert.Equal("+5", game.Text(xl + "jichu_change_right"));
            Assert.Equal("-2", game.Text(xl + "add1_change_right"));
            Assert.Equal("5", game.Text(xl + "num6"));
            game.Click(xl + "xilian_queding_btn");
            game.Run(0.2f);
            // Confirming sends 4,14; the base value then reads 85 and the confirm button is
            // hidden.
            Assert.EndsWith("[E1,2]", game.Sent("4,14").Single());
            Assert.Equal("85", game.Text(xl + "jichu_now_add_right"));
            Assert.False(game.On(xl + "xilian_queding_btn"));
        }
    }

    [Fact]
    public void WhereToGetAnEmptySlotsEquipmentListsItsStages()
    {
        using (GameHarness game = Lineup.Open(""))
        {
            // Stage progress 6010 is set before the list opens; the second stage then reads as
            // opened.
            ApplicationData.MenPaiInfo.putongGuankaJindu = 6010;
            game.Click(Lineup.Zr + "center/center_obj/center_obj/center_stretch/Panel/right_btns/equ_5/kuang_bg");
            string ge = Lineup.Ui + "DQ_GetEqu/ScrollView/Stretch/";
            Assert.Equal("布甲", game.Text(ge + "top_bg/Equname"));
            Assert.Equal("青石村(精英)", game.Text(ge + "Grid/0000/place_chapter"));
            Assert.Equal("寨门鏖战(已开启)", game.Text(ge + "Grid/0001/place_gaiyao"));
            game.Click(ge + "Grid/0001/place_btn");
            // The stage's go button shows the CXL_GuanKa panel.
            Assert.Equal("CXL_GuanKa", SceneManagerBehaviour.last_show_obj.name);
        }
    }
}
