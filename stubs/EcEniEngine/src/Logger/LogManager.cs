// Stand-in for the ENI engine's logging library (EcResources.Logger; see README, "Stand-ins"): hands each message
// to the registered loggers. The last LogManager made is the global one.
using System.Collections.Generic;

namespace EcResources.Logger
{
    public class LogManager
    {
        public static LogManager GlobalLogger { get; private set; }

        private readonly List<LoggerBase> _loggers = new List<LoggerBase>();

        public LogManager()
        {
            GlobalLogger = this;
        }

        public void RegisterLogger(LoggerBase logger)
        {
            _loggers.Add(logger);
        }

        public void LogMsg(LogLevel level, string message)
        {
            foreach (var logger in _loggers)
                logger.Log(level, message);
        }

        public void LogError(string message)
        {
            LogMsg(LogLevel.Error, message);
        }

        public void LogWarn(string message)
        {
            LogMsg(LogLevel.Warn, message);
        }
    }
}
