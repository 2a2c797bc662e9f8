namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// A PLC simulator, by the machine code that it reports in place of a CPU's.
    /// Only its number is used by the communication parts; named values come with the parts that name them.
    /// </summary>
    public enum Simulator
    {
    }
}
