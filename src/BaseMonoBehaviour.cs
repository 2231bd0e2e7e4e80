/*
 * Base class for the game's UI behaviours, bundling shared screen helpers, server requests and
 * player-data access. The request coroutines wait for the server reply, update the shared progress
 * and input-lock state, and then pass the parsed reply to virtual callbacks (busiFinish,
 * busiErorFinish, busiWCFMultiFinish) that subclasses override. The progress indicator follows a
 * set order: showProcess clears IshaveBusiFinish and, in auto mode, locks input; the request
 * coroutine later sets the flag, unlocks input and calls closeProcess. Static fields such as the
 * dialog root, the gray background and the currency labels are shared by every subclass instance.
 * Modal dialogs are stacked under that shared dialog root and named by their position in it.
 * Player values are stored as strings in ApplicationData.MenPaiInfo and are parsed or rewritten by
 * the getters and setters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// One cached scene manager shared by all instances; it is filled on first access through
    /// sceneManagerBehaviour.
    /// </summary>
    private static SceneManagerBehaviour _smBehaviour = null;
    // 获得layerUI
    public GameObject Public_UI
    {
        // Looks for a child named "Public_UI" under the NGUI main camera and caches it in the
        // static _public_ui. Until that child exists, the getter returns null and searches again
        // on every access.
        get
        {
            if (_public_ui == null && UICamera.mainCamera.transform.Find("Public_UI")!=null)
            {
                _public_ui = UICamera.mainCamera.transform.Find("Public_UI").gameObject;
            }
            return _public_ui;
        }
    }
    // 场景管理器
    public static SceneManagerBehaviour sceneManagerBehaviour
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so a manager destroyed with
            // its scene is searched for again on the next access.
            if (_smBehaviour == null)
            {
                _smBehaviour = FindObjectOfType<SceneManagerBehaviour>();
            }
            return _smBehaviour;
        }
    }

    // 跳转场景
    static public void toSceneView(string prefabsName, bool isShowTitleInfo=false)
    {
        // The six tab prefab names map to tab indices 0 to 5 and never touch the title bar; for
        // example, "BeiBao_UI" selects tab 4. Any other name sets the title bar's visibility and
        // is then loaded through the scene manager.
        switch(prefabsName)
        {
            case "DQ_Shouye_UI":
                TabControllerBehaviour.ToTabView(0);
                break;
            case "DQ_ZhenRong_UI":
                TabControllerBehaviour.ToTabView(1);
                break;
            case "CXL_GuanKa":
                TabControllerBehaviour.ToTabView(2);
                break;
            case "FuBen_UI":
                TabControllerBehaviour.ToTabView(3);
                break;
            case "BeiBao_UI":
                TabControllerBehaviour.ToTabView(4);
                break;
            case "ShangHui_UI":
                TabControllerBehaviour.ToTabView(5);
                break;
            default:
                if (titleInfo != null)
                {
                    titleInfo.SetActive(isShowTitleInfo);
                }
                sceneManagerBehaviour.toSceneView(prefabsName);
                break;
        }
       
    }

    // 进度提示
    protected GameObject progessDialog;
    // 标题栏
    protected static GameObject titleInfo;

    /// <summary>
    /// Static, so one Public_UI lookup serves every subclass instance.
    /// </summary>
    private static GameObject _public_ui;
    
    //元宝银两lable对象
    protected static UILabel yinLiang_lbl;
    /// <summary>
    /// When bound, setGold and setYinliang refresh these labels; when null, only the stored value
    /// changes.
    /// </summary>
    protected static UILabel yuanbao_lbl;
    
    // 统一对话框
    protected static GameObject dialog;
    // 灰色背景
    protected static GameObject gray;

    // 音乐开关
    protected static GameObject SoundMain;

    // 额外的一些 智学 押镖 抢劫主场景 图标
    protected static GameObject shouye_obj;

    protected static bool isFight = false;//是否正在战斗
    /// <summary>
    /// Set to true by CreateProcess and back to false by closeProcess.
    /// </summary>
    protected static bool isshowProcess =false;//是否有进度条在显示

    protected static List<string> gonggao_result;
    private static Dictionary<string, int> vd;

    //image图集
    private UIAtlas equ_iconAtlas;
    /// <summary>
    /// Per-instance atlas caches, each filled on first access by the matching property below.
    /// </summary>
    private UIAtlas skill_iconAtlas;
    private UIAtlas skill_iconAtlas_gray;
    private UIAtlas good_iconAtlas;
    private UIAtlas gen_iconAtlas;
    private UIAtlas gen_iconAtlas_gray;

    //数据控制
    #region
    public UIAtlas Equ_IconAtlas
    {
        get
        {
            // If Resources.Load finds nothing, the field stays null and the load is tried again on
            // the next access; the five properties below follow the same pattern.
            if (equ_iconAtlas == null)
            {
                equ_iconAtlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/equ/Atlas_equ_icon");
            }
            return equ_iconAtlas;
        }
    }
    public UIAtlas Skill_IconAtlas
    {
        get
        {
            if (skill_iconAtlas == null)
            {
                skill_iconAtlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/skill/Atlas_skill_icon");
            }
            return skill_iconAtlas;
        }
    }
    public UIAtlas Skill_IconAtlas_Gray
    {
        get
        {
            if (skill_iconAtlas_gray == null)
            {
                skill_iconAtlas_gray = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/skill/Atlas_skill_icon_gray");
            }
            return skill_iconAtlas_gray;
        }
    }
    public UIAtlas Good_IconAtlas
    {
        get
        {
            if (good_iconAtlas == null)
            {
                good_iconAtlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/goods/Atlas_goods_icon");
            }
            return good_iconAtlas;
        }
    }
    public UIAtlas Gen_IconAtlas
    {
        get
        {
            if (gen_iconAtlas == null)
            {
                gen_iconAtlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/gen/Atlas_gen_icon");
            }
            return gen_iconAtlas;
        }
    }
    public UIAtlas Gen_IconAtlas_Gray
    {
        get
        {
            if (gen_iconAtlas_gray == null)
            {
                gen_iconAtlas_gray = Resources.Load<UIAtlas>("S_Atlases/Atlas_Small_icon/gen/Atlas_gen_icon_gray");
            }
            return gen_iconAtlas_gray;
        }
    }
    #endregion

    // 网络请求GET方法 传入url和参数 自动在WEBUtils获得基础地址
    public void SendGETRequest(string _url, Dictionary<string, string> _parms)
    {
        // The coroutine runs on this MonoBehaviour, so Unity stops it if this object is
        // deactivated or destroyed before the reply arrives.
        StartCoroutine(_sendGETRequest(_url, _parms));
    }

    // 内部GET IEnumerator
    IEnumerator _sendGETRequest(string _url, Dictionary<string, string> _parms)
    {
        WWW www = WEBUtils.GET(_url, _parms);
        yield return www;
        // Setting this flag before the 0.2 second delay passes stops CheckBusiFinish from ever
        // creating the indicator.
        IshaveBusiFinish = true;
        if (isAutoCloseProcess)
        {
            unlockEvent();
        }
        string result=null;
        try
        {
            result = www.text;
        }
        catch (Exception e)
        {
            print(e);
        }
        // An exact "version" reply means the client is out of date. Replies that merely contain
        // "version" are split on ';': with two parts, the second is shown as a toast; with three
        // or more, the second is the message and the third is the link to open. For example,
        // "version;Update now;U" shows "Update now" and opens "U".
        if (result.Equals("version"))
        {
            showToast("该版本已过期,请更新最新版本！",2f);
            closeProcess();
        }
        else if (result.Contains("version"))
        {
            string[] arrs = result.Split(';');
            if (arrs.Length == 2)
            {
                showToast(arrs[1],2f);
            }
            else if (arrs.Length > 2)
            {
                string content = arrs[1];
                string url = arrs[2];
                GameObject dia = showDialog("CXL_TiLiBuZu");

                TiLiBuZuBehaviour bzb = dia.GetComponent<TiLiBuZuBehaviour>();
                // Confirming the dialog opens the link and then closes the dialog from the shared
                // stack.
                bzb.init(BuZuType.NewBanBen, delegate(string data)
                {
                    Application.OpenURL(url);
                    closeDlgDialog(bzb.gameObject);
                },content);

            }
            closeProcess();
        }
        else
        {

            // Any other reply goes unparsed to the string overload of busiFinish.
            busiFinish(result);
        }
        if (isAutoCloseProcess)
        {
            // closeProcess also resets isAutoCloseProcess to true, so a manual mode lasts for a
            // single request.
            closeProcess();
        }
    }
    // 网络请求WCF方法 传入method请求名称和参数 自动在WEBUtils获得WCF基础地址
    public void SendWCFRequest(int _cmd1,int _cmd2, int _id, string _key,params string[] _params)
    {

        // The _id and _key passed in are replaced inside the coroutine by the stored group id and
        // MAC address.
        StartCoroutine(_sendWCFRequest(_cmd1, _cmd2,_id,_key, _params));
    }

    // 内部WCF IEnumerator
    IEnumerator _sendWCFRequest(int _cmd1, int _cmd2, int _id=0, string _key=null, string[] _params = null)
    {
        // These overwrite the arguments, so every single request is sent with the current player's
        // group id and MAC address.
        _key = getMacAddress();
        _id = getGroupIdInt();
        WWW www = WEBUtils.GetWWW(_cmd1,_cmd2,_id,_key, _params);

        yield return www;
        IshaveBusiFinish = true;
        if (isAutoCloseProcess)
        {
            unlockEvent();
        }
        string result = null;
        try
        {
            // On a missing or failed response, the progress indicator is closed and a retry dialog
            // is shown. Retrying shows the progress again and resends the same commands and
            // parameters. The yield break skips the automatic close at the end.
            if (www == null || www.error != null)
            {
                closeProcess();
                GameObject dialog = showDialog("DQ_NetFailed_dialog");
                NetFailedBehaviour nfb = dialog.GetComponent<NetFailedBehaviour>();
                nfb.mCall = delegate()
                {
                    showProcess();
                    SendWCFRequest(_cmd1, _cmd2, _id, _key, _params);
                    closeDlgDialog(nfb.gameObject);
                };
                yield break;
            }
            result = www.text;

            // WEBUtils.getRequestResult turns the reply into a list, and busiBeforeFinish routes
            // it. Exceptions thrown by a subclass handler are caught below and logged, so the
            // automatic close still runs.
            busiBeforeFinish(WEBUtils.getRequestResult(result));
        }
        catch (Exception e)
        {
            LogUtils.Log(e.ToString(), LogType.Log);
        }
        if (isAutoCloseProcess)
        {
            closeProcess();
        }
    }

    /// <summary>
    /// A null list triggers a toast, the error handler (called with null) and a close. With two or
    /// more entries, a first entry of "1" goes to busiFinish and anything else to busiErorFinish;
    /// for example, ["1","x"] succeeds and ["0","msg"] shows "msg". With fewer than two entries, no
    /// handler is called.
    /// </summary>
    protected void busiBeforeFinish(List<string> result)
    {
        if (result == null)
        {

            // A null second argument can only convert to GameObject, so this call resolves to the
            // parent overload and the toast lasts 1 second.
            showToast("数据错误！",null);
            busiErorFinish(result); 
            closeProcess();
            return;
        }
        if (result.Count >= 2)
        {
            if (!result[0].Equals("1"))
            {
                busiErorFinish(result);
                closeProcess();
                return;
            }
            busiFinish(result);
        }

    }

    // 业务完成
    protected virtual void busiFinish(string result)
    {
        print("super busiFinish!!!!");
    }

    // 业务完成
    protected virtual void busiFinish(List<string> result)
    {

    }
    // 业务完成，错误的情况下
    protected virtual void busiErorFinish(List<string> result)
    {
        // The default error handling shows the second entry, expected to be the server's message,
        // as a toast.
        showToast(result[1],null);
    }

    // 网络请求WCF同时进行多个请求
    public void SendWCFMultiRequest(params MultiRequestModel[] models)
    {
        // A null or empty batch starts nothing and leaves IshaveBusiFinish unchanged.
        if (models != null && models.Length > 0)
        {
            StartCoroutine(_sendWCFMultiRequest(models));
        }
    }

    // 内部WCF IEnumerator
    IEnumerator _sendWCFMultiRequest(MultiRequestModel[] models)
    {
        // Requests run one after another, each awaited before the next, and results are keyed by
        // result_key. A duplicate result_key makes Dictionary.Add throw and ends the batch. When
        // the batch ends or fails, IshaveBusiFinish is set and, in auto-close mode, input is
        // unlocked and the progress dialog closed, as in the single request.
        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        foreach (MultiRequestModel model in models)
        {
            // Each model carries its own _id and _key, which are sent as given rather than
            // replaced as in the single request.
            WWW www = WEBUtils.GetWWW(model._cmd1, model._cmd2, model._id, model._key, model._params);
            yield return www;
            if (www == null || www.error!=null)
            {
                IshaveBusiFinish = true;
                if (isAutoCloseProcess)
                {
                    unlockEvent();
                }
                closeProcess();
                GameObject dialog = showDialog("DQ_NetFailed_dialog");
                NetFailedBehaviour nfb = dialog.GetComponent<NetFailedBehaviour>();
                nfb.mCall = delegate()
                {
                    showProcess();
                    // A retry resends the whole batch from the first model, and results already
                    // received are discarded.
                    SendWCFMultiRequest(models);
                    closeDlgDialog(nfb.gameObject);
                };
                yield break;
            }
            List<string> result = WEBUtils.getRequestResult(www.text);
            dic.Add(model.result_key, result);
        }
        IshaveBusiFinish = true;
        if (isAutoCloseProcess)
        {
            unlockEvent();
        }
        if (dic.Count == 0)
        {
            Debug.Log("获取网络数据失败!");
        }
        else
        {
            try
            {
                busiWCFMultiFinish(dic);
            }
            catch (Exception e)
            {
                // If the subclass handler throws, the exception text is shown as a toast for 10
                // seconds, not logged.
                showToast(e.ToString(),10f);
            }
        }
        if (isAutoCloseProcess)
        {
            closeProcess();
        }
       
    }

    /// <summary>
    /// Override to receive every reply of a batch, keyed by the result_key of its model.
    /// </summary>
    public virtual void busiWCFMultiFinish(Dictionary<string,List<string>> dic)
    {

    }

    // 获得UIEventListener
    public UIEventListener GetEventListener(GameObject go)
    {
        return UIEventListener.Get(go);
    }

    // 获得提示内容
    public string GetTishiStr(string key)
    {
        // Indexes ApplicationData.TishiDics directly, without checking that the key exists.
        return ApplicationData.TishiDics[key];
    }

    //进度条相关
    //是否需要进度条的自动关闭
    protected float showProcessTime;
    /// <summary>
    /// Cleared by showProcess in auto mode, set by each request coroutine once its reply arrives,
    /// and polled by CheckBusiFinish.
    /// </summary>
    protected bool IshaveBusiFinish;
    /// <summary>
    /// When true, the indicator is delayed, input is locked, and the request coroutines unlock and
    /// close for the caller. When false, the indicator appears at once and the caller must call
    /// closeProcess.
    /// </summary>
    protected bool isAutoCloseProcess = true;
    public void showProcess()
    {
        showProcess(string.Empty,null);
    }
    /// <summary>
    /// Polls every frame using real time, so Time.timeScale has no effect. If the reply arrives
    /// within 0.2 seconds, nothing is shown. If it takes 0.5 seconds, the indicator appears at
    /// about 0.2 seconds and is closed when the reply arrives.
    /// </summary>
    IEnumerator CheckBusiFinish(string msg, Transform parent)
    {

       while (!IshaveBusiFinish)
          {
               if (Time.realtimeSinceStartup - showProcessTime > 0.2f)
               {
                   CreateProcess(msg,null);
                   break;
               }
               yield return null;
          }
        
    }
    public void showProcess(bool isAutoCloseProcess,Transform parent=null)
    {
        // The mode is stored before showing, so the branch in showProcess(string, Transform) sees
        // the new value.
        this.isAutoCloseProcess = isAutoCloseProcess;
        showProcess(string.Empty,parent);
        
    }
    public void showProcess(string msg,Transform parent=null)
    {
        // Start time that CheckBusiFinish measures its 0.2 second delay from.
        showProcessTime = Time.realtimeSinceStartup;
        if (isAutoCloseProcess)
        {
            IshaveBusiFinish = false;
            lockEvent();
            StartCoroutine(CheckBusiFinish(msg,parent));
        }
        else
        {
            // Manual mode: the indicator appears immediately and input stays unlocked.
            CreateProcess(msg,parent);
            
        }
       
    }
    private void CreateProcess(string msg,Transform parent=null)
    {
        // Closes any earlier indicator first, so each instance shows at most one.
        closeDialog(progessDialog);
        isshowProcess = true;
        progessDialog = Instantiate(Resources.Load("Prefabs/DQ_processDialog")) as GameObject;
        // The prefab's label text is replaced only by a non-empty message.
        if (msg!=null&&!msg.Equals(string.Empty))
        {
        progessDialog.GetComponentInChildren<UILabel>().text=msg;
        }
        // With no parent, the indicator goes under Public_UI, or under the main camera if
        // Public_UI is missing. With an explicit parent, its background sprite is made fully
        // transparent.
        if (parent==null)
            {
                if (Public_UI == null)
                {
                    addChildToParent(Camera.main.gameObject, progessDialog);
                }
                else
                {
                    addChildToParent(Public_UI, progessDialog);
                }
            }
            else
            {
                progessDialog.transform.Find("bg/Sprite").GetComponent<UISprite>().alpha=0f;
                addChildToParent(parent.gameObject,progessDialog);
            }
    }

    public void closeProcess()
    {
        // Restores auto mode, so a showProcess(false) call affects only the current cycle.
        isAutoCloseProcess = true;
        closeDialog(progessDialog);
        isshowProcess = false;
    }

    protected GameObject showToastDialog;
    // 显示操作结果
    public void showToast(string msg,GameObject parent=null)
    {
        // Each instance keeps one toast, replacing any earlier one. It goes under the given parent
        // or the main camera and is destroyed after 1 second.
        if (msg!=null&&!msg.Equals(string.Empty))
        {
            closeDialog(showToastDialog);
            showToastDialog = Instantiate(Resources.Load("Prefabs/DQ_showMsgToast")) as GameObject;
            showToastDialog.GetComponentInChildren<UILabel>().text = msg;
            if (parent != null)
            {
                addChildToParent(parent, showToastDialog);
            }
            else
            {
                 addChildToParent(Camera.main.gameObject, showToastDialog); 
            }
            Destroy(showToastDialog, 1f);
        }
    }
    /// <summary>
    /// Same as the overload above, but always placed under the main camera and destroyed after
    /// delay_time seconds.
    /// </summary>
    public void showToast(string msg,float delay_time)
    {
        if (msg != null && !msg.Equals(string.Empty))
        {
            closeDialog(showToastDialog);
            showToastDialog = Instantiate(Resources.Load("Prefabs/DQ_showMsgToast")) as GameObject;
            showToastDialog.GetComponentInChildren<UILabel>().text = msg;
            
            addChildToParent(Camera.main.gameObject, showToastDialog);
            Destroy(showToastDialog, delay_time);
        }
    }
    // 关闭模式对话框
    public void closeDialog(GameObject dialog)
    {
        // When a scene manager exists, removal goes through its CleanObj with no delay; otherwise
        // a non-null object is destroyed directly.
        if (sceneManagerBehaviour != null)
        {
            sceneManagerBehaviour.CleanObj(dialog, 0f);
        }
        else
        {
            if (dialog != null)
            {
                Destroy(dialog);
                dialog = null;
            }
           
        }
    }

    //添加子节点
    public void addChildToParent(GameObject parent, GameObject child)
    {
        // Reparents the child and resets its local position, rotation and scale so it sits at the
        // parent's origin. It also copies the parent's layer so the same camera renders it; only
        // the child's own layer changes, not that of its descendants.
        if (child != null && parent != null)
        {
            Transform t = child.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            child.layer = parent.layer;
        }
    }
    /// <summary>
    /// Same as above, but the local scale is set to the given value instead of one.
    /// </summary>
    public void addChildToParent(GameObject parent, GameObject child,Vector3 localscale)
    {
        if (child != null && parent != null)
        {
            Transform t = child.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = localscale;
            child.layer = parent.layer;
        }
    }

    //设置动态图集
    public void SetImage(UISprite image, UIAtlas atlas, string imageName, bool isMakePixelPerfect = false)
    {
        // If any argument is null, the call logs the arguments and returns, leaving the sprite
        // unchanged.
        if (image == null || atlas == null || imageName == null)
        {
            Debug.Log("image : " + image + " atlas :" + atlas + " imageName : " + imageName);
            return;
        }

        image.atlas = atlas;
        image.spriteName = imageName;

        if (isMakePixelPerfect)
        {
            image.MakePixelPerfect();
        }
    }

    //设置装备品质
    public void setEquKuangSprite(UISprite kuang,object obj)
    {
        kuang.gameObject.SetActive(true);
        // EquInfo sets both the atlas and an "equ_kuang_" sprite named by EquRank. GoodsInfo sets
        // only the sprite name, keeping whatever atlas the frame already has. Any other type only
        // activates the frame.
        if (obj is EquInfo)
        {
            kuang.atlas = Resources.Load<UIAtlas>("S_Atlases/Atlas_titleInfo/Atlas_titleInfo");
            EquInfo e = obj as EquInfo;
            kuang.spriteName = "equ_kuang_" + e.EquRank;
        } 
        if (obj is GoodsInfo)
        {
            GoodsInfo e = obj as GoodsInfo;
            kuang.spriteName = "equ_kuang_" + e.Rank;
        }  
    }
    // 设置图片宽高
    public void SetImageW_H(UISprite img, float w, float h)
    {
        // The casts truncate toward zero; for example, a width of 12.9 becomes 12.
        img.width = (int)w;
        img.height = (int)h;
    }

    //跳转场景
    protected void toSences(string sences)
    {
        // Loads the named scene non-additively, replacing the current one.
        Application.LoadLevel(sences);
    }

    /// <summary>
    /// 新手引导模块
    /// </summary>
    public bool IsGetDizi()
    {
        // These getters and setters read and write flags on the shared ApplicationData.statusInfo,
        // so every behaviour sees the same guide state.
        return ApplicationData.statusInfo.IsGetDizi;
    }
    public bool IsGetHunPo()
    {
        return ApplicationData.statusInfo.IsGetHunPo;
    }
    public bool IsGetSkill()
    {
        return ApplicationData.statusInfo.IsGetSkill;
    }
    public bool IsGetEqu()
    {
        return ApplicationData.statusInfo.IsGetEqu;
    }
    public bool IsGetMingGe()
    {
        return ApplicationData.statusInfo.IsGetMingGe;
    }
    public bool IsGetGoods()
    {
        return ApplicationData.statusInfo.IsGetGoods;
    }
    public bool IsGetEquDuanZaoInfo()
    {
        return ApplicationData.statusInfo.IsGetEquDuanZaoInfo;
    }
    public bool IsGetEquSuiPianInfo()
    {
        return ApplicationData.statusInfo.IsGetEquSuiPianInfo;
    }

    public void SetGetDiziStatus(bool IsGetDizi)
    {
        ApplicationData.statusInfo.IsGetDizi = IsGetDizi;
    }
    public void SetGetHunPoStatus(bool IsGetHunPo)
    {
        ApplicationData.statusInfo.IsGetHunPo = IsGetHunPo;
    }
    public void SetGetSkillStatus(bool IsGetSkill)
    {
        ApplicationData.statusInfo.IsGetSkill = IsGetSkill;
    }
    public void SetGetMingGeStatus(bool IsGetMingGe)
    {
        ApplicationData.statusInfo.IsGetMingGe = IsGetMingGe;
    }
    public void SetGetEquStatus(bool IsGetEqu)
    {
        ApplicationData.statusInfo.IsGetEqu = IsGetEqu;
    }
    public void SetGetGoods(bool IsGetGoods)
    {
        ApplicationData.statusInfo.IsGetGoods = IsGetGoods;
    }
    public void SetGetEquDuanZaoInfo(bool IsGetEquDuanZaoInfo)
    {
        ApplicationData.statusInfo.IsGetEquDuanZaoInfo = IsGetEquDuanZaoInfo;
    }
    public void SetGetEquSuiPianInfo(bool IsGetEquSuiPianInfo)
    {
        ApplicationData.statusInfo.IsGetEquSuiPianInfo = IsGetEquSuiPianInfo;
    }

        //数据控制
    #region

    static protected int getLevel()
    {
        // MenPaiInfo stores numbers as strings, so each getter here parses its value with
        // Utils.str2Int.
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupDegree);
    }
    protected int getSjdNum()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.shengjie_dan);
    }
    protected int getGold()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupYuanbao);
    }
    protected int getXlshiCount()
    {
        
        return Utils.str2Int(ApplicationData.MenPaiInfo.xlshiCount);
    }
    protected int getVip()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupVip);
    }
    protected int getYinLiang()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupYinliang);
    }
    protected string getGroupId()
    {
        return ApplicationData.MenPaiInfo.groupId;
    }
    protected int getGroupIdInt()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupId);
    }
    protected string getAreaID()
    {
        return ApplicationData.AreaID;
    }
    protected string getMacAddress()
    {
        return ApplicationData.MacAddress;
    }
    protected int getYuanQi()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupYuanqi);
    }
    protected void setYuanQi(int yqNum)
    {
        ApplicationData.MenPaiInfo.groupYuanqi = yqNum + string.Empty;
    }
    protected void setYuanQiEx(int yqNum, bool isjia = true)
    {
        // Adds yqNum to the current value and stores the sum as a string; for example, a value of
        // 10 with yqNum 5 becomes "15".
        ApplicationData.MenPaiInfo.groupYuanqi = ((getYuanQi() + yqNum)).ToString();
    }


    public void setYinliang(int num, bool isJia = true)
    {
        // Both operands are turned into strings and combined by DataUtils.getSumOrJian according
        // to isJia. The result is stored, and the shared label shows it if bound.
        ApplicationData.MenPaiInfo.groupYinliang = DataUtils.getSumOrJian(getYinLiang() + string.Empty, num+string.Empty, isJia);
        if (yinLiang_lbl != null)
        {
            yinLiang_lbl.text = ApplicationData.MenPaiInfo.groupYinliang;
        }
        
    }


    public void setGold(int num, bool isJia = true)
    {
        ApplicationData.MenPaiInfo.groupYuanbao = DataUtils.getSumOrJian(getGold() + string.Empty, num + string.Empty, isJia);
        if (yuanbao_lbl != null)
        {
            yuanbao_lbl.text = ApplicationData.MenPaiInfo.groupYuanbao;
        }
    }
    protected void setTili(int num, bool isJia = true)
    {
        // Same pattern as setYinliang, but with no label to refresh.
        ApplicationData.MenPaiInfo.groupTili = DataUtils.getSumOrJian(getTili() + "", num + "", isJia);
    }
    protected int getTili()
    {
        return Utils.str2Int(ApplicationData.MenPaiInfo.groupTili);
    }


    protected void setSjdNum(int num)
    {
        ApplicationData.MenPaiInfo.shengjie_dan = Convert.ToString(num);
    }

    /// <summary>
    /// Ids from 1994 to 1999 return the player's group name; for example, "1995" does, while "2000"
    /// is looked up in Dizi_Base_Dics. An unknown id returns an empty string.
    /// </summary>
    protected string getGenNamebyGenId(string genId)
    {
        int id = Utils.str2Int(genId);
        if (id > 1993 && id < 2000)
        {
            return ApplicationData.MenPaiInfo.groupName;
        }
        else if(DBData.Dizi_Base_Dics.ContainsKey(genId))
        {
            return DBData.Dizi_Base_Dics[genId].GenName;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Uses the same exclusive range as getGenNamebyGenId: 1994 to 1999.
    /// </summary>
    protected bool IsZhuJiao(string genId)
    {
        int id = Utils.str2Int(genId);
        return (id > 1993 && id < 2000);
    }
    #endregion

    //添加动态组件
    #region
    
    // 添加对话框 传入对话框名字 对话框父路径 默认 prefabs
    public GameObject showDialog(string PrefabName,string parentPath="Prefabs/",bool flag=true)
    {
        // Loads the prefab from parentPath plus PrefabName. When the shared dialog root exists,
        // the new child is added there, named by the child count after adding (the first becomes
        // "1", the second "2"), and the gray background is turned on. closeDlgDialog relies on
        // these names.
        GameObject child = Instantiate(Resources.Load(parentPath + PrefabName)) as GameObject;
        if (dialog != null)
        {
            addChildToParent(dialog, child);
            child.name = dialog.transform.childCount + "";
            if (!gray.activeSelf)
            {
                gray.SetActive(true);    
            }
        }
        else
        {
            addChildToParent(Camera.main.gameObject, child);
        }
         
        // When flag is true, the dialog starts at scale zero and tweens up to one over 0.25
        // seconds.
        if (flag)
        {
         child.transform.localScale = Vector3.zero;
         TweenUtils.startScaleAnim(child, 0.25f, Vector3.zero, Vector3.one, 1.1f, 0.7f);    
        }
        return child;
    }

    // 关闭对话框
    public void closeDlgDialog(GameObject go=null)
    {
        // Removes the child whose name equals the current child count, which is the most recently
        // added one when names follow showDialog. Moving it to the root's parent before cleaning
        // lowers childCount at once, so the next close finds the next name. The gray background is
        // hidden once the stack is empty. The go argument is used only when no dialog root exists.
        if (dialog != null)
        {
            Transform t = dialog.transform;
            if (t.childCount>0)
            {
                GameObject child = t.FindChild(t.childCount + "").gameObject;
                child.transform.parent = t.parent;
                sceneManagerBehaviour.CleanObj(child, 0f);
            }
            if (dialog.transform.childCount < 1)
            {
                gray.SetActive(false);    
            }
        }
        else
        {
            closeDialog(go);
        }
    }
    protected bool IsHaveDialog()
    {
        // True only when the shared root exists and holds at least one stacked dialog.
        return dialog != null && dialog.transform.childCount > 0;
    }
    /// <summary>
    /// Removes child through the scene manager after waiting delayTime seconds in scaled time.
    /// </summary>
    IEnumerator closeDialogByIEnumerator(float delayTime, GameObject child)
    {
        yield return new WaitForSeconds(delayTime);
        sceneManagerBehaviour.CleanObj(child, 0f);
    }

    //锁定按钮，禁止点击
    public void lockEvent()
    {
        // A mask of 0 makes NGUI's UICamera send events to no layer, blocking all clicks; -1 in
        // unlockEvent enables every layer again. Both methods need a UICamera on the main camera.
        UICamera uc = Camera.main.GetComponent<UICamera>();
        uc.eventReceiverMask = 0;
    }

    //解除锁定
    public void unlockEvent()
    {
        UICamera uc = Camera.main.GetComponent<UICamera>();
        uc.eventReceiverMask = -1;
    }

    //播放组件的透明度渐变
    public void playAlphaTween(float duration, params GameObject[] objs)
    {
        // A UIWidget is added where missing so TweenAlpha has something to drive; each object then
        // fades from its current alpha to 1.
        foreach (GameObject go in objs)
        {
            if (go.GetComponent<UIWidget>() == null)
            {
                go.AddComponent<UIWidget>();
            }
            TweenAlpha.Begin(go, duration, 1f);
        }
    }
    #endregion
    //弹出去玩一玩的对话框
    protected void ShowQianWangDialog(int level)
    {
        // Only these four level types open the new-scene dialog; any other level does nothing.
        switch(level)
        {
            case (int)guanQiaType.Gast_chuansongshi:
            case (int)guanQiaType.My_diyi:
            case (int)guanQiaType.Question_answer:
            case (int)guanQiaType.Yaoqianshu_guanqia:
                showDialog("CXL_NewScene").GetComponent<NewSceneBehaviour>().setLevel(level);
                break;
        }
    }

    protected void ShowBuyYinLiangDialog(PublicFuntion.CallGetString mCall,string strData="元宝不足,是否使用招财购买元宝?" )
    {
        // Reuses the CXL_TiLiBuZu dialog in YinBiBuZu mode, passing the callback and the message.
        GameObject dia = showDialog("CXL_TiLiBuZu");
        TiLiBuZuBehaviour mono =
            dia.GetComponent<TiLiBuZuBehaviour>();
        mono.init(BuZuType.YinBiBuZu, mCall,strData);
        
    }

    protected void showgonggaoDialog(List<string> result,PublicFuntion.CallGetNull mCall=null )
    {
        GameObject dia = showDialog("LKL_gonggao");
        GameObject itemPrefab = Resources.Load<GameObject>("Prefabs/LKL_gonggaoItem");
        GameObject table = dia.transform.Find("LKL_gonggao/scrollview/Table").gameObject;
        // A null entry stops the loop, and entries "1" or "0" are skipped. Each remaining entry is
        // split by hand: text before the first ';' goes to content1, text up to the next '|' to
        // content2, and the rest to content3. For example, "A;B|C|D" gives "A", "B" and "C|D".
        // Each part gets an NGUI colour tag.
        foreach (string item in result)
        {
            if (item == null)
            {
                break; 
            }
            else {
            if (item == "1" || item == "0")
            {
                continue;
            }
            GameObject row = NGUITools.AddChild(table, itemPrefab);
            string content1 = string.Empty, content2 = string.Empty, content3 = string.Empty;
            int part = 0;
            for (int i = 0; i < item.Length; i++)
            {
                if (part == 0)
                {
                    if (item[i] != ';')
                    {
                        content1 += item[i];
                    }
                    else
                    {
                        part = 1;
                    }
                }
                else if (part == 1)
                {
                    if (item[i] != '|')
                    {
                        content2 += item[i];
                    }
                    else
                    {
                        part = 2;
                    }
                }
                else 
                {
                    content3 += item[i];
                }
            }
            row.transform.Find("content1").GetComponent<UILabel>().text = "[51CEFF]" + content1;
            row.transform.Find("content2").GetComponent<UILabel>().text = "[00FFFC]" + content2;
            row.transform.Find("content3").GetComponent<UILabel>().text = "[FFFFFF]" + content3;
            }
        }
        // The rows are laid out only after all of them have been added.
        UITable t = table.GetComponent<UITable>();
        t.Reposition();
        GameObject btn_close = dia.transform.FindChild("LKL_gonggao/stretch/btn_close").gameObject;
        // Closing pops the top dialog from the shared stack and then runs the optional callback.
        GetEventListener(btn_close).onClick =
                delegate(GameObject go)
                {
                    closeDlgDialog();
                    if (mCall != null)
                    {
                        mCall();    
                    }
                };
    }

    protected void showZhenRongDialog(string groupID, string groupName)
    {
        // Passing false skips the scale-in animation.
        GameObject dia = showDialog("DQ_ZhenRong_Look", "Prefabs/", false);

        dia.GetComponentInChildren<ZhenRongLookBehaviour>().SetGroupID(groupID,groupName);
    }

    public bool doFilter(string filter_str)
    {
        // Returns true as soon as any word from ApplicationData.FilterList occurs as a substring;
        // with an empty list, it returns false.
        bool found = false;
        foreach (string word in ApplicationData.FilterList)
        {
            if (filter_str.Contains(word))
            {
                found = true;
                break;
            }
        }
        return found;
    }

    public void showInfoDialog(string id, string addContent = "")
    {
        GameObject dia = showDialog("LKL_ItemInfo");
        GetEventListener(dia.transform.Find("OK").gameObject).onClick = delegate(GameObject go)
        {
            closeDlgDialog();
        };
        string name = string.Empty;
        string desc = string.Empty;
        // Utils.GetOrAddCommonInfo resolves the id to a data object. Each branch below sets the
        // icon, frame, name and description for one type; a type with no branch leaves the name
        // and description empty.
        object data = Utils.GetOrAddCommonInfo(id, "0");

        UISprite icon = dia.transform.Find("icon").GetComponent<UISprite>();
        GameObject suiPian = dia.transform.Find("icon/suipian").gameObject;
        UISprite vipKuang = dia.transform.Find("icon/vip_kuang").GetComponent<UISprite>();
        UISprite kuang = dia.transform.Find("icon/kuang").GetComponent<UISprite>();
        if (data is GoodsInfo)
        {
            GoodsInfo item = data as GoodsInfo;
            SetImage(icon, Good_IconAtlas, item.ImageID);
            setEquKuangSprite(kuang, data);
            name = item.name;
            desc = item.all_explain;
        }
        else if (data is EquInfo)
        {
            EquInfo equ = data as EquInfo;
            SetImage(icon, Equ_IconAtlas, equ.EquID);
            setEquKuangSprite(kuang, data);
            name = equ.EquName;
            desc = equ.EquDirections;
        }
        else if (data is EquDuanZaoInfo)
        {
            EquDuanZaoInfo equDZInfo = data as EquDuanZaoInfo;
            string level = DBData.Equ_Base_Dics[equDZInfo.resultEquId].GEquLevel;
            
            setEquKuangSprite(kuang, DBData.Equ_Base_Dics[equDZInfo.resultEquId]);
            SetImage(icon, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), level);
            // The name ends with an owned/needed count, where the needed amount comes from
            // Utils.GetForgingNum using the level of the resulting equipment.
            name = equDZInfo.name + "(" + EquHelper.GetEquDZTNumByID(equDZInfo.ID) + "/" + Utils.GetForgingNum(Utils.str2Int(level)) + ")";
            desc = equDZInfo.allexplain;
        }
        else if (data is Dizi)
        {
            Dizi dizi = data as Dizi;
            SetImage(icon, Gen_IconAtlas, dizi.ImageID);
            vipKuang.gameObject.SetActive(true);
            kuang.gameObject.SetActive(false);
            // A VIP player above zero gets the VIP frame at 65 pixels; otherwise the plain frame
            // is used at 60 pixels.
            if (getVip() > 0)
            {
                vipKuang.spriteName = "vip_kuang_rank_" + dizi.GenRank;
                vipKuang.height = vipKuang.width = 65;
            }
            else
            {
                vipKuang.spriteName = "kuang_rank_" + dizi.GenRank;
                vipKuang.height = vipKuang.width = 60;
            }
            name = dizi.GenName;
            desc = dizi.GenDirections;
        }
        else if (data is HunPoInfo)
        {
            HunPoInfo item = data as HunPoInfo;
            Dizi dizi = DBData.Dizi_Base_Dics[item.SoulGenID];
            SetImage(icon, Gen_IconAtlas, dizi.ImageID);
            suiPian.SetActive(true);
            kuang.gameObject.SetActive(false);
            vipKuang.gameObject.SetActive(true);
            if (getVip() > 0)
            {
                vipKuang.spriteName = "vip_kuang_rank_" + dizi.GenRank;
                vipKuang.height = vipKuang.width = 65;
            }
            else
            {
                vipKuang.spriteName = "kuang_rank_" + dizi.GenRank;
                vipKuang.height = vipKuang.width = 60;
            }
            // The name shows owned/needed soul pieces for this character.
            name = "魂魄(" + dizi.GenName + ")(" + DiziHelper.getHunPoNum(dizi.GenId) + "/" + Utils.GetHunpoAllNum(dizi.GenId) + ")";
            desc = dizi.GenDirections;
        }
        else if (data is QiangInfo)
        {
            QiangInfo item = data as QiangInfo;
            EquInfo equ = DBData.Equ_Base_Dics[item.id];
            SetImage(icon, Equ_IconAtlas, equ.EquID);
            suiPian.SetActive(true);
            setEquKuangSprite(kuang, equ);
            // The name shows owned/needed fragments, with the needed count based on the
            // equipment's level.
            name = "碎片(" + equ.EquName + ")(" + EquHelper.GetEquSuiPianNumByID(equ.EquID) + "/" + Utils.GetForgingNum(Utils.str2Int(equ.GEquLevel)) + ")";
            desc = equ.EquDirections;
        }
        
        
        dia.transform.Find("icon/lb_name").GetComponent<UILabel>().text = name;
        // A non-empty addContent is added to the description on a new line.
        if (addContent == string.Empty)
        {
            dia.transform.Find("lb_desc").GetComponent<UILabel>().text = desc;

        }
        else
        {
            dia.transform.Find("lb_desc").GetComponent<UILabel>().text = desc + "\n" + addContent;
        }
    }


    private int Get1to5(string rank)
    {
        // Inverts the rank and clamps it to the range 1 to 5. For example, rank "2" gives 3, rank
        // "0" gives 5 and rank "7" gives 1.
        int frame = 5 - Utils.str2Int(rank);
        if (frame < 1)
        {
            frame = 1;
        }
        else if (frame > 5)
        {
            frame = 5;
        }
        return frame;
    }

    //设置装备品质
    public void setEquKuangSprite2(UISprite kuang,object obj)
    {
        kuang.gameObject.SetActive(true);
        // Every type uses the big public atlas and a "kuang_rank_" sprite. Types that reference
        // other data look up the base tables first, and the forging and fragment types use
        // GEquLevel instead of a rank.
        kuang.atlas = Resources.Load<UIAtlas>("N_Atlases/Atlas_big_public/Atlas_big_public");
        if (obj is EquInfo)
        {
            EquInfo e = obj as EquInfo;
            kuang.spriteName = "kuang_rank_" + Get1to5(e.EquRank);
        }
        else if (obj is GoodsInfo)
        {
            GoodsInfo e = obj as GoodsInfo;
            kuang.spriteName = "kuang_rank_" + Get1to5(e.Rank);
        }
        else if (obj is Dizi)
        {
            Dizi d = obj as Dizi;
            kuang.spriteName = "kuang_rank_" + Get1to5(d.GenRank);
        }
        else if (obj is EquDuanZaoInfo)
        {
            EquDuanZaoInfo equDZInfo = obj as EquDuanZaoInfo;
            EquInfo equInfo = DBData.Equ_Base_Dics[equDZInfo.resultEquId];
            kuang.spriteName = "kuang_rank_" + Get1to5(equInfo.GEquLevel);
        }
        else if (obj is HunPoInfo)
        {
            HunPoInfo item = obj as HunPoInfo;
            Dizi dizi = DBData.Dizi_Base_Dics[item.SoulGenID];
            kuang.spriteName = "kuang_rank_" + Get1to5(dizi.GenRank);
        }
        else if (obj is QiangInfo)
        {
            QiangInfo item = obj as QiangInfo;
            EquInfo equ = DBData.Equ_Base_Dics[item.id];
            kuang.spriteName = "kuang_rank_" + Get1to5(equ.GEquLevel);
        }
        
    }

    //设置图标
    public void setIconSprite(UISprite icon, object obj)
    {
        icon.gameObject.SetActive(true);
        // Maps the same six data types as showInfoDialog to an atlas and sprite name, looking up
        // base tables for the types that only hold ids.
        if (obj is GoodsInfo)
        {
            GoodsInfo g = obj as GoodsInfo;
            SetImage(icon, Good_IconAtlas, g.ImageID);
        }
        else if (obj is EquInfo)
        {
            EquInfo equ = obj as EquInfo;
            SetImage(icon, Equ_IconAtlas, equ.EquID);
        }
        else if (obj is EquDuanZaoInfo)
        {
            EquDuanZaoInfo equDZInfo = obj as EquDuanZaoInfo;
            EquInfo equInfo = DBData.Equ_Base_Dics[equDZInfo.resultEquId];
            SetImage(icon, Equ_IconAtlas, equInfo.EquID);
        }
        else if (obj is Dizi)
        {
            Dizi dizi = obj as Dizi;
            SetImage(icon, Gen_IconAtlas, dizi.ImageID);
        }
        else if (obj is HunPoInfo)
        {
            HunPoInfo item = obj as HunPoInfo;
            Dizi dizi = DBData.Dizi_Base_Dics[item.SoulGenID];
            SetImage(icon, Gen_IconAtlas, dizi.ImageID);
        }
        else if (obj is QiangInfo)
        {
            QiangInfo item = obj as QiangInfo;
            EquInfo equ = DBData.Equ_Base_Dics[item.id];
            SetImage(icon, Equ_IconAtlas, equ.EquID);
        }
    }

    /// <summary>
    /// Always returns true.
    /// </summary>
    protected bool IsAnySDK
    {
        get
        {
            return true;
        }
    }
}
