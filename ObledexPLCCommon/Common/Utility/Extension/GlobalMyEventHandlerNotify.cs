namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Suspends every MyEventHandler of the process at once (MyEventHandlerTWithoutGlobalSuspend excepted),
    /// for edits that are tried and rolled back. Suspensions nest: each SuspendNotify needs its ResumeNotify.
    /// </summary>
    public static class GlobalMyEventHandlerNotify
    {
        private static int _suspendCount;

        public static bool IsSuspended => _suspendCount > 0;

        public static void SuspendNotify()
        {
            System.Threading.Interlocked.Increment(ref _suspendCount);
        }

        public static void ResumeNotify()
        {
            if (System.Threading.Interlocked.Decrement(ref _suspendCount) < 0)
            {
                System.Threading.Interlocked.Exchange(ref _suspendCount, 0);
            }
        }
    }
}
