namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// The user's environment settings, one instance for the process.
    /// </summary>
    public sealed class EnvironmentSettingInfo
    {
        public static EnvironmentSettingInfo Instance { get; } = new EnvironmentSettingInfo();

        public InternationalInfo InternationalInfo { get; } = new InternationalInfo();

        public GeneralInfo GeneralInfo { get; } = new GeneralInfo();
    }
}
