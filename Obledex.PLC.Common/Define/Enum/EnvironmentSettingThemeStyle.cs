namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// The look that the environment setting gives the windows of a program.
    /// </summary>
    public enum EnvironmentSettingThemeStyle
    {
        Style2
    }
}
