using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.CustomUI;


namespace Obledex.PLC.Communication.AhSeries
{
    /// <summary>
    /// Wraps one connection and drives each request/response exchange with the controller. The
    /// factory's RequestBlock and ResponseBlock hold only the last exchange, so each response must
    /// be read before the next Pack/SendAndReceive pair. Public operations report failure by
    /// returning false and setting LastErrorMessage. Most failure paths also close the link.
    /// </summary>
    public class AhSeries
    {
        /// <summary>通訊物件。</summary>
        protected internal readonly Common.Communication.Communication Communication;

        /// <summary>上一次錯誤訊息。</summary>
        public string LastErrorMessage { get; protected set; } = string.Empty;

        /// <summary>構造子。</summary>
        /// <param name="connector">連線器。包括ComPort、乙太網路等</param>
        public AhSeries(Common.Communication.Connector.IConnector connector)
        {            
            // The Communication object is created once and is never replaced. Close only drops the
            // link, and later calls reopen it on demand.
            Communication = new Common.Communication.Communication(connector);
        }

        /// <summary>使用者是否取消操作。</summary>
        public bool IsCancelled { get; set; }        
        /// <summary>
        /// 是否保持與PLC的連線。
        /// </summary>
        public bool IsKeepCommunication { get; set; }

        /// <summary>
        /// 上一次的例外錯誤代碼
        /// </summary>
        public ushort LastExceptionCode { get; private set; }

        /// <summary>
        /// 取得SR裝置位址。
        /// </summary>
        /// <param name="x">SR編號。</param>
        /// <returns>SR裝置位址。</returns>
        public static uint GetSrDeviceAddress(uint x)
        {
            // SR numbers map linearly onto this device address range. For example, SR 22 gives
            // 0xC000 + 22 = 0xC016.
            return 0xC000 + x;
        }

        /// <summary>
        /// 關閉連線。
        /// </summary>
        public void Close()
        {
            // The null-conditional covers calls made while the constructor is still failing.
            Communication?.Close();
        }


        #region AH500
        /// <summary>檢查PLC的機型、韌體版本、機碼和現在的程式是否相符，掃描系統所有模組並取得寄交資訊/示教區資訊。</summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ProgressNotify">進度通知。</param>
        /// <param name="ahSeriesScanInfo">Ah系列機種的掃描訊息。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <returns> true：成功  false：失敗。</returns>
        public bool Scan(short slaveID, AhStructureGetDeviceDataAndCheck ahStructure, Action<int> ProgressNotify,
                                   out Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesScanInfo, ReferenceBool isTaskCanceled)
        {
            // The out value is always assigned, even on failure, so callers can pass a fresh
            // variable.
            ahSeriesScanInfo = new Common.Communication.Protocol.AH.AhSeriesInfo();
            byte[] sendData = null;
            byte[] recvData = null;
            try
            {
                // When the caller already holds an open link, IsKeepCommunication is left as the
                // caller set it. The success path at the end still closes the link and clears the
                // flag in both cases, so after Scan returns true the link is not left open for the
                // caller, whoever opened it.
                if (!Communication.IsConnected())
                {
                    // Setting the keep flag before opening stops the nested helpers from closing
                    // the link between steps. It is cleared again only on success at the end or
                    // inside CommunicationFailedOrCancelled.
                    IsKeepCommunication = true;
                    Communication.Open();
                }
                // CheckDeviceAndGetData already recorded the failure message. It is replaced with
                // the cancel text only when the user declined the label mismatch prompt.
                if (!CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesScanInfo))
                {
                    if (IsCancelled)
                    {
                        LastErrorMessage = Language.CancelScan;
                    }
                    return false;
                }

                // isTaskCanceled is sampled only between phases, never during an exchange or
                // inside the detection loop, so a cancel raised mid-request takes effect only
                // after the current request has completed. Cancelling returns false with
                // CancelScan as the message and closes the link through the shared failure path,
                // leaving the out value partly filled.
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelScan);
                }
                // Progress is reported at fixed phase points, 5, 30, 80 and 100, rather than per
                // rack or per poll. A null callback simply skips reporting and changes nothing
                // else.
                ProgressNotify?.Invoke(5);

                // The co-processor check applies only to this CPU family. For other CPUs the match
                // flag stays true, so the redundant-rack test below can never fail for them.
                bool isAh5x0 = Define.Protocol.Communication.MapAhSeries.IsAh5x0(ahSeriesScanInfo.AhSystemData.CPUModuleNo);
                bool isCpuFirmwareAndCoProcessorMatch = true;
                // The co-processor version stays 0 for other CPUs. It is used only in the
                // threshold comparison just below and in the firmware message further down, and
                // both of those run only when isAh5x0 is true, so the 0 is never shown to the
                // user.
                ushort coProcessorMainVersion = 0;

                if (isAh5x0)
                {
                    // When the version read fails, the helper has already stored its own message
                    // and closed the link. This call then replaces LastErrorMessage with the
                    // packet factory's last error text and closes again, so an exception message
                    // recorded by the helper does not survive to the caller.
                    if (!GetCoProcessorVersion(slaveID, out coProcessorMainVersion, out ushort coProcessorSubVersion))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                    // Both firmware levels must reach these minimums. Otherwise a redundant rack
                    // found later aborts the scan with a firmware message.
                    if (ahSeriesScanInfo.AhSystemData.CPUModuleVer < 0x1070 || coProcessorMainVersion < 0x1040)
                    {
                        // For example, CPU firmware 0x1070 with co-processor 0x1030 clears the
                        // flag: the CPU meets its minimum, but 0x1030 is below 0x1040. Values of
                        // exactly 0x1070 and 0x1040 keep the flag true, because both comparisons
                        // are strict less-than tests.
                        isCpuFirmwareAndCoProcessorMatch = false;
                    }
                }

                // 取得模組狀態 - 使用Function Code 0x4252
                Communication.AhPacketFactory.Set4252FuncParams(slaveID, 0);
                // This request starts module auto-detection with parameter 0. Its response carries
                // no rack data used here.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                // An empty reply array stands for a failed transfer and is tested first, so Unpack
                // never sees zero bytes. When Unpack rejects the frame, GetLastError supplies the
                // text that becomes LastErrorMessage. Most exchanges below repeat this same
                // two-part test before touching ResponseBlock.
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelScan);
                }
                ProgressNotify?.Invoke(30);

                // scanOver starts false so the polling body runs at least once. The first poll
                // follows directly after the start request above, with no wait between them.
                bool scanOver = false;
                // The detection request is re-sent until the controller reports AutoDetectStatus
                // 1. There is no retry limit or delay, so a controller that never finishes keeps
                // this loop running until a send fails or throws.
                while (!scanOver)
                {
                    // Parameter 1 polls the detection that was started with parameter 0 above.
                    // Each reply overwrites ResponseBlock, so AutoDetectStatus, RackCount and Data
                    // are all taken from the newest reply only, never merged across polls.
                    Communication.AhPacketFactory.Set4252FuncParams(slaveID, 1);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    // Only the exact value 1 ends polling. Any other status, including values the
                    // code does not otherwise know, keeps the loop going.
                    scanOver = (Communication.AhPacketFactory.ResponseBlock.AutoDetectStatus == 1);
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelScan);
                }
                ProgressNotify?.Invoke(80);

                // The rack table comes from the last polling response, the one that reported
                // detection complete.
                using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                    // Each rack record is read in sequence: rack number, rack id, power word, then
                    // one fixed-size record per slot. Reading fewer or more fields than the
                    // controller sends shifts every later rack out of alignment.
                    for (int i = 1; i <= Communication.AhPacketFactory.ResponseBlock.RackCount; i++)
                    {
                        // The 1-based loop index is passed to the constructor and becomes the
                        // rack's BID. ReverseBytes turns each big-endian wire word into host
                        // order: BinaryReader reads little-endian, so the bytes 00 02 come back as
                        // 0x0200 and ReverseBytes makes them 0x0002.
                        Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo = new Common.Communication.Protocol.AH.AhSeriesRackInfo(i)
                        {
                            RackNo = binaryReader.ReadUInt16().ReverseBytes(),
                            RackId = binaryReader.ReadUInt16().ReverseBytes()
                        };

                        // The first rack in the response is treated as the master rack. The slot
                        // count depends on that flag and on the rack id.
                        bool isMasterRack = i == 1;
                        // GetSlotNumber decides how many 10-byte slot records follow this rack's
                        // header. If it disagrees with what the controller actually sent, every
                        // later read is misaligned, and a read past the end of Data throws
                        // EndOfStreamException, which the catch below turns into a failed scan
                        // with the link closed.
                        bool isAhEmc = Define.Protocol.Communication.MapAhSeries.IsAhEmc(ahSeriesScanInfo.AhSystemData.CPUModuleNo);
                        int slotNumber = Define.Protocol.Communication.MapAhSeries.GetSlotNumber(isAhEmc, isMasterRack, (int)ahSeriesRackInfo.RackId);
                        // Because the EMC test is folded in, no rack counts as redundant on an EMC
                        // CPU. EMC systems therefore take the single-supply branch below every
                        // time and can never trigger the firmware check.
                        bool isRundantRack = !isAhEmc && Define.Protocol.Communication.MapAhSeries.IsRundantRack(isMasterRack, (int)ahSeriesRackInfo.RackId);

                        // The firmware check fails only when the system actually contains a
                        // redundant rack, so older CPUs still scan non-redundant systems.
                        if (isAh5x0 && isRundantRack && !isCpuFirmwareAndCoProcessorMatch)
                        {
                            // Both firmware words are formatted with GetDdfVersionFromLast2Bytes
                            // and placed into the message in CPU-then-co-processor order. Racks
                            // parsed before this one stay in the out value, but the method returns
                            // false and closes the link.
                            string productFirmware = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSeriesScanInfo.AhSystemData.CPUModuleVer);
                            string coProcessorFirmware = DataConvert.GetDdfVersionFromLast2Bytes(coProcessorMainVersion);
                            string msg = string.Format(Language.Ah5x0FirmwareTooOld, productFirmware, coProcessorFirmware);
                            return CommunicationFailedOrCancelled(msg);
                        }

                        // The power word is consumed for every rack before the branch, keeping the
                        // stream aligned whichever way it is interpreted.
                        ushort powerInfoValue = binaryReader.ReadUInt16().ReverseBytes();
                        if (!isRundantRack)
                        {
                            // A non-redundant rack keeps the whole power word as the id and sets
                            // no status, so PowerInfoList ends up with exactly one entry. Download
                            // reads PowerInfoList[1] only for racks that pass the same redundancy
                            // test, so the entry count must follow that test.
                            Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                            {
                                PowerId = powerInfoValue,
                            };
                            ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo);
                        }
                        else
                        {
                            // A redundant rack packs two supplies into one word, one per byte. Bit
                            // 7 of each byte is the status and the low 7 bits are the id. For
                            // example, 0x8583 gives supply 1 status 0x80 id 5, and supply 2 status
                            // 0x80 id 3.
                            ushort powerInde1Status = (ushort)((powerInfoValue >> 8) & 0x0080);
                            ushort powerInde1Id = (ushort)((powerInfoValue >> 8) & 0x007F);
                            ushort powerInde2Status = (ushort)((powerInfoValue) & 0x0080);
                            ushort powerInde2Id = (ushort)((powerInfoValue) & 0x007F);

                            Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo1 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                            {
                                PowerId = powerInde1Id,
                                Status = powerInde1Status,
                            };
                            Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo2 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                            {
                                PowerId = powerInde2Id,
                                Status = powerInde2Status,
                            };
                            // The two supplies are added in byte order, high byte first, so index
                            // 0 is supply 1 and index 1 is supply 2. Download depends on that
                            // order when it rebuilds the word from PowerInfoList[0] and
                            // PowerInfoList[1].
                            ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo1);
                            ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo2);
                        }


                        // j only counts records. The SID stored on each slot is read from the
                        // record itself, so it need not equal j.
                        for (int j = 1; j <= slotNumber; j++)
                        {
                            // The first byte of each slot record is skipped. The slot id follows
                            // it.
                            binaryReader.ReadByte();
                            Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo = new Common.Communication.Protocol.AH.AhSeriesSlotInfo()
                            {
                                SID = binaryReader.ReadByte(),
                            };
                            // As in Upload, a module id of 0 stands for an empty slot. Such
                            // records are still present in the reply and are kept like any other,
                            // so SlotInfoList always has slotNumber entries for this rack.
                            ahSeriesSlotInfo.AhSlotBasicInformation.ModuleID = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotBasicInformation.Version = binaryReader.ReadUInt16().ReverseBytes();
                            // Each slot record is 1+1+2+2+2+2 = 10 bytes. Status and error code
                            // are the last two words.
                            ahSeriesSlotInfo.AhSlotBasicInformation.ModuleStatus = (Define.Enum.AhModuleStatus)binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<Define.Enum.AhModuleStatus>();
                            // ModuleErrorCode is the last field of the record, so after it the
                            // reader sits on the next slot's leading byte or, after the final
                            // slot, on the next rack's number word.
                            ahSeriesSlotInfo.AhSlotBasicInformation.ModuleErrorCode = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesRackInfo.SlotInfoList.Add(ahSeriesSlotInfo);
                        }

                        // The rack is added only after all of its slots are read. If a later rack
                        // fails, racks already added remain in the out value even though Scan
                        // returns false.
                        ahSeriesScanInfo.RackInfoList.Add(ahSeriesRackInfo);
                    }
                }
                ProgressNotify?.Invoke(100);
            }
            catch (Exception ex)
            {
                // Any exception in this block, such as a short response that runs the reader off
                // the end of the stream, lands here. It records the exception message and closes
                // the link exactly as a protocol failure does.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // The connection is closed only on success. Failure paths close through
            // CommunicationFailedOrCancelled instead.
            Communication.Close();
            // Clearing the flag here means a caller that had set IsKeepCommunication before
            // calling Scan loses that setting. Later helper calls then close the link after each
            // of their own requests until something sets the flag again.
            this.IsKeepCommunication = false;
            return true;
        }

        /// <summary>檢查PLC的機型、韌體版本、機碼和現在的程式是否相符，並上傳機架資訊。</summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ProgressNotify">進度通知。</param>
        /// <param name="ahSeriesUploadInfo">Ah系列機種的上傳訊息。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <returns>true：成功  false：失敗。</returns>
        public bool Upload(short slaveID, AhStructureUpload ahStructure, Action<int> ProgressNotify,
                                     out Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // The out value is always assigned so the partial result is defined on every return
            // path.
            ahSeriesUploadInfo = new Common.Communication.Protocol.AH.AhSeriesInfo();
            try
            {
                // Connection handling matches Scan: the link is opened with the keep flag set, the
                // helpers called below leave it open, and each return path closes it, either
                // through CommunicationFailedOrCancelled or through the close at the end.
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }
                if (!CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesUploadInfo))
                {
                    if (IsCancelled)
                    {
                        LastErrorMessage = Language.CancelScan;
                    }
                    return false;
                }
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelScan);
                }
                ProgressNotify?.Invoke(5);

                // 取得機架資訊
                Communication.AhPacketFactory.Set4258FuncParamsAreaCode0000(slaveID);
                // Area 0000 of request 0x4258 returns the system table header: rack count, IO
                // table checksum and IO table code. The checksum and code are stored so that
                // PreHwDownload can send them back unchanged in area 0000 of request 0x4257.
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                // These header fields, and RackCount just below, must be read now, before the
                // per-rack requests overwrite ResponseBlock.
                ahSeriesUploadInfo.IOTableChecksum = Communication.AhPacketFactory.ResponseBlock.IOTableChecksum;
                ahSeriesUploadInfo.IOTableCode = Communication.AhPacketFactory.ResponseBlock.IOTableCode;

                // 準備存放各機架資訊的空間，在取得各機架資訊時填入實際值
                int rackCount = Communication.AhPacketFactory.ResponseBlock.RackCount;
                // Rack entries are created with BIDs 1..rackCount before any rack data is read.
                // The per-rack request below is addressed by that BID.
                for (int i = 1; i <= rackCount; i++)
                {
                    // The rack count drives both this list and the per-rack loop below. A count of
                    // 0 leaves RackInfoList empty, so no rack, slot, config or M-to-D slot
                    // requests are made and the upload moves straight on to the later areas.
                    Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo = new Common.Communication.Protocol.AH.AhSeriesRackInfo(i);
                    ahSeriesUploadInfo.RackInfoList.Add(ahSeriesRackInfo);
                }

                if (isTaskCanceled.Value)
                {
                    // From here on a cancel is reported with Language.Cancel, not the scan text
                    // used before the rack data was read.
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(10);

                // 一機架或二機架
                foreach (Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo in ahSeriesUploadInfo.RackInfoList)
                {
                    // 詢問單一機架系統表基本資料
                    int bid = ahSeriesRackInfo.BID;
                    // Area 0001 asks for one rack's table by BID. The reply header carries the
                    // rack number, rack id and power word, and its Data holds only the slot
                    // records parsed below.
                    Communication.AhPacketFactory.Set4258FuncParamsAreaCode0001(slaveID, bid);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                    // Unlike Scan, the rack number and id come from named header fields of the
                    // reply rather than from the start of the Data stream, so Data begins directly
                    // with the first slot's leading byte.
                    ahSeriesRackInfo.RackNo = Communication.AhPacketFactory.ResponseBlock.RackNo;
                    ahSeriesRackInfo.RackId = Communication.AhPacketFactory.ResponseBlock.RackId;
                    // Unlike Scan, the master rack here is decided by BID 1, the value assigned
                    // when the entry was created.
                    bool isMasterRack = bid == 1;
                    // The EMC test uses the CPU number read during the device check, so it gives
                    // the same answer for every rack in this loop.
                    bool isAhEmc = Define.Protocol.Communication.MapAhSeries.IsAhEmc(ahSeriesUploadInfo.AhSystemData.CPUModuleNo);
                    int slotNumber = Define.Protocol.Communication.MapAhSeries.GetSlotNumber(isAhEmc, isMasterRack, (int)ahSeriesRackInfo.RackId);
                    bool isRundantRack = !isAhEmc && Define.Protocol.Communication.MapAhSeries.IsRundantRack(isMasterRack, (int)ahSeriesRackInfo.RackId);
                    if (!isRundantRack)
                    {
                        // 非冗餘有可能是基本機架和C系列的擴充機架
                        Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                        {
                            PowerId = Communication.AhPacketFactory.ResponseBlock.PowerId,
                        };
                        ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo);
                    }
                    else
                    {
                        // 是冗餘系統，有兩個電源模組
                        Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo1 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                        {
                            PowerId = (ushort)((Communication.AhPacketFactory.ResponseBlock.PowerId >> 8) & 0x00FF),
                        };
                        Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo2 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                        {
                            PowerId = (ushort)((Communication.AhPacketFactory.ResponseBlock.PowerId) & 0x00FF),
                        };
                        // Unlike Scan, this redundant split keeps whole bytes, so each status bit
                        // stays inside its id. Download packs the two ids back as high byte then
                        // low byte, so an uploaded 0x8583 becomes 0x85 and 0x83 here and returns
                        // to 0x8583 on download.
                        ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo1);
                        ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo2);
                    }
                    using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        // Each slot config record is 1+1+2+2+2+4+2+2+4+2 = 22 bytes, matching
                        // SLOT_CONFIG_DATA_LENGTH. The first byte is skipped.
                        for (int i = 1; i <= slotNumber; i++)
                        {
                            Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo = new Common.Communication.Protocol.AH.AhSeriesSlotInfo();
                            binaryReader.ReadByte();
                            // 如果模組沒有被插入，就會沒資料
                            ahSeriesSlotInfo.SID = binaryReader.ReadByte();
                            // The device types and word counts are 2-byte fields and the two start
                            // numbers are 4-byte fields. Each is reversed from big-endian, and
                            // PreHwDownload writes them back in this same order.
                            ahSeriesSlotInfo.AhSlotConfigData.ModuleId = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.Version = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.InDeviceType = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.InStartNo = binaryReader.ReadUInt32().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.InWordCount = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.OutDeviceType = binaryReader.ReadUInt16().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.OutStartNo = binaryReader.ReadUInt32().ReverseBytes();
                            ahSeriesSlotInfo.AhSlotConfigData.OutWordCount = binaryReader.ReadUInt16().ReverseBytes();
                            // Empty slots are kept too, so SlotInfoList has exactly slotNumber
                            // entries. The M-to-D step below indexes this list by the reply's SID
                            // minus 1, so this count also bounds the SIDs that step accepts.
                            ahSeriesRackInfo.SlotInfoList.Add(ahSeriesSlotInfo);
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(30);


                // 取得I/O配置表資訊
                Communication.AhPacketFactory.Set4258FuncParamsAreaCode0002(slaveID);
                // Area 0002 returns the IO configuration header. Its checksum and quantity are
                // stored for the matching area 0002 write in PreHwDownload.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                ahSeriesUploadInfo.IOConfigChecksum = Communication.AhPacketFactory.ResponseBlock.IOConfigChecksum;
                ahSeriesUploadInfo.IOConfigQuantity = Communication.AhPacketFactory.ResponseBlock.IOConfigQuantity;

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(35);

                // 上傳各模組I/O資料
                foreach (Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo in ahSeriesUploadInfo.RackInfoList)
                {
                    // Config areas are requested rack by rack and slot by slot in list order, with
                    // one request per occupied slot. Each reply is consumed before the next
                    // request replaces it.
                    foreach (Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesRackInfo.SlotInfoList)
                    {
                        // A module id of 0 marks an empty slot. No config area is requested for
                        // it, so ConfigDataLength stays at its default.
                        if (ahSeriesSlotInfo.AhSlotConfigData.ModuleId != 0)
                        {
                            // Area 0003 addresses one module by the rack's stored BID and the SID
                            // read from its slot record.
                            Communication.AhPacketFactory.Set4258FuncParamsAreaCode0003(slaveID,
                                                                                        ahSeriesRackInfo.BID,
                                                                                        ahSeriesSlotInfo.SID);
                            sendData = Communication.AhPacketFactory.Pack(null, 0);
                            recvData = Communication.SendAndReceive(sendData);
                            if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                            // ConfigDataLength is in 16-bit words. The loop below reads that many
                            // big-endian words from the response.
                            ahSeriesSlotInfo.ConfigDataLength = Communication.AhPacketFactory.ResponseBlock.ConfigDataLength;

                            // A zero length leaves ConfigData empty. PreHwDownload then sends this
                            // slot's area 0003 write with no payload, but still with the length 0
                            // and the checksum.
                            if (ahSeriesSlotInfo.ConfigDataLength != 0)
                            {
                                using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                                {
                                    // If the reply holds fewer than ConfigDataLength words,
                                    // ReadUInt16 throws at the end of the stream and the upload
                                    // fails through the catch, closing the link.
                                    for (int i = 0; i < ahSeriesSlotInfo.ConfigDataLength; i++)
                                    {
                                        ahSeriesSlotInfo.ConfigData.Add(binaryReader.ReadUInt16().ReverseBytes());
                                    }
                                }
                            }

                            // The checksum is stored even when the length is 0, because the
                            // download sends it in either case.
                            ahSeriesSlotInfo.ConfigDataChecksum = Communication.AhPacketFactory.ResponseBlock.ConfigDataChecksum;
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(45);


                // 取得M TO D配置表資訊
                Communication.AhPacketFactory.Set4258FuncParamsAreaCode0004(slaveID);
                // Area 0004 returns the M-to-D header: a checksum and the number of M-to-D entries
                // to fetch one by one with area 0005.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                ahSeriesUploadInfo.IOMStoDChecksum = Communication.AhPacketFactory.ResponseBlock.IOMStoDChecksum;
                // IOMStoDQuantity bounds the area 0005 loop below, and PreHwDownload later sends
                // both of these values back in its area 0004 write.
                ahSeriesUploadInfo.IOMStoDQuantity = Communication.AhPacketFactory.ResponseBlock.IOMStoDQuantity;

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(50);

                // 上傳M TO D
                for (int i = 0; i < ahSeriesUploadInfo.IOMStoDQuantity; i++)
                {
                    // Entries are requested by a 0-based index from 0 to IOMStoDQuantity minus 1,
                    // so a quantity of 0 makes no requests at all.
                    Communication.AhPacketFactory.Set4258FuncParamsAreaCode0005(slaveID, i);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                    // The reply names its own rack and slot as 1-based BID and SID, which are
                    // turned into list indices here. For example, BID 2 and SID 3 select
                    // RackInfoList[1].SlotInfoList[2]. A value outside the lists throws
                    // ArgumentOutOfRangeException and fails the upload.
                    int bid = Communication.AhPacketFactory.ResponseBlock.BID - 1;
                    int sid = Communication.AhPacketFactory.ResponseBlock.SID - 1;
                    Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo = ahSeriesUploadInfo.RackInfoList[bid].SlotInfoList[sid];

                    // MsToDAmount tells how many pairs this one reply carries, and the pairs read
                    // below are appended to that slot's AhMsToDDataList.
                    ahSeriesSlotInfo.MsToDAmount = Communication.AhPacketFactory.ResponseBlock.MsToDAmount;
                    using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        // Each M-to-D pair is two 4-byte big-endian numbers. MsToDAmount pairs are
                        // read from one response.
                        for (int j = 0; j < ahSeriesSlotInfo.MsToDAmount; j++)
                        {
                            Common.Communication.Protocol.AH.AhMsToDData ahMsToDData = new Common.Communication.Protocol.AH.AhMsToDData()
                            {
                                MsNumber = binaryReader.ReadUInt32().ReverseBytes(),
                                DNumber = binaryReader.ReadUInt32().ReverseBytes(),
                            };
                            ahSeriesSlotInfo.AhMsToDDataList.Add(ahMsToDData);
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(60);

                // 取得CPU Module參數資訊及展開
                foreach (IParamRW paramRW in ahStructure.ParamRWList)
                {
                    // Only parameter blocks read with 0x4221 and written with 0x4222 are uploaded
                    // here. Other blocks in the list are skipped.
                    if (this.IsHwconfigCpuParamRW(paramRW))
                    {
                        // SplitParamNoToList turns the block's ParamNo text into parameter
                        // numbers. A block that yields no numbers is skipped entirely and adds no
                        // ParameterInfo.
                        List<uint> ParamNoList = paramRW.ParamNo.SplitParamNoToList();
                        if (ParamNoList.Count > 0)
                        {
                            // The block size is the total word size of the description-file
                            // parameters whose numbers appear in the block's ParamNo list.
                            uint wordSizeOfTotalParameters = ParameterOperator.GetWordSizeOfTotalParameters(ahStructure.DdfParameterValueList.Where(x => ParamNoList.Any(y => y == x.Param_N)));
                            // AreaCode is parsed from hex text, so "0100" becomes 256. WordCount
                            // records the total size computed above, and HwDownload later splits
                            // that same total into write chunks.
                            Common.Communication.Protocol.AH.ParameterInfo ahParameterInfo = new Common.Communication.Protocol.AH.ParameterInfo()
                            {
                                AreaCode = Convert.ToUInt16(paramRW.AreaCode, 16),
                                WordCount = (ushort)wordSizeOfTotalParameters,
                            };

                            // 因為AH500的讀參數指令有所限制，一次只能讀MAX_READ_PARAMETER_WORD_COUNT Word，超過這個需要分次讀
                            int dLoopCount = ((int)wordSizeOfTotalParameters + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;
                            // The total is split with a ceiling division. For example, 500 words
                            // gives (500 + 233) / 234 = 3 reads of 234, 234 and 32 words. A total
                            // of 0 gives no reads, and the block is still added, with an empty
                            // DataList.
                            for (int idx = 0; idx < dLoopCount; idx++)
                            {
                                // Each read starts where the previous one ended, so the offsets in
                                // the 500-word example are 0, 234 and 468.
                                int startWordCount = idx * MAX_READ_PARAMETER_WORD_COUNT;
                                int currentWordCount = MAX_READ_PARAMETER_WORD_COUNT;
                                if (idx == dLoopCount - 1)
                                {
                                    currentWordCount = (int)wordSizeOfTotalParameters - idx * MAX_READ_PARAMETER_WORD_COUNT;
                                }
                                Communication.AhPacketFactory.Set4221FuncParams(slaveID,
                                                                                (int)ahParameterInfo.AreaCode,
                                                                                startWordCount,
                                                                                currentWordCount);
                                sendData = Communication.AhPacketFactory.Pack(null, 0);
                                recvData = Communication.SendAndReceive(sendData);
                                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }

                                // Request項目裡PLC回覆要讀的資料筆數
                                if (currentWordCount != Communication.AhPacketFactory.RequestBlock.WordCount)
                                {
                                    // The check reads RequestBlock.WordCount, not a ResponseBlock
                                    // field. Any mismatch aborts the whole upload with
                                    // WordCountIncorrect and closes the link.
                                    return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                                }

                                // Response項目裡PLC實際回填的資料筆數，可能少於要求的筆數，不足的部分補0
                                if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                                {
                                    // Data.Length / 2 rounds down, so a trailing odd byte in the
                                    // reply is never read.
                                    int numberOfDataInResponse = Communication.AhPacketFactory.ResponseBlock.Data.Length / 2;
                                    int numberOfAdditionalZeros = 0;
                                    // A short reply is padded with zeros so DataList always holds
                                    // exactly WordCount words. For example, asking for 234 and
                                    // getting 200 adds 34 zeros. Download later indexes DataList
                                    // by word position, so this padding is what keeps those
                                    // indices valid.
                                    if (currentWordCount > numberOfDataInResponse)
                                    {
                                        // PLC中的DDF檔案某些參數會設定比實際用量還大的值
                                        numberOfAdditionalZeros = currentWordCount - numberOfDataInResponse;
                                    }
                                    using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                                    {
                                        // A reply longer than requested is cut at
                                        // currentWordCount. Together with the padding below, each
                                        // read therefore adds exactly currentWordCount words to
                                        // DataList.
                                        int numberToRead = Math.Min(currentWordCount, numberOfDataInResponse);
                                        for (int value = 0; value < numberToRead; value++)
                                        {
                                            ahParameterInfo.DataList.Add(binaryReader.ReadUInt16().ReverseBytes());
                                        }
                                    }

                                    for (int additionalZeroCount = 0; additionalZeroCount < numberOfAdditionalZeros; additionalZeroCount++)
                                    {
                                        // Zeros go right after the real words of the same chunk. A
                                        // short chunk in the middle therefore still leaves every
                                        // later chunk at its correct word position in DataList.
                                        ahParameterInfo.DataList.Add(0);
                                    }
                                }

                            }
                            // One ParameterInfo per qualifying block is added, in ParamRWList
                            // order. HwDownload later walks this list in the same order.
                            ahSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(ahParameterInfo);
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                // GetDataExchange below runs with the keep flag still set, so it leaves the link
                // open on success and closes it only when it fails.
                ProgressNotify?.Invoke(80);

                // 取得Data Exchange
                if (!GetDataExchange(slaveID, ahStructure, ref ahSeriesUploadInfo))
                {
                    if (IsCancelled)
                    {
                        LastErrorMessage = Language.CancelScan;
                    }
                    return false;
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                ProgressNotify?.Invoke(100);

            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // On success the upload closes the link and clears the keep flag, just as Scan does.
            Communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        /// <summary>執行下載。</summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ahSeriesDownloadInfo">Ah系列機種的下載訊息。</param>
        /// <param name="ProgressNotify">進度通知。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <param name="compareControllerFwAndDdfVersion">是否要檢查主機的韌體是否能支援DDF。</param>
        /// <returns> true：成功  false：失敗。</returns>
        public bool Download(short slaveID, AhStructureDownload ahStructure, Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesDownloadInfo,
            Action<int> ProgressNotify, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            // The three phases share two values. isStopPlc tells the last phase whether to offer
            // to restart the controller. accessCode carries the code obtained in the first phase,
            // and a retry may refresh it.
            ReferenceBool isStopPlc = new ReferenceBool();
            ReferenceInt accessCode = new ReferenceInt();
            // Each phase closes the link on its own failure. A failed phase means later phases are
            // not run, and the controller may be left stopped.
            if (!PreHwDownload(slaveID, ahStructure, ahSeriesDownloadInfo, ProgressNotify, isTaskCanceled, isStopPlc, accessCode, compareControllerFwAndDdfVersion))
            {
                return false;
            }
            // Only PostHwDownload closes the link on success. PreHwDownload and HwDownload return
            // true with the link still open, so each following phase continues on the same
            // connection.
            if (!HwDownload(slaveID, ahStructure, ahSeriesDownloadInfo, accessCode, ProgressNotify, isTaskCanceled))
            {
                return false;
            }
            if (!PostHwDownload(slaveID, isStopPlc, accessCode))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 檢查PLC的機型、韌體版本、機碼和現在的程式是否相符，讓PLC切換到停止，並下載機架資訊、I/O配置表和M TO D配置表。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ahSeriesDownloadInfo">Ah系列機種的下載訊息。</param>
        /// <param name="ProgressNotify">進度通知。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <param name="isStopPlc">回傳下載前是否把PLC切換到STOP。</param>
        /// <param name="accessCode">回傳取得的存取碼。</param>
        /// <param name="compareControllerFwAndDdfVersion">是否要檢查主機的韌體是否能支援DDF</param>
        /// <returns> true:成功 false:失敗 </returns>
        public bool PreHwDownload(short slaveID, AhStructureDownload ahStructure, Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesDownloadInfo,
                                  Action<int> ProgressNotify, ReferenceBool isTaskCanceled, ReferenceBool isStopPlc, ReferenceInt accessCode, bool compareControllerFwAndDdfVersion)
        {
            byte[] sendData = null;
            byte[] recvData = null;
            bool isCheckFinished;

            try
            {
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }
                if (!CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesDownloadInfo))
                {
                    if (IsCancelled)
                    {
                        // The download-specific cancel text replaces the failure message only when
                        // the user declined the label prompt. Any other failure keeps the message
                        // that CheckDeviceAndGetData recorded.
                        LastErrorMessage = Language.CancelDownload;
                    }
                    return false;
                }
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelDownload);
                }
                ProgressNotify?.Invoke(5);
                // For a simulator the warning is informational only. The download continues after
                // the user acknowledges it.
                if (Define.Protocol.HWCONFIG.MappingTable.Simulators.IsSimulator(ahSeriesDownloadInfo.AhSystemData.CPUModuleNo))
                {
                    // This prompt has only an OK button, so its result is not checked and
                    // execution continues once it is closed.
                    MyRestrictMessageBox.ShowDialog(Language.AhSimDownloadWarning, Obledex.PLC.Language.Common.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }

                // PLC在運行狀態時，詢問是否暫時切換到STOP
                bool isPlcRunning = ahSeriesDownloadInfo.AhSystemData.CPUModuleStatus == Define.Enum.ModuleStatus.Run;
                // Only a stop that this method caused sets isStopPlc, so the restart prompt
                // appears only in that case.
                if (isPlcRunning)
                {
                    // Declining returns before anything has been written to the controller. The
                    // link is closed and the download cancel text becomes the message.
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, Obledex.PLC.Language.Common.Confirm,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    // Rack 0 and slot 0 are passed, the same values SetOperationStatusOnAllModules
                    // uses. isIgnoreCatch is false, so a thrown exception fails the download. On
                    // failure the helper has already closed the link and set the message.
                    if (!SetOperationStatus(slaveID, Define.Enum.OperationStatus.Stop, 0, 0, false))
                    {
                        return false;
                    }
                    isStopPlc.Value = true;
                }
                else
                {
                    // needRunCmd chooses the rack-status request value below: true sends 0x0000
                    // and false sends 0x8000. It stays true unless the redundant-mode query sets
                    // it otherwise.
                    bool needRunCmd = true;
                    // In redundant configurations every occupied slot on the first rack must be a
                    // module type that supports redundancy. The check runs before anything is
                    // written.
                    if (ahStructure.IsRedundant)
                    {
                        // 檢查CPU機架上的模組是否支援冗餘功能，如果不支援冗餘功能就不能下載
                        foreach (Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesDownloadInfo.RackInfoList[0].SlotInfoList)
                        {
                            // Empty slots, with module id 0, are not checked.
                            if (ahSeriesSlotInfo.AhSlotConfigData.ModuleId != 0)
                            {
                                ushort moduleIdValue = ahSeriesSlotInfo.AhSlotConfigData.ModuleId;
                                // The module id is formatted as four upper-case hex digits before
                                // the lookup, so 0x5A10 becomes "5A10".
                                if (!Define.Protocol.Communication.MapAhSeries.IsModuleIdSupportRundantdantMode(moduleIdValue.ToString("X4")))
                                {
                                    // The failing module's name is appended directly to the
                                    // message text. No separator is added here.
                                    return CommunicationFailedOrCancelled(Language.ModuleNoSupportRedundantMode + ahSeriesSlotInfo.ModuleName);
                                }
                            }
                        }

                        // When the controller reports redundant mode, the answering CPU's role is
                        // queried. Bit 0x8000 is then set in the rack-status request whenever the
                        // second word of the reply is non-zero.
                        if (ahSeriesDownloadInfo.AhSystemData.RedundantMode == 0x01)
                        {
                            Communication.AhPacketFactory.Set422AFuncParams(slaveID, 0x0001);
                            byte[] data;
                            using (MemoryStream memoryStream = new MemoryStream())
                            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                            {
                                // 0x2000 is written byte-reversed, so the payload carries the
                                // bytes 20 00 in big-endian order.
                                ushort modeValue = 0x2000;
                                binaryWriter.Write(modeValue.ReverseBytes());
                                data = memoryStream.ToArray();
                            }
                            // This role query is sent only when the project is redundant and the
                            // controller also reports redundant mode 1. In every other case
                            // needRunCmd stays true.
                            sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                            recvData = Communication.SendAndReceive(sendData);
                            if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                            using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                            {
                                // The first word of the reply is skipped. Only the second word
                                // decides needRunCmd.
                                binaryReader.ReadUInt16();
                                needRunCmd = binaryReader.ReadUInt16().ReverseBytes() == 0;
                            }
                        }
                    }
                    ushort runBit = needRunCmd ? (ushort)0x0000 : (ushort)0x8000;
                    // Request 0x4255 returns the same rack and slot layout that Scan parses, and
                    // here it is read only for the module states.
                    Communication.AhPacketFactory.Set4255FuncParams(slaveID, runBit);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                    using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        // This request is used only to detect any module in Run state. All other
                        // fields are read and discarded so the stream stays aligned. Reading stops
                        // at the first running module, so the rest of the response is left unread.
                        for (int i = 1; i <= Communication.AhPacketFactory.ResponseBlock.RackCount; i++)
                        {
                            // rackNo
                            binaryReader.ReadUInt16().ReverseBytes();
                            // Only the rack id is kept, because GetSlotNumber needs it to know how
                            // many slot records to step over. Unlike Scan, no redundancy check is
                            // made here, since the power word is discarded whichever way it would
                            // be split.
                            ushort rackId = binaryReader.ReadUInt16().ReverseBytes();
                            // powerId
                            binaryReader.ReadUInt16().ReverseBytes();
                            bool isMasterRack = i == 1;
                            int moduleNumber = Define.Protocol.Communication.MapAhSeries.GetSlotNumber(Define.Protocol.Communication.MapAhSeries.IsAhEmc(ahSeriesDownloadInfo.AhSystemData.CPUModuleNo), isMasterRack, rackId);
                            for (int j = 1; j <= moduleNumber; j++)
                            {

                                // The record is the same 10 bytes as in Scan: leading byte, SID,
                                // module id, version, status and error code. The discarded words
                                // are not byte-reversed because their values are never used.
                                binaryReader.ReadByte();
                                // moduleSid
                                binaryReader.ReadByte();
                                // moduleId
                                binaryReader.ReadUInt16();
                                // version
                                binaryReader.ReadUInt16();
                                // Only the status word is converted and compared. A module
                                // reporting Run ends the slot loop at once, and the test after the
                                // slot loop then ends the rack loop.
                                if ((Define.Enum.AhModuleStatus)binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<Define.Enum.AhModuleStatus>() == Define.Enum.AhModuleStatus.Run)
                                {
                                    // A running module found here gets the same stop prompt as a
                                    // running CPU. isStopPlc is not set in this case, so the run
                                    // state is not restored afterwards.
                                    isPlcRunning = true;
                                    break;
                                }
                                // moduleErrorCode
                                binaryReader.ReadUInt16();
                            }
                            if (isPlcRunning)
                            {
                                break;
                            }
                        }
                    }


                    if (isPlcRunning)
                    {
                        if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, Obledex.PLC.Language.Common.Confirm,
                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return CommunicationFailedOrCancelled(Language.CancelDownload);
                        }

                        // This is the same system-wide stop as in the running-CPU branch above.
                        if (!SetOperationStatus(slaveID, Define.Enum.OperationStatus.Stop, 0, 0, false))
                        {
                            return false;
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelDownload);
                }
                ProgressNotify?.Invoke(10);

                // 下載機架資訊
                // 先設定機架數
                Communication.AhPacketFactory.Set4257FuncParamsAreaCode0000(
                    slaveID,
                    (int)ahSeriesDownloadInfo.IOTableChecksum,
                    ahSeriesDownloadInfo.RackInfoList.Count,
                    (int)ahSeriesDownloadInfo.IOTableCode);
                // Area 0000 of 0x4257 sends the IO table checksum and code captured at upload,
                // together with the number of racks about to follow. That count comes from
                // RackInfoList, so it matches the number of area 0001 writes made in the loop
                // below.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // 設計使用列表實際擁有的個數，主機架和擴充機架
                foreach (Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo in ahSeriesDownloadInfo.RackInfoList)
                {
                    // In the download path the master rack is the one with RackNo 1, not the first
                    // entry in the list.
                    bool isMasterRack = ahSeriesRackInfo.RackNo == 0x0001;

                    // This reverses the power-word split used on upload. One supply is sent as its
                    // id. Two supplies are packed as high byte then low byte, so ids 5 and 3
                    // become 0x0503.
                    ushort powerData;
                    // A redundant rack needs two entries in PowerInfoList, or reading
                    // PowerInfoList[1] throws and the download fails through the catch. Every
                    // other rack uses only the first entry.
                    if (!(!Define.Protocol.Communication.MapAhSeries.IsAhEmc(
                        ahSeriesDownloadInfo.AhSystemData.CPUModuleNo) && Define.Protocol.Communication.MapAhSeries.IsRundantRack(isMasterRack, (int)ahSeriesRackInfo.RackId)))
                    {
                        // 無冗餘、C Series的主機架和擴充機架是使用這種
                        powerData = (ushort)(ahSeriesRackInfo.PowerInfoList[0].PowerId);
                    }
                    else
                    {
                        // 冗餘機架有兩個電源，需要組成一個ushort
                        powerData = (ushort)((ahSeriesRackInfo.PowerInfoList[0].PowerId << 8) | ahSeriesRackInfo.PowerInfoList[1].PowerId);
                    }

                    byte[] data = null;
                    using (MemoryStream memoryStream = new MemoryStream())
                    using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                    {
                        // Slot records mirror the 22-byte upload layout. Here the leading byte is
                        // the BID, which the upload skips. Multi-byte fields are byte-reversed to
                        // big-endian, and the single-byte fields are written as they are.
                        foreach (Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesRackInfo.SlotInfoList)
                        {
                            binaryWriter.Write(ahSeriesRackInfo.BID);
                            binaryWriter.Write(ahSeriesSlotInfo.SID);
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.ModuleId.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.Version.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.InDeviceType.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.InStartNo.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.InWordCount.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.OutDeviceType.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.OutStartNo.ReverseBytes());
                            binaryWriter.Write(ahSeriesSlotInfo.AhSlotConfigData.OutWordCount.ReverseBytes());
                        }
                        // The payload is this rack's slot records joined in list order. A rack
                        // with no slots sends an empty array.
                        data = memoryStream.ToArray();
                    }

                    // The rack number, rack id and packed power word go in the request parameters,
                    // and the slot records go in the payload.
                    Communication.AhPacketFactory.Set4257FuncParamsAreaCode0001(slaveID,
                                                                                ahSeriesRackInfo.RackNo,
                                                                                (int)ahSeriesRackInfo.RackId,
                                                                                powerData);
                    // Pack is given the full payload length, so the request carries every slot
                    // record of the rack in one frame.
                    sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelDownload);
                }
                ProgressNotify?.Invoke(15);

                // 下載I/O配置表
                Communication.AhPacketFactory.Set4257FuncParamsAreaCode0002(slaveID,
                                                                            (int)ahSeriesDownloadInfo.IOConfigChecksum,
                                                                            (int)ahSeriesDownloadInfo.IOConfigQuantity);
                // Area 0002 sends the IO configuration checksum and quantity captured at upload,
                // before the per-slot config writes.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                foreach (Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo in ahSeriesDownloadInfo.RackInfoList)
                {
                    foreach (Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesRackInfo.SlotInfoList)
                    {
                        // data is reset for every slot, so a slot with length 0 never reuses
                        // another slot's bytes.
                        byte[] data = null;

                        // 只有在ConfigDataLength不為0時才轉二進位。
                        if (ahSeriesSlotInfo.ConfigDataLength != 0)
                        {
                            using (MemoryStream memoryStream = new MemoryStream())
                            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                            {
                                foreach (ushort configData in ahSeriesSlotInfo.ConfigData)
                                {
                                    // Each config word goes out big-endian, reversing the upload's
                                    // read of the same words.
                                    binaryWriter.Write(configData.ReverseBytes());
                                }
                                data = memoryStream.ToArray();
                            }
                        }
                        // Empty slots are skipped, matching the upload, which read config only for
                        // modules with a non-zero id.
                        if (ahSeriesSlotInfo.AhSlotConfigData.ModuleId != 0)
                        {
                            // The length and checksum travel in the request parameters, even when
                            // the length is 0 and no payload is sent.
                            Communication.AhPacketFactory.Set4257FuncParamsAreaCode0003(slaveID,
                                                                                        ahSeriesRackInfo.BID,
                                                                                        ahSeriesSlotInfo.SID,
                                                                                        ahSeriesSlotInfo.ConfigDataLength,
                                                                                        ahSeriesSlotInfo.ConfigDataChecksum);
                            // For a slot whose ConfigDataLength is 0, Pack receives a null payload
                            // with length 0.
                            int dataLength = data == null ? 0 : data.Length;
                            sendData = Communication.AhPacketFactory.Pack(data, dataLength);
                            recvData = Communication.SendAndReceive(sendData);
                            if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelDownload);
                }
                ProgressNotify?.Invoke(20);

                // 下載M TO D配置表
                Communication.AhPacketFactory.Set4257FuncParamsAreaCode0004(slaveID,
                                                                            (int)ahSeriesDownloadInfo.IOMStoDChecksum,
                                                                            (int)ahSeriesDownloadInfo.IOMStoDQuantity);
                // Area 0004 sends the M-to-D checksum and quantity captured at upload.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // The header for M-to-D is always sent, even with a quantity of 0. Per-slot data
                // follows only when there is something to send.
                if (ahSeriesDownloadInfo.IOMStoDQuantity > 0)
                {
                    foreach (Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo in ahSeriesDownloadInfo.RackInfoList)
                    {
                        foreach (Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesRackInfo.SlotInfoList)
                        {
                            if (ahSeriesSlotInfo.MsToDAmount >= 1)
                            {
                                // totalSize counts expanded entries, not stored pairs. Two pairs
                                // with Size 3 and 2 give totalSize 5 and a 40-byte payload, at 8
                                // bytes per entry. A slot whose pairs all have Size 0 still sends
                                // a request, with an empty payload and a count of 0.
                                int totalSize = 0;
                                byte[] data = null;
                                using (MemoryStream memoryStream = new MemoryStream())
                                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                                {
                                    foreach (Common.Communication.Protocol.AH.AhMsToDData ahMsToDData in ahSeriesSlotInfo.AhMsToDDataList)
                                    {
                                        // Each stored pair expands to Size consecutive entries
                                        // with increasing D numbers. For example, Size 3 with
                                        // DNumber 100 sends (Ms,100), (Ms,101), (Ms,102), and
                                        // totalSize grows by 3.
                                        for (int j = 0; j < ahMsToDData.Size; j++)
                                        {
                                            binaryWriter.Write(ahMsToDData.MsNumber.ReverseBytes());
                                            // The D number advances with each entry, while the M
                                            // number stays fixed for the whole pair.
                                            binaryWriter.Write((ahMsToDData.DNumber + (uint)j).ReverseBytes());
                                            totalSize += 1;
                                        }
                                    }
                                    data = memoryStream.ToArray();
                                }

                                // The request is addressed by the rack's BID and the slot's SID,
                                // the same addressing the config writes use.
                                Communication.AhPacketFactory.Set4257FuncParamsAreaCode0005(slaveID,
                                                                                            ahSeriesRackInfo.BID,
                                                                                            ahSeriesSlotInfo.SID,
                                                                                            totalSize);
                                sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                                recvData = Communication.SendAndReceive(sendData);
                                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }
                            }
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.CancelDownload);
                }
                ProgressNotify?.Invoke(25);

                // 檢查操作（結果）
                isCheckFinished = false;
                // The check result is polled until CheckStatus is 1. There is no limit or delay
                // between polls.
                while (!isCheckFinished)
                {
                    // Area 0100 is a status query with no payload. It is sent again and again
                    // until the controller reports the check finished, and any failed reply aborts
                    // the download.
                    Communication.AhPacketFactory.Set4257FuncParamsAreaCode0100(slaveID);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                    if (Communication.AhPacketFactory.ResponseBlock.CheckStatus == 1)
                    {
                        isCheckFinished = true;
                    }
                }

                // The access code is requested only after the configuration tables are accepted.
                // It authorizes the parameter and data exchange writes that follow.
                if (!GetAccessCode(slaveID, out ushort accessCodeValue))
                {
                    // A failed fetch has already recorded its message and closed the link.
                    return false;
                }

                // The code is handed back through the shared ReferenceInt, so HwDownload and
                // PostHwDownload write with it.
                accessCode.Value = accessCodeValue;

                ProgressNotify?.Invoke(30);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Success returns with the link still open for HwDownload. The keep flag is not
            // cleared here.
            return true;
        }

        /// <summary>
        /// 做硬體參數表參數的下載。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ahSeriesDownloadInfo">Ah系列機種的下載訊息。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="ProgressNotify">進度通知。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <returns> true:成功 false:失敗 </returns> 
        public bool HwDownload(short slaveID, AhStructureDownload ahStructure, Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesDownloadInfo,
                               ReferenceInt accessCode, Action<int> ProgressNotify, ReferenceBool isTaskCanceled)
        {
            byte[] sendData = null;
            byte[] recvData = null;
            // Each chunk resets the retry count, so the limit applies per chunk rather than per
            // download.
            int retryCount = 0;
            try
            {
                // Right after a successful PreHwDownload the link is still open, so this opens it
                // only when the method is called on its own. In that case the keep flag is set and
                // stays set on success.
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }
                // Blocks are written in ParameterInfoList order, which is the order Upload
                // produced them in.
                foreach (Common.Communication.Protocol.AH.ParameterInfo ParameterInfo in ahSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
                {
                    // 參數許可權限制
                    if (!ParameterInfo.IsDownload)
                    {
                        continue;
                    }

                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    #region Download parameter

                    // 主機限制一次寫入的參數長度。若超過需分開
                    int dLoopCount = (ParameterInfo.WordCount + MAX_WRITE_PARAMETER_WORD_COUNT - 1) / MAX_WRITE_PARAMETER_WORD_COUNT;
                    // The write split mirrors the read split in Upload. For example, WordCount 240
                    // gives (240 + 233) / 234 = 2 chunks of 234 and 6 words, starting at word 0
                    // and word 234. WordCount 0 sends nothing for that block.
                    for (int i = 0; i < dLoopCount; i++)
                    {
                        int beginWordCount = i * MAX_WRITE_PARAMETER_WORD_COUNT;
                        int currentWordCount = MAX_WRITE_PARAMETER_WORD_COUNT;
                        if (i == dLoopCount - 1)
                        {
                            currentWordCount = ParameterInfo.WordCount - i * MAX_WRITE_PARAMETER_WORD_COUNT;
                        }
                        // data is built once per chunk, outside the retry loop, so every resend of
                        // that chunk carries the same words.
                        byte[] data = null;
                        using (MemoryStream memoryStream = new MemoryStream())
                        using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                        {
                            // valueIndex runs across the whole block, so the second chunk starts
                            // at DataList[234]. DataList must hold at least WordCount entries, or
                            // the index throws and the catch turns that into a failed download.
                            for (int j = 0; j < currentWordCount; j++)
                            {
                                int valueIndex = i * MAX_WRITE_PARAMETER_WORD_COUNT + j;
                                binaryWriter.Write(ParameterInfo.DataList[valueIndex].ReverseBytes());
                            }
                            data = memoryStream.ToArray();
                        }
                        retryCount = 0;
                        // A chunk is resent only on exception code 29187 (0x7203) for function
                        // 49698 (0xC222), after a fresh access code is obtained. Any other failure
                        // aborts. If all retries fail, the download fails.
                        while (retryCount < MAX_RETRY_COUNT)
                        {
                            // accessCode.Value is read on every attempt, so a resend uses the code
                            // fetched after the previous rejection.
                            Communication.AhPacketFactory.Set4222FuncParams(slaveID,
                                                                            accessCode.Value,
                                                                            (int)ParameterInfo.AreaCode,
                                                                            beginWordCount,
                                                                            currentWordCount);
                            sendData = Communication.AhPacketFactory.Pack(data, data.Length);

                            recvData = Communication.SendAndReceive(sendData);
                            // An empty reply fails at once without a retry. Only a reply that was
                            // received but rejected by Unpack can lead to a retry.
                            if (recvData.Length == 0)
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                            if (Communication.AhPacketFactory.Unpack(recvData))
                            {
                                // 檢查PLC是否回傳有例外
                                break;
                            }

                            // 例外錯誤代碼 29187 : 存取碼問題或存取碼處理狀態問題，解決方式為重新取存取碼後再重複此功能碼。
                            if ((Communication.AhPacketFactory.ResponseBlock.FuncCode == 49698) &&
                                (Communication.AhPacketFactory.ResponseBlock.ExceptCode == 29187))
                            {
                                // The reply's function code 49698 is 0x4222 with bit 0x8000 set. A
                                // failed fetch has already closed the link and set the message, so
                                // the method returns without a second close.
                                if (!GetAccessCode(slaveID, out ushort accessCodeValue))
                                {
                                    return false;
                                }

                                // The refreshed code is written back to the shared ReferenceInt,
                                // so later chunks, SetDataExchange and PostHwDownload all use it.
                                accessCode.Value = accessCodeValue;
                                retryCount++;
                            }
                            else
                            {
                                // Any other rejected reply, including a different exception code
                                // on this function, aborts without a retry.
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                        // The loop ends either by break after an accepted reply, with retryCount
                        // at most 4, or after five refreshed codes, with retryCount at 5. For
                        // example, success on the third attempt leaves retryCount at 2, and the
                        // chunk counts as written.
                        if (retryCount >= MAX_RETRY_COUNT)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }
                    #endregion
                }

                // Data exchange tables are written with the same access code, which any refresh
                // above may have replaced.
                if (!SetDataExchange(slaveID, ahSeriesDownloadInfo, accessCode, isTaskCanceled))
                {
                    return false;
                }

                // Progress goes from the 30 reported by PreHwDownload to 80 only after all
                // parameter blocks and data exchange tables are written.
                if (ProgressNotify != null)
                {
                    ProgressNotify(80);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            

            return true;
        }


        /// <summary>
        /// 做硬體參數表參數外之後的相關資料下載。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="isStopPlc">下載前是否把PLC切換到STOP。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <returns> true:成功 false:失敗 </returns>
        public bool PostHwDownload(short slaveID, ReferenceBool isStopPlc, ReferenceInt accessCode)
        {
            byte[] sendData = null;
            byte[] recvData = null;
            try
            {
                #region Restore PLC status
                // This phase makes no IsConnected check of its own. It sends on the link that the
                // earlier phases left open.
                int retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                    // Area 0003 is sent with the current access code after all writes. It uses the
                    // same refresh-and-retry rule as the parameter writes.
                    Communication.AhPacketFactory.Set4222FuncParamsAreaCode0003(slaveID, accessCode.Value);
                    // Area 0003 carries no payload, only the access code in its parameters.
                    sendData = Communication.AhPacketFactory.Pack(null, 0);

                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (Communication.AhPacketFactory.Unpack(recvData))
                    {
                        break;
                    }

                    if ((Communication.AhPacketFactory.ResponseBlock.FuncCode == 49698) &&
                        (Communication.AhPacketFactory.ResponseBlock.ExceptCode == 29187))
                    {
                        if (!GetAccessCode(slaveID, out ushort accessCodeValue))
                        {
                            return false;
                        }

                        accessCode.Value = accessCodeValue;
                        retryCount++;
                    }
                    else
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                }
                if (retryCount >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                
                // Restoring Run is offered only when this download stopped the controller itself.
                // Exceptions from that call are ignored because isIgnoreCatch is true.
                if (isStopPlc.Value)
                {
                    // The prompt appears only when PreHwDownload set isStopPlc. Answering No
                    // leaves the controller stopped, and the method still succeeds.
                    if (MyRestrictMessageBox.ShowDialog(Language.RecoverRunStatus, Obledex.PLC.Language.Common.Confirm,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        // Rack 0 and slot 0 are passed, as in the stop call. Because isIgnoreCatch
                        // is true, an exception during this request is treated as success, but a
                        // rejected reply still returns false.
                        if (!SetOperationStatus(slaveID, Define.Enum.OperationStatus.Run, 0, 0, true))
                        {
                            return false;
                        }
                    }                                            
                }
                #endregion                                
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // On success the link is closed and the keep flag cleared, which ends the download
            // session.
            Communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// 檢查上線時模組配置是否和要上線的檔案不同
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ahSeriesInfo">Ah系列機種的系統資訊。</param>
        /// <param name="isNeedToDownload">是否需要先下載才能上線</param>
        /// <returns>是否成功</returns>
        public bool CheckNeedToDownloadBeforeOnlineCompare(short slaveID, AhStructureDownload ahStructure, Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesInfo, out bool isNeedToDownload)
        {
            // isNeedToDownload defaults to false, so a failed check also reports false. Callers
            // must test the return value before trusting the out value.
            isNeedToDownload = false;
            byte[] sendData = null;
            byte[] recvData = null;
            try
            {
                #region Check device

                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }
                if (!CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesInfo))
                {
                    if (IsCancelled)
                    {
                        // The online-specific cancel text replaces the message only when the user
                        // declined the label prompt.
                        LastErrorMessage=Language.CancelOnline;
                    }
                    return false;
                }
                #endregion

                #region Check IO Table
                // 上下線的IO Table Code確認，如果有改變就要重新下載
                Communication.AhPacketFactory.Set4258FuncParamsAreaCode0000(slaveID);
                // Area 0000 of 0x4258 is used here only for its IO table code. The rack count and
                // checksum in the same reply are ignored.
                sendData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                // A download is needed when either the table code or the redundant mode differs
                // from the project. The check itself still returns true.
                bool isIOTableCodeSame = ahSeriesInfo.IOTableCode == Communication.AhPacketFactory.ResponseBlock.IOTableCode;
                bool isDeviceRedundantMode = ahSeriesInfo.AhSystemData.RedundantMode == 0x01;
                bool isGUIRedundantMode = ahStructure.IsRedundant;
                bool isRedundantModeSame = isDeviceRedundantMode == isGUIRedundantMode;
                // For example, a matching code with the project set to redundant and the
                // controller reporting RedundantMode 0 gives true. Matching code and matching mode
                // give false.
                isNeedToDownload = !isIOTableCodeSame || !isRedundantModeSame;
                #endregion
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // The link is kept only if the caller had already asked to keep it, or if this method
            // opened it above.
            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        /// <summary>
        /// 線上比較（狀態監視）
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ioTableCode">要比對的IO Table Code</param>
        /// <param name="isRedundantMode">要比對的系統是否為冗餘系統</param>
        /// <param name="updateUI">通知上線頁面更新UI的委派</param>
        /// <param name="isTaskCanceled">通知要取消任務</param>
        /// <returns>是否成功</returns>
        public bool OnlineCompare(short slaveID, uint ioTableCode, bool isRedundantMode, Action<Common.Communication.Protocol.AH.AhSeriesInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            byte[] sendData = null;
            byte[] recvData = null;
            bool Is5x1Series = false;
            
            try
            {
                // Polling repeats every 500 ms until cancelled. Each pass builds a fresh snapshot,
                // so the UI never sees partly updated data from earlier passes.
                while (!isTaskCanceled.Value)
                {
                    // A pass reopens the link when it has dropped and marks it kept, so the
                    // helpers called within the pass leave it open.
                    if (!Communication.IsConnected())
                    {
                        IsKeepCommunication = true;
                        Communication.Open();
                    }
                    int requestValue;
                    Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesInfo = new Common.Communication.Protocol.AH.AhSeriesInfo();

                    #region Get System Data

                    // A system data failure has already closed the link and recorded its message,
                    // so polling ends without a second close.
                    if (!GetSystemData(slaveID, out Common.Communication.Protocol.AH.AhSystemData cpuSystemData))
                    {
                        return false;
                    }
                    ahSeriesInfo.AhSystemData = cpuSystemData;
                    #endregion                

                    #region Check IO Table                                       
                    Communication.AhPacketFactory.Set4258FuncParamsAreaCode0000(slaveID);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    bool isIOTableCodeSame = ioTableCode == Communication.AhPacketFactory.ResponseBlock.IOTableCode;
                    // Redundant mode is read from this pass's fresh system data, so a controller
                    // that leaves redundant mode while polling is caught on the next pass.
                    bool isDeviceRedundantMode = ahSeriesInfo.AhSystemData.RedundantMode == 0x01;
                    bool isRedundantModeSame = isRedundantMode == isDeviceRedundantMode;

                    // Polling stops for good when the controller's table code or redundant mode no
                    // longer matches. The link stays open in this case because
                    // CommunicationFailedOrCancelled is not called.
                    if (!isIOTableCodeSame || !isRedundantModeSame)
                    {
                        LastErrorMessage = Language.OnlineNoMatchReDownload;
                        // IsKeepCommunication is not cleared on this return either, unlike the
                        // failure paths that go through CommunicationFailedOrCancelled.
                        return false;
                    }
                    #endregion

                    #region cpuMac
                    // 只有AH500(EN)、AH5x1(EN)和AH560支援讀取MAC
                    bool isAh5x0EN = Define.Protocol.Communication.MapAhSeries.IsAh5x0EN(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    bool isAh5x1EN = Define.Protocol.Communication.MapAhSeries.IsAh5x1EN(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    bool isAh560 = Define.Protocol.Communication.MapAhSeries.IsAh560(ahSeriesInfo.AhSystemData.CPUModuleNo);

                    if (isAh5x0EN || isAh5x1EN || isAh560)
                    {
                        // GetCpuMac leaves the link open because the keep flag is set. Its failure
                        // has already closed the link.
                        if (!GetCpuMac(slaveID, out byte[] cpuMac))
                        {
                            return false;
                        }
                        ahSeriesInfo.CpuMac = cpuMac;
                    }
                    else
                    {
                        // CpuMac is set to null for CPUs that are not in the three families
                        // checked above.
                        ahSeriesInfo.CpuMac = null;
                    }
                    #endregion

                    #region cpuFirmwareAndCoProcessorMatch
                    bool isAh5x0 = Define.Protocol.Communication.MapAhSeries.IsAh5x0(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    bool isCpuFirmwareAndCoProcessorMatch = true;
                    ushort coProcessorMainVersion = 0;
                    if (isAh5x0)
                    {
                        // 取得雙核心韌體版本
                        if (!GetCoProcessorVersion(slaveID, out coProcessorMainVersion, out ushort coProcessorSubVersion))
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                        // The thresholds are the same as in Scan. Below CPU 0x1070 or co-processor
                        // 0x1040, a redundant rack found in this pass ends polling with the
                        // firmware message.
                        if (ahSeriesInfo.AhSystemData.CPUModuleVer < 0x1070 || coProcessorMainVersion < 0x1040)
                        {
                            isCpuFirmwareAndCoProcessorMatch = false;
                        }
                    }
                    #endregion

                    // 冗餘系統要取得目前連線的是否為主機和光纖連線狀態
                    if (isRedundantMode)
                    {
                        // This is the same role query PreHwDownload makes, with the payload 20 00.
                        Communication.AhPacketFactory.Set422AFuncParams(slaveID, 0x0001);
                        byte[] data;
                        using (MemoryStream memoryStream = new MemoryStream())
                        using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                        {
                            ushort modeValue = 0x2000;
                            binaryWriter.Write(modeValue.ReverseBytes());
                            data = memoryStream.ToArray();
                        }

                        sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                        recvData = Communication.SendAndReceive(sendData);
                        if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                        using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                        using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                        {
                            binaryReader.ReadUInt16();
                            // Word 0 is skipped and word 1 is 0 on the master. Words 2 and 3 are
                            // skipped, and a non-zero word 4 marks the fiber link as up. Reading
                            // stops after word 4.
                            ahSeriesInfo.IsConnectedMaster = binaryReader.ReadUInt16().ReverseBytes() == 0;
                            // 光纖連線狀態
                            binaryReader.ReadUInt16();
                            binaryReader.ReadUInt16();
                            ahSeriesInfo.IsFiberConnected = binaryReader.ReadUInt16().ReverseBytes() != 0;

                        }
                    }

                    // 取得機架資訊。
                    requestValue = ahSeriesInfo.IsConnectedMaster ? 0x0000 : 0x8000;
                    // The request value is 0x0000 when the connected CPU is the master and 0x8000
                    // when it is not.
                    Communication.AhPacketFactory.Set4255FuncParams(slaveID, requestValue);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                    // Some exception replies to the rack request are tolerated, and the pass
                    // continues with an empty rack list.
                    if (!Communication.AhPacketFactory.Unpack(recvData))
                    {
                        // A rejected reply is tolerated when its function code is 0xc255 or its
                        // exception code is 0x8220. RackInfoList then stays empty for this pass,
                        // and any other rejected reply ends polling.
                        if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xc255 &&
                            Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }
                    else
                    {


                        using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                        using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                        {
                            // Rack i takes bit i minus 1 of RackLinkStatus as its link flag. For
                            // example, 0x0005 marks racks 1 and 3 as linked and rack 2 as not
                            // linked.
                            for (int i = 1; i <= Communication.AhPacketFactory.ResponseBlock.RackCount; i++)
                            {
                                Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo = new Common.Communication.Protocol.AH.AhSeriesRackInfo(i)
                                {
                                    RackNo = binaryReader.ReadUInt16().ReverseBytes(),
                                    RackId = binaryReader.ReadUInt16().ReverseBytes(),
                                    IsLink = ((Communication.AhPacketFactory.ResponseBlock.RackLinkStatus >> (i - 1)) & 0x1) != 0,
                                };

                                // As in Scan, the first rack of the reply counts as the master
                                // rack.
                                bool isMasterRack = i == 1;
                                bool isAhEmc = Define.Protocol.Communication.MapAhSeries.IsAhEmc(ahSeriesInfo.AhSystemData.CPUModuleNo);
                                int slotNumber = Define.Protocol.Communication.MapAhSeries.GetSlotNumber(isAhEmc, isMasterRack, (int)ahSeriesRackInfo.RackId);
                                bool isRundantRack = !isAhEmc && Define.Protocol.Communication.MapAhSeries.IsRundantRack(isMasterRack, (int)ahSeriesRackInfo.RackId);

                                // Unlike in Scan, this firmware failure ends the whole polling
                                // loop, not only one read.
                                if (isAh5x0 && isRundantRack && !isCpuFirmwareAndCoProcessorMatch)
                                {
                                    string productFirmware = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSeriesInfo.AhSystemData.CPUModuleVer);
                                    string coProcessorFirmware = DataConvert.GetDdfVersionFromLast2Bytes((int)coProcessorMainVersion);
                                    string msg = string.Format(Language.Ah5x0FirmwareTooOld, productFirmware, coProcessorFirmware);
                                    return CommunicationFailedOrCancelled(msg);
                                }

                                // From here the rack parse matches Scan: the power word, the
                                // optional two-supply split with the 0x80 and 0x7F masks, then one
                                // 10-byte record per slot.
                                ushort powerInfoValue = binaryReader.ReadUInt16().ReverseBytes();
                                if (!isRundantRack)
                                {
                                    Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                                    {
                                        PowerId = powerInfoValue,
                                    };
                                    ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo);
                                }
                                else
                                {
                                    ushort powerIndex1Status = (ushort)((powerInfoValue >> 8) & 0x0080);
                                    ushort powerIndex1Id = (ushort)((powerInfoValue >> 8) & 0x007F);
                                    ushort powerIndex2Status = (ushort)((powerInfoValue) & 0x0080);
                                    ushort powerIndex2Id = (ushort)((powerInfoValue) & 0x007F);

                                    Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo1 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                                    {
                                        PowerId = powerIndex1Id,
                                        Status = powerIndex1Status,
                                    };
                                    Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo2 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                                    {
                                        PowerId = powerIndex2Id,
                                        Status = powerIndex2Status,
                                    };
                                    ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo1);
                                    ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo2);
                                }


                                for (int j = 1; j <= slotNumber; j++)
                                {
                                    binaryReader.ReadByte();
                                    // 如果模組沒有被插入，就會沒資料
                                    Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo = new Common.Communication.Protocol.AH.AhSeriesSlotInfo()
                                    {
                                        SID = binaryReader.ReadByte(),
                                    };
                                    ahSeriesSlotInfo.AhSlotBasicInformation.ModuleID = binaryReader.ReadUInt16().ReverseBytes();
                                    ahSeriesSlotInfo.AhSlotBasicInformation.Version = binaryReader.ReadUInt16().ReverseBytes();
                                    ahSeriesSlotInfo.AhSlotBasicInformation.ModuleStatus = (Define.Enum.AhModuleStatus)binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<Define.Enum.AhModuleStatus>();
                                    ahSeriesSlotInfo.AhSlotBasicInformation.ModuleErrorCode = binaryReader.ReadUInt16().ReverseBytes();
                                    ahSeriesRackInfo.SlotInfoList.Add(ahSeriesSlotInfo);

                                }

                                ahSeriesInfo.RackInfoList.Add(ahSeriesRackInfo);
                            }
                        }
                    }

                    // 掃描各模組在線比較的狀態
                    foreach (Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo in ahSeriesInfo.RackInfoList)
                    {
                        foreach (Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesRackInfo.SlotInfoList)
                        {
                            // EMC模組要另外詢問其運轉狀態
                            if (Define.Protocol.Communication.MapAhSeries.IsAhEmc(ahSeriesSlotInfo.AhSlotBasicInformation.ModuleID))
                            {
                                // Request 0x4251 forwards the payload below to the module at this
                                // BID and SID. Only slots whose module id passes IsAhEmc are
                                // queried, with one request per such slot in each pass.
                                Communication.AhPacketFactory.Set4251FuncParams(slaveID, ahSeriesRackInfo.BID, ahSeriesSlotInfo.SID, 0);

                                byte[] data;
                                using (MemoryStream memoryStream = new MemoryStream())
                                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                                {
                                    // The six payload bytes are sent as written, with no byte
                                    // reversal.
                                    binaryWriter.Write((byte)0x00);
                                    binaryWriter.Write((byte)0x42);
                                    binaryWriter.Write((byte)0x29);
                                    binaryWriter.Write((byte)0x00);
                                    binaryWriter.Write((byte)0x00);
                                    binaryWriter.Write((byte)0x95);
                                    data = memoryStream.ToArray();
                                }

                                sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                                recvData = Communication.SendAndReceive(sendData);
                                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }

                                // The outer response data is itself a complete frame, so it is
                                // unpacked again. That overwrites ResponseBlock with the inner
                                // response.
                                byte[] origData = Communication.AhPacketFactory.ResponseBlock.Data;
                                if (origData.Length == 0 || !Communication.AhPacketFactory.Unpack(origData))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }

                                // The inner reply's Data is parsed with the same AhSystemData
                                // layout as the CPU's own system data, and only its run status is
                                // used.
                                Common.Communication.Protocol.AH.AhSystemData moduleStatus = new Common.Communication.Protocol.AH.AhSystemData();
                                if (!moduleStatus.Unpack(Communication.AhPacketFactory.ResponseBlock.Data))
                                {
                                    return CommunicationFailedOrCancelled(moduleStatus.GetLastError());
                                }

                                // Any status other than Run, including error states, is shown as
                                // Stop.
                                if (moduleStatus.CPUModuleStatus == Define.Enum.ModuleStatus.Run)
                                {
                                    ahSeriesSlotInfo.AhSlotBasicInformation.ModuleStatus = Define.Enum.AhModuleStatus.Run;
                                }
                                else
                                {
                                    ahSeriesSlotInfo.AhSlotBasicInformation.ModuleStatus = Define.Enum.AhModuleStatus.Stop;
                                }
                            }
                        }
                    }

                    // Is5x1Series is worked out again on every pass from the new system data.
                    Is5x1Series = Define.Protocol.Communication.MapAhSeries.IsAh5x1(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    if (Is5x1Series)
                    {
                        #region 取得PLC網路Port狀態
                        //雙核要連兩次，先主機後從機
                        requestValue = ahSeriesInfo.IsConnectedMaster ? 0x0001 : 0x8001;
                        Communication.AhPacketFactory.Set4255FuncParams(slaveID, requestValue);
                        sendData = Communication.AhPacketFactory.Pack(null, 0);
                        recvData = Communication.SendAndReceive(sendData);
                        if (recvData.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                        // When Unpack rejects the reply, the pass continues as long as the reply's
                        // function code is 0xc255, and no port fields are set. Any other rejected
                        // reply ends polling.
                        if (!Communication.AhPacketFactory.Unpack(recvData))
                        {
                            if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xc255 &&
                                (Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8553 ||
                                 Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220))
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                        else
                        {
                            using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                            {
                                // Port status words are assigned by index to racks already in the
                                // list. There must be at least PortStateCount racks, or the index
                                // throws.
                                for (int i = 0; i < Communication.AhPacketFactory.ResponseBlock.PortStateCount; i++)
                                {
                                    // For example, a portStatus of 0x1100 sets both PORT2 link and
                                    // PORT2 using, while 0x0200 sets only PORT4 link.
                                    ushort portStatus = binaryReader.ReadUInt16().ReverseBytes();
                                    Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo = ahSeriesInfo.RackInfoList[i];
                                    // New port status objects are created for each rack in every
                                    // pass, since the rack objects themselves are new in each
                                    // pass.
                                    ahSeriesRackInfo.P2LowPortStatus = new Common.Communication.Protocol.AH.AhLowPortStatus();
                                    ahSeriesRackInfo.P4LowPortStatus = new Common.Communication.Protocol.AH.AhLowPortStatus();
                                    // bit 8 = PORT2 Link(1), bit 12 = PORT2 Using(1), bit 9 = PORT4 Link(1)，bit 13 = PORT4 Using(1)
                                    ahSeriesRackInfo.P2LowPortStatus.IsLinkOn = ((portStatus >> 8) & 0x01) == 0x01;
                                    ahSeriesRackInfo.P2LowPortStatus.IsUsing = ((portStatus >> 12) & 0x01) == 0x01;
                                    ahSeriesRackInfo.P4LowPortStatus.IsLinkOn = ((portStatus >> 9) & 0x01) == 0x01;
                                    ahSeriesRackInfo.P4LowPortStatus.IsUsing = ((portStatus >> 13) & 0x01) == 0x01;
                                }
                            }
                        }
                        #endregion
                    }

                    if (isRedundantMode)
                    {
                        #region 取得LocalRack資訊

                        // For the partner CPU's racks, the request value is the opposite of the
                        // one used for the primary request above.
                        requestValue = ahSeriesInfo.IsConnectedMaster ? 0x8000 : 0x0000;
                        Communication.AhPacketFactory.Set4255FuncParams(slaveID, requestValue);
                        sendData = Communication.AhPacketFactory.Pack(null, 0);
                        recvData = Communication.SendAndReceive(sendData);
                        if (recvData.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }

                        if (!Communication.AhPacketFactory.Unpack(recvData))
                        {
                            // The same tolerance as the primary rack request applies: function
                            // code 0xc255 or exception code 0x8220 lets the pass continue with no
                            // partner racks.
                            if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xc255 &&
                                Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220)
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                        else
                        {
                            using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                            {
                                // Partner racks are parsed like the primary racks with three
                                // differences: redundancy is not combined with the EMC test, no
                                // firmware check runs, and the two-supply split uses narrower
                                // masks.
                                for (int i = 1; i <= Communication.AhPacketFactory.ResponseBlock.RackCount; i++)
                                {
                                    Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo = new Common.Communication.Protocol.AH.AhSeriesRackInfo(i)
                                    {
                                        RackNo = binaryReader.ReadUInt16().ReverseBytes(),
                                        RackId = binaryReader.ReadUInt16().ReverseBytes(),
                                        IsLink = ((Communication.AhPacketFactory.ResponseBlock.RackLinkStatus >> (i - 1)) & 0x1) != 0,
                                    };

                                    // The slot count still uses the EMC test on the CPU number,
                                    // even though the redundancy test on the next line does not.
                                    bool isMasterRack = i == 1;
                                    int slotNumber = Define.Protocol.Communication.MapAhSeries.GetSlotNumber(Define.Protocol.Communication.MapAhSeries.IsAhEmc(ahSeriesInfo.AhSystemData.CPUModuleNo), isMasterRack, (int)ahSeriesRackInfo.RackId);
                                    bool isRundantRack = Define.Protocol.Communication.MapAhSeries.IsRundantRack(isMasterRack, (int)ahSeriesRackInfo.RackId);
                                    ushort powerInfoValue = binaryReader.ReadUInt16().ReverseBytes();
                                    if (!isRundantRack)
                                    {
                                        Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                                        {
                                            PowerId = powerInfoValue,
                                        };
                                        ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo);
                                    }
                                    else
                                    {
                                        // This split uses different masks from the primary rack
                                        // parse. Bit 3 of each byte is the status and bits 0-2 are
                                        // the id. For example, 0x0D0A gives status 0x08 id 5 and
                                        // status 0x08 id 2.
                                        ushort powerIndex1Status = (ushort)((powerInfoValue >> 8) & 0x0008);
                                        ushort powerIndex1Id = (ushort)((powerInfoValue >> 8) & 0x0007);
                                        ushort powerIndex2Status = (ushort)((powerInfoValue) & 0x0008);
                                        ushort powerIndex2Id = (ushort)((powerInfoValue) & 0x0007);

                                        Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo1 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                                        {
                                            PowerId = powerIndex1Id,
                                            Status = powerIndex1Status,
                                        };
                                        Common.Communication.Protocol.AH.AhSeriesPowerInfo ahSeriesPowerInfo2 = new Common.Communication.Protocol.AH.AhSeriesPowerInfo()
                                        {
                                            PowerId = powerIndex2Id,
                                            Status = powerIndex2Status,
                                        };
                                        ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo1);
                                        ahSeriesRackInfo.PowerInfoList.Add(ahSeriesPowerInfo2);
                                    }


                                    for (int j = 1; j <= slotNumber; j++)
                                    {
                                        binaryReader.ReadByte();
                                        // 如果模組沒有被插入，就會沒資料
                                        Common.Communication.Protocol.AH.AhSeriesSlotInfo ahSeriesSlotInfo = new Common.Communication.Protocol.AH.AhSeriesSlotInfo()
                                        {
                                            SID = binaryReader.ReadByte(),
                                        };
                                        ahSeriesSlotInfo.AhSlotBasicInformation.ModuleID = binaryReader.ReadUInt16().ReverseBytes();
                                        ahSeriesSlotInfo.AhSlotBasicInformation.Version = binaryReader.ReadUInt16().ReverseBytes();
                                        ahSeriesSlotInfo.AhSlotBasicInformation.ModuleStatus = (Define.Enum.AhModuleStatus)binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<Define.Enum.AhModuleStatus>();
                                        ahSeriesSlotInfo.AhSlotBasicInformation.ModuleErrorCode = binaryReader.ReadUInt16().ReverseBytes();
                                        ahSeriesRackInfo.SlotInfoList.Add(ahSeriesSlotInfo);

                                    }

                                    // Partner racks go to SlaveRackInfoList and stay separate from
                                    // the primary RackInfoList.
                                    ahSeriesInfo.SlaveRackInfoList.Add(ahSeriesRackInfo);
                                }
                            }
                        }
                        // AH5x1的從機也要取得網路Port狀態
                        if (Is5x1Series)
                        {
                            #region 取得PLC網路Port狀態
                            // The request values are swapped relative to the primary port query,
                            // so this one asks for the partner CPU's ports.
                            requestValue = ahSeriesInfo.IsConnectedMaster ? 0x8001 : 0x0001;
                            Communication.AhPacketFactory.Set4255FuncParams(slaveID, requestValue);
                            sendData = Communication.AhPacketFactory.Pack(null, 0);
                            recvData = Communication.SendAndReceive(sendData);
                            if (recvData.Length == 0)
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                            // As with the primary port query, a rejected reply with function code
                            // 0xc255 is tolerated, and no partner port fields are updated.
                            if (!Communication.AhPacketFactory.Unpack(recvData))
                            {
                                if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xc255 &&
                                    (Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8553 ||
                                     Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }
                            }
                            else
                            {
                                using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                                {
                                    for (int i = 0; i < Communication.AhPacketFactory.ResponseBlock.PortStateCount; i++)
                                    {
                                        ushort portStatus = binaryReader.ReadUInt16().ReverseBytes();
                                        // This reuses the port objects created for partner racks.
                                        // It assumes those racks were just added to
                                        // SlaveRackInfoList.
                                        Common.Communication.Protocol.AH.AhSeriesRackInfo ahSeriesRackInfo = ahSeriesInfo.SlaveRackInfoList[i];
                                        // bit 8 = PORT2 Link(1), bit 12 = PORT2 Using(1), bit 9 = PORT4 Link(1)，bit 13 = PORT4 Using(1)
                                        ahSeriesRackInfo.P2LowPortStatus.IsLinkOn = ((portStatus >> 8) & 0x01) == 0x01;
                                        ahSeriesRackInfo.P2LowPortStatus.IsUsing = ((portStatus >> 12) & 0x01) == 0x01;
                                        ahSeriesRackInfo.P4LowPortStatus.IsLinkOn = ((portStatus >> 9) & 0x01) == 0x01;
                                        ahSeriesRackInfo.P4LowPortStatus.IsUsing = ((portStatus >> 13) & 0x01) == 0x01;
                                    }
                                }
                            }
                            #endregion
                        }


                        #endregion
                    }
                    // updateUI is called on this polling thread with this pass's snapshot, and
                    // only after every request of the pass has succeeded.
                    updateUI?.Invoke(ahSeriesInfo);


                    System.Threading.Thread.Sleep(500);
                }

            }
            catch (Exception ex)
            {
                // An exception anywhere in a pass ends polling and closes the link.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // This path runs only after a cancel ends the loop. It closes the link and clears the
            // keep flag.
            Communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }


        /// <summary>
        /// 讀取終端機的MAC。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="data">MAC位址。</param>
        /// <returns>是否成功</returns>
        public virtual bool GetCpuMac(short slaveID, out byte[] data)
        {
            data = null;
            try
            {
                // The keep flag is not set here. A standalone call opens the link and closes it
                // again at the end.
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // Request 0x42E2 with parameter 1 carries a start type of 1 and a requested length
                // of 6, sent big-endian as the bytes 00 01 00 06.
                Communication.AhPacketFactory.Set42E2FuncParams(slaveID, 1);
                using (MemoryStream memoryStream = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    ushort startType = 0x0001;
                    ushort requestLength = 0x0006;
                    binaryWriter.Write(startType.ReverseBytes());
                    binaryWriter.Write(requestLength.ReverseBytes());
                    data = memoryStream.ToArray();
                }

                byte[] sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // The reply holds a big-endian length at bytes 2-3 and the address from byte 4.
                // The target buffer is 6 bytes, so a length above 6 throws.
                ushort length = (ushort)((Communication.AhPacketFactory.ResponseBlock.Data[2] << 8) | Communication.AhPacketFactory.ResponseBlock.Data[3]); // dataLength
                data = new byte[6];
                // The copy starts at byte 4 of the reply, so a reply shorter than 4 plus length
                // bytes also throws and fails through the catch. A length below 6 leaves the rest
                // of data as zeros.
                Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 4, data, 0, length);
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

        /// <summary>
        /// 設定操作狀態
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="status">狀態</param>
        /// <param name="bid">機架ID。</param>
        /// <param name="sid">槽ID。</param>
        /// <param name="isIgnoreCatch">是否忽略例外。</param>
        /// <returns>是否成功設定</returns>
        public bool SetOperationStatus(short slaveID, Define.Enum.OperationStatus status, int bid, int sid, bool isIgnoreCatch = false)
        {
            try
            {
                // The keep flag is neither set nor cleared here. A standalone call closes the link
                // at the end.
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Request 0x4224 carries the status together with the rack and slot to switch. The
                // download passes 0 for both.
                Communication.AhPacketFactory.Set4224FuncParams(slaveID, status, bid, sid);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
            }
            catch(Exception ex)
            {
                // With isIgnoreCatch set, an exception still counts as success and the link is
                // closed below unless it is being kept. A protocol error reply still fails.
                if (!isIgnoreCatch)
                {
                    return CommunicationFailedOrCancelled(ex.Message);
                }
            }

            // With isIgnoreCatch set, a caught exception also reaches this point, so the link is
            // then closed here unless it is kept.
            if (!this.IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        /// <summary>
        /// 設定EMC模組的操作狀態，只適用於EMC系統用來切換某一個EMC模組的運轉狀態。
        /// 只通用於AH500 EMC系統
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="status">狀態。</param>
        /// <param name="bid">機架ID。</param>
        /// <param name="sid">槽ID。</param>
        /// <param name="isIgnoreCatch">是否忽略Catch。</param>
        /// <returns> 是否成功。</returns>
        public bool SetAhEmcModuleOperationStatus(short slaveID, Define.Enum.OperationStatus status, int bid, int sid, bool isIgnoreCatch = false)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // The EMC command travels as a fixed byte payload inside request 0x4251, addressed
                // to one module by bid/sid. The two payloads differ only in the run/stop bytes and
                // the trailing byte.
                Communication.AhPacketFactory.Set4251FuncParams(slaveID, bid, sid, 0);
                byte[] data;
                using (MemoryStream memoryStream = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    binaryWriter.Write((byte)0x00);
                    binaryWriter.Write((byte)0x42);
                    binaryWriter.Write((byte)0x24);
                    binaryWriter.Write((byte)0x00);
                    binaryWriter.Write((byte)0x06);
                    // Only Run selects the run bytes. Every other status sends the stop bytes.
                    if (status == Define.Enum.OperationStatus.Run)
                    {
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x01);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x93);
                    }
                    else
                    {
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x02);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x00);
                        binaryWriter.Write((byte)0x92);
                    }
                    data = memoryStream.ToArray();
                }
                // The reply is unpacked once and not parsed further, so success only means the
                // request was accepted.
                byte[] sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
            }
            catch(Exception ex)
            {
                if (!isIgnoreCatch)
                {
                    return CommunicationFailedOrCancelled(ex.Message);
                }
            }

            if (!this.IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }
        #endregion

        #region AH10MC
        /// <summary>
        /// 多筆非連續使用者自定暫存器讀取
        /// </summary>
        /// <param name="slaveID">站號</param>
        /// <param name="data">請求項目</param>
        /// <param name="output">回應項目</param>
        /// <returns>是否成功讀取</returns>
        public bool MultipleNonContinuousUserRegisterRead(int slaveID, byte[] data, out byte[] output)
        {
            // There is no link handling here beyond what the private SendAndReceive does: it
            // closes the link after the exchange unless the keep flag is set, and it records
            // LastExceptionCode.
            Communication.AhPacketFactory.Set4202FuncParams(slaveID);
            // A length of 0 is passed with a non-null payload. How the payload is framed depends
            // on the factory's 0x4202 settings.
            byte[] sendData = Communication.AhPacketFactory.Pack(data, 0);
            if (!SendAndReceive(sendData))
            {
                output = null;
                return false;
            }

            // The reply Data is returned as is, with no byte reversal.
            output = Communication.AhPacketFactory.ResponseBlock.Data;
            return true;
        }

        /// <summary>
        /// 取得 FirmwareSubVersion。
        /// </summary>
        /// <param name="slaveId">設定站號。</param>
        /// <param name="cpuSerial">設定要求 FirmwareSubVersion 的裝置的序列值。</param>
        /// <param name="subVersion">韌體子版本。</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool GetFirmwareSubVersion(int slaveId, ushort cpuSerial, out string subVersion)
        {
            subVersion = string.Empty;
            uint srDeviceAddress = GetSrDeviceAddress(22);
            byte[] data = new byte[6];
            // The address is sent big-endian, followed by a point count of 4. For SR 22 the bytes
            // are 00 00 C0 16 00 04.
            data[0] = (byte)((srDeviceAddress & 0xFF000000) >> 24);
            data[1] = (byte)((srDeviceAddress & 0x00FF0000) >> 16);
            data[2] = (byte)((srDeviceAddress & 0x0000FF00) >> 8);
            data[3] = (byte)(srDeviceAddress & 0x000000FF);
            data[4] = 0x00;   // high byte of number of points
            data[5] = 0x04;   // low byte of number of points

            byte[] output;
            // output is the raw reply Data of the 0x4202 read, and bytes 2 and 3 of it are used
            // below.
            bool result = MultipleNonContinuousUserRegisterRead(slaveId, data, out output);

            if (result)
            {
                // Motion EMC CPUs report the sub-version as a decimal 16-bit value from bytes 2-3.
                // Other CPUs report it as byte 3 in two-digit hex.
                if (Define.Protocol.Communication.MapAhSeries.IsAhEmc(cpuSerial))
                {
                    // For example, bytes 0x01 and 0x2C give "300" on an EMC CPU.
                    subVersion = ((ushort)(output[2] << 8 | output[3])).ToString();
                    return result;
                }
                // Other CPUs format only byte 3 as two upper-case hex digits, so the same bytes
                // give "2C".
                subVersion = output[3].ToString("X2");
            }

            // On failure subVersion stays empty and LastErrorMessage holds the reason.
            return result;
        }

        /// <summary>
        /// 檢查裝置是否和DDF相符，如果相符讀取更多資訊，如果不相符中斷連線。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ahSeriesInfo">Ah系列機種的系統資訊。</param>
        /// <returns>是否成功</returns>
        public bool CheckDeviceAndGetData(short slaveID, AhStructureGetDeviceDataAndCheck ahStructure, ref Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesInfo)
        {
            // IsCancelled is reset here, so callers see true only when the label prompt was
            // declined during this call.
            IsCancelled = false; 
            try
            {
                // The link is opened here when needed, but the keep flag is not changed. When this
                // method is called on its own with the flag clear, each nested helper closes the
                // link after its own request and the next helper reopens it.
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // 取得終端機機碼和DDF機碼，並檢查  
                if (!CheckMachineCode(slaveID, ahStructure))
                {
                    // The checks run in a fixed order: machine code, then system data, then label.
                    // A failing step has already recorded its message and closed the link.
                    return false;
                }

                // 取得系統資訊
                if (!GetSystemData(slaveID, out Common.Communication.Protocol.AH.AhSystemData cpuSystemData))
                {
                    return false;
                }
                // System data is copied into the caller's info before the label check, so it is
                // present even when the label prompt is declined.
                ahSeriesInfo.AhSystemData = cpuSystemData;

                // 取得標籤名稱並和專案中的標籤名稱比較
                string structLabelName = ahStructure.ConfiguredCpuLabelName;
                // An empty project label is rejected before the controller's label is read.
                if (string.IsNullOrEmpty(structLabelName))
                {
                    return CommunicationFailedOrCancelled(Language.LabelNameEmpty);
                }

                string stringLabelName = String.Empty;
                // The CPU number from the system data just read chooses the label's text encoding.
                if( !GetLabelName(slaveID, cpuSystemData.CPUModuleNo, ahStructure.AhStructureGetLabelName, out stringLabelName))
                {
                    return false;
                }
                // Leading and trailing spaces are trimmed before the comparison below. An empty
                // controller label, or one equal to the project label, passes without a prompt,
                // and only a different non-empty label asks the user.
                ahSeriesInfo.LabelName = stringLabelName.Trim();

                // 標籤不相符，詢問用戶是否繼續。
                if( !string.IsNullOrEmpty(ahSeriesInfo.LabelName) && 
                        (ahSeriesInfo.LabelName != structLabelName) &&
                            (MyRestrictMessageBox.ShowDialog(Language.LabelNameDifferentConfirm, Obledex.PLC.Language.Common.Confirm, 
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No))
                {                    
                    IsCancelled = true;
                    return CommunicationFailedOrCancelled(Language.Cancel);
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

        /// <summary>
        /// 檢查終端機碼和DDF機碼是否相同及現在的程式是否相符。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <returns>是否成功</returns>
        public bool CheckMachineCode(short slaveID, AhStructureGetDeviceDataAndCheck ahStructure)
        {

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The controller's model code comes from a separate protocol request, as
                // GetMachineCode shows.
                if (!GetMachineCode(slaveID, out ushort machineCode))
                {
                    return false;
                }

                // CpuCode is parsed as hex. An invalid string throws FormatException, which the
                // catch turns into a failed check.
                ushort sturctCpuCode = ushort.Parse(ahStructure.CpuCode, System.Globalization.NumberStyles.HexNumber);
                //如果是模擬器
                if (Define.Protocol.HWCONFIG.MappingTable.Simulators.IsSimulator(machineCode))
                {
                    //則轉換成正確的模擬器自訂型態
                    Define.Enum.Simulator tempSim = Define.Protocol.HWCONFIG.MappingTable.Simulators.GetCorrespondingSimulator(sturctCpuCode);
                    // The machine code is cast straight to the simulator enum, so it must be a
                    // valid member value for the display name to be meaningful.
                    Define.Enum.Simulator detectedCpuStructSimulator = (Define.Enum.Simulator)machineCode;
                    // A simulator is compared by simulator type, never with the project code
                    // directly. When the type mapped from the project differs from the connected
                    // simulator's type, both display names go into SimulatorError and the check
                    // fails.
                    if (tempSim != detectedCpuStructSimulator)
                    {
                        string str = string.Format(Language.SimulatorError,
                                                   tempSim.GetDisplayName(), detectedCpuStructSimulator.GetDisplayName());
                        return CommunicationFailedOrCancelled(str);
                    }
                }
                else if (machineCode != sturctCpuCode)
                {
                    // For a real CPU the two codes must be exactly equal. The project's product
                    // name and the controller's reported product name fill CpuIncorrect.
                    string ddfCpuModuleName = ahStructure.ProductInfoName;
                    // The product name is only used to build the error text. Its own result is
                    // ignored.
                    GetProductName(slaveID, out string detectedCpuModuleName);
                    // If the product name read failed, detectedCpuModuleName is empty and the
                    // message shows no detected name. The message set by that failed read is
                    // replaced here.
                    string str = string.Format(Language.CpuIncorrect, ddfCpuModuleName, detectedCpuModuleName);
                    return CommunicationFailedOrCancelled(str);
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


        /// <summary>
        /// 讀取系統資訊。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahSystemData">Ah系列機種的系統資訊。</param>
        /// <returns>是否成功</returns>
        public bool GetSystemData(int slaveID, out Common.Communication.Protocol.AH.AhSystemData ahSystemData)
        {
            // A fresh AhSystemData is always handed out, so on failure the caller receives an
            // empty object, not null.
            ahSystemData = new Common.Communication.Protocol.AH.AhSystemData();

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // Request 0x4229 has no payload, and the whole reply Data is handed to
                // AhSystemData.Unpack.
                Communication.AhPacketFactory.Set4229FuncParams(slaveID);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // When the reply layout cannot be parsed, the error text comes from the
                // AhSystemData object, not from the packet factory.
                if (!ahSystemData.Unpack(Communication.AhPacketFactory.ResponseBlock.Data))
                {
                    return CommunicationFailedOrCancelled(ahSystemData.GetLastError());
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
                
        /// <summary>
        /// 讀取標籤名稱。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="cpuCode">PLC的機種。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="labelName">標籤名稱字串</param>
        /// <returns>是否成功</returns>
        public bool GetLabelName(short slaveID, ushort cpuCode, ParamLabelName ahStructure, out string labelName)
        {
            labelName = string.Empty;
            try
            {
                // The read always starts at word 0 of the label area.
                int beginAddress = 0x0000;
                // The label is read from area 0x0100 starting at word 0, for the size given by the
                // label parameter.
                int wordCount = (int)ahStructure.ValueParam.Size;

                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                Communication.AhPacketFactory.Set4221FuncParams(slaveID, 0x0100, beginAddress, wordCount);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // 前兩個位元組不是標籤內容，略過。
                byte[] finalLabelData = new byte[Communication.AhPacketFactory.ResponseBlock.Data.Length - 2];
                // The copy drops the first two bytes. A reply with fewer than two bytes gives a
                // negative array size, which throws OverflowException and fails through the catch.
                Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 2, finalLabelData, 0, finalLabelData.Length);
                // One CPU family stores the label in the system ANSI code page, and the others
                // store it in UTF-16LE. Text after the first NUL is discarded.
                string tempLabelName = Define.Protocol.Communication.MapAhSeries.IsAh5x0(cpuCode) ? System.Text.Encoding.Default.GetString(finalLabelData) : System.Text.Encoding.Unicode.GetString(finalLabelData);

                // For example, "AB\0\0" becomes "AB". Without a NUL the whole decoded text is
                // kept.
                int nullIndex = tempLabelName.IndexOf('\0');
                if (nullIndex >= 0)
                {
                    labelName = tempLabelName.Substring(0, nullIndex);
                }
                else
                {
                    labelName = tempLabelName;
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

    

        /// <summary>
        /// 執行程式寫入類型0x0002
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="restoreQuantity">回傳的還原數量。</param>
        /// <returns>是否成功</returns>
        public bool ProgramWriteType0002(short slaveID, ushort accessCode, out uint restoreQuantity)
        {
            // ProgramWrite goes through the private SendAndReceive, so on failure
            // LastExceptionCode holds the exception code and LastErrorMessage holds the factory's
            // text.
            bool success = ProgramWrite(slaveID, accessCode, 0x0002);
            // RestoreQuantity is read from the shared response, so it must be taken before any
            // other request is sent.
            restoreQuantity = success ? (uint)Communication.AhPacketFactory.ResponseBlock.RestoreQuantity : 0;
            return success;
        }

        /// <summary>
        /// 執行程式寫入類型0x0702
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="data">資料。</param>
        /// <param name="dataLen">資料長度。</param>
        /// <param name="beginByte">起始位元組。</param>
        /// <param name="status">PLC回傳的狀態。</param>
        /// <returns>是否成功</returns>
        public bool ProgramWriteType0702(short slaveID, ushort accessCode, byte[] data, int dataLen, int beginByte, out ushort status)
        {
            // The data, its length and the starting byte are passed on to ProgramWrite. Status is
            // read from the shared response only when the write succeeded, and 0 is returned
            // otherwise.
            bool success = ProgramWrite(slaveID, accessCode, 0x0702, data, dataLen, beginByte);
            status = success ? Communication.AhPacketFactory.ResponseBlock.Status : (ushort)0;
            return success;
        }

        /// <summary>
        /// 執行程式寫入類型0x0703
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="data">資料。</param>
        /// <param name="status">PLC回傳的狀態。</param>
        /// <returns>是否成功</returns>
        public bool ProgramWriteType0703(short slaveID, ushort accessCode, byte[] data, out ushort status)
        {
            // dataLen is left at its default of 0 while data is passed, the same pattern
            // MultipleNonContinuousUserRegisterRead uses for 0x4202.
            bool success = ProgramWrite(slaveID, accessCode, 0x0703, data);
            status = success ? Communication.AhPacketFactory.ResponseBlock.Status : (ushort)0;
            return success;
        }

        /// <summary>
        /// 執行程式寫入
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="programType">程式寫入類型。</param>
        /// <returns>是否成功</returns>
        public bool ProgramWrite(short slaveID, ushort accessCode, ushort programType, byte[] data = null, int dataLen = 0, int beginByte = 0)
        {
            // Request 0x4212 carries the access code, program type and start byte. The wrappers
            // above use program types 0x0002, 0x0702 and 0x0703.
            Communication.AhPacketFactory.Set4212FuncParams(slaveID, accessCode, programType, beginByte);
            byte[] sendData = Communication.AhPacketFactory.Pack(data, dataLen);
            return SendAndReceive(sendData);
        }

        /// <summary>
        /// 執行用一般方式讀取暫存器
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="areaCode">區域碼。</param>
        /// <param name="beginAddr">起始位址。</param>
        /// <param name="wordCount">字數。</param>
        /// <param name="respData">回應資料。</param>
        /// <returns>是否成功</returns>
        public bool ParameterRead(short slaveID, int areaCode, int beginAddr, int wordCount, out byte[] respData)
        {
            // Request 0x4221 reads wordCount words from areaCode starting at beginAddr, the same
            // request Upload and GetLabelName use. The reply Data is returned without byte
            // reversal.
            Communication.AhPacketFactory.Set4221FuncParams(slaveID, areaCode, beginAddr, wordCount);

            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
            if(SendAndReceive(sendData))
            {
                respData = Communication.AhPacketFactory.ResponseBlock.Data;
                return true;
            }
            else
            {
                respData = null;
                return false;
            }
        }

        /// <summary>
        /// 設定操作狀態
        /// </summary>
        /// <param name="status">狀態</param>
        /// <returns>是否成功設定</returns>
        public bool SetOperationStatusOnAllModules(short slaveID, Define.Enum.OperationStatus status)
        {
            // The literal zeros bind to the int overload that takes isIgnoreCatch, so this call
            // opens the link when needed and closes it unless kept, unlike the ushort overload
            // below.
            return SetOperationStatus(slaveID, status, 0, 0, false);
        }

        /// <summary>
        /// 設定操作狀態
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="status">狀態。</param>
        /// <param name="boardNo">機架號。</param>
        /// <param name="slotNo">槽號。</param>
        /// <returns>是否成功設定</returns>
        public bool SetOperationStatus(short slaveID, Define.Enum.OperationStatus status, ushort boardNo, ushort slotNo)
        {
            // This overload neither checks nor opens the link. The private SendAndReceive closes
            // it afterwards unless the keep flag is set.
            Communication.AhPacketFactory.Set4224FuncParams(slaveID, status, boardNo, slotNo);
            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
            return SendAndReceive(sendData);
        }

        /// <summary>
        /// 取得存取碼
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <returns>是否成功取得存取碼</returns>
        public bool GetAccessCode(short slaveID, out ushort accessCode)
        {
            // accessCode stays 0 on failure.
            accessCode = 0;

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // Action type 0000 of request 0x4228 asks for a new access code. ReleaseAccessCode
                // uses action type 0001 of the same request to hand a code back.
                Communication.AhPacketFactory.Set4228FuncParamsActionType0000(slaveID);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                accessCode = Communication.AhPacketFactory.ResponseBlock.AccessCode;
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

        /// <summary>
        /// 釋放存取碼
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="code">存取碼。</param>
        /// <returns>是否成功</returns>
        public bool ReleaseAccessCode(short slaveID, ushort code)
        {
            Communication.AhPacketFactory.Set4228FuncParamsActionType0001(slaveID, code);
            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
            return SendAndReceive(sendData);
        }

        #region ModbusTCP DataExchange
        /// <summary>
        /// 記錄錯誤訊息並關閉連線。
        /// </summary>
        /// <param name="message">錯誤訊息。</param>
        /// <returns>一律回傳false。</returns>
        public bool CommunicationFailedOrCancelled(string message)
        {
            // Because it returns false, each failure path can be a single return
            // CommunicationFailedOrCancelled(...) statement. Clearing the keep flag means later
            // helper calls close the link after each request until an operation sets the flag
            // again.
            LastErrorMessage = message;
            Communication.Close();
            this.IsKeepCommunication = false;
            return false;
        }
        

        /// <summary>
        /// 讀取Data Exchange。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="ahSeriesUploadInfo">Ah系列機種的上傳訊息。</param>
        /// <returns>是否讀出Data Exchange。</returns>
        public virtual bool GetDataExchange(short slaveID, AhStructureUpload ahStructure, ref Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesUploadInfo)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // 暫存每次讀回的Data Exchange資料
                byte[] dataExchangeData = new byte[1000];
                // Each description-file data exchange block becomes one AhDataExchange. Blocks are
                // read in list order and added to CpuSlotInfo even when they have no connections.
                foreach (Common.Interface.DescriptionFile.IDataExchange iDataExchange in ahStructure.DataExchangeList)
                {
                    // The block's AreaCode text is parsed as hex, so "0A00" becomes 2560.
                    Common.Communication.Protocol.AH.AhDataExchange ahDataExchange = new Common.Communication.Protocol.AH.AhDataExchange()
                    {
                        Id = (byte)iDataExchange.Id,
                        Name = iDataExchange.Name,
                        ProtocolType = iDataExchange.ProtocolType,
                        Connections = Convert.ToUInt16(iDataExchange.Connections),
                        AreaCode = Convert.ToUInt16(iDataExchange.AreaCode, 16),
                    };
                    // baseAddress is 0, so the first part starts at word 0 of the area.
                    int baseAddress = 0;
                    // 每筆資料大小依通訊協定不同而不同，最後一次另含最後資料(2 words)
                    bool isModbusTcp = ahDataExchange.ProtocolType == ProjectFile.V0003.ProtocolType.ModbusTcp;
                    // Modbus TCP items are 26 words, and serial Modbus items are 24 words. The
                    // extra 2 words hold the 4-byte remote IP.
                    int currentDataExchangeItemSize = isModbusTcp ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                    // 主機限制一次讀取的Data Exchange資料長度。若資料超過限制需分開讀取
                    int dLoopCount = (ahDataExchange.Connections + MAX_READ_DATA_EXCHANGE_COUNT - 1) / MAX_READ_DATA_EXCHANGE_COUNT;
                    // For example, 20 Modbus TCP connections give (20 + 7) / 8 = 3 parts at word
                    // offsets 0, 208 and 416, holding 8, 8 and 4 items. The last part asks for 4 *
                    // 26 + 2 = 106 words. Zero connections give no parts, no items and no trailer.
                    for (int index = 0; index < dLoopCount; index++)
                    {
                        int beginDataExchangeNumber = index * MAX_READ_DATA_EXCHANGE_COUNT * currentDataExchangeItemSize + baseAddress;
                        int currentConnectionCount = MAX_READ_DATA_EXCHANGE_COUNT;
                        int currentWordCount = MAX_READ_DATA_EXCHANGE_COUNT * currentDataExchangeItemSize;
                        // 如果已經是最後一次
                        if (index == dLoopCount - 1)
                        {
                            currentConnectionCount = ahDataExchange.Connections - index * MAX_READ_DATA_EXCHANGE_COUNT;
                            currentWordCount = currentConnectionCount * currentDataExchangeItemSize + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                        }
                        // Each part is a 0x4221 read of currentWordCount words at
                        // beginDataExchangeNumber in the block's area.
                        Communication.AhPacketFactory.Set4221FuncParams(slaveID,
                                                                        ahDataExchange.AreaCode,
                                                                        beginDataExchangeNumber,
                                                                        currentWordCount);
                        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                        byte[] recvData = Communication.SendAndReceive(sendData);
                        if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                        if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                        {
                            // The buffer is cleared before each part, so when a reply is shorter
                            // than the layout below, the remaining fields read as 0 instead of
                            // throwing. The largest part, 8 TCP items plus the trailer, is 210
                            // words or 420 bytes. A reply longer than 1000 bytes makes BlockCopy
                            // throw and fails the upload.
                            Array.Clear(dataExchangeData, 0, dataExchangeData.Length);
                            Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 0, dataExchangeData, 0, Communication.AhPacketFactory.ResponseBlock.Data.Length);
                            using (MemoryStream memoryStream = new MemoryStream(dataExchangeData))
                            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                            {
                                for (int j = 0; j < currentConnectionCount; j++)
                                {
                                    Common.Communication.Protocol.AH.AhDataExchangeItem ahDataExchangeItem = new Common.Communication.Protocol.AH.AhDataExchangeItem()
                                    {
                                        Enable = binaryReader.ReadUInt16().ReverseBytes(),
                                        StationId = binaryReader.ReadUInt16().ReverseBytes(),
                                    };
                                    if (isModbusTcp)
                                    {
                                        // The IP address, device type and firmware fields are kept
                                        // as raw byte arrays in wire order, not reversed.
                                        ahDataExchangeItem.RemoteIp = binaryReader.ReadBytes(4);
                                    }
                                    ahDataExchangeItem.RemoteDeviceType = binaryReader.ReadBytes(8);
                                    ahDataExchangeItem.RemoteDeviceFirmwareVersion = binaryReader.ReadBytes(4);
                                    // After the station id the item holds: IP (TCP only, 4 bytes),
                                    // device type 8, firmware 4, reserved fields of 2 and 1,
                                    // address type 1, four 4-byte addresses, then six 2-byte
                                    // words. That totals 48 bytes, or 24 words, plus 4 bytes for
                                    // TCP.
                                    ahDataExchangeItem.Reserved1 = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchangeItem.Reserved2 = binaryReader.ReadByte();
                                    ahDataExchangeItem.AddressType = binaryReader.ReadByte();
                                    ahDataExchangeItem.OutAddress = binaryReader.ReadUInt32().ReverseBytes();
                                    ahDataExchangeItem.WriteAddress = binaryReader.ReadUInt32().ReverseBytes();
                                    ahDataExchangeItem.InAddress = binaryReader.ReadUInt32().ReverseBytes();
                                    ahDataExchangeItem.ReadAddress = binaryReader.ReadUInt32().ReverseBytes();
                                    ahDataExchangeItem.WriteQuantity = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchangeItem.ReadQuantity = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchangeItem.WriteFunctionCode = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchangeItem.ReadFunctionCode = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchangeItem.RequestPacketInterval = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchangeItem.Timeout = binaryReader.ReadUInt16().ReverseBytes();
                                    ahDataExchange.DataExchangeItemList.Add(ahDataExchangeItem);
                                }
                                // 最後一次包含Data Exchange內容檢查碼和最後資料
                                if (index == dLoopCount - 1)
                                {
                                    // The trailer follows the last part's items: one mode byte,
                                    // one protocol-dependent byte and a 2-byte checksum, the 2
                                    // extra words counted in the request.
                                    ahDataExchange.OpMode = binaryReader.ReadByte();

                                    if (isModbusTcp)
                                    {
                                        // TCP blocks carry a reserved byte in the position where
                                        // serial blocks carry the auto-scan flag.
                                        ahDataExchange.Reserved = binaryReader.ReadByte();
                                    }
                                    else
                                    {
                                        ahDataExchange.AutoScanEnable = binaryReader.ReadByte();
                                    }
                                    ahDataExchange.Checksum = binaryReader.ReadUInt16().ReverseBytes();
                                }
                            }
                        }
                    }
                    ahSeriesUploadInfo.CpuSlotInfo.DataExchangeList.Add(ahDataExchange);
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

        /// <summary>
        /// 送0x42E1的指令
        /// 包0x42E1的完整處理，省得重複包
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="areaCode">區域碼。</param>
        /// <param name="payload">資料內容。</param>
        /// <returns>是否成功送出指令</returns>
        public bool Send0x42E1(short slaveID, ushort accessCode, ushort areaCode, byte[] payload)
        {
                      
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Request 0x42E1 carries the access code and area code in its parameters, and the
                // first six payload bytes as its data.
                Communication.AhPacketFactory.Set42E1FuncParams(slaveID, accessCode, areaCode);
                // The payload length is fixed at 6 bytes, so payload must hold at least 6.
                byte[] sendData1 = Communication.AhPacketFactory.Pack(payload, 6);
                byte[] recvData1 = Communication.SendAndReceive(sendData1);
                if (recvData1.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData1))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Unlike the other helpers, the close is in finally. It therefore also runs after
                // a failure that has already closed the link.
                if(!this.IsKeepCommunication)
                {
                    Communication.Close();
                }
            }

            return true;
        }

      

        /// <summary>
        /// 設定Data Exchange。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahSeriesDownloadInfo">Ah系列機種的下載訊息。</param>
        /// <param name="accessCode">存取碼。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <returns>是否寫出Data Exchange。</returns>
        public virtual bool SetDataExchange(short slaveID, Common.Communication.Protocol.AH.AhSeriesInfo ahSeriesDownloadInfo, ReferenceInt accessCode, ReferenceBool isTaskCanceled)
        {
            byte[] sendData = null;
            byte[] recvData = null;
            int retryCount = 0;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                foreach (Common.Communication.Protocol.AH.AhDataExchange ahDataExchange in ahSeriesDownloadInfo.CpuSlotInfo.DataExchangeList)
                {

                    // Blocks not marked for download are skipped, so none of their parts are sent
                    // and their items are not read.
                    if (!ahDataExchange.IsDownload)
                    {
                        continue;
                    }

                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }
                    // The part count uses the write limit, while offsets and per-part counts use
                    // the read limit. The layout matches GetDataExchange as long as both limits
                    // are equal, which they currently are at 8.
                    int dLoopCount = (ahDataExchange.Connections + MAX_WRITE_DATA_EXCHANGE_COUNT - 1) / MAX_WRITE_DATA_EXCHANGE_COUNT;
                    bool isModbusTcp = ahDataExchange.ProtocolType == ProjectFile.V0003.ProtocolType.ModbusTcp;
                    int sizeOfItem = isModbusTcp ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                    for (int index = 0; index < dLoopCount; index++)
                    {
                        // The offsets match GetDataExchange with a base of 0: the part index times
                        // 8 times the item size. For 26-word items the parts start at words 0, 208
                        // and 416.
                        int beginWordCount = index * MAX_READ_DATA_EXCHANGE_COUNT * sizeOfItem;
                        int currentConnectionCount = MAX_READ_DATA_EXCHANGE_COUNT;
                        int currentWordCount = MAX_READ_DATA_EXCHANGE_COUNT * sizeOfItem;
                        if (index == dLoopCount - 1)// 最後一次
                        {
                            currentConnectionCount = ahDataExchange.Connections - index * MAX_READ_DATA_EXCHANGE_COUNT;
                            currentWordCount = currentConnectionCount * sizeOfItem + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                        }
                        byte[] data = null;
                        using (MemoryStream memoryStream = new MemoryStream())
                        using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                        {
                            for (int j = 0; j < currentConnectionCount; j++)
                            {
                                // valueIndex continues across parts, so the second part starts at
                                // item 8.
                                int valueIndex = index * MAX_READ_DATA_EXCHANGE_COUNT + j;
                                // DataExchangeItemList must hold at least Connections items, or
                                // this index throws.
                                Common.Communication.Protocol.AH.AhDataExchangeItem ahDataExchangeItem = ahDataExchange.DataExchangeItemList[valueIndex];
                                binaryWriter.Write(ahDataExchangeItem.Enable.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.StationId.ReverseBytes());
                                if (isModbusTcp)
                                {
                                    // The raw byte arrays are written as stored. Each must keep
                                    // its upload length of 4, 8 or 4 bytes, or every later field
                                    // in the item shifts.
                                    binaryWriter.Write(ahDataExchangeItem.RemoteIp);
                                }
                                binaryWriter.Write(ahDataExchangeItem.RemoteDeviceType);
                                binaryWriter.Write(ahDataExchangeItem.RemoteDeviceFirmwareVersion);
                                binaryWriter.Write(ahDataExchangeItem.Reserved1.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.Reserved2);
                                binaryWriter.Write(ahDataExchangeItem.AddressType);
                                binaryWriter.Write(ahDataExchangeItem.OutAddress.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.WriteAddress.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.InAddress.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.ReadAddress.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.WriteQuantity.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.ReadQuantity.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.WriteFunctionCode.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.ReadFunctionCode.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.RequestPacketInterval.ReverseBytes());
                                binaryWriter.Write(ahDataExchangeItem.Timeout.ReverseBytes());
                            }
                            // 最後一次也寫入Data Exchange內容檢查碼和最後資料
                            if (index == dLoopCount - 1)
                            {
                                // The trailer is written only in the last part, matching the read
                                // layout: mode byte, then either the reserved or the auto-scan
                                // byte, then the checksum.
                                binaryWriter.Write(ahDataExchange.OpMode);
                                if (isModbusTcp)
                                {
                                    binaryWriter.Write(ahDataExchange.Reserved);
                                }
                                else
                                {
                                    binaryWriter.Write(ahDataExchange.AutoScanEnable);
                                }
                                binaryWriter.Write(ahDataExchange.Checksum.ReverseBytes());
                            }
                            data = memoryStream.ToArray();
                        }
                        retryCount = 0;
                        // Each part uses the same access-code refresh retry as the parameter
                        // writes.
                        while (retryCount < MAX_RETRY_COUNT)
                        {
                            // Each attempt rebuilds the request with the current access code and
                            // resends the same payload.
                            Communication.AhPacketFactory.Set4222FuncParams(slaveID,
                                                                            accessCode.Value,
                                                                            (int)ahDataExchange.AreaCode,
                                                                            beginWordCount,
                                                                            currentWordCount);
                            sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                            recvData = Communication.SendAndReceive(sendData);
                            if (recvData.Length == 0)
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                            if (Communication.AhPacketFactory.Unpack(recvData))
                            {
                                // 檢查PLC是否回傳有例外
                                break;
                            }

                            // 例外錯誤代碼 29187(Hex: 0x7203)。 存取碼問題或存取碼處理狀態問題。   
                            // 解決方式為重新取存取碼後再重複此功能碼。 
                            if ((Communication.AhPacketFactory.ResponseBlock.FuncCode == 49698) &&
                                (Communication.AhPacketFactory.ResponseBlock.ExceptCode == 29187))
                            {
                                if (!GetAccessCode(slaveID, out ushort accessCodeValue))
                                {
                                    return false;
                                }
                                accessCode.Value = accessCodeValue;
                                retryCount++;
                            }
                            else
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                        // As in HwDownload, five refreshed codes without an accepted write fail
                        // the download.
                        if (retryCount >= MAX_RETRY_COUNT)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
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


        #endregion
        /// <summary>
        /// 讀取模組資訊。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="bid">機架ID。</param>
        /// <param name="sid">模組ID。</param>
        /// <param name="isMaster">是否為主機。</param>
        /// <param name="wordCount">字數。</param>
        /// <param name="data">模組資訊。</param>
        /// <returns>是否讀出模組資訊。</returns>
        public virtual bool GetModuleInformation(short slaveID, int bid, int sid,  bool isMaster, int wordCount, out byte[] data)
        {
            data = null;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The high bit (0x8000) in the request value selects the partner CPU instead of
                // the master.
                int requestValue = isMaster ? 0x0010 : 0x8010;
                // Request 0x4254 is addressed by BID and SID, with the request value, 0 as its
                // fifth argument and the word count. The reply Data is returned without byte
                // reversal.
                Communication.AhPacketFactory.Set4254FuncParams(slaveID,
                                                                bid,
                                                                sid,
                                                                requestValue,
                                                                0,
                                                                wordCount);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                data = Communication.AhPacketFactory.ResponseBlock.Data;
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

        /// <summary>
        /// 讀取OS雙核心韌體版本
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="mainVersion">主版本。</param>
        /// <param name="subVersion">子版本。</param>
        /// <returns>是否成功</returns>
        public virtual bool GetCoProcessorVersion(short slaveID, out ushort mainVersion, out ushort subVersion)
        {
            mainVersion = 0;
            subVersion = 0;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The version is read from rack 1, slot 0 with request 0x0001, as two big-endian
                // words: main then sub.
                int bid = 1;
                int sid = 0;
                int requestValue = 0x0001;
                int wordCount = 2;

                // Rack 1, slot 0, request value 1, 0 as the fifth argument and a word count of 2
                // make up the version request.
                Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, requestValue, 0, wordCount);
                var sendData = Communication.AhPacketFactory.Pack(null, 0);
                var recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                    // For example, the reply bytes 10 40 00 05 give mainVersion 0x1040 and
                    // subVersion 5.
                    mainVersion = binaryReader.ReadUInt16().ReverseBytes();
                    subVersion = binaryReader.ReadUInt16().ReverseBytes();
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
                
        /// <summary>
        /// 取得模組診斷。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="bid">機架ID。</param>
        /// <param name="sid">模組ID。</param>
        /// <param name="isMaster">是否為主機。</param>
        /// <param name="ahModuleDiagnosis">模組診斷。</param>
        /// <returns>是否取得模組資訊。</returns>
        public bool GetModuleDiagnosis(short slaveID, int bid, int sid, bool isMaster, out Common.Communication.Protocol.AH.AhModuleDiagnosis ahModuleDiagnosis)
        {
            ahModuleDiagnosis = new Common.Communication.Protocol.AH.AhModuleDiagnosis();
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // 0x0011 selects the module as seen by the master and 0x8011 as seen by the
                // partner, the same high-bit rule GetModuleInformation uses.
                int requestValue = isMaster ? 0x0011 : 0x8011;
                // The first request asks for one word, which holds the error-log count.
                Communication.AhPacketFactory.Set4254FuncParams(slaveID,
                                                                bid,
                                                                sid,
                                                                requestValue,
                                                                0,
                                                                1);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                // Byte 0 and byte 1 form the big-endian error-log count. A count of 0 skips the
                // second request.
                ahModuleDiagnosis.ErrorLogCount = (ushort)((Communication.AhPacketFactory.ResponseBlock.Data[0] << 8) |
                                                            Communication.AhPacketFactory.ResponseBlock.Data[1]);
                if (ahModuleDiagnosis.ErrorLogCount > 0)
                {
                    // For example, a count of 3 asks for 3 * 6 = 18 words in the second request,
                    // which passes 1 where the first passed 0.
                    int errorWordCount = ahModuleDiagnosis.ErrorLogCount * ERROR_LOG_WORD_LENGTH;

                    Communication.AhPacketFactory.Set4254FuncParams(slaveID,
                                                                    bid,
                                                                    sid,
                                                                    requestValue,
                                                                    1,
                                                                    errorWordCount);
                    sendData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    for (int i = 0; i < ahModuleDiagnosis.ErrorLogCount; i++)
                    {
                        // Each log entry is 6 words (12 bytes): a 2-byte code, then one byte each
                        // for year-2000, month, day, hour, minute and second. An all-zero time
                        // means no timestamp. Out-of-range fields make DateTime throw, which fails
                        // the call.
                        int baseByteIndex = i * ERROR_LOG_WORD_LENGTH * 2;
                        Common.Communication.Protocol.AH.AhErrorLogItem errorLogItem = new Common.Communication.Protocol.AH.AhErrorLogItem()
                        {
                            ErrorCode = (ushort)((Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex] << 8) |
                                                  Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 1]),
                        };
                        // Entry i starts at byte i * 12, so entry 2 starts at byte 24 and its year
                        // byte is byte 26.
                        int year = Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 2];
                        int month = Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 3];
                        int day = Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 4];
                        int hour = Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 5];
                        int minute = Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 6];
                        int second = Communication.AhPacketFactory.ResponseBlock.Data[baseByteIndex + 7];

                        if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
                        {
                            errorLogItem.DateTime = null;
                        }
                        else
                        {
                            // A stored year byte n becomes 2000 + n. Month, day and the time
                            // fields are used as stored.
                            year += 2000;
                            errorLogItem.DateTime = new DateTime(year, month, day, hour, minute, second);
                        }
                        ahModuleDiagnosis.ErrorLogItems.Add(errorLogItem);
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

        /// <summary>
        /// 清除模組錯誤記錄。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="bid">機架ID。</param>
        /// <param name="sid">模組ID。</param>
        /// <returns>是否清除模組錯誤記錄。</returns>
        public bool ClearModuleDiagnosis(short slaveID, int bid, int sid)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The clear passes request value 0x0011, 2 as the fifth argument and a word count
                // of 0. There is no partner form of this request.
                Communication.AhPacketFactory.Set4254FuncParams(slaveID,
                                                                bid,
                                                                sid,
                                                                0x0011,
                                                                2,
                                                                0);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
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

        /// <summary>
        /// 取得模組狀態。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="ahStructure">結構物件。</param>
        /// <param name="updateUI">更新UI委派。</param>
        /// <param name="isTaskCanceled">是否取消任務</param>
        /// <returns>是否取得模組狀態。</returns>
        public bool GetModuleStatus(short slaveID, AhStructureModuleStatus ahStructure, Action<Common.Communication.Protocol.AH.AhSeriesModuleStatusInfo> updateUI, ReferenceBool isTaskCanceled)
        {

            byte[] sendData = null;
            byte[] recvData = null;
            try
            {
                // Opening here sets the keep flag, so the GetSystemData call in each pass leaves
                // the link open.
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }
                while (!isTaskCanceled.Value)
                {
                    // Each pass builds a new status object, so the UI never receives an object
                    // that a later pass is still filling.
                    Common.Communication.Protocol.AH.AhSeriesModuleStatusInfo ahSeriesModuleStatusInfo = new Common.Communication.Protocol.AH.AhSeriesModuleStatusInfo();
                    uint inputBeginAddress = 0x00000000;
                    ushort inputLength = 0;
                    uint outputBeginAddress = 0x00000000;
                    ushort outputLength = 0;

                    // Request 0x4202 is the same multi-register read as
                    // MultipleNonContinuousUserRegisterRead, here with up to two address ranges.
                    Communication.AhPacketFactory.Set4202FuncParams(slaveID);
                    byte[] data = null;
                    using (MemoryStream memoryStream = new MemoryStream())
                    using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                    {
                        // 0xFFFF marks a side set to none. That side is left out of the request
                        // and skipped when the reply is parsed, so both places must use the same
                        // test.
                        if (ahStructure.InputDataType != (Define.Enum.DataType)0xFFFF)   // 表示UI中的Input被設為none
                        {
                            inputBeginAddress = ahStructure.InputBeginAddress;
                            inputLength = ahStructure.InputLength;
                            // Each side that is included adds a 4-byte start address and a 2-byte
                            // length, both big-endian. With both sides set to none the payload is
                            // empty.
                            binaryWriter.Write(inputBeginAddress.ReverseBytes());
                            binaryWriter.Write(inputLength.ReverseBytes());
                        }
                        if (ahStructure.OutputDataType != (Define.Enum.DataType)0xFFFF)  // 表示UI中的output被設為none
                        {
                            outputBeginAddress = ahStructure.OutputBeginAddress;
                            outputLength = ahStructure.OutputLength;
                            binaryWriter.Write(outputBeginAddress.ReverseBytes());
                            binaryWriter.Write(outputLength.ReverseBytes());
                        }
                        data = memoryStream.ToArray();
                    }
                    sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                    recvData = Communication.SendAndReceive(sendData);
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    // The reply lists input then output, each as a word count followed by that
                    // many words. The order must match the request.
                    using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        // The same 0xFFFF tests that built the request decide which groups are
                        // read, so when both exist the input group is read before the output
                        // group.
                        if (ahStructure.InputDataType != (Define.Enum.DataType)0xFFFF)
                        {
                            Common.Communication.Protocol.AH.AhSeriesRegisterInfo ahSeriesInputRegisterInfo = new Common.Communication.Protocol.AH.AhSeriesRegisterInfo()
                            {
                                IsInput = true,
                                Type = ahStructure.InputDataType,
                                WordCount = binaryReader.ReadUInt16().ReverseBytes(),
                            };

                            // WordCount comes from the reply, so the values read match what the
                            // controller returned rather than the requested length.
                            for (int i = 0; i < ahSeriesInputRegisterInfo.WordCount; i++)
                            {
                                ushort value = binaryReader.ReadUInt16().ReverseBytes();
                                ahSeriesInputRegisterInfo.ValueList.Add(value);
                            }
                            ahSeriesModuleStatusInfo.RegisterInfoList.Add(ahSeriesInputRegisterInfo);
                        }

                        if (ahStructure.OutputDataType != (Define.Enum.DataType)0xFFFF)
                        {
                            Common.Communication.Protocol.AH.AhSeriesRegisterInfo ahSeriesOutputRegisterInfo = new Common.Communication.Protocol.AH.AhSeriesRegisterInfo()
                            {
                                IsInput = false,
                                Type = ahStructure.OutputDataType,
                                WordCount = binaryReader.ReadUInt16().ReverseBytes(),
                            };

                            for (int i = 0; i < ahSeriesOutputRegisterInfo.WordCount; i++)
                            {
                                ushort value = binaryReader.ReadUInt16().ReverseBytes();
                                ahSeriesOutputRegisterInfo.ValueList.Add(value);
                            }
                            ahSeriesModuleStatusInfo.RegisterInfoList.Add(ahSeriesOutputRegisterInfo);
                        }
                        Common.Communication.Protocol.AH.AhSystemData ahSystemData;
                        // GetSystemData is called while the link is kept. This second request
                        // replaces ResponseBlock, which is why the register values are read first.
                        if (!GetSystemData(slaveID, out ahSystemData))
                        {
                            return false;
                        }
                        ahSeriesModuleStatusInfo.AhSystemData = ahSystemData;
                        // The number of forced devices comes from system data. At 0 no force read
                        // is made and ForceCoilList stays empty.
                        ahSeriesModuleStatusInfo.ForceDevAmount = ahSystemData.ForceDevAmount;
                        // ForceCoilList is created here when the new status object has none, so
                        // the UI receives an empty list rather than null when nothing is forced.
                        if (ahSeriesModuleStatusInfo.ForceCoilList == null)
                        {
                            ahSeriesModuleStatusInfo.ForceCoilList = new List<Common.Communication.Protocol.AH.AhForceCoil>();
                        }
                        if (ahSeriesModuleStatusInfo.ForceDevAmount > 0)
                        {
                            // Request 0x4243 asks for ForceDevAmount entries starting at 0.
                            Communication.AhPacketFactory.Set4243FuncParams(slaveID, 0, (int)ahSeriesModuleStatusInfo.ForceDevAmount);
                            sendData = Communication.AhPacketFactory.Pack(null, 0);
                            recvData = Communication.SendAndReceive(sendData);
                            if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                            // Each forced coil takes 5 bytes: a 4-byte big-endian address and a
                            // 1-byte status. Coil i starts at byte i*5, so coil 3 starts at byte
                            // 15.
                            for (long index = 0; index < ahSeriesModuleStatusInfo.ForceDevAmount; index++)
                            {
                                Common.Communication.Protocol.AH.AhForceCoil ahForceCoil = new Common.Communication.Protocol.AH.AhForceCoil();
                                byte[] dataTemp = new byte[FORCE_COIL_DATA_LENGTH];
                                int baseIndex = (int)index * FORCE_COIL_DATA_LENGTH;
                                // Each 5-byte record is copied into its own buffer first. A reply
                                // shorter than ForceDevAmount * 5 bytes makes BlockCopy throw and
                                // ends polling.
                                Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, baseIndex, dataTemp, 0, FORCE_COIL_DATA_LENGTH);
                                using (MemoryStream memoryStreamTemp = new MemoryStream(dataTemp))
                                using (BinaryReader binaryReaderTemp = new BinaryReader(memoryStreamTemp))
                                {
                                    ahForceCoil.Address = binaryReaderTemp.ReadUInt32().ReverseBytes();
                                    ahForceCoil.Status = (Define.Enum.CoilStatus)binaryReaderTemp.ReadByte().ChangeToEnum<Define.Enum.CoilStatus>();
                                    ahSeriesModuleStatusInfo.ForceCoilList.Add(ahForceCoil);
                                }
                            }

                        }
                    }
                    // updateUI runs on this polling thread once per pass, after all reads of the
                    // pass have succeeded.
                    updateUI?.Invoke(ahSeriesModuleStatusInfo);

                    // Polling runs every 100 ms until cancelled. The final close happens only if
                    // the link was not kept by the caller.
                    System.Threading.Thread.Sleep(100);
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

        /// <summary>
        /// 設定模組狀態。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="coilAddress">線圈地址。</param>
        /// <param name="command">指令。</param>
        /// <returns>是否成功設定。</returns>
        public bool SetModuleStatus(short slaveID, uint coilAddress, Define.Enum.ForceCommand command)
        {
            byte[] data = null;

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Request 0x4241 carries one coil address and one command in its payload.
                Communication.AhPacketFactory.Set4241FuncParams(slaveID);
                using (MemoryStream memoryStream = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    // The payload is the 4-byte coil address and the command code, both
                    // big-endian.
                    binaryWriter.Write(coilAddress.ReverseBytes());
                    // The command enum is sent as its 16-bit value, so a command of 1 goes out as
                    // 00 01.
                    binaryWriter.Write(((ushort)command).ReverseBytes());
                    data = memoryStream.ToArray();
                }
                byte[] sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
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

        /// <summary>
        /// 全部強制解除。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <returns>是否成功設定。</returns>
        public bool SetModuleStatusAllCancel(short slaveID)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // Request 0x4242 has no payload and no address, unlike 0x4241.
                Communication.AhPacketFactory.Set4242FuncParams(slaveID);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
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

        /// <summary>
        /// 讀取模組系統區。
        /// </summary>
        /// <param name="slaveID">從機ID。</param>
        /// <param name="bid">機架ID。</param>
        /// <param name="sid">模組ID。</param>
        /// <param name="wordCount">字數。</param>
        /// <param name="settingArea">模組系統區。</param>
        /// <returns>是否讀出模組系統區。</returns>
        public bool GetModulesSettingArea(short slaveID, int bid, int sid, int wordCount, out List<ushort> settingArea)
        {
            settingArea = new List<ushort>();
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // Request value 0 with 0 as the fifth argument reads wordCount words of the
                // module's setting area. Unlike the module information read, there is no partner
                // form.
                Communication.AhPacketFactory.Set4254FuncParams(slaveID,
                                                                bid,
                                                                sid,
                                                                0,
                                                                0,
                                                                wordCount);
                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                    // The word count comes from the reply, not the request, so a shorter reply
                    // yields fewer values.
                    for (int j = 0; j < Communication.AhPacketFactory.ResponseBlock.WordCount; j++)
                    {
                        settingArea.Add(binaryReader.ReadUInt16().ReverseBytes());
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
        #endregion

        #region private
        /// <summary>
        /// 取得機碼。
        /// </summary>
        /// <param name="slaveId">從機ID。</param>
        /// <param name="machineCode">數值型態的機碼。</param>
        /// <returns>true:成功 false:失敗</returns>
        private bool GetMachineCode(int slaveId, out ushort machineCode)
        {
            machineCode = 0;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // The model code is read with a different protocol factory from the AH requests.
                // An empty reply goes straight to that factory's Unpack.
                Communication.DVPSecondProtocolPacketFactory.Set67FuncParams((short)slaveId);

                byte[] sendData = Communication.DVPSecondProtocolPacketFactory.Pack(null, 0);
                byte[] recvData = Communication.SendAndReceive(sendData);
                if (!Communication.DVPSecondProtocolPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.DVPSecondProtocolPacketFactory.GetLastError());
                }
                // ModelCode is the value CheckMachineCode compares with the project's CPU code.
                machineCode = Communication.DVPSecondProtocolPacketFactory.ResponseBlock.ModelCode;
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


        /// <summary>
        /// This is a lightweight exchange for callers that manage the link themselves. Unlike
        /// CommunicationFailedOrCancelled, it records LastExceptionCode and closes only when the
        /// link is not being kept.
        /// </summary>
        private bool SendAndReceive(byte[] sendData)
        {
            // LastExceptionCode is cleared first, so after a success it reads 0 and after a
            // rejected reply it holds that reply's code.
            LastExceptionCode = 0;
            try
            {
                byte[] recvData = Communication.SendAndReceive(sendData);
                // The link is closed before the reply is unpacked. Unpacking works only on bytes
                // already received.
                if (!IsKeepCommunication)
                {
                    Close();
                }
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    LastErrorMessage = Communication.AhPacketFactory.GetLastError();
                    LastExceptionCode = Communication.AhPacketFactory.ResponseBlock.ExceptCode;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception leaves LastExceptionCode at 0.
                LastErrorMessage = ex.Message;
                if (!IsKeepCommunication)
                {
                    Close();
                }
                return false;
            }
            return true;
        }

        private bool GetProductName(int slaveId, out string productName)
        {
            productName = string.Empty;
            // Request 0x2B is built and unpacked by the Modbus packet factory, and the result is
            // read from that factory's ResponseBlock.
            Communication.ModbusPacketFactory.Set2BFuncParams((short)slaveId);
            // This is a Modbus Read Device Identification request for object 0x05, whose text is
            // returned as the product name.
            byte[] request = { 0x0E, 0x02, 0x05 };
            byte[] sendData = Communication.ModbusPacketFactory.Pack(request, request.Length);
            byte[] recvData = Communication.SendAndReceive(sendData);
            if (!Communication.ModbusPacketFactory.Unpack(recvData))
            {
                // The failure helper closes the link, but its result is discarded and false
                // returned. CheckMachineCode ignores this result and then replaces the message
                // with its own CPU mismatch text.
                CommunicationFailedOrCancelled(Communication.ModbusPacketFactory.GetLastError());
                return false;
            }
            // The lookup must run right after the Modbus exchange, because it parses that
            // factory's current ResponseBlock.
            MyResult<string> result = GetObjectValueByObjectId(0x05);
            if (!result.Result)
            {
                CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                return false;
            }
            productName = result.ReturnValue;
            return true;
        }

        private MyResult<string> GetObjectValueByObjectId(byte objectId)
        {
            Common.Communication.Protocol.Modbus.ReadBasicIdentification protocol = new Common.Communication.Protocol.Modbus.ReadBasicIdentification();
            // Unpack parses the Modbus factory's reply Data into ObjectDataList. A failed parse
            // gives a false result with no value.
            if (!protocol.Unpack(Communication.ModbusPacketFactory.ResponseBlock.Data))
            {
                return new MyResult<string>() { Result = false };
            }

            try
            {
                // First throws when the object id is missing from the reply, and that case is
                // turned into a failed result.
                string hexStr = protocol.ObjectDataList.First(x => x.Item1 == objectId).Item3.ByteArrayToHexString();
                // The object bytes are turned into hex text and then back into ASCII, so the bytes
                // 0x41 0x42 give "4142" and then "AB".
                string str = hexStr.ConvertHexStringToAsciiString();
                return new MyResult<string>() { Result = true, ReturnValue = str };
            }
            catch (InvalidOperationException)
            {
                // Only a missing object id is caught here. Other exceptions reach the caller.
                return new MyResult<string>() { Result = false };
            }
        }

        /// <summary>
        /// Upload uses this test to choose which parameter blocks go into
        /// CpuSlotInfo.ParameterInfoList.
        /// </summary>
        private bool IsHwconfigCpuParamRW(IParamRW paramRW)
        {
            // The function codes are compared as exact strings, so a different spelling or case
            // does not match.
            return (paramRW.ReadFunc == "0x4221" && paramRW.WriteFunc == "0x4222");
        }

        public static readonly int SLOT_CONFIG_DATA_LENGTH = 22;
        /// <summary>
        /// This is the 2-word trailer of a data exchange area: a mode byte, a protocol-dependent
        /// byte and a 2-byte checksum.
        /// </summary>
        public static readonly int DATA_EXCHANGE_LAST_DATA_WORD_LENGTH = 2;
        /// <summary>
        /// Data exchange areas are read in parts of at most 8 connections, so a full part of
        /// 26-word TCP items is 208 words.
        /// </summary>
        public static readonly int MAX_READ_DATA_EXCHANGE_COUNT = 8;
        /// <summary>
        /// 234 words, or 468 bytes, is the largest parameter read made by one request.
        /// </summary>
        public static readonly int MAX_READ_PARAMETER_WORD_COUNT = 234;
        /// <summary>
        /// Retries count access-code refreshes separately for each parameter chunk, each data
        /// exchange part and the final area 0003 write.
        /// </summary>
        public static readonly int MAX_RETRY_COUNT = 5;
        public static readonly int MAX_WRITE_DATA_EXCHANGE_COUNT = 8;
        public static readonly int MAX_WRITE_PARAMETER_WORD_COUNT = 234;
        /// <summary>
        /// A serial Modbus item is 48 bytes and a TCP item is 52, matching the fields that are read
        /// and written item by item.
        /// </summary>
        public static readonly int MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH = 24;
        public static readonly int MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH = 26;
        /// <summary>
        /// These AH5x0 data exchange limits are declared but not used by the methods in this class.
        /// </summary>
        public static readonly int MAX_READ_AH5x0_DATA_EXCHANGE_COUNT = 2;
        public static readonly int MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT = 2;
        public static readonly int MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH = 64;
        public static readonly int AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH = 64;
        /// <summary>
        /// Each error log entry is 6 words, or 12 bytes, so n entries take 6n words.
        /// </summary>
        public static readonly int ERROR_LOG_WORD_LENGTH = 6;
        /// <summary>
        /// A forced coil record is a 4-byte address followed by a 1-byte status.
        /// </summary>
        public static readonly int FORCE_COIL_DATA_LENGTH = 5;
        #endregion        
    }
}
