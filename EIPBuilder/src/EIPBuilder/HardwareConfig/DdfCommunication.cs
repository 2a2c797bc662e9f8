/*
 * Data holders for a device's communication settings: firmware version, ports, baud rates and
 * formats. Each text value is held in three string variants.
 */
using System;
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig
{
    public class DdfCommunication
    {
        /// <summary>
        /// Lists start empty and are filled by code outside this class.
        /// </summary>
        public MutileValue FWVer = new MutileValue();

        public List<Port> m_Port=new List<Port>();
        public List<Baudrate> m_Baudrate=new List<Baudrate>();
        public List<Format> m_Format=new List<Format>();
    }

    public class Port
    {
        /// <summary>
        /// Defaults to -1 until a position is assigned. Baudrate and Format use the same default.
        /// </summary>
        public int index = -1;
        public MutileValue Id = new MutileValue();
        public MutileValue Name = new MutileValue();
        public MutileValue DefItemNum = new MutileValue();
    }

    public class Baudrate
    {
        public int index = -1;
        public MutileValue bps = new MutileValue();
    }

    public class Format
    {
        public int index = -1;
        public MutileValue Type = new MutileValue();
    }

    /// <summary>
    /// Holds one text in three variants, named by the suffixes ENG, CHT and CHS. Each starts as an
    /// empty string rather than null.
    /// </summary>
    public class MutileValue
    {
        public String Value_ENG = String.Empty;
        public String Value_CHT = String.Empty;
        public String Value_CHS = String.Empty;
    }
}
