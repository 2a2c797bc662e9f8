/*
 * Wraps a module's connection parameters and an AsSeriesBusinessLogic message-port session to read
 * and write words in the module's FromTo data area, addressed by slave id, bid and sid. Both
 * constructors end by building a session from the COMMGR's cloned parameters. When
 * isKeepCommunication is false, each word read, word write and series-id query builds a new
 * session first; when it is true, one session is reused until CloseCommunication. Each operation
 * turns the session's bool outcome into a MyResult and takes the failure text from the session's
 * last error message.
 */
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Communication.Protocol.Structure.AS;
using Obledex.PLC.Common.Definition;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Communication.AsSeries;
using Obledex.PLC.Tools.LCWizard.Common;
using System;
using System.Collections.Generic;
using System.Net;

namespace Obledex.PLC.Tools.LCWizard.Communication
{
    internal abstract class ModuleCommunication : IConnectParameterData
    {
        /// <summary>
        /// Words per data item. Transfer lengths are the item count multiplied by this value.
        /// </summary>
        private static readonly int ONE_WORD_SIZE = 1;

        private AsSeriesBusinessLogic _businessLogic;
        private bool _isKeepCommunication;
        private COMMGR _commgr;
        /// <summary>
        /// Builds a COMMGR from the driver id, the IP text converted to its 32-bit form, and the
        /// port.
        /// </summary>
        public ModuleCommunication(ushort driverId, string ip, ushort port, int bid, int sid, short slaveId, bool isKeepCommunication = false)
        {
            CommgrDriverId = driverId;
            Ip = ip;
            Port = port;
            Bid = bid;
            Sid = sid;
            SlaveId = slaveId;
            IPAddress.TryParse(Ip, out IPAddress iPAddress);
            var ip32 = iPAddress.ToUint();
            _commgr = new COMMGR(driverId, ip32, Port, 9000);
            _isKeepCommunication = isKeepCommunication;
            InitBusinessLogic();
        }

        /// <summary>
        /// Uses an existing COMMGR; Init derives Ip, Port and the driver id from it.
        /// </summary>
        public ModuleCommunication(COMMGR commgr, int bid, int sid, short slaveId, bool isKeepCommunication = false)
        {
            Init(commgr, bid, sid, slaveId, isKeepCommunication);
        }
        public string Ip { get; private set; }

        public int Bid { get; private set; }

        public int Sid { get; private set; }

        public ushort CommgrDriverId { get; private set; }

        public ushort Port { get; private set; }

        public short SlaveId { get; private set; }

        /// <summary>
        /// Only a kept session is closed here; sessions built for a single call are left to the
        /// next rebuild.
        /// </summary>
        public void CloseCommunication()
        {
            if(_businessLogic != null && _isKeepCommunication)
            { 
                _businessLogic.CloseCommunication();
            }
        }

        /// <summary>
        /// Reads one word through GetModuleDataRead4221 at the address TransferAddr computes from
        /// Bid and Sid.
        /// </summary>
        public MyResult GetModuleSeriesId(out List<ushort> dataList)
        {
            if(!_isKeepCommunication)
            {
                InitBusinessLogic();
            }

            if (_businessLogic.GetModuleDataRead4221(SlaveId, TransferAddr(Bid, Sid), 1, out dataList))
            {
                return new MyResult { Result = true };
            }
            return MyResult.Failure(GetLastErrorMessage());
        }

        /// <summary>
        /// Unlike the read and write paths, this uses the current session without rebuilding it
        /// first.
        /// </summary>
        public MyResult DownloadAllParameter(AsStructureGetDeviceDataAndCheck asStructureDeviceDataAndCheck, AsSeriesInfo asSeriesInfo, ReferenceBool isCannceled)
        {
            if (!_businessLogic.Download(SlaveId, asStructureDeviceDataAndCheck, asSeriesInfo, null, isCannceled, false))
            {
                return MyResult.Failure(GetLastErrorMessage());
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Clears the old session before building a new one from the given COMMGR. Ip is rebuilt as
        /// text from the COMMGR's 32-bit PLC address.
        /// </summary>
        protected void Init(COMMGR commgr, int bid, int sid, short slaveId, bool isKeepCommunication = false)
        {
            Bid = bid;
            Sid = sid;
            SlaveId = slaveId;
            CommgrDriverId = commgr.DriverID;
            Port = commgr.RemotePort;
            IPAddress iPAddress = new IPAddress(commgr.PLCIPAddr);
            Ip = iPAddress.ToString();
            _businessLogic = null;
            _isKeepCommunication = isKeepCommunication;
            _commgr = commgr;
            InitBusinessLogic();
        }

        /// <summary>
        /// SetModuleSettingCommand and SetFromToCommand write the same way, as do the two Get
        /// methods. All of them use the FromTo area, with the word count taken from the list length
        /// or dataLength.
        /// </summary>
        protected MyResult SetModuleSettingCommand(int addr, List<ushort> dataList)
        {
            if (WriteCRData(CoummunicationDataArea.FromTo, addr, ONE_WORD_SIZE * dataList.Count, dataList))
            {
                return new MyResult { Result = true };
            }
            return MyResult.Failure(GetLastErrorMessage());
        }

        protected MyResult GetModuleSettingCommand(int addr, int dataLength, out List<ushort> dataList)
        {
            if (ReadCRData(CoummunicationDataArea.FromTo, addr, ONE_WORD_SIZE * dataLength, out dataList))
            {
                return new MyResult { Result = true };
            }
            return MyResult.Failure(GetLastErrorMessage());
        }

        protected MyResult SetFromToCommand(int addr, List<ushort> dataList)
        {
            if (WriteCRData(CoummunicationDataArea.FromTo, addr, ONE_WORD_SIZE * dataList.Count, dataList))
            {
                return new MyResult { Result = true };
            }
            return MyResult.Failure(GetLastErrorMessage());
        }

        protected MyResult GetFromToCommand(int addr, int dataLength, out List<ushort> dataList)
        {
            if (ReadCRData(CoummunicationDataArea.FromTo, addr, ONE_WORD_SIZE * dataLength, out dataList))
            {
                return new MyResult { Result = true };
            }
            return MyResult.Failure(GetLastErrorMessage());
        }

        private bool ReadCRData(CoummunicationDataArea dataArea, int beginAddress, int wordSize, out List<ushort> dataList)
        {
            if (!_isKeepCommunication)
            {
                InitBusinessLogic();
            }
            return _businessLogic.IoModuleDataRead(SlaveId, Bid, Sid, (int)dataArea, beginAddress, wordSize, out dataList);
        }

        private bool WriteCRData(CoummunicationDataArea dataArea, int beginAddress, int wordSize, List<ushort> dataList)
        {
            if (!_isKeepCommunication)
            {
                InitBusinessLogic();
            }

            return _businessLogic.IoModuleDataWrite(SlaveId, Bid, Sid, (int)dataArea, beginAddress, wordSize, dataList);
        }

        /// <summary>
        /// Replaces any earlier session with a message-port one built from the COMMGR's cloned
        /// parameters, and copies the keep-communication flag onto it.
        /// </summary>
        private void InitBusinessLogic()
        {
            _businessLogic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.MsgPort, (IConnector)_commgr.CloneCommunicationParameters());
            _businessLogic.IsKeepCommunication = _isKeepCommunication;
        }

        private string GetLastErrorMessage()
        {
            // This reads the current session's message, so it must run before any later call
            // rebuilds the session.
            return _businessLogic.LastErrorMessage;
        }

        /// <summary>
        /// Bid 1 maps to 0x200 + sid. Any other bid gives 0x230 + (bid - 2) * 16 + sid; for
        /// example, bid 3 and sid 2 give 0x230 + 16 + 2 = 0x242.
        /// </summary>
        private int TransferAddr(int bid, int sid)
        {
            if (bid == 1)
            {
                return 0x200 + sid;
            }
            else
            {
                return (bid - 2) * 16 + sid + 0x230;
            }
        }
    }
}
