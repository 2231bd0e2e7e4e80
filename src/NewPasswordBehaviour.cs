/*
 * Lets the player set a new password. Both inputs must match, be 6 to 15 characters long and
 * contain only ASCII letters and digits. The password is then hashed with MD5, with a fixed string
 * appended, and sent as a GET request to Constant.get_url. busiFinish shows the outcome, stores
 * the new password in PlayerPrefs on success, and destroys the dialog in either case.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class NewPasswordBehaviour : BaseMonoBehaviour {

    GameObject button_close;
    GameObject button_send;

    GameObject inputPwdA;
    GameObject inputPwdB;

    string newPwd;

    void Awake() {
        button_close = transform.Find("AutoScale/Button/Button_close").gameObject;
        button_send = transform.Find("AutoScale/Button/Button_qu").gameObject;
        GetEventListener(button_close.gameObject).onClick = ButtonClick;
        GetEventListener(button_send.gameObject).onClick = ButtonClick;
        inputPwdA = transform.Find("AutoScale/stretch_bottom/xin_mima/Input").gameObject;
        inputPwdB = transform.Find("AutoScale/stretch_bottom/que_mima/Input").gameObject;

    }

    void ButtonClick(GameObject obj)
    {
        string name = obj.name;
        switch (name)
        {
            case "Button_close":
                closeDlgDialog();
                break;
            case "Button_qu":
                Debug.Log("btn send");
                ProcessPwdInput();
                break;
            default:
                break;
        }
    }

    void ProcessPwdInput()
    {
        string pwdA = inputPwdA.GetComponent<UIInput>().text;
        string pwdB = inputPwdB.GetComponent<UIInput>().text;
        // The checks run in order (match, then length, then characters); the first one that fails
        // shows its toast and stops.
        if (pwdA != pwdB)
        {
            showToast("两次密码不一致！");
            return;
        }
        if (!isRightLen(pwdA))
        {
            showToast("密码长度只能是6-15位！");
            return;
        }
        if (!isRightNickName(pwdA))
        {
            showToast("密码只能由数字、字母组成！");
            return;
        }
        newPwd = pwdA;
        SendNewPassword();
    }

    void SendNewPassword()
    {
        showProcess();
        // The hash input is the new password followed by a fixed suffix; only the hash is sent.
        string md5_tard =newPwd + "YOUR_PASSWORD_SALT";
        string md5 = MD5.GetMd5String(md5_tard);

        Dictionary<string, string> par = new Dictionary<string, string>();
        par.Add("CMD", "updatepassword");
        par.Add("UID", ApplicationData.UID);

        par.Add("Pwd", md5);
        par.Add("REMOTE_ADDR", string.Empty);
        par.Add("VER", "2012");
        par.Add("GAMECODE", "TS_CN");
        SendGETRequest(Constant.get_url, par);
    }

    protected override void busiFinish(string result)
    {
        // The server answers "1" on success; any other reply counts as failure.
        if (result.Equals("1"))
        {
            showToast("修改成功！新密码为" + newPwd);
            PlayerPrefs.SetString("password", newPwd);
        }
        else
        {
            showToast("修改失败！");
        }
        // The dialog is destroyed whatever the result, so a failed attempt means reopening it.
        Destroy(this.gameObject);
    }

    bool isRightLen(string str)
    {
        if (str.Length >= 6 && str.Length <= 15)
        {
            return true;
        }
        return false;
    }

    bool isRightNickName(string nickname)
    {
        // The anchors and + require the whole string to be one or more ASCII letters or digits:
        // "abc123" passes, "abc_1" fails.
        return Regex.IsMatch(nickname, "^[a-zA-Z0-9]+$");
    }
}
