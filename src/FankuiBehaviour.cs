/*
 * Shows a feedback dialog: Awake wires the cancel and send buttons, cancel closes and destroys the
 * dialog, and send posts the input text to the server unless it is empty, with busiFinish showing
 * a success toast when the first result field is "1" and a failure toast otherwise.
 */
using UnityEngine;
/// <summary>
/// 反馈 意见类
/// </summary>
public class FankuiBehaviour : BaseMonoBehaviour
{
    private GameObject button_close;
    private GameObject button_send;
    private GameObject inputObj;

    void Awake()
    {
        button_close = transform.Find("AutoScale/button/btn_cancel").gameObject;
        button_send = transform.Find("AutoScale/button/btn_send").gameObject;
        inputObj = transform.Find("AutoScale/scrollview/Input").gameObject;

        // Both buttons share ButtonClick, which tells them apart by object name, so the scene
        // names must match the switch cases.
        GetEventListener(button_close.gameObject).onClick = ButtonClick;
        GetEventListener(button_send.gameObject).onClick = ButtonClick;
    }

    private void ButtonClick(GameObject obj)
    {
        string mName = obj.name;
        switch (mName)
        {
            case "btn_cancel":
                closeDlgDialog(null);
                Object.Destroy(gameObject);
                break;
            case "btn_send":
                string content = inputObj.GetComponent<UIInput>().text;
                // Only an exactly empty string is rejected; whitespace-only text is sent.
                if(content == string.Empty)
                {
                    showToast("请输入您的建议", null);
                }
                else
                {
                    showProcess();
                    string[] lstRequest = new string[] { content };
                    SendWCFRequest(14, 11, Utils.str2Int(getGroupId()), getMacAddress(), lstRequest);
                }
                break;
            default:
                break;
        }
    }

    protected override void busiFinish(System.Collections.Generic.List<string> result)
    {
        // Any value other than "1" shows the failure toast, and the dialog stays open either way.
        if (result[0] == "1")
        {
            showToast("发送成功 谢谢您的建议！", null);
        }
        else
        {
            showToast("发送失败！", null);
        }
        
    }
}
