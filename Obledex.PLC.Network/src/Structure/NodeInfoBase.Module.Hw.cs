/*
 * Base hooks for compiling the node's hardware configuration and data exchange table and for
 * detecting forced devices; here they do no work and only return OK or false, and node types
 * override them.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    internal abstract partial class NodeInfoBase
    {
        #region Method
        /// <summary>
        /// ResetDeviceRangeStartValue and Compile call this, so an override runs after each range
        /// reset.
        /// </summary>
        public virtual MyResult CompileHardwareConfiguration()
        {
            return MyResult.OK();
        }

        public virtual MyResult CompileDataExchangeTable()
        {
            return MyResult.OK();
        }

        /// <summary>
        /// 檢查是否有強制模組
        /// </summary>
        public virtual bool ExistedForceDevice()
        {
            return false;
        }
        #endregion
    }
}
