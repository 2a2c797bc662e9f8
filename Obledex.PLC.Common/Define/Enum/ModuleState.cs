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
        ErrorReplaceModule,
        Unknown,
        Offline,
        Empty,
        Extra,
        Mismatch,
        Cutting,
        Cut = Cutting,
        DefaultModuleCut,
        ModuleOK,
        StandBy,
        Alarm,
        Warn,
        Fault,
        ErrorStop,
        Running,
        Stop,
        HasErrorCode,
        InRunMode,
        InRunModeStop,
        InRunModeHasCodeToRecord,
        RunModeHasErrorCode,
        RunModeHasAlarmCode,
        InStopMode,
        InStopModeStop,
        InStopModeHasCodeToRecord,
        StopModeHasErrorCode,
        StopHasAlarmCode,
        已註冊,
        忽略骨架,
        模組驗證___可下載
    }
}
