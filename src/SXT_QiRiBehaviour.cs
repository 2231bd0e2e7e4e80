/*
 * Builds the seven-entry screen from the response lines held in result: for entries 1 to 7, a
 * second underscore-separated field equal to "1" shows that entry's pair of sprites. Clicking
 * lingqu1 sends request 14/62, and on success busiFinish shows the rewards in a goods dialog. On
 * success or error the login string is stamped with the server time and SendZhiYinResquest is
 * called on Public_UI's ClearStausBehavour.
 */
using System.Collections.Generic;
using UnityEngine;

/**
签到界面
*/
public class SXT_QiRiBehaviour : BaseMonoBehaviour
{

/// <summary>
/// Must be set before Start runs and hold at least eight entries, with entries 1 to 7 each
/// containing an underscore; entry 0 is not read here.
/// </summary>
public List<string> result;
AutoFindWidget _afw;
UISprite yuanbao_get;//1
UISprite yb_yilingqu;
UISprite xushu_get;//2
UISprite xs_yiliangqu;
UISprite lingzhuang_get;//3
UISprite lz_yiliangqu;
UISprite zxc_get;//4
UISprite zxc_yiliangqu;
UISprite xc_get;//5
UISprite xc_yiliangqu;
UISprite blj_get;//6
UISprite blj_yiliangqu;
UISprite zf_yiliangqu;//7
UISprite zf_get;
    /// <summary>
    /// Start runs only once, so the sprites reflect result as it was at first activation.
    /// </summary>
    void Start()
    {
        InitView();
    }

    void InitView()
    {
        _afw = AutoFindWidget.Get(gameObject);
        // Clicks on widgets found by AutoFindWidget go to ButtonClick, which reacts only to
        // lingqu1.
        _afw.setCallBack(ButtonClick);
        yuanbao_get = _afw.MyGetComponentByName<UISprite>("yuanbao_get");
        yb_yilingqu = _afw.MyGetComponentByName<UISprite>("yb_yiliangqu");

        xs_yiliangqu = _afw.MyGetComponentByName<UISprite>("xs_yiliangqu");
        xushu_get = _afw.MyGetComponentByName<UISprite>("xushu_get");
        lz_yiliangqu = _afw.MyGetComponentByName<UISprite>("lz_yiliangqu");
        lingzhuang_get = _afw.MyGetComponentByName<UISprite>("lingzhuang_get");
        zxc_yiliangqu = _afw.MyGetComponentByName<UISprite>("zxc_yiliangqu");
        zxc_get = _afw.MyGetComponentByName<UISprite>("zxc_get");
        xc_yiliangqu = _afw.MyGetComponentByName<UISprite>("xc_yiliangqu");
        xc_get = _afw.MyGetComponentByName<UISprite>("xc_get");
        blj_yiliangqu = _afw.MyGetComponentByName<UISprite>("blj_yiliangqu");
        blj_get = _afw.MyGetComponentByName<UISprite>("blj_get");
        zf_yiliangqu = _afw.MyGetComponentByName<UISprite>("zf_yiliangqu");
        zf_get = _afw.MyGetComponentByName<UISprite>("zf_get");
        ChuLi();
    }

    void ChuLi()
    {
        // For example result[1] = "1_1" splits into ["1", "1"] and shows both first-entry sprites,
        // while "1_0" leaves them as they are.
        if (result[1].Split('_')[1] == "1")
        {
            yuanbao_get.gameObject.SetActive(true);
            yb_yilingqu.gameObject.SetActive(true);
        }
        if (result[2].Split('_')[1] == "1")
        {
            xs_yiliangqu.gameObject.SetActive(true);
            xushu_get.gameObject.SetActive(true);
        }
        if (result[3].Split('_')[1] == "1")
        {
            lz_yiliangqu.gameObject.SetActive(true);
            lingzhuang_get.gameObject.SetActive(true);
        }
        if (result[4].Split('_')[1] == "1")
        {
            zxc_yiliangqu.gameObject.SetActive(true);
            zxc_get.gameObject.SetActive(true);
        }
        if (result[5].Split('_')[1] == "1")
        {
            xc_yiliangqu.gameObject.SetActive(true);
            xc_get.gameObject.SetActive(true);
        }
        if (result[6].Split('_')[1] == "1")
        {
            blj_yiliangqu.gameObject.SetActive(true);
            blj_get.gameObject.SetActive(true);
        }
        if (result[7].Split('_')[1] == "1")
        {
            zf_yiliangqu.gameObject.SetActive(true);
            zf_get.gameObject.SetActive(true);
        }
       
    }

    void ButtonClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "lingqu1":
                sendLingQuRequest();
                break;
            default:
                break;

        }
    }

    void sendLingQuRequest()
    {
        showProcess();
        // Sent with no extra arguments; the outcome arrives in busiFinish or busiErorFinish.
        SendWCFRequest(14, 62, Utils.str2Int(getGroupId()), getMacAddress(), null);
    }

    #region
    protected override void busiFinish(List<string> result)
    {
        closeDlgDialog(null);
        // The parameter result here is the response and hides the result field; its third line is
        // the reward string given to the goods dialog, with the VIP, gift and chest flags all
        // cleared.
        GoodListBehaviour goodListBs = showDialog("DQ_GoodsList_dialog", "Prefabs/", true).GetComponent<GoodListBehaviour>();
        goodListBs.IsVipLiBao = false;
        goodListBs.IsLiBao = false;
        goodListBs.IsBaoxiang = false;
        goodListBs.showGoodDialog(result[2], true);
        // Stores the server time in seconds times 1000, formatted as a date-time, plus "#1"; the
        // error path below stores the same value, so QiRiLoginStr is updated whether or not the
        // request succeeds.
        ApplicationData.MenPaiInfo.QiRiLoginStr = Utils.getDetailDateTimeByMillisecond(Utils.getServerTimeNow() * 1000L) + "#" + 1;
        Public_UI.GetComponent<ClearStausBehavour>().SendZhiYinResquest();
    }
    protected override void busiErorFinish(List<string> result)
    {
        ApplicationData.MenPaiInfo.QiRiLoginStr = Utils.getDetailDateTimeByMillisecond(Utils.getServerTimeNow() * 1000L) + "#" + 1;
        Public_UI.GetComponent<ClearStausBehavour>().SendZhiYinResquest();
    }
    #endregion
}
