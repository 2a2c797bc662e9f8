namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// How a data exchange table is updated.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum DataExchangeMode
    {
    }
}
