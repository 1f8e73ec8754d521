/*
 * Finds the project's root folder so tests can reach files by paths relative to it.
 */
using System.IO;

namespace browserClient
{
    internal static class TestPaths
    {
        /// <summary>the project's root, above tests/bin/...</summary>
        internal static readonly string root = findRoot();

        private static string findRoot()
        {
            string dir = System.AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one parent folder per pass until a folder holds BrowserClient.sln.
            while (!File.Exists(Path.Combine(dir, "BrowserClient.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
