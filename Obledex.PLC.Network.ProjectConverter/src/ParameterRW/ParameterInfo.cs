namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG.ParameterRW
{
    /// <summary>
    /// 參數檔資訊定義。
    /// </summary>
    public static class ParameterInfo
    {
        /// <summary>
        /// 參數檔中的一列參數: ParamN, Description, Address, Value。
        /// </summary>
        public sealed class ParameterFileInformation
        {
            #region 屬性

            /// <summary>
            /// 參數編號。
            /// </summary>
            public ushort ParamN { get; set; }

            /// <summary>
            /// 參數說明。
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// 參數位址。
            /// </summary>
            public string Address { get; set; }

            /// <summary>
            /// 參數值。
            /// </summary>
            public string Value { get; set; }
            #endregion
        }
    }
}
