/*
 * Builds AH command packets, exchanges them with a device through a local COMMGR service, and
 * checks the reply. A caller first makes a packet with one of the Send methods and passes it to
 * RecvCommandPacket. That method wraps the packet for COMMGR and sends it over a TCP link to
 * 127.0.0.1. The reply is then unwrapped with CreateCommgrRecvBuf and checked with
 * HandleStep_Range_Confirm. The COMMGR wrapper and the TCP link are static, so every instance
 * shares one connection and one unpack state. Failures report a localized message, and some also
 * set a step code for the caller.
 */
using Delta.Communication;
using Delta.Communication.Protocol;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;
using Resource.Resx;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

// 傳送 4221/4229 上傳 RTU 設定
namespace EIPBuilder.UpDown.UpDownload
{
    /// <summary>數位IO
    ///此部份翻譯的是 BcnClnt.cs 的相關函式
    /// </summary>
    class Communication
    {
        /// <summary>
        /// Shared by all instances: CreateCommgrRecvBuf unpacks with the same object
        /// RecvCommandPacket packed with, and then reads its Data.
        /// </summary>
        private static COMMGRLib CommgrConnector = new COMMGRLib();
        /// <summary>
        /// Made on the first send and reopened only when not connected, so one link serves every
        /// instance.
        /// </summary>
        private static TcpClientConnctor TCPConnctor = null;
        private const ushort SERIES_AS300 = 0x3000;
        /// <summary>
        /// Set only when a CPU reply reports the SERIES_AS300 series.
        /// </summary>
        public ushort SeriesId = 0;

        private NetworkNode.ModuleInfo moduleInfo;
        /// <summary>
        /// Given to COMMGR as the target address on every send.
        /// </summary>
        private uint ScannerIPAddress;

        public Communication(NetworkNode.ModuleInfo info, uint scannerIPAddress)
        {
           moduleInfo = info;
           ScannerIPAddress = scannerIPAddress; 
        }

        #region EIP_CIP Send
        /// <summary>
        /// Each Send method builds a packet with the station number from CommSetInfo and returns it
        /// through the ref parameter. On any exception it shows a message box and returns false,
        /// leaving the ref value as it was.
        /// </summary>
        public bool Send4221(int AreaCode, int BeginAddr, int WordCount, ref byte[] SendCommandPackage)
        //來源: procedure TCommunication.Send4221(AreaCode: Integer);
        {
            try
            {
                AHPacketFactory Generator = new AHPacketFactory();
                Generator.Set4221FuncParams(CommSetInfo.GetStationNo(),
                                            AreaCode, BeginAddr, WordCount);
                SendCommandPackage = Generator.Pack(null, 0);
                return true;
            }
            catch (System.Exception Except)
            {
                XtraMessageBox.Show(Except.ToString() + "\nSend 4221 Error");
                return false;
            }
        }

        public bool Send4228(ref byte[] SendCommandPackage)
        //來源: procedure TCommunication.Send4228;
        {
            try
            {
                AHPacketFactory Generator = new AHPacketFactory();
                Generator.Set4228FuncParams0000(CommSetInfo.GetStationNo());
                SendCommandPackage = Generator.Pack(null, 0);
                return true;
            }
            catch (System.Exception Except)
            {
                XtraMessageBox.Show(Except.ToString() + "\nSend 4228 Params0000 Error");
                return false;
            }
        }

        public bool Send4229(ref byte[] SendCommandPackage)
        //來源: procedure TCommunication.Send4229;
        {
            try
            {
                AHPacketFactory Generator = new AHPacketFactory();
                Generator.Set4229FuncParams(
                      CommSetInfo.GetStationNo());
                SendCommandPackage = Generator.Pack(null, 0);
                return true;
            }
            catch (System.Exception Except)
            {
                XtraMessageBox.Show(Except.ToString() + "\nSend 4229 Error");
                return false;
            }
        }

        public bool Send4255(ref byte[] SendCommandPackage)
        //來源: procedure TCommunication.Send4255;
        {
            try
            {
                AHPacketFactory Generator = new AHPacketFactory();
                Generator.Set4255FuncParams0000(CommSetInfo.GetStationNo());
                SendCommandPackage = Generator.Pack(null, 0);
                return true;
            }
            catch (System.Exception Except)
            {
                XtraMessageBox.Show(Except.ToString() + "\nSend 4255 Error");
                return false;
            }
        }

        /// <summary>
        /// Unlike the other Send methods, this one also puts the module's Rack and Slot into the
        /// request.
        /// </summary>
        public bool Send4254(int AreaCode, int BeginAddr, int WordCount, ref byte[] SendCommandPackage)
        //來源: procedure TCommunication.Send4254;
        {
            try
            {
                AHPacketFactory Generator = new AHPacketFactory();
                Generator.Set4254FuncParams( CommSetInfo.GetStationNo(),
                     moduleInfo.Rack, moduleInfo.Slot,
                     AreaCode, BeginAddr, WordCount);
                SendCommandPackage = Generator.Pack(null, 0);
                return true;
            }
            catch (System.Exception Except)
            {
                XtraMessageBox.Show(Except.ToString() + "\nSend 4254 Error");
                return false;
            }
        }
        #endregion
        #region Recv Data

        /// <summary>
        /// Sends one packet and returns the raw reply. Any exception, including one from a null
        /// packet, ends in false with a localized connect-fail message plus COMMGR's last error.
        /// </summary>
        public bool RecvCommandPacket(byte[] SendCommandPackage, ref byte[] RecvCommandPackage, ref string ErrorMessage)
        //來源: procedure TCommunication.RecvCommandPacket;
        {
            try
            {
                //連線 TCP/IP 視窗使用 COMMGR API
                CommgrConnector.SetCOMMGRParams(CommSetInfo.GetDriverId(), ScannerIPAddress, 502);
                // Params are set before every Pack, so each packet uses the current driver ID and
                // this instance's scanner address.
                byte[] CommandBufferEx = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);
                if (TCPConnctor == null)
                {
                    TCPConnctor = new TcpClientConnctor();
                }
                // The link to COMMGR on the local machine opens at its configured port only when
                // needed, and stays open for later calls.
                if (TCPConnctor.IsConnected() == false)
                {
                    TCPConnctor.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
                }
                TCPConnctor.Send(CommandBufferEx, CommandBufferEx.Length);
                RecvCommandPackage = TCPConnctor.Recv();

                return true;
            }
            catch (System.Exception)
            {
                ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL") + "\t" + CommgrConnector.GetLastError();
                
                return false;
            }

        }

        /// <summary>
        /// Unwraps the COMMGR reply; on success recvBuf becomes a fresh copy of the payload, so
        /// later in-place changes to it leave COMMGR's Data alone. A failed unpack sets step to 4
        /// with a message, while an exception returns false with neither changed.
        /// </summary>
        public bool CreateCommgrRecvBuf(ref byte[] recvBuf, byte[] RecvCommandPackage,ref string ErrorMessage ,ref ushort step)
        //來源: procedure TFormRTUIO.TimerReceiveTimer(Sender: TObject);
        {
            try
            {
                bool Success = CommgrConnector.Unpack(RecvCommandPackage);
                if (Success == true)
                {
                    recvBuf = new byte[CommgrConnector.Data.Length];
                    CommgrConnector.Data.CopyTo(recvBuf, 0);
                    return true;
                }
                else
                {
                    ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL") + "\t" + CommgrConnector.GetLastError();
                    step = 4;
                    return false;
                }
             
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks a reply payload. Bytes are reversed inside recvBuf before reading, so the buffer
        /// is changed and a second call on it would read those bytes in the other order. An offset
        /// past the end throws and returns false with ErrorMessage and step unchanged.
        /// </summary>
        public bool HandleStep_Range_Confirm(ref byte[] recvBuf, ref string ErrorMessage,ref ushort step,bool isCPU)
        //來源: procedure TFormRTUIO.TimerReceiveTimer(Sender: TObject);
        {
            try
            {
                string sMsg;
                string sTemp;

                // The high bit of byte 1 marks an exception reply, with the code in bytes 3 and 4.
                // For example, 0x12 and 0x34 give "0x1234", looked up under the key "error0x1234",
                // and step becomes 3.
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    sMsg = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    sTemp = MultiLanguage.GetString("Exception", "error" + sMsg);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + sMsg + " " + sTemp;
                    step = 3;
                    return false;
                }
                if (isCPU) // DVPSCM32M 連線確認    
                {    //--- PLC CPU
                    // Swapping bytes 5 and 6 lets BitConverter read the reply's high-byte-first
                    // value on a little-endian machine. For example, bytes 0x30, 0x00 read as
                    // 0x3000, which matches SERIES_AS300.
                    System.Array.Reverse(recvBuf, 5, 2);
                    ushort series = System.BitConverter.ToUInt16(recvBuf, 5);
                    if (series == Communication.SERIES_AS300) //AS
                    {
                        SeriesId = series;
                        return true;
                    }
                    // Any other series must equal the project's hardware PLC ID, or step becomes
                    // 6.
                    if (series != ProjectInfo.GetHwPlcId()) //DVP
                    {
                        ErrorMessage = MultiLanguage.GetString("IOConn", "PLC_ERROR");
                        step = 6;
                        return false;
                    }
                }
                else //IO
                {   //--- IO Modules
                    System.Array.Reverse(recvBuf, 7, 2);
                    uint rack = System.BitConverter.ToUInt16(recvBuf, 7);
                    // A module on a rack beyond the value in bytes 7 and 8 fails without changing
                    // step.
                    if (moduleInfo.Rack > rack)
                    {
                        ErrorMessage = MultiLanguage.GetString("IOConn", "RACK_OUTRANGE");
                        return false;
                    }
                    // Each slot has a 10-byte record starting at byte 15, with the ID 2 bytes in.
                    // Slot 1 reads bytes 17-18, and slot 3 reads bytes 37-38.
                    System.Array.Reverse(recvBuf, 15 + ((moduleInfo.Slot - 1) * 10) + 2, 2);
                    uint id = System.BitConverter.ToUInt16(recvBuf, 15 + ((moduleInfo.Slot - 1) * 10) + 2);
                    // DeltaModuleId is parsed as a hex string, so "1A2B" compares as 0x1A2B. A
                    // mismatch sets step to 6, and a non-hex ID throws and returns false.
                    if (id != System.Convert.ToUInt32(moduleInfo.DeltaModuleId, 16))
                    {
                        ErrorMessage = MultiLanguage.GetString("IOConn", "PLC_ERROR");
                        step = 6;
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion
    }
    
}
