namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// EDS資訊
    /// </summary>
    public class EdsInfoNew
    {
        /// <summary>
        /// Holds the file section; every section property starts null and stays null until a reader
        /// assigns it, so callers must check each one before use.
        /// </summary>
        public File File { get; set; }

        /// <summary>
        /// 裝置
        /// </summary>
        public Device Device { get; set; }

        /// <summary>
        /// 裝置類別
        /// </summary>
        public DeviceClassification DeviceClassification { get; set; }

        /// <summary>
        /// 參數
        /// </summary>
        public Params Params { get; set; }

        /// <summary>
        /// 群
        /// </summary>
        public Groups Groups { get; set; }

        /// <summary>
        /// 容量
        /// </summary>
        public Capacity Capacity { get; set; }

        /// <summary>
        /// 組合物件
        /// </summary>
        public Assembly Assembly { get; set; }

        /// <summary>
        /// 連線管理者
        /// </summary>
        public ConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// DLR物件類別
        /// </summary>
        public DlrClass DlrClass { get; set; }

        /// <summary>
        /// 乙太網連接物件類別
        /// </summary>
        public EthernetLinkClass EthernetLinkClass { get; set; }

        /// <summary>
        /// 模組
        /// </summary>
        public Modular Modular { get; set; }

        /// <summary>
        /// 埠
        /// </summary>
        public Port Port { get; set; }

        /// <summary>
        /// TCP/IP物件類別
        /// </summary>
        public TcpIpInterfaceClass TcpIpInterfaceClass { get; set; }
    }
}
