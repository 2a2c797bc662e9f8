using EIPBuilder;
using EIPBuilder.Utility;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ECATBuilder.Communication
{
    class ECATCommunication
    {
        private EIPBuilder.TcpClientConnctor Tcp;
        private EIPBuilder.COMMGRLib ComLib;
        private AHPacketFactory Ah;
        /// <summary>
        /// Set only by GetAccessCode and sent with every later 4212 request and with
        /// ReleaseAccessCode, so GetAccessCode must succeed before any data is written.
        /// </summary>
        private UInt16 AccessCode;
        static int STATUS_STOP = 2;
        static UInt16 STATUS_COMPLETE = 0;
        static UInt16 STATUS_SCAN = 1;
        /// <summary>
        /// Program-type values passed to 4211 and 4212; they choose which stored image a read or
        /// write addresses, and Parse4211Header rejects any other value.
        /// </summary>
        private int PROGRAM_TYPE_ENI_FILE = 0x400;
        private int PROGRAM_TYPE_SLAVE_PARA = 0x401;
        private int PROGRAM_TYPE_PROJECT_FILE = 0x402;
        /// <summary>
        /// Passed with every 4253 and 4254 request, so the start flag, the status, the node count
        /// and the node records are all read from or written to this one area.
        /// </summary>
        private int ECAT_SCAN_AREA = 0x100;
        /// <summary>
        /// Node records start at offset 8, after the start flag at 0, the status at 2 and the node
        /// count at 4 that the other scan methods read or write.
        /// </summary>
        private int SCAN_DATA_BEGIN_ADDR = 8;
        private string LastErrorMsg = string.Empty;
        /// <summary>
        /// Largest byte count asked for in one 4211 read; a 2000-byte body is read as 960, 960 and
        /// 80.
        /// </summary>
        public static UInt32 MAX_READ_BYTE_COUNT = 960;

        /// <summary>
        /// Number of node records asked for in one read by ParseScanData.
        /// </summary>
        public static UInt32 MAX_SCAN_COUNT = 20;
        /// <summary>
        /// Size of one slave parameter record; a parameter image holds a whole number of these
        /// records after its header.
        /// </summary>
        public static UInt32 ONE_PARAMETER_DATA_LENGTH = 36;
        /// <summary>
        /// Header size: 8-byte length, 18-byte name field, 2-byte header checksum and 4-byte data
        /// checksum, as the Format*Header methods write it.
        /// </summary>
        public static UInt32 AH4212_HEADER_LENGRH = 32;

        /// <summary>
        /// The connection opens here, but SendData reopens it whenever it is closed, so a call on
        /// the same instance still works after a method that closed the connection on success.
        /// </summary>
        public ECATCommunication()
        {
            Tcp = new EIPBuilder.TcpClientConnctor();
            ComLib = new EIPBuilder.COMMGRLib();
            Ah = new AHPacketFactory();

            Tcp.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
            ComLib.SetCOMMGRParams(CommSetInfo.GetDriverId(), CommSetInfo.GetUIntIpAddress(), 502);
        }

        /// <summary>
        /// The header's size field is treated as a count of 36-byte records, as FormatParaHeader
        /// writes it. The body is read from address 32, just past the header, into a buffer of
        /// count × 36 bytes; the header itself is not returned.
        /// </summary>
        public bool UploadParaData(ref byte[] getData, ref UInt64 parameterNum, ref string errorMsg)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            parameterNum = 0;
            bool result = Parse4211Header(PROGRAM_TYPE_SLAVE_PARA, ref parameterNum);
            // The bound keeps count × 36 inside an int-sized array: (2147483647 − 32) / 36 =
            // 59652322, and 59652322 × 36 = 2147483592. A larger count fails with the 4212 message
            // rather than overflowing.
            if (result == false || parameterNum > (UInt64)(int.MaxValue - AH4212_HEADER_LENGRH) / ONE_PARAMETER_DATA_LENGTH)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Fail4212") + ".Fail4212"; // Failure 4212 .
                return false;
            }

            getData = new byte[parameterNum * ONE_PARAMETER_DATA_LENGTH];
            // Three records give a 108-byte buffer, read from device addresses 32 to 139 in a
            // single 4211 request, since 108 is below 960.
            result = ParaSendAH4211(PROGRAM_TYPE_SLAVE_PARA, (int)AH4212_HEADER_LENGRH, (UInt64)getData.Length, ref getData);
            if (result == false)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Fail4211") + ".Fail4211";  // Failure 4211
                return false;
            }

            return true;
        }

        /// <summary>
        /// The parameter named LastErrorMsg hides the field of the same name, so failures here
        /// reach only the caller's string and GetLastError does not return them.
        /// </summary>
        public bool DownloadParameter(byte[] paraData, ref string LastErrorMsg)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            //Format header for sending.
            UInt64 ParsetterNumber = (UInt64)(paraData.Length) / ONE_PARAMETER_DATA_LENGTH;
            // The record count is the data length divided by 36, with any remainder dropped; 72
            // bytes give a count of 2. The header is built here, so paraData must be the bare
            // records.
            byte[] Header = FormatParaHeader(ParsetterNumber, paraData);
            // The header goes first and the whole image is written from address 0, so the header
            // lands at the 32 bytes that Parse4211Header later reads; 72 data bytes become a
            // 104-byte image.
            byte[] finalData = Header.Concat(paraData).ToArray();

            //Step 1: Check station status.
            bool result = GetAndCheckSystemData();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "SystemFail"); // "Get system data failed ."
                return false;
            }

            //Step 2: Set current status to programming.
            result = SetOperatiopnStatus(AHPacketFactory.Status.ProgramStop, 0, 0);
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Status");  // "Set station status failed.
                return false;
            }

            //Step 3: Get access code.
            result = GetAccessCode();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Access");  // "Get access code failed ."
                return false;
            }
            //Step 5: Send data .
            List<byte[]> dividedData = DataHandling.FragmentPacket(finalData, 980);
            // Device byte address of the next fragment; it grows by each fragment's length so the
            // fragments land back to back.
            int beginAddr = 0;

            foreach (var packet in dividedData)
            {
                result = SendAH4212(PROGRAM_TYPE_SLAVE_PARA, beginAddr, packet);
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "SendParaFail");   // "Send para bin data failed.";
                    return false;
                }

                beginAddr = beginAddr + packet.Length;
            }

            //Step Send data complete command.
            result = SendDataComplete();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Complete");   // "Send program data completely failed ."
                return false;
            }

            //Step Compare restore NO.
            uint restoreNo = 0;
            // The restore quantity is compared after doubling, so it is treated as a count of
            // 2-byte words and the byte length is rounded up to even: 105 bytes become 106, which
            // needs a quantity of 53.
            uint finalDataLength = (UInt32)finalData.Length;
            if ((finalData.Length % 2) != 0)
            {
                finalDataLength += 1;
            }

            // For a 104-byte image this loop repeats until the reported quantity reaches 52. Only
            // a failed request or that count ends it.
            while ((restoreNo * 2) < finalDataLength)
            {
                result = GetRestoreNo();
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Restore");    // "Get restore No. failed .";
                    return false;
                }

                restoreNo = Ah.ResponseBlock.RestoreQuantity;
                // Pauses 100 ms between polls so the station is not flooded while it stores the
                // data.
                System.Threading.Thread.Sleep(100);
            }

            //Step Release access code .
            result = ReleaseAccessCode();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "ReleaseAccessCodeFail");   // "Release access code failed .";
                return false;
            }

            // The connection closes only on success; the failure returns above leave it open for
            // SendData to reuse.
            Tcp.Close();
            return true;
        }

        /// <summary>
        /// Downloads an ENI image, which must already include its 32-byte header. setText, when
        /// given, gets the text of each step. On failure the reason is available from GetLastError.
        /// </summary>
        public bool DownloadEni(byte[] totalData, ref int PrograssBarVal, CancellationToken token, Action<string> setText = null)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            //Step Stop before programming.
            LastErrorMsg = string.Empty;

            // Progress runs from 60 to 90 while fragments are sent, then may rise during the
            // restore poll; values below 60 are left to the caller.
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "Ready") + " ...");

            if (token.IsCancellationRequested == true)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop");   // "User stop .";
                return false;
            }

            bool result = GetAndCheckSystemData();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "SystemFail"); // "Get system data failed ." 
                return false;
            }

            result = SetOperatiopnStatus(AHPacketFactory.Status.ProgramStop, 0, 0);
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Status"); // "Step stop failed ";
                return false;
            }

            //Step 3: Get access code.
            result = GetAccessCode();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Access"); // "Get access code failed ."
                return false;
            }
            //Step 6: Send data .
            PrograssBarVal = 60;
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "Transfer") + " ...");
            // Base value for the transfer share; the loop adds up to 30 points to it according to
            // the bytes sent.
            int preProgVal = PrograssBarVal;

            List<byte[]> dividedData = DataHandling.FragmentPacket(totalData, 980);
            int beginAddr = 0;


            foreach (var packet in dividedData)
            {
                if (token.IsCancellationRequested == true)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop"); // "User stop .";
                    return false;
                }

                result = SendAH4212(PROGRAM_TYPE_ENI_FILE, beginAddr, packet);
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "SendENIFail"); // "Send ENI bin data failed.";
                    return false;
                }
                beginAddr = beginAddr + packet.Length;
                // With a 1960-byte image and a base of 60, the first 980-byte fragment gives 60 +
                // 30×980/1960 = 75 and the second gives 90.
                PrograssBarVal = preProgVal + ((30 * beginAddr) / totalData.Length);
            }

            //Step Send data complete command.
            result = SendDataComplete();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Complete");   // "Send program data completely failed ."
                return false;
            }

            //Step Compare restore NO.
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "CheckFlashQuantity") + " ...");
            uint restoreNo = 0;
            // Rounded up to an even count because the restore quantity is compared as 2-byte
            // words, as in DownloadParameter.
            uint totalDataLength = (UInt32)totalData.Length;
            if ((totalData.Length % 2) != 0)
            {
                totalDataLength += 1;
            }

            preProgVal = PrograssBarVal;
            while ((restoreNo * 2) < totalDataLength)
            {
                if (token.IsCancellationRequested == true)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop"); // "User stop .";
                    return false;
                }

                result = GetRestoreNo();
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Restore"); // "Get restore No. failed .";
                    return false;
                }

                restoreNo = Ah.ResponseBlock.RestoreQuantity;
                System.Threading.Thread.Sleep(100);

                PrograssBarVal = preProgVal + (5 * (int)((restoreNo * 2) / totalDataLength));
            }

            //Step Release access code .
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "ReleaseAccessCode") + " ...");
            result = ReleaseAccessCode();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "ReleaseAccessCodeFail"); // "Release access code failed .";
                return false;
            }
            Tcp.Close();
            return true;
        }

        /// <summary>
        /// Works only on local data, with no station: reads the size from the first 8 bytes of
        /// totalData, copies header plus body through MyDebugSendAH4211 in 960-byte chunks and
        /// compares the copy with the input. totalData must be exactly the 32-byte header plus the
        /// declared size for the copy and the comparison to stay within both arrays.
        /// </summary>
        public bool MyDebugTest(byte[] totalData, out byte[] getData)
        {
            MemoryStream ms = new MemoryStream(totalData);
            BinaryReader br = new BinaryReader(ms);
            // Reads the header in the same layout as Parse4211Header; only the size is kept, and
            // the name and both checksums are skipped.
            UInt64 priroData = DataHandling.ReverseBytes(br.ReadUInt64());
            br.ReadBytes(18);
            DataHandling.ReverseBytes(br.ReadUInt16());
            DataHandling.ReverseBytes(br.ReadUInt32());
            getData = new byte[priroData + AH4212_HEADER_LENGRH];
            MyDebugSendAH4211(0, priroData + AH4212_HEADER_LENGRH, totalData, ref getData);

            for (int i = 0; i < totalData.Length; i++)
            {
                if (totalData[i] != getData[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same chunking as ParaSendAH4211, but copies each chunk from sourceData
        /// instead of asking the station for it; beginAddr is the offset in the source and dataAddr
        /// the offset in the destination.
        /// </summary>
        private bool MyDebugSendAH4211(int beginAddr, UInt64 fileSize, byte[] sourceData, ref byte[] getTotalData)
        {
            UInt64 remainCount = fileSize;
            uint actualGetCount = 0;

            int dataAddr = 0;
            while (remainCount > 0)
            {
                if (remainCount > MAX_READ_BYTE_COUNT)
                {
                    actualGetCount = MAX_READ_BYTE_COUNT;
                }
                else
                {
                    actualGetCount = (uint)remainCount;
                }
                //**************************************************************************
                byte[] source = new byte[actualGetCount];
                System.Array.Copy(sourceData, beginAddr, source, 0, actualGetCount);
                MemoryStream ms = new MemoryStream(source);
                BinaryReader br = new BinaryReader(ms);

                byte[] temp;
                //***************************************************************************
                temp = br.ReadBytes((int)actualGetCount);
                System.Array.Copy(temp, 0, getTotalData, dataAddr, actualGetCount);
                beginAddr += (int)actualGetCount;
                remainCount -= actualGetCount;
                dataAddr += (int)actualGetCount;
            }
            return true;
        }

        /// <summary>
        /// Runs the same sequence as DownloadEni, with the project program type and a progress
        /// range of 10 to 40 during transfer and 50 at the end.
        /// </summary>
        public bool DownloadProject(byte[] totalData, ref int PrograssBarVal, CancellationToken token, Action<string> setText = null)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            //Step Stop before programming.
            LastErrorMsg = string.Empty;
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "ReadyPro") + " ...");
            if (token.IsCancellationRequested == true)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop"); // "User stop .";
                return false;
            }

            bool result = GetAndCheckSystemData();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "SystemFail"); // "Get system data failed ." ;
                return false;
            }

            result = SetOperatiopnStatus(AHPacketFactory.Status.ProgramStop, 0, 0);
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Status"); // "Step stop failed ";
                return false;
            }

            //Step 3: Get access code.
            result = GetAccessCode();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Access"); // "Get access code failed ."
                return false;
            }

            //Step 6: Send data .
            PrograssBarVal = 10;
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "Transfer") + " ...");
            int preProgVal = PrograssBarVal;

            List<byte[]> dividedData = DataHandling.FragmentPacket(totalData, 980);
            int beginAddr = 0;

            foreach (var packet in dividedData)
            {
                if (token.IsCancellationRequested == true)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop"); // "User stop .";
                    return false;
                }

                result = SendAH4212(PROGRAM_TYPE_PROJECT_FILE, beginAddr, packet);
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("EACTCom", "SendPro");// "Send project bin data failed.";
                    return false;
                }

                beginAddr = beginAddr + packet.Length;
                // With a base of 10 the transfer share ends at 10 + 30 = 40 once every byte has
                // been sent.
                PrograssBarVal = preProgVal + ((30 * beginAddr) / totalData.Length);
            }

            //Step Send data complete command.
            result = SendDataComplete();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Complete");   // "Send program data completely failed ."
                return false;
            }

            //Step Compare restore NO.
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "CheckFlashQuantity") + " ..."); 
            uint restoreNo = 0;
            uint totalDataLength = (UInt32)totalData.Length;
            if ((totalData.Length % 2) != 0)
            {
                totalDataLength += 1;
            }

            preProgVal = PrograssBarVal;
            while ((restoreNo * 2) < totalDataLength)
            {
                if (token.IsCancellationRequested == true)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop"); // "User stop .";
                    return false;
                }

                result = GetRestoreNo();
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Restore"); // "Get restore No. failed .";
                    return false;
                }

                restoreNo = Ah.ResponseBlock.RestoreQuantity;
                System.Threading.Thread.Sleep(100);

                PrograssBarVal = preProgVal + (5 * (int)((restoreNo * 2) / totalDataLength));
            }

            //Step Release access code .
            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "ReleaseAccessCode") + " ...");

            result = ReleaseAccessCode();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "ReleaseAccessCodeFail"); // "Release access code failed .";
                return false;
            }

            // Set only after the access code is released, so a caller seeing 50 knows every step
            // succeeded.
            PrograssBarVal = 50;
            Tcp.Close();
            return true;
        }

        /// <summary>
        /// Returns the stored project as header plus body, read from address 0; getData stays null
        /// on any failure that happens before the buffer is made.
        /// </summary>
        public bool UploadProject(out byte[] getData, ref int PrograssBarVal, CancellationToken token, Action<string> setText = null)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");
            LastErrorMsg = string.Empty;
            getData = null;

            if (token.IsCancellationRequested == true)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop");   // User stop .
                MyLogger.Warn(NodeProtocol.ECAT, LastErrorMsg);
                return false;
            }

            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "GetHeader") + "...");
            UInt64 project_fileSize = 0;
            bool result = Parse4211Header(PROGRAM_TYPE_PROJECT_FILE, ref project_fileSize);

            // The size plus the 32 header bytes must fit in an int-sized array, so any size above
            // int.MaxValue − 32 is refused.
            if (result == false || project_fileSize > int.MaxValue - AH4212_HEADER_LENGRH)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Fail4212");  // Failure 4212 .
                MyLogger.Warn(NodeProtocol.ECAT, LastErrorMsg);
                return false;
            }

            PrograssBarVal = 5;
            // A header that reports size 0 means nothing is stored, and the call fails with the
            // no-data message instead of reading only the header.
            if (project_fileSize == 0)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "NoData"); // "No data can transfer .";
                MyLogger.Warn(NodeProtocol.ECAT, LastErrorMsg);
                return false;
            }

            setText?.Invoke(Resource.Resx.MultiLanguage.GetString("ECATCom", "TransferUp") + "...");
            // The buffer holds the header too, because the read below starts at address 0 and
            // covers size + 32 bytes.
            getData = new byte[project_fileSize + AH4212_HEADER_LENGRH];
            // SendAH4211 adds up to 80 points to the current value of 5, so progress ends near 85,
            // the value set below.
            result = SendAH4211(PROGRAM_TYPE_PROJECT_FILE, 0, project_fileSize + AH4212_HEADER_LENGRH, ref getData, ref PrograssBarVal, token);
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Fail4211");  // Failure 4211
                MyLogger.Warn(NodeProtocol.ECAT, LastErrorMsg);
                return false;
            }

            PrograssBarVal = 85;
            return true;
        }

        /// <summary>
        /// Found nodes are appended to scanDataList, which is not cleared first. Records that fail
        /// to parse are skipped without failing the scan.
        /// </summary>
        public bool ScanECATNetwork(List<ScanInfo> scanDataList)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            //Step Set scan start .
            bool result = SetScanStart();
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "ReadyScanFail");     // "Set scan start failed.";
                return false;
            }

            //Step Get status until complete .
            UInt16 scanStatus = STATUS_SCAN;
            // Polls every 100 ms until the status word reads STATUS_COMPLETE; only that value or a
            // failed request ends the loop.
            do
            {
                result = GetScanStatus(ref scanStatus);
                if (result == false)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "StatusScan");    // "Get scan status failed.";
                    return false;
                }
                System.Threading.Thread.Sleep(100);

            } while (scanStatus != STATUS_COMPLETE);

            //Step Get node count .
            UInt32 scanNodeCount = 0;
            // The count read here sets how many records ParseScanData asks for.
            result = GetScanNodeCount(ref scanNodeCount);
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Node"); // "Get node count value failed .";
                return false;
            }

            //Step Parse scan info .
            //Step Get total scan data content .
            result = ParseScanData(scanNodeCount, scanDataList);
            if (result == false)
            {
                LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "Parser"); // "Get scan data content falied.";
                return false;
            }

            // As with the downloads, the connection closes only on success.
            Tcp.Close();
            return true;
        }

        public string GetLastError()
        {
            return LastErrorMsg;
        }

        /// <summary>
        /// Reads three big-endian words from the reply: total error, specific error and operation
        /// status. Only the operation status is checked; when it is not 0 the user is asked whether
        /// to stop, and any answer other than Yes fails the call, so no download goes ahead without
        /// a stop.
        /// </summary>
        private bool GetAndCheckSystemData()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4229FuncParams(CommSetInfo.GetStationNo());
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }

            //Step Check any error.
            MemoryStream ms = new MemoryStream(Ah.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            UInt16 TotalError;
            TotalError = DataHandling.ReverseBytes(br.ReadUInt16());

            UInt16 SpecificError;
            SpecificError = DataHandling.ReverseBytes(br.ReadUInt16());

            UInt16 OpStatus;
            OpStatus = DataHandling.ReverseBytes(br.ReadUInt16());

            // A Yes answer only lets the sequence go on; the actual stop is the ProgramStop
            // request that each caller sends next.
            if (OpStatus != 0)
            {
                DialogResult dDialogResult = XtraMessageBox.Show(
                    Resource.Resx.MultiLanguage.GetString("ECATCom", "Stop") + "?",
                    "ECAT Builder",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (dDialogResult != DialogResult.Yes)
                {
                    return false;
                }
            }

            br.Close();
            ms.Close();
            return true;
        }

        /// <summary>
        /// Sends a status change for the configured station; the callers here always pass
        /// ProgramStop with board and slot 0. Success means only that a valid reply came back.
        /// </summary>
        private bool SetOperatiopnStatus(AHPacketFactory.Status status, int boardNo, int slotNo)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            //The parameter action is for "slot side", according AH32 document.
            Ah.Set4224FuncParams(CommSetInfo.GetStationNo(), status, boardNo, slotNo);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must run after the station is set to ProgramStop and before any 4212 write. The code is
        /// kept in AccessCode until ReleaseAccessCode hands it back.
        /// </summary>
        private bool GetAccessCode()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4228FuncParams0000(CommSetInfo.GetStationNo());
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }

            AccessCode = Ah.ResponseBlock.AccessCode;

            return true;
        }

        /// <summary>
        /// Sends back the code saved by GetAccessCode; every download calls it last, after the
        /// restore quantity is confirmed.
        /// </summary>
        private bool ReleaseAccessCode()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4228FuncParams0001(CommSetInfo.GetStationNo(), AccessCode);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one fragment at the given device byte address under the held access code; the
        /// fragment's length goes with it as the payload length.
        /// </summary>
        private bool SendAH4212(int programType, int beginAddr, byte[] packet)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4212FuncParams(CommSetInfo.GetStationNo(),
                 AccessCode, programType, beginAddr);

            byte[] ayteToSend = Ah.Pack(packet, packet.Length);
            if (!SendThenReceive(ayteToSend))
            {
                return false;

            }
            return true;
        }

        /// <summary>
        /// Reads dataSize bytes starting at device address beginAddr in chunks of at most 960 and
        /// packs them at the start of getTotalData. beginAddr moves through the device and dataAddr
        /// moves through the buffer, so they differ by the starting address.
        /// </summary>
        private bool ParaSendAH4211(int programType, int beginAddr, UInt64 dataSize, ref byte[] getTotalData)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            UInt64 remainCount = dataSize;
            uint actualGetCount = 0;

            int dataAddr = 0;
            while (remainCount > 0)
            {
                if (remainCount > MAX_READ_BYTE_COUNT)
                {
                    actualGetCount = MAX_READ_BYTE_COUNT;
                }
                else
                {
                    actualGetCount = (uint)remainCount;
                }

                Ah.Set4211FuncParams(CommSetInfo.GetStationNo(),
                    programType, beginAddr, (int)actualGetCount);

                byte[] ayteToSend = Ah.Pack(null);
                if (!SendThenReceive(ayteToSend))
                {
                    return false;
                }
                //**************************************************************************
                MemoryStream ms = new MemoryStream(Ah.ResponseBlock.Data);
                BinaryReader br = new BinaryReader(ms);
                //***************************
                byte[] temp;
                //***************************************************************************
                temp = br.ReadBytes((int)actualGetCount);
                // A short reply, or one that would run past the buffer, fails the whole read
                // instead of leaving a gap in the data.
                if (temp.Length != actualGetCount || (UInt64)dataAddr + actualGetCount > (UInt64)getTotalData.Length)
                {
                    return false;
                }
                System.Array.Copy(temp, 0, getTotalData, dataAddr, actualGetCount);
                beginAddr += (int)actualGetCount;
                remainCount -= actualGetCount;
                dataAddr += (int)actualGetCount;

            }
            return true;
        }

        /// <summary>
        /// Same chunked read as ParaSendAH4211, with a cancellation check before each chunk and
        /// progress that rises by up to 80 points as bytes arrive.
        /// </summary>
        private bool SendAH4211(int programType, int beginAddr, UInt64 fileSize, ref byte[] getTotalData, ref int PrograssBarVal, CancellationToken token)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            MyLogger.Debug(NodeProtocol.ECAT, "fileSize = " + fileSize);
            MyLogger.Debug(NodeProtocol.ECAT, "beginAddr = " + beginAddr);

            UInt64 remainCount = fileSize;
            uint actualGetCount = 0;
            int dataAddr = 0;
            int preProgVal = PrograssBarVal;

            while (remainCount > 0)
            {

                MyLogger.Debug(NodeProtocol.ECAT, "remainCount = " + remainCount);
                MyLogger.Debug(NodeProtocol.ECAT, "beginAddr = " + beginAddr);

                if (token.IsCancellationRequested == true)
                {
                    LastErrorMsg = Resource.Resx.MultiLanguage.GetString("ECATCom", "UserStop"); // "User stop .";
                    return false;
                }

                if (remainCount > MAX_READ_BYTE_COUNT)
                {
                    actualGetCount = MAX_READ_BYTE_COUNT;
                }
                else
                {
                    actualGetCount = (uint)remainCount;
                }

                MyLogger.Debug(NodeProtocol.ECAT, "actualGetCount = " + actualGetCount);

                Ah.Set4211FuncParams(CommSetInfo.GetStationNo(),
                    programType, beginAddr, (int)actualGetCount);

                byte[] ayteToSend = Ah.Pack(null);
                if (!SendThenReceive(ayteToSend))
                {
                    return false;
                }
                //**************************************************************************
                MemoryStream ms = new MemoryStream(Ah.ResponseBlock.Data);
                BinaryReader br = new BinaryReader(ms);
                //***************************
                byte[] temp;
                //***************************************************************************
                temp = br.ReadBytes((int)actualGetCount);
                if (temp.Length != actualGetCount || (UInt64)dataAddr + actualGetCount > (UInt64)getTotalData.Length)
                {
                    return false;
                }
                System.Array.Copy(temp, 0, getTotalData, dataAddr, actualGetCount);
                beginAddr += (int)actualGetCount;
                remainCount -= actualGetCount;
                dataAddr += (int)actualGetCount;

                // Progress uses the device address, so it matches the bytes received only when the
                // read starts at 0, as UploadProject's call does. For a 2032-byte read from a base
                // of 5, the first chunk gives 5 + 80×960/2032 = 42.
                PrograssBarVal = preProgVal + ((80 * beginAddr) / (int)fileSize);
            }

            return true;
        }

        /// <summary>
        /// Writes one big-endian word of value 1 at offset 0 of the scan area; the scan runs after
        /// this and GetScanStatus polls for its end.
        /// </summary>
        private bool SetScanStart()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4253FuncParams(CommSetInfo.GetStationNo(), 1, 0, ECAT_SCAN_AREA, 0, 1);

            //5 . Content .
            //UInt16(BigEndian) .
            MemoryStream msTemp = new MemoryStream();
            BinaryWriter bwTemp = new BinaryWriter(msTemp);
            byte[] content = null;
            // ReverseBytes turns the word to big-endian before it is written, so the bytes go out
            // as 00 01.
            bwTemp.Write(DataHandling.ReverseBytes((UInt16)1));
            content = msTemp.ToArray();
            bwTemp.Close();
            msTemp.Close();

            byte[] ayteToSend = Ah.Pack(content, content.Length);

            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the status word at offset 2 of the scan area; ScanECATNetwork treats
        /// STATUS_COMPLETE (0) as finished.
        /// </summary>
        private bool GetScanStatus(ref UInt16 scanStatus)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4254FuncParams(CommSetInfo.GetStationNo(), 1, 0, ECAT_SCAN_AREA, 2, 1);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }

            MemoryStream ms = new MemoryStream(Ah.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            // The reply is big-endian, so the word is swapped after it is read.
            scanStatus = DataHandling.ReverseBytes(br.ReadUInt16());

            br.Close();
            ms.Close();

            return true;
        }

        /// <summary>
        /// Asks for 2 units at offset 4, which matches the 4-byte value read from the reply.
        /// </summary>
        private bool GetScanNodeCount(ref UInt32 scanNodeCount)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4254FuncParams(CommSetInfo.GetStationNo(), 1, 0, ECAT_SCAN_AREA, 4, 2);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }

            MemoryStream ms = new MemoryStream(Ah.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            // Read in BinaryReader's little-endian order, without the swap used for the status
            // word.
            scanNodeCount = br.ReadUInt32();

            br.Close();
            ms.Close();

            return true;
        }

        /// <summary>
        /// Sends a 4212 request with a program-type argument of 3, address 0 and no payload; each
        /// download sends it once, after the last fragment and before polling the restore quantity.
        /// </summary>
        private bool SendDataComplete()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4212FuncParams(CommSetInfo.GetStationNo(), AccessCode, 3, 0);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a 4212 request with a program-type argument of 2 and no payload. The reply is left
        /// in Ah.ResponseBlock, and the caller reads RestoreQuantity from it.
        /// </summary>
        private bool GetRestoreNo()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            Ah.Set4212FuncParams(CommSetInfo.GetStationNo(), AccessCode, 2, 0);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every request goes through here: the send runs on the calling thread and the receive on
        /// a task given 10 seconds. A timeout shows an error box and returns false; a failed
        /// receive returns false without a box, since ReceiveData has already logged the reason.
        /// </summary>
        private bool SendThenReceive(byte[] data)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            bool result = SendData(data);

            if (result == false)
            {
                return false;
            }

            Task<bool> task =
                Task<bool>.Factory.StartNew(() =>
                {
                    return ReceiveData();
                });
            // Task.Wait(10000) returns false when the task has not finished in 10 seconds, and the
            // timeout branch is chosen then, before task.Result is read.
            result = task.Wait(10000);
            if (result == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATCom", "Timeout"),
                    "ECAT Builder",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }
            else if (task.Result == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any exception from the connection or from packing is shown in a message box and turned
        /// into false, so callers see only the Boolean.
        /// </summary>
        private bool SendData(byte[] data)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            try
            {
                // Reopens to the same local relay port as the constructor, which lets a method run
                // again after an earlier success closed the connection.
                if (!Tcp.IsConnected())
                {
                    Tcp.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
                }

                // The AH packet is wrapped in the relay's own frame before sending; ReceiveData
                // unwraps the reply in the opposite order.
                byte[] openPacket = ComLib.Pack(data, data.Length);
                Tcp.Send(openPacket, openPacket.Length);
            }
            catch (Exception exc)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(exc.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the task started by SendThenReceive. The reply passes three checks in turn: it
        /// must be present, the relay frame must unpack into data, and the AH error bit must be
        /// clear. Only then is the reply parsed into Ah, where callers read ResponseBlock.
        /// </summary>
        private bool ReceiveData()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            //**************************************************************************
            // Note :
            // There is no record parameter or reference in this part.
            // Object can not be image in the parameter or reference.
            // Using local thread and thread locker to solved it.
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = ProjectInfo.SkinName;
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(ProjectInfo.LangCode);
            //**************************************************************************

            byte[] res = null;
            res = this.RetryTcpRecv();
            if (res == null)
            {
                MyLogger.Warn(NodeProtocol.ECAT, Resource.Resx.MultiLanguage.GetString("ECATCom", "Receive") + "!!"); // "Recevice to none."
                return false;
            }

            if (!ComLib.Unpack(res))
            {
                MyLogger.Warn(NodeProtocol.ECAT, Resource.Resx.MultiLanguage.GetString("ECATCom", "Commgr"));
                return false;
            }

            if (ComLib.Data == null)
            {
                MyLogger.Warn(NodeProtocol.ECAT, Resource.Resx.MultiLanguage.GetString("ECATCom", "CommgrNo"));  // "Error received for COMMGR.
                return false;
            }

            // The high bit of byte 1 marks an error reply; bytes 3 and 4 are then logged as four
            // hex digits, so 0x12 and 0x34 log as "1234".
            if ((ComLib.Data[1] & 0x80) == 0x80)
            {
                string LastErr = ComLib.Data[3].ToString("X2") + ComLib.Data[4].ToString("X2");
                MyLogger.Warn(NodeProtocol.ECAT, Resource.Resx.MultiLanguage.GetString("ECATCom", "AhReceiveErr") + ": " + LastErr);
                //    "Error received from AH command .";
                return false;
            }

            // Parsing only succeeds if every check above passed, so ResponseBlock is only read
            // after a good reply.
            if (!Ah.Unpack(ComLib.Data))
            {
                MyLogger.Warn(NodeProtocol.ECAT, Resource.Resx.MultiLanguage.GetString("ECATCom", "AhUnpackErr") + ": " + Ah.GetLastError());
                // "Error to parse the response of AH command .";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the 32-byte header: the data length as a big-endian 8-byte value, the file name
        /// as 18 ASCII bytes cut off or padded with zeros, a 2-byte checksum of those first 26
        /// bytes and a 4-byte checksum of the data.
        /// </summary>
        public static byte[] FormatHeader(string fileName, byte[] data)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            UInt64 priroData = (UInt64)data.Length;
            byte[] by_fileName = Encoding.ASCII.GetBytes(fileName);

            // A name such as "abc" fills 3 bytes and leaves 15 zero bytes; a name of more than 18
            // bytes is cut off at 18.
            byte[] temp_array = new byte[18];
            if (by_fileName.Length > 18)
            {
                System.Array.Copy(by_fileName, 0, temp_array, 0, temp_array.Length);
            }
            else
            {
                System.Array.Copy(by_fileName, 0, temp_array, 0, by_fileName.Length);
            }

            //Step Write Prior data + BIN File Name .
            bw.Write(DataHandling.ReverseBytes(priroData));
            bw.Write(temp_array, 0, temp_array.Length);

            byte[] bBuffer = ms.ToArray();
            // The checksum covers only the 26 bytes written so far and is cut to 16 bits.
            UInt16 headerChkSum = (UInt16)DataHandling.GetChecksum(bBuffer);
            bw.Write(DataHandling.ReverseBytes(headerChkSum));
            uint chkSum = DataHandling.GetChecksum(data);
            bw.Write(DataHandling.ReverseBytes(chkSum));

            bBuffer = ms.ToArray();
            bw.Close();
            ms.Close();
            return bBuffer;
        }

        /// <summary>
        /// Same 32-byte layout as FormatHeader, but the first field is the record count instead of
        /// a byte length, and the 18 name bytes are all zero.
        /// </summary>
        public byte[] FormatParaHeader(UInt64 number, byte[] data)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(DataHandling.ReverseBytes(number));

            byte[] temp_array = new byte[18];

            bw.Write(temp_array, 0, temp_array.Length);

            byte[] bBuffer = ms.ToArray();
            UInt16 headerChkSum = (UInt16)DataHandling.GetChecksum(bBuffer);
            bw.Write(DataHandling.ReverseBytes(headerChkSum));
            uint chkSum = DataHandling.GetChecksum(data);
            bw.Write(DataHandling.ReverseBytes(chkSum));

            bBuffer = ms.ToArray();
            bw.Close();
            ms.Close();
            return bBuffer;
        }


        /// <summary>
        /// Same 32-byte total as the named form: 8-byte length, big-endian 2-byte cycle time and 16
        /// zero bytes make the 26 bytes that the header checksum covers.
        /// </summary>
        public static byte[] FormatHeader(UInt16 masterCycleTime, byte[] data)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            UInt64 priroData = (UInt64)data.Length;

            //Step Write Prior data .
            bw.Write(DataHandling.ReverseBytes(priroData));
            bw.Write(DataHandling.ReverseBytes(masterCycleTime));

            byte[] temp_array = new byte[16];

            bw.Write(temp_array, 0, temp_array.Length);

            byte[] bBuffer = ms.ToArray();
            UInt16 headerChkSum = (UInt16)DataHandling.GetChecksum(bBuffer);
            bw.Write(DataHandling.ReverseBytes(headerChkSum));
            uint chkSum = DataHandling.GetChecksum(data);
            bw.Write(DataHandling.ReverseBytes(chkSum));

            bBuffer = ms.ToArray();
            bw.Close();
            ms.Close();
            return bBuffer;
        }

        /// <summary>
        /// The post-decrement in the loop condition gives retryCnt + 1 attempts: with the default
        /// 3, Recv is called up to 4 times, with a 10 ms pause after each empty result. Null means
        /// every attempt came back empty.
        /// </summary>
        private byte[] RetryTcpRecv(uint retryCnt = 3, int delayMs = 10)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            byte[] result;
            byte[] rv;
            do
            {
                rv = Tcp.Recv();
                MyLogger.Debug(NodeProtocol.ECAT, "retryCnt = " + retryCnt);

                if (rv.Length > 0)
                {
                    MyLogger.Debug(NodeProtocol.ECAT, "Get the data");
                    result = rv;
                    return result;
                }
                else
                {
                    System.Threading.Thread.Sleep(delayMs);
                }
            } while (retryCnt-- > 0);
            return null;
        }

        /// <summary>
        /// Reads the 32-byte header at address 0 of the chosen image and returns its first field,
        /// the size without the header. The reply must be exactly 32 bytes long; the name and
        /// checksums are read and then dropped.
        /// </summary>
        private bool Parse4211Header(int ProgramType, ref UInt64 fileSize)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            if (ProgramType != PROGRAM_TYPE_ENI_FILE && ProgramType != PROGRAM_TYPE_SLAVE_PARA && ProgramType != PROGRAM_TYPE_PROJECT_FILE)
            {
                return false;
            }

            Ah.Set4211FuncParams(CommSetInfo.GetStationNo(),
                ProgramType, 0, (int)AH4212_HEADER_LENGRH);
            byte[] ayteToSend = Ah.Pack(null);
            if (!SendThenReceive(ayteToSend))
            {
                return false;
            }

            //*********************************
            if (Ah.ResponseBlock.Data.Length != (int)AH4212_HEADER_LENGRH)
            {
                return false;
            }
            //********************************

            MemoryStream ms = new MemoryStream(Ah.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            // The size is stored big-endian by the Format*Header methods, so it is swapped back
            // here.
            fileSize = DataHandling.ReverseBytes(br.ReadUInt64());
            br.ReadBytes(18); // File Name .
            DataHandling.ReverseBytes(br.ReadUInt16());
            DataHandling.ReverseBytes(br.ReadUInt32());


            return true;
        }

        /// <summary>
        /// Reads records in batches of up to 20 nodes, so 45 nodes take batches of 20, 20 and 5.
        /// Each request gives its length in words, half the record length per node, starting at
        /// word address 8.
        /// </summary>
        private bool ParseScanData(UInt32 scanNodeCount, List<ScanInfo> scanDataList)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            int beginAddr = SCAN_DATA_BEGIN_ADDR;
            UInt32 remainCount = scanNodeCount;
            UInt32 actualGetCount = 0;
            while (remainCount > 0)
            {
                if (remainCount > MAX_SCAN_COUNT)
                {
                    actualGetCount = MAX_SCAN_COUNT;
                }
                else
                {
                    actualGetCount = remainCount;
                }

                Ah.Set4254FuncParams(CommSetInfo.GetStationNo(), 1, 0, ECAT_SCAN_AREA, beginAddr, (int)actualGetCount * (ScanInfo.SCAN_NODE_INFO_LENGTH / 2));
                byte[] ayteToSend = Ah.Pack(null);

                if (!SendThenReceive(ayteToSend))
                {
                    return false;
                }

                // A reply that is not a whole number of records fails the scan, so FragmentPacket
                // never hands a partial record to ScanInfo.Parse.
                if ((Ah.ResponseBlock.Data.Length % ScanInfo.SCAN_NODE_INFO_LENGTH) != 0)
                {
                    return false;
                }

                //Step Parse received data .
                List<byte[]> dividedData = DataHandling.FragmentPacket(Ah.ResponseBlock.Data, ScanInfo.SCAN_NODE_INFO_LENGTH);
                foreach (var packet in dividedData)
                {
                    ScanInfo scanInfo = new ScanInfo();
                    // A record that fails to parse is dropped, and the rest of the batch is still
                    // processed.
                    if (scanInfo.Parse(packet))
                    {
                        scanDataList.Add(scanInfo);
                    }
                }

                beginAddr += (int)(actualGetCount * (ScanInfo.SCAN_NODE_INFO_LENGTH / 2)); //word address (1 word = ( 2 byte))

                remainCount -= actualGetCount;
            }
            return true;
        }

    }
}
