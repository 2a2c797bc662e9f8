namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// A bool shared by reference, such as a cancel flag that another thread sets.
    /// </summary>
    public class ReferenceBool
    {
        public bool Value { get; set; }
    }
}
