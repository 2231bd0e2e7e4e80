/*
 * Drives the login and registration screen: a start panel (login_obj) opens a dialog (p_login)
 * that switches between a login layout and a register layout. Button clicks go through ButtonClick
 * to Login, register or sendOneKeyregRequest. Each of these records the request kind in send_type
 * and then sends a GET request. busiFinish later reads send_type to choose which handler parses
 * the server's reply. Successful logins and registrations save the account in PlayerPrefs under
 * "uname_pwd", which Awake reads back to fill the name popup and prefill the inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
/// <summary>
/// 登录注册
/// </summary>
public class LoginOrRegisterBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Cached in Awake, so it is set before initView runs from Start.
    /// </summary>
    private Transform mTransform;
    #region 按钮
    private GameObject close_btn;
    private GameObject login_btn;
    private GameObject enter_game;
    private GameObject lbls_obj;
    private GameObject register_btn;
    private GameObject oneKeyregister_btn;
    private GameObject gou_btn;
    private GameObject uRePwd;
    private GameObject uPwd;
    #endregion
    private GameObject login_obj;
    /// <summary>
    /// True while the dialog shows the login layout. register_btn reads it to decide between
    /// switching to the register layout and submitting the registration.
    /// </summary>
    private bool isLogin = true;
    private AutoFindWidget _afw;
    /// <summary>
    /// Local position of the password row in the login layout, where the confirm row is hidden.
    /// register_v3 raises the row to -90 to leave room for uRePwd.
    /// </summary>
    private Vector3 login_v3 = new Vector3(0, -140, 0);
    private Vector3 register_v3 = new Vector3(0, -90, 0);
    private GameObject p_login;
    /// <summary>
    /// 注册账号
    /// </summary>
    private UIInput lb_name;
    /// <summary>
    /// 注册密码
    /// </summary>
    private UIInput lb_password;
    /// <summary>
    /// 确认密码
    /// </summary>
    private UIInput lb_repassword;
    private string login_name;
    private string login_password;
    private string login_repassword;
    /// <summary>
    /// Holds the kind of the last request sent, and busiFinish dispatches on it. Every sender must
    /// set it before calling SendGETRequest. Only one value is kept, so a later send replaces the
    /// earlier kind.
    /// </summary>
    private int send_type;
    private const int LOGIN = 1;
    private const int REGISTER = 2;
    private const int ZHAOHAOJIHUO = 3;
    private const int ONEKEYREGISTER = 4;
    /// <summary>
    /// 是否有弹气梁
    /// </summary>
    private bool ishaveTanQi = false;
    private UISprite title_zisp;
    /// <summary>
    /// Maps each saved account name to its stored password. getSharedPreferences fills it and
    /// initSharedRegPreferences updates it. The popup's onChange handler looks up the selected name
    /// here.
    /// </summary>
    Dictionary<string, string> zhangHaoDics = new Dictionary<string, string>();
    /// <summary>
    /// Saved names in stored order, used as the popup items.
    /// </summary>
    List<string> name_list = new List<string>();
    /// <summary>
    /// True when PlayerPrefs held a saved account string. It decides whether login_lbl1 or
    /// login_lbl2 is shown on the start panel.
    /// </summary>
    private bool IshaveSaveUname;
    private UILabel login_lbl1;
    private UILabel login_lbl2;
	public bool IsNeedJiHuoMa = false;
	private UIPopupList pop;
    /// <summary>
    /// Caps how many accounts initSharedRegPreferences writes back: the current account plus at
    /// most nine others.
    /// </summary>
    private int MaxCount=10;
    /// <summary>
    /// Flipped on each gou_btn click and passed to setGouGouStaus.
    /// </summary>
    private bool IsGouSel_On;
    private bool isOneKeyReg;
    void Awake()
    {
        mTransform = transform;
        // getSharedPreferences returns true when nothing is stored, so the negation means a saved
        // account exists. It runs in Awake so that login_name, login_password and name_list are
        // filled before initView uses them in Start.
        IshaveSaveUname = !getSharedPreferences();
    }
	// Use this for initialization
	void Start () {
        initView();
        IsNeedJiHuoMa = false;
	}
    /// <summary>
    /// 初始化控件
    /// </summary>
    void initView()
    {
        // All lookups below use fixed child paths in the prefab. If a child is renamed, Find
        // returns null and the following .gameObject or GetComponent call throws.
        p_login = mTransform.Find("dialog").gameObject;
        Transform container = p_login.transform.Find("Container");
        lbls_obj = container.Find("lbls").gameObject;
        uRePwd = container.Find("lbls/uRePwd").gameObject;
        uPwd = container.Find("lbls/uPwd").gameObject;
        _afw = AutoFindWidget.Get(this.transform.gameObject);
        _afw.setCallBack(ButtonClick);
        mTransform.Find("bg/vesion_lbl").GetComponent<UILabel>().text = "版本号(1.1.0.1)";
        this.lb_name = container.Find("lbls/uName/Input").GetComponent<UIInput>();
        this.lb_password = container.Find("lbls/uPwd/Input").GetComponent<UIInput>();
        this.lb_repassword = container.Find("lbls/uRePwd/Input").GetComponent<UIInput>();
        pop = container.Find("xiala_btn").GetComponent<UIPopupList>();
        close_btn = container.Find("title/close_btn").gameObject;
        login_btn = container.Find("btns/login_btn").gameObject;
        register_btn = container.Find("btns/register_btn").gameObject;
        gou_btn = container.Find("btns/gou_btn").gameObject;
        this.oneKeyregister_btn = container.Find("btns/oneKeyregister_btn").gameObject;
        // Hidden at start; only setGouGouStaus shows it again.
        gou_btn.SetActive(false);
        // ButtonClick dispatches on the GameObject's name, so these objects' names must match its
        // switch cases.
        GetEventListener(close_btn).onClick = ButtonClick;
        GetEventListener(login_btn).onClick = ButtonClick;
        GetEventListener(register_btn).onClick = ButtonClick;
        GetEventListener(gou_btn).onClick = ButtonClick;
        GetEventListener(oneKeyregister_btn).onClick = ButtonClick;
        login_obj = mTransform.Find("login_obj").gameObject;
        GetEventListener(login_obj.transform.Find("click_login").gameObject).onClick = ButtonClick;
        // The assignment inside the call both stores enter_game and registers its click listener.
        GetEventListener(enter_game = mTransform.Find("login_obj/enter_game").gameObject).onClick = ButtonClick;
        title_zisp = container.Find("title/hengtiao/title_sp").GetComponent<UISprite>();
        login_lbl1 = login_obj.transform.Find("click_login/Label").GetComponent<UILabel>();
        login_lbl2 = login_obj.transform.Find("click_login/namelbl").GetComponent<UILabel>();
        // Clicking any of the three inputs turns on its own "light" child and turns off the other
        // two, so at most one field is highlighted.
        GetEventListener(lb_name.gameObject).onClick = (go) => {
            go.transform.Find("light").gameObject.SetActive(true);
            this.lb_password.transform.Find("light").gameObject.SetActive(false);
            this.lb_repassword.transform.Find("light").gameObject.SetActive(false);
        };
        GetEventListener(lb_password.gameObject).onClick = (go) => {
            go.transform.Find("light").gameObject.SetActive(true);
            this.lb_name.transform.Find("light").gameObject.SetActive(false);
            this.lb_repassword.transform.Find("light").gameObject.SetActive(false);
        };
        GetEventListener(lb_repassword.gameObject).onClick = (go) =>
        {
            go.transform.Find("light").gameObject.SetActive(true);
            this.lb_password.transform.Find("light").gameObject.SetActive(false);
            this.lb_name.transform.Find("light").gameObject.SetActive(false);
        };
        // Prefills the inputs from the first saved account, which getSharedPreferences chose. Both
        // values are null when nothing was saved.
        this.lb_name.value = login_name;
        this.lb_password.value = login_password;
        login_lbl1.gameObject.SetActive(!IshaveSaveUname);
        login_lbl2.gameObject.SetActive(IshaveSaveUname);
        login_lbl2.text = login_name;
        // The popup items come from name_list, whose names are all keys of zhangHaoDics. This is
        // why the lookup in the onChange handler finds each selection.
        this.pop.items = name_list;
        EventDelegate.Add(pop.onChange, () => {
            this.lb_name.value = this.pop.value;
            this.lb_password.value = this.zhangHaoDics[this.pop.value];
        });
    }
    /// <summary>
    /// Hides both panels and adds the activation prefab as a child of this object. Its confirm
    /// button sends the entered code together with ApplicationData.UID, which the login and
    /// register handlers set before calling this method. Its close button destroys the dialog and
    /// returns to the start panel.
    /// </summary>
    void showZhanghaoJihuo()
    {
        p_login.SetActive(false);
        login_obj.SetActive(false);
        GameObject zh_dialog = NGUITools.AddChild(gameObject, (GameObject)Resources.Load<GameObject>("Prefabs/DQ_ZhanghaoJihuo"));
        UIInput zh_input = zh_dialog.transform.Find("auto/Container/lbls/ujhm/Input").GetComponent<UIInput>();
        GetEventListener(zh_input.gameObject).onSelect = (go, state) =>
        {
            go.transform.Find("light").gameObject.SetActive(state);
        };
        GetEventListener(zh_dialog.transform.Find("auto/Container/btn_sure").gameObject).onClick = (go) =>
        {
            String usermsg = zh_input.value.Trim();
            // A trimmed empty code only shows a toast; no request is sent.
            if (usermsg.Equals(string.Empty))
            {
                showToast("请输入激活码！");
                return;
            }
            // Routes the reply through busiFinish to JiHuo_Suc.
            send_type = ZHAOHAOJIHUO;
            Dictionary<String, String> values = new Dictionary<String, String>();
                {
                    values.Add("CMD","activation");
                    values.Add("uid",ApplicationData.UID);
                    values.Add("code", usermsg); 
                    values.Add("REMOTE_ADDR", string.Empty);
                    values.Add("VER", "2012");
                    values.Add("GAMECODE", "TS_CN");
                }
            SendGETRequest(Constant.get_url,values);
        };
        GetEventListener(zh_dialog.transform.Find("auto/Container/close_btn").gameObject).onClick = (go) =>
        {
            // Restores the start panel, the same state close_btn leaves.
            p_login.SetActive(false);
            login_obj.SetActive(true);
            Destroy(zh_dialog);
        };
    }

    /// <summary>
    /// 激活账号
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    IEnumerator JiHuo_Suc(string result)
    {

        // Handling of the result starts one frame after StartCoroutine.
        yield return null;
        if (result == null)
        {
            showToast("账号激活失败！");
        }
        else
        {
            switch (result)
            {
                // Replies "1" and "-1" both count as success. The coroutine waits one second after
                // the toast before loading ChooseServer.
                case "1":
                case "-1":
                    showToast("账号激活成功！");
                    yield return new WaitForSeconds(1f);
                    toSences("ChooseServer");
                    break;
                case "-2":
                    showToast("该激活码不存在！");
                    break;
                case "-3":
                    showToast("该激活码已经被使用！");
                    break;
                // Any other reply, including an empty string, is reported as a failure.
                default:
                    showToast("账号激活失败！");
                    break;
            }
        }

    }
    /// <summary>
    /// 切换登录框
    /// </summary>
    void showLoginDialog()
    {
        // Places login and register side by side, moves the password row to login_v3, and hides
        // the confirm row and gou_btn.
        isLogin = true;
        title_zisp.spriteName = "titlezi_denglu";
        title_zisp.MakePixelPerfect();
        login_btn.transform.localPosition = new Vector3(165, 0, 0);
        register_btn.transform.localPosition = new Vector3(-170, 0, 0);
        uPwd.transform.localPosition = login_v3;
        uRePwd.SetActive(false);
        login_btn.SetActive(true);
        register_btn.SetActive(true);
        gou_btn.SetActive(false);
        this.oneKeyregister_btn.SetActive(true);
        login_obj.SetActive(false);
        p_login.SetActive(true);
    }
    /// <summary>
    /// When flag is true, shows the Checkmark and register_btn and raises the checkbox by 55. When
    /// it is false, both are hidden and the checkbox sits at y 0. Its only caller is the gou_btn
    /// case.
    /// </summary>
    void setGouGouStaus(bool flag)
    {
        gou_btn.SetActive(true);
        gou_btn.transform.localPosition = new Vector3(-126, flag ? 55 : 0, 0);
        gou_btn.transform.Find("Checkmark").gameObject.SetActive(flag);
        register_btn.SetActive(flag);
    }
    /// <summary>
    /// 切换注册框
    /// </summary>
    void showRegisterDialog()
    {
        // Hides login and one-key registration, centres register_btn, clears all three inputs and
        // sets their placeholder label texts.
        isLogin = false;
        title_zisp.spriteName = "titlezi_zhuce";
        title_zisp.MakePixelPerfect();
        login_btn.SetActive(false);
        this.oneKeyregister_btn.SetActive(false);
        register_btn.transform.localPosition = new Vector3(0, 0, 0);
        uPwd.transform.localPosition = register_v3;
        uRePwd.SetActive(true);
        register_btn.SetActive(true);
        this.lb_name.value = string.Empty;
        this.lb_password.value = string.Empty;
        this.lb_repassword.value = string.Empty;
        lb_name.label.text = "请输入账号";
        lb_password.label.text = "请输入密码";
        lb_repassword.label.text = "请再次输入密码";
    }
    /// <summary>
    /// 按钮点击监听事件
    /// </summary>
    /// <param name="obj">按钮</param>
    private void ButtonClick(GameObject obj)
    {
        // Names that match no case are ignored.
        switch (obj.name)
        {
            case "click_login":
                showLoginDialog();
                break;
            case "oneKeyregister_btn":
                sendOneKeyregRequest();
                break;
            case "register_btn":

                // In the login layout the first press only switches to the register layout; the
                // next press, with isLogin now false, submits the registration.
                if (isLogin)
                {
                    showRegisterDialog();
                }
                else
                {
                    register();
                }
                break;
            case "enter_game":
            case "login_btn":
                Login();
                break;
            case "gou_btn":
                // Flips the flag and passes its new value in one step.
                setGouGouStaus(this.IsGouSel_On = !this.IsGouSel_On);
                break;
            // Clears the inputs, returns to the start panel and shows login_lbl1 even when a saved
            // account exists.
            case "close_btn":
                this.lb_name.value = string.Empty;
                this.lb_password.value = string.Empty;
                this.lb_repassword.value = string.Empty;
                p_login.SetActive(false);
                login_obj.SetActive(true);
                login_lbl1.gameObject.SetActive(true);
                login_lbl2.gameObject.SetActive(false);
                break;
            case "cha_1":
                this.lb_name.value = string.Empty;
                break;
            case "cha_2":
                this.lb_password.value = string.Empty;
                break;
            case "cha_3":
                this.lb_repassword.value = string.Empty;
                break;
        }
    }
    /// <summary>
    /// 用户登录
    /// </summary>
    void Login()
    {
        // Empty trimmed fields stop with a toast before anything is hashed or sent.
        login_name = lb_name.value.Trim();
        login_password = lb_password.value.Trim();
        if (login_name.Equals(string.Empty))
        {
            showToast("请输入账号！");
            return;
        }
        if (login_password.Equals(string.Empty))
        {
            showToast("请输入密码！");
            return;
        }
        LogUtils.Log("未加密之前：==>" + login_name);
        // The password plus a fixed suffix is hashed with MD5.GetMd5String. Only the hash is sent
        // and stored in ApplicationData.PWd.
        string md5_pwd = MD5.GetMd5String(login_password + "PASSWORD_SALT_PLACEHOLDER");
        send_type = LOGIN;
        showProcess();
        Dictionary<String, String> values = new Dictionary<string, string>();
        {
            values.Add("CMD","vallogin");
            values.Add("Port",login_name);
            values.Add("Pwd", md5_pwd);
            values.Add("REMOTE_ADDR", string.Empty);
            values.Add("VER", "2012");
            values.Add("GAMECODE" , "TS_CN");
        }
        SendGETRequest(Constant.get_url, values);
        // UName and PWd are set right after sending, before the reply arrives, so they hold these
        // values even if the login fails.
        ApplicationData.UName = login_name;
        ApplicationData.PWd = md5_pwd;
    }
    /// <summary>
    /// 一键注册
    /// </summary>
    void sendOneKeyregRequest()
    {
        // Needs no input. The dialog is hidden here, and busiFinish shows it again if the reply
        // cannot be parsed.
        p_login.SetActive(false);
        send_type = ONEKEYREGISTER;
        showProcess();
        Dictionary<String, String> values = new Dictionary<String, String>();
        {
            values.Add("CMD", "YJManualReg");
            values.Add("REMOTE_ADDR", string.Empty);
            values.Add("VER", "2012");
            values.Add("GAMECODE", "TS_CN");
            values.Add("Plat", "0");
        }
        SendGETRequest(Constant.get_url, values);
    }
    void oneKeyRegister_isSuccess(string[] arrs)
    {
        // This local _afw hides the field of the same name. arrs holds the name, the password and
        // the uid, in that order, from the reply.
        AutoFindWidget _afw = AutoFindWidget.Get(showDialog("DQ_OneKeySucDialog", "Prefabs/", true));
        login_name = arrs[0];
        login_password = arrs[1];
        _afw.setCallBack(go =>
        {
            switch (go.name)
            {
                case "enter_btn":
                    // The UID and the saved account are written only when the player presses
                    // enter; back only copies the credentials into the inputs and reopens the
                    // dialog.
                    ApplicationData.UID = arrs[2];
                    initSharedRegPreferences(arrs[0], arrs[1]);
                    LogUtils.Log("save==>" + arrs[0]);
                    ApplicationData.UName = arrs[0];
                    ApplicationData.PWd = MD5.GetMd5String(arrs[1] + "PASSWORD_SALT_PLACEHOLDER");
                    StartCoroutine(SkipChooseServer());
                    closeDialog(_afw.gameObject);
                    break;
                case "back_btn":
                this.lb_name.value = login_name;
                    this.lb_password.value = login_password;
                    p_login.SetActive(true);
                    closeDialog(_afw.gameObject);
                    break;
            }
        });
        UILabel content_lbl = _afw.MyGetComponentByName<UILabel>("contextlbl");
        // The NGUI colour tags [ffff00]…[-] show the name and password in yellow.
        content_lbl.text = string.Format("用户名:[ffff00]{0}[-]\n密码:[ffff00]{1}[-]", login_name, login_password);
    }
    
    protected override void busiFinish(string result)
    {
        // If send_type is still 0, meaning no request has been sent, the reply is ignored.
        switch (send_type)
        {
            case LOGIN:
                login_isSuccess(result);
                break;
            case REGISTER:
                register_isSuccess(result);
                break;
            case ZHAOHAOJIHUO:
                StartCoroutine(JiHuo_Suc(result));
                break;
            case ONEKEYREGISTER:
                // A reply such as "a;b;c" splits into three parts and counts as success. Fewer
                // than three parts shows a failure toast and brings the dialog back.
                string[] arrs = result.Split(';');
                LogUtils.Log(result);
                if (arrs.Length >= 3)
                {
                    oneKeyRegister_isSuccess(arrs);
                }
                else
                {
                    p_login.SetActive(true);
                    showToast("一键注册失败");
                }
                break;
        }
    }
    /// <summary>
    /// 登录是否成功
    /// </summary>
    /// <param name="value"></param>
    void login_isSuccess(string value)
    {
        // Reply "0" means the account is missing and "-1" a wrong password. Any other non-empty
        // reply is split on the separator character into a uid and a flag, so "123球1" gives
        // ["123","1"].
        if (value != null && value.Length > 0)
        {
            if (value.Equals("0"))
            {
                showToast("账号不存在！");
            }
            else if (value.Equals("-1"))
            {
                showToast("密码错误！");
            }
            else
            {
                showToast("登陆成功！");
                String[] strs = value.Split('球');
                // When activation is required, flag "1" logs in and "0" opens the activation
                // dialog. Any other flag does nothing after the success toast.
                if (IsNeedJiHuoMa)
                {
                    if (strs[1].Equals("1"))
                    {
                        ApplicationData.UID = strs[0];
                        initSharedRegPreferences(login_name,login_password);
                        StartCoroutine(SkipChooseServer());
                    }
                    else if (strs[1].Equals("0"))
                    {
                        showZhanghaoJihuo();
                    }
                }
                else
                {
                    // Without activation, only the uid part of the reply is used.
                    ApplicationData.UID = strs[0];
                    initSharedRegPreferences(login_name, login_password);
                    StartCoroutine(SkipChooseServer());
                }
            }
        }
        else
        {
            showToast("登陆失败！");
        }
    }
    /// <summary>
    /// 跳转界面
    /// </summary>
    /// <returns></returns>
    IEnumerator SkipChooseServer()
    {
        // toSences runs in the coroutine's first step, which happens during the StartCoroutine
        // call itself.
        toSences("ChooseServer");
        yield return null;
    }

    #region 注册相关
    /// <summary>
    /// 注册
    /// </summary>
    void register()
    {
        // Checks run in this order: name empty, name length, name characters, password empty,
        // confirm empty, passwords match, password length, password characters. The first check
        // that fails shows a toast and returns.
        login_name = lb_name.value.Trim();
        login_password = lb_password.value.Trim();
        login_repassword = lb_repassword.value.Trim();
        // A name containing the word 数字 is treated as unfilled, the same as an empty name.
        if (login_name.Equals(string.Empty) || login_name.Contains("数字"))
        {
            showToast("请输入账号！");
            return;
        }
        if (!isRightLen(login_name))
        {
            showToast("账号长度只能是6-15位！");
            return;
        }
        if (!isRightNickName(login_name))
        {
            showToast("账号只能由数字、字母组成！");
            return;
        }
        if (login_password.Equals(string.Empty) || login_password.Contains("数字"))
        {
            showToast("请输入密码！");
            return;
        }
        if (login_repassword.Equals(string.Empty) || login_repassword.Contains("密码"))
        {
            showToast("请再次输入密码！");
            return;
        }
        if (!login_repassword.Equals(login_password))
        {
            showToast("两次密码不一致！");
            return;
        }
        if (!isRightLen(login_password))
        {
            showToast("密码长度只能是6-15位！");
            return;
        }
        if (!isRightNickName(login_password))
        {
            showToast("密码只能由数字、字母组成！ ");
            return;
        }
        // Uses the same hashing as Login, so a registered account can later log in with the same
        // password.
        string md5_pwd = MD5.GetMd5String(login_password + "PASSWORD_SALT_PLACEHOLDER");
        send_type = REGISTER;
        showProcess();
        Dictionary<String, String> values = new Dictionary<String, String>();
        {
            values.Add("CMD","ManualReg");
            values.Add("Port", login_name);
            values.Add("Pwd", md5_pwd);
            values.Add("REMOTE_ADDR", string.Empty);
            values.Add("VER", "2012");
            values.Add("GAMECODE", "TS_CN");
            values.Add("Plat", "0");
        }
        SendGETRequest(Constant.get_url, values);
        ApplicationData.UName = login_name;
        ApplicationData.PWd = md5_pwd;
    }
    /// <summary>
    /// 注册是否成功
    /// </summary>
    /// <param name="value"></param>
    void register_isSuccess(string value)
    {
        // Reply "-1" means the name exists and "0" a failure. Otherwise the first
        // separator-delimited part becomes the uid. With activation required, the account is saved
        // and the activation dialog opens instead of the scene change.
        if (value != null && value.Length > 0)
        {
            if (value.Equals("-1"))
            {
                showToast("用户名已存在！");
            }
            else if (value.Equals("0"))
            {
                showToast("注册失败！");
            }
            else
            {
                showToast("注册成功！");
                String[] strs = value.Split('球');
                if (IsNeedJiHuoMa)
                {
                    ApplicationData.UID = strs[0];
                    initSharedRegPreferences(login_name,login_password);
                    showZhanghaoJihuo();
                }
                else
                {
                    ApplicationData.UID = strs[0];
                    initSharedRegPreferences(login_name, login_password);
                    StartCoroutine(SkipChooseServer());
                }
            }
        }
        else
        {
            showToast("注册失败！");
        }

    }
    #endregion
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="uName"></param>
    /// <param name="pwd"></param>
    void initSharedRegPreferences(string uName, string pwd)
    {
        // Inserts the account or replaces its password. The saved string then lists this account
        // first, followed by up to MaxCount-1 others in the dictionary's enumeration order, each
        // as "name*pwd" and joined by ';'. For example, saving bob while amy is stored gives
        // "bob*p2;amy*p1". The in-memory dictionary keeps every entry; only the written string is
        // capped.
        if (!zhangHaoDics.ContainsKey(uName))
        {
            zhangHaoDics.Add(uName, pwd);
        }
        else
        {
            zhangHaoDics[uName] = pwd;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append(uName + "*" + pwd + ";");
        int curCount = 1;
        foreach (KeyValuePair<string, string> kvp in zhangHaoDics)
        {
            if (kvp.Key != uName)
            {
                if (curCount++ < MaxCount)
                {
                    sb.Append(kvp.Key + "*" + kvp.Value + ";");
                }
            }
        }
        // Drops the final ';'. The builder always holds at least the first entry, so its length is
        // never zero here.
        sb.Remove(sb.Length - 1, 1);
        LogUtils.Log("=====>" + uName);
        PlayerPrefs.SetString("uname_pwd", sb.ToString());
    }

    /// <summary>
    /// Rebuilds zhangHaoDics and name_list from the stored string. The first entry, which is the
    /// most recently saved account, becomes login_name and login_password while login_name is still
    /// null. It returns true only for an empty string; a non-empty string without '*' returns false
    /// but loads nothing.
    /// </summary>
    bool getSharedPreferences()
    {
        string uNames_Psws = PlayerPrefs.GetString("uname_pwd", string.Empty);
        if (uNames_Psws != string.Empty && uNames_Psws.Contains("*"))
        {
            String[] strs = uNames_Psws.Split(';');
            zhangHaoDics.Clear();
            name_list.Clear();
            foreach (String str in strs)
            {
                // Each entry is "name*pwd", split on '*'.
                string uname = str.Split('*')[0];
                string pwd = str.Split('*')[1];
                if (this.login_name == null)
                {
                    this.login_name = uname;
                    this.login_password = pwd;
                }
                name_list.Add(uname);
                zhangHaoDics.Add(uname, pwd);
            }
        }
        return uNames_Psws.Equals(string.Empty);
    }
    /// <summary>
    /// 判断长度
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    bool isRightLen(string str)
    {
        // Both bounds are inclusive, so lengths 6 and 15 pass and 5 and 16 fail.
        if (str.Length >= 6 && str.Length <= 15)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断是否是数字和字符
    /// </summary>
    /// <param name="nickname"></param>
    /// <returns></returns>
    bool isRightNickName(string nickname)
    {
        // Requires at least one character, all of them ASCII letters or digits.
        return Regex.IsMatch(nickname, @"^[a-zA-Z0-9]+$");
    }
}
