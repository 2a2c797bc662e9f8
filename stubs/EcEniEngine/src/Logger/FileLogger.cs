// Stand-in for the ENI engine's logging library (EcResources.Logger; see README, "Stand-ins"): writes messages to
// a log file, one line each with time and level.
using System;
using System.IO;

namespace EcResources.Logger
{
    public class FileLogger : LoggerBase
    {
        private readonly string _fileName;

        /// <summary>
        /// With append the messages go after those already in the file, else the file starts empty.
        /// </summary>
        public FileLogger(string fileName, bool append)
        {
            _fileName = fileName;
            if (!append)
                File.WriteAllText(fileName, "");
        }

        protected override void Write(LogLevel level, string message)
        {
            File.AppendAllText(_fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + ": " + message + Environment.NewLine);
        }
    }
}
