using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartSignsInThroughTheSdkAndLoadsChooseServer()
    {
        using (GameHarness game = new GameHarness("uc_login => 10001|player1"))
        {
            game.Load("Main");
            game.Run(0.5f);
            Assert.Equal(new[] { "InitSdk", "ucSdkLogin" }, AndroidJavaObject.Calls);
            Assert.StartsWith("CMD=uc_login&SessionID=sid", game.Requests.First());
            Assert.Equal("ChooseServer", Application.loadedLevelName);
            Assert.Equal("10001", ApplicationData.UID);
            Assert.Equal("UC_player1", ApplicationData.UName);
            Assert.Equal(MD5.GetMd5String("player1YOUR_LOGIN_SALT"), ApplicationData.PWd);
        }
    }

    [Fact]
    public void RefusedSignInShowsAToastAndSignsInAgain()
    {
        using (GameHarness game = new GameHarness("uc_login => 0\nuc_login => -1\nuc_login => 10001|player1"))
        {
            game.Load("Main");
            game.Run(0.2f);
            Assert.Equal("网络异常，请重新登录", game.Toast());
            Assert.Equal("Main", Application.loadedLevelName);
            game.Run(0.5f);
            Assert.Equal(3, game.Requests.Count(r => r.StartsWith("CMD=uc_login")));
            Assert.Equal(3, AndroidJavaObject.Calls.Count(c => c == "ucSdkLogin"));
            Assert.Equal("ChooseServer", Application.loadedLevelName);
        }
    }

    [Fact]
    public void TapOnTheBackgroundSignsInAgain()
    {
        using (GameHarness game = new GameHarness("uc_login => 0"))
        {
            game.Load("Main");
            game.Run(0.1f);
            int logins = AndroidJavaObject.Calls.Count(c => c == "ucSdkLogin");
            game.Click("Main/bg/bg");
            Assert.Equal(logins + 1, AndroidJavaObject.Calls.Count(c => c == "ucSdkLogin"));
        }
    }

    [Fact]
    public void SdkLogoutReturnsToMainAndAFailedOneShowsAToast()
    {
        using (GameHarness game = new GameHarness("uc_login => 10001|player1"))
        {
            game.Load("Main");
            game.Run(0.5f);
            GameObject sdk = GameObject.Find("SDKCallGo");
            sdk.SendMessage("LoginOutCallBack", "failed");
            Assert.Equal("注销失败!", game.Toast());
            sdk.SendMessage("LoginOutCallBack", "ok");
            EngineLoop.Step();
            Assert.Equal("Main", Application.loadedLevelName);
            game.Run(0.5f);
            Assert.Equal("ChooseServer", Application.loadedLevelName);
        }
    }

    [Fact]
    public void OutdatedVersionShowsAToast()
    {
        using (GameHarness game = new GameHarness("uc_login => version"))
        {
            game.Load("Main");
            game.Run(0.2f);
            Assert.Equal("该版本已过期,请更新最新版本！", game.Toast());
            Assert.Equal("Main", Application.loadedLevelName);
        }
    }

    [Fact]
    public void VersionWithAnAddressOpensTheUpdateDialog()
    {
        using (GameHarness game = new GameHarness("uc_login => version;请更新;http://127.0.0.1/update"))
        {
            game.Load("Main");
            game.Run(0.5f);
            Assert.Equal("请更新", game.Find("Main Camera/CXL_TiLiBuZu(Clone)/auto/text").GetComponent<UILabel>().text);
            game.Click("Main Camera/CXL_TiLiBuZu(Clone)/auto/b-use-bt");
            Assert.Contains("[OpenURL] http://127.0.0.1/update", EngineLoop.Logs);
        }
    }

    [Fact]
    public void FailedGameServerRequestShowsTheRetryDialogWhoseRetryResendsIt()
    {
        using (GameHarness game = new GameHarness("uc_login => 0"))
        {
            game.Load("Main");
            game.Run(0.1f);
            Constant.wcf_url = "http://127.0.0.1:1/";
            SDkBehaviour sdk = GameObject.Find("SDKCallGo").GetComponent<SDkBehaviour>();
            sdk.SendWCFRequest(1, 2, 0, null, "x");
            game.Run(0.1f);
            GameObject dialog = game.Find("Main Camera/DQ_NetFailed_dialog(Clone)");
            Assert.NotNull(dialog);
            Constant.wcf_url = game.Server.Url;
            game.Click("Main Camera/DQ_NetFailed_dialog(Clone)/retry_btn");
            game.Run(0.1f);
            Assert.Contains(game.Requests, r => r.StartsWith("DoCommand 1,2 ") && r.EndsWith("[x]"));
        }
    }
}
