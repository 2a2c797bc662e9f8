// Stand-in for a PLC (a device, not rebuilt): the EtherCAT master of an AH CPU and the slaves on its line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlcSimulator
{
    /// <summary>
    /// The EtherCAT master that the ECAT builder reaches through the AH CPU (module BID 1, SID 0).
    /// Its scan area (0x4253 writes, 0x4254 reads, word addresses): word 0 the start flag (1 starts
    /// a scan), word 2 the status (1 scanning, 0 done), words 4-5 the slave count and from word 8 a
    /// 48-byte record per slave, these two little-endian. Its programs (0x4211 reads, 0x4212
    /// writes, byte addresses) are kept by program type (ENI, slave parameters, project file).
    /// </summary>
    internal sealed class EcatMaster
    {
        public const ushort SCAN_AREA = 0x0100;
        private const int RECORD_WORD = 8;
        private const int SELECT_RESTORE = 0x0002;
        private const int SELECT_COMPLETE = 0x0003;

        private readonly Dictionary<uint, ushort> scanArea = new Dictionary<uint, ushort>();
        private readonly Dictionary<ushort, List<byte>> programs = new Dictionary<ushort, List<byte>>();
        private ushort written;
        private ushort restored;

        /// <summary>The slaves in line order, from the master's port on.</summary>
        public List<EcatSlave> Slaves { get; set; } = new List<EcatSlave>();

        public ushort[] ReadScan(uint begin, int count)
        {
            return Enumerable.Range(0, count).Select(i => scanArea.TryGetValue(begin + (uint)i, out ushort word) ? word : (ushort)0).ToArray();
        }

        /// <summary>0x4253 (BID, SID, area, word address, word count, words); a start flag of 1 scans the line at once.</summary>
        public byte[] WriteScan(Frame frame)
        {
            frame.Word();
            frame.Word();
            if (frame.Word() != SCAN_AREA)
            {
                return frame.Exception(Cpu.ILLEGAL_ADDRESS);
            }
            uint begin = frame.Long();
            int count = frame.Word();
            byte[] data = frame.Rest();
            for (int i = 0; i < count && i * 2 + 1 < data.Length; i++)
            {
                scanArea[begin + (uint)i] = (ushort)((data[i * 2] << 8) | data[i * 2 + 1]);
            }
            if (ReadScan(0, 1)[0] == 1)
            {
                scanArea[2] = 1;
                Scan();
                scanArea[0] = 0;
                scanArea[2] = 0;
            }
            return frame.Answer();
        }

        /// <summary>0x4211: bytes of a program, zero past its end; an empty program has a zero header.</summary>
        public byte[] Read(Frame frame)
        {
            ushort type = frame.Word();
            int begin = (int)frame.Long();
            int count = frame.Word();
            List<byte> program = programs.TryGetValue(type, out List<byte> stored) ? stored : new List<byte>();
            return frame.PutBytes(Enumerable.Range(begin, count).Select(i => i < program.Count ? program[i] : (byte)0)).Answer();
        }

        /// <summary>
        /// 0x4212 after its access code: program data at a byte address (address 0 starts the
        /// program anew), the end of the transfer (its data goes to flash), or the words in flash.
        /// </summary>
        public byte[] Write(Frame frame)
        {
            ushort type = frame.Word();
            int begin = (int)frame.Long();
            if (type == SELECT_COMPLETE)
            {
                restored = written;
                return frame.Put(0, restored).Answer();
            }
            if (type == SELECT_RESTORE)
            {
                return frame.Put(0, restored).Answer();
            }
            if (begin == 0 || !programs.ContainsKey(type))
            {
                programs[type] = new List<byte>();
            }
            List<byte> program = programs[type];
            byte[] data = frame.Rest();
            program.AddRange(new byte[Math.Max(0, begin + data.Length - program.Count)]);
            for (int i = 0; i < data.Length; i++)
            {
                program[begin + i] = data[i];
            }
            written = (ushort)Math.Min(ushort.MaxValue, (program.Count + 1) / 2);
            restored = 0;
            return frame.Put(0, restored).Answer();
        }

        /// <summary>Slave count and records: each slave's neighbours by port, addresses, identity and AL state.</summary>
        private void Scan()
        {
            List<byte> bytes = new List<byte>(BitConverter.GetBytes((uint)Slaves.Count));
            bytes.AddRange(new byte[(RECORD_WORD - 4) * 2 - 4]);
            for (int i = 0; i < Slaves.Count; i++)
            {
                EcatSlave slave = Slaves[i];
                bytes.AddRange(BitConverter.GetBytes((uint)(i + 1)));
                bytes.AddRange(BitConverter.GetBytes((uint)i));
                bytes.AddRange(BitConverter.GetBytes((uint)(i + 1 < Slaves.Count ? i + 2 : 0)));
                bytes.AddRange(new byte[8]);
                bytes.AddRange(BitConverter.GetBytes((ushort)-i));
                bytes.AddRange(BitConverter.GetBytes((ushort)(slave.SupportDC ? 1 : 0)));
                bytes.AddRange(BitConverter.GetBytes(slave.VendorId));
                bytes.AddRange(BitConverter.GetBytes(slave.ProductCode));
                bytes.AddRange(BitConverter.GetBytes(slave.RevisionNo));
                bytes.AddRange(BitConverter.GetBytes(slave.SerialNo));
                bytes.AddRange(BitConverter.GetBytes((ushort)(1001 + i)));
                bytes.AddRange(BitConverter.GetBytes(slave.AliasAddr));
                bytes.AddRange(BitConverter.GetBytes(slave.ALStatus));
                bytes.AddRange(BitConverter.GetBytes(slave.ALStatusCode));
            }
            for (int i = 0; i < bytes.Count / 2; i++)
            {
                scanArea[4 + (uint)i] = (ushort)((bytes[i * 2] << 8) | bytes[i * 2 + 1]);
            }
        }
    }

    /// <summary>An EtherCAT slave: identity from its ESI device, AL status (1 Init, 2 Pre-Op, 4 Safe-Op, 8 Op) and AL status code.</summary>
    internal sealed class EcatSlave
    {
        public uint VendorId { get; set; }

        public uint ProductCode { get; set; }

        public uint RevisionNo { get; set; }

        public uint SerialNo { get; set; }

        public ushort AliasAddr { get; set; }

        public bool SupportDC { get; set; }

        public ushort ALStatus { get; set; } = 8;

        public ushort ALStatusCode { get; set; }
    }
}
