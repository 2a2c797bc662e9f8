namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// The register block that a page reads and writes. The values are the ids of the sub-groups
    /// that GroupDataCreator makes, which are cast to this type.
    /// </summary>
    public enum DataSource
    {
        ParameterSettingChannel1 = 0,
        ParameterSettingChannel2 = 1,
        AlarmAlarmSetting = 2,
        CalibrationParameterSettingChannel1 = 3,
        CalibrationParameterSettingChannel2 = 4,
        CalibrationProcessChannel1 = 5,
        CalibrationProcessChannel2 = 6
    }
}
