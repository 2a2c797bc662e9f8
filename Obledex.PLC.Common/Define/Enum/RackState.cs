namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// State of a rack: local or remote, found or lost by a scan, and its part in a cut or copy.
    /// Spellings of one state from other versions are aliases.
    /// </summary>
    public enum RackState
    {
        None,
        Local,
        Remote,
        OK,
        RackOK = OK,
        Lost,
        Cutting,
        DefaultModuleCut,
        CopyCutSource
    }
}
