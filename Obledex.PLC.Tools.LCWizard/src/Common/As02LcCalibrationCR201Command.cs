namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// Commands that the wizard writes to CR201 of the AS02LC module, as channel 1 takes them;
    /// As02lcDataCommunication shifts them for channel 2.
    /// </summary>
    public enum As02LcCalibrationCR201Command : ushort
    {
        ZeroCalibration = 1,
        GainCalibration = 2,
        BackupGain1 = 3,
        BackupGain2 = 4,
        BackupGain3 = 5,
        OpenAdjustCalibrationFunction = 10,
        WriteFlashSettingFunction = 100
    }
}
