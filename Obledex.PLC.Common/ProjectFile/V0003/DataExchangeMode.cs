namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// How a data exchange table is updated: both ways on request, or always, without a request.
    /// </summary>
    public enum DataExchangeMode
    {
        TwoWay = 0,
        AlwaysAutoUpdate
    }
}
