/*
 * Runs the chat screen against a ChatServer on a free loopback port, checking what the server logs
 * and what the screen shows. A Run opens the home with the History reply, derives the area ID from
 * the server's port, opens the chat screen and waits for the handshake. The server relays each
 * message to every client, the sender included, so a sent line shows only once the relay comes
 * back; Until pumps game frames while the sockets work.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>The chat screen from the home, with the chat-server stand-in where the screen connects.</summary>
public class ChatTests
{
    const string Chat = "Public_UI/Zyx_liaotian/", Out = Chat + "Text List/UILabel";
    /// <summary>
    /// Reply to the "3,10" history request; the tests expect 甲's line on the world tab and 乙's
    /// line, with its '[' escaped, on the sect tab.
    /// </summary>
    const string History = "3,10 => 1 => 0 => 1;甲;大家好;1 => 2;乙;[ff0000]同门;2 => 坏行";

    sealed class Run : IDisposable
    {
        public readonly GameHarness Game;
        public readonly ChatServer Server = new ChatServer();
        /// <summary>Without listen, the server's port is let go before the screen opens, so the connect is refused.</summary>
        public Run(string sect, int horns, bool listen = true)
        {
            Game = Daily.Open(History);
            Server.Start("127.0.0.1", 0);
            // Stopping here frees the port but keeps EndPoint, so the screen is pointed at a port
            // with nothing listening.
            if (!listen) Server.Stop();
            // The area ID is the port minus 5901: port 6000 gives "99", which comes back as the
            // handshake's first field.
            ApplicationData.AreaID = (Server.EndPoint.Port - 5901).ToString();
            ApplicationData.MacAddress = "k7";
            Constant.ltip = "127.0.0.1";
            ApplicationData.MenPaiInfo.zongPaiID = sect;
            ApplicationData.MenPaiInfo.labashu = horns;
            Game.Tap("Public_UI/DQ_Shouye_UI/liaotian", 0.1f);
            if (listen) Until(() => Server.Received.Any(r => r.StartsWith("handshake")));
        }
        /// <summary>Runs frames until done, giving the sockets real time; then lets what answers come.</summary>
        public void Until(Func<bool> done)
        {
            // At most 200 rounds of a 10 ms sleep and a 0.1 s frame, with no failure if done stays
            // false; the last sleep and frame handle an answer that lands just after done turns
            // true.
            for (int i = 0; i < 200 && !done(); i++) { Thread.Sleep(10); Game.Run(0.1f); }
            Thread.Sleep(30);
            Game.Run(0.1f);
        }
        public void Send(string text)
        {
            Game.At(Chat + "buttomview/Input/ChatInput").GetComponent<UIInput>().value = text;
            Game.Tap(Chat + "buttomview/Send1");
        }
        public string Shown { get { return Game.CamText(Out); } }
        public void Dispose() { EngineLoop.Reset(); Server.Stop(); Game.Dispose(); }
    }

    [Fact]
    public void HistoryHandshakeAndAWorldMessageThatComesBack()
    {
        using (Run chat = new Run("0", 2))
        {
            Assert.EndsWith("[-1]", chat.Game.LastSent("3,10"));
            Assert.Equal("[51CEFF]甲:[-][ffffff]大家好[-]\n", chat.Shown);
            Assert.False(chat.Game.CamShown(Chat + "topview/tog1"));
            Assert.StartsWith("handshake " + ApplicationData.AreaID + "|7|k7|", chat.Server.Received[0]);
            chat.Send("你好");
            chat.Until(() => chat.Shown.Contains("你好"));
            Assert.Contains("message -1|7|k7|你好", chat.Server.Received);
            Assert.Equal("[51CEFF]甲:[-][ffffff]大家好[-]\n[51CEFF]k7:[-][ffffff]你好[-]\n", chat.Shown);
            // A world message costs one horn: 2 before, 1 after.
            Assert.Equal(1, ApplicationData.MenPaiInfo.labashu);
        }
    }

    /// <summary>Thread-pool work done in a fifth of a second: a receive loop that fails and re-arms at once does thousands.</summary>
    static long PoolWork()
    {
        long before = ThreadPool.CompletedWorkItemCount;
        Thread.Sleep(200);
        return ThreadPool.CompletedWorkItemCount - before;
    }

    [Fact]
    public void ARefusedOrDroppedConnectionLeavesNoReceiveLoopRunning()
    {
        using (new Run("0", 2, false))
        {
            // A receive loop that re-armed at once after a refused or closed connection would push
            // this count far past 100.
            Assert.InRange(PoolWork(), 0, 100);
        }
        using (Run chat = new Run("0", 2))
        {
            chat.Server.Stop();
            Assert.InRange(PoolWork(), 0, 100);
        }
    }

    [Fact]
    public void RefusedTextsAndTheSectTab()
    {
        using (Run chat = new Run("12", 0))
        {
            // In order: empty text, a '|' (the frame's field separator), a banned word, and, with
            // no horns, a world message.
            string[] refused = { "", "a|b", "fuck", "你好" };
            string[] toasts = { "请输入内容!", "不要调皮,聊天内容不要含有非法字符！", "不要调皮,聊天内容要光明正大哦", "喇叭不足!" };
            for (int i = 0; i < refused.Length; i++)
            {
                chat.Send(refused[i]);
                Assert.Equal(toasts[i], chat.Game.Toasts().Last());
            }
            chat.Game.Tap(Chat + "topview/tog1");
            Assert.Equal("[51CEFF]乙:[-][ffffff][[]ff0000]同门[-]\n", chat.Shown);
            Assert.False(chat.Game.CamShown(Chat + "buttomview/laba"));
            chat.Send("集合");
            chat.Until(() => chat.Shown.Contains("集合"));
            // Sect messages carry the sect ID "12" as first field where world ones carry -1, and
            // they cost no horn: the count stays 0.
            Assert.Contains("message 12|7|k7|集合", chat.Server.Received);
            using (Socket other = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                other.Connect(chat.Server.EndPoint);
                // This client skips the handshake, and the server relays its text to every client,
                // the screen included, as a world line from k9.
                other.Send(Encoding.UTF8.GetBytes("-1|9|k9|世界"));
                chat.Game.Tap(Chat + "topview/tog0");
                chat.Until(() => chat.Shown.Contains("世界"));
            }
            Assert.EndsWith("[51CEFF]k9:[-][ffffff]世界[-]\n", chat.Shown);
            chat.Game.Tap(Chat + "topview/tog1");
            Assert.EndsWith("同门[-]\n[51CEFF]k7:[-][ffffff]集合[-]\n", chat.Shown);
            Assert.Equal(0, ApplicationData.MenPaiInfo.labashu);
        }
    }
}
