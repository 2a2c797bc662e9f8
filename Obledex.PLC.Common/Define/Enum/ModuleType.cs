namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of a module in a node.
    /// </summary>
    public enum ModuleType
    {
        Unknown
    }
}
