/*
 * Describes one hardware module: its names, ID, DDF version, type flags, comment and
 * unknown-module marker, and where its input and output data sit, as an address name, start
 * address and length for each direction. CardInfo holds no data yet.
 */
using System;
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig.Data
{
    public class HwModuleInfo
    {
        /// <summary>
        /// MainCpu is zero, so it is the value when no flag is set, and a bitwise test for it
        /// always passes.
        /// </summary>
        [Flags]
        public enum HwModuleType
        {
            MainCpu = 0x00,
            BackupCpu = 0x01,
            MainPower = 0x02,
            BackupPower = 0x08,
            Module = 0x10,
            AanlogIo = 0x20,
            DigitalIo = 0x40, 
            NetworkModule = 0x80
        }

        public string ModuleName { get; set; }
        public string ModuleAbbrName { get; set; }
        public int ModuleId { get; set; }
        public int DdfVersion { get; set; }
        public HwModuleType Type { get; set; }
        public string Comment { get; set; }
        public bool IsUnknowModule { get; set; }

        public enum IoAddrName
        {
            X = 0x00,
            Y = 0x01,
            Z = 0x02,
            D = 0x03
        }

        public IoAddrName InputName { get; set; }
        public IoAddrName OutputName { get; set; }
        public int InputStartAddr { get; set; }
        public int OutputStartAddr { get; set; }
        public int InputLength { get; set; }
        public int OutputLength { get; set; }

        /// <summary>
        /// モジュールにバッキングしているカードリスト
        /// </summary>
        public List<CardInfo> Cards;
    }

    public class CardInfo 
    {
        public CardInfo()
        {
        }
    }
}
