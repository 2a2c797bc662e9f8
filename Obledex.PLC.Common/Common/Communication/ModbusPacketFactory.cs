using System;

namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// Builds standard Modbus requests: address, function code, the parameters of the last
    /// Set...FuncParams call, then the payload given to Pack. An answer's bytes after its function
    /// code land in ResponseBlock.Data; an exception answer (function code with 0x80 set) gives its
    /// one-byte code.
    /// </summary>
    public class ModbusPacketFactory
    {
        private string lastError = string.Empty;

        public RequestBlock RequestBlock { get; } = new RequestBlock();

        public ResponseBlock ResponseBlock { get; private set; } = new ResponseBlock();

        public string GetLastError()
        {
            return lastError;
        }

        /// <summary>Encapsulated interface transport (0x2B); the payload holds the MEI request.</summary>
        public void Set2BFuncParams(short slaveId)
        {
            SetRequest(slaveId, 0x2B);
        }

        /// <summary>Write multiple registers (0x10); the payload holds count registers.</summary>
        public void Set10FuncParams(short slaveId, short startAddress, int count)
        {
            SetRequest(slaveId, 0x10, (byte)(startAddress >> 8), (byte)startAddress, (byte)(count >> 8), (byte)count, (byte)(count * 2));
        }

        protected void SetRequest(int slaveId, byte funcCode, params byte[] parameters)
        {
            RequestBlock.SlaveId = slaveId;
            RequestBlock.FuncCode = funcCode;
            RequestBlock.Parameters = parameters;
        }

        /// <summary>The request frame: the parameters, then len bytes of data (all of it when len is 0).</summary>
        public byte[] Pack(byte[] data = null, int len = 0)
        {
            if (data != null && len == 0)
            {
                len = data.Length;
            }
            byte[] parameters = RequestBlock.Parameters;
            byte[] frame = new byte[2 + parameters.Length + len];
            frame[0] = (byte)RequestBlock.SlaveId;
            frame[1] = (byte)RequestBlock.FuncCode;
            parameters.CopyTo(frame, 2);
            if (len > 0)
            {
                Array.Copy(data, 0, frame, 2 + parameters.Length, len);
            }
            return frame;
        }

        public virtual bool Unpack(byte[] frame)
        {
            ResponseBlock = new ResponseBlock();
            if (frame == null || frame.Length < 3)
            {
                lastError = Language.ResponseIncomplete;
                return false;
            }
            ResponseBlock.FuncCode = frame[1];
            if ((frame[1] & 0x80) != 0)
            {
                ResponseBlock.ExceptCode = frame[2];
                lastError = string.Format(Language.ExceptionResponse, ResponseBlock.FuncCode, ResponseBlock.ExceptCode);
                return false;
            }
            ResponseBlock.Data = new byte[frame.Length - 2];
            Array.Copy(frame, 2, ResponseBlock.Data, 0, ResponseBlock.Data.Length);
            lastError = string.Empty;
            return true;
        }

        protected void SetLastError(string message)
        {
            lastError = message;
        }
    }
}
