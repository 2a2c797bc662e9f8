namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;

    /// <summary>
    ///     设备资讯
    /// </summary>
    public sealed class HardwareDevice
    {
        /// <summary>
        /// Count is not tied to ItemList.Count. It starts at 0 alongside the empty list, and
        /// callers must keep it updated.
        /// </summary>
        public HardwareDevice()
        {
            ItemList = new List<HardwareDeviceItem>();
            Count    = 0;
        }

        /// <summary>
        ///     取得或設定 设备资讯清单
        /// </summary>
        public List<HardwareDeviceItem> ItemList { get; set; }

        /// <summary>
        ///     取得或設定 设备数量
        /// </summary>
        public int Count { get; set; }
    }
}
