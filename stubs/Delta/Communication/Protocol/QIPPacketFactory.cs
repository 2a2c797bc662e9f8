// Stand-in for the maker's Delta.Communication.Protocol.QIPPacketFactory, written from how the suite
// calls it: requests of the controllers' Modbus-style protocol, the identification request (0x2B)
// and the maker's requests 0x47 0x01 nn (forwarding, status and backup area access), and their
// answers. Numbers are big-endian.
// Request: [slave id when framed] function, then for 0x47 the command type 0x01, the command
// number, the byte count of what follows (2 bytes), the parameters and the data given to Pack.
// Answer: the same header; for 0x47 the data starts with the operation result word. An exception
// answer has the function with 0x80 set and the exception code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Delta.Communication.Protocol
{
    public class QIPPacketFactory
    {
        private const byte FuncMaker = 0x47;
        private const byte FuncIdentification = 0x2B;
        private byte slaveId;
        private string lastError = string.Empty;

        public Request RequestBlock { get; private set; } = new Request();

        public Response ResponseBlock { get; private set; } = new Response();

        public void SetSlaveID(byte id)
        {
            this.slaveId = id;
        }

        public string GetLastError()
        {
            return this.lastError;
        }

        /// <summary>Read device identification: the code and the first object.</summary>
        public void Set2BFuncParams(int deviceIdCode, int objectId)
        {
            this.RequestBlock = new Request { FuncCode = FuncIdentification, Parameters = new byte[] { 0x0E, (byte)deviceIdCode, (byte)objectId } };
        }

        /// <summary>
        /// Forwarding: the data given to Pack is a request that the controller passes on, through
        /// route (rack * 256 + slot) and port, to the station of the count address bytes.
        /// </summary>
        public void Set470107FuncParams(int timeout, int route, int port, int count, byte[] address)
        {
            byte[] addr = new byte[count];
            if (address != null)
            {
                Array.Copy(address, addr, Math.Min(count, address.Length));
            }
            this.SetMaker(0x07, W(timeout), W(route), W(port), new[] { (byte)count }, addr);
        }

        public void Set470114FuncParams(int startAddr, int readCount)
        {
            this.SetMaker(0x14, W(startAddr), W(readCount));
        }

        public void Set470115FuncParams(int addr, int value)
        {
            this.SetMaker(0x15, W(addr), W(value));
        }

        public void Set470117FuncParams(int byteLen)
        {
            this.SetMaker(0x17, W(byteLen));
        }

        public void Set470118FuncParams(int byteLen, int startAddr, int readCount)
        {
            this.SetMaker(0x18, W(byteLen), W(startAddr), W(readCount));
        }

        public void Set470119FuncParams(int byteLen, int startAddr, int readCount)
        {
            this.SetMaker(0x19, W(byteLen), L(startAddr), W(readCount));
        }

        public void Set47011AFuncParams(int byteLen, int startAddr, int readCount)
        {
            this.SetMaker(0x1A, W(byteLen), L(startAddr), W(readCount));
        }

        public void Set47011BFuncParams(int errorId, int count)
        {
            this.SetMaker(0x1B, W(errorId), W(count));
        }

        public void Set47011CFuncParams(int startAddr, int readCount)
        {
            this.SetMaker(0x1C, W(startAddr), W(readCount));
        }

        /// <summary>Writes the data given to Pack (the backup file size) to the information area.</summary>
        public void Set47011DFuncParams(int startAddr, int count)
        {
            this.SetMaker(0x1D, W(startAddr), W(count));
        }

        /// <summary>
        /// The objects of an identification answer's data: object id, length, value (text), for
        /// objCount objects, into objects by their id.
        /// </summary>
        public void HandleObjectData(int objCount, byte[] data, ref Dictionary<string, string> objects)
        {
            int offset = 0;
            for (int i = 0; i < objCount && offset + 2 <= data.Length; i++)
            {
                int length = Math.Min(data[offset + 1], data.Length - offset - 2);
                objects[data[offset].ToString()] = System.Text.Encoding.ASCII.GetString(data, offset + 2, length).TrimEnd('\0');
                offset += 2 + length;
            }
        }

        /// <summary>
        /// The request with len bytes of data; framed puts the slave id in front, as the outermost
        /// request of a forwarding chain has it.
        /// </summary>
        public byte[] Pack(byte[] data, int len, bool framed)
        {
            List<byte> frame = new List<byte>();
            if (framed)
            {
                frame.Add(this.slaveId);
            }
            frame.Add(this.RequestBlock.FuncCode);
            byte[] payload = data == null ? new byte[0] : data.Take(len).ToArray();
            if (this.RequestBlock.FuncCode == FuncMaker)
            {
                frame.Add(0x01);
                frame.Add(this.RequestBlock.CommandNo);
                frame.AddRange(W(this.RequestBlock.Parameters.Length + payload.Length));
            }
            frame.AddRange(this.RequestBlock.Parameters);
            frame.AddRange(payload);
            return frame.ToArray();
        }

        /// <summary>
        /// Reads an answer (with its slave id in front when framed) into ResponseBlock; false,
        /// with the reason in GetLastError, for an exception answer or a short frame.
        /// </summary>
        public bool Unpack(byte[] frame, bool framed)
        {
            this.ResponseBlock = new Response();
            int start = framed ? 1 : 0;
            if (frame == null || frame.Length < start + 2)
            {
                this.lastError = "Response incomplete";
                return false;
            }
            byte func = frame[start];
            this.ResponseBlock.FuncCode = (byte)(func & 0x7F);
            if ((func & 0x80) != 0)
            {
                this.ResponseBlock.ExceptCode = frame[start + 1];
                this.lastError = "Exception response 0x" + func.ToString("X2") + frame[start + 1].ToString("X2");
                return false;
            }
            if (func == FuncMaker)
            {
                if (frame.Length < start + 5)
                {
                    this.lastError = "Response incomplete";
                    return false;
                }
                this.ResponseBlock.CommandType = frame[start + 1];
                this.ResponseBlock.CommandNo = frame[start + 2];
                int length = Math.Min((frame[start + 3] << 8) | frame[start + 4], frame.Length - start - 5);
                this.ResponseBlock.Data = frame.Skip(start + 5).Take(length).ToArray();
                if (this.ResponseBlock.Data.Length >= 2)
                {
                    this.ResponseBlock.OperationResult = (ushort)((this.ResponseBlock.Data[0] << 8) | this.ResponseBlock.Data[1]);
                }
                // A passed-on identification answer (0x07) counts its objects as a direct one does.
                if (this.ResponseBlock.CommandNo == 0x07 && this.ResponseBlock.Data.Length >= 7 && this.ResponseBlock.Data[0] == FuncIdentification)
                {
                    this.ResponseBlock.ObjectCount = this.ResponseBlock.Data[6];
                }
            }
            else if (func == FuncIdentification)
            {
                if (frame.Length < start + 7)
                {
                    this.lastError = "Response incomplete";
                    return false;
                }
                this.ResponseBlock.ObjectCount = frame[start + 6];
                this.ResponseBlock.Data = frame.Skip(start + 7).ToArray();
            }
            else
            {
                this.ResponseBlock.Data = frame.Skip(start + 1).ToArray();
            }
            this.lastError = string.Empty;
            return true;
        }

        private void SetMaker(byte commandNo, params byte[][] fields)
        {
            this.RequestBlock = new Request { FuncCode = FuncMaker, CommandNo = commandNo, Parameters = fields.SelectMany(x => x).ToArray() };
        }

        private static byte[] W(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] L(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        public class Request
        {
            public byte FuncCode { get; set; }
            public byte CommandNo { get; set; }
            public byte[] Parameters { get; set; } = new byte[0];
        }

        public class Response
        {
            public byte FuncCode { get; set; }
            public byte ExceptCode { get; set; }
            public byte CommandType { get; set; }
            public byte CommandNo { get; set; }
            public ushort OperationResult { get; set; }
            public byte ObjectCount { get; set; }
            public byte[] Data { get; set; } = new byte[0];
        }
    }
}
