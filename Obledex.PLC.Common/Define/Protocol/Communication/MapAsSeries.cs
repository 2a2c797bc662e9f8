using System;
using System.Linq;

namespace Obledex.PLC.Define.Protocol.Communication
{
    /// <summary>
    /// What the machine codes of AS modules say about them.
    /// </summary>
    public static class MapAsSeries
    {
        /// <summary>Modules that hold a function card box (AS00SCM-A).</summary>
        private static readonly ushort[] FunctionCardBoxModuleIds = { 0x4A01 };

        /// <summary>Whether a module (hex code, such as "4A01") holds a function card box.</summary>
        public static bool IsModuleIdSupportFunctionCardBox(string moduleId)
        {
            return FunctionCardBoxModuleIds.Contains(Convert.ToUInt16(moduleId, 16));
        }
    }
}
