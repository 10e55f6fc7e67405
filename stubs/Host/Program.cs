// Stand-in for the phone itself: launches the app and feeds it the console's commands (stdin, one a
// line) until quit or the end of the input; everything shown is printed, one line each.
using System;

namespace Lordanex.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var output = Console.Out;
            var host = new PhoneHost(output);
            host.Start();

            string line;
            while (!host.HasQuit && (line = Console.In.ReadLine()) != null)
            {
                output.WriteLine("> " + line);
                host.Execute(line);
            }
            return 0;
        }
    }
}
