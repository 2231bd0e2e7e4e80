/*
 * Connects the game to a native Android SDK through AndroidPlugin for init, login, logout, user
 * center, tool bar, role data, payment and exit, and receives the SDK's results as strings in
 * private callback methods. Each callback appends its result to msg. An "ok" init starts login at
 * once. The login session id is then sent as a GET request with _sendType set to SendUID, so that
 * busiFinish knows to parse the reply as a login answer. A good reply stores the account and opens
 * ChooseServer, and a bad one shows a toast and starts login again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SDkBehaviour : BaseMonoBehaviour {

    public enum SendType
    {
        NONE,
        SendUID,
        LoginOrReg
    }

    private SendType _sendType;

    /// <summary>
    /// Found with FindObjectOfType on first access and cached, so it stays null while no
    /// SDkBehaviour is in the scene.
    /// </summary>
    private static SDkBehaviour _instance;
    public static SDkBehaviour Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SDkBehaviour)) as SDkBehaviour;
             }
            return _instance;
        }
    }

    PublicFuntion.CallGetNull paySucmCall;

    public void setpaySucCallBack(PublicFuntion.CallGetNull paySucmCall) {
        this.paySucmCall = paySucmCall;
    }

    public void RemovepaySucCallBack(){
        paySucmCall = null;
    }

    public PublicFuntion.CallGetNull InitSucmCall;

    private string pingTaiType = "UC";

    public void InitSDK()
    {
        // Events stay locked until InitCallBack runs, which unlocks them for every result.
        lockEvent();
		AndroidPlugin.InitSDK(gameObject.name, UCConfig.cpid, UCConfig.gameid, UCConfig.debugMode);
    }

    private string msg = "show。。。。";

	/// <summary>
	/// "ok" runs InitSucmCall if one is set and then starts login; "failed" shows a toast; any
	/// other string is only logged.
	/// </summary>
	private void InitCallBack(string result)
	{
        msg += "#" + result;
		unlockEvent ();
		switch (result)
		{
		case "ok":
			if(InitSucmCall!=null){
                InitSucmCall();
			}

        AndroidPlugin.Login(gameObject.name);
        break;
		case "failed":
			showToast("初始化失败!");
			break;
		}
	}

    public void login()
    {
        AndroidPlugin.Login(gameObject.name);
    }

	private void LoginCallBack(string sid)
	{
        msg += "#" + sid;
        // Set before the request because busiFinish chooses its parsing by this value.
        _sendType = SendType.SendUID;
        showProcess(false);
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("CMD", "uc_login");
        param.Add("SessionID", sid);
        param.Add("VER", "2012");
        param.Add("GAMECODE", "TS_CN");
        param.Add("Plat", "5");
        SendGETRequest(Constant.get_url, param);
    }

    public void logout()
    {
        AndroidPlugin.LoginOut(gameObject.name);
	}

	private void LoginOutCallBack(string result)
	{
        msg += "#" + result;
		switch (result) {
		case "ok":

			toSences("Main");
			break;
		case "failed":
			showToast("注销失败!");
			break;
		}
	}

	public void enterPlatform(){
		AndroidPlugin.ShowUserCenter();
	}


    public void showToolBar()
    {
		AndroidPlugin.ShowFloat (1);
    }

    public void hideToolBar()
    {
		AndroidPlugin.ShowFloat (0);
    }

    public void submitLoginGameRole()
    {
		AndroidPlugin.SubmitData (getGroupId(), ApplicationData.MenPaiInfo.groupName, getLevel().ToString(), ApplicationData.AreaID, ApplicationData.AreaName);
	}

    protected override void busiFinish(string result)
    {
        msg += "#" + result;
        switch (_sendType)
        {
            case SendType.SendUID:
                // A reply such as "1234|bob" is accepted: UID becomes "1234", PWd becomes the MD5
                // of "bob" plus the fixed suffix, and UName becomes pingTaiType + "_bob". A reply
                // without exactly two parts, or with a first part of "0" or "-1", shows a toast
                // and starts login again.
                string[] info = result.Split('|');
                if (info.Length == 2 && info[0] != "0" && info[0] != "-1")
                {
                    ApplicationData.UID = info[0];
                    ApplicationData.PWd = MD5.GetMd5String(info[1] + "YOUR_LOGIN_SALT");
                    ApplicationData.UName = pingTaiType + "_" + info[1];
                    unlockEvent();
                    toSences("ChooseServer");
                }
                else
                {
                    showToast("网络异常，请重新登录");
                    closeProcess();
                    AndroidPlugin.Login(gameObject.name);
				}
				break;
        }
    }

    public string getAnySDKOrderNum()
    {
        // Gives pingTaiType, an underscore and the 32 hex digits of a new GUID with its dashes
        // removed.
        string strOrderNum = pingTaiType + "_" + Guid.NewGuid().ToString().Replace("-", string.Empty);
        return strOrderNum;
    }

	private void PayOver(string result)
	{
        msg += "#" + result;
        switch (result)
        {
            case "1":
                if (paySucmCall != null)
                {
                    paySucmCall();
                    // IspaySuc is set only when a success callback is registered.
                    IspaySuc = true;
                }
                break;
            case "0":
                // A "0" that comes after a success in the same payment shows no cancel toast.
                if (!IspaySuc)
                {
                    showToast("支付取消");
                }
                break;

        }
	}

    private string ChannelId;

    private bool IspaySuc = false;

    public void payForProduct(string orderNum, float money)
    {
        // Cleared at the start of each payment so a success from an earlier payment does not hide
        // this one's cancel toast.
        IspaySuc = false;
        AndroidPlugin.Buy(gameObject.name, money, orderNum, getGroupId(),ApplicationData.MenPaiInfo.groupName,ApplicationData.MenPaiInfo.groupDegree);
    }

    public void QuitSdk()
    {
        AndroidPlugin.QuitSDK(gameObject.name);
    }

    private void SdkExit(string staus)
    {
        switch(staus)
        {
            case "1":
                break;
            case "0":
                // On "0" the QuitBehaviour found in the scene is enabled; "1" does nothing.
                FindObjectOfType<QuitBehaviour>().enabled = true;
                break;
        }
    }
}
