/*
 * Holds the product section of a DDF and the entry types of two of its lists. DdfProduct creates
 * every member at construction. Only FWVer is public; the other eleven members are private fields
 * with no accessor in this class, so outside code reaches only FWVer directly.
 */
using System;
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig
{
    public class DdfProduct
    {
        public MutileValue FWVer = new MutileValue();     
        private ProdIdent m_ProdIdent = new ProdIdent();
        private ProdDescr m_ProdDescr = new ProdDescr();
        private ProdAppear m_ProdAppear = new ProdAppear();
        private MoudleIO m_MoudleIO = new MoudleIO();
        private List<HWDescr> m_HWDescrList = new List<HWDescr>();
        private DataExch m_DataExch = new DataExch();
        private InstallLimit m_InstallLimit = new InstallLimit();
        private List<FuncCode> m_FuncCode = new List<FuncCode>();
        private PurchList m_PurchList = new PurchList();
        private SoftLink m_SoftLink = new SoftLink();
        private List<ComVerControl> m_ComVerControl = new List<ComVerControl>();

    }

    /// <summary>
    /// Entry type of the private m_FuncCode list. index starts at -1 beside the function-code,
    /// read, write and buffer-size values.
    /// </summary>
    public class FuncCode
    {
        public int index = -1;
        public MutileValue FunctionCode = new MutileValue();
        public MutileValue ReadMax = new MutileValue();
        public MutileValue WriteMax = new MutileValue();
        public MutileValue BufSize = new MutileValue();

    }

    /// <summary>
    /// Entry type of the private m_ComVerControl list, with index starting at -1.
    /// </summary>
    public class ComVerControl
    {
        public int index = -1;
        public MutileValue Mechanism = new MutileValue();
        public MutileValue Version = new MutileValue();

    }
}
