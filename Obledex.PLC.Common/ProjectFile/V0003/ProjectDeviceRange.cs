namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Saved device range of a module: the start values of its input and output.
    /// </summary>
    public class ProjectDeviceRange
    {
        public ProjectDeviceRangeInformation Input { get; set; } = new ProjectDeviceRangeInformation();

        public ProjectDeviceRangeInformation Output { get; set; } = new ProjectDeviceRangeInformation();
    }
}
