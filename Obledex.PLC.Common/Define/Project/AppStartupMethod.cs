namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// How the program was started: on its own or from the PLC programming software.
    /// </summary>
    public enum AppStartupMethod
    {
        Standalone,
        ISPSoft
    }
}
