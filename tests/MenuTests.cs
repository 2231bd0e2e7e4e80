/*
 * Checks the system menu, the feedback and customer-service dialogs, the help close button and the
 * grant panel through a Daily-opened harness with scripted replies. Dialogs stack as numbered
 * children under Daily.Dlg, which is why counts of its children show whether a dialog opened or
 * closed. The assertions read camera-visible text, PlayerPrefs, static ApplicationData flags, the
 * stubbed AndroidJavaObject call log and the last request sent for each command.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    const string Menu = Daily.Dlg + "1/";
    const string Sound = Menu + "AutoScale_Obj/bg_xinxi/";

    [Fact]
    public void SystemMenuTogglesMusicAndSoundAndOpensItsEntries()
    {
        using (GameHarness game = Daily.Open("3,17 => 1 => 0 => 公告;新服|欢迎"))
        {
            // Clears the static notice result so that the notice entry has to send 3,17 rather
            // than reuse a value left by an earlier test.
            GameHarness.SetStatic(typeof(BaseMonoBehaviour), "gonggao_result", null);
            game.Tap("Public_UI/DQ_Shouye_UI/gongneng");
            Assert.Equal("U7", game.CamText(Sound + "user/user_name"));
            // Turning music off must change the flag, the stored preference and the background
            // clip together. Turning it back on restores the clip and swaps the visible button.
            game.Tap(Sound + "yinyue/yinyue_open_btn");
            Assert.True(!ApplicationData.IsOpenYinYue && PlayerPrefs.GetInt("IsOpenYinYue") == 0 && SoundBehaviour.Background.clip == null);
            game.Tap(Sound + "yinyue/yinyue_close_btn");
            Assert.True(ApplicationData.IsOpenYinYue && SoundBehaviour.Background.clip != null && game.CamShown(Sound + "yinyue/yinyue_open_btn"));
            game.Tap(Sound + "yinxiao/yinxiao_open_btn");
            Assert.True(!ApplicationData.IsOpenYinXiao && PlayerPrefs.GetInt("IsOpenYinXiao") == 0 && game.CamShown(Sound + "yinxiao/yinxiao_close_btn"));

            Transform grid = game.At(Menu + "Grid").transform;
            // The four entries are identified by sprite name in grid order. The button indexes
            // tapped below depend on this order.
            Assert.Equal(new[] { "xitong_3", "userCenter", "xitong_9", "CDKduihuan" }, grid.Cast<Transform>().Select(b => b.Find("btn_image").GetComponent<UISprite>().spriteName));
            Transform[] buttons = grid.Cast<Transform>().ToArray();
            GameHarness.Tap(buttons[0].gameObject);
            game.Run(0.2f);
            Assert.EndsWith("[]", game.LastSent("3,17"));
            // The notice body 新服|欢迎 is split at the bar, and its first part is expected in
            // content2 behind a colour tag.
            Assert.Equal("[00FFFC]新服", game.CamText(Daily.Dlg + "2/LKL_gonggao/scrollview/Table/LKL_gonggaoItem/content2"));
            game.Tap(Daily.Dlg + "2/LKL_gonggao/stretch/btn_close");
            GameHarness.Tap(buttons[1].gameObject);
            Assert.Contains("ucSdkEnterUserCenter", AndroidJavaObject.Calls);
            GameHarness.Tap(buttons[3].gameObject);
            // The CDK entry stacks a second dialog on top of the menu instead of replacing it.
            Assert.Equal(2, game.At(Daily.Dlg).transform.childCount);
            GameHarness.Tap(buttons[2].gameObject);
            game.Run(0.2f);
            Assert.True(game.CamShown("Public_UI/DM_TuJianUI"));
        }
    }

    [Fact]
    public void FeedbackRefusesEmptyTextAndSendsTheRestCustomerServiceAndHelpClose()
    {
        using (GameHarness game = Daily.Open("14,11 => 1 => 0"))
        {
            Daily.Dialog("LKL_fankui");
            const string Box = Daily.Dlg + "1/AutoScale/";
            // With the input still empty, sending must only toast; nothing goes out on 14,11.
            game.Tap(Box + "button/btn_send");
            Assert.Equal("请输入您的建议", game.Toasts().Last());
            Assert.Null(game.LastSent("14,11"));
            game.At(Box + "scrollview/Input").GetComponent<UIInput>().value = "好玩";
            game.Tap(Box + "button/btn_send");
            Assert.EndsWith("[好玩]", game.LastSent("14,11"));
            Assert.Equal("发送成功 谢谢您的建议！", game.Toasts().Last());
            game.Tap(Box + "button/btn_cancel");
            Assert.Equal(0, game.At(Daily.Dlg).transform.childCount);

            Daily.Dialog("LKL_kefu");
            game.Tap(Daily.Dlg + "1/AutoScale/button_close");
            Assert.Equal(0, game.At(Daily.Dlg).transform.childCount);

            // A bare object with a child named Button and a HelpBehaviour. Clicking the child must
            // destroy the object, which Unity's overloaded equality then reports as null.
            GameObject help = new GameObject("help");
            new GameObject("Button").transform.parent = help.transform;
            help.AddComponent<HelpBehaviour>();
            game.Click("help/Button");
            game.Run(0.1f);
            Assert.True(help == null);
        }
    }

    [Fact]
    public void GrantPanelSendsItsSevenRequestsWithTheInputs()
    {
        using (GameHarness game = Daily.Open("0,1 => 1 => 0"))
        {
            // The role id becomes the first argument of the last grant request, giving [3,v9].
            ApplicationData.MenPaiInfo.roleId = "3";
            BaseMonoBehaviour.toSceneView("DQ_Add_UI");
            game.Run(0.2f);
            const string Panel = "Public_UI/DQ_Add_UI/";
            for (int i = 1; i <= 9; i++) game.At(Panel + "Input_" + i).GetComponent<UIInput>().value = "v" + i;
            string[] buttons = { "renwu", "equ", "skill", "wupin", "minge", "daoju", "dengji" };
            game.Tap(Panel + "Button_renwu");
            Assert.Equal("添加成功！", game.Toasts().Last());
            foreach (string b in buttons.Skip(1)) game.Tap(Panel + "Button_" + b);
            // Expected arguments for 0,1 to 0,7 in button order. wupin joins inputs 4 and 5 with a
            // comma, daoju joins 7 and 8 with *, and dengji prefixes the role id.
            string[] sent = { "[v1]", "[v2]", "[v3]", "[v4,v5]", "[v6]", "[v7*v8]", "[3,v9]" };
            for (int i = 0; i < 7; i++) Assert.EndsWith(sent[i], game.LastSent("0," + (i + 1)));
            game.Tap(Panel + "Button_return");
            Assert.True(game.CamShown("Public_UI/DQ_Shouye_UI") && !game.CamShown("Public_UI/DQ_Add_UI"));
        }
    }
}
