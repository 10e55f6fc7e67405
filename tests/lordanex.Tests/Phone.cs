using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace lordanex.Tests
{
    /// <summary>
    /// The app started as a user starts it: the host (stubs/Host) as its own process, pointed at
    /// the server, fed console commands one a line; Finish() returns everything it printed.
    /// </summary>
    public sealed class Phone
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// apiPath, when given, points the app elsewhere than the server.
        /// </summary>
        public Phone(StubServer server, string apiPath = null)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(Paths.Built("stubs/Host"), "Lordanex.Host.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.Environment["LORDANEX_API_PATH"] = apiPath ?? server.ApiPath;
            process = Process.Start(info);
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public Phone Send(params string[] commands)
        {
            foreach (var command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
            process.StandardInput.Flush();
            return this;
        }

        /// <summary>
        /// Logs in with the code the server sent to the number.
        /// </summary>
        public Phone LogIn(StubServer server, string cell)
        {
            var after = server.LineCount;
            Send("set MobileNumber " + cell, "tap LoginCommand");
            Send("set PasswordToken " + server.CodeFor(cell, after), "tap LoginCommand", "wait 1000");
            return this;
        }

        /// <summary>
        /// Each "screen" printed: its [screen] line and the binding context's lines under it.
        /// </summary>
        public static List<List<string>> Screens(List<string> lines)
        {
            var screens = new List<List<string>>();
            foreach (var line in lines)
            {
                if (line.StartsWith("[screen] ", StringComparison.Ordinal))
                {
                    screens.Add(new List<string> { line });
                }
                else if (screens.Count > 0 && line.StartsWith("  ", StringComparison.Ordinal))
                {
                    screens[screens.Count - 1].Add(line);
                }
            }
            return screens;
        }

        /// <summary>
        /// The FriendlyName of each item of a collection on a screen, in order.
        /// </summary>
        public static List<string> Names(List<string> screen, string collection)
        {
            return screen.SkipWhile(l => !l.StartsWith("  " + collection + ": ", StringComparison.Ordinal)).Skip(1)
                .TakeWhile(l => l.StartsWith("    ", StringComparison.Ordinal))
                .Select(l => Regex.Match(l, "\"FriendlyName\":\"([^\"]*)\"").Groups[1].Value)
                .ToList();
        }

        public List<string> Finish()
        {
            Send("quit");
            if (!process.WaitForExit(120000))
            {
                process.Kill();
            }
            process.WaitForExit();
            lock (lines)
            {
                return lines.ToList();
            }
        }
    }
}
