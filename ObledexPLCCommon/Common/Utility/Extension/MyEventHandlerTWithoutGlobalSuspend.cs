namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// A MyEventHandler&lt;T&gt; that notifies even while GlobalMyEventHandlerNotify is suspended.
    /// </summary>
    public class MyEventHandlerTWithoutGlobalSuspend<T> : MyEventHandler<T>
    {
        protected override bool IsSuspended => false;
    }
}
