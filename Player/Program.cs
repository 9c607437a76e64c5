// The start: does the Unity player's part for the client scripts. Registers the scenes and prefabs, points
// the client at the server, keeps PlayerPrefs in a file, loads the first scene and runs the frame loop in
// real time, taking typed commands from standard input:
//   tap NAME          clicks the active button (or toggle, or click handler) named NAME (or path A/B, NAME#2 for the second)
//   type NAME TEXT    fills the active input field NAME and ends the edit
//   wait SECONDS      lets the game run that long before the next command
//   screen            prints the active objects that show text, indented by hierarchy
//   quit              ends (so does the end of the input)
// Options: --server URL (default http://127.0.0.1:3000), --prefs PATH (default playerprefs.json in the
// working folder), --log PATH (the game's log; default standard error).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            string server = "http://127.0.0.1:3000", prefs = "playerprefs.json", log = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1].TrimEnd('/'); break;
                    case "--prefs": prefs = args[i + 1]; break;
                    case "--log": log = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: Player [--server URL] [--prefs PATH] [--log PATH]");
                        return 2;
                }
            }

            // The answers to the commands go to standard output; the game's own log elsewhere.
            var output = Console.Out;
            var gameLog = log == null ? Console.Error : new StreamWriter(log, true) { AutoFlush = true };
            Console.SetOut(gameLog);
            Console.SetError(gameLog);

            UnityHost.PrefsPath = Path.GetFullPath(prefs);
            Scenes.Register(server);
            Scenes.Start();
            output.WriteLine("Player started against " + server + "; commands: tap NAME, type NAME TEXT, wait SECONDS, screen, quit");

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            double last = 0, resume = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                string line = null, answer = "";
                double wait = 0;
                if (now >= resume && !lines.TryTake(out line) && lines.IsCompleted)
                    break;
                try
                {
                    // The command runs in the frame, where Unity handles input.
                    UnityHost.Frame((float)Math.Min(now - last, 0.1), line == null ? null : (Action)(() => answer = Run(line.Trim(), out wait)));
                }
                catch (Exception e)
                {
                    // A script's exception that got out of the frame is logged, and the game goes on.
                    UnityEngine.Debug.LogException(e);
                }
                last = now;

                if (line != null)
                {
                    if (answer == null)
                        break;
                    if (answer.Length > 0)
                        output.WriteLine(answer);
                    resume = now + wait;
                }

                var sleep = FrameTime - (clock.Elapsed.TotalSeconds - now);
                if (sleep > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
            output.WriteLine("bye");
            return 0;
        }

        /// <summary>Runs one command; null means quit. wait is how long to let the game run before the next.</summary>
        static string Run(string line, out double wait)
        {
            wait = 0;
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return "";
            switch (parts[0])
            {
                case "tap" when parts.Length >= 2:
                    return Commands.Tap(line.Substring(line.IndexOf(' ') + 1).Trim());
                case "type" when parts.Length >= 2:
                    return Commands.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                case "wait" when parts.Length == 2 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out wait):
                    return "";
                case "screen":
                    return Commands.Screen();
                case "quit":
                    return null;
                default:
                    return "commands: tap NAME, type NAME TEXT, wait SECONDS, screen, quit";
            }
        }
    }
}
