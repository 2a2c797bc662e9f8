namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// What the monitor reads from the AS02LC module.
    /// </summary>
    public enum As02LcModuleStatus
    {
        ChannelOutput,
        ChannelTareWeight,
        LightSignal,
        ModuleSeries
    }
}
