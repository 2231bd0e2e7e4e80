// Stand-in for the game's chat server: a plain socket server on a loopback address. It answers
// the chat screen's handshake ("area|group|key|tscq_lt+mzfc", answered with "|suc" added) and
// passes every other message on, as it came, to each connected client, the sender too.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServerStandIn
{
    public class ChatServer : IDisposable
    {
        const string Handshake = "tscq_lt+mzfc";

        readonly List<Socket> clients = new List<Socket>();
        TcpListener listener;

        /// <summary>What the clients sent, one a line, as logged.</summary>
        public List<string> Received { get; } = new List<string>();
        public IPEndPoint EndPoint { get; private set; }

        /// <summary>Listens at ip (a loopback address only) and port (0 takes a free one).</summary>
        public void Start(string ip, int port)
        {
            IPAddress address = IPAddress.Parse(ip);
            if (!IPAddress.IsLoopback(address)) throw new ArgumentException("not a loopback address: " + ip);
            listener = new TcpListener(address, port);
            listener.Start();
            EndPoint = (IPEndPoint)listener.LocalEndpoint;
            new Thread(Accept) { IsBackground = true, Name = "ChatServer" }.Start();
        }

        void Accept()
        {
            TcpListener l = listener;
            while (true)
            {
                Socket s;
                try { s = l.AcceptSocket(); }
                catch (Exception) { return; }
                lock (clients) clients.Add(s);
                new Thread(() => Serve(s)) { IsBackground = true }.Start();
            }
        }

        void Serve(Socket s)
        {
            byte[] buffer = new byte[65536];
            try
            {
                int n;
                while ((n = s.Receive(buffer)) > 0)
                {
                    string text = Encoding.UTF8.GetString(buffer, 0, n);
                    string[] fields = text.Split('|');
                    // Frames have no end mark, so handshakes sent close together may come as one.
                    bool handshake = fields.Length >= 4 && text.Contains(Handshake);
                    Log((handshake ? "handshake " : "message ") + text);
                    if (handshake) Send(s, string.Join("|", fields[0], fields[1], fields[2], Handshake, "suc"));
                    else lock (clients) foreach (Socket c in clients) Send(c, text);
                }
            }
            catch (Exception) { }
            lock (clients) clients.Remove(s);
            s.Close();
        }

        static void Send(Socket s, string text)
        {
            try { s.Send(Encoding.UTF8.GetBytes(text)); } catch (Exception) { }
        }

        void Log(string line)
        {
            lock (Received) Received.Add(line);
            Console.WriteLine("[chat] " + line);
        }

        public void Stop()
        {
            TcpListener l = listener;
            listener = null;
            if (l == null) return;
            l.Stop();
            lock (clients) foreach (Socket c in clients) c.Close();
        }

        public void Dispose() => Stop();
    }
}
