using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EDSBuilder.Tests
{
    /// <summary>
    /// The EDS Builder reads Format/Format.xml beside the program that runs it (Application.StartupPath),
    /// which under the test runner is the runner's folder. So a test runs again in a child process of
    /// this assembly, started from the test output folder that holds Format/.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// In the test runner: runs the calling test in a child process, fails with its output if it
        /// fails, and returns true. In the child: returns false, and the test goes on.
        /// </summary>
        public static bool RunElsewhere(Type testClass, [CallerMemberName] string test = null)
        {
            if (File.Exists(Path.Combine(Application.StartupPath, "Format", "Format.xml")))
                return false;

            // The runner runs a shadow copy of this assembly; the child runs it from the output folder.
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(typeof(Host).Assembly.Location));
            var start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
                "\"" + program + "\" " + testClass.FullName + " " + test)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var child = Process.Start(start))
            {
                string output = child.StandardOutput.ReadToEnd() + child.StandardError.ReadToEnd();
                if (!child.WaitForExit(120000))
                    child.Kill();
                if (!child.HasExited || child.ExitCode != 0)
                    throw new Exception(test + " failed in its window process:\n" + output);
            }
            return true;
        }

        /// <summary>The child: runs one test, named by its class and method.</summary>
        public static int Main(string[] args)
        {
            try
            {
                var type = typeof(Host).Assembly.GetType(args[0], true);
                object test = Activator.CreateInstance(type);
                try
                {
                    type.GetMethod(args[1]).Invoke(test, null);
                }
                finally
                {
                    (test as IDisposable)?.Dispose();
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine((e.InnerException ?? e).ToString());
                return 1;
            }
        }
    }
}
