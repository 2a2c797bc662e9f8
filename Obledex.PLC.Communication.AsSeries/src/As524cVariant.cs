/*
 * Adapts the AS-series business logic to a model whose only readable and writable parameter area
 * is 0x0100. Each device call follows the same sequence: open the connection if it is closed, set
 * function parameters on the AS or AH packet factory, pack, send and receive, unpack, then decode
 * ResponseBlock.Data. On success the connection is closed unless IsKeepCommunication is set. An
 * empty response, an unpack failure or an exception goes to CommunicationFailedOrCancelled, whose
 * result is returned. Parameter upload and download split an area into chunks bounded by
 * MAX_READ_PARAMETER_WORD_COUNT or MAX_WRITE_PARAMETER_WORD_COUNT, and both filter areas through
 * IsRequiredParamAreaCode. The function-card, data-exchange, remote-I/O, tag and module-enable
 * overrides send nothing and return success or empty results, except GetFunctionCardInfo, which
 * returns false.
 */
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Obledex.PLC.Communication.AsSeries
{
    /// <summary>
    /// AS524C機種，僅能讀寫0x0100區的CPU模組參數，不支援功能卡與資料交換清單等處理，因此訂製本class
    /// </summary>
    public class As524cVariant : AsSeriesBusinessLogic
    {
        #region Constructors

        internal As524cVariant(IConnector connector) : base(connector)
        {
        }

        #endregion

        #region Functions

        /// <summary>
        /// 讀取系統資料
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="asSystemData"></param>
        /// <returns></returns>
        public override bool GetSystemData(short slaveID, out AsSystemData asSystemData)
        {
            // The out object is created before any I/O, so callers get a non-null object even when
            // the method returns a failure result.
            asSystemData = new AsSystemData();

            try
            {
                // Opening only when the connection is closed lets a connection kept open by
                // IsKeepCommunication be reused across calls.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // First exchange: function 4229 on the AS packet factory with no payload. Its
                // reply data is decoded by AsSystemData.Unpack.
                _communication.AsPacketFactory.Set4229FuncParams(slaveID);
                var request = _communication.AsPacketFactory.Pack(null, 0);
                var response = _communication.SendAndReceive(request);
                // The length test runs first, so a zero-length reply is reported with the
                // factory's last error instead of being passed to Unpack.
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                if (!asSystemData.Unpack(_communication.AsPacketFactory.ResponseBlock.Data))
                {
                    return CommunicationFailedOrCancelled(asSystemData.GetLastError());
                }

                // Second exchange goes through the AH packet factory with function 422A, the value
                // 1 and the two-byte payload 0x10, 0x60. Its reply fills only the CPU module
                // version fields.
                _communication.AhPacketFactory.Set422AFuncParams(slaveID, 1);
                request = _communication.AhPacketFactory.Pack(new byte[] { 0x10, 0x60 }, 2);
                response = _communication.SendAndReceive(request);
                if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                // The version is filled in only when at least 6 bytes came back: the first 2 are
                // skipped and the next 4 are read. With fewer bytes the version fields keep their
                // defaults and the method still returns true.
                if (_communication.AhPacketFactory.ResponseBlock.Data.Length >= 6)
                {
                    using (var ms = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data.Skip(2).ToArray()))
                    {
                        using (var br = new BinaryReader(ms))
                        {
                            // BinaryReader reads the four bytes as a little-endian UInt32, and
                            // that value passes through ReverseBytes before it is stored.
                            asSystemData.CPUModuleVerBcd = br.ReadUInt32().ReverseBytes();
                        }
                    }
                    // The mask keeps bits 12 to 27 and the shift moves them down into a 16-bit
                    // value. For example, 0x01234567 & 0x0FFFF000 = 0x01234000, and shifting right
                    // by 12 gives 0x1234.
                    asSystemData.CPUModuleVer = (ushort)((asSystemData.CPUModuleVerBcd & 0x0FFFF000) >> 12);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Open, the send or the decoding produce the same failure result
                // as protocol errors, with the exception message as the error text.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // This close step runs only on the success path, because every failure path has
            // already returned.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }
        /// <summary>
        /// 讀取標籤名稱
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="labelName"></param>
        /// <returns></returns>
        public override bool GetLabelName(short slaveId, ParamLabelName asStructure, out string labelName)
        {
            // Set before any I/O, so a failed call returns an empty label.
            labelName = string.Empty;

            try
            {
                var param = asStructure.Param;
                // Of the label structure, only ValueParam.Size is used below, as the count for the
                // read.
                var valueParam = asStructure.ValueParam;

                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Function 4221 reads area 0x0100 starting at address 0x0000, with
                // (int)valueParam.Size as the count. This is the same read function the parameter
                // upload uses.
                _communication.AhPacketFactory.Set4221FuncParams(slaveId, 0x0100, 0x0000, (int)valueParam.Size);
                var request = _communication.AhPacketFactory.Pack(null, 0);
                var response = _communication.SendAndReceive(request);
                if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                // The reply bytes are decoded as UTF-16 little-endian (Encoding.Unicode) and then
                // passed through RemoveNonPrintableCharacter.
                labelName = Encoding.Unicode.GetString(_communication.AhPacketFactory.ResponseBlock.Data).RemoveNonPrintableCharacter();
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }
        /// <summary>
        /// 透過模組ID, 模組子ID讀模組版本資訊
        /// </summary>
        /// <param name="slaveID">AH機種 = 0~32, AS機種 = 0</param>
        /// <param name="BID">模組ID</param>
        /// <param name="SID">模組子ID</param>
        /// <param name="asModuleInfo">模組資訊</param>
        /// <returns></returns>
        public override bool GetModuleInformation(short slaveID, int BID, int SID, out AsStructureVersionInfo asModuleInfo)
        {
            // Created before any I/O so the out value is never null. Both failure paths below call
            // ResetVersion on it before returning.
            asModuleInfo = new AsStructureVersionInfo();

            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Function 4254 on the AS factory carries BID, SID and the fixed values 16, 0 and
                // 28. The reply is parsed by fixed byte offsets below.
                _communication.AsPacketFactory.Set4254FuncParams(slaveID, BID, SID, 16, 0, 28);
                var request = _communication.AsPacketFactory.Pack(null, 0);
                var response = _communication.SendAndReceive(request);
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    asModuleInfo.ResetVersion();
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                // Offsets read from the reply: bytes 0 to 7 are the firmware version, 19 to 38 the
                // serial number and 39 to 55 the MAC address text. Bytes 8 to 18 are not read. A
                // reply shorter than 56 bytes makes GetString throw, and the catch turns that into
                // a failure.
                asModuleInfo.FirmwareVersion = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 0, 8);
                // The hardware version is not requested from the device; a fixed dashed string is
                // stored instead.
                asModuleInfo.HardwareVersion = "-- . -- . -- . --";
                asModuleInfo.SerialNumber = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 19, 20).RemoveNonPrintableCharacter();
                asModuleInfo.MacAddress = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 39, 17);
            }
            catch (Exception ex)
            {
                asModuleInfo.ResetVersion();
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }
        /// <summary>
        /// 透過模組ID，模組子ID讀功能卡資訊
        /// </summary>
        /// <param name="slaveID">AH機種 = 0~32, AS機種 = 0</param>
        /// <param name="BID">模組ID</param>
        /// <param name="SID">模組子ID</param>
        /// <param name="asStructureScanFunctionCard">功能卡掃描資訊</param>
        /// <returns></returns>
        public override bool GetFunctionCardInfo(short slaveID, int BID, int SID, out AsStructureScanFunctionCard asStructureScanFunctionCard)
        {
            // Returns false without any device exchange. The caller receives a freshly
            // constructed, unfilled object.
            asStructureScanFunctionCard = new AsStructureScanFunctionCard();

            return false;
        }
        /// <summary>
        /// 透過遠端組態資訊(遠端I/O的組態方式)分配遠端I/O
        /// 該機種無此處理。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="configurationWay"></param>
        /// <returns></returns>
        protected override bool GetRemoteIoConfigurationWay(short slaveId, out ushort configurationWay)
        {
            // Reports configuration way 0 and success without contacting the device.
            configurationWay = 0;
            return true;
        }
        /// <summary>
        /// (當操作是upload all)上傳CPU模組參數(可透過屬性)
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="asSeriesUploadInfo"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool UploadCpuParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // The slot info and its list are created only when missing. Results are therefore
            // appended to any list already present rather than replacing it.
            if (asSeriesUploadInfo.CpuSlotInfo == null)
            {
                asSeriesUploadInfo.CpuSlotInfo = new AsSeriesSlotInfo();
            }
            if (asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList == null)
            {
                asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList = new List<ParameterInfo>();
            }
            foreach (var Param_RW in asStructure.ParamRWList)
            {
                // AreaCode is parsed as hexadecimal text, so "0100" becomes 0x0100, the only value
                // IsRequiredParamAreaCode accepts. Convert.ToUInt16 throws on text that is not
                // valid hex or exceeds 0xFFFF.
                var areaCode = Convert.ToUInt16(Param_RW.AreaCode, 16);
                if (IsRequiredParamAreaCode(areaCode))
                {
                    // ParamNo is split into the parameter numbers for this area. An empty list
                    // skips the area entirely.
                    var ParamNoList = Param_RW.ParamNo.SplitParamNoToList();
                    if (ParamNoList.Count > 0)
                    {
                        // The total word size is computed only from DdfParameterValueList entries
                        // whose Param_N appears in ParamNoList.
                        UInt32 wordSizeOfTotalParameters = ParameterOperator.GetWordSizeOfTotalParameters(
                            asStructure.DdfParameterValueList.Where(x => ParamNoList.Any(y => y == x.Param_N)));

                        // Built for one area and added to ParameterInfoList only after every chunk
                        // has been read. A failure partway through returns without adding it.
                        ParameterInfo parameterInfo = new ParameterInfo
                        {
                            AreaCode = areaCode,
                            WordCount = (ushort)wordSizeOfTotalParameters,
                            DataList = new List<ushort>()
                        };

                        //分解drdAddr~drdAddr + byteCount = drdAddr + wordCount *2參數存取成功的更新狀態
                        int times = ((int)wordSizeOfTotalParameters + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;
                        // The chunk count above is a ceiling division. If
                        // MAX_READ_PARAMETER_WORD_COUNT were 100, a total of 250 words gives 3
                        // chunks, read at offsets 0, 100 and 200 with counts 100, 100 and 50. A
                        // total of 0 gives no reads and an empty DataList.
                        for (int t = 0; t < times; t++)
                        {
                            // Read offsets start at 0 within the area. The download path starts at
                            // BeginAddr instead.
                            int drdAddr = t * MAX_READ_PARAMETER_WORD_COUNT;
                            int wordCount = MAX_READ_PARAMETER_WORD_COUNT;
                            if (t == times - 1)
                            {
                                // The last chunk takes the remainder, so the chunk counts add up
                                // to exactly the total.
                                wordCount = ((int)wordSizeOfTotalParameters) - (t * MAX_READ_PARAMETER_WORD_COUNT);
                            }

                            _communication.AhPacketFactory.Set4221FuncParams(slaveId, parameterInfo.AreaCode, drdAddr, wordCount);
                            var request = _communication.AhPacketFactory.Pack(null, 0);
                            var response = _communication.SendAndReceive(request);
                            if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                            {
                                return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                            }
                            // The requested count is compared with the factory's
                            // RequestBlock.WordCount after this exchange. A mismatch aborts the
                            // whole upload.
                            if (wordCount != _communication.AhPacketFactory.RequestBlock.WordCount)
                            {
                                return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                            }

                            // 將參數資料存到Data Block
                            if (_communication.AhPacketFactory.RequestBlock.WordCount > 0)
                            {
                                // Each word is read little-endian and byte-reversed before it is
                                // appended. Words from successive chunks land in DataList in
                                // address order.
                                using (var ms = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                {
                                    using (var br = new BinaryReader(ms))
                                    {
                                        for (int i = 0; i < wordCount; i++)
                                        {
                                            parameterInfo.DataList.Add(br.ReadUInt16().ReverseBytes());
                                        }
                                    }
                                }
                            }
                        }

                        asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(parameterInfo);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// (當操作是DownLoad All 或 CPU模組Download)下載CPU模組參數
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesDownloadInfo"></param>
        /// <param name="refAccessCode"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // The access code is kept in a local copy. It is written back to refAccessCode each
            // time it is refreshed, so the caller ends up with the latest code.
            ushort AccessCode = (ushort)refAccessCode.Value;
            int retryCount = 0;

            // Only entries marked IsDownload in area 0x0100 are written; every other entry is
            // skipped.
            foreach (var parameterInfo in asSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
            {
                if (parameterInfo.IsDownload && IsRequiredParamAreaCode(parameterInfo.AreaCode))
                {
                    //分解表示drdAddr~drdAddr + byteCount = drdAddr + wordCount *2參數存取成功的更新狀態
                    int times = (parameterInfo.WordCount + MAX_WRITE_PARAMETER_WORD_COUNT - 1) / MAX_WRITE_PARAMETER_WORD_COUNT;
                    // Uses the same ceiling-division chunking as the upload, but offsets start at
                    // BeginAddr. If MAX_WRITE_PARAMETER_WORD_COUNT were 50, BeginAddr 10 and
                    // WordCount 120, the writes go to 10, 60 and 110 with 50, 50 and 20 words.
                    for (int t = 0; t < times; t++)
                    {
                        // Cancellation is checked before each chunk. Chunks already sent are not
                        // rolled back.
                        if (isTaskCanceled.Value)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }

                        int wrtAddr = (int)parameterInfo.BeginAddr + t * MAX_WRITE_PARAMETER_WORD_COUNT;
                        int wordCount = MAX_WRITE_PARAMETER_WORD_COUNT;
                        if (t == times - 1)
                        {
                            wordCount = parameterInfo.WordCount - t * MAX_WRITE_PARAMETER_WORD_COUNT;
                        }

                        byte[] data = null;
                        int byteLength = 0;
                        using (var ms = new MemoryStream())
                        {
                            using (var bw = new BinaryWriter(ms))
                            {
                                for (int iDataList = 0; iDataList < wordCount; iDataList++)
                                {
                                    // i indexes the whole DataList, so DataList must hold at least
                                    // WordCount entries or the List indexer throws.
                                    var i = t * MAX_WRITE_PARAMETER_WORD_COUNT + iDataList;
                                    // Each word is byte-reversed before BinaryWriter writes it
                                    // little-endian. This mirrors the reversal the upload applies
                                    // when reading.
                                    bw.Write(parameterInfo.DataList[i].ReverseBytes());
                                }
                                data = ms.ToArray();
                                byteLength = data.Length;
                            }
                        }

                        // The retry counter is reset for every chunk, so the retry limit applies
                        // to each chunk separately.
                        retryCount = 0;
                        while (true)
                        {
                            _communication.AhPacketFactory.Set4222FuncParams(slaveId, AccessCode, parameterInfo.AreaCode, wrtAddr, wordCount);
                            var request = _communication.AhPacketFactory.Pack(data, byteLength);
                            var response = _communication.SendAndReceive(request);
                            // An empty response fails at once and is never retried.
                            if (response.Length == 0)
                            {
                                return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                            }

                            if (!_communication.AhPacketFactory.Unpack(response))
                            {
                                // Only a reply with function 0xC222 and exception 0x7203 is
                                // retried: a new access code is fetched with GetAccessCode and the
                                // same chunk is resent. Any other unpack failure ends the
                                // download.
                                if (_communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 && _communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                                {
                                    // If MAX_RETRY_COUNT were 3, the chunk is sent at most four
                                    // times, and a fourth such reply fails the download.
                                    if (retryCount >= MAX_RETRY_COUNT)
                                    {
                                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                                    }

                                    // If fetching a new code fails, the method returns false
                                    // directly without calling CommunicationFailedOrCancelled.
                                    if (!GetAccessCode(slaveId, out AccessCode))
                                    {
                                        return false;
                                    }
                                    refAccessCode.Value = AccessCode;
                                    retryCount++;
                                }
                                else
                                {
                                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                                }
                            }
                            else
                            {
                                // A successful unpack leaves the retry loop and moves on to the
                                // next chunk.
                                break;
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// (當操作是upload all)上傳CPU模組資料交換清單
        /// 該機種無此處理。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="asSeriesUploadInfo"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool UploadCpuDataExchangeList(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // Reports success without any device exchange.
            return true;
        }
        /// <summary>
        /// (當操作是DownLoad All 或 CPU模組Download)下載CPU模組資料交換清單
        /// 該機種無此處理。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesDownloadInfo"></param>
        /// <param name="refAccessCode"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool DownloadCpuDataExchangeList(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // Reports success without writing anything.
            return true;
        }
        /// <summary>
        /// (當操作是upload all)上傳I/O分配設置的模組啟用
        /// 該機種無此處理。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="enables"></param>
        /// <returns></returns>
        protected override bool UploadModuleEnablesOfIoAllocationSetting(short slaveId, out bool[] enables)
        {
            // Returns MAX_MODULE_QUANTITY_ON_CPU_GROUP entries, all false. The loop sets the same
            // false values that new bool[] already holds.
            enables = new bool[MAX_MODULE_QUANTITY_ON_CPU_GROUP];

            for (int index = 0; index < enables.Length; ++index)
            {
                enables[index] = false;
            }

            return true;
        }

        protected override bool UploadTagRawData(short slaveId, out byte[] tagRawData, ReferenceBool isTaskCanceled)
        {
            // Returns an empty, non-null array and success without reading from the device.
            tagRawData = new byte[0];
            return true;
        }

        /// <summary>
        /// (當操作是DownLoad All 或 CPU模組Download)下載CPU模組I/O分配設置的模組啟用
        /// 該機種無此處理。
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="moduleEnable"></param>
        /// <returns></returns>
        protected override bool DownloadModuleEnablesOfIoAllocationSetting(short slaveId, AsSeriesModuleEnable moduleEnable)
        {
            // Accepts the module-enable data and reports success without writing it.
            return true;
        }
        protected override bool DownloadTagRawData(short slaveId, ReferenceInt accessCode, byte[] tagRawData, ReferenceBool isTaskCanceled)
        {
            // Accepts the tag data and access code and reports success without sending anything.
            return true;
        }

        /// <summary>
        /// 掃描功能卡，該機種無此處理，僅回報進度
        /// </summary>
        /// <param name="slaveId">AH機種 = 0~32, AS機種 = 0</param>
        /// <param name="asSeriesScanInfo">掃描資訊，同時是上傳資訊，下載資訊</param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="ProgressNotify"></param>
        /// <returns></returns>
        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> ProgressNotify)
        {
            // Only reports progress 45; a null callback is skipped.
            ProgressNotify?.Invoke(45);
            return true;
        }
        protected override bool ScanRtuWorkingMode(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> ProgressNotify)
        {
            // Only reports progress 50 and success; a null callback is skipped.
            ProgressNotify?.Invoke(50);
            return true;
        }

        #endregion

        #region Tools

        /// <summary>
        /// 取得AS524C機種所支援的參數區域列舉代碼，該機種只能讀寫0x0100區的參數
        /// <para>0x0100 - CPU模組參數</para>
        /// </summary>
        /// <param name="areaCode">參數區域列舉代碼</param>
        /// <returns></returns>
        private static bool IsRequiredParamAreaCode(ushort areaCode) => areaCode == 0x0100;
        #endregion
    }
}
