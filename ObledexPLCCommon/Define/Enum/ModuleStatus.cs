namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Run state of a CPU or module, as the PLC reports it.
    /// </summary>
    public enum ModuleStatus
    {
        Stop = 0,
        Run = 1
    }
}
