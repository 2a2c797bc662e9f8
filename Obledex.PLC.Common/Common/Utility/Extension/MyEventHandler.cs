namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// A notification without arguments. Its callers only raise it: nothing subscribes to one, so
    /// Invoke has no one to call.
    /// </summary>
    public class MyEventHandler
    {
        public void Invoke()
        {
        }
    }
}
