using System.Collections.Generic;
using static Obledex.PLC.Network.ProjectConverter.HWCONFIG.ParameterRW.ParameterInfo;

namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG.ParameterRW
{
    /// <summary>
    /// AS設備參數資訊。
    /// </summary>
    public sealed class AsParameterInfo
    {
        #region 屬性

        /// <summary>
        /// DeviceName。
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Version。
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 參數列表。
        /// </summary>
        public List<ParameterFileInformation> ParameterList { get; set; }
        #endregion        
    }
}
