namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Language chosen in the environment settings.
    /// </summary>
    public enum EnvironmentSettingLanguage
    {
        ENU_US,
        ZHT_TW,
        ZHS_CN
    }
}
