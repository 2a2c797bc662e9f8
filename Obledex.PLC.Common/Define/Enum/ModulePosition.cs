namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Position where a module may be installed (DDF InstallRestrictions Position number), and the
    /// position side of a device in a legacy .dlhw file: the main unit on the left, the power module
    /// on the right, the other modules in slots. Spellings of one position from other versions are aliases.
    /// </summary>
    public enum ModulePosition
    {
        CenterCpu,
        AreaNetwork1,
        Master,
        Slave,
        Left,
        Main = Left,
        MainUnit = Left,
        Battery = Left,
        Right,
        Power = Right,
        PowerModule = Right,
        MainModulePosition = Right,
        EXPANSION,
        All,
        Add,
        SlotModule = Add,
        ExModulePositionOnSameRackWithM = Add,
        FirstGroupOnly,
        LastGroupOnly
    }
}
