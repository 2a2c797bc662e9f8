using System;
using System.Diagnostics;

namespace Obledex.PLC.Common.Logger
{
    /// <summary>
    /// Writes the program's log lines to the trace listeners (the debugger output, or any listener
    /// that the host adds).
    /// </summary>
    public static class Log
    {
        public static void Write(Level level, string message)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
        }
    }
}
