namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 裝置
    /// </summary>
    public class Device
    {
        /// <summary>
        /// 供應商代碼
        /// </summary>
        public ushort VendCode { get; set; }

        /// <summary>
        /// 供應商名字
        /// </summary>
        public string VendName { get; set; }

        /// <summary>
        /// 產品類型
        /// </summary>
        public ushort ProdType { get; set; }

        /// <summary>
        /// 產品類型字串
        /// </summary>
        public string ProdTypeStr { get; set; }

        /// <summary>
        /// 產品代碼
        /// </summary>
        public ushort ProdCode { get; set; }

        /// <summary>
        /// 主要修訂號碼
        /// </summary>
        public byte MajRev { get; set; }

        /// <summary>
        /// 次要修訂號碼
        /// </summary>
        public byte MinRev { get; set; }

        /// <summary>
        /// 產品名字
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// 列表編號
        /// </summary>
        public string Catalog { get; set; }

        /// <summary>
        /// 排除於配接器和機柜連線
        /// </summary>
        public bool ExcludeFromAdapterRackConnection { get; set; }

        /// <summary>
        /// 圖示
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 圖示內容
        /// </summary>
        public string IconContents { get; set; }

        /// <summary>
        /// 裝置狀態組合
        /// </summary>
        public uint DeviceStatusAssembly { get; set; }

        /// <summary>
        /// 裝置狀態組合2
        /// </summary>
        public uint DeviceStatusAssembly2 { get; set; }
    }
}
