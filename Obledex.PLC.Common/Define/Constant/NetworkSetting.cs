using System;

namespace Obledex.PLC.Define.Constant
{
    /// <summary>
    /// Values that mark a project tree node or a node id as none.
    /// </summary>
    public static class NetworkSetting
    {
        public const int InvalidNodeID = -1;

        public static readonly Guid InvalidNodeGUID = Guid.Empty;
    }
}
