// Stand-in for the game's account and game servers: it answers each POST from a replies file
// (form posts by their CMD field, SOAP DoCommand calls by "cmd1,cmd2") and logs every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace GameServerStandIn
{
    public class ReplyServer : IDisposable
    {
        static readonly Regex SoapKey = new Regex(@"^-?\d+,-?\d+$");

        readonly object gate = new object();
        Dictionary<string, List<string[]>> replies;
        Dictionary<string, int> turns;
        HttpListener listener;
        Thread loop;

        public List<string> Requests { get; } = new List<string>();
        public int Port { get; private set; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        public ReplyServer(string repliesText) { SetReplies(repliesText); }

        public static ReplyServer FromFile(string path) => new ReplyServer(File.ReadAllText(path, Encoding.UTF8));

        public void SetReplies(string repliesText)
        {
            var parsed = new Dictionary<string, List<string[]>>();
            foreach (string raw in (repliesText ?? "").Replace("\r\n", "\n").Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                int tab = line.IndexOf('\t');
                string key = (tab < 0 ? line : line.Substring(0, tab)).Trim();
                string rest = tab < 0 ? "" : line.Substring(tab + 1);
                string[] reply = SoapKey.IsMatch(key)
                    ? (tab < 0 ? new string[0] : rest.Split('\t').Select(Unescape).ToArray())
                    : new[] { Unescape(rest) };
                if (!parsed.TryGetValue(key, out var list)) parsed[key] = list = new List<string[]>();
                list.Add(reply);
            }
            lock (gate) { replies = parsed; turns = new Dictionary<string, int>(); }
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length && (s[i + 1] == 't' || s[i + 1] == 'n' || s[i + 1] == '\\'))
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : '\\');
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // The reply for this call of the key: successive lines in turn, the last repeating; null if none.
        string[] NextReply(string key)
        {
            lock (gate)
            {
                if (!replies.TryGetValue(key, out var list)) return null;
                turns.TryGetValue(key, out int n);
                turns[key] = n + 1;
                return list[Math.Min(n, list.Count - 1)];
            }
        }

        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            loop = new Thread(Loop) { IsBackground = true, Name = "ReplyServer" };
            loop.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (Exception) { }
            loop?.Join(2000);
        }

        public void Dispose() => Stop();

        void Loop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { break; }
                try { Handle(ctx); }
                catch (Exception e) { Console.WriteLine("[server] error: " + e.Message); try { ctx.Response.StatusCode = 400; } catch (Exception) { } }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            bool soap = ctx.Request.Headers["SOAPAction"] != null
                || body.TrimStart().StartsWith("<") || body.Contains("<s:Envelope");
            string text, contentType;
            if (soap)
            {
                ParseSoap(body, out string cmd1, out string cmd2, out string id, out string key, out List<string> ps);
                Log("DoCommand " + cmd1 + "," + cmd2 + " id=" + id + " key=" + key + " [" + string.Join(",", ps) + "]");
                string[] reply = NextReply(cmd1 + "," + cmd2) ?? new string[0];
                var sb = new StringBuilder();
                sb.Append("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>");
                sb.Append("<DoCommandResponse xmlns=\"http://127.0.0.1\"><DoCommandResult xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">");
                foreach (string s in reply) sb.Append("<a:string>").Append(EscapeXml(s)).Append("</a:string>");
                sb.Append("</DoCommandResult></DoCommandResponse></s:Body></s:Envelope>");
                text = sb.ToString();
                contentType = "text/xml; charset=utf-8";
            }
            else
            {
                var fields = new List<KeyValuePair<string, string>>();
                foreach (string pair in body.Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    string v = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                    fields.Add(new KeyValuePair<string, string>(k, v));
                }
                Log(string.Join("&", fields.Select(f => f.Key + "=" + f.Value)));
                string cmd = fields.FirstOrDefault(f => f.Key == "CMD").Value ?? "";
                string[] reply = NextReply(cmd);
                text = reply == null || reply.Length == 0 ? "" : reply[0];
                contentType = "text/plain; charset=utf-8";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static void ParseSoap(string body, out string cmd1, out string cmd2, out string id, out string key, out List<string> ps)
        {
            var doc = XDocument.Parse(body);
            string Get(string name) => doc.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";
            cmd1 = Get("_cmd1"); cmd2 = Get("_cmd2"); id = Get("_id"); key = Get("_key");
            ps = doc.Descendants().Where(e => e.Name.LocalName == "anyType").Select(e => e.Value).ToList();
            cmd1 = cmd1.Trim(); cmd2 = cmd2.Trim();
        }

        static string EscapeXml(string s) =>
            s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");

        void Log(string line)
        {
            lock (Requests) Requests.Add(line);
            Console.WriteLine("[server] " + line);
        }
    }
}
