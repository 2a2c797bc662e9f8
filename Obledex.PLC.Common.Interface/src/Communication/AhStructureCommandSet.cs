namespace Obledex.PLC.Common.Interface.Communication
{
    using DeviceBase;
    using DescriptionFile;
    using Define.Enum;

    /// <summary>
    ///     (用於溝通協通之結構)讀取模組裝置 所需的資料 和檢查裝置是否版本相符作為回傳資訊之結構
    /// </summary>
    public class AhStructureGetDeviceDataAndCheck
    {
        /// <summary>
        ///     初始化 <see cref="AhStructureGetDeviceDataAndCheck" /> class
        /// </summary>
        /// <param name="cpuCode">
        ///     cpu 代碼
        /// </param>
        /// <param name="productInfoName">
        ///     ProductInfoName 產品名稱
        /// </param>
        /// <param name="currentDdfVersion">
        ///     CurrentDdfVersion 目前 ddf 的版本
        /// </param>
        /// <param name="configuredCpuLabelName">
        ///     ConfiguredCpuLabelName   目前維護中CPU裝置上標註的名稱
        /// </param>
        /// <param name="plcLabelParamN">
        ///     plc label param n
        /// </param>
        /// <param name="param">
        ///     IParameterInfo
        /// </param>
        /// <param name="valueParam">
        ///     IDdfParameterValue
        /// </param>
        public AhStructureGetDeviceDataAndCheck(string               cpuCode,
                                              string               productInfoName,
                                              string               currentDdfVersion,
                                              string               configuredCpuLabelName,
                                              int                  plcLabelParamN, 
                                              IParameterInfo       param,
                                              IDdfParameterValue   valueParam)
        {
            CpuCode                 = cpuCode;
            ProductInfoName         = productInfoName;
            CurrentDdfVersion       = currentDdfVersion;
            ConfiguredCpuLabelName  = configuredCpuLabelName;
            // The three label arguments are wrapped in a new ParamLabelName, and the parameter
            // objects are stored by reference.
            AhStructureGetLabelName       = new ParamLabelName(plcLabelParamN, param, valueParam);
        }

        /// <summary>
        ///     取得或設定 cpu 代碼
        /// </summary>
        public string CpuCode { get; set; }

        /// <summary>
        ///     取得或設定 ProductInfoName 產品名稱
        /// </summary>
        public string ProductInfoName { get; set; }

        /// <summary>
        ///     取得或設定 CurrentDdfVersion 目前 ddf 的版本
        /// </summary>
        public string CurrentDdfVersion { get; set; }

        /// <summary>
        ///     取得或設定 ConfiguredCpuLabelName   目前維護中CPU裝置上標註的名稱
        /// </summary>
        public string ConfiguredCpuLabelName { get; set; }

        /// <summary>
        ///     取得或設定 AhStructureGetLabelName
        /// </summary>
        public ParamLabelName AhStructureGetLabelName { get; set; }
    }

    /// <summary>
    ///     (用於溝通協通之結構)下載資訊和使用者程式到裝置
    /// </summary>
    public class AhStructureDownload : AhStructureGetDeviceDataAndCheck
    {
        /// <summary>
        ///     初始化 <see cref="AhStructureDownload" /> class
        /// </summary>
        /// <param name="cpuCode">
        ///     cpu 代碼
        /// </param>
        /// <param name="productInfoName">
        ///     ProductInfoName 產品名稱
        /// </param>
        /// <param name="currentDdfVersion">
        ///     CurrentDdfVersion 目前 ddf 的版本
        /// </param>
        /// <param name="configuredCpuLabelName">
        ///     ConfiguredCpuLabelName   目前維護中CPU裝置上標註的名稱
        /// </param>
        /// <param name="plcLabelParamN">
        ///     plc label param n
        /// </param>
        /// <param name="param">
        ///     IParameterInfo
        /// </param>
        /// <param name="valueParam">
        ///     IDdfParameterValue
        /// </param>
        /// <param name="isRedundant">
        ///     是不是備援的
        /// </param>
        public AhStructureDownload(string               cpuCode,
                                 string                 productInfoName,
                                 string                 currentDdfVersion,
                                 string                 configuredCpuLabelName,
                                 int                    plcLabelParamN,
                                 IParameterInfo         param,
                                 IDdfParameterValue     valueParam,
                                 bool                   isRedundant)
            : base(cpuCode, productInfoName, currentDdfVersion, configuredCpuLabelName, plcLabelParamN, param, valueParam)
        {
            // The base constructor has already filled the CPU, DDF and label fields.
            IsRedundant = isRedundant;
        }
        
        /// <summary>
        ///     取得或設定 是不是備援的
        /// </summary>
        public bool IsRedundant { get; set; }
    }

    /// <summary>
    ///     (用於溝通協通之結構)讀取模組裝置指定模組運作狀態所需的資訊結構
    /// </summary>
    public class AhStructureModuleStatus
    {
        /// <summary>
        ///     初始化 <see cref="AhStructureModuleStatus"/> class
        /// </summary>
        /// <param name="inputDataType">
        ///     模組接收資料類型
        /// </param>
        /// <param name="inputBeginAddress">
        ///     模組接收起始位址
        /// </param>
        /// <param name="inputLength">
        ///     模組接收長度
        /// </param>
        /// <param name="outputDataType">
        ///     模組發送資料類型
        /// </param>
        /// <param name="outputBeginAddress">
        ///     模組發送起始位址
        /// </param>
        /// <param name="outputLength">
        ///     模組發送長度
        /// </param>
        public AhStructureModuleStatus(DataType     inputDataType,
                                     uint           inputBeginAddress,
                                     ushort         inputLength,
                                     DataType       outputDataType,
                                     uint           outputBeginAddress,
                                     ushort         outputLength)
        {
            // Lengths are ushort, so each direction is limited to 65535 units.
            InputDataType      = inputDataType;
            InputBeginAddress  = inputBeginAddress;
            InputLength        = inputLength;
            OutputDataType     = outputDataType;
            OutputBeginAddress = outputBeginAddress;
            OutputLength       = outputLength;
        }

        /// <summary>
        ///     取得或設定 模組接收資料類型
        /// </summary>
        public DataType InputDataType { get; set; }

        /// <summary>
        ///     取得或設定 模組接收起始位址
        /// </summary>
        public uint InputBeginAddress { get; set; }

        /// <summary>
        ///     取得或設定 模組接收長度
        /// </summary>
        public ushort InputLength { get; set; }

        /// <summary>
        ///     取得或設定 模組發送資料類型
        /// </summary>
        public DataType OutputDataType { get; set; }

        /// <summary>
        ///     取得或設定 模組發送起始位址
        /// </summary>
        public uint OutputBeginAddress { get; set; }

        /// <summary>
        ///     取得或設定 模組發送長度
        /// </summary>
        public ushort OutputLength { get; set; }
    }
}
