namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Holds back every MyEventHandler notification while a batch of changes runs (suspends nest).
    /// </summary>
    public static class GlobalMyEventHandlerNotify
    {
        private static int _suspendCount;

        public static bool IsSuspended => _suspendCount > 0;

        public static void SuspendNotify()
        {
            _suspendCount++;
        }

        public static void ResumeNotify()
        {
            if (_suspendCount > 0)
            {
                _suspendCount--;
            }
        }
    }
}
