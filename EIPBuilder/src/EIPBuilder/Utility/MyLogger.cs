using NLog;

namespace EIPBuilder.Utility
{
    /// <summary>
    /// 依模式 (EIP / ECAT) 分開的記錄器
    /// </summary>
    public static class MyLogger
    {
        private static Logger GetLogger(NodeProtocol protocol)
        {
            // Every protocol other than ECAT logs under "EIPBuilder". Either name only reaches
            // output if an NLog rule matches it.
            return LogManager.GetLogger(protocol == NodeProtocol.ECAT ? "ECATBuilder" : "EIPBuilder");
        }

        public static void Trace(NodeProtocol protocol, string message)
        {
            GetLogger(protocol).Trace(message);
        }

        public static void Debug(NodeProtocol protocol, string message)
        {
            GetLogger(protocol).Debug(message);
        }

        public static void Warn(NodeProtocol protocol, string message)
        {
            GetLogger(protocol).Warn(message);
        }

        public static void Error(NodeProtocol protocol, string message)
        {
            GetLogger(protocol).Error(message);
        }
    }
}
