namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// State of a module in the project (edit state) or on line (as the PLC reports it).
    /// </summary>
    public enum ModuleState
    {
        None = 0,
        Normal,
        ErrorDisable,
        ErrorReplaceModule
    }
}
