namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Saved start value of one side (input or output) of a device range.
    /// </summary>
    public class ProjectDeviceRangeInformation
    {
        public uint StartValue { get; set; }
    }
}
