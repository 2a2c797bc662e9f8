namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Group that may hold a module (DDF InstallRestrictions SupportGroup number).
    /// </summary>
    public enum ModuleSupportGroup
    {
        Master = 1,
        OnlyMainGroup = Master,
        Remote = 2,
        OnlyRemoteGroup = Remote
    }
}
