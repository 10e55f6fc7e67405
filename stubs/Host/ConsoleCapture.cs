// Stand-in for the phone's screen as a record: every line the app and the stand-ins print, kept in
// order and echoed to the real console if asked.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lordanex.Host
{
    internal sealed class ConsoleCapture : TextWriter
    {
        private readonly object gate = new object();
        private readonly List<string> lines = new List<string>();
        private readonly StringBuilder partial = new StringBuilder();
        private readonly TextWriter echo;

        internal ConsoleCapture(TextWriter echo)
        {
            this.echo = echo;
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        internal IReadOnlyList<string> Lines
        {
            get
            {
                lock (gate)
                {
                    return lines.ToArray();
                }
            }
        }

        internal void Install()
        {
            System.Console.SetOut(this);
        }

        public override void Write(char value)
        {
            lock (gate)
            {
                if (value == '\n')
                {
                    var line = partial.ToString().TrimEnd('\r');
                    partial.Clear();
                    lines.Add(line);
                    if (echo != null)
                    {
                        echo.WriteLine(line);
                        echo.Flush();
                    }
                }
                else
                {
                    partial.Append(value);
                }
            }
        }

        public override void Write(string value)
        {
            if (value == null)
            {
                return;
            }
            lock (gate)
            {
                foreach (var c in value)
                {
                    Write(c);
                }
            }
        }
    }
}
