namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Run state of a CPU or module, as the PLC reports it.
    /// </summary>
    public enum ModuleStatus
    {
        Stop = 0,
        STOP = Stop,
        Run = 1,
        RUN = Run
    }
}
