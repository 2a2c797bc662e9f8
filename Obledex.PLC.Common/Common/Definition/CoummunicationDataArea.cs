namespace Obledex.PLC.Common.Definition
{
    /// <summary>
    /// Area code of a module's memory in the module read and write requests (0x4254, 0x4253).
    /// </summary>
    public enum CoummunicationDataArea
    {
        /// <summary>The control registers that the FROM/TO instructions reach.</summary>
        FromTo = 0x0001
    }
}
