namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// A MyEventHandler&lt;T&gt; that notifies even while GlobalMyEventHandlerNotify is suspended (only
    /// its own SuspendNotify holds it back).
    /// </summary>
    public class MyEventHandlerTWithoutGlobalSuspend<T> : MyEventHandler<T>
    {
        protected override bool IsSuspended => IsSelfSuspended;
    }
}
