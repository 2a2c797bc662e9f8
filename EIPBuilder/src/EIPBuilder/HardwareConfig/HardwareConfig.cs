/*
 * Holds a hardware configuration as plain data classes with public fields and no methods, grouped
 * into sections such as product identity, appearance, module interface, install limits, software
 * links and a DDF register. Every field except the index counters is a MutileValue created when
 * its object is built, so a new object has no null members and callers can read or set any field
 * directly. DdfRegister owns a list of Device objects, and each Device owns a list of Address
 * objects, which forms a three-level tree. No state is shared between objects, and no call order
 * is needed.
 */
using System.Collections.Generic;

namespace EIPBuilder.HardwareConfig
{
    //硬件描述 hardwaredescr
    public class HWDescr
    {
        /// <summary>
        /// Starts at -1, which no zero-based list position can equal, so a descriptor still holding
        /// -1 has never had a position assigned.
        /// </summary>
        public int index = -1;
        /// <summary>
        /// Field initializers run for each new object, so two HWDescr instances never share a
        /// MutileValue, and writing one leaves the other unchanged.
        /// </summary>
        public MutileValue Name = new MutileValue();
        public MutileValue Location = new MutileValue();
        public MutileValue Length = new MutileValue();
        public MutileValue ContentName = new MutileValue();
    }
    //产品身份属性 productidentify
    public class ProdIdent
    {
        public MutileValue VendorCode = new MutileValue();
        public MutileValue ProdClass = new MutileValue();
        public MutileValue ProdSeries = new MutileValue();
        public MutileValue ProdType = new MutileValue();
        public MutileValue ProdCode = new MutileValue();
        public MutileValue ProdGroup = new MutileValue();
        public MutileValue CheckUnit = new MutileValue();
        public MutileValue ProdaliasLen = new MutileValue();
    }
    //产品描述属性 productdescr
    public class ProdDescr
    {
        public MutileValue ProdFuncName = new MutileValue();
        public MutileValue ProdDescrName = new MutileValue();
        public MutileValue ProdBriefName = new MutileValue();
        public MutileValue ProdAxisNum = new MutileValue();
        public MutileValue IOPoint = new MutileValue();
        public MutileValue ProdProgAble = new MutileValue();
        public MutileValue ProdParamBak = new MutileValue();
        public MutileValue ProdClassName = new MutileValue();
        public MutileValue ProdSpecName = new MutileValue();
    }
    //产品外观属性 productapper
    public class ProdAppear
    {
        public MutileValue ProdLength = new MutileValue();
        public MutileValue ProdWidth = new MutileValue();
        public MutileValue ProdHeight = new MutileValue();
        public MutileValue ProdWeight = new MutileValue();
        public MutileValue ProdIcon = new MutileValue();
        public MutileValue ProdNetIcon = new MutileValue();
        public MutileValue ProdSimIcon = new MutileValue();
        public MutileValue CurrentConsumption = new MutileValue();
    }
    //模块接口层 moudleio
    public class MoudleIO
    {
        public MutileValue MaxParamLength = new MutileValue();
        /// <summary>
        /// The read and write lengths are each stored beside separate Max and Min fields, and
        /// nothing here checks that a length lies between its bounds.
        /// </summary>
        public MutileValue DEReadLen = new MutileValue();
        public MutileValue DEReadLenMax = new MutileValue();
        public MutileValue DEReadLenMin = new MutileValue();
        public MutileValue DEWriteLen = new MutileValue();
        public MutileValue DEWriteLenMax = new MutileValue();
        public MutileValue DEWriteLenMin = new MutileValue();
        public MutileValue InDataDescQuan = new MutileValue();
        public MutileValue OutDataDescQuan = new MutileValue();
        public MutileValue ASReadBeginAddr = new MutileValue();
        public MutileValue ASWriteBeginAddr = new MutileValue();
    }
    //数据交互层 dataexch
    public class DataExch
    {
        public MutileValue MaxParamToD = new MutileValue();
    }
    //安装限制 installlimit
    public class InstallLimit
    {
        public MutileValue LocationType = new MutileValue();
        public MutileValue InstMainRack = new MutileValue();
        public MutileValue SetupPos = new MutileValue();
        public MutileValue MaxRack = new MutileValue();
        public MutileValue RSlotQuan = new MutileValue();
        public MutileValue LSlotQuan = new MutileValue();
        public MutileValue RackType = new MutileValue();
        public MutileValue SupportInReg = new MutileValue();
        public MutileValue SupportOutReg = new MutileValue();
        public MutileValue NodeType = new MutileValue();
        public MutileValue ExtCard = new MutileValue();
        public MutileValue HighSpeedMod = new MutileValue();
        public MutileValue HighSpeedModQuan = new MutileValue();
        public MutileValue FieldDevice = new MutileValue();
    }
    //采购清单 purchlist
    public class PurchList
    {
        public MutileValue Relay = new MutileValue();
        public MutileValue Transistor = new MutileValue();
    }
    //软件关联  softlink
    public class SoftLink
    {
        public MutileValue LatAddrPath = new MutileValue();
        public MutileValue VarAddrPath = new MutileValue();
        public MutileValue TaskTypePath = new MutileValue();
        public MutileValue ExtModLink = new MutileValue();
    }
    //DDF 配置 ddfregister
    public class DdfRegister
    {
        public MutileValue FWVer = new MutileValue();
        /// <summary>
        /// Starts as an empty list rather than null, so devices can be added at once; list order
        /// and each Device.index are separate, and adding to the list does not update the index.
        /// </summary>
        public List<Device> m_DeviceTable = new List<Device>();
    }
    public class Device
    {
        /// <summary>
        /// Uses the same -1 starting value as HWDescr.index, and it stays -1 until a caller sets
        /// it.
        /// </summary>
        public int index = -1;
        public MutileValue Name = new MutileValue();
        public MutileValue ObjType = new MutileValue();
        public MutileValue NumSys = new MutileValue();
        public MutileValue Visible = new MutileValue();
        /// <summary>
        /// Each Device owns its own address list, so an Address added to one device never appears
        /// under another unless the same object is added there as well.
        /// </summary>
        public List<Address> AddressList = new List<Address>();
    }
    public class Address
    {
        /// <summary>
        /// Uses the same -1 starting value, and the code here never checks it against the Address's
        /// position in AddressList.
        /// </summary>
        public int index = -1;
        public MutileValue UserRange = new MutileValue();
        public MutileValue HexAddr = new MutileValue();
        public MutileValue DecAddr1 = new MutileValue();
        public MutileValue DecAddr2 = new MutileValue();
        public MutileValue AddrLen = new MutileValue();
        public MutileValue AHAddr = new MutileValue();
        public MutileValue AHAddrLen = new MutileValue();
    }
}
