namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Run state that a request (0x4224) sets on a CPU or module.
    /// </summary>
    public enum OperationStatus
    {
        Run = 1,
        Stop = 2
    }
}
