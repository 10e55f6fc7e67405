using System;
using System.IO;

namespace lordanex.Tests
{
    /// <summary>
    /// Where the solution's projects were built, in the configuration of this test run.
    /// </summary>
    public static class Paths
    {
        public static string Built(string project)
        {
            var testOutput = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var framework = testOutput.Name;
            var configuration = testOutput.Parent.Name;
            var root = testOutput;
            while (!File.Exists(Path.Combine(root.FullName, "lordanex.sln")))
            {
                root = root.Parent;
            }
            return Path.Combine(root.FullName, project, "bin", configuration, framework);
        }
    }
}
