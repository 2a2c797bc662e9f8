// Stand-in for a PLC (a device, not rebuilt): reading a request and writing an answer.
using System.Collections.Generic;

namespace PlcSimulator
{
    /// <summary>
    /// A request of the 0x42xx family and its answer. The request is address, 0x42, sub-function,
    /// byte count, parameters and data; the answer repeats the header, and an exception answer is
    /// address, 0xC2, sub-function, a 2-byte code. Numbers are big-endian.
    /// </summary>
    internal sealed class Frame
    {
        private readonly byte[] request;
        private int offset = 5;
        private readonly List<byte> answer = new List<byte>();

        public Frame(byte[] request)
        {
            this.request = request;
        }

        public ushort Function => (ushort)((request[1] << 8) | request[2]);

        public ushort Word()
        {
            offset += 2;
            return (ushort)((request[offset - 2] << 8) | request[offset - 1]);
        }

        public uint Long()
        {
            return ((uint)Word() << 16) | Word();
        }

        /// <summary>The request's bytes after what has been read.</summary>
        public byte[] Rest()
        {
            byte[] rest = new byte[request.Length - offset];
            System.Array.Copy(request, offset, rest, 0, rest.Length);
            offset = request.Length;
            return rest;
        }

        public Frame Put(params ushort[] words)
        {
            foreach (ushort word in words)
            {
                answer.Add((byte)(word >> 8));
                answer.Add((byte)word);
            }
            return this;
        }

        public Frame PutLong(uint value)
        {
            return Put((ushort)(value >> 16), (ushort)value);
        }

        public Frame PutBytes(IEnumerable<byte> bytes)
        {
            answer.AddRange(bytes);
            return this;
        }

        public byte[] Answer()
        {
            List<byte> frame = new List<byte> { request[0], request[1], request[2], (byte)(answer.Count >> 8), (byte)answer.Count };
            frame.AddRange(answer);
            return frame.ToArray();
        }

        public byte[] Exception(ushort code)
        {
            return new byte[] { request[0], (byte)(request[1] | 0x80), request[2], (byte)(code >> 8), (byte)code };
        }
    }
}
