namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Position where a module may be installed (DDF InstallRestrictions Position number).
    /// </summary>
    public enum ModulePosition
    {
        CenterCpu,
        AreaNetwork1,
        Master,
        Slave,
        Left,
        Right,
        EXPANSION,
        All
    }
}
