/// <summary>
/// 常量: the servers' addresses and the app's settings. The addresses point at this machine (the
/// game-server stand-in listens on port 8642 by default); wcf_url is replaced by the address the
/// account server's ChooseServer reply gives, and ltip by the chat address of the sect-info
/// requests. All are public static fields, so a run or a test may point them elsewhere.
/// </summary>
public class Constant
{
    //账号服务器 (form posts with CMD=...)
    public static string get_url = "http://127.0.0.1:8642/";

    //游戏服务器 (the SOAP DoCommand); set from the ChooseServer reply
    public static string wcf_url = "http://127.0.0.1:8642/";

    //聊天服务器IP; "Error" means there is none and the chat socket is not opened
    public static string ltip = "127.0.0.1";

    //应用编号, put in place of the GAMECODE / _gameCode of account-server requests
    public static string AppCode = "TS_CN";

    //是否打印请求日志
    public static bool IsPrintLog = false;
}
