namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// The modules whose pages the wizard knows, by the module id that it is started with.
    /// </summary>
    public enum SupportModule
    {
        AS02LC_A = 0
    }
}
