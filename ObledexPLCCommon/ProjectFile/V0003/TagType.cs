namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Kind of a tag: where it comes from.
    /// </summary>
    public enum TagType
    {
        IO = 0,
        HardwareUnplugged
    }
}
