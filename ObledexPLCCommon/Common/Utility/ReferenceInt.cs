namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// An int shared by reference, such as an access code that later steps renew.
    /// </summary>
    public class ReferenceInt
    {
        public int Value { get; set; }
    }
}
