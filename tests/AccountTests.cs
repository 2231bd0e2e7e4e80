/*
 * Drives the login, register, activation, server-choice and character-creation screens through a
 * GameHarness whose server answers each command with its scripted replies in order, so a second
 * request for the same command gets the next line. Each test loads a scene, sets UIInput values,
 * clicks objects by hierarchy path and runs game time so server replies can arrive. It then checks
 * toasts, the requests sent, the loaded level, and the values left in ApplicationData and
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Account login and register, server choice and character creation.</summary>
public class AccountTests
{
    /// <summary>
    /// Hierarchy prefixes of the login dialog's labelled inputs and of its buttons; the tests
    /// append the child path to them.
    /// </summary>
    const string Lbls = "LoginOrRegister/dialog/Container/lbls/";
    const string Btns = "LoginOrRegister/dialog/Container/btns/";

    /// <summary>The 61 fields of a sign-in (1,1) or player (1,2) reply, with the group id in the third.</summary>
    public static string PlayerReply(string cmd, string groupId, string tiliTime = "0")
    {
        string[] f = Enumerable.Repeat("0", 61).ToArray();
        f[0] = "1"; f[2] = groupId; f[3] = "1"; f[4] = "侠客"; f[5] = "10"; f[6] = "1"; f[7] = "50"; f[8] = "200";
        f[9] = "500"; f[10] = "10000"; f[11] = "60"; f[12] = "100"; f[21] = "-1,0,0,0,0,1"; f[19] = tiliTime; f[24] = "2026-12-14 10:00:00";
        f[25] = "mac01"; f[26] = "1"; f[27] = "1994"; f[43] = "1"; f[58] = "10001"; f[60] = "99";
        return cmd + " => " + string.Join(" => ", f);
    }

    /// <summary>
    /// Sets the UIInput value directly rather than sending key events.
    /// </summary>
    static void Type(GameHarness game, string path, string text) { game.Find(path).GetComponent<UIInput>().value = text; }

    [Fact]
    public void LoginRefusesEmptyFieldsAndKeepsTheAccount()
    {
        // Two replies for vallogin. The first, "0", meets the unknown-account toast; the second
        // carries the uid 10001 that ApplicationData.UID holds afterwards.
        using (GameHarness game = new GameHarness("vallogin => 0\nvallogin => 10001球1"))
        {
            // A saved account in the name*password form; the popup list offers only the name part.
            PlayerPrefs.SetString("uname_pwd", "old12345*pw111111");
            game.Load("LoginOrRegister");
            game.Run(0.1f);
            Assert.Equal(new[] { "old12345" }, game.Find("LoginOrRegister/dialog/Container/xiala_btn").GetComponent<UIPopupList>().items);
            // An empty name is refused on the click itself, before any request, so no Run comes
            // before this toast check.
            Type(game, Lbls + "uName/Input", "");
            game.Click(Btns + "login_btn");
            Assert.Equal("请输入账号！", game.Toast());
            Type(game, Lbls + "uName/Input", "abc12345");
            Type(game, Lbls + "uPwd/Input", "pw123456");
            game.Click(Btns + "login_btn");
            game.Run(0.1f);
            Assert.Equal("账号不存在！", game.Toast());
            game.Click(Btns + "login_btn");
            game.Run(0.1f);
            Assert.Equal("ChooseServer", Application.loadedLevelName);
            Assert.Equal("10001", ApplicationData.UID);
            // After a successful login, the new pair is put in front of the saved one, and pairs
            // are joined by ';'.
            Assert.Equal("abc12345*pw123456;old12345*pw111111", PlayerPrefs.GetString("uname_pwd"));
        }
    }

    [Fact]
    public void RegisterRefusesMismatchedPasswordsAndOneKeyRegisterSignsIn()
    {
        // ManualReg answers -1, which meets the name-taken toast. YJManualReg returns
        // name;password;uid, and the uid 10003 ends in ApplicationData.UID.
        using (GameHarness game = new GameHarness("ManualReg => -1\nYJManualReg => user0003;pass0003;10003"))
        {
            game.Load("LoginOrRegister");
            game.Run(0.1f);
            // Clicked once before any field is filled; the mismatch toast comes only after the
            // next click, once all three inputs are set.
            game.Click(Btns + "register_btn");
            Type(game, Lbls + "uName/Input", "abc12345");
            Type(game, Lbls + "uPwd/Input", "pw123456");
            Type(game, Lbls + "uRePwd/Input", "pw654321");
            game.Click(Btns + "register_btn");
            // No Run precedes this check, so the mismatch is caught without waiting for a server
            // reply.
            Assert.Equal("两次密码不一致！", game.Toast());
            Type(game, Lbls + "uRePwd/Input", "pw123456");
            game.Click(Btns + "register_btn");
            game.Run(0.1f);
            Assert.Equal("用户名已存在！", game.Toast());
            game.Click(Btns + "oneKeyregister_btn");
            game.Run(0.1f);
            GameObject dialog = game.Find("Main Camera/DQ_OneKeySucDialog(Clone)");
            Assert.Contains("user0003", dialog.GetComponent<AutoFindWidget>().MyGetComponentByName<UILabel>("contextlbl").text);
            game.Click("Main Camera/DQ_OneKeySucDialog(Clone)/enter_btn");
            game.Run(0.1f);
            Assert.Equal("ChooseServer", Application.loadedLevelName);
            Assert.Equal("10003", ApplicationData.UID);
        }
    }

    [Fact]
    public void ActivationCodeIsAskedForAnInactiveAccount()
    {
        // The login reply ends in 0 here, where the login test's ends in 1. IsNeedJiHuoMa is also
        // forced on below, so the activation dialog opens. Activation then fails once with -2 and
        // succeeds with 1.
        using (GameHarness game = new GameHarness("vallogin => 10001球0\nactivation => -2\nactivation => 1"))
        {
            game.Load("LoginOrRegister");
            game.Run(0.1f);
            game.Find("LoginOrRegister").GetComponent<LoginOrRegisterBehaviour>().IsNeedJiHuoMa = true;
            Type(game, Lbls + "uName/Input", "abc12345");
            Type(game, Lbls + "uPwd/Input", "pw123456");
            game.Click(Btns + "login_btn");
            game.Run(0.1f);
            const string Code = "LoginOrRegister/DQ_ZhanghaoJihuo/auto/Container/";
            game.Find(Code + "lbls/ujhm/Input").GetComponent<UIInput>().value = "CODE1";
            game.Click(Code + "btn_sure");
            game.Run(0.1f);
            Assert.Equal("该激活码不存在！", game.Toast());
            game.Click(Code + "btn_sure");
            // This step runs for 1.2 s, longer than the other steps, before the request is checked
            // for the typed code CODE1 and the level is checked.
            game.Run(1.2f);
            Assert.Contains(game.Requests, r => r.StartsWith("CMD=activation&uid=") && r.Contains("&code=CODE1&"));
            Assert.Equal("ChooseServer", Application.loadedLevelName);
        }
    }

    [Fact]
    public void ServerChoiceSignsInToTheChosenAreaAndKeepsIt()
    {
        using (GameHarness game = new GameHarness(""))
        {
            // The replies are set after construction because the ChooseServer reply must be this
            // harness's own Url, so the later 1,1 sign-in reaches the same server. SetReplies
            // takes tab-separated lines, hence the Replace.
            game.Server.SetReplies(("GetServer => 1,一区,0|1,一区,0;2,二区;3,三区,2\nChooseServer => -2\nChooseServer => " + game.Server.Url + "\n" + PlayerReply("1,1", "1001")).Replace(" => ", "\t"));
            ApplicationData.UName = "UC_player1";
            game.Load("ChooseServer");
            game.Run(0.2f);
            // Before any choice, the label shows 三区, the name in the last entry of the GetServer
            // list.
            Assert.Equal("三区", game.Find("ChooseServer/part/xuanqu/area_lbl").GetComponent<UILabel>().text);
            game.Click("ChooseServer/part/xuanqu");
            game.Click("ChooseServer/dialog/dialog/Scroll View/top_2/Grid/itembottom_1");
            game.Click("ChooseServer/dialog/dialog/btns/btn_sure");
            Assert.False(game.Find("ChooseServer/dialog").activeSelf);
            Assert.Equal("二区", game.Find("ChooseServer/part/xuanqu/area_lbl").GetComponent<UILabel>().text);
            game.Click("ChooseServer/part/xuanqu");
            game.Click("ChooseServer/dialog/dialog/Scroll View/top_1/Grid/itemtop_0");
            game.Click("ChooseServer/dialog/dialog/btns/btn_sure");
            game.Click("ChooseServer/part/enterGame");
            game.Run(0.1f);
            // The first ChooseServer reply, -2, gives the maintenance toast; the second click gets
            // the server Url and goes on to sign in.
            Assert.Equal("服务器维护！", game.Toast());
            game.Click("ChooseServer/part/enterGame");
            game.Run(0.2f);
            Assert.Contains(game.Requests, r => r.StartsWith("CMD=ChooseServer&Uid=") && r.Contains("AreaID=1&"));
            // The sign-in command ends with the name and ApplicationData.PWd in brackets.
            Assert.Contains(game.Requests, r => r.StartsWith("DoCommand 1,1 ") && r.EndsWith("[UC_player1," + ApplicationData.PWd + "]"));
            Assert.Equal("shouYe", Application.loadedLevelName);
            // The chosen area id 1 is kept in PlayerPrefs.
            Assert.Equal("1", PlayerPrefs.GetString("sel_areaID"));
            Assert.Equal("侠客", ApplicationData.MenPaiInfo.groupName);
            Assert.Equal("99", ApplicationData.MenPaiInfo.shouchongGoods);
        }
    }

    [Fact]
    public void NewPlayerChoosesAModelAndAName()
    {
        // A single reply for 1,3; its last field, 1002, becomes the new group id.
        using (GameHarness game = new GameHarness("1,3 => 1 => 0 => 1002"))
        {
            game.Load("ChooseGen");
            game.Run(0.1f);
            // Tab_4 is refused with a not-open toast and sex_1 with a no-female toast; neither
            // check waits for the server.
            game.Click("ChooseGen/bottom/Texture/Tab_UI/Grid/Tab_4");
            Assert.Equal("当前门派暂未开放！", game.Toast());
            game.Click("ChooseGen/bottom/Texture/Tab_UI/Grid/Tab_0");
            game.Click("ChooseGen/center/center_bg/Panel/xingbie_btn/sex/sex_1");
            Assert.Equal("该门派没有女性角色！", game.Toast());
            GameObject item = game.Find("ChooseGen/center/center/item_obj/item_0");
            // A 40-unit leftward drag changes the chosen model; after sure, the selected id is
            // 1995.
            item.SendMessage("OnDragStart");
            item.SendMessage("OnDrag", new Vector2(-40, 0));
            item.SendMessage("OnDragEnd");
            game.Click("ChooseGen/bottom/btn_sure");
            Assert.Equal("1995", ChooseGenBehaviour.sel_GenId);
            game.Find("Main Camera/DQ_create_MenPai(Clone)/auto/Input").GetComponent<UIInput>().value = "青云门";
            game.Click("Main Camera/DQ_create_MenPai(Clone)/auto/btn_sure");
            game.Run(0.2f);
            // The name typed in the dialog and the chosen model id close the 1,3 request.
            Assert.EndsWith(",青云门,1995]", game.Requests.First(r => r.StartsWith("DoCommand 1,3 ")));
            Assert.Equal("shouye", Application.loadedLevelName);
            Assert.Equal("1002", ApplicationData.MenPaiInfo.groupId);
        }
    }
}
