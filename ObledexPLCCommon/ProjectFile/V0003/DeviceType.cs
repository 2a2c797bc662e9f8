namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Product series of a device (DDF ProdSeries). Spellings of one series from other versions are aliases.
    /// </summary>
    public enum DeviceType
    {
        Unknown = 0,
        UnknownDeviceType = Unknown,
        None = Unknown,
        NONE = Unknown,
        AH,
        AH500 = AH,
        Ah = AH,
        IA_AH_Series = AH,
        AS,
        AS300 = AS,
        IA_AS_Series = AS,
        DVPPLC_MC = AS,
        IFD,
        IFD9506 = IFD,
        IFD_System = IFD,
        DVP,
        TP,
        Others,
        Unknown_Kones_Soryo_PLC
    }
}
