using System.IO;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// Requests of the AS series CPU. CPU words are read and written by direct address (area
    /// 0x001F); module requests name the rack (BID), the slot (SID) and the module's own area.
    /// </summary>
    public class AsPacketFactory : PacketFactory
    {
        /// <summary>Area code of the CPU's directly addressed words.</summary>
        private const int DIRECT_ADDRESS_AREA = 0x001F;

        /// <summary>Bit read; the payload holds the start address and the bit count.</summary>
        public void Set4201FuncParams(int slaveId)
        {
            SetRequest(slaveId, 0x4201, 0);
        }

        /// <summary>Bit write; the payload holds the start address, bit and byte counts and the bits.</summary>
        public void Set4203FuncParams(int slaveId)
        {
            SetRequest(slaveId, 0x4203, 0);
        }

        public void Set4221FuncParams(int slaveId, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4221, wordCount, W(DIRECT_ADDRESS_AREA), L(beginAddress), W(wordCount));
        }

        public void Set4222FuncParams(int slaveId, ushort accessCode, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4222, wordCount, W(accessCode), W(DIRECT_ADDRESS_AREA), L(beginAddress), W(wordCount));
        }

        /// <summary>Closes a download: the CPU takes over what was written under the access code.</summary>
        public void Set4222FuncParamsAreaCode0003(int slaveId, ushort accessCode)
        {
            SetRequest(slaveId, 0x4222, 0, W(accessCode), W(0x0003), L(0), W(0));
        }

        /// <summary>Reads amount error log records.</summary>
        public void Set4226FuncParams(int slaveId, int beginIndex, int filter, int amount)
        {
            SetRequest(slaveId, 0x4226, 0, W(beginIndex), W(filter), W(amount));
        }

        /// <summary>Clears the error log.</summary>
        public void Set4227FuncParams(int slaveId, int logType)
        {
            SetRequest(slaveId, 0x4227, 0, W(logType));
        }

        /// <summary>Module counts: of the CPU rack, then one byte per remote rack from BID 2 on.</summary>
        public void Set4252FuncParamsAreaCode0000(int slaveId)
        {
            SetRequest(slaveId, 0x4252, 0, W(0x0000));
        }

        /// <summary>Scanned slot records (24 bytes each) of amount slots from slot on.</summary>
        public void Set4252FuncParamsAreaCode0001(int slaveId, int bid, int slot, int amount)
        {
            SetRequest(slaveId, 0x4252, 0, W(0x0001), W(bid), W(slot), W(amount));
        }

        public void Set4252FuncParamsAreaCode0002(int slaveId)
        {
            SetRequest(slaveId, 0x4252, 0, W(0x0002));
        }

        public void Set4252FuncParamsAreaCode0003(int slaveId, int bid, int sid)
        {
            SetRequest(slaveId, 0x4252, 0, W(0x0003), W(bid), W(sid));
        }

        /// <summary>What an IO-Link master found on one of its ports.</summary>
        public void Set4252FuncParamsAreaCode0005(int slaveId, int bid, int sid, byte port)
        {
            SetRequest(slaveId, 0x4252, 0, W(0x0005), W(bid), W(sid), W(port));
        }

        /// <summary>Function cards of a module.</summary>
        public void Set4252FuncParamsAreaCode0020(int slaveId, int bid, int sid)
        {
            SetRequest(slaveId, 0x4252, 0, W(0x0020), W(bid), W(sid));
        }

        /// <summary>Writes the payload to a module's area.</summary>
        public void Set4253FuncParams(int slaveId, int bid, int sid, int areaCode, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4253, wordCount, W(bid), W(sid), W(areaCode), L(beginAddress), W(wordCount));
        }

        public void Set4254FuncParams(int slaveId, int bid, int sid, int areaCode, int beginAddress, int wordCount)
        {
            SetRequest(slaveId, 0x4254, wordCount, W(bid), W(sid), W(areaCode), L(beginAddress), W(wordCount));
        }

        /// <summary>Starts the I/O table download; the payload holds the remote racks' module counts.</summary>
        public void Set4257FuncParamsAreaCode0000(int slaveId, int mpuModuleAmount)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0000), W(mpuModuleAmount));
        }

        /// <summary>Slot records (20 bytes each) of amount slots from slot on.</summary>
        public void Set4257FuncParamsAreaCode0001(int slaveId, int bid, int slot, int powerModuleId, int amount)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0001), W(bid), W(slot), W(powerModuleId), W(amount));
        }

        /// <summary>Settings of one IO-Link master port.</summary>
        public void Set4257FuncParamsAreaCode0004(int slaveId, int bid, int sid, byte port)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0004), W(bid), W(sid), W(port));
        }

        public void Set4257FuncParamsAreaCode0006(int slaveId, int ioTableCode)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0006), L(ioTableCode));
        }

        /// <summary>Process data of an IO-Link master.</summary>
        public void Set4257FuncParamsAreaCode0008(int slaveId, int bid, int sid)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0008), W(bid), W(sid));
        }

        public void Set4258FuncParamsAreaCode0001(int slaveId, int bid, int slot, int amount)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0001), W(bid), W(slot), W(amount));
        }

        public void Set4258FuncParamsAreaCode0004(int slaveId, int bid, int sid, byte port)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0004), W(bid), W(sid), W(port));
        }

        public void Set4258FuncParamsAreaCode0006(int slaveId)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0006));
        }

        /// <summary>How the remote I/O is configured.</summary>
        public void Set4258FuncParamsAreaCode0007(int slaveId)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0007));
        }

        public void Set42E1FuncParams(int slaveId, ushort areaCode)
        {
            SetRequest(slaveId, 0x42E1, 0, W(areaCode));
        }

        public void Set42E8FuncParams(int slaveId, ushort status)
        {
            SetRequest(slaveId, 0x42E8, 0, W(status));
        }

        protected override void UnpackFields(ushort funcCode, BinaryReader reader)
        {
            switch (funcCode)
            {
                case 0x4201:
                    ResponseBlock.WordCount = Word(reader);
                    break;
                case 0x4226:
                    ResponseBlock.NoOfRecords = Word(reader);
                    break;
                case 0x4252:
                case 0x4258:
                    UnpackAreaFields(Word(reader), reader);
                    break;
                case 0x4257:
                    if (Word(reader) == 0x0100)
                    {
                        ResponseBlock.CheckStatus = Word(reader);
                    }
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
                    ResponseBlock.MpuModuleAmount = (byte)Word(reader);
                    break;
                case 0x0001:
                    ResponseBlock.PowerModuleID = Word(reader);
                    break;
                case 0x0002:
                    ResponseBlock.IOConfigChecksum = Word(reader);
                    ResponseBlock.IOConfigQuantity = Word(reader);
                    break;
                case 0x0003:
                    ResponseBlock.ConfigDataLength = Word(reader);
                    ResponseBlock.ConfigDataChecksum = Word(reader);
                    break;
                case 0x0006:
                    ResponseBlock.IOTableCode = Long(reader);
                    break;
                case 0x0007:
                    ResponseBlock.ConfigurationWay = Word(reader);
                    break;
            }
        }
    }
}
