namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Rough product series of the node that hosts a module; it picks the rules for the module's working mode.
    /// </summary>
    public enum RoughProductSeries
    {
        Unknown = 0,
        IA1X4X,
        AS100,
        AH,
        ProductTypeInfo_Manual_Start
    }
}
