using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        // Usage: dotnet run --project stubs/Server -- REPLIES_FILE [PORT]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Server REPLIES_FILE [PORT]   (default port 8642)");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8642;
            using (var server = ReplyServer.FromFile(args[0]))
            {
                server.Start(port);
                Console.WriteLine("[server] listening on " + server.Url);
                var done = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
                done.WaitOne();
            }
            return 0;
        }
    }
}
