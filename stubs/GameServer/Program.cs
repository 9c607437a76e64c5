// Stand-in for the game server (it can't be had here): the console start. Serves the client's
// routes on 127.0.0.1 only, on the port given by --port (default 3000), until Ctrl+C (or Enter,
// when standard input is a terminal).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 3000;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out var p))
                    port = p;
                else if (args[i].StartsWith("--port=") && int.TryParse(args[i].Substring(7), out var q))
                    port = q;
            }

            var server = new Server { Log = Console.WriteLine };
            var bound = server.Start(port);
            Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + bound);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() =>
            {
                // A closed standard input (started in the background) reads null: keep serving.
                if (Console.In.ReadLine() != null)
                    stop.Set();
            }) { IsBackground = true }.Start();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
