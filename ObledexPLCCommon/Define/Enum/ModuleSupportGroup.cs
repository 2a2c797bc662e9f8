namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Group that may hold a module (DDF InstallRestrictions SupportGroup number).
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum ModuleSupportGroup
    {
    }
}
