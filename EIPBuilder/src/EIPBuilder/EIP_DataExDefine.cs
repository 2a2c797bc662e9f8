/*
 * Models the data-exchange connection table. DataExTable holds protocol, EDS and timeout
 * constants, the grid layout and the list of connection rows. EIPTable is the EIP form; it builds
 * its layout from the module and starts with no rows. Each DataExBlock is one row, with its cells
 * kept mostly as strings. SetData routes an edited cell into the matching property by column-type
 * id, and an IP edit hands off to the virtual SetDefaultData so a subclass can fill defaults.
 * GetReadWriteAddrShowText turns a row's raw config bytes into the read and write address text,
 * using ConnectionEds lookups keyed by EDS name and connection key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EIPBuilder
{
    /// <summary>
    /// The timeout labels follow RPI × 4·2ⁿ for TimeOutn, e.g. TimeOut3 is RPI x 32.
    /// </summary>
    public  class DataExTable
    {
        #region Default EDS File Name
        /// <remarks>用途為Host-Based User Define</remarks>
        public const string UserDefineEDSFileName = "00000000000000000000";
        /// <summary>
        /// User Define為EDS下拉選單裡所顯示的名稱。
        /// </summary>        
        public const string UserDefine = "User Define";
        /// <summary>
        /// General Device file
        /// </summary>
        /// <remarks>用途為所有設備的General EDS檔</remarks>
        public const string GeneralDeviceEDSFileName = "031F0000000100010001.eds";
        #endregion

        public const string CFG_CFG_INST = "24";

        /// <summary>
        /// PT_EIP
        /// </summary>
        public const Int16 PT_EIP = 0;

     
        #region UI
        /// <summary>
        /// Layout of the grid that edits this table. EIPTable sets it to an EIPUIDefine for its
        /// module; the base constructor leaves it null.
        /// </summary>
        public UIDefine TheUIDefine;
        #endregion

        #region Table Type
        /// <summary>
        /// 多點傳播
        /// </summary>
        public const string SMulticast = "MULTICAST";
        /// <summary>
        /// 點對點
        /// </summary>
        public const string SP2P = "POINT_TO_POINT";
        /// <summary>
        /// CYCLIC
        /// </summary>
        public const string Trigger_Cyclic = "TRIGGER_CYCLIC";
        /// <summary>
        /// TRIGGER_CHANGE
        /// </summary>
        public const string Trigger_Change = "TRIGGER_CHANGE";
        /// <summary>
        /// TRIGGER_APPLICATION
        /// </summary>
        public const string Trigger_Application = "TRIGGER_APPLICATION";

        /// <summary>
        /// Actual Packet Rate x 4
        /// </summary>
        public const string TimeOut0 = "RPI x 4";

        /// <summary>
        /// Actual Packet Rate x 8
        /// </summary>
        public const string TimeOut1 = "RPI x 8";

        /// <summary>
        /// Actual Packet Rate x 16
        /// </summary>
        public const string TimeOut2 = "RPI x 16";

        /// <summary>
        /// Actual Packet Rate x 32
        /// </summary>
        public const string TimeOut3 = "RPI x 32";

        /// <summary>
        /// Actual Packet Rate x 64
        /// </summary>
        public const string TimeOut4 = "RPI x 64";

        /// <summary>
        /// Actual Packet Rate x 128
        /// </summary>
        public const string TimeOut5 = "RPI x 128";

        /// <summary>
        /// Actual Packet Rate x 256
        /// </summary>
        public const string TimeOut6 = "RPI x 256";

        /// <summary>
        /// Actual Packet Rate x 512
        /// </summary>
        public const string TimeOut7 = "RPI x 512";

        #region Product Code Define

        /// <summary>
        /// ODVA制定
        /// </summary>
        public const ushort DeltaVendCode = 799;
        /// <summary>
        /// AHCPU511EN
        /// </summary>
        public const ushort ProdCode_AHCPU511EN = 257;
        /// <summary>
        /// AHCPU521EN
        /// </summary>
        public const ushort ProdCode_AHCPU521EN = 258;
        /// <summary>
        /// AHCPU531EN
        /// </summary>
        public const ushort ProdCode_AHCPU531EN = 259;
        /// <summary>
        /// AS300TCP 512
        /// </summary>
        public const ushort ProdCode_AS300T = 512;

        /// <summary>
        /// AS300 ProfiNet 513
        /// </summary>
        public const ushort ProdCode_AS300P = 513;

        /// <summary>
        /// AS300TCP 514
        /// </summary>
        public const ushort ProdCode_AS300MT = 514;

        /// <summary>
        /// AH10EN 16384
        /// </summary>
        public const ushort ProdCode_AH10EN = 16384;

        /// <summary>
        /// AHRTU_ETHN5A 0x4001 = 16385
        /// </summary>
        public const ushort ProdCode_AHRTU_ETHN5A = 16385;

        /// <summary>
        /// CMC_EIP01 0x0204 = 516
        /// </summary>
        public const ushort ProdCode_CMC_EIP01 = 516;

        /// <summary>
        /// CMM_EIP01 0x0104 = 260
        /// </summary>
        public const ushort ProdCode_CMM_EIP01 = 260;        

        /// <summary>
        /// MH300
        /// </summary>
        public const ushort ProdCode_MH300 = 17664;

        /// <summary>
        /// 10EMC
        /// </summary>
        public const ushort ProdCode_10EMC = 12800;// 0x3200

        /// <summary>
        /// General Device
        /// </summary>
        public const ushort ProdCode_GeneralDevice = 1;

        /// <summary>
        /// Product Type Define
        /// </summary>
        public const ushort ProType_GeneralDevice = 0;

        /// <summary>
        /// Major Revision Define
        /// </summary>
        public const ushort MajRev_GeneralDevice = 1;

        /// <summary>
        /// Minor Revision Define
        /// </summary>
        public const ushort MinRev_GeneralDevice = 1;
        #endregion

        #endregion

        /// <summary>
        /// Protocol Type
        /// </summary>
        public Int16 ProtocolType { get; set; }

        /// <summary>
        /// max connect count.
        /// </summary>
        protected int MaxConnectCount;

        /// <summary>
        /// One DataExBlock per connection row. The base constructor does not create this list, so a
        /// subclass such as EIPTable must do so before GetConnectCount is called.
        /// </summary>
        public List<DataExBlock> Blocks;

        /// <summary>
        /// constructor()
        /// </summary>
        public DataExTable()
        {

        }

        /// <summary>
        /// Get connect count.
        /// </summary>
        protected int GetConnectCount()
        {
            // Throws NullReferenceException if Blocks was never created. Counts every row whether
            // or not its BlockEnable is "1".
            return Blocks.Count;
        }
    }

    public class EIPTable : DataExTable
    {
        /// <summary>
        /// Sets the protocol to PT_EIP (0), builds the column layout for this module and starts
        /// with an empty row list, so GetConnectCount returns 0 until rows are added.
        /// </summary>
        public EIPTable(NetworkNode.ModuleInfo moduleInfo)
        {
            this.ProtocolType = DataExTable.PT_EIP;

            this.TheUIDefine = new EIPUIDefine(moduleInfo);
            this.Blocks = new List<DataExBlock>();
            this.Blocks.Clear();
        }
    }

    /// <summary>
    /// One row of the connection table. Switches such as BlockEnable and UseTag are strings holding
    /// "1" or "0", which is how SetData writes them.
    /// </summary>
    public class DataExBlock
    {
        public bool CannotSetUpDeltaRTU { get; set; }
        public bool UserDefine { get; set; }
        public bool CanAdjestRead { get; set; }
        public bool CanAdjestWrite { get; set; }
        public bool isCfgZero { get; set; }
        public bool isRTUConn { get; set; }
        public bool isAIODIOConn { get; set; }
        public bool EDSNotComplete { get; set; }
        public bool isOnlineEdit { get; set; }
        public byte swConnTblIndex { get; set; }
        public string IpAddress { get; set; }
        public string BlockEnable { get; set; }
        public string InAddress { get; set; }
        public string OutAddress { get; set; }
        public string ReadAddress { get; set; }
        public string WriteAddress { get; set; }
        public string ReadAmount { get; set; }
        public string WriteAmount { get; set; }
        public string AdapterDeviceName { get; set; }
        public string ConnectionKey { get; set; }
        public string Multicast { get; set; }
        public string TriggerMode { get; set; }
        /// <summary>
        /// A number, while RPI_Min and RPI_Max are text; the default 20000 lies inside their
        /// defaults of 1000 to 10000000.
        /// </summary>
        public UInt32 RPI { get; set; }
        public string RPI_Min { get; set; }
        public string RPI_Max { get; set; }
        public string Timeout { get; set; }
        public ushort VendCode { get; set; }
        public ushort ProdCode { get; set; }
        public string AdapterEdsName { get; set; }
        public bool HasEds { get; set; }
        /// <summary>
        /// Raw connection config bytes, null until assigned. GetReadWriteAddrShowText reads 16-bit
        /// words from it at offsets derived from the EDS sizes.
        /// </summary>
        public byte[] ConfigData;
        /// <summary>
        /// "1" means the row is addressed through TagName, which changes where SetData stores
        /// read-side addresses and where the read amount comes from.
        /// </summary>
        public string UseTag
        {
            get;
            set;
        }
        public string TagName;
        public UInt16 Port_Used
        {
            get;
            set;
        }
        public UInt16 Port_Port
        {
            get;
            set;
        }
        public UInt16 Port_Addr
        {
            get;
            set;
        }
        public UInt16 RTU_EDSIndex
        {
            get;
            set;
        }
        public string RTUEdsName
        {
            get;
            set;
        }
        public int Slot
        {
            get;
            set;
        }

        public int Position
        {
            get;
            set;
        }
        public string Chassis
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults describe an enabled, untagged row with empty address text. isOnlineEdit is not
        /// set here, so it starts false.
        /// </summary>
        public DataExBlock()
        {
            this.CannotSetUpDeltaRTU = false;
            this.CanAdjestRead = true;
            this.CanAdjestWrite = true;
            this.isAIODIOConn = false;
            this.isCfgZero = false;
            this.isRTUConn = false;
            this.EDSNotComplete = false;
            // Starts at 255, the largest byte value, not at 0.
            this.swConnTblIndex = byte.MaxValue;
            this.IpAddress = "";
            this.BlockEnable = "1";// True
            this.InAddress = "";
            this.OutAddress = "";
            this.ReadAddress = "";
            this.WriteAddress = "";
            this.ReadAmount = "";
            this.WriteAmount = "";
            this.AdapterDeviceName = "";
            this.ConnectionKey = "";
            this.Multicast = "";
            this.TriggerMode = "";
            this.RPI = 20000;
            this.RPI_Min = "1000";
            this.RPI_Max = "10000000";
            this.Timeout = "";

            this.VendCode = DataExTable.DeltaVendCode;
            this.ProdCode = 0;
            this.AdapterEdsName = "";
            this.HasEds = true; //加入此欄是考慮從其他作業系統的程式轉過來的檔案時，有可能沒有Eds資料
            this.ConfigData = null;
            this.UseTag = "0";//False不使用TagName編址
            this.TagName = "0";
            // 65535 is ushort.MaxValue, the same kind of maximum start as swConnTblIndex.
            this.RTU_EDSIndex = 65535;
            this.RTUEdsName = "";
            this.Slot = 0;
            this.Position = 0;
            this.Chassis = "";
            this.UserDefine = false;
        }

        public void SetIPAddress(string ip)
        {
            this.IpAddress = ip;
        }

        public void SetAdapterDeviceName(string name)
        {
            this.AdapterDeviceName = name;
        }

        /// <summary>
        /// Stores one edited cell, chosen by colProperty. Ids not listed change nothing and return
        /// true, and only an IP edit can return false, when SetDefaultData fails. Unlike the
        /// isListenOnly overload, this one handles the tag column and tag-based addressing.
        /// </summary>
        public bool SetData(string value, Int16 colProperty, bool isRead, NetworkNode.ConnectionInfo connInfo, NetworkNode.BaseOperator eipOp, NetworkNode.ModuleInfo modInfo, int index, List<DataExBlock> blocks, string edsFileName = null)
        {
            bool bRes = true;
            switch (colProperty)
            {
                case UIDefine.ATB_ENABLE:
                    // Exact, case-sensitive match: only "True" enables; "true", "False" or null
                    // all give "0".
                    if (value == @"True")
                    {
                        this.BlockEnable = @"1";
                    }
                    else
                    {
                        this.BlockEnable = @"0";
                    }
                    break;

                case UIDefine.ATB_INOUTADDRESS:
                    if (isRead)
                    {
                        this.InAddress = value;
                        // With tags on, ReadAmount is taken from the first entry in
                        // SlaveDataExchTagDic whose Address equals the value. First throws
                        // InvalidOperationException if nothing matches, and this method does not
                        // catch it.
                        if (this.UseTag == "1")
                        {
                            this.ReadAmount = EIP.DataExchTag.SlaveDataExchTagDic.First(x => x.Value.Address == value).Value.Length.ToString();
                        }
                    }
                    else
                    {
                        this.OutAddress = value;
                    }                    
                    break;

                case UIDefine.ATB_RWADDRESS:
                    if (isRead)
                    {
                        // With tags on, the read-side value goes to TagName and ReadAddress keeps
                        // its old text; the write side never uses tags.
                        if (this.UseTag == "1")
                        {
                            this.TagName = value;
                        }
                        else
                        {
                            this.ReadAddress = value;
                        }
                    }
                    else
                    {
                        this.WriteAddress = value;
                    }                    
                    break;

                case UIDefine.ATB_LENGTH:
                    if (isRead)
                    {
                        this.ReadAmount = value;
                    }
                    else
                    {
                        this.WriteAmount = value;
                    }                    
                    break;

                case UIDefine.ATB_IP:
                    {
                        this.IpAddress = value;
                        // IpAddress is assigned before SetDefaultData runs, so an override sees
                        // the new address; the override's result becomes this method's return
                        // value.
                        bRes = SetDefaultData(connInfo, eipOp, modInfo, index, blocks, edsFileName);                                                
                    }
                    break;
                case UIDefine.ATB_TAG:
                    // Affects only later edits: switching UseTag does not recompute ReadAmount or
                    // move TagName into ReadAddress.
                    if (value == @"True")
                    {
                        this.UseTag = @"1";
                    }
                    else
                    {
                        this.UseTag = @"0";
                    }
                    break;
            }

            return bRes;
        }

        /// <summary>
        /// Passes listen-only and RTU hardware data on to SetDefaultData. It has no tag case, so an
        /// ATB_TAG edit changes nothing and returns true, and read-side values always go to
        /// InAddress and ReadAddress.
        /// </summary>
        public bool SetData(string value, Int16 colProperty, bool isRead, NetworkNode.ConnectionInfo connInfo, NetworkNode.BaseOperator eipOp, NetworkNode.ModuleInfo modInfo, int index, List<DataExBlock> blocks, bool isListenOnly, EIP.AHRTUDevice RTUHWDic = null, string edsFileName = null)
        {
            bool bRes = true;
            switch (colProperty)
            {
                case UIDefine.ATB_ENABLE:
                    if (value == @"True")
                    {
                        this.BlockEnable = @"1";
                    }
                    else
                    {
                        this.BlockEnable = @"0";
                    }
                    break;

                case UIDefine.ATB_INOUTADDRESS:
                    if (isRead)
                    {
                        this.InAddress = value;
                    }
                    else
                    {
                        this.OutAddress = value;
                    }
                    break;

                case UIDefine.ATB_RWADDRESS:
                    if (isRead)
                    {
                        this.ReadAddress = value;
                    }
                    else
                    {
                        this.WriteAddress = value;
                    }
                    break;

                case UIDefine.ATB_LENGTH:
                    if (isRead)
                    {
                        this.ReadAmount = value;
                    }
                    else
                    {
                        this.WriteAmount = value;
                    }
                    break;

                case UIDefine.ATB_IP:
                    {
                        this.IpAddress = value;
                        // RTUHWDic may be null, its default, and is forwarded as is.
                        bRes = SetDefaultData(connInfo, eipOp, modInfo, index, blocks, isListenOnly, RTUHWDic, edsFileName);
                    }
                    break;
            }

            return bRes;
        }

        /// <summary>
        /// The base versions accept any input, change nothing and return true; subclasses override
        /// them to fill defaults after an IP edit.
        /// </summary>
        public virtual bool SetDefaultData(NetworkNode.ConnectionInfo connInfo, NetworkNode.BaseOperator eipOp, NetworkNode.ModuleInfo modInfo, int index, List<DataExBlock> blocks, string edsFileName)
        {
            return true;
        }

        public virtual bool SetDefaultData(NetworkNode.ConnectionInfo connInfo, NetworkNode.BaseOperator eipOp, NetworkNode.ModuleInfo modInfo, int index, List<DataExBlock> blocks, bool isListenOnly, EIP.AHRTUDevice RTUHWDic, string edsFileName)
        {
            return true;
        }

        /// <summary>
        /// 因為收到的configData可能是自定義格式的，所以伃在此判斷轉換類型
        /// </summary>
        public bool GetReadWriteAddrShowText(byte[] configData, ref string readAddr, ref string writeAddr, string edsName, string connKey)
        {
            // Every exception from either branch leads to the catch and a false return. Causes
            // include Conns too short, configData null or shorter than the offsets read, and a raw
            // value missing from ValueArray (KeyNotFoundException). readAddr may already have
            // changed before the exception.
            try
            {
                ConnectionEds DspConn = new ConnectionEds();
                List<ParamSet> Conns = null;
                // Success means the EDS has per-connection parameter sets. Conns is then filled,
                // and the else branch decodes configData through them.
                bool bRes = DspConn.GetConnectionDefaultParams(edsName, ref Conns, connKey);     //若非範例程式設備
                if (!bRes)
                {
                    // Without parameter sets, the text is just the Name of the first format entry,
                    // and configData is not read.
                    List<ParamInfo> List_T2O_DisplayFormat = new List<ParamInfo>();
                    List_T2O_DisplayFormat.Clear();

                    // A failed lookup blanks the text; a successful lookup that returns an empty
                    // list leaves the caller's value unchanged.
                    if (DspConn.GetT2O_Format(edsName, connKey, ref List_T2O_DisplayFormat) == false)
                    {
                        readAddr = "";
                    }
                    else
                    {
                        foreach (ParamInfo info in List_T2O_DisplayFormat)
                        {
                            readAddr = info.Name;
                            break;
                        }
                    }

                    // The same list is cleared and reused for the output side, so input entries
                    // cannot leak into writeAddr.
                    List_T2O_DisplayFormat.Clear();
                    if (DspConn.GetO2T_Format(edsName, connKey, ref List_T2O_DisplayFormat) == false)
                    {
                        writeAddr = "";
                    }
                    else
                    {
                        foreach (ParamInfo info in List_T2O_DisplayFormat)
                        {
                            writeAddr = info.Name;
                            break;
                        }
                    }
                }
                else      //有範例程式的設備
                {
                    // Sizes are in bytes and each address value is a 16-bit word, so a T2O size of
                    // 4 gives count1 = 2.
                    UInt16 nT2O_Size = DspConn.GetT2O_Size(edsName, connKey), nO2T_Size = DspConn.GetO2T_Size(edsName, connKey);
                    int count1 = nT2O_Size / 2;
                    int count2 = nO2T_Size / 2;
                    int nStart = 0;
                    // The loop breaks after one pass, so only the first input word, bytes 0–1, is
                    // decoded. With count1 = 0 it does not run and readAddr stays as passed in.
                    for (int i = 0; i < count1; i++)
                    {
                        ParamInfo pi = Conns[i].Params[0];
                        // Conns holds count1 input entries followed by count1 more, read here as
                        // pi_Symbol, before the output entries.
                        ParamInfo pi_Symbol = Conns[i + count1].Params[0];
                        pi.CurrValue = BitConverter.ToUInt16(configData, nStart);
                        readAddr = pi.ValueArray[(UInt16)pi.CurrValue];
                        nStart += 2;
                        break;
                    }

                    // Output words start after 2·count1 words, at byte 4·count1. With count1 = 2
                    // the write value comes from bytes 8–9 and is looked up through Conns[4].
                    nStart = count1 * 4;
                    for (int i = count1 * 2; i < count1 * 2 + count2; i++)
                    {
                        ParamInfo pi = Conns[i].Params[0];
                        ParamInfo pi_Symbol = Conns[i + count2].Params[0];
                        pi.CurrValue = BitConverter.ToUInt16(configData, nStart);
                        writeAddr = pi.ValueArray[(UInt16)pi.CurrValue];
                        nStart += 2;
                        break;
                    }
                }

                // Also true when neither loop ran, in which case the ref values are unchanged.
                return true;
            }
            catch (Exception)
            {
                return false;
            }          
        }
    }
}
