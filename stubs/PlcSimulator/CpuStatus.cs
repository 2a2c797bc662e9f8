// Stand-in for a PLC (a device, not rebuilt): the status a CPU gives the online mode's LED monitor.
using System.Collections.Generic;
using System.Linq;

namespace PlcSimulator
{
    internal abstract partial class Cpu
    {
        /// <summary>The error code the status reports (0: none).</summary>
        public uint ErrorCode { get; set; }

        /// <summary>A status request (0x47 0x01 0x14) to unit 0, which the rack's CPU answers.</summary>
        public static bool IsStatus(byte[] frame)
        {
            return frame[0] == 0 && frame.Length > 3 && frame[1] == 0x47 && frame[3] == 0x14;
        }

        /// <summary>
        /// 0x47 0x01 0x14 (start, count): the status words. Word 0 is the SW LED (bit 0 RUN while
        /// Running, bit 1 ERROR while an error code is set), words 2-3 the error code, 4-5 the
        /// warning, 6 the EIP SW LED, 7 the EIP LEDs (low byte MS, high byte NS: 1 on, 4 fault),
        /// 8-9 the EIP error. Other commands get an exception answer.
        /// </summary>
        private byte[] Status(byte[] request)
        {
            if (request.Length < 10 || request[3] != 0x14)
            {
                return new byte[] { request[0], 0xC7, 0x01 };
            }
            Log.Add("470114");
            ushort led = (ushort)((Running ? 1 : 0) | (ErrorCode != 0 ? 2 : 0));
            ushort ms = (ushort)(ErrorCode != 0 ? 4 : 1);
            ushort[] words = { led, 0, (ushort)(ErrorCode >> 16), (ushort)ErrorCode, 0, 0, led, (ushort)(0x0100 | ms), 0, 0 };
            int start = (request[6] << 8) | request[7];
            int count = (request[8] << 8) | request[9];
            byte[] data = Enumerable.Range(start, count).Select(i => i < words.Length ? words[i] : (ushort)0)
                .SelectMany(w => new[] { (byte)(w >> 8), (byte)w }).ToArray();
            List<byte> answer = new List<byte> { request[0], 0x47, 0x01, 0x14, (byte)(data.Length >> 8), (byte)data.Length };
            answer.AddRange(data);
            return answer.ToArray();
        }
    }
}
