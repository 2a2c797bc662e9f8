namespace Obledex.PLC.Common.Interface.Communication
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Utility.Extension;
    using Logger;
    using DeviceBase;
    using DescriptionFile;
    using Define.Enum;

    /// <summary>
    ///     (用於溝通協通之結構)讀取模組裝置 所需的資料 和檢查裝置是否版本相符作為回傳資訊之結構
    /// </summary>
    public class AsStructureGetDeviceDataAndCheck
    {
        /// <summary>
        ///     初始化 <see cref="AsStructureGetDeviceDataAndCheck" /> class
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
        public AsStructureGetDeviceDataAndCheck(string               cpuCode,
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
            AsStructureGetLabelName       = new ParamLabelName(plcLabelParamN, param, valueParam);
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
        ///     取得或設定 AsStructureGetLabelName
        /// </summary>
        public ParamLabelName AsStructureGetLabelName { get; set; }
    }

    /// <summary>
    ///     (用於溝通協通之結構)查詢卡(Function Card)
    /// </summary>
    public class AsStructureScanFunctionCard
    {
        /// <summary>
        ///     初始化 <see cref="AsStructureScanFunctionCard" /> class
        /// </summary>
        public AsStructureScanFunctionCard()
        {
            CardSlotAmount = 0;
            AsStructureScanFunctionCardInfoList = new List<AsStructureScanFunctionCardInfo>();
        }

        /// <summary>
        ///     取得卡槽數量
        /// </summary>
        public ushort CardSlotAmount { get; private set; }

        /// <summary>
        ///     取得卡槽 卡片清單
        /// </summary>
        public IEnumerable<AsStructureScanFunctionCardInfo> AsStructureScanFunctionCardInfoList { get; private set; }

        /// <summary>
        ///     解開掃描後的檔案
        /// </summary>
        /// <param name="dataArray">
        ///     中的檔案
        /// </param>
        /// <returns>
        ///     解開結果，若為 true 則解開成功， false 則解開失敗
        /// </returns>
        public bool Unpack(byte[] dataArray)
        {
            // The data format is a 2-byte slot count followed by 4 bytes per card. For example, 3
            // cards take 2 + 3 * 4 = 14 bytes. A null array, or one too short for the count or any
            // card, throws inside this block, and the method logs the error and returns false.
            try
            {
                var cardList = new List<AsStructureScanFunctionCardInfo>();

                using (var memoryStream = new MemoryStream(dataArray))
                {
                    using (var reader = new BinaryReader(memoryStream))
                    {
                        // CardSlotAmount is assigned before the cards are read. If parsing fails,
                        // it holds the new count while the card list keeps its previous contents.
                        CardSlotAmount = IntExtension.ReverseBytes(reader.ReadUInt16());
                        for (var i = 0; i < CardSlotAmount; i++)
                        {
                            // ReadBytes returns fewer than 4 bytes at the end of the stream. The
                            // card constructor then throws, and the catch block handles it.
                            var card = new AsStructureScanFunctionCardInfo(reader.ReadBytes(4));
                            cardList.Add(card);
                        }
                    }
                }

                // The list is replaced only after every card has been read, so a failed parse
                // never exposes a partial list.
                AsStructureScanFunctionCardInfoList = cardList;
            }
            catch (Exception exception)
            {
                Log.Write(Level.Error, exception.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        ///     (用於溝通協通之結構)查詢卡(Function Card) 卡片資訊
        /// </summary>
        public class AsStructureScanFunctionCardInfo
        {
            /// <summary>
            ///     初始化 <see cref="AsStructureScanFunctionCardInfo" /> class
            /// </summary>
            /// <param name="dataArray">
            ///     檔案內容
            /// </param>
            public AsStructureScanFunctionCardInfo(byte[] dataArray)
            {
                using (var memoryStream = new MemoryStream(dataArray))
                {
                    using (var reader    = new BinaryReader(memoryStream))
                    {
                        // Each value passes through ReverseBytes after BinaryReader's
                        // little-endian read, in the same way as the slot count in Unpack.
                        ProductCode     = IntExtension.ReverseBytes(reader.ReadUInt16());
                        FirmwareVersion = IntExtension.ReverseBytes(reader.ReadUInt16());
                    }
                }
            }

            /// <summary>
            ///     取得 ProductCode
            /// </summary>
            public ushort ProductCode { get; }

            /// <summary>
            ///     取得 FirmwareVersion
            /// </summary>
            public ushort FirmwareVersion { get; }
        }
    }

    /// <summary>
    ///     (用於溝通協通之結構)設定下載至裝置參數那項資料有更改，也需要透過此結構轉送出去。
    /// </summary>
    public class ParamLabelName
    {
        /// <summary>
        /// The parameter objects are stored by reference, so changes made through Param or
        /// ValueParam are seen by every holder.
        /// </summary>
        public ParamLabelName(int                 plcLabelParamN,          IParameterInfo    param,
                              IDdfParameterValue  valueParam)
        {
            PlcLabelParamN = plcLabelParamN;
            Param          = param;
            ValueParam     = valueParam;
        }
        
        /// <summary>
        ///     取得或設定 plc_label 的參數代碼
        /// </summary>
        public int PlcLabelParamN { get; set; }

        /// <summary>
        ///     取得或設定 IParameterInfo
        /// </summary>
        public IParameterInfo Param { get; set; }

        /// <summary>
        ///     取得或設定 IDdfParameterValue
        /// </summary>
        public IDdfParameterValue ValueParam { get; set; }
    }

    /// <summary>
    ///     (用於溝通協通之結構)使用下載使用者程式溝通流程-ModuleStatus-AH500
    /// </summary>
    public class AsStructureModuleStatus
    {
        /// <summary>
        ///     初始化 <see cref="AsStructureModuleStatus"/> class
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
        public AsStructureModuleStatus(DataType     inputDataType,
                                     uint           inputBeginAddress,
                                     ushort         inputLength,
                                     DataType       outputDataType,
                                     uint           outputBeginAddress,
                                     ushort         outputLength)
        {
            // This is built the same way as AhStructureModuleStatus, and lengths are limited to
            // ushort.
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

    /// <summary>
    ///     (用於溝通協通之結構)查詢 裝置和功能卡 和 讀取功能卡參數和韌體版本 所需的資料和作為回傳資訊的結構
    /// </summary>
    public class AsStructureScan : AsStructureGetDeviceDataAndCheck
    {
        /// <summary>
        ///     初始化 <see cref="AsStructureScan" /> class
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
        /// <param name="functionCardBoxType">
        ///     FunctionCardBoxType
        /// </param>
        public AsStructureScan(string               cpuCode,
                             string                 productInfoName,
                             string                 currentDdfVersion,
                             string                 configuredCpuLabelName,
                             int                    plcLabelParamN,
                             IParameterInfo         param,
                             IDdfParameterValue     valueParam,
                             FunctionCardBoxType    functionCardBoxType)
            : base(cpuCode, productInfoName, currentDdfVersion, configuredCpuLabelName, plcLabelParamN, param, valueParam)
        {
            // The base constructor has already built the label data from the shared arguments.
            FunctionCardBoxType = functionCardBoxType;
        }

        /// <summary>
        ///     取得或設定 FunctionCardBoxType
        /// </summary>
        public FunctionCardBoxType FunctionCardBoxType { get; set; }
    }
}
