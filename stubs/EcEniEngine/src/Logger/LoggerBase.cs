// Stand-in for the ENI engine's logging library (EcResources.Logger; see README, "Stand-ins"): a place messages
// are written to, from a level upwards.
namespace EcResources.Logger
{
    public abstract class LoggerBase
    {
        private LogLevel _level = LogLevel.Debug;

        public void SetLogLevel(LogLevel level)
        {
            _level = level;
        }

        internal void Log(LogLevel level, string message)
        {
            if (level >= _level)
                Write(level, message);
        }

        protected abstract void Write(LogLevel level, string message);
    }
}
