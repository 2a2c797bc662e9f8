namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// Commands that the wizard writes to CR121 of the AS02LC module. Only their numbers are used;
    /// named values come with the code that names them.
    /// </summary>
    public enum Blocker4257StatusCommand : ushort
    {
    }
}
