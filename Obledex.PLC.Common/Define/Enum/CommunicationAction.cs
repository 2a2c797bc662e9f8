namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Communication job that hands module parameters to the project.
    /// </summary>
    public enum CommunicationAction
    {
        Scan = 0,
        Upload,
        ReadStart
    }
}
