using System;
using System.IO;
using System.Linq;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// Builds the controller's 0x42xx requests and reads their answers. All numbers are big-endian.
    /// <para>Request: address, 0x42, sub-function, the byte count of what follows (2 bytes), the
    /// parameters of the last Set...FuncParams call, then the payload given to Pack.</para>
    /// <para>Answer: the same header, then the function's fields (a function that has sub-codes,
    /// such as 0x4258, repeats the sub-code first) and its data.</para>
    /// <para>Exception answer: address, 0xC2, sub-function, exception code (2 bytes).</para>
    /// </summary>
    public abstract class PacketFactory
    {
        private string lastError = string.Empty;

        public RequestBlock RequestBlock { get; } = new RequestBlock();

        public ResponseBlock ResponseBlock { get; private set; } = new ResponseBlock();

        public string GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// The request frame: the parameters, then len bytes of data. Data given with len 0 is
        /// sent whole.
        /// </summary>
        public byte[] Pack(byte[] data = null, int len = 0)
        {
            if (data != null && len == 0)
            {
                len = data.Length;
            }
            byte[] parameters = RequestBlock.Parameters;
            int length = parameters.Length + len;
            byte[] frame = new byte[5 + length];
            frame[0] = (byte)RequestBlock.SlaveId;
            frame[1] = (byte)(RequestBlock.FuncCode >> 8);
            frame[2] = (byte)RequestBlock.FuncCode;
            frame[3] = (byte)(length >> 8);
            frame[4] = (byte)length;
            parameters.CopyTo(frame, 5);
            if (len > 0)
            {
                Array.Copy(data, 0, frame, 5 + parameters.Length, len);
            }
            return frame;
        }

        /// <summary>
        /// Reads an answer frame into ResponseBlock. Returns false with the reason in
        /// GetLastError for an exception answer or a frame too short for its fields.
        /// </summary>
        public bool Unpack(byte[] frame)
        {
            ResponseBlock = new ResponseBlock();
            if (frame == null || frame.Length < 5)
            {
                lastError = Language.ResponseIncomplete;
                return false;
            }
            ResponseBlock.FuncCode = (ushort)((frame[1] << 8) | frame[2]);
            if ((frame[1] & 0x80) != 0)
            {
                ResponseBlock.ExceptCode = (ushort)((frame[3] << 8) | frame[4]);
                lastError = string.Format(Language.ExceptionResponse, ResponseBlock.FuncCode, ResponseBlock.ExceptCode);
                return false;
            }
            int length = (frame[3] << 8) | frame[4];
            if (frame.Length < 5 + length)
            {
                lastError = Language.ResponseIncomplete;
                return false;
            }
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(frame, 5, length)))
                {
                    UnpackFields(ResponseBlock.FuncCode, reader);
                    ResponseBlock.Data = reader.ReadBytes(length);
                }
            }
            catch (EndOfStreamException)
            {
                lastError = Language.ResponseIncomplete;
                return false;
            }
            lastError = string.Empty;
            return true;
        }

        // The requests below are the same for the AH and the AS CPU.

        /// <summary>Multiple non-continuous register read; the payload lists address and length pairs.</summary>
        public void Set4202FuncParams(int slaveId)
        {
            SetRequest(slaveId, 0x4202, 0);
        }

        public void Set4224FuncParams(int slaveId, OperationStatus status, int bid, int sid)
        {
            SetRequest(slaveId, 0x4224, 0, W((int)status), W(bid), W(sid));
        }

        /// <summary>Asks for an access code.</summary>
        public void Set4228FuncParamsActionType0000(int slaveId)
        {
            SetRequest(slaveId, 0x4228, 0, W(0x0000));
        }

        /// <summary>Gives an access code back.</summary>
        public void Set4228FuncParamsActionType0001(int slaveId, ushort accessCode)
        {
            SetRequest(slaveId, 0x4228, 0, W(0x0001), W(accessCode));
        }

        /// <summary>System data of the CPU.</summary>
        public void Set4229FuncParams(int slaveId)
        {
            SetRequest(slaveId, 0x4229, 0);
        }

        /// <summary>Forces one coil; the payload holds its address and the command.</summary>
        public void Set4241FuncParams(int slaveId)
        {
            SetRequest(slaveId, 0x4241, 0);
        }

        /// <summary>Cancels every forced coil.</summary>
        public void Set4242FuncParams(int slaveId)
        {
            SetRequest(slaveId, 0x4242, 0);
        }

        /// <summary>Reads the forced coils from beginIndex on.</summary>
        public void Set4243FuncParams(int slaveId, int beginIndex, int amount)
        {
            SetRequest(slaveId, 0x4243, 0, W(beginIndex), W(amount));
        }

        public void Set4257FuncParamsAreaCode0002(int slaveId, int ioConfigChecksum, int ioConfigQuantity)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0002), W(ioConfigChecksum), W(ioConfigQuantity));
        }

        /// <summary>One module's configuration; the payload holds its words.</summary>
        public void Set4257FuncParamsAreaCode0003(int slaveId, int bid, int sid, int configDataLength, int configDataChecksum)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0003), W(bid), W(sid), W(configDataLength), W(configDataChecksum));
        }

        /// <summary>Asks whether the CPU has checked the downloaded I/O table.</summary>
        public void Set4257FuncParamsAreaCode0100(int slaveId)
        {
            SetRequest(slaveId, 0x4257, 0, W(0x0100));
        }

        /// <summary>I/O table summary: checksum, code and rack count.</summary>
        public void Set4258FuncParamsAreaCode0000(int slaveId)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0000));
        }

        public void Set4258FuncParamsAreaCode0002(int slaveId)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0002));
        }

        public void Set4258FuncParamsAreaCode0003(int slaveId, int bid, int sid)
        {
            SetRequest(slaveId, 0x4258, 0, W(0x0003), W(bid), W(sid));
        }

        public void Set42E2FuncParams(int slaveId, int requestType)
        {
            SetRequest(slaveId, 0x42E2, 0, W(requestType));
        }

        /// <summary>Reads the fields that the function's answer carries before its data.</summary>
        protected virtual void UnpackFields(ushort funcCode, BinaryReader reader)
        {
            switch (funcCode)
            {
                case 0x4212:
                    ResponseBlock.Status = Word(reader);
                    ResponseBlock.RestoreQuantity = Word(reader);
                    break;
                case 0x4221:
                case 0x4254:
                    // The area code (request value) that the answer repeats.
                    Word(reader);
                    ResponseBlock.WordCount = Word(reader);
                    break;
                case 0x4224:
                    ResponseBlock.Status = Word(reader);
                    break;
                case 0x4228:
                    // The access code right after the byte count, where the EIP builder's data exchange reads it.
                    ResponseBlock.AccessCode = Word(reader);
                    break;
            }
        }

        protected static ushort Word(BinaryReader reader)
        {
            return reader.ReadUInt16().ReverseBytes();
        }

        protected static uint Long(BinaryReader reader)
        {
            return reader.ReadUInt32().ReverseBytes();
        }

        /// <summary>Prepares the request; each field is a big-endian number (see W and L).</summary>
        protected void SetRequest(int slaveId, ushort funcCode, int wordCount, params byte[][] fields)
        {
            RequestBlock.SlaveId = slaveId;
            RequestBlock.FuncCode = funcCode;
            RequestBlock.WordCount = (ushort)wordCount;
            RequestBlock.Parameters = fields.SelectMany(x => x).ToArray();
        }

        /// <summary>A 2-byte field.</summary>
        protected static byte[] W(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>A 4-byte field.</summary>
        protected static byte[] L(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
