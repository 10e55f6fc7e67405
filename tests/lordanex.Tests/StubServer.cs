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
    /// The stub backend (stubs/Server) started as its own process on a free port of 127.0.0.1,
    /// with the lines it prints (the SMS it "sends") kept for the tests.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public StubServer() : this(null)
        {
        }

        /// <summary>
        /// A server loaded from another seed file.
        /// </summary>
        public static StubServer WithSeed(string seedPath)
        {
            return new StubServer(seedPath);
        }

        private StubServer(string seedPath)
        {
            var dll = Path.Combine(Paths.Built("stubs/Server"), "Server.dll");
            var arguments = "\"" + dll + "\" --urls http://127.0.0.1:0" + (seedPath == null ? string.Empty : " --seed \"" + seedPath + "\"");
            process = Process.Start(new ProcessStartInfo("dotnet", arguments) { RedirectStandardOutput = true, RedirectStandardError = true });
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var listening = WaitFor(line => line.Contains("Now listening on: "));
            ApiPath = listening.Substring(listening.IndexOf("http", StringComparison.Ordinal)).Trim() + "/api/v1/";
        }

        /// <summary>
        /// The value of LORDANEX_API_PATH that points the app at this server.
        /// </summary>
        public string ApiPath { get; }

        /// <summary>
        /// The code of the latest SMS sent to the number after the given line count.
        /// </summary>
        public string CodeFor(string cell, int after = 0)
        {
            var line = WaitFor(l => l.StartsWith("[sms] to " + cell, StringComparison.Ordinal), after);
            return Regex.Match(line, "[0-9]+$").Value;
        }

        /// <summary>
        /// The lines printed after the given line count.
        /// </summary>
        public List<string> Lines(int after)
        {
            lock (lines) return lines.Skip(after).ToList();
        }

        public int LineCount
        {
            get { lock (lines) return lines.Count; }
        }

        public string WaitFor(Func<string, bool> match, int after = 0)
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline)
            {
                lock (lines)
                {
                    var line = lines.Skip(after).LastOrDefault(match);
                    if (line != null)
                    {
                        return line;
                    }
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("the server printed no matching line");
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.Dispose();
        }
    }
}
