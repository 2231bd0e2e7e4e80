/*
 * Runs a chat screen with two tabs: it loads stored chat history through a request, then keeps a
 * TCP connection to a chat server for live messages. Start calls ChatInit, whose reply reaches
 * busiFinish; that fills shijie_list and zongpai_list, renders the selected tab and calls
 * InitSocket. InitSocket connects, starts a thread running Received, and sends resvc every half
 * second until a reply whose fifth field is "suc" lets Update cancel the repeat. Received runs off
 * the main thread: it appends lines and rebuilds chatlist under a lock, and sets istween so that
 * Update redraws the label and scrolls on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class ChatBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it: 0 shows shijie_list and costs one labashu per message,
    /// 1 shows zongpai_list. OnDisable resets it to 0.
    /// </summary>
    public static int sel_tab_Index = 0;
    /// <summary>
    /// Holds a copy of the selected tab's lines for rendering; it is also the lock object that
    /// guards all three lists.
    /// </summary>
    private List<string> chatlist = new List<string>();
    private List<string> shijie_list = new List<string>();
    private List<string> zongpai_list = new List<string>();
    private GameObject ButtomView;
    private GameObject TopView;
    private UIInput ChatInput;
    private UIPanel Roll;
    private UILabel OutPut;

    /// <summary>
    /// Sent as the message body by trySendContect. Send keeps the current prefix for it, and
    /// Received draws no line for any message whose fourth field contains it.
    /// </summary>
    private const string resvc = "tscq_lt+mzfc";
    private BoxCollider oplabelbox;
    private UIPanel opRoll;
    private UIScrollView opRoll_sv;
    private UILabel labashu_Label;
    /// <summary>
    /// Captured once in init; Update offsets the panel's y from this starting value.
    /// </summary>
    private Vector3 opRoll_sv_V3;
    private UIToggle tab0;
    private UIToggle tab1;

    /// <summary>
    /// On the first enable, m_afw is null, so widgets are looked up by name once; later enables
    /// only re-render. Either way tab1 is shown only when zongPaiID is not "0".
    /// </summary>
    private void init()
    {
        if (m_afw == null)
        {
            m_afw = AutoFindWidget.Get(gameObject);
            m_afw.setCallBack(ButtonClick);
            ButtomView = m_afw.MyGetComponentByName<Transform>("buttomview").gameObject;
            TopView = m_afw.MyGetComponentByName<Transform>("topview").gameObject;
            ChatInput = m_afw.MyGetComponentByName<UIInput>("ChatInput");
            Roll = m_afw.MyGetComponentByName<UIPanel>("Input");
            labashu_Label = m_afw.MyGetComponentByName<UILabel>("labashu_Label");
            OutPut = m_afw.MyGetComponentByName<UILabel>("UILabel");
            oplabelbox = OutPut.GetComponent<BoxCollider>();
            opRoll = m_afw.MyGetComponentByName<UIPanel>("Text List");
            tab0 = m_afw.MyGetComponentByName<Transform>("tog0").GetComponent<UIToggle>();
            tab1 = m_afw.MyGetComponentByName<Transform>("tog1").GetComponent<UIToggle>();
            opRoll_sv = opRoll.GetComponent<UIScrollView>();
            opRoll_sv_V3 = opRoll_sv.transform.localPosition;
            labashu_Label.text = ApplicationData.MenPaiInfo.labashu.ToString();
        }
        else
        {
            setLiaoTianViewValue();
        }
        tab1.gameObject.SetActive((ApplicationData.MenPaiInfo.zongPaiID != "0"));
        StartCoroutine(waitForOnFrame());
    }
    /// <summary>
    /// Applies sel_tab_Index to the toggles one frame after init, and shows the labashu counter's
    /// parent only for tab 0.
    /// </summary>
    System.Collections.IEnumerator waitForOnFrame()
    {
        yield return null;
        if (sel_tab_Index == 0)
        {
            tab0.value = true;
            labashu_Label.transform.parent.gameObject.SetActive(true);
        }
        else if (sel_tab_Index == 1)
        {
            tab1.value = true;
            labashu_Label.transform.parent.gameObject.SetActive(false);
        }
    }
    // Use this for initialization
    void Start()
    {
        ChatInit();
    }

    void OnDisable()
    {
        sel_tab_Index = 0;
    }

    void OnEnable()
    {
        init();
    }

    private void ButtonClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "Send1":
                // Checks run in order: empty, then '|', which is the field separator of the wire
                // format ("prefix|body", split on '|' in Received), then doFilter. The first
                // failing check shows a toast and nothing is sent.
                string text = ChatInput.value.Trim();
                if (text.Length == 0)
                {
                    showToast("请输入内容!", 2);
                    return;
                }
                if (text.Contains("|"))
                {
                    showToast("不要调皮,聊天内容不要含有非法字符！", null);
                    return;
                }
                if (doFilter(text))
                {
                    showToast("不要调皮,聊天内容要光明正大哦", null);
                    return;
                }
                if (sel_tab_Index == 0)
                {
                    // Tab 0 needs at least one labashu; a negative count is clamped to 0. The
                    // count itself drops only in Send's completion callback, after a successful
                    // send.
                    if (ApplicationData.MenPaiInfo.labashu <= 0)
                    {
                        ApplicationData.MenPaiInfo.labashu = 0;
                        showToast("喇叭不足!", 2);
                        return;
                    }
                }
                Send(text);
                ChatInput.value = string.Empty;
                ChatInput.label.text = "请输入聊天内容...";
                break;
            case "btn_back":
                TabControllerBehaviour.ToTabView(0);
                break;
            case "tog0":
            case "tog1":
                // "tog1" becomes "1", and str2Int turns that into 1. Clicking the tab already
                // selected does nothing.
                int sel = Utils.str2Int(obj.name.Replace("tog", string.Empty));
                if (sel != sel_tab_Index)
                {
                    sel_tab_Index = sel;
                    labashu_Label.transform.parent.gameObject.SetActive(sel == 0);
                    setLiaoTianViewValue();
                }
                break;
        }
    }

    /// <summary>
    /// Only splits on the given character; no XML is parsed.
    /// </summary>
    private string[] XmlRead(string result, char FindName)
    {
        string[] rescult = result.Split(FindName);
        return rescult;
    }

    private void InitSocket()
    {
        // This prefix, "area|group|mac", is used by resvc sends. Send replaces it for user
        // messages and the replacement persists, so later resvc sends carry the last user prefix.
        pre_value = getAreaID() + "|" + getGroupId() + "|" + getMacAddress();
        // The port is 6001 plus the area id minus 100: area "105" gives 5 and port 6006.
        // Convert.ToInt32 throws on a non-numeric id.
        int areaID = Convert.ToInt32(getAreaID()) - 100;
        sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        string ip = Constant.ltip;
        if (!ip.Equals("Error"))
        {
            int port = 6001 + areaID;
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            IPAddress ipAddress = IPAddress.Parse(ip);
            args.RemoteEndPoint = new IPEndPoint(ipAddress, port);
            // Every socket error maps to "failConnect"; only Success gives "okConnect".
            EventHandler<SocketAsyncEventArgs> connected = (object o, SocketAsyncEventArgs e) =>
            {
                if (e.SocketError != SocketError.Success)
                {
                    if (e.SocketError == SocketError.ConnectionAborted)
                    {
                        ConnectResult = ("failConnect");
                    }
                    else if (e.SocketError == SocketError.ConnectionRefused)
                    {
                        ConnectResult = ("failConnect");
                    }
                    else
                    {
                        ConnectResult = "failConnect";
                    }
                }
                else
                {
                    ConnectResult = "okConnect";
                }
            };
            args.Completed += connected;
            // A connect, send or receive that completes at once returns false and raises no
            // Completed (Unity's Mono always raised it), so its completion is run on the thread pool.
            if (!sock.ConnectAsync(args)) ThreadPool.QueueUserWorkItem(delegate { connected(sock, args); });
        }
        else
        {
            ConnectResult = ("failConnect");
        }
        print(ConnectResult);
        // Polls ConnectResult until the connect callback or the "Error" branch sets it, then
        // resets it to null.
        bool flag = true;
        while (flag)
        {
            if (!string.IsNullOrEmpty(ConnectResult))
            {
                flag = false;
                // Only a connected socket gets the receive loop.
                if (thread == null && ConnectResult == "okConnect")
                {
                    thread = new Thread(new ThreadStart(Received));
                    thread.Start();
                }
                ConnectResult = null;
            }
        }
        // Starts after 0.2 s and repeats every 0.5 s whether or not the connect succeeded; Update
        // cancels it once IsRevieOk is set.
        InvokeRepeating("trySendContect", 0.2f, 0.5f);
    }

    private void trySendContect()
    {
        Send(resvc);
    }
    /// <summary>
    /// Builds "prefix|body". For user text, tab 0 uses "-1|group|mac" and tab 1 uses zongPaiId, so
    /// "hi" on tab 0 is sent as "-1|group|mac|hi".
    /// </summary>
    private void Send(string messag)
    {
        bool isNeedLaba = false;
        if (!messag.Equals(resvc))
        {
            if (sel_tab_Index == 0)
            {
                pre_value = "-1" + "|" + getGroupId() + "|" + getMacAddress();
                isNeedLaba = true;
            } else
            {
                pre_value = zongPaiId + "|" + getGroupId() + "|" + getMacAddress();
            }

        }
        messag = pre_value + "|" + messag;
        SocketAsyncEventArgs sendArg = new SocketAsyncEventArgs();
        sendArg.RemoteEndPoint = sock.RemoteEndPoint;
        sendArg.UserToken = null;
        // Runs on a socket or thread-pool thread. Only a successful tab-0 user message lowers
        // labashu, and never below 0; the label shows the new count the next time Update redraws.
        EventHandler<SocketAsyncEventArgs> sent = (object o, SocketAsyncEventArgs e) =>
        {
            if (e.SocketError == SocketError.Success)
            {
                LogUtils.Log("okSend==>" + messag);
                if (isNeedLaba)
                {
                    if (ApplicationData.MenPaiInfo.labashu <= 0)
                    {
                        ApplicationData.MenPaiInfo.labashu = 0;
                    }
                    else
                    {
                        ApplicationData.MenPaiInfo.labashu--;
                    }
                }
            }
            else
            {
                showToast("Socket not Connect!", null);
            }
        };
        sendArg.Completed += sent;
        sendArg.SetBuffer(System.Text.Encoding.UTF8.GetBytes(messag), 0, System.Text.Encoding.UTF8.GetBytes(messag).Length);
        if (!sock.SendAsync(sendArg)) ThreadPool.QueueUserWorkItem(delegate { sent(sock, sendArg); });
    }
    /// <summary>
    /// Each call arms one receive with a 1,024,000-byte buffer and treats the bytes of each
    /// completed read as one message. Field [0] "-1" routes to shijie_list, anything else to
    /// zongpai_list; [2] is the sender, [3] the text.
    /// </summary>
    public void Received()
    {
        SocketAsyncEventArgs args = new SocketAsyncEventArgs();
        args.SetBuffer(new byte[1024000], 0, 1024000);
        EventHandler<SocketAsyncEventArgs> received = (object o, SocketAsyncEventArgs e) =>
        {
            if (e.SocketError == SocketError.Success)
            {
                string result = Encoding.UTF8.GetString(e.Buffer, e.Offset, e.BytesTransferred);
                string[] arry = XmlRead(result, '|');
                LogUtils.Log("返回数据：==〉" + result);
                if (arry.Length >= 4 && !arry[3].Contains(resvc))
                {
                    // "-1|g|name|hi" becomes "[51CEFF]name:[-][ffffff]hi[-]". EscapeSymbols keeps
                    // bracket codes typed by users from being applied as NGUI markup.
                    string value = "[51CEFF]" + NGUIText.EscapeSymbols(arry[2]) + ":[-][ffffff]" + NGUIText.EscapeSymbols(arry[3]) + "[-]";
                    lock (chatlist)
                    {
                        if (arry[0].Equals("-1"))
                        {
                            shijie_list.Add(value);
                        }
                        else
                        {
                            zongpai_list.Add(value);
                        }
                        chatlist.Clear();
                        if (sel_tab_Index == 0)
                        {
                            chatlist.AddRange(shijie_list);
                        }
                        else
                        {
                            chatlist.AddRange(zongpai_list);
                        }
                    }
                    // UI objects are not touched from this thread; the flag hands the redraw to
                    // Update on the main thread.
                    istween = true;
                }
                else if (arry.Length >= 5 && arry[4].Equals("suc"))
                {
                    IsRevieOk = true;
                    print("Socket Connect  Sucess!");
                }
            }
            else
            {
                LogUtils.Log("接收失败！");
            }
            // Re-arms only after data came: a failed receive, or the 0 bytes of a closed
            // connection, ends the loop instead of failing again at once; OnDestroy's t_flag ends it too.
            if (t_flag && e.SocketError == SocketError.Success && e.BytesTransferred > 0) Received();
        };
        args.Completed += received;
        if (!sock.ReceiveAsync(args)) ThreadPool.QueueUserWorkItem(delegate { received(sock, args); });
    }

    /// <summary>
    /// Assigned false in OnDestroy, which stops the receive loop.
    /// </summary>
    private bool t_flag = true;
    /// <summary>
    /// A zongPaiID of "0" maps to "-1", the same marker that tab 0 sends and that Received routes
    /// to shijie_list.
    /// </summary>
    private string zongPaiId
    {
        get
        {
            return (ApplicationData.MenPaiInfo.zongPaiID == "0") ? "-1" : ApplicationData.MenPaiInfo.zongPaiID;
        }
    }
    /// <summary>
    /// The reply to this request arrives in busiFinish, which then opens the socket.
    /// </summary>
    private void ChatInit()
    {
        showProcess(false, null);
        // 获取聊天信息
        SendWCFRequest(3, 10, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { zongPaiId });
    }

    /// <summary>
    /// Rows start at index 2. Each row splits on ';' and needs at least 4 fields: [1] sender, [2]
    /// text, [3] "1" for shijie_list, anything else for zongpai_list. Shorter rows are skipped.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        for (int i = 2; i < result.Count; i++)
        {
            string[] arry = result[i].Split(';');
            if (arry.Length < 4)
            {
                continue;
            }
            string value = "[51CEFF]" + NGUIText.EscapeSymbols(arry[1]) + ":[-][ffffff]" + NGUIText.EscapeSymbols(arry[2]) + "[-]";
            // 按类型来区分
            if (arry[3] == "1")
            {
                shijie_list.Add(value);
            }
            else
            {
                zongpai_list.Add(value);
            }
        }
        setLiaoTianViewValue();
        closeProcess();
        InitSocket();
    }
    private string pre_value;
    private bool IsRevieOk = false;
    private Thread thread = null;
    private Socket sock = null;
    private string ConnectResult = null;
    private AutoFindWidget m_afw;
    /// <summary>
    /// Any tab index other than 0 or 1 leaves chatlist empty. Records the clip height in opdics for
    /// Update's overflow check, then resets the scroll position.
    /// </summary>
    private void setLiaoTianViewValue()
    {
        // The socket thread fills these lists too, so they are read and changed under one lock.
        lock (chatlist)
        {
            chatlist.Clear();
            if (sel_tab_Index == 1)
            {
                chatlist.AddRange(zongpai_list);
            }
            else if (sel_tab_Index == 0)
            {
                chatlist.AddRange(shijie_list);
            }
            OutPut.text = string.Empty;
            foreach (string value in chatlist)
            {
                OutPut.text += value + "\n";
            }
        }
        opdics = opRoll.baseClipRegion.w;
        opRoll.GetComponent<UIScrollView>().ResetPosition();
    }
    private float opdics = 0;
    private bool istween = false;
    /// <summary>
    /// If the label grows taller than the clip height, the panel is raised by the overflow so the
    /// newest line shows. With height 900 and opdics 600, y becomes the starting y plus 300, and
    /// clipOffset is set to the negated position to match.
    /// </summary>
    void Update()
    {
        if (istween)
        {
            labashu_Label.text = ApplicationData.MenPaiInfo.labashu.ToString();
            istween = false;
            OutPut.text = string.Empty;
            lock (chatlist)
            foreach (string value in chatlist)
            {
                OutPut.text += value + "\n";
            }

            if (OutPut.height > opdics)
            {
                float offsetY = OutPut.height - opdics;
                Vector3 v3 = opRoll.transform.localPosition;
                opRoll.transform.localPosition = new Vector3(v3.x, opRoll_sv_V3.y + offsetY, v3.z);
                opRoll.clipOffset = opRoll.transform.localPosition * -1;
                oplabelbox.enabled = true;
            }
        }

        // Set from the receive thread once the "suc" reply arrives; cancelling the repeat stops
        // the resvc messages.
        if (IsRevieOk)
        {
            IsRevieOk = false;
            CancelInvoke("trySendContect");
        }
    }

    /// <summary>
    /// Closes only a connected socket and sets sock to null afterwards.
    /// </summary>
    public void Closed()
    {
        if (sock != null && sock.Connected)
        {
            sock.Close();
            sock = null;
        }
    }
    void OnDestroy()
    {
        try
        {
            // Cleared first, so the receive callback does not re-arm once the socket closes.
            t_flag = false;

            istween = false;
            Closed();
        }
        catch (Exception ex)
        {
            Debug.LogError("error=〉" + ex.ToString());
        }

    }
    private static Dictionary<string, int> vy;
}
