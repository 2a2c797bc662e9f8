// Stand-in for a PLC (a device, not rebuilt): the data exchange table of the CPU's EtherNet/IP scanner.
using System.Collections.Generic;
using System.Linq;

namespace PlcSimulator
{
    internal abstract partial class Cpu
    {
        /// <summary>0x4254 request 23: the status of the table's connections.</summary>
        public const ushort CONNECTION_STATUS = 23;

        /// <summary>The table: a block of 0x1000 words a connection, its verify code (a long word) at word 1.</summary>
        private const uint TABLE_AREA = 0x0601;

        private const uint CONNECTION_WORDS = 0x1000;

        /// <summary>The verify codes of the connections, a long word each (0: no connection).</summary>
        private const uint VERIFY_AREA = 0x0610;

        /// <summary>At the end of a download (0x4222 area 3) the scanner takes over the table and its verify codes.</summary>
        private void TakeOverTable()
        {
            Dictionary<uint, ushort> table = Area(TABLE_AREA, false);
            if (table != null)
            {
                foreach (uint connection in table.Keys.Select(x => x / CONNECTION_WORDS).Distinct().ToList())
                {
                    Write(Area(VERIFY_AREA, true), connection * 2, Read(table, connection * CONNECTION_WORDS + 1, 2));
                }
            }
        }

        /// <summary>
        /// General and vendor status, two words a connection: a connection of the table runs (general status 1) while
        /// the CPU runs; otherwise both are 0.
        /// </summary>
        protected ushort[] ConnectionStatus(int count)
        {
            ushort[] codes = Read(Area(VERIFY_AREA, true), 0, count + 1);
            return Enumerable.Range(0, count).Select(i => (ushort)(i % 2 == 0 && Running && (codes[i] | codes[i + 1]) != 0 ? 1 : 0)).ToArray();
        }
    }
}
