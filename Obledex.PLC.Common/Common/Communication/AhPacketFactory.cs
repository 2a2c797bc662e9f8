using System.IO;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// Requests of the AH series CPU. Reads and writes name an area code and a word address
    /// within it; module requests name the rack (BID) and slot (SID).
    /// </summary>
    public class AhPacketFactory : PacketFactory
    {
        /// <summary>Program read of the tag area (program type 0x0404), by byte offset and length.</summary>
        public void Set4211FuncParamsProgramType0404(int slaveId, int beginByte, int byteLength)
        {
            SetRequest(slaveId, 0x4211, 0, W(0x0404), L(beginByte), W(byteLength));
        }

        /// <summary>Program write; the payload is written from beginByte on.</summary>
        public void Set4212FuncParams(int slaveId, int accessCode, int programType, int beginByte)
        {
            SetRequest(slaveId, 0x4212, 0, W(accessCode), W(programType), L(beginByte));
        }

        public void Set4221FuncParams(int slaveId, int areaCode, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4221, wordCount, W(areaCode), L(beginAddress), W(wordCount));
        }

        public void Set4222FuncParams(int slaveId, int accessCode, int areaCode, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4222, wordCount, W(accessCode), W(areaCode), L(beginAddress), W(wordCount));
        }

        /// <summary>Closes a download: the CPU takes over what was written under the access code.</summary>
        public void Set4222FuncParamsAreaCode0003(int slaveId, int accessCode)
        {
            SetRequest(slaveId, 0x4222, 0, W(accessCode), W(0x0003), L(0), W(0));
        }

        public void Set422AFuncParams(int slaveId, int requestCount)
        {
            SetRequest(slaveId, 0x422A, 0, W(requestCount));
        }

        /// <summary>Passes the payload, a complete request frame, on to a module.</summary>
        public void Set4251FuncParams(int slaveId, int bid, int sid, int port)
        {
            SetRequest(slaveId, 0x4251, 0, W(bid), W(sid), W(port));
        }

        /// <summary>Module auto-detection: 0 starts it, 1 polls it and returns the rack table.</summary>
        public void Set4252FuncParams(int slaveId, int requestType)
        {
            SetRequest(slaveId, 0x4252, 0, W(requestType));
        }

        public void Set4254FuncParams(int slaveId, int bid, int sid, int requestValue, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4254, wordCount, W(bid), W(sid), W(requestValue), L(beginAddress), W(wordCount));
        }

        /// <summary>Rack status (0x0000) or network port status (0x0001); 0x8000 asks the partner CPU.</summary>
        public void Set4255FuncParams(int slaveId, int requestValue)
        {
            SetRequest(slaveId, 0x4255, 0, W(requestValue));
        }

        /// <summary>Starts the I/O table download.</summary>
        public void Set4257FuncParamsAreaCode0000(int slaveId, int ioTableChecksum, int rackCount, int ioTableCode)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0000), W(ioTableChecksum), W(rackCount), L(ioTableCode));
        }

        /// <summary>One rack; the payload holds its 22-byte slot records.</summary>
        public void Set4257FuncParamsAreaCode0001(int slaveId, int rackNo, int rackId, int powerId)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0001), W(rackNo), W(rackId), W(powerId));
        }

        public void Set4257FuncParamsAreaCode0004(int slaveId, int ioMStoDChecksum, int ioMStoDQuantity)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0004), W(ioMStoDChecksum), W(ioMStoDQuantity));
        }

        /// <summary>One module's M-to-D pairs; the payload holds them, 8 bytes each.</summary>
        public void Set4257FuncParamsAreaCode0005(int slaveId, int bid, int sid, int msToDAmount)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0005), W(bid), W(sid), W(msToDAmount));
        }

        public void Set4258FuncParamsAreaCode0001(int slaveId, int bid)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0001), W(bid));
        }

        public void Set4258FuncParamsAreaCode0004(int slaveId)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0004));
        }

        /// <summary>The M-to-D pairs of the index-th module that has any.</summary>
        public void Set4258FuncParamsAreaCode0005(int slaveId, int index)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0005), W(index));
        }

        public void Set42E1FuncParams(int slaveId, int accessCode, int areaCode)
        {
            SetRequest(slaveId, 0x42E1, 0, W(accessCode), W(areaCode));
        }

        /// <summary>
        /// Run state of a 0x4224 request under the names the EIP Builder gives it.
        /// </summary>
        public enum Status
        {
            switch_To_Run = OperationStatus.Run,
            switch_To_Stop = OperationStatus.Stop,
            Stop = OperationStatus.Stop,
            ProgramStop = OperationStatus.Stop
        }

        private bool wordCountFromData;

        /// <summary>Program read of any program type, by byte offset and length.</summary>
        public void Set4211FuncParams(int slaveId, int programType, int beginByte, int byteLength)
        {
            SetRequest(slaveId, 0x4211, 0, W(programType), L(beginByte), W(byteLength));
        }

        /// <summary>
        /// Write without a word count: Pack takes it from the data it is given (half its length,
        /// rounded up).
        /// </summary>
        public void Set4222FuncParams(int slaveId, int accessCode, int areaCode, int beginAddress)
        {
            Set4222FuncParams(slaveId, accessCode, areaCode, beginAddress, 0);
            wordCountFromData = true;
        }

        public void Set4224FuncParams(int slaveId, Status status, int bid, int sid)
        {
            Set4224FuncParams(slaveId, (OperationStatus)status, bid, sid);
        }

        public void Set4228FuncParams0000(int slaveId)
        {
            Set4228FuncParamsActionType0000(slaveId);
        }

        public void Set4228FuncParams0001(int slaveId, int accessCode)
        {
            Set4228FuncParamsActionType0001(slaveId, (ushort)accessCode);
        }

        /// <summary>Module write: the payload is written to the module's area from beginAddress on.</summary>
        public void Set4253FuncParams(int slaveId, int bid, int sid, int requestValue, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4253, wordCount, W(bid), W(sid), W(requestValue), L(beginAddress), W(wordCount));
        }

        /// <summary>Rack status of this CPU.</summary>
        public void Set4255FuncParams0000(int slaveId)
        {
            Set4255FuncParams(slaveId, 0x0000);
        }

        /// <summary>
        /// Pack, with the word count of a write set up without one filled in from the data.
        /// </summary>
        public new byte[] Pack(byte[] data = null, int len = 0)
        {
            if (wordCountFromData)
            {
                wordCountFromData = false;
                int words = ((len == 0 && data != null ? data.Length : len) + 1) / 2;
                byte[] parameters = RequestBlock.Parameters;
                parameters[parameters.Length - 2] = (byte)(words >> 8);
                parameters[parameters.Length - 1] = (byte)words;
                RequestBlock.WordCount = (ushort)words;
            }
            return base.Pack(data, len);
        }

        protected override void UnpackFields(ushort funcCode, BinaryReader reader)
        {
            switch (funcCode)
            {
                case 0x4252:
                    Word(reader);
                    ResponseBlock.AutoDetectStatus = Word(reader);
                    ResponseBlock.RackCount = Word(reader);
                    break;
                case 0x4255:
                    ResponseBlock.RackCount = Word(reader);
                    ResponseBlock.RackLinkStatus = Word(reader);
                    ResponseBlock.PortStateCount = Word(reader);
                    break;
                case 0x4257:
                    if (Word(reader) == 0x0100)
                    {
                        ResponseBlock.CheckStatus = Word(reader);
                    }
                    break;
                case 0x4258:
                    UnpackAreaFields(Word(reader), reader);
                    break;
                default:
                    base.UnpackFields(funcCode, reader);
                    break;
            }
        }

        private void UnpackAreaFields(ushort areaCode, BinaryReader reader)
        {
            switch (areaCode)
            {
                case 0x0000:
                    ResponseBlock.IOTableChecksum = Word(reader);
                    ResponseBlock.IOTableCode = Long(reader);
                    ResponseBlock.RackCount = Word(reader);
                    break;
                case 0x0001:
                    ResponseBlock.RackNo = Word(reader);
                    ResponseBlock.RackId = Word(reader);
                    ResponseBlock.PowerId = Word(reader);
                    break;
                case 0x0002:
                    ResponseBlock.IOConfigChecksum = Word(reader);
                    ResponseBlock.IOConfigQuantity = Word(reader);
                    break;
                case 0x0003:
                    ResponseBlock.ConfigDataLength = Word(reader);
                    ResponseBlock.ConfigDataChecksum = Word(reader);
                    break;
                case 0x0004:
                    ResponseBlock.IOMStoDChecksum = Word(reader);
                    ResponseBlock.IOMStoDQuantity = Word(reader);
                    break;
                case 0x0005:
                    ResponseBlock.BID = Word(reader);
                    ResponseBlock.SID = Word(reader);
                    ResponseBlock.MsToDAmount = Word(reader);
                    break;
            }
        }
    }
}
