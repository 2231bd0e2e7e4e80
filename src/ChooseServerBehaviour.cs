/*
 * Runs a server pick screen that talks to a backend in two steps. After one frame it binds
 * buttons, reads the last area id from PlayerPrefs and sends a GetServer request. The reply holds
 * a recent list and a full list, with each entry in the form "id,name,type", and showlast_lbl uses
 * them to fill the area label. A pick dialog is built from those lists on first open and sets
 * sel_areaID on confirm. Entering sends ChooseServer, whose reply becomes the WCF address for a
 * login; the login reply saves the area and loads either the main scene or ChooseGen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChooseServerBehaviour : BaseMonoBehaviour
{

    /// <summary>
    /// Set to GetSever or BeginGame just before each request, so busiFinish(String) can tell which
    /// request a text reply answers.
    /// </summary>
    private int send_type;//1.获取服务器列表   2.开始游戏

    public const int GetSever = 1;
    public const int BeginGame = 2;

    private string sel_areaID;

    /// <summary>
    /// Recent servers, taken from the part of the list reply before '|'; null when that part is
    /// empty.
    /// </summary>
    string[] zuijinSers;

    /// <summary>
    /// All servers, taken from the part after '|'; null when that part is empty.
    /// </summary>
    string[] allSers;

    private int serverType;

    private Transform mTransform;

    private GameObject top_2;

    private GameObject top_Grid;

    private GameObject bottom_Grid;

    private UILabel areanamelbl;

    private UISprite areasp;

    /// <summary>
    /// Indexed by the third field of a server entry; type 6 gives an empty sprite name.
    /// </summary>
    private string[] fuwuarrs = new string[] { "xinqu", "cangtong", "huobao", "baoman", "weihu", "daikaifu", "" };

    /// <summary>
    /// The highlighted dialog item; btn_sure reads its name to find the matching entry.
    /// </summary>
    private GameObject last_click_obj;

    private GameObject item;

    private GameObject xq_dialog;


    void Awake()
    {
        mTransform = transform;

        areasp = mTransform.Find("part/xuanqu/zi_sp").GetComponent<UISprite>();
        areasp.spriteName = "";
        mTransform.Find("bg/vesion_lbl").GetComponent<UILabel>().text = "版本号(1.1.0.1)";

    }

    void Start()
    {
        StartCoroutine(InitView());
    }

    IEnumerator InitView()
    {
        // Buttons are bound and the saved id is read before the request goes out, so showlast_lbl
        // sees the saved id when the reply arrives.
        yield return StartCoroutine(InitViewByEnumerator());
        getServerNumSpf();
        getSeverList();
    }

    IEnumerator InitViewByEnumerator()
    {
        // Waits one frame before looking up the child objects.
        yield return 0;
        GetEventListener(mTransform.Find("part/enterGame").gameObject).onClick = ButtonClick;

        GetEventListener(mTransform.Find("part/xuanqu").gameObject).onClick = ButtonClick;
        areanamelbl = mTransform.Find("part/xuanqu/area_lbl").GetComponent<UILabel>();


    }

    //点击
    private void ButtonClick(GameObject obj)
    {
        String btn_name = obj.name;
        // Dialog items are named itemtop_N or itembottom_N by addItem; a click on one only moves
        // the highlight, and the pick is confirmed with btn_sure.
        if (btn_name.Contains("itemtop_") || btn_name.Contains("itembottom_"))
        {
            busiItemBtnClick(obj);
            return;
        }
        switch (btn_name)
        {
            case "xuanqu":
                showXuanQuDialog();
                break;
            case "btn_cancel":
                xq_dialog.SetActive(false);
                break;
            case "btn_sure":
                if (last_click_obj == null)
                {
                    showToast("请选择服务器！");
                    return;
                }
                busiSureBtnClick(last_click_obj.name);
                break;
            case "enterGame":
                // sel_areaID stays empty until a saved id, a list reply or a dialog pick fills it.
                if (sel_areaID != null && !sel_areaID.Equals(""))
                {
                    beginGame();
                }
                else
                {
                    showToast("请选择服务器！");
                }
                break;
        }
    }



    //向服务器请求服务器列表
    private void getSeverList()
    {
        send_type = GetSever;
        showProcess();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("CMD", "GetServer");
        dic.Add("Uid", ApplicationData.UID);
        dic.Add("REMOTE_ADDR", "");
        dic.Add("VER", "2012");
        dic.Add("GAMECODE", "TS_CN");
        SendGETRequest(Constant.get_url, dic);
    }

    //选区
    private void beginGame()
    {
        send_type = BeginGame;
        showProcess(false);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("CMD", "ChooseServer");
        dic.Add("Uid", ApplicationData.UID);
        dic.Add("AreaID", sel_areaID);
        dic.Add("REMOTE_ADDR", "");
        dic.Add("VER", "2012");
        dic.Add("GAMECODE", "TS_CN");
        SendGETRequest(Constant.get_url, dic);
    }

    //请求成功
    protected override void busiFinish(String result)
    {
        // Failure replies are caught first, for both kinds of request.
        if (result == null || result.Contains("error") || result.Contains("anyType{}"))
        {
            showToast(GetTishiStr("systemerroy"));
            return;
        }
        else if (result.Equals("device"))
        {
            showToast(GetTishiStr("device"));
            return;
        }
        switch (send_type)
        {
            case GetSever://获取服务器列表
                if (result != null && result.Contains("|"))
                {
                    // Example: "3,S3,1|1,S1,0;3,S3,1" gives one recent entry and two full entries.
                    // A reply without '|' leaves both lists unchanged and shows nothing.
                    String[] str_arrs = result.Split('|');

                    zuijinSers = str_arrs[0] != null && str_arrs[0].Length > 0 ? str_arrs[0].Split(';') : null;
                    allSers = str_arrs[1] != null && str_arrs[1].Length > 0 ? str_arrs[1].Split(';') : null;

                    showlast_lbl();
                }
                break;
            case BeginGame://开始游戏
                if (result.Equals("-2"))
                {
                    showToast("服务器维护！");
                    // The progress display is closed only for these two codes; any other reply is
                    // taken as the WCF address, and the login starts without closing it here.
                    closeProcess();
                    return;
                }
                else if (result.Equals("-3"))
                {
                    showToast("待开放！");
                    closeProcess();
                    return;
                }
                Constant.wcf_url = result;
                sendLoginWCF();
                break;
        }
    }

    //WCF请求成功
    protected override void busiFinish(List<String> result)
    {
        if (result[0].Equals("1"))//WCF验证登录
        {
            // More than five fields also counts as going to the main scene even when result[2] is
            // not above zero. For example, result[2] "0" with six fields goes to the main scene,
            // while "0" with four fields goes to ChooseGen.
            if (Utils.str2Int(result[2]) > 0 || result.Count > 5)//跳主界面
            {
                // Built from result[2] first, then replaced by the parsed info only when that info
                // has a groupId.
                ApplicationData.MenPaiInfo = new MenpaiInfo(result[2]);
                initServerNumSpf();
                ShouYeBehaviour.isFromChooseServer = true;
                MenpaiInfo menpaiInfo = MenPaiInfoHandler.getMenpaiInfo(result);
                if (menpaiInfo != null && menpaiInfo.groupId != null)
                {
                    ApplicationData.MenPaiInfo = menpaiInfo;
                }

                toSences("shouYe");
            }
            else if (result[2].Equals("0"))//跳换门派场景
            {
                // The area is saved before both scene changes, so the next start preselects it.
                initServerNumSpf();
                closeProcess();
                toSences("ChooseGen");
            }
        }
    }

    //WCF请求验证登录
    private void sendLoginWCF()
    {
        SendWCFRequest(1, 1, 0, getMacAddress(), new string[] { ApplicationData.UName, ApplicationData.PWd });
    }

    /**
     * 获取最后登录的区服
     */
    private void showlast_lbl()
    {
        // With no saved id or no recent list, the full list is scanned for the highest numeric id,
        // which becomes the default; for ids 1, 5 and 3, server 5 is picked.
        if (sel_areaID == null || sel_areaID.Equals("") || zuijinSers == null)
        {
            if (allSers != null)
            {
                // Starting at 0 means entries with ids of 0 or less never win. If none wins,
                // itemstr stays empty, splits into one field and nothing is shown.
                int max_id = 0;
                string itemstr = "";
                string[] vstrs = null;
                foreach (string itemstr1 in allSers)
                {
                    vstrs = itemstr1.Split(',');
                    int vint = Utils.str2Int(vstrs[0]);
                    if (vint > max_id)
                    {
                        max_id = vint;
                        itemstr = itemstr1;
                    }
                }
                vstrs = itemstr.Split(',');
                if (vstrs != null && vstrs.Length > 2)
                {
                    sel_areaID = vstrs[0];
                    areanamelbl.text = vstrs[1];
                    serverType = Utils.str2Int(vstrs[2]);
                    areasp.spriteName = fuwuarrs[serverType];
                }
            }
            else
            {
                areanamelbl.text = "";
                areasp.spriteName = "";
                sel_areaID = "";
            }
            return;
        }
        // Otherwise the saved id is looked up in the recent list; if it is not there, the label
        // stays as it was while sel_areaID keeps the saved id.
        foreach (string itemstr in zuijinSers)
        {
            if (itemstr.Split(',')[0].Equals(sel_areaID))
            {
                string[] vstrs = itemstr.Split(',');
                if (vstrs != null && vstrs.Length > 2)
                {
                    sel_areaID = vstrs[0];
                    areanamelbl.text = vstrs[1];
                    serverType = Utils.str2Int(vstrs[2]);
                    areasp.spriteName = fuwuarrs[serverType];
                }
                break;
            }
        }

    }

    //确定选区
    private void busiSureBtnClick(string objName)
    {
        string item = null;
        if (objName.Contains("itemtop_"))
        {
            // The number after '_' is the entry's index in its list, since addItem names items by
            // list index.
            item = zuijinSers[Utils.str2Int(objName.Split('_')[1])];
        }
        else
        {
            item = allSers[Utils.str2Int(objName.Split('_')[1])];
        }

        string[] vstrs = item.Split(',');
        areanamelbl.text = vstrs[1];
        sel_areaID = vstrs[0];
        // A two-field entry clears the sprite and leaves serverType unchanged.
        if (vstrs.Length > 2)
        {
            serverType = Utils.str2Int(vstrs[2]);
            areasp.spriteName = fuwuarrs[serverType];
        }
        else
        {
            areasp.spriteName = "";
        }

        xq_dialog.SetActive(false);
    }

    //区服item
    private void busiItemBtnClick(GameObject go)
    {
        // The previous highlight is turned off first; clicking the same item turns it off and back
        // on.
        if (last_click_obj != null)
        {
            last_click_obj.transform.FindChild("light").gameObject.SetActive(false);
        }
        if (last_click_obj != go)
        {
            last_click_obj = go;
        }
        go.transform.FindChild("light").gameObject.SetActive(true);

    }

    //打开选区dialog
    private void showXuanQuDialog()
    {
        // The first open builds both grids from the lists as they are at that moment. Later opens
        // only replay the tween and show the dialog, so lists changed afterward are not reflected.
        if (xq_dialog == null)
        {
            xq_dialog = mTransform.Find("dialog").gameObject;
            Transform dialog = xq_dialog.transform.Find("dialog").transform;
            TweenUtils.startTweenPositionWFAnim(dialog.gameObject, 0.3f, new Vector3(0, 500f, 0), new Vector3(0, -290, 0), new Vector3(0, -400, 0.0f), 0.8f);
            xq_dialog.SetActive(true);

            item = mTransform.Find("item").gameObject;

            top_2 = dialog.Find("Scroll View/top_2").gameObject;
            GetEventListener(dialog.Find("btns/btn_cancel").gameObject).onClick = ButtonClick;
            GetEventListener(dialog.Find("btns/btn_sure").gameObject).onClick = ButtonClick;
            top_Grid = dialog.Find("Scroll View/top_1/Grid").gameObject;
            bottom_Grid = dialog.Find("Scroll View/top_2/Grid").gameObject;
            int y = 0;
            if (zuijinSers != null && zuijinSers.Length > 0)
            {
                addItem(item, true);
                top_Grid.GetComponent<UIGrid>().Reposition();
                y = zuijinSers.Length;
            }
            // The full-list section starts 80 units lower for each recent entry; three recent
            // entries put it at y = 260.
            top_2.transform.localPosition = new Vector3(0, 500f - 80f * y, 0);

            if (allSers != null && allSers.Length > 0)
            {
                addItem(item, false);
                bottom_Grid.GetComponent<UIGrid>().Reposition();
            }
            // The template item is destroyed once it has been cloned, which is why the build runs
            // only on first open.
            UnityEngine.Object.Destroy(item);
        }
        else
        {
            TweenUtils.startTweenPositionWFAnim(mTransform.Find("dialog/dialog").gameObject, 0.3f, new Vector3(0, 500f, 0), new Vector3(0, -290, 0), new Vector3(0, -400, 0.0f), 0.8f);
            xq_dialog.SetActive(true);
        }
    }

    //创建item
    private void addItem(GameObject itemobj, bool isTop)
    {
        string[] strs = null;
        string[] vstrs = null;
        string n = null;
        if (isTop)
        {
            vstrs = zuijinSers;
            n = "itemtop_";
        }
        else
        {
            n = "itembottom_";
            vstrs = allSers;
        }

        // Entries with fewer than two fields are skipped, but i still counts them, so item names
        // stay equal to list indexes.
        for (int i = 0; i < vstrs.Length; i++)
        {
            strs = vstrs[i].Split(',');
            if (strs.Length > 1)
            {
                GameObject obj = (GameObject)Instantiate(itemobj);
                obj.name = n + i;
                obj.transform.Find("Label").GetComponent<UILabel>().text = strs[1];
                UIEventListener.Get(obj).onClick = ButtonClick;
                GameObject areaType = obj.transform.FindChild("zt_bg").gameObject;
                // Only the full list pre-highlights the saved area, and that item becomes
                // last_click_obj so btn_sure works without a click.
                if (!isTop && sel_areaID.Equals(strs[0]))
                {
                    obj.transform.FindChild("light").gameObject.SetActive(true);
                    last_click_obj = obj;
                }
                else
                {
                    obj.transform.FindChild("light").gameObject.SetActive(false);
                }
                if (strs.Length > 2)
                {
                    var sp = areaType.GetComponent<UISprite>();
                    areaType.GetComponent<UISprite>().spriteName = fuwuarrs[Utils.str2Int(strs[2])];
                    areaType.GetComponent<UISprite>().MakePixelPerfectOnlySize();
                }
                else
                {
                    areaType.SetActive(false);
                }
                if (isTop)
                {
                    addChildToParent(top_Grid, obj);
                }
                else
                {
                    addChildToParent(bottom_Grid, obj);
                }
            }
        }
    }

    //保存玩家selareaID
    private void initServerNumSpf()
    {
        // Stores the id for getServerNumSpf on the next start and publishes the id and label name
        // to ApplicationData.
        PlayerPrefs.SetString("sel_areaID", sel_areaID);
        ApplicationData.AreaID = sel_areaID;
        ApplicationData.AreaName = areanamelbl.text;
    }

    //获取玩家上一次登陆区服id
    private void getServerNumSpf()
    {
        // Defaults to an empty string, so a first start counts as having no saved area in
        // showlast_lbl.
        sel_areaID = PlayerPrefs.GetString("sel_areaID", "");
    }
}
