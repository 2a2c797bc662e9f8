namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// The DDF parameter types of the module, by the names that the DDF writes.
    /// </summary>
    public enum DdfParameterTypeEnum
    {
        s16,
        u16,
        u32,
        fl32
    }
}
