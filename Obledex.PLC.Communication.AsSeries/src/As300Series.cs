using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.IO;
using System.Linq;

namespace Obledex.PLC.Communication.AsSeries
{
    /// <summary>
    /// Overrides the AsSeriesBusinessLogic hooks with AS300 request sequences. Every method works
    /// through the same _communication object and its packet factories, and each one reads the
    /// ResponseBlock left by its own latest Unpack. Calls on one instance therefore must not
    /// interleave.
    /// </summary>
    internal class As300Series : AsSeriesBusinessLogic
    {
        internal As300Series(Common.Communication.Connector.IConnector connector) : base(connector)
        {}

        /// <summary>
        /// Sends the request built by Set4229FuncParams and lets AsSystemData.Unpack parse the
        /// reply data. asSystemData is assigned before anything else, so the caller gets an empty
        /// object rather than null when the call fails.
        /// </summary>
        public override bool GetSystemData(short slaveID, out AsSystemData asSystemData)
        {
            asSystemData = new AsSystemData();
            try
            {
                // Opens only when not already connected, so consecutive calls made while
                // IsKeepCommunication is set reuse one connection.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Set…FuncParams stores the request in the factory and Pack must follow it. Unpack
                // must succeed before ResponseBlock is read, because the block reflects the latest
                // Unpack.
                _communication.AsPacketFactory.Set4229FuncParams(slaveID);
                byte[] packReceiveData = _communication.AsPacketFactory.Pack();
                byte[] response = _communication.SendAndReceive(packReceiveData);
                // The empty check comes first and short-circuits, so Unpack never sees an empty
                // array. Both cases report the factory's last error.
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // A reply that frames correctly can still carry a block that AsSystemData rejects.
                // That case is reported with the object's own error text, not the factory's.
                if (!asSystemData.Unpack(_communication.AsPacketFactory.ResponseBlock.Data))
                {
                    return CommunicationFailedOrCancelled(asSystemData.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by Open, becomes a false return carrying the
                // exception message.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Only the success path reaches this close. The early returns above return without
            // closing.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        /// <summary>
        /// Reads Size words starting at the parameter's hexadecimal address and decodes them as a
        /// UTF-16 string. labelName stays empty on failure.
        /// </summary>
        public override bool GetLabelName(short slaveID, ParamLabelName asStructure, out string labelName)
        {
            labelName = string.Empty;
            try
            {
                IParameterInfo param = asStructure.Param;
                Common.Interface.DeviceBase.IDdfParameterValue parameterAddress = asStructure.ValueParam;
                // Address is a hexadecimal string, so "1A0" becomes 416. A value above FFFF throws
                // OverflowException, which the catch turns into a false return.
                int startAddress = Convert.ToUInt16(param.Address, 16);
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                _communication.AsPacketFactory.Set4221FuncParams(slaveID, startAddress, (int)parameterAddress.Size);
                byte[] packReceiveData = _communication.AsPacketFactory.Pack();
                byte[] response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Encoding.Unicode is UTF-16 little-endian, so each pair of bytes becomes one
                // character. RemoveNonPrintableCharacter then drops characters such as NUL from
                // the result.
                labelName = System.Text.Encoding.Unicode.GetString(_communication.AsPacketFactory.ResponseBlock.Data).RemoveNonPrintableCharacter();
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
        /// Reads the device information area of the module at BID/SID and slices the reply into
        /// four fixed-width ASCII fields. On any failure ResetVersion is called, so the out object
        /// does not keep partial text.
        /// </summary>
        public override bool GetModuleInformation(short slaveID, int BID, int SID, out AsStructureVersionInfo asModuleInfo)
        {
            asModuleInfo = new AsStructureVersionInfo();
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // The byte slices below stop at offset 56 (39 + 17), which is twice 0x001C. If the
                // reply holds fewer than 56 bytes, GetString throws and the catch resets the
                // versions, so changing the length without changing the slices breaks the parse.
                int InfoAreaCode = 0x0010;
                int deviceInfoOffset = 0;
                int deviceInfoLength = 0x001C;
                _communication.AsPacketFactory.Set4254FuncParams(slaveID, BID, SID, InfoAreaCode, deviceInfoOffset, deviceInfoLength);
                byte[] packReceiveData = _communication.AsPacketFactory.Pack();
                byte[] response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    asModuleInfo.ResetVersion();
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Field layout: bytes 0–7 hold firmware, 8–18 hardware, 19–38 serial number and
                // 39–55 the MAC address text.
                asModuleInfo.FirmwareVersion = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 0, 8);
                asModuleInfo.HardwareVersion = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 8, 11);
                asModuleInfo.SerialNumber = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 19, 20).RemoveNonPrintableCharacter(); //回應包含有非列印字元(ASCII Code > 127)
                asModuleInfo.MacAddress = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 39, 17);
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
        /// Unlike the getters above, this method returns the result of Unpack and puts the close in
        /// finally. The close therefore runs after every return, including the one inside try.
        /// </summary>
        public override bool GetFunctionCardInfo(short slaveID, int BID, int SID, out AsStructureScanFunctionCard asStructureScanFunctionCard)
        {
            asStructureScanFunctionCard = new AsStructureScanFunctionCard();
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0020(slaveID, BID, SID);
                byte[] packReceiveData = _communication.AsPacketFactory.Pack();
                byte[] response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                // A false from this Unpack is returned directly, with no
                // CommunicationFailedOrCancelled call.
                return asStructureScanFunctionCard.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }
            }
        }

        /// <summary>
        /// 讀取配置模式
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="configurationWay"></param>
        /// <returns></returns>
        protected override bool GetRemoteIoConfigurationWay(short slaveId, out ushort configurationWay)
        {
            // Starts at 0 so every true return carries a defined mode. This method neither opens
            // nor closes the connection, so the caller must already be connected.
            configurationWay = 0;
            _communication.AsPacketFactory.Set4258FuncParamsAreaCode0007(slaveId);
            byte[] packReceiveData = _communication.AsPacketFactory.Pack();
            byte[] response = _communication.SendAndReceive(packReceiveData);
            // An empty reply and a rejected reply are handled separately, because a rejected reply
            // may still be an exception this method tolerates.
            if (response.Length == 0)
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            if (!_communication.AsPacketFactory.Unpack(response))
            {
                //若CPU未支援 不回傳 配置模式 :
                //RTU FBH transmit error counter + 1
                //RTU FBH exception error code counter + 1
                //RTU FBH transmit error code = 0x0183 (illegal data address)
                //ModbusTCP DATA:00 00 80 83 (illegal data address)
                if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8581) //內部錯誤
                {
                    // ExceptCode 0x8581 counts as success with mode 0, so the caller carries on
                    // with the default mode. Every other exception code fails.
                    configurationWay = 0;
                }
                else
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            else
            {
                // On success the factory exposes the decoded mode directly on ResponseBlock, so no
                // further parsing is done here.
                configurationWay = _communication.AsPacketFactory.ResponseBlock.ConfigurationWay;
            }
            return true;
        }

        /// <summary>
        /// 上載參數
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="asSeriesUploadInfo"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool UploadCpuParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // Creates the slot info and its list only when missing. Repeated uploads therefore
            // append to an existing list instead of replacing it.
            if (asSeriesUploadInfo.CpuSlotInfo == null)
            {
                asSeriesUploadInfo.CpuSlotInfo = new AsSeriesSlotInfo();
            }

            if (asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList == null)
            {
                asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList = new System.Collections.Generic.List<ParameterInfo>();
            }
            // Each IParamRW entry becomes one ParameterInfo spanning its parameter numbers.
            // Cancellation is checked before each entry and before each chunk, and entries added
            // earlier stay in the list.
            foreach (IParamRW info in asStructure.ParamRWList)
            {
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // An entry whose ParamNo yields no numbers is skipped without sending anything.
                System.Collections.Generic.List<uint> ParamNoList = info.ParamNo.SplitParamNoToList();
                if (ParamNoList.Count <= 0)
                {
                    continue;
                }

                // Only the first and last numbers matter here: the whole address span between them
                // is read, including any numbers in between.
                uint lastParamNo = ParamNoList[ParamNoList.Count - 1];
                // This method has no try/catch of its own, so any exception from these lookups or
                // from the calls below reaches the caller.
                Common.Interface.DeviceBase.IDdfParameterValue firstParam = asStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == ParamNoList[0]);
                Common.Interface.DeviceBase.IDdfParameterValue lastParam = asStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == lastParamNo);
                int length = (int)Common.Interface.DeviceBase.ParameterOperator.GetAddressLengthBetweenParams(firstParam, lastParam);
                ushort startAddress = Convert.ToUInt16(firstParam.Address, 16);
                ParameterInfo param = new ParameterInfo
                {
                    BeginAddr = startAddress,
                    WordCount = (ushort)length,
                    DataList = new System.Collections.Generic.List<ushort>()
                };
                // Ceiling division: a length of 250 with a maximum of 100 gives (250 + 99) / 100 =
                // 3 chunks of 100, 100 and 50 words at start, start + 100 and start + 200. A
                // length of 0 gives no chunk, and an empty ParameterInfo is still added.
                int splitCount = (length + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;
                for (int i = 0; i < splitCount; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    int currentStartAddress = startAddress + (i * MAX_READ_PARAMETER_WORD_COUNT);
                    int readRawDataLength = MAX_READ_PARAMETER_WORD_COUNT;
                    if (i == splitCount - 1)
                    {
                        readRawDataLength = length - (i * MAX_READ_PARAMETER_WORD_COUNT);
                    }

                    _communication.AsPacketFactory.Set4221FuncParams(slaveId, currentStartAddress, readRawDataLength);
                    byte[] packReceiveData = _communication.AsPacketFactory.Pack();
                    byte[] response = _communication.SendAndReceive(packReceiveData);
                    if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    // The WordCount held in the factory's RequestBlock must equal the chunk just
                    // requested. A mismatch aborts with WordCountIncorrect before any data is
                    // read.
                    if (readRawDataLength != _communication.AsPacketFactory.RequestBlock.WordCount)
                    {
                        return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                    }

                    if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                    {
                        // Words are appended in address order across all chunks, so DataList index
                        // k belongs to address BeginAddr + k.
                        using (MemoryStream ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader reader = new BinaryReader(ms))
                            {
                                // Exactly readRawDataLength words are read. If Data holds fewer
                                // bytes, ReadUInt16 throws EndOfStreamException, which nothing
                                // here catches.
                                for (int index = 0; index < readRawDataLength; index++)
                                {
                                    param.DataList.Add(reader.ReadUInt16().ReverseBytes()); //轉換成 little endian
                                }
                            }
                        }
                    }
                }

                // The entry is added only after all its chunks succeed, because every failure
                // returns before this line.
                asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(param);
            }
            return true;
        }

        /// <summary>
        /// 下載參數
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesDownloadInfo"></param>
        /// <param name="refAccessCode"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            //D0 產生的 csv 也可能有部份參數已被使用, 但仍然可以下載
            //若因某些參數造成下載異常, 應中斷下載, 不應繼續下載剩餘的參數
            foreach (ParameterInfo paramInfo in asSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
            {
                // Only entries flagged IsDownload are written, in the order of ParameterInfoList.
                // Any failing chunk returns immediately, ending the whole download.
                if (!paramInfo.IsDownload)
                {
                    continue;
                }

                // Same ceiling split as the upload: a WordCount of 250 with a maximum of 100
                // writes 100, 100 and 50 words. DataList must hold at least WordCount entries, or
                // the indexing below throws.
                int splitCount = (paramInfo.WordCount + MAX_WRITE_PARAMETER_WORD_COUNT - 1) / MAX_WRITE_PARAMETER_WORD_COUNT;
                for (int i = 0; i < splitCount; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    int currentStartAddress = (int)paramInfo.BeginAddr + (i * MAX_WRITE_PARAMETER_WORD_COUNT);
                    int writeRawDataLength = MAX_WRITE_PARAMETER_WORD_COUNT;
                    if (i == splitCount - 1)
                    {
                        writeRawDataLength = paramInfo.WordCount - (i * MAX_WRITE_PARAMETER_WORD_COUNT); //一樣將剩下所有參數打包, 錯誤的參數 N 會由 Server 端回覆(Server 由 N = 1, 2... Max 順序下載參數)
                    }
                    byte[] data = null;
                    int length = 0;
                    // Each word passes through ReverseBytes into a fresh buffer. data and length
                    // form the body given to Pack, separate from the header parameters set by
                    // Set4222FuncParams.
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (BinaryWriter writer = new BinaryWriter(outputStream))
                        {
                            for (int index = 0; index < writeRawDataLength; index++)
                            {
                                int readOffset = (i * MAX_WRITE_PARAMETER_WORD_COUNT) + index;
                                ushort source = paramInfo.DataList[readOffset];
                                writer.Write(source.ReverseBytes());
                            }
                            data = outputStream.ToArray();
                            length = data.Length;
                        }
                    }

                    // A reply with FuncCode 0xC222 gets a new access code from
                    // HandleResponseBlockException and resends the same chunk. With
                    // MAX_RETRY_COUNT at 2, for example, the chunk is sent at most three times,
                    // and the third refusal fails.
                    int retryCount = 0;
                    // The access code is reloaded from refAccessCode for every chunk, so a code
                    // obtained during a retry carries over to later chunks.
                    ushort accessCode = (ushort)refAccessCode.Value;
                    do
                    {
                        _communication.AsPacketFactory.Set4222FuncParams(slaveId, accessCode, currentStartAddress, writeRawDataLength);
                        byte[] packReceiveData = _communication.AsPacketFactory.Pack(data, length);
                        byte[] response = _communication.SendAndReceive(packReceiveData);
                        if (response.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        if (_communication.AsPacketFactory.Unpack(response))
                        {
                            break;
                        }
                        else
                        {
                            if ((_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC222) || (retryCount >= MAX_RETRY_COUNT)) //C222 : the operation was refused because of lack of of sufficient access privilege.
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }

                            // If no new access code is obtained, false is returned directly,
                            // without a CommunicationFailedOrCancelled call here.
                            if (!HandleResponseBlockException(slaveId, ref accessCode))
                            {
                                return false;
                            }

                            // Written back before the retry so that later chunks, later entries
                            // and the caller all use the new code.
                            refAccessCode.Value = accessCode;
                            retryCount++;
                        }
                    }
                    while (retryCount <= MAX_RETRY_COUNT);
                }
            }

            return true;
        }

        /// <summary>
        /// 上載內建 cpu 數據交換列表
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="asSeriesUploadInfo"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool UploadCpuDataExchangeList(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            //讀取連線設定目錄
            foreach (Common.Interface.DescriptionFile.IDataExchange info in asStructure.DataExchangeList)
            {
                // Each IDataExchange entry becomes an AsDataExchange. Its Connections items are
                // read from consecutive words starting at the entry's hexadecimal Address.
                AsDataExchange dataExchange = new AsDataExchange
                {
                    Id = (byte)info.Id,
                    Name = info.Name,
                    ProtocolType = info.ProtocolType,
                    Connections = Convert.ToUInt16(info.Connections),
                    BeginAddress = Convert.ToUInt16(info.Address, 16)
                };
                int startAddress = Convert.ToUInt16(info.Address, 16);
                bool isModbusTCP = dataExchange.ProtocolType == ProtocolType.TCP;
                // Item size depends on the protocol. The reads below consume 48 bytes per item,
                // plus 4 bytes of RemoteIp for TCP, which is 24 or 26 words. The two word-length
                // constants must match that layout, or items drift out of alignment.
                int askWordLength = (isModbusTCP) ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                if (dataExchange.DataExchangeItemList == null)
                {
                    dataExchange.DataExchangeItemList = new System.Collections.Generic.List<AsDataExchangeItem>();
                }
                // Items are read MAX_READ_DATA_EXCHANGE_COUNT at a time, and chunk i starts i *
                // MAX_READ_DATA_EXCHANGE_COUNT * askWordLength words after the base address. With
                // Connections of 0 there is no chunk, so neither items nor the tail are read.
                int splitCount = (dataExchange.Connections + MAX_READ_DATA_EXCHANGE_COUNT - 1) / MAX_READ_DATA_EXCHANGE_COUNT;
                for (int i = 0; i < splitCount; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    int currentStartAddress = startAddress + (i * MAX_READ_DATA_EXCHANGE_COUNT * askWordLength);
                    int connections = MAX_READ_DATA_EXCHANGE_COUNT;
                    int readRawDataLength = MAX_READ_DATA_EXCHANGE_COUNT  * askWordLength;
                    if (i == splitCount - 1)
                    {
                        connections = (dataExchange.Connections) - (i * MAX_READ_DATA_EXCHANGE_COUNT);
                        // Only the last chunk also requests DATA_EXCHANGE_LAST_DATA_WORD_LENGTH
                        // extra words, for the tail read below: OpMode, one protocol-dependent
                        // byte and Checksum, 4 bytes in all.
                        readRawDataLength = (connections * askWordLength) + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                    }

                    _communication.AsPacketFactory.Set4221FuncParams(slaveId, currentStartAddress, readRawDataLength);
                    byte[] packReceiveData = _communication.AsPacketFactory.Pack();
                    byte[] response = _communication.SendAndReceive(packReceiveData);
                    if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    // This check uses RequestBlock.WordCount, the size just requested, not the
                    // length of Data. A reply shorter than the expected layout makes BinaryReader
                    // throw, and this method has no catch.
                    if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                    {
                        using (MemoryStream outputStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader reader = new BinaryReader(outputStream))
                            {
                                for (int index = 0; index < connections; index++)
                                {
                                    AsDataExchangeItem item = new AsDataExchangeItem
                                    {
                                        Enabled = reader.ReadUInt16().ReverseBytes(),
                                        StationId = reader.ReadUInt16().ReverseBytes()
                                    };
                                    // RemoteIp sits between StationId and RemoteDeviceType only
                                    // for TCP. For other protocols it is not assigned here.
                                    if (isModbusTCP)
                                    {
                                        item.RemoteIp = reader.ReadBytes(4);
                                    }
                                    item.RemoteDeviceType = reader.ReadBytes(8);
                                    item.RemoteDeviceFirmwareVersion = reader.ReadBytes(4);
                                    item.Reserved1 = reader.ReadUInt16().ReverseBytes();
                                    item.Reserved2 = reader.ReadByte();
                                    item.AddressType = reader.ReadByte();
                                    // The four addresses are 32-bit and go through the uint form
                                    // of ReverseBytes. The other numeric fields go through the
                                    // ushort form.
                                    item.OutAddress = reader.ReadUInt32().ReverseBytes();
                                    item.WriteAddress = reader.ReadUInt32().ReverseBytes();
                                    item.InAddress = reader.ReadUInt32().ReverseBytes();
                                    item.ReadAddress = reader.ReadUInt32().ReverseBytes();
                                    item.WriteQuantity = reader.ReadUInt16().ReverseBytes();
                                    item.ReadQuantity = reader.ReadUInt16().ReverseBytes();
                                    item.WriteFunctionCode = reader.ReadUInt16().ReverseBytes();
                                    item.ReadFunctionCode = reader.ReadUInt16().ReverseBytes();
                                    item.RequestPacketInterval = reader.ReadUInt16().ReverseBytes();
                                    item.Timeout = reader.ReadUInt16().ReverseBytes();

                                    dataExchange.DataExchangeItemList.Add(item);
                                }

                                //讀取尾巴
                                if (i == splitCount - 1)
                                {
                                    dataExchange.OpMode = reader.ReadByte();
                                    // The second tail byte is stored as Reserved for TCP and as
                                    // AutoScanEnable otherwise, matching what the download writes
                                    // back.
                                    if (isModbusTCP)
                                    {
                                        dataExchange.Reserved = reader.ReadByte();
                                    }
                                    else
                                    {
                                        dataExchange.AutoScanEnable = reader.ReadByte();
                                    }
                                    dataExchange.Checksum = reader.ReadUInt16().ReverseBytes();
                                }
                            }
                        }
                    }
                }
                // CpuSlotInfo.DataExchangeList is not created here, so it must already exist.
                asSeriesUploadInfo.CpuSlotInfo.DataExchangeList.Add(dataExchange);
            }
            return true;
        }

        /// <summary>
        /// 下載內建 cpu 數據交換列表
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesDownloadInfo"></param>
        /// <param name="refAccessCode"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        protected override bool DownloadCpuDataExchangeList(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // Writes each AsDataExchange flagged IsDownload in the same byte layout that
            // UploadCpuDataExchangeList reads, so an uploaded list can be downloaded unchanged.
            foreach (AsDataExchange dataExchange in asSeriesDownloadInfo.CpuSlotInfo.DataExchangeList)
            {

                if (!dataExchange.IsDownload)
                {
                    continue;
                }

                // Ceiling split of Connections into chunks. Unlike the upload, this loop checks no
                // cancellation flag, so a started list is written to the end unless a send fails.
                int splitCount = (dataExchange.Connections + MAX_WRITE_DATA_EXCHANGE_COUNT - 1) / MAX_WRITE_DATA_EXCHANGE_COUNT;
                int startAddress = (int)dataExchange.BeginAddress;
                bool isModbusTCP = dataExchange.ProtocolType == ProtocolType.TCP;
                int askWordLength = (isModbusTCP) ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                for (int i = 0; i < splitCount; i++)
                {
                    // Each chunk's address steps by item count times item size, the same stride
                    // the upload uses, so each chunk lands where it was read from.
                    int currentStartAddress = startAddress + (i * MAX_READ_DATA_EXCHANGE_COUNT * askWordLength);
                    int connections = MAX_READ_DATA_EXCHANGE_COUNT;
                    int readRawDataLength = MAX_READ_DATA_EXCHANGE_COUNT * askWordLength;
                    if (i == splitCount - 1)
                    {
                        connections = (dataExchange.Connections) - (i * MAX_READ_DATA_EXCHANGE_COUNT);
                        // The word count declared for the last chunk includes the tail written
                        // below. DataExchangeItemList must hold Connections items, or the indexing
                        // throws.
                        readRawDataLength = connections * askWordLength + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                    }

                    byte[] data = null;
                    int length = 0;
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (BinaryWriter writer = new BinaryWriter(outputStream))
                        {
                            for (int index = 0; index < connections; index++)
                            {
                                int readOffset = i * MAX_READ_DATA_EXCHANGE_COUNT + index;
                                AsDataExchangeItem item = dataExchange.DataExchangeItemList[readOffset];
                                // Fields are written in exactly the upload's read order, with
                                // ReverseBytes applied to every multi-byte number. Byte arrays and
                                // single bytes go out unchanged, and for TCP RemoteIp must be
                                // non-null or BinaryWriter throws.
                                writer.Write(item.Enabled.ReverseBytes());
                                writer.Write(item.StationId.ReverseBytes());
                                if (isModbusTCP)
                                {
                                    writer.Write(item.RemoteIp);
                                }
                                writer.Write(item.RemoteDeviceType);
                                writer.Write(item.RemoteDeviceFirmwareVersion);
                                writer.Write(item.Reserved1.ReverseBytes());
                                writer.Write(item.Reserved2);
                                writer.Write(item.AddressType);
                                writer.Write(item.OutAddress.ReverseBytes());
                                writer.Write(item.WriteAddress.ReverseBytes());
                                writer.Write(item.InAddress.ReverseBytes());
                                writer.Write(item.ReadAddress.ReverseBytes());
                                writer.Write(item.WriteQuantity.ReverseBytes());
                                writer.Write(item.ReadQuantity.ReverseBytes());
                                writer.Write(item.WriteFunctionCode.ReverseBytes());
                                writer.Write(item.ReadFunctionCode.ReverseBytes());
                                writer.Write(item.RequestPacketInterval.ReverseBytes());
                                writer.Write(item.Timeout.ReverseBytes());
                            }

                            //第一筆資料寄送前 86 bytes, 必須寄送最後一筆包含後面尾巴
                            if (i == splitCount - 1)
                            {
                                writer.Write(dataExchange.OpMode);
                                if (isModbusTCP)
                                {
                                    writer.Write(dataExchange.Reserved);
                                }
                                else
                                {
                                    writer.Write(dataExchange.AutoScanEnable);
                                }
                                // Checksum is written as stored; it is not recomputed here.
                                writer.Write(dataExchange.Checksum.ReverseBytes());
                            }
                            data = outputStream.ToArray();
                            length = data.Length;
                        }
                    }

                    // Same access-code retry as DownloadCpuParameters. Only FuncCode 0xC222
                    // triggers a resend, at most MAX_RETRY_COUNT times, and the new code is stored
                    // in refAccessCode.
                    int retryCount = 0;
                    ushort accessCode = (ushort)refAccessCode.Value;
                    do
                    {
                        _communication.AsPacketFactory.Set4222FuncParams(slaveId, accessCode, currentStartAddress, readRawDataLength);
                        byte[] packReceiveData = _communication.AsPacketFactory.Pack(data, length);
                        byte[] response = _communication.SendAndReceive(packReceiveData);
                        if (response.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        if (_communication.AsPacketFactory.Unpack(response))
                        {
                            break;
                        }
                        else
                        {
                            if ((_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC222) || (retryCount >= MAX_RETRY_COUNT)) //C222 : the operation was refused because of lack of of sufficient access privilege.
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }

                            if (!HandleResponseBlockException(slaveId, ref accessCode))
                            {
                                return false;
                            }

                            refAccessCode.Value = accessCode;
                            retryCount++;
                        }
                    }
                    while (retryCount <= MAX_RETRY_COUNT);
                }
            }

            return true;
        }

        /// <summary>
        /// 上載遠端 I/O 配置模式下模組是否啟用
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="enables"></param>
        /// <returns></returns>
        protected override bool UploadModuleEnablesOfIoAllocationSetting(short slaveId, out bool[] enables)
        {
            // Assigned before any request, so a failed call still hands back an array of the full
            // length.
            enables = new bool[MAX_MODULE_QUANTITY_ON_CPU_GROUP];

            try
            {
                byte[] data = null;
                // Set4201FuncParams prepares the request. The body built below is the start
                // address (4 bytes) followed by the flag count (2 bytes), both passed through
                // ReverseBytes.
                _communication.AsPacketFactory.Set4201FuncParams(slaveId);
                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(outputStream))
                    {
                        // SM(230) is also the start address in
                        // DownloadModuleEnablesOfIoAllocationSetting, so the two transfers cover
                        // the same flags.
                        uint startAddress = DeviceAddress.SM(230);
                        writer.Write(startAddress.ReverseBytes());
                        writer.Write(((ushort)(MAX_MODULE_QUANTITY_ON_CPU_GROUP)).ReverseBytes());
                        data = outputStream.ToArray();
                    }
                }

                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                byte[] packReceiveData = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Bits come from the raw response frame starting at byte 7, not from
                // ResponseBlock.Data. They are taken least significant bit first, because a
                // BitArray built from bytes maps bit 0 of the first byte to index 0, so a byte of
                // 0x05 sets enables[0] and enables[2]. Each byte adds 8 entries, so more bits than
                // the array holds make enables[count] throw, and the catch reports it.
                int count = 0;
                //bit to bool
                for (int byteIndex = 0; byteIndex < response.Skip(7).ToArray().Length; byteIndex++)
                {
                    byte[] convert = new byte[1];
                    Array.Copy(response.Skip(7).ToArray(), byteIndex, convert, 0, 1);
                    System.Collections.BitArray bitArray = new System.Collections.BitArray(convert);
                    for (int index = 0; index < bitArray.Count; index++)
                    {
                        enables[count] = bitArray[index];
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// 上載備註、群組與變數原始資料
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="tagRawData"></param>
        /// <returns></returns>
        protected override bool UploadTagRawData(short slaveId, out byte[] tagRawData, ReferenceBool isTaskCanceled)
        {
            // Uses AhPacketFactory rather than AsPacketFactory. The first read, at offset 0,
            // supplies the 4-byte total length through ReverseBytes, and the payload is then read
            // in chunks after those 4 bytes. tagRawData stays null on failure.
            tagRawData = null;
            try
            {
                uint remainedTagLength = 0;
                // The first request is packed with a zero-filled body of MAX_READ_RAW_DATA_LENGTH
                // bytes, while the chunk requests below use Pack() without a body.
                byte[] data = new byte[MAX_READ_RAW_DATA_LENGTH];
                _communication.AhPacketFactory.Set4211FuncParamsProgramType0404(slaveId, 0, MAX_READ_RAW_DATA_LENGTH);
                byte[] packReceiveData = _communication.AhPacketFactory.Pack(data, data.Length);
                byte[] response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                using (MemoryStream outputStream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                {
                    using (BinaryReader reader = new BinaryReader(outputStream))
                    {
                        remainedTagLength = reader.ReadUInt32().ReverseBytes();
                    }
                }
                // Ceiling division in double: a length of 2500 with a maximum of 1000 gives 3
                // reads of 1000, 1000 and 500 bytes. A length of 0 returns true and leaves
                // tagRawData null.
                double splitCount = Math.Ceiling(((double)remainedTagLength / MAX_READ_RAW_DATA_LENGTH));
                if (splitCount == 0)
                {
                    return true;
                }

                int byteSize = BitConverter.GetBytes(remainedTagLength).Length; //byte array 最前面 4 bytes 是代表備註、群組與變數長度, 要分段讀取就要 + 4 位移
                using (MemoryStream tagStream = new MemoryStream())
                {
                    for (int i = 0; i < splitCount; i++)
                    {
                        if (isTaskCanceled.Value)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }
                        // Offsets are shifted past the 4-byte header, so with a maximum of 1000
                        // the reads start at 4, 1004 and 2004.
                        int currentStartAddress = byteSize + (i * MAX_READ_RAW_DATA_LENGTH);
                        int readRawDataLength = MAX_READ_RAW_DATA_LENGTH;
                        if (i == (splitCount - 1))
                        {
                            readRawDataLength = (int)(remainedTagLength) - (i * MAX_READ_RAW_DATA_LENGTH);
                        }

                        _communication.AhPacketFactory.Set4211FuncParamsProgramType0404(slaveId, currentStartAddress, readRawDataLength);
                        if (!_communication.IsConnected())
                        {
                            _communication.Open();
                        }

                        packReceiveData = _communication.AhPacketFactory.Pack();
                        response = _communication.SendAndReceive(packReceiveData);
                        if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                        {
                            return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                        }
                        // Only readRawDataLength bytes of each reply are kept. A shorter Data
                        // array makes Write throw ArgumentException, which the catch below
                        // reports.
                        tagStream.Write(_communication.AhPacketFactory.ResponseBlock.Data, 0, readRawDataLength);
                    }

                    tagRawData = tagStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // This finally runs on every exit, including the cancel return and the early
                // return for a zero length.
                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }
            }

            return true;
        }

        protected override bool DownloadModuleEnablesOfIoAllocationSetting(short slaveId, AsSeriesModuleEnable moduleEnable)
        {
            // A setting without enable flags sends nothing and counts as success.
            if (!moduleEnable.HasModuleConfiguationEnable)
            {
                return true;
            }

            try
            {
                bool[] enables = new bool[MAX_MODULE_QUANTITY_ON_CPU_GROUP];
                // Copies into a fixed array of MAX_MODULE_QUANTITY_ON_CPU_GROUP flags, leaving
                // missing slots false. A longer or null source makes Array.Copy throw, which the
                // catch reports.
                Array.Copy(moduleEnable.ModuleConfigurationEnable, 0, enables, 0, moduleEnable.ModuleConfigurationEnable.Length);
                byte[] data = null;
                // The body is start address SM(230), bit count, byte count
                // MAX_MODULE_QUANTITY_ON_CPU_GROUP / 8, then the packed bytes. The division
                // truncates, so flags past the last full group of eight are not sent.
                _communication.AsPacketFactory.Set4203FuncParams(slaveId);
                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(outputStream))
                    {
                        uint startAddress = DeviceAddress.SM(230);
                        writer.Write(startAddress.ReverseBytes());
                        writer.Write(((ushort)(MAX_MODULE_QUANTITY_ON_CPU_GROUP)).ReverseBytes());
                        writer.Write(((ushort)(MAX_MODULE_QUANTITY_ON_CPU_GROUP / 8)).ReverseBytes());
                        byte[] writeData = new byte[(MAX_MODULE_QUANTITY_ON_CPU_GROUP / 8)];
                        int writeIndex = 0;
                        // Packs eight flags per byte with flag 0 in the least significant bit, the
                        // reverse of the upload's unpacking. Flags 0 and 2 set, for example, give
                        // 0x05.
                        for (int index = 0; index < writeData.Length; index++)
                        {
                            bool[] convert = new bool[8];
                            Array.Copy(enables, writeIndex, convert, 0, 8);
                            System.Collections.BitArray bitArray = new System.Collections.BitArray(convert);
                            byte[] convertByte = new byte[1];
                            bitArray.CopyTo(convertByte, 0);
                            writeData[index] = convertByte[0];
                            writeIndex = writeIndex + 8;
                        }

                        writer.Write(writeData);
                        data = outputStream.ToArray();
                    }
                }

                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                byte[] packReceiveData = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }
            }
            return true;
        }

        protected override bool DownloadTagRawData(short slaveId, ReferenceInt accessCode, byte[] tagRawData, ReferenceBool isTaskCanceled)
        {
            try
            {
                // A null payload counts as success with nothing sent. The finally below still
                // closes unless IsKeepCommunication is set.
                if (tagRawData == null)
                {
                    return true;
                }

                int currentStartAddress = 0;
                byte[] data = null;
                byte[] packReceiveData = null;
                byte[] response = null;
                //將原本資料前面加上 4 bytes 的備註、群組與變數長度, 再一起寫入(這樣 AH500 就不會去更新資料庫) TagCount = ReceivedTagLength / 4, 兩者會相等
                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(outputStream))
                    {
                        // This length prefix, passed through ReverseBytes, has the same form as
                        // the 4-byte header UploadTagRawData reads first.
                        writer.Write(((uint)(tagRawData.Length)).ReverseBytes());
                        writer.Write(tagRawData, 0, tagRawData.Length);
                        data = outputStream.ToArray();
                    }
                }
                // Chunks cover the prefixed buffer from offset 0, so the prefix goes out with the
                // first chunk. A 2500-byte payload becomes 2504 bytes, which with a maximum of
                // 1000 are sent as 1000, 1000 and 504 bytes at offsets 0, 1000 and 2000.
                double splitCount = Math.Ceiling(((double)(data.Length) / MAX_WRITE_RAW_DATA_LENGTH));
                for (int i = 0; i < splitCount; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    int startAddress = currentStartAddress + (i * MAX_WRITE_RAW_DATA_LENGTH);
                    int writeRawDataLength = MAX_WRITE_RAW_DATA_LENGTH;
                    if (i == (splitCount - 1))
                    {
                        writeRawDataLength = data.Length - (i * MAX_WRITE_RAW_DATA_LENGTH);
                    }

                    _communication.AhPacketFactory.Set4212FuncParams(slaveId, accessCode.Value, 1028, startAddress); //CPU 會以此通訊位址連續寫入 0xFA0 (4000) 個位址
                    if (!_communication.IsConnected())
                    {
                        _communication.Open();
                    }

                    byte[] currentData = new byte[writeRawDataLength];
                    // Each chunk is copied from data at its offset, the same value passed to
                    // Set4212FuncParams as the start address.
                    Array.Copy(data, startAddress, currentData, 0, writeRawDataLength);
                    packReceiveData = _communication.AhPacketFactory.Pack(currentData, currentData.Length);
                    response = _communication.SendAndReceive(packReceiveData);
                    if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                    {
                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                    }
                }

                //get write flash progress
                _communication.AhPacketFactory.Set4212FuncParams(slaveId, accessCode.Value, 0x3, 0);
                // After the last chunk, a Set4212FuncParams request with 0x3 and offset 0 goes out
                // without a body. QueryWriteToFlashProgress then receives the payload length
                // without the 4-byte prefix.
                packReceiveData = _communication.AhPacketFactory.Pack();
                response = _communication.SendAndReceive(packReceiveData);
                if (response.Length == 0 || !_communication.AhPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }
                QueryWriteToFlashProgress(slaveId, accessCode, tagRawData.Length, isTaskCanceled);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// 掃描 CPU 副卡資訊
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesScanInfo"></param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="ProgressNotify"></param>
        /// <returns></returns>
        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> ProgressNotify)
        {
            // Cards are read only when the CPU slot reports support. Otherwise the type fields
            // keep their current values and the step succeeds.
            if (!asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard)
            {
                return true;
            }
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, 263, 1); //func 0x001F 通訊位址 : 數值資料存取區直接定址, cpu 只會傳回位址“SR263”1個字組. 舊 AS300 副卡編號 0A53, 0A54 的副卡寫在 SR263, 0A55 以上則寫 SR265
            byte[] packReceiveData = _communication.AsPacketFactory.Pack();
            byte[] response = _communication.SendAndReceive(packReceiveData);
            if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
            // The one-word reply is combined by hand with the first byte high, so bytes 0x12 and
            // 0x34 give 0x1234.
            asSeriesScanInfo.CpuSlotInfo.FunctionCard1Type = (ushort)((data[0] << 8) | data[1]);

            if (isTaskCanceled.Value)
            {
                return CommunicationFailedOrCancelled(Language.Cancel);
            }
            // Progress is reported only after a read has passed its cancel check.
            // ScanRtuWorkingMode reports 50 the same way.
            ProgressNotify?.Invoke(40);

            // The second card is read from 265 in the same way. A cancel between the two reads
            // leaves FunctionCard1Type already set.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, 265, 1);
            packReceiveData = _communication.AsPacketFactory.Pack();
            response = _communication.SendAndReceive(packReceiveData);
            if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            data = _communication.AsPacketFactory.ResponseBlock.Data;
            asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type = (ushort)((data[0] << 8) | data[1]);

            if (isTaskCanceled.Value)
            {
                return CommunicationFailedOrCancelled(Language.Cancel);
            }
            ProgressNotify?.Invoke(45);
            return true;
        }

        /// <summary>
        /// 掃描 RTU 工作模式
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesScanInfo"></param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="ProgressNotify"></param>
        /// <returns></returns>
        protected override bool ScanRtuWorkingMode(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> ProgressNotify)
        {
            // Reads one word at 207 into FcopmMode, combined with the same first-byte-high order
            // as ScanFunctionCard. Cancellation is checked only after the read, so a cancelled
            // call still leaves FcopmMode updated.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, 207, 1);
            byte[] packReceiveData = _communication.AsPacketFactory.Pack();
            byte[] response = _communication.SendAndReceive(packReceiveData);
            if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
            asSeriesScanInfo.CpuSlotInfo.FcopmMode = (ushort)((data[0] << 8) | data[1]);

            if (isTaskCanceled.Value)
            {
                return CommunicationFailedOrCancelled(Language.Cancel);
            }
            ProgressNotify?.Invoke(50);
            return true;
        }
    }
}
