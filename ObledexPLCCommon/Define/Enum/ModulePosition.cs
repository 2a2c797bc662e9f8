namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Position where a module may be installed (DDF InstallRestrictions Position number).
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum ModulePosition
    {
    }
}
