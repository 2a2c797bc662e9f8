namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// An int shared by reference, such as an access code that later steps renew.
    /// </summary>
    public class ReferenceInt
    {
        private readonly object _lock = new object();

        public ReferenceInt()
        {
        }

        public ReferenceInt(int value)
        {
            Value = value;
        }

        public int Value { get; set; }

        /// <summary>
        /// Adds one under a lock and returns the new value.
        /// </summary>
        public int SafeIncrement()
        {
            lock (_lock)
            {
                return ++Value;
            }
        }
    }
}
