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
        AHAP = AH,
        GE_AH100 = AH,
        TP = AH,
        Reserved = AH,
        IA_AH_Series = AH,
        AS,
        AS300 = AS,
        As00 = AS,
        Ahp01 = AS,
        IA_AS_Series = AS,
        DVPPLC_MC = AS,
        IFD,
        IFD9506 = IFD,
        IFD_System = IFD,
        DVP,
        Others,
        Unknown_Kones_Soryo_PLC,
        AC503_CPU,
        AC504_CPU,
        Controller,
        分組模組Master,
        NotDefine,
        Slave,
        SDO,
        RTC,
        MyNet,
        GX_Developer
    }
}
