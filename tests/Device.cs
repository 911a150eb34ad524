using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>Runs the stand-in device of stubs/ on its own COM&lt;n&gt; in the current folder.</summary>
    sealed class Device : IDisposable
    {
        static int nextCom = 40;
        readonly Process process;
        public readonly int Com;

        public static string Stubs
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up parent folders from the test binary folder until one holds stubs;
                // trimming the slash makes GetDirectoryName return the parent rather than the same
                // folder.
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return Path.Combine(dir, "stubs");
            }
        }

        public Device(int bootRevision = 3400, int tableVersion = 5)
        {
            Com = nextCom++;
            var start = new ProcessStartInfo(Path.Combine(Stubs, "device"), string.Format("{0} {1} {2}", Com, bootRevision, tableVersion))
            {
                WorkingDirectory = Environment.CurrentDirectory,
                UseShellExecute = false
            };
            process = Process.Start(start);
            for (int i = 0; i < 100 && !File.Exists("COM" + Com); i++)
                Thread.Sleep(20);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            File.Delete("COM" + Com);
        }
    }
}
