namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// The top nodes of the main window's tree.
    /// </summary>
    public enum MainTreeNodeId
    {
        ParameterSetting,
        CalibrationProcess,
        Monitor
    }
}
