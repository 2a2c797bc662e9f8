// Stand-in for the ENI engine's logging library (EcResources.Logger; see README, "Stand-ins"): writes messages to
// the console, errors to standard error and the rest to standard output.
using System;

namespace EcResources.Logger
{
    public class ConsoleLogger : LoggerBase
    {
        protected override void Write(LogLevel level, string message)
        {
            (level == LogLevel.Error ? Console.Error : Console.Out).WriteLine(level + ": " + message);
        }
    }
}
