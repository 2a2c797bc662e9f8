namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of description file. The parts spell each kind differently; the aliases share one value.
    /// </summary>
    public enum FileTypeCode
    {
        Ddf = 0,
        DDF = Ddf,
        DeviceDescriptionFile = Ddf,
        Eds = 1,
        EDS = Eds,
        EIPEDS = Eds,
        ElectronicData = Eds,
        Iodd = 2,
        IODD = Iodd,
        IODeviceDescription = Iodd,
        Xml = 3,
        Success = 4
    }
}
