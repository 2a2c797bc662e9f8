using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// Language part of the environment settings.
    /// </summary>
    public sealed class InternationalInfo
    {
        /// <summary>
        /// Language in force since the program started (a change takes effect on the next start).
        /// </summary>
        public EnvironmentSettingLanguage OldLanguage { get; set; } = EnvironmentSettingLanguage.ENU_US;
    }
}
