/*
 * Forwards game calls to the current Android activity through JNI. Each static method first makes
 * sure the activity object is cached, then invokes a Java method by name with its arguments, so
 * the Java side must define methods with exactly these names and parameter types.
 */
using UnityEngine;

public class AndroidPlugin : MonoBehaviour
{
    /// <summary>
    /// Cached activity reference shared by every call; only GetJO assigns it, and nothing here
    /// clears it.
    /// </summary>
    static AndroidJavaObject jo;

    static void GetJO()
    {
        if (null == jo)
        {

            // Runs only while nothing is cached, reading the static currentActivity field of the
            // Unity player class.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }
    public static void InitSDK(string u3dObj, int cpid, int gameid, bool isDebug)
    {
        GetJO();
        jo.Call("InitSdk", u3dObj, cpid, gameid, isDebug);
    }

    public static void LoginOut(string u3dObj)
    {
        GetJO();
        jo.Call("ucSdkLogout", u3dObj);
    }

    public static void Login(string u3dObj)
    {
        GetJO();
        jo.Call("ucSdkLogin", u3dObj);
    }

    public static void QuitSDK(string u3dObj)
    {
        GetJO();
        jo.Call("ucSdkExit", u3dObj);
    }

    public static void ShowFloat(int flag = 1)
    {
        GetJO();
        jo.Call("ucSdkShowFloatButton", flag);
    }

    public static void SubmitData(string roleId, string roleName,
    string roleLevel, string zoneId, string zoneName)
    {
        GetJO();
        jo.Call("ucSdkSubmitExtendData", roleId, roleName, roleLevel, zoneId, zoneName);
    }

    public static void Buy(string u3dObj, float rmb, string orderNum,
    string roleId, string roleName, string roleLevel)
    {
        GetJO();
        jo.Call("ucSdkPay", u3dObj, rmb, orderNum, roleId, roleName, roleLevel);
    }

    public static void ShowUserCenter()
    {
        GetJO();
        jo.Call("ucSdkEnterUserCenter");
    }
    public static void AnLog(string str)
    {
        GetJO();
        jo.Call("AnLog", str);
    }
}
