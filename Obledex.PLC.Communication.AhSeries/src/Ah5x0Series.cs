/*
 * Reads and writes the data exchange tables of AH5x0 CPUs. GetDataExchange uploads each table
 * named in the description into CpuSlotInfo.Ah5x0DataExchangeList, and SetDataExchange writes back
 * each table marked IsDownload. Both open the link if it is closed, transfer a table's header at
 * word 0, and then move its connections in chunks placed by ItemAddress. The network ReadWords and
 * WriteWords overloads send one request each, and WriteWords renews the shared access code when
 * the CPU rejects it. ReadItem and WriteItem encode one connection in the same field order. The
 * link is closed at the end only on success and only when IsKeepCommunication is false.
 */
using System;
using System.IO;
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;

namespace Obledex.PLC.Communication.AhSeries
{
    /// <summary>
    /// AH5x0 CPUs. Their data exchange tables (CpuSlotInfo.Ah5x0DataExchangeList) have their own
    /// layout: a 64-word header (reserved, mode, connections in use, 61 reserved words), then 64
    /// words a connection, at most two connections a request. Everything else is as AhSeries.
    /// </summary>
    public class Ah5x0Series : AhSeries
    {
        public Ah5x0Series(Common.Communication.Connector.IConnector connector) : base(connector)
        {
        }

        /// <summary>
        /// A table is added to ahSeriesUploadInfo only after all its connections are read. A
        /// failure part-way leaves the earlier tables in the list and drops the current one.
        /// </summary>
        public override bool GetDataExchange(short slaveID, AhStructureUpload ahStructure, ref AhSeriesInfo ahSeriesUploadInfo)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    // Opening here lets the method run without a prior connect. Whether the link
                    // stays open afterwards depends on IsKeepCommunication at the end.
                    Communication.Open();
                }
                foreach (IDataExchange iDataExchange in ahStructure.DataExchangeList)
                {
                    // Convert.ToUInt16 with base 16 parses the AreaCode text as hexadecimal, so
                    // "1A" becomes area 26. Text that is not hex throws and ends in the catch
                    // below.
                    Ah5x0DataExchange ah5x0DataExchange = new Ah5x0DataExchange()
                    {
                        Id = (byte)iDataExchange.Id,
                        Name = iDataExchange.Name,
                        ProtocolType = iDataExchange.ProtocolType,
                        Connections = Convert.ToUInt16(iDataExchange.Connections),
                        AreaCode = Convert.ToUInt16(iDataExchange.AreaCode, 16),
                    };
                    // The whole header comes back in one request from word 0. The fields read
                    // below consume 3 + Reserved1.Length words of it.
                    byte[] data = ReadWords(slaveID, ah5x0DataExchange.AreaCode, 0, AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH);
                    if (data == null)
                    {
                        return false;
                    }
                    using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                    {
                        // Each word passes through ReverseBytes as it is read. SetDataExchange
                        // applies ReverseBytes again on write, so the header goes back in the same
                        // form.
                        ah5x0DataExchange.Reserved = binaryReader.ReadUInt16().ReverseBytes();
                        ah5x0DataExchange.OpMode = binaryReader.ReadUInt16().ReverseBytes();
                        ah5x0DataExchange.Count = binaryReader.ReadUInt16().ReverseBytes();
                        for (int i = 0; i < ah5x0DataExchange.Reserved1.Length; i++)
                        {
                            ah5x0DataExchange.Reserved1[i] = binaryReader.ReadUInt16().ReverseBytes();
                        }
                    }
                    // The connection count comes from the description's Connections, not from the
                    // Count word just read from the device. Example: Connections 5 with a chunk
                    // size of 2 reads chunks of 2, 2 and 1 starting at connections 0, 2 and 4.
                    // Connections 0 reads no items.
                    for (int begin = 0; begin < ah5x0DataExchange.Connections; begin += MAX_READ_AH5x0_DATA_EXCHANGE_COUNT)
                    {
                        int count = Math.Min(MAX_READ_AH5x0_DATA_EXCHANGE_COUNT, ah5x0DataExchange.Connections - begin);
                        // Each chunk starts at ItemAddress(begin) and asks for count whole items,
                        // so ReadItem can parse the response item after item.
                        data = ReadWords(slaveID, ah5x0DataExchange.AreaCode, ItemAddress(begin), count * MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH);
                        if (data == null)
                        {
                            return false;
                        }
                        using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                        {
                            for (int i = 0; i < count; i++)
                            {
                                ah5x0DataExchange.DataExchangeItemList.Add(ReadItem(binaryReader));
                            }
                        }
                    }
                    ahSeriesUploadInfo.CpuSlotInfo.Ah5x0DataExchangeList.Add(ah5x0DataExchange);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the loop ends the whole upload here, including hex text that
                // cannot be parsed or a response too short for BinaryReader
                // (EndOfStreamException).
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Reached only when every table was read; the early returns above skip this close.
            if (!this.IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        /// <summary>
        /// Writes each table marked IsDownload: the header first at word 0, then its connections in
        /// chunks of MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT. accessCode is shared by all writes. A
        /// code renewed by WriteWords for one chunk is therefore used by every later chunk and is
        /// visible to the caller afterwards.
        /// </summary>
        public override bool SetDataExchange(short slaveID, AhSeriesInfo ahSeriesDownloadInfo, ReferenceInt accessCode, ReferenceBool isTaskCanceled)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                foreach (Ah5x0DataExchange ah5x0DataExchange in ahSeriesDownloadInfo.CpuSlotInfo.Ah5x0DataExchangeList)
                {
                    if (!ah5x0DataExchange.IsDownload)
                    {
                        continue;
                    }
                    // Cancellation is checked once per table, before its header is written. A
                    // table already started is written to its end.
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }
                    using (MemoryStream memoryStream = new MemoryStream())
                    using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                    {
                        // The header is rebuilt from the stored fields in the order
                        // GetDataExchange read them, giving 3 + Reserved1.Length words. WriteWords
                        // takes the word count from the byte length.
                        binaryWriter.Write(ah5x0DataExchange.Reserved.ReverseBytes());
                        binaryWriter.Write(ah5x0DataExchange.OpMode.ReverseBytes());
                        binaryWriter.Write(ah5x0DataExchange.Count.ReverseBytes());
                        foreach (ushort reserved in ah5x0DataExchange.Reserved1)
                        {
                            binaryWriter.Write(reserved.ReverseBytes());
                        }
                        // A failed header write stops the download and leaves the later tables
                        // unwritten.
                        if (!WriteWords(slaveID, accessCode, ah5x0DataExchange.AreaCode, 0, memoryStream.ToArray()))
                        {
                            return false;
                        }
                    }
                    // The loop bound is Connections, so DataExchangeItemList needs at least that
                    // many entries. A shorter list throws ArgumentOutOfRangeException at begin +
                    // i, which the catch reports.
                    for (int begin = 0; begin < ah5x0DataExchange.Connections; begin += MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT)
                    {
                        int count = Math.Min(MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT, ah5x0DataExchange.Connections - begin);
                        using (MemoryStream memoryStream = new MemoryStream())
                        using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                        {
                            for (int i = 0; i < count; i++)
                            {
                                WriteItem(binaryWriter, ah5x0DataExchange.DataExchangeItemList[begin + i]);
                            }
                            if (!WriteWords(slaveID, accessCode, ah5x0DataExchange.AreaCode, ItemAddress(begin), memoryStream.ToArray()))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!this.IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        /// <summary>Word address of a connection in its table.</summary>
        private static int ItemAddress(int index)
        {
            // Example: with a 64-word header and 64-word items, connection 3 starts at 64 + 3 × 64
            // = 256. Reads and writes both place items through this method, so they address the
            // same slots.
            return AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH + index * MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH;
        }

        /// <summary>Reads words of an area; null after a failure, which closes the link.</summary>
        private byte[] ReadWords(short slaveID, int areaCode, int beginAddress, int wordCount)
        {
            // This request carries no payload, so Pack gets null and length 0; the word count
            // travels in the function parameters. An empty response and a failed Unpack both give
            // null, which callers treat as failure.
            Communication.AhPacketFactory.Set4221FuncParams(slaveID, areaCode, beginAddress, wordCount);
            byte[] recvData = Communication.SendAndReceive(Communication.AhPacketFactory.Pack(null, 0));
            if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
            {
                CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                return null;
            }
            return Communication.AhPacketFactory.ResponseBlock.Data;
        }

        /// <summary>
        /// Writes words to an area. An answer that the access code is no longer valid (exception
        /// 0x7203 to 0xC222) gets a new code and sends again, as the other writes do.
        /// </summary>
        private bool WriteWords(short slaveID, ReferenceInt accessCode, int areaCode, int beginAddress, byte[] data)
        {
            for (int retryCount = 0; retryCount < MAX_RETRY_COUNT; retryCount++)
            {
                // The parameters are set on every pass because accessCode.Value changes after a
                // renewal. The word count is data.Length / 2, so data must hold whole 16-bit
                // words.
                Communication.AhPacketFactory.Set4222FuncParams(slaveID, accessCode.Value, areaCode, beginAddress, data.Length / 2);
                byte[] recvData = Communication.SendAndReceive(Communication.AhPacketFactory.Pack(data, data.Length));
                // An empty response ends the write at once, without a retry.
                if (recvData.Length == 0)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                if (Communication.AhPacketFactory.Unpack(recvData))
                {
                    return true;
                }
                // Only the exact pair FuncCode 0xC222 with ExceptCode 0x7203 leads to a retry; any
                // other rejection fails at once.
                if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xC222 || Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x7203)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                // If the new code cannot be fetched, false is returned without calling
                // CommunicationFailedOrCancelled here.
                if (!GetAccessCode(slaveID, out ushort accessCodeValue))
                {
                    return false;
                }
                // The new code is written into the shared ReferenceInt, so the next pass and every
                // later write of the caller send it.
                accessCode.Value = accessCodeValue;
            }
            // Reached when all MAX_RETRY_COUNT attempts were rejected with the access-code
            // exception.
            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }

        /// <summary>
        /// Decodes one connection from the current stream position. The fixed fields take 35 words:
        /// six 32-bit addresses at two words each, RemoteIp at two, and 21 single words. The
        /// Reserved1, Reserved2, Reserved4 and Reserved6 arrays must fill the rest of
        /// MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH, or the next item in the chunk is read
        /// from the wrong offset.
        /// </summary>
        private static Ah5x0DataExchangeItem ReadItem(BinaryReader binaryReader)
        {
            Ah5x0DataExchangeItem item = new Ah5x0DataExchangeItem();
            item.Flag = binaryReader.ReadUInt16().ReverseBytes();
            item.StationAddress = binaryReader.ReadUInt16().ReverseBytes();
            // RemoteIp is copied as 4 raw bytes without ReverseBytes, so it keeps the byte order
            // of the response.
            item.RemoteIp = binaryReader.ReadBytes(4);
            item.RefreshCycle = binaryReader.ReadUInt16().ReverseBytes();
            item.Timeout = binaryReader.ReadUInt16().ReverseBytes();
            item.Enable = binaryReader.ReadUInt16().ReverseBytes();
            item.Device = binaryReader.ReadUInt16().ReverseBytes();
            item.MaxDataSize = binaryReader.ReadUInt16().ReverseBytes();
            // Reserved arrays are filled in place, so their existing lengths decide how many words
            // are consumed.
            ReadWords(binaryReader, item.Reserved1);
            item.InAddress = binaryReader.ReadUInt16().ReverseBytes();
            item.ReadQuantity = binaryReader.ReadUInt16().ReverseBytes();
            // Addresses are read as 32-bit values and passed through ReverseBytes as a whole, not
            // word by word.
            item.ReadAddress = binaryReader.ReadUInt32().ReverseBytes();
            item.ReadDataType = binaryReader.ReadUInt16().ReverseBytes();
            ReadWords(binaryReader, item.Reserved2);
            item.ReadFunctionCode = binaryReader.ReadUInt16().ReverseBytes();
            item.ReadQuantity1 = binaryReader.ReadUInt16().ReverseBytes();
            item.ReadAddress1 = binaryReader.ReadUInt32().ReverseBytes();
            item.Reserved3 = binaryReader.ReadUInt16().ReverseBytes();
            item.ReadQuantity2 = binaryReader.ReadUInt16().ReverseBytes();
            item.ReadAddress2 = binaryReader.ReadUInt32().ReverseBytes();
            item.OutAddress = binaryReader.ReadUInt16().ReverseBytes();
            item.WriteQuantity = binaryReader.ReadUInt16().ReverseBytes();
            item.WriteAddress = binaryReader.ReadUInt32().ReverseBytes();
            item.WriteDataType = binaryReader.ReadUInt16().ReverseBytes();
            ReadWords(binaryReader, item.Reserved4);
            item.WriteFunctionCode = binaryReader.ReadUInt16().ReverseBytes();
            item.WriteQuantity1 = binaryReader.ReadUInt16().ReverseBytes();
            item.WriteAddress1 = binaryReader.ReadUInt32().ReverseBytes();
            item.Reserved5 = binaryReader.ReadUInt16().ReverseBytes();
            item.WriteQuantity2 = binaryReader.ReadUInt16().ReverseBytes();
            item.WriteAddress2 = binaryReader.ReadUInt32().ReverseBytes();
            ReadWords(binaryReader, item.Reserved6);
            return item;
        }

        /// <summary>
        /// Mirrors ReadItem. Fields and reserved arrays must keep exactly the same order and sizes
        /// in both methods, since a change to one alone shifts every later field of the connection.
        /// </summary>
        private static void WriteItem(BinaryWriter binaryWriter, Ah5x0DataExchangeItem item)
        {
            binaryWriter.Write(item.Flag.ReverseBytes());
            binaryWriter.Write(item.StationAddress.ReverseBytes());
            // RemoteIp is written as it is; an array of other than 4 bytes would change the item's
            // length.
            binaryWriter.Write(item.RemoteIp);
            binaryWriter.Write(item.RefreshCycle.ReverseBytes());
            binaryWriter.Write(item.Timeout.ReverseBytes());
            binaryWriter.Write(item.Enable.ReverseBytes());
            binaryWriter.Write(item.Device.ReverseBytes());
            binaryWriter.Write(item.MaxDataSize.ReverseBytes());
            WriteWords(binaryWriter, item.Reserved1);
            binaryWriter.Write(item.InAddress.ReverseBytes());
            binaryWriter.Write(item.ReadQuantity.ReverseBytes());
            binaryWriter.Write(item.ReadAddress.ReverseBytes());
            binaryWriter.Write(item.ReadDataType.ReverseBytes());
            WriteWords(binaryWriter, item.Reserved2);
            binaryWriter.Write(item.ReadFunctionCode.ReverseBytes());
            binaryWriter.Write(item.ReadQuantity1.ReverseBytes());
            binaryWriter.Write(item.ReadAddress1.ReverseBytes());
            binaryWriter.Write(item.Reserved3.ReverseBytes());
            binaryWriter.Write(item.ReadQuantity2.ReverseBytes());
            binaryWriter.Write(item.ReadAddress2.ReverseBytes());
            binaryWriter.Write(item.OutAddress.ReverseBytes());
            binaryWriter.Write(item.WriteQuantity.ReverseBytes());
            binaryWriter.Write(item.WriteAddress.ReverseBytes());
            binaryWriter.Write(item.WriteDataType.ReverseBytes());
            WriteWords(binaryWriter, item.Reserved4);
            binaryWriter.Write(item.WriteFunctionCode.ReverseBytes());
            binaryWriter.Write(item.WriteQuantity1.ReverseBytes());
            binaryWriter.Write(item.WriteAddress1.ReverseBytes());
            binaryWriter.Write(item.Reserved5.ReverseBytes());
            binaryWriter.Write(item.WriteQuantity2.ReverseBytes());
            binaryWriter.Write(item.WriteAddress2.ReverseBytes());
            WriteWords(binaryWriter, item.Reserved6);
        }

        /// <summary>
        /// Stream overload, told apart from the request-sending ReadWords by its BinaryReader
        /// parameter. A null array throws on words.Length.
        /// </summary>
        private static void ReadWords(BinaryReader binaryReader, ushort[] words)
        {
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = binaryReader.ReadUInt16().ReverseBytes();
            }
        }

        /// <summary>
        /// Counterpart of the stream ReadWords: writes every word of the array in order, with
        /// ReverseBytes applied.
        /// </summary>
        private static void WriteWords(BinaryWriter binaryWriter, ushort[] words)
        {
            foreach (ushort word in words)
            {
                binaryWriter.Write(word.ReverseBytes());
            }
        }
    }
}
