namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// DLR物件類別
    /// </summary>
    public class DlrClass : CommonObjectClassEntry
    {
        /// <summary>
        /// 是否支援環狀監督
        /// </summary>
        public bool RingSupervisorCapable { get; set; }

        /// <summary>
        /// 是否支援冗餘閘道
        /// </summary>
        public bool RedundantGatewayCapable { get; set; }
    }
}
