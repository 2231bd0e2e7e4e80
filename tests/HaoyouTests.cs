using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The friends screen: nothing in the game opens it, so the test adds its script to the
/// screen, as the player's `add` does.</summary>
public class HaoyouTests
{
    const string View = "Public_UI/FH_haoyou/", Rows = View + "listview/grid/", Dlg = Daily.Dlg + "1/";
    const string List = "3,1 => 1 => 0 => 20 => 3 => 2001,柳青云,青云门,30,4,2,100,200,3,1 => 2002,石敢当,天音寺,25,5,3,50,300,1,2 => 2003,花无缺,鬼王宗,28,6,1,0,10,0,4\n";

    static GameHarness Open(string replies)
    {
        GameHarness game = Daily.Open(List + replies);
        ApplicationData.MenPaiInfo.groupName = "侠客";
        Object.FindObjectOfType<SceneManagerBehaviour>().toSceneView("FH_haoyou");
        game.At(View).AddComponent<HaoyouBehaviour>();
        game.Run(0.3f);
        return game;
    }

    static string[] Names(GameHarness game)
    {
        return game.At(Rows).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => game.CamText(Rows + t.name + "/haoyou_name")).ToArray();
    }

    [Fact]
    public void FriendsAndEnemiesDeletingAndBuyingSlots()
    {
        using (GameHarness game = Open("3,3 => 1 => 0\n3,20 => 1 => 0 => 25"))
        {
            Assert.EndsWith("[]", game.LastSent("3,1"));
            Assert.Equal(new[] { "柳青云" }, Names(game));
            Assert.Equal(new[] { "Lv30", "v3", "筑基期" }, new[] { "dengji_right", "vip", "daohang" }.Select(l => game.CamText(Rows + "0000/" + l)));
            Assert.Equal("1/20", game.CamText(View + "shangxian_back/shangxian_right"));

            game.Tap(View + "jiahaoyou_btn");
            Assert.Equal("是否花费15灵石扩充5格好友栏", game.CamText(Dlg + "NormalDlg_text"));
            game.Tap(Dlg + "NormalDlg_left");
            Assert.NotNull(game.LastSent("3,20"));
            Assert.Equal("985", ApplicationData.MenPaiInfo.groupYuanbao);
            Assert.Equal("1/25", game.CamText(View + "shangxian_back/shangxian_right"));

            game.Tap(Rows + "0000");
            game.Tap(Dlg + "third_btn");
            game.Tap(Dlg + "NormalDlg_left");
            Assert.EndsWith("[2001,1]", game.LastSent("3,3"));
            Assert.Equal("删除成功", game.Toasts().Last());
            Assert.Empty(Names(game));

            game.Tap(View + "tab/right_label_spr_back");
            Assert.Equal(new[] { "石敢当", "花无缺" }, Names(game));
            Assert.Equal("2", game.CamText(View + "shangxian_back/shangxian_right"));
            Assert.False(game.CamShown(View + "jiahaoyou_btn"));
            game.Tap(Rows + "0001");
            Assert.Equal("此玩家抢夺了你的残章", game.CamText(Dlg + "choudi_yuanyin"));
            game.Tap(Dlg + "choudi_pop_right");
            game.Tap(Dlg + "NormalDlg_left");
            Assert.EndsWith("[2003,4]", game.LastSent("3,3"));
            Assert.Equal(new[] { "石敢当" }, Names(game));
        }
    }

    [Fact]
    public void SearchingInvitingAndThePopUpsThatLeadOn()
    {
        using (GameHarness game = Open("3,4 => 1 => 0\n3,4 => 1 => 0 => 3001,新秀,青云门,12,3,1,10,100,0\n3,2 => 1 => 0"))
        {
            game.Tap(View + "find_player_btn");
            game.At(Dlg + "find_input").GetComponent<UIInput>().value = "无名";
            game.Tap(Dlg + "find_left");
            Assert.EndsWith("[无名,-1]", game.LastSent("3,4"));
            Assert.Equal("该玩家不存在", game.Toasts().Last());
            game.Tap(View + "find_player_btn");
            game.At(Dlg + "find_input").GetComponent<UIInput>().value = "新秀";
            game.Tap(Dlg + "find_left");
            Assert.Equal(new[] { "新秀", "3001", "3/6", "10/100" }, new[] { "name", "id_right", "huoban_right", "exp_right" }.Select(l => game.CamText(Dlg + "GameObject/" + l)));
            game.Tap(Dlg + "GameObject/playinfo_right");
            Assert.EndsWith("[3001,侠客,您在苍穹中威名大震，侠客前来拜望您，希望与您义结金兰共闯苍穹,2,0]", game.LastSent("3,2"));
            Assert.Equal("邀请成功!", game.Toasts().Last());

            game.Tap(Rows + "0000");
            game.Tap(Dlg + "second_btn");
            Assert.Equal("柳青云", game.CamText(Dlg + "GameObject/name"));
            Assert.Equal("haoyou38", game.At(Dlg + "GameObject/playinfo_right").GetComponent<UISprite>().spriteName);
            game.Tap(Dlg + "GameObject/playinfo_close");
            game.Tap(View + "tab/right_label_spr_back");
            game.Tap(Rows + "0000");
            game.Tap(Dlg + "choudi_pop_left");
            Assert.True(game.CamShown("Public_UI/Zyx_lueduo") && !game.CamShown(View));
            Object.FindObjectOfType<SceneManagerBehaviour>().toSceneView("FH_haoyou");
            game.Run(0.3f);
            game.Tap(Rows + "0000");
            game.Tap(Dlg + "first_btn");
            Assert.True(game.CamShown("Public_UI/Zyx_liaotian"));
            Assert.Equal(0, game.At(Daily.Dlg).transform.childCount);
        }
    }
}
