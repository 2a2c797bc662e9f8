namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    /// <summary>
    ///     設備資訊
    /// </summary>
    public sealed class HardwareDeviceItem
    {
        /// <summary>
        ///     取得或設定 屬性內容
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     取得或設定 屬性名稱
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        ///     取得或設定 软件
        /// </summary>
        public string Software { get; set; }

        /// <summary>
        ///     取得或設定 设备位置等级数
        /// </summary>
        public int RackNo { get; set; }

        /// <summary>
        ///     取得或設定 设备位置插槽数
        /// </summary>
        public int SlotNo { get; set; }

        /// <summary>
        ///     取得或設定 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        ///     取得或設定 输入/输出类型
        /// </summary>
        public string IoType { get; set; }
    }
}
