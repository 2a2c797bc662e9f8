namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Kind of a tag: where it comes from, the IO-Link process data of a device or the hardware
    /// (module) tags. Spellings of one kind from other versions are aliases.
    /// </summary>
    public enum TagType
    {
        IO = 0,
        IOLink = IO,
        IoLinkDevice = IO,
        DigitalInput = IO,
        TagDescription = IO,
        HardwareUnplugged,
        Global = HardwareUnplugged,
        Native = HardwareUnplugged,
        Controller = HardwareUnplugged,
        Device = HardwareUnplugged,
        TagName = HardwareUnplugged
    }
}
