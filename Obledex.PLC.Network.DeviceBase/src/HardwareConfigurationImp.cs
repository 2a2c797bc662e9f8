/*
 * Models one module in a hardware configuration, built from its device description file (DDF)
 * through a ParameterDataCreator that holds the DDF versions and the parameter values.
 * Construction first picks a module mode from the host series and the module's role. It then reads
 * the DDF mode entry for that mode to build the physical ports, function card box, data exchange
 * tables, device range and normal exchange input/output items. Every facet property returns this
 * same object. Parameter words move between communication buffers and DDF values in ParamRW order,
 * and tags are read, written and saved over four normal exchange lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Define.Protocol.Communication;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase.HWCONFIG;
using Obledex.PLC.Network.DeviceBase.Module;
using Obledex.PLC.Network.DeviceBase.Properties;
using Obledex.PLC.Network.DeviceBase.Protocols.HWCONFIG.NormalExchange;
using Obledex.PLC.ProjectFile.V0003;
using DeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// Most virtual members return neutral answers (false, 0, an empty rectangle or an OK result),
    /// so a subclass opts into a behaviour by overriding it. In this class the slot-change hook
    /// FunctionCardSlotChangedEvent does nothing and returns false, and
    /// IsRequiredToSubscribePropertyChangedEvent selects no parameter.
    /// </summary>
    public class HardwareConfigurationImp : HardwareConfiguration, IAppearanceImage, IEvent, IProductInfo, IRegister, IParameterBehavior, IDataExchangeBehavior, IFunctionCardBehavior, IRtuBehavior, ICommunication, ITagBehavior
    {
        private string _minumumDdfVersion;

        /// <summary>
        /// Backing value for ModuleState, and read by the Image getter to choose the error
        /// rendering, which is why a change raises ImageModeChangeNotify.
        /// </summary>
        private ModuleState _moduleState;

        /// <summary>
        /// Ports declared directly by the DDF mode entry, built by InitializePhyciscPortList.
        /// Function card ports are kept apart and are merged only in AllPhysicalPortList.
        /// </summary>
        private List<PhysicalPortBase> _physicalPortList;

        /// <summary>
        /// Private handles to the same list instances that InitializeNormalExchangeFromDdf
        /// publishes as NormalExchangeInputList and NormalExchangeOutputList. Additions and
        /// removals made by UpdateNormalExchangeFromDdf through these fields therefore show through
        /// the public properties.
        /// </summary>
        private List<NormalExchangeItem> _normalExchangeInputList;

        private List<NormalExchangeItem> _normalExchangeOutputList;

        /// <summary>
        /// One table per data exchange declared on a DDF port. ReplaceDataExchangeTable swaps
        /// entries by Id, and AddDataExchangeInfo appends connections to an existing entry.
        /// </summary>
        private List<IDdfDataExchange> _ddfDataExchangeList;
        
        /// <summary>
        /// Starts as a successful result, so a freshly built module reports no compile error until
        /// a failed result is assigned.
        /// </summary>
        private MyResult _compile = MyResult.OK();

        /// <summary>
        /// 硬體組態的 Copy Constructor
        /// </summary>
        /// <param name="hardwareConfiguration"></param>
        public HardwareConfigurationImp(HardwareConfigurationImp hardwareConfiguration)
        {
            // The role flags and host series are set before InitializeModuleMode. The creator is
            // copied next because Name and DetailModuleType, which mode selection reads, get their
            // DDF data through it.
            IsMainModule = hardwareConfiguration.IsMainModule;
            IsGroupMaster = hardwareConfiguration.IsGroupMaster;
            HostDevice = hardwareConfiguration.HostDevice;
            _parameterDataCreator = new ParameterDataCreator(hardwareConfiguration._parameterDataCreator);
            _minumumDdfVersion = hardwareConfiguration._minumumDdfVersion;
            // Version information starts empty instead of being taken from the source module.
            ModuleVersionInfo = new ModuleVersionInfo();
            // Enabled is copied through its getter, which yields null when no DDF matches the
            // current version or the type is Unknown or RackMaster. In those cases the copy stores
            // null in its own _enabled.
            Comment = hardwareConfiguration.ProductInfo.Comment;
            Enabled = hardwareConfiguration.ProductInfo.Enabled;
            _ddfDataExchangeList = new List<IDdfDataExchange>();
            // Each table is rebuilt with the DdfDataExchange copy constructor, and
            // InitializeDataExchange is not called, so the tables come from the source module
            // rather than fresh from the DDF. The cast expects every entry to be a
            // DdfDataExchange.
            foreach (var x in hardwareConfiguration.DdfDataExchangeList)
            {
                _ddfDataExchangeList.Add(new DdfDataExchange(x as DdfDataExchange));
            }
            // The event holders are new objects, so subscribers of the source module are not
            // attached to the copy.
            ImageModeChangeNotify = new MyEventHandler();
            ChangeGroupCountEventNotify = new MyEventHandlerTWithoutGlobalSuspend<int>();
            ChangeRedundancyEventNotify = new MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket>();

            // Mode selection must run before the port, function card and normal exchange steps
            // below, since each of them reads the DDF mode entry chosen through _moduleMode.
            InitializeModuleMode(hardwareConfiguration.IsMainModule, hardwareConfiguration.IsGroupMaster, hardwareConfiguration.HostDevice);
            InitializePhyciscPortList();
            InitializeFunctionCard();

            // When the DDF has no entry for the chosen mode, DeviceRange and the normal exchange
            // lists are left unset. The tag methods and the address helpers read them and expect a
            // mode to have been found.
            var moduleMod = DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode.Equals(_moduleMode));
            if (moduleMod != null)
            {
                //Initialize the device address range
                DeviceRange = new DeviceRange(moduleMod.DeviceRange, UseIecRepresentation);

                //Initialize the Register map from ddf
                InitializeNormalExchangeFromDdf();
            }

            // Text-only items are not taken from the source module; both lists start empty.
            NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>();
            NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>();
            // InitializeFunctionCard has already created a default box. This step switches it to
            // the source box's type and then re-adds each source slot by its physical port id and
            // card type.
            _functionCardBox.ChangeBoxType(hardwareConfiguration._functionCardBox.Type);
            foreach (var x in hardwareConfiguration.FunctionCardBox.FunctionCardSlotList)
            {
                _functionCardBox.AddFunctionCardSlot(x.PhysicalPortId, x.Type);
            }

            // Subscription runs last, so it sees the parameter values produced by the copied
            // creator.
            SubscribePropertyChangedEvent();
        }

        /// <summary>
        /// Builds a module from the DDF data for deviceId. Unlike the copy constructor, it creates
        /// the data exchange tables fresh from the DDF ports.
        /// </summary>
        public HardwareConfigurationImp(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
        {
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            HostDevice = hostDevice;
            _ddfDataExchangeList = new List<IDdfDataExchange>();
            ModuleVersionInfo = new ModuleVersionInfo();
            // The creator is made before anything that reads DdfInfo, including the Name and
            // DetailModuleType reads inside InitializeModuleMode.
            _parameterDataCreator = new ParameterDataCreator(deviceId, isMainModule, isGroupMaster);
            ImageModeChangeNotify = new MyEventHandler();
            ChangeGroupCountEventNotify = new MyEventHandlerTWithoutGlobalSuspend<int>();
            ChangeRedundancyEventNotify = new MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket>();

            InitializeModuleMode(isMainModule, isGroupMaster, hostDevice);
            // InitializeDataExchange reaches the mode entry through GetPhysicalPorts, so it has to
            // follow InitializeModuleMode.
            InitializeDataExchange();
            InitializePhyciscPortList();
            InitializeFunctionCard();

            var moduleMod = DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode.Equals(_moduleMode));
            if (moduleMod != null)
            {
                //Initialize the device address range
                DeviceRange = new DeviceRange(moduleMod.DeviceRange, UseIecRepresentation);

                //Initialize the Register map from ddf
                InitializeNormalExchangeFromDdf();
            }

            NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>();
            NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>();

            SubscribePropertyChangedEvent();
        }

        /// <summary>
        /// DDF data and the current version are fetched from the creator on every read, so a
        /// version switch made through it is visible here at once.
        /// </summary>
        public override IEnumerable<IDdfInfo> DdfInfoList => _parameterDataCreator.DdfInfoList;

        public override IDdfInfo DdfInfo => _parameterDataCreator.DdfInfo;

        public override string CurrentDdfVersion => _parameterDataCreator.CurrentDdfVersion;

        /// <summary>
        /// All facet properties return this object, so a caller that holds any facet still reaches
        /// the same state as every other facet.
        /// </summary>
        public override IAppearanceImage AppearanceImage => this;

        public override ITagBehavior TagBehavior => this;

        public override IEvent NotifyEvent => this;

        public override IRegister Register => this;

        public override IRtuBehavior RtuBehavior => this;

        public override IProductInfo ProductInfo => this;

        public override IParameterBehavior ParameterBehavior => this;

        public override IDataExchangeBehavior DataExchangeBehavior => this;

        public override ICommunication Communication => this;

        public override IFunctionCardBehavior FunctionCardBehavior => this;

        public override ModuleState ModuleState
        {
            get => _moduleState;
            set
            {
                // Assigning the current state is ignored, so ImageModeChangeNotify fires only on a
                // real change.
                if (_moduleState == value)
                {
                    return;
                }

                _moduleState = value;
                ImageModeChangeNotify.Invoke();
            }
        }

        public override MyResult Compile
        {
            get => _compile;
            set
            {
                // same object
                if (_compile == value)
                    return;
                // One successful result replacing another is dropped without a notification. Any
                // other assignment that is not the same object is stored and announced, including
                // a failure replacing a success or a success replacing a failure.
                if (_compile != null && _compile.Result && value.Result)
                    return;
                _compile = value;
                // there is no global-suspend
                ImageModeChangeNotify.Invoke();
            }
        }

        public override IEnumerable<PhysicalPortBase> AllPhysicalPortList
        {
            get
            {
                // A new list is built on each read: the module's own ports come first, then the
                // ports of every function card slot. Either part is skipped when it is null.
                var allPhysicalPortList = new List<PhysicalPortBase>();
                if (_physicalPortList != null)
                {
                    allPhysicalPortList.AddRange(_physicalPortList);
                }

                var functionCardPhysicalPortList = FunctionCardPhysicalPortList;
                if (functionCardPhysicalPortList != null)
                {
                    allPhysicalPortList.AddRange(functionCardPhysicalPortList);
                }

                return allPhysicalPortList;
            }
        }

        /// <summary>
        /// Only the DDF-declared ports; function card ports are not included here.
        /// </summary>
        public override IEnumerable<PhysicalPortBase> PhysicalPortList => _physicalPortList;

        /// <summary>
        /// Holds the DDF versions, the selected DdfInfo and the parameter values that the rest of
        /// the class reads.
        /// </summary>
        protected ParameterDataCreator _parameterDataCreator { get; private set; }

        /// <summary>
        /// Selects the DdfInfo.UserDefine.ModeList entry that GetModeInformation and the
        /// constructors use.
        /// </summary>
        protected ModuleMode _moduleMode { get; set; }

        protected FunctionCardBox _functionCardBox { get; set; }

        /// <summary>
        /// The role flags are set in the constructors and read by mode selection, the data exchange
        /// defaults and the function card removal rule.
        /// </summary>
        protected bool IsMainModule { get; set; }

        protected bool IsGroupMaster { get; set; }

        /// <summary>
        /// Host series passed to InitializeModuleMode to choose which mode rules apply.
        /// </summary>
        protected RoughProductSeries HostDevice { get; set; }

        /// <summary>
        /// Import physics port from function card.
        /// </summary>
        /// <value>
        /// Physical ports in function card.
        /// </value>
        protected IEnumerable<PhysicalPortBase> FunctionCardPhysicalPortList
        {
            get
            {
                // The result list is allocated up front but discarded when the box or its slot
                // list is missing. In that case the property returns null rather than an empty
                // list, which is why AllPhysicalPortList checks for null.
                var physicalPortList = new List<PhysicalPortBase>();
                if (FunctionCardBox == null)
                {
                    return null;
                }

                if (FunctionCardBox.FunctionCardSlotList == null)
                {
                    return null;
                }

                foreach (var x in FunctionCardBox.FunctionCardSlotList)
                {
                    physicalPortList.AddRange(x.PhysicsPortList);
                }

                return physicalPortList;
            }
        }

        /// <summary>
        /// Clone hardware settings except TAG.
        /// </summary>
        /// <returns></returns>
        public override HardwareConfiguration Clone()
        {
            HardwareConfigurationImp hardwareConfiguration = null;
            // GetConstructor finds only public instance constructors declared on the queried type,
            // because constructors are not inherited. A subclass is cloned through its own copy
            // constructor when it declares one taking its own type; otherwise the lookup tries one
            // taking HardwareConfigurationImp on the same runtime type.
            var type = GetType();

            //find the copy constructor
            var constructor = type.GetConstructor(new[] { type });
            if (constructor == null)
            {
                constructor = type.GetConstructor(new[] { typeof(HardwareConfigurationImp) });
            }

            // If the runtime type declares neither constructor, the base copy constructor is used
            // and the clone is a plain HardwareConfigurationImp rather than the subclass type.
            if (constructor == null)
            {
                hardwareConfiguration = new HardwareConfigurationImp(this);
            }
            else
            {
                //or call it
                hardwareConfiguration = (HardwareConfigurationImp)constructor.Invoke(new object[] { this });
            }

            return hardwareConfiguration;
        }

        /// <summary>
        /// 模組附加限制檢查
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public override bool CanAppendModule(ModuleBase moduleBase, AppendDirection direction)
        {
            // The base class places no restriction on neighbouring modules in any direction.
            return true;
        }

        /// <summary>
        /// Change DDF version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public override bool ChangeDdfVersion(string version)
        {
            // The creator performs the version switch. Afterwards the CurrentDdfVersion change is
            // announced and subscriptions are applied again, so the parameter values the creator
            // now hands out get the handler. Ports, function cards and the normal exchange lists
            // are not rebuilt here.
            var result = _parameterDataCreator.ChangeDdfVersion(version);
            OnPropertyChanged("CurrentDdfVersion");
            SubscribePropertyChangedEvent();
            return result;
        }

        /// <summary>
        /// Same sequence as ChangeDdfVersion, with the creator choosing the version from
        /// targetVersion.
        /// </summary>
        public override bool ChangeToMostCompatibleDdfVersion(string targetVersion)
        {
            var result = _parameterDataCreator.ChangeToMostCompatibleDdfVersion(targetVersion);
            OnPropertyChanged("CurrentDdfVersion");
            SubscribePropertyChangedEvent();
            return result;
        }

        /// <summary>
        /// Same sequence as ChangeDdfVersion; selectLower is only forwarded to the creator.
        /// </summary>
        public override bool ChangeToClosetDdfVersion(string targetVersion, bool selectLower)
        {
            var result = _parameterDataCreator.ChangeToClosetDdfVersion(targetVersion, selectLower);
            OnPropertyChanged("CurrentDdfVersion");
            SubscribePropertyChangedEvent();
            return result;
        }

        /// <summary>
        /// Same sequence as ChangeDdfVersion, with no target given.
        /// </summary>
        public override bool ChangeToLatestDdfVersion()
        {
            var result = _parameterDataCreator.ChangeToLatestDdfVersion();
            OnPropertyChanged("CurrentDdfVersion");
            SubscribePropertyChangedEvent();
            return result;
        }

        public override IReadOnlyList<IPhysicalPort> GetPhysicalPorts()
        {
            // Returns the DDF port descriptions, not the PhysicalPortBase objects built from them,
            // and expects the current mode entry to exist.
            return GetModeInformation().PhysicalPortList;
        }

        /// <summary>
        /// The base class sets no limit on the module count.
        /// </summary>
        public override int GetMaxSupportModuleCount()
        {
            return int.MaxValue;
        }

        public override IEnumerable<ProtocolType> GetSupportProtocolListByPortId(int portId)
        {
            // An unknown port id gives an empty list rather than null, so callers can enumerate
            // the result directly.
            var physicalPort = GetModeInformation().PhysicalPortList.FirstOrDefault(x => x.Id == portId);
            if (physicalPort == null)
            {
                return new List<ProtocolType>();
            }

            return physicalPort.SupportProtocolList.Select(x => x.ProtocolType);
        }

        /// <summary>
        /// Reload DDF, but do not reload parameter value.
        /// Function card will be kept.
        /// </summary>
        public override void Reload()
        {
            // An unknown DDF shows up either as a blank Name or as a product code with no known
            // device id. Both cases throw NotSupportedException before the creator is touched.
            if (string.IsNullOrWhiteSpace(Name)) // Unknown DDF
            {
                throw new NotSupportedException();
            }

            // The product code is taken from the DDF entry whose FWVer equals the current version,
            // and DiaReader maps it to the device id used for reloading.
            var result = DiaReader.GetDiaDeviceIdByProdCode(DdfInfoList.FirstOrDefault(x => x.Basic.FWVer.Equals(this.CurrentDdfVersion)).Basic.Device.ProdCode);
            if (result.Result == false) // Unknown DDF
            {
                throw new NotSupportedException();
            }

            var deviceId = result.ReturnValue;
            // The role flags pass through unchanged. Ports, normal exchange lists and parameter
            // subscriptions are not rebuilt, and only the version change is announced.
            this._parameterDataCreator.ReloadDdf(deviceId, this.IsMainModule, this.IsGroupMaster);
            this.OnPropertyChanged("CurrentDdfVersion");
        }

        public override MyResult<IDeviceRange> GetDdfInfoDeviceRange()
        {
            var mode = DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode.Equals(this._moduleMode));
            // When the DDF lacks an entry for the current mode, the result is a Failure without a
            // value.
            return mode != null ? MyResult<IDeviceRange>.OK(mode.DeviceRange) : MyResult<IDeviceRange>.Failure();
        }

        public override void InitializeNormalExchangeFromDdf()
        {
            // Both lists are replaced rather than cleared, and each item is built from its DDF
            // definition, so any tag data on the previous items leaves the lists with them. The
            // public properties are then pointed at these same instances.
            _normalExchangeInputList = new List<NormalExchangeItem>();
            var mode = GetModeInformation();
            foreach (var item in mode.NormalExchangeIuputList)
            {
                _normalExchangeInputList.Add(new NormalExchangeItem(item));
            }

            _normalExchangeOutputList = new List<NormalExchangeItem>();
            foreach (var item in mode.NormalExchangeOutputList)
            {
                _normalExchangeOutputList.Add(new NormalExchangeItem(item));
            }

            NormalExchangeInputList = _normalExchangeInputList;
            NormalExchangeOutputList = _normalExchangeOutputList;
        }

        /// <summary>
        /// Merges a changed DDF into the existing lists by ItemId and keeps the existing item
        /// objects instead of rebuilding them. Example: current ids {1,2,3} and DDF ids {2,3,4}: 4
        /// is added, 1 is removed, and 2, 3 and 4 are reset from the DDF, giving {2,3,4}.
        /// InitializeNormalExchangeFromDdf must have run first, so that the private lists exist and
        /// match the public ones.
        /// </summary>
        public override void UpdateNormalExchangeFromDdf()
        {
            //Initialize the Register map from ddf
            //add new item from ddf to input list
            var mode = GetModeInformation();
            foreach (var item in mode.NormalExchangeIuputList)
            {
                if (NormalExchangeInputList.FirstOrDefault(x => x.ItemId == item.ItemId) == null)
                {
                    _normalExchangeInputList.Add(new NormalExchangeItem(item));
                }
            }

            //add new item from ddf to output list
            foreach (var item in mode.NormalExchangeOutputList)
            {
                if (NormalExchangeOutputList.FirstOrDefault(x => x.ItemId == item.ItemId) == null)
                {
                    _normalExchangeOutputList.Add(new NormalExchangeItem(item));
                }
            }

            //update or delete item from input list
            foreach (var oldItem in NormalExchangeInputList.ToList())
            {
                // The loop walks a ToList snapshot because items are removed from the same list
                // inside it, and changing a List during foreach throws InvalidOperationException.
                var item = mode.NormalExchangeIuputList.FirstOrDefault(x => x.ItemId == oldItem.ItemId);
                if (item != null)
                {
                    // Items added in the first phase match here as well and are reset from the
                    // same definition they were created from.
                    oldItem.ResetItem(item);
                    continue;
                }

                _normalExchangeInputList.Remove(oldItem);
            }

            //update or delete item from output list
            foreach (var oldItem in NormalExchangeOutputList.ToList())
            {
                var item = mode.NormalExchangeOutputList.FirstOrDefault(x => x.ItemId == oldItem.ItemId);
                if (item != null)
                {
                    oldItem.ResetItem(item);
                    continue;
                }

                _normalExchangeOutputList.Remove(oldItem);
            }
        }

        protected IMode GetModeInformation()
        {
            // Returns null when the DDF has no entry for _moduleMode. Callers in this class
            // dereference the result directly and so rely on a matching mode existing.
            return DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode.Equals(this._moduleMode));
        }

        protected void InitializeFunctionCard()
        {
            // The box always starts as None for the current mode. It is switched to Mode1 only
            // when at least one DDF port lists function cards.
            _functionCardBox = new FunctionCardBox(FunctionCardBoxType.None, _moduleMode, DdfInfo);

            if (GetModeInformation().PhysicalPortList.Where(x => x.FunctionCardList.Any()).Any() == false)
            {
                return;
            }

            // Any failure while applying Mode1 is replaced by a generic Exception whose message
            // asks for a default box setting in the DDF. The original exception is not attached.
            try
            {
                _functionCardBox.ChangeBoxType(FunctionCardBoxType.Mode1);
            }
            catch
            {
                throw new Exception("DDF need a default function card box setting if it supports function card box!");
            }
        }

        protected string GetFunctionCardNoByFunctionCardSlotType(FunctionCardSlotType slotType)
        {
            // The slot type's numeric value is formatted as uppercase hex without padding and
            // prefixed with 0x; for example, a value of 26 gives "0x1A". ModuleID must equal that
            // text exactly, because string Equals here is ordinal and case-sensitive.
            string functionCardId = "0x" + ((int)slotType).ToString("X");
            var functionCard = GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(y => y.ModuleID.Equals(functionCardId));
            if (functionCard != null)
            {
                // A found card number is returned in hex without a prefix, while the not-found
                // result is the literal "0x0000".
                return functionCard.CardNo.ToString("X");
            }

            return "0x0000";
        }

        protected bool GetParameterRangeLimit(int paramN, out int min, out int max)
        {
            try
            {
                // Min and Max are hex strings in the DDF. A missing parameter or a conversion
                // error sets both outputs to 0 and returns false.
                var parameter = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id.Equals(paramN));
                if (parameter != null)
                {
                    min = parameter.Min.ConvertHexStringToInt32();
                    max = parameter.Max.ConvertHexStringToInt32();
                    return true;
                }

                min = default(int);
                max = default(int);
                return false;
            }
            catch
            {
                min = default(int);
                max = default(int);
                return false;
            }
        }

        /// <summary>
        /// Every slot change made through AddFunctionCardSlot, RemoveFunctionCardSlot and
        /// ChangeBoxType ends here. The base version changes nothing and returns false.
        /// </summary>
        protected virtual bool FunctionCardSlotChangedEvent(int? functionCardPortId, FunctionCardSlotType slotType)
        {
            return false;
        }

        protected bool IsMatchCondition(IAssocPar assocPar, IDdfParameterValue ddfParameterValue)
        {
            // The compared value is either the bit field selected by SrcBitNo or the whole
            // parameter value, both read as hex.
            int value = 0;
            if (assocPar.SrcBitNo.HasValue)
            {
                value = ddfParameterValue.GetSetNValue((int)assocPar.SrcBitNo.Value).ConvertHexStringToInt32();
            }
            else
            {
                value = ddfParameterValue.Value.ConvertHexStringToInt32();
            }

            // The Between bounds are inclusive, and NotBetween is their exact complement. For
            // example, with SrcValue1 2 and SrcValue2 5, value 5 matches Etween but not
            // NotBetween, and value 6 does the reverse. The single-value conditions use only
            // SrcValue1, and an unlisted condition throws NotImplementedException.
            switch (assocPar.Condition)
            {
                case Condition.Etween:
                    return value >= assocPar.SrcValue1 && value <= assocPar.SrcValue2;

                case Condition.NotBetween:
                    return value < assocPar.SrcValue1 || value > assocPar.SrcValue2;

                case Condition.EQ:
                    return value == assocPar.SrcValue1;

                case Condition.NE:
                    return value != assocPar.SrcValue1;

                case Condition.GT:
                    return value > assocPar.SrcValue1;

                case Condition.LT:
                    return value < assocPar.SrcValue1;

                case Condition.GE:
                    return value >= assocPar.SrcValue1;

                case Condition.LE:
                    return value <= assocPar.SrcValue1;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Receives PropertyChanged from the parameters chosen by
        /// IsRequiredToSubscribePropertyChangedEvent; the base body is empty.
        /// </summary>
        protected virtual void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected void SubscribePropertyChangedEvent()
        {
            // A selected parameter value must implement INotifyPropertyChanged, or the cast
            // throws. The base selector returns false for every parameter, so nothing is
            // subscribed unless a subclass overrides it.
            foreach (var parameter in DdfParameterValueList)
            {
                if (IsRequiredToSubscribePropertyChangedEvent(parameter))
                {
                    ((INotifyPropertyChanged)parameter).PropertyChanged += DdfParameterValue_PropertyChanged;
                }
            }
        }

        protected virtual bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {

            return false;
        }

        /// <summary>
        /// Builds the display address and IEC-style data type of an input item from
        /// DeviceRange.Input. Example with StartValue 100 and WordBegin 2: Bit with Length 16 gives
        /// 102.0 to 102.15, so the type becomes ARRAY [16] OF the unit and the address is the Bit
        /// display name followed by 102.0. Word with Length 1 gives 102 for both ends and a plain
        /// unit type.
        /// </summary>
        private void GetInputDeviceAddress(NormalExchangeItem item, out string address, out string dataUnit)
        {
            var startAddress = string.Empty;
            var endAddress = string.Empty;
            switch (this.DeviceRange.Input.DataType)
            {
                case DataType.Bit:
                    startAddress = (this.DeviceRange.Input.StartValue + (int)item.WordBegin) + ".0";
                    endAddress = (this.DeviceRange.Input.StartValue + (int)item.WordBegin) + "." + (item.Length - 1);
                    break;

                case DataType.Word:
                    startAddress = (this.DeviceRange.Input.StartValue + (int)item.WordBegin).ToString();
                    endAddress = (this.DeviceRange.Input.StartValue + (int)item.WordBegin + item.Length - 1).ToString();
                    break;
            }

            // Any other data type leaves both ends empty. They then compare equal, so the item
            // gets the plain unit type and an address made of the display name alone.
            if (startAddress == endAddress)
            {
                dataUnit = item.DataUnit.GetISPAttribute();
            }
            else
            {
                dataUnit = $"ARRAY [{item.Length}] OF {item.DataUnit.GetISPAttribute()}";
            }

            address = this.DeviceRange.Input.DataType.GetDisplayName() + startAddress;
        }

        /// <summary>
        /// Same scheme as GetInputDeviceAddress, applied to DeviceRange.Output, with Coil taking
        /// the bit-style case. For example, Word with StartValue 200, WordBegin 0 and Length 3
        /// gives ends 200 and 202 and the type ARRAY [3] OF the unit.
        /// </summary>
        private void GetOutputDeviceAddress(NormalExchangeItem item, out string address, out string dataUnit)
        {
            var startAddress = string.Empty;
            var endAddress = string.Empty;
            switch (this.DeviceRange.Output.DataType)
            {
                case DataType.Coil:
                    startAddress = (this.DeviceRange.Output.StartValue + (int)item.WordBegin) + ".0";
                    endAddress = (this.DeviceRange.Output.StartValue + (int)item.WordBegin) + "." + (item.Length - 1);
                    break;

                case DataType.Word:
                    startAddress = (this.DeviceRange.Output.StartValue + (int)item.WordBegin).ToString();
                    endAddress = (this.DeviceRange.Output.StartValue + (int)item.WordBegin + item.Length - 1).ToString();
                    break;
            }

            if (startAddress == endAddress)
            {
                dataUnit = item.DataUnit.GetISPAttribute();
            }
            else
            {
                dataUnit = $"ARRAY [{item.Length}] OF {item.DataUnit.GetISPAttribute()}";
            }

            address = this.DeviceRange.Output.DataType.GetDisplayName() + startAddress;
        }

        private void InitializeDataExchange()
        {
            // Builds one table per data exchange declared on each DDF port, in port order. The DDF
            // id is cast to int and becomes the table Id that ReplaceDataExchangeTable,
            // AddDataExchangeInfo and the name lookup search by.
            List<IDdfDataExchange> ddfDataExchangeList = new List<IDdfDataExchange>();
            foreach (var physicalPort in GetPhysicalPorts())
            {
                foreach (var dataExchange in physicalPort.DataExchangeList)
                {
                    var ddfDataExchange = new DdfDataExchange((int)dataExchange.Id, dataExchange);
                    ddfDataExchangeList.Add(ddfDataExchange);
                }
            }

            _ddfDataExchangeList = ddfDataExchangeList;
        }

        private void InitializeModuleMode(bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
        {
            // The mode depends on the host series and on whether this is the main module, a group
            // master, a rack master or a slave, checked in that order. A host series without rules
            // of its own takes those of IA1X4X.
            switch (hostDevice)
            {
                default:
                case RoughProductSeries.IA1X4X:
                    if (isMainModule)
                    {
                        // In these rules a main module whose Name equals DiaReader.As00ScmFEN02
                        // gets FlagEthernetNetworkIndex; the AS100 rules below have no such case.
                        if (Name == DiaReader.As00ScmFEN02)
                        {
                            _moduleMode = ModuleMode.FlagEthernetNetworkIndex;
                        }
                        else
                        {
                            _moduleMode = ModuleMode.Master;
                        }

                        return;
                    }

                    if (isGroupMaster)
                    {
                        _moduleMode = ModuleMode.PdpGroupMaster;
                        return;
                    }

                    // DetailModuleType reads DdfInfo, so the creator must exist before this runs.
                    if (this.DetailModuleType == DetailModuleType.RackMaster)
                    {
                        _moduleMode = ModuleMode.CCLinkRackMaster;
                        return;
                    }

                    _moduleMode = ModuleMode.Slave;
                    return;

                case RoughProductSeries.AS100:
                    if (isMainModule)
                    {
                        _moduleMode = ModuleMode.Master;
                        return;
                    }

                    if (isGroupMaster)
                    {
                        _moduleMode = ModuleMode.PdpGroupMaster;
                        return;
                    }

                    if (this.DetailModuleType == DetailModuleType.RackMaster)
                    {
                        _moduleMode = ModuleMode.CCLinkRackMaster;
                        return;
                    }

                    _moduleMode = ModuleMode.Slave;
                    return;
            }
        }

        private void InitializePhyciscPortList()
        {
            // Each DDF port becomes a port object of its interface type with the same Id.
            // Interface types not listed in the switch produce no entry, so _physicalPortList can
            // be shorter than the DDF port list.
            _physicalPortList = new List<PhysicalPortBase>();
            foreach (var physicPort in GetModeInformation().PhysicalPortList)
            {
                switch (physicPort.Type)
                {
                    case InterfaceType.CAN:
                        _physicalPortList.Add(new PortCAN() { Id = physicPort.Id });
                        break;

                    case InterfaceType.ETH:
                        _physicalPortList.Add(new PortEthernet(PortConnectionType.RS485) { Id = physicPort.Id });
                        break;

                    case InterfaceType.MII:
                        _physicalPortList.Add(new PortMII() { Id = physicPort.Id });
                        break;

                    case InterfaceType.COM:
                        _physicalPortList.Add(new PortCOM() { Id = physicPort.Id });
                        break;

                    case InterfaceType.USB:
                        _physicalPortList.Add(new PortUSB() { Id = physicPort.Id });
                        break;

                    case InterfaceType.IOLink:
                        _physicalPortList.Add(new PortIOLink() { Id = physicPort.Id });
                        break;
                }
            }
        }

        private List<FunctionCardSlotType> GetFunctionCardSlotTypeList(IReadOnlyList<IFunctionCard> functionCardList)
        {
            var result = new List<FunctionCardSlotType>();
            foreach (var functionCard in functionCardList)
            {
                // ModuleID is parsed as hex and cast straight to FunctionCardSlotType. C# enum
                // casts accept values that have no named member, so unknown ids pass through
                // unchanged.
                var fcSlotType = (FunctionCardSlotType)functionCard.ModuleID.ConvertHexStringToInt32();
                result.Add(fcSlotType);
            }

            return result;
        }
        #region IAppearanceImage

        /// <summary>
        /// 取得模塊元件影像
        /// </summary>
        /// <returns></returns>
        public Image Image
        {
            get
            {
                // A placeholder image is used when there is no DDF data or the DDF has no network
                // icon.
                if (DdfInfo == null)
                {
                    return Resources.unknown_30x65;
                }

                Image imge;
                if (DdfInfo.Basic.NetworkIcon != null)
                {
                    imge = DdfInfo.Basic.NetworkIcon;
                }
                else
                {
                    imge = Resources.unknown_30x65;
                }

                // In the ErrorDisable and ErrorReplaceModule states, the icon is drawn through
                // TransparentImage, which is why ModuleState changes raise ImageModeChangeNotify.
                if (_moduleState == ModuleState.ErrorDisable || _moduleState == ModuleState.ErrorReplaceModule)
                {
                    imge = new Bitmap(imge).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
                }

                // A new Bitmap is returned on every read, so the caller owns it and must dispose
                // it, as the using block in GetModuleDiagramImage does.
                return new Bitmap(imge);
            }
        }

        /// <summary>
        /// Base modules report empty rectangles for the extension I/O, function card slot and
        /// run/stop parts.
        /// </summary>
        public virtual RectangleF GetExtensionIOImagePostition()
        {
            return default(RectangleF);
        }

        public virtual RectangleF GetFunctionCardSlotImagePostition(int? functionCardPhysicalPortId)
        {
            return default(RectangleF);
        }

        public virtual RectangleF GetErrorLight()
        {
            // The offsets are fractions of the diagram rectangle; for example, a 30 by 60 diagram
            // puts the light at X 18, Y 6. Width and height stay 0.
            var moduleDiagramImageRect = this.GetModuleDiagramImage();
            return new RectangleF()
            {
                X = 0.6f * moduleDiagramImageRect.Width,
                Y = 0.1f * moduleDiagramImageRect.Height
            };
        }

        public virtual RectangleF GetRunStopLight()
        {
            return default(RectangleF);
        }

        public RectangleF GetErrorIcon()
        {
            // For example, a 30 by 60 diagram gives X = 15 - 6 = 9 and Y = 45 - 5 = 40; only the
            // position is set.
            var moduleDiagramImageRect = this.GetModuleDiagramImage();
            return new RectangleF()
            {
                X = 0.5f * moduleDiagramImageRect.Width - 6,
                Y = 0.75f * moduleDiagramImageRect.Height - 5
            };
        }

        public RectangleF GetModuleLabel()
        {
            // A fixed strip 50 units wide placed 30 units above the module, independent of the
            // image.
            return new RectangleF() { X = 0, Y = -1 * 30, Width = 50, Height = 1 };
        }

        public RectangleF GetModuleDiagramImage()
        {
            // The image is loaded and disposed on each call just to read its size. Height is the
            // module height less the padding on both sides, and width scales the image to that
            // height while keeping its aspect ratio. The position fields stay 0.
            using (var image = this.Image)
            {
                return new RectangleF
                {
                    Height = AppearanceDefine.MODULE_HEIGHT - 2 * AppearanceDefine.PADDING_SIZE,
                    Width = (image.Width * (AppearanceDefine.MODULE_HEIGHT - 2 * AppearanceDefine.PADDING_SIZE) / image.Height),
                };
            }
        }

        public RectangleF GetModuleDisableIcon()
        {
            // Centred horizontally less 5, and placed 3 units below the diagram; for example, a 30
            // by 60 diagram gives X 10, Y 63.
            var moduleDiagramImageRect = this.GetModuleDiagramImage();
            return new RectangleF()
            {
                X = moduleDiagramImageRect.Width / 2 - 5,
                Y = moduleDiagramImageRect.Height + 3
            };
        }
        #endregion

        /// <summary>
        /// Both constructors create these holders, so they are set after construction unless
        /// replaced through the setters.
        /// </summary>
        public MyEventHandlerTWithoutGlobalSuspend<int> ChangeGroupCountEventNotify { get; set; }

        public MyEventHandler ImageModeChangeNotify { get; set; }

        public MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket> ChangeRedundancyEventNotify { get; set; }

        /// <summary>
        /// 訂閱Box變換事件
        /// </summary>
        /// <param name="observer">訂閱者/param>
        /// <param name="notifyFunction">通知行為</param>
        /// <returns>成功訂閱</returns>
        public bool SubscribeSlotChangedNotify(object observer, Action<SlotChangedEventArgs> notifyFunction)
        {
            // Subscriptions are stored on the function card box. This class assigns the box only
            // in InitializeFunctionCard, so box type changes made later keep them.
            return this._functionCardBox.SlotChangedNotify.Subscribe(observer, notifyFunction);
        }

        /// <summary>
        /// 解除訂閱Box變換事件
        /// </summary>
        /// <param name="observer">訂閱者</param>
        /// <param name="notifyFunction">通知行為</param>
        public void UnsubscribeSlotChangedNotify(object observer, Action<SlotChangedEventArgs> notifyFunction)
        {
            this._functionCardBox.SlotChangedNotify.Unsubscribe(observer, notifyFunction);
        }

        #region IHwProductInfo

        /// <summary>
        /// Get the detail module type.
        /// </summary>
        public DetailModuleType DetailModuleType => DdfInfo.Product.ProductInformation.ProdFuncName;

        /// <summary>
        /// Get device type.
        /// </summary>
        public DeviceType DeviceType => DdfInfo.Product.ProductInformation.ProdSeries;

        /// <summary>
        /// Get module version information.
        /// </summary>
        public ModuleVersionInfo ModuleVersionInfo { get; private set; }

        /// <summary>
        /// 模組 Comment 資訊
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 模組 Enabled 資訊
        /// </summary>
        public bool? Enabled
        {
            // Returns null when no DDF matches the current version or the module type is Unknown
            // or RackMaster; otherwise it returns the stored value.
            get
            {
                var ddfInfo = this.DdfInfoList.FirstOrDefault(x => x.Basic.FWVer.Equals(this.CurrentDdfVersion));
                if (ddfInfo == null)
                {
                    return default(bool?);
                }

                if (ddfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.Unknown ||
                    ddfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.RackMaster)
                {
                    return default(bool?);
                }

                return _enabled;
            }

            set
            {
                // The setter stores the value and raises Enabled even when nothing changed, and it
                // accepts a value even while the getter would report null.
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// 模組型號名稱
        /// </summary>
        public string Name => DdfInfoList.FirstOrDefault(x => x.Basic.FWVer.Equals(this.CurrentDdfVersion)).Product.ProductInformation.ProdType;

        /// <summary>
        /// Defaults to true, so a module counts as enabled until it is set otherwise.
        /// </summary>
        private bool? _enabled = true;
        #endregion

        /// <summary>
        /// This function gets supports that if use ParameterMapping to change default value. 
        /// </summary>
        public virtual bool SupportModuleParamMapping => false;

        /// <summary>
        /// Get module label name row in "Station Number" column on HW-Configuration.
        /// </summary>
        /// <returns></returns>
        public string GetModuleLabelName()
        {
            // The label parameter number comes from the DDF. When that number is -1, or no
            // parameter carries it, the label is empty.
            var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => (long)x.Param_N == GetPLCLabelParamN());
            if (ddfParameterValue == null)
            {
                return string.Empty;
            }

            return ddfParameterValue.GetValue();
        }

        /// <summary>
        /// Get module type name row in "Module Type" column on HW-Configuration.
        /// </summary>
        /// <returns></returns>
        public virtual string GetModuleTypeName()
        {
            // Shows the display name of the DDF function type; subclasses can override this to
            // show another name.
            return DetailModuleType.GetDisplayName();
        }

        #region IRegister

        /// <summary>
        /// Get or set the device range.
        /// </summary>
        /// <value>
        /// Device range.
        /// </value>
        public DeviceRange DeviceRange { get; set; }

        /// <summary>
        /// Get or set input local device list
        /// </summary>
        public IEnumerable<NormalExchangeItem> NormalExchangeInputList { get; set; }

        /// <summary>
        /// Get or set output local device list
        /// </summary>
        public IEnumerable<NormalExchangeItem> NormalExchangeOutputList { get; set; }

        /// <summary>
        /// Get or set text only input local device list
        /// </summary>
        public IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeInputTextOnlyList { get; set; }

        /// <summary>
        /// Get or set text only output local device list
        /// </summary>
        public IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeOutputTextOnlyList { get; set; }

        /// <summary>
        /// Get this flag determine that how calculate input/output bit address length.
        /// true: |(end address *16 + 16) - (start address* 16 + 16)| + 1, ex: startAddress="0.15"(one word), endAddress="0.0"(one word), length="32"(2 word * 16 bits)
        /// false: |(end address - start address| + 1, ex: startAddress="0.15"(one word), endAddress="0.0"(one word), length="2"(2 word)
        /// </summary>
        public virtual bool UseIecRepresentation => false;

        /// <summary>
        /// Update input item according to ddf change.
        /// </summary>
        public void UpdateInputNormalExchange()
        {
        }

        /// <summary>
        /// Update output item according to ddf change.
        /// </summary>
        public void UpdateOutputNormalExchange()
        {
        }

        #endregion

        #region IParameterBehavior
        /// <summary>
        /// Get the parameter list.
        /// </summary>
        /// <returns>Protocol's parameter list.</returns>
        public IEnumerable<IDdfParameterValue> DdfParameterValueList => this._parameterDataCreator.GetDdfParameterValuesList();

        /// <summary>
        /// Get row number of [PLC Label and its related param"] from the ddf parameter.
        /// </summary>
        /// <returns>Id of PLC Label and its related param.</returns>
        public int GetPLCLabelParamN()
        {
            // A missing level on the ParamComm.Display.Label path gives -1. A present label must
            // parse as a decimal integer, or int.Parse throws.
            if (this.DdfInfo.UserDefine.ParamComm == null)
            {
                return -1; // default value
            }

            if (this.DdfInfo.UserDefine.ParamComm.Display == null)
            {
                return -1; // default value
            }

            if (this.DdfInfo.UserDefine.ParamComm.Display.Label == null)
            {
                return -1; // default value
            }

            return int.Parse(this.DdfInfo.UserDefine.ParamComm.Display.Label);
        }

        /// <summary>
        /// Get Id of COM1 station on HARDWARE-CONFIG.
        /// Function will based on Id sequence of COM in DDF to determine COM1 station Id, NOT based on ComId.
        /// </summary>
        /// <returns>Id of COM1 station on HARDWARE CONFIG page.</returns>
        public int GetCOM1StationParamN()
        {
            // Only the first ComList entry counts as COM1. If its StationNum is empty, the method
            // returns -1 without looking at later entries. Example: entries with StationNum "" and
            // "12" give -1 for COM1 and 12 for COM2.
            if (this.DdfInfo.UserDefine.ParamComm.ComList == null)
            {
                return -1;
            }

            if (this.DdfInfo.UserDefine.ParamComm.ComList.Count() > 0)
            {
                var nCount = 0;
                foreach (var com in this.DdfInfo.UserDefine.ParamComm.ComList)
                {
                    if (nCount == 0 && !string.IsNullOrEmpty(com.StationNum))
                    {
                        return int.Parse(com.StationNum);
                    }

                    nCount++;
                }
            }

            return -1;
        }

        /// <summary>
        /// Get Id of COM2 station on HARDWARE-CONFIG.
        /// Function will based on Id sequence of COM in DDF to determine COM2 station Id, NOT based on ComId.
        /// </summary>
        /// <returns>Id of COM2 station on HARDWARE CONFIG page.</returns>
        public int GetCOM2StationParamN()
        {
            // Mirror of GetCOM1StationParamN that uses only the second entry, so a list with a
            // single entry yields -1.
            if (this.DdfInfo.UserDefine.ParamComm.ComList == null)
            {
                return -1;
            }

            if (this.DdfInfo.UserDefine.ParamComm.ComList.Count() > 0)
            {
                var nCount = 0;
                foreach (var com in this.DdfInfo.UserDefine.ParamComm.ComList)
                {
                    if (nCount == 1 && !string.IsNullOrEmpty(com.StationNum))
                    {
                        return int.Parse(com.StationNum);
                    }

                    nCount++;
                }
            }

            return -1;
        }

        /// <summary>
        /// Set parameter from protocol's upload func
        /// </summary>
        /// <param name="action">which function calls this function</param>
        /// <param name="configData">protocol's parameter value</param>
        /// <returns>result of setting protocol parameter</returns>
        public MyResult SetModuleParameter(CommunicationAction action, List<ushort> configData)
        {
            // Applies one parameter's hex text through the DdfParameterValue communication setter,
            // using the swap rule of IsParameterValueNeedWordSwapOnCommunication. The parameter
            // must be a DdfParameterValue for the call to reach a setter.
            bool SetParameterValue(IDdfParameterValue ddfParameter, string value)
            {
                var byteSwap =
                    IsParameterValueNeedWordSwapOnCommunication(
                        ddfParameter); // It's a bad solution. Should remove the intent of "protocol partition" from viewmodule
                var result =
                    (ddfParameter as DdfParameterValue)
                    .SetCommunicationValue(value,
                                           byteSwap); // This is so tight couple. should be a different design.
                return result;
            }

            // offset counts the words of configData already consumed. It advances only for
            // parameters found in DdfParameterValueList, so ParamRW numbers missing from that list
            // take no space in the buffer.
            uint offset = 0;

            //Set all values of Ddf read write list to PLC
            //The offset is added by the parameter length.
            foreach (var paramNo in GetParamRwList())
            {
                var target = DdfParameterValueList.FirstOrDefault(x => x.Param_N.Equals(paramNo));
                if (target != null)
                {
                    // A buffer shorter than the DDF sizes returns Failure, but the parameters
                    // before this one have already been set. Example: sizes 1 and 2 need 3 words;
                    // with [0x0001, 0x1234] the first parameter gets 0001 and the second one
                    // fails.
                    if (configData.Count < offset + target.Size)
                    {
                        Log.Write(Level.Verbose,
                                  "size of parameters obtained from upload/scan is less than the size written in DDF");
                        return MyResult.Failure();
                    }

                    // The words are joined as four-digit uppercase hex, so 0x1234 and 0xABCD
                    // become 1234ABCD, and the whole text goes to the parameter in one call.
                    var upperBytes = configData.GetRange((int)offset, (int)target.Size);
                    var value      = string.Empty;
                    foreach (var v in upperBytes)
                    {
                        value += v.ToString("X4");
                    }

                    SetParameterValue(target, value);
                    offset += target.Size;
                }
            }

            // The per-parameter results from SetParameterValue are not inspected; reaching the end
            // returns a new MyResult.
            return new MyResult();
        }

        /// <summary>
        /// Get the whole parameter setting.
        /// </summary>
        /// <returns>parameter setting</returns>
        public List<ushort> GetAllParameter()
        {
            // Produces words in the same ParamRW order, and with the same swap rule, that
            // SetModuleParameter consumes. Parameters missing from the list add nothing, and every
            // value must be a DdfParameterValue or Cast throws InvalidCastException.
            var setup = new List<ushort>();
            foreach (var item in GetParamRwList())
            {
                if (DdfParameterValueList.Cast<DdfParameterValue>().Any(x => x.Param_N.Equals(item)))
                {
                    var subSetup     = DdfParameterValueList.Cast<DdfParameterValue>().FirstOrDefault(x => x.Param_N.Equals(item));
                    var byteSwap =
                        IsParameterValueNeedWordSwapOnCommunication(
                            subSetup); // It's a bad solution. Should remove the intent of "protocol partition" from viewmodule
                    var bytes =
                        subSetup.GetCommunicationValue(
                            byteSwap); // This is so tight couple. should be a different design.
                    setup.AddRange(bytes.ConvertHexStringToWords());
                }
            }

            return setup;
        }

        /// <summary>
        /// Lock Ddf unchecked parameters, so user can't edit value of these parameters.
        /// </summary>
        public bool LockParameter()
        {
            // Locks every parameter and always reports true.
            foreach (var param in this.DdfParameterValueList)
            {
                param.LockParameter();
            }

            return true;
        }

        /// <summary>
        /// Make Ddf checked parameter "Visible" and "Enabled".
        /// This function will restore "Visible" and "Enabled" status to all parameters.
        /// </summary>
        public bool RestoreParameter()
        {
            // Enabled and Visible are forced on for all parameters first. AssociationChange runs
            // afterwards, so whatever it sets on the parameters is not overwritten by the loop.
            foreach (var param in this.DdfParameterValueList)
            {
                param.Enabled = true;
                param.Visible = true;
            }

            _parameterDataCreator.AssociationChange();
            return true;
        }

        /// <summary>
        /// Set Ddf parameter value to default.
        /// This function will 
        /// 1. Restore "Sel Option" fields to 0.
        /// 2. Restore parameter value to default.
        /// </summary>
        public bool SetDefaultParameter()
        {
            // Besides getting its default value, each parameter loses its user comments and its
            // mapping information; the method always returns true.
            foreach (var param in this.DdfParameterValueList)
            {
                param.SetDefaultValue();
                param.ResetUserComments();
                param.MappingInformation = null;
            }

            return true;
        }
        #endregion

        public IReadOnlyList<IParamMenu> GetParamMenu()
        {
            return GetModeInformation().ParamMenuList;
        }

        /// <summary>
        /// Gets the group attribute supported by the module.
        /// </summary>
        public virtual List<string> GetSupportGroupAttributeList()
        {
            // Base modules accept the two reserve attributes and SUBGROUP; a subclass overrides
            // this method to offer another set.
            return new List<string>
            {
                GroupAttributeDefine.RESERVE_1,
                GroupAttributeDefine.RESERVE_2,
                GroupAttributeDefine.SUBGROUP };
        }

        /// <summary>
        /// Gets the group attribute supported by the module if it is a group master.
        /// </summary>
        public virtual List<string> GetRootSupportGroupAttributeList()
        {
            // A group master gets the same list unless this method is overridden.
            return GetSupportGroupAttributeList();
        }

        /// <summary>
        /// Gets main protocol read/write value list.
        /// </summary>
        public virtual List<uint> GetParamRwList()
        {
            // Each ParamRW entry is expanded in DDF order by SplitParamNoToList, so one entry can
            // add several numbers, and duplicates are kept. This list fixes the order and layout
            // used by SetModuleParameter and GetAllParameter.
            var writeBackParameter = new List<uint>();
            foreach (var item in DdfInfo.UserDefine.ParamRWList.Select(x => x.ParamNo))
            {
                writeBackParameter.AddRange(item.SplitParamNoToList());
            }

            return writeBackParameter;
        }

        /// <summary>
        /// Gets the value indicating whether word swapping based on the ParamRW id is required.
        /// </summary>
        /// <param name="val">The parameter value.</param>
        public virtual bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return IsParameterValueNeedWordSwapOnCommunicationForAhOrAsSeriesModule(val);
        }

        /// <summary>
        /// Gets the value indicating whether word swapping based on the ParamRW id is required for AH500, AS100 or AH series.
        /// </summary>
        /// <param name="val">The parameter value.</param>
        protected bool IsParameterValueNeedWordSwapOnCommunicationForAhOrAsSeriesModule(IDdfParameterValue val)
        {
            // True only for the 32-bit types u32, s32 and fl32 whose FieldType is 0x11 or 0x05.
            // For example, a u32 with FieldType 0x05 is swapped, while a u16, or an s32 with any
            // other field type, is not. The type names are compared case-sensitively.
            return (val.Type.Equals("u32") || val.Type.Equals("s32") || val.Type.Equals("fl32")) && ((int)val.FieldType == 0x11 || (int)val.FieldType == 0x05);
        }

        #region IDataExchangeBehavior

        /// <summary>
        /// Get DDF DataExchange.
        /// </summary>
        public IReadOnlyList<IDdfDataExchange> DdfDataExchangeList => _ddfDataExchangeList;

        /// <summary>
        /// Get module Data Exchange Menu
        /// </summary>
        /// <returns>Module Data Exchange Menu list.</returns>
        public IReadOnlyList<IDataExchangeMenu> GetDataExchangeMenu()
        {
            return GetModeInformation().DataExchangeMenuList;
        }

        /// <summary>
        /// Set Data Exchange setting.
        /// </summary>
        public virtual void SetDataExchangeTable(IEnumerable<object> dataExchangeTable)
        {
        }

        /// <summary>
        /// Replace DataExchange setting by Project Converter,or by others ways.
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="hwExInfo"></param>
        public virtual IDdfDataExchange ReplaceDataExchangeTable(int tableId, HwExInfo hwExInfo)
        {
            // Any existing table with this Id is removed before the DDF check. An Id that the DDF
            // lacks therefore leaves the module without that table and returns null.
            _ddfDataExchangeList.RemoveAll(x => x.Id == tableId);
            var physicalPort = GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == tableId));
            if (physicalPort == null) {
                Log.Write(Level.Verbose, $"data exchange table ID {tableId} does not exist in DDF (1)");
                return null;
            }
            var ddfDataExchange = new DdfDataExchange(tableId, physicalPort.DataExchangeList.FirstOrDefault(x => x.Id == tableId));
            if(ddfDataExchange == null) {
                Log.Write(Level.Verbose, $"data exchange table ID {tableId} does not exist in DDF (2)");
                return null;
            }
            // portInfo is looked up in PortList by tableId. AutoScanFirstTime is taken only for
            // Modbus ports, while the exchange mode is taken for every port.
            HwExPortInfo portInfo = hwExInfo.PortList[tableId];
            if (portInfo.ProtocolType == ProtocolType.Modbus) {
                ddfDataExchange.AutoScanFirstTime = portInfo.IsAutoScan;
            }
            ddfDataExchange.DataExchangeMode = portInfo.Mode;
            // infoID numbers the connections from 1 and advances for every block that passes the
            // filters, including blocks later dropped for missing rows. For example, blocks A, B
            // and C where B yields no rows give connections 1 and 3.
            int infoID = 1;
            foreach (var block in portInfo.BlockList) {
                // Project data drops Modbus blocks with station 0 and ModbusTCP blocks whose
                // remote IP is all zeros. Those skips do not consume a connection number.
                if (hwExInfo.IsFromParaFile == false) {
                    //  If it is from project, we could check if there is any block is not available.
                    if (portInfo.ProtocolType == ProtocolType.Modbus && block.StationAddr == 0) {
                        continue;
                    }
                    if (portInfo.ProtocolType == ProtocolType.ModbusTCP && block.RemoteIp.ToString().Equals("0.0.0.0")) {
                        continue;
                    }
                } else {
                    // If it is from parameter file, Modbus到V3還是有可能會因為timeout，
                    // 導致block多傳了一個然後把有intervaltime大於0的block覺得是DataExchange
                    if(infoID > portInfo.Count) {
                        // Parameter-file data is capped at portInfo.Count blocks; for example,
                        // Count 2 with three blocks stops before the third.
                        break;
                    }
                }
                // Synchronised read/write support first follows the read function code; a block
                // with RwEnabled then forces it on.
                var ddfExchangeInfo = new DdfDataExchangeInfo(infoID) {
                    IsEnabled = block.Enabled,
                    UpdateCycle = block.IntervalTime,
                    ConnectionTimeout = block.Timeout,
                    IsSupportReadWriteSynchronization = DdfMappingTable.IsSyncReadWriteFunctionCode(block.ReadFunctionCode),
                    SlaveAddress = block.StationAddr
                };
                ++infoID;
                var readRow = GetDataExchangeRow(block, true);
                var writeRow = GetDataExchangeRow(block, false);
                if (block.RwEnabled) {
                    ddfExchangeInfo.IsSupportReadWriteSynchronization = block.RwEnabled;
                }
                // A read row and a write row are both required. If either cannot be built, the
                // block is logged and skipped, but its connection number is already used.
                if (readRow == null || writeRow == null) {
                    Log.Write(Level.Warning, Message.LoadDataExchangeFailed);
                    continue;
                }
                if (portInfo.ProtocolType == ProtocolType.ModbusTCP) {
                    ddfExchangeInfo.IpAddress = block.RemoteIp.ToString();
                }
                ddfExchangeInfo.RemoteDeviceType = block.DeviceTypeCode;
                ddfExchangeInfo.Rows.Add(readRow);
                ddfExchangeInfo.Rows.Add(writeRow);
                // For this module type outside the group-master role, both rows are rebased onto
                // the function card on the table's port. Read rows add the card's input start
                // value, and write rows add it plus INPUT_LENGTH. Fixed offsets differ between the
                // LeftSlot1 card and any other slot.
                if (this is As00Scm && !IsGroupMaster) {
                    var functionCard = this.FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);
                    if (functionCard.PhysicalPortId == this.FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.LeftSlot1)) {
                        readRow.LocalStartAddressInteger = block.InAddress + functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                        writeRow.LocalStartAddressInteger = block.OutAddress + functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue
                            + FunctionCardDeviceRange.INPUT_LENGTH - 0x100;
                    } else {
                        readRow.LocalStartAddressInteger = block.InAddress + functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue - 0x200;
                        writeRow.LocalStartAddressInteger = block.OutAddress + functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue
                            + FunctionCardDeviceRange.INPUT_LENGTH - 0x300;
                    }
                }
                ddfDataExchange.DdfDataExchangeInfoList.Add(ddfExchangeInfo);
            }

            // The rebuilt table is appended, so it moves to the end of DdfDataExchangeList.
            _ddfDataExchangeList.Add(ddfDataExchange);
            return ddfDataExchange;
        }

        /// <summary>
        /// Clone a data exchange.
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="oldeConnectionId"></param>
        /// <param name="newConnectionId"></param>
        /// <returns></returns>
        public IDdfDataExchangeInfo CloneDdfDataExchange(int tableId, int oldeConnectionId, int newConnectionId)
        {
            // The table with tableId must exist; the table itself does the cloning between the two
            // connection ids.
            return DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == tableId).CloneDdfDataExchangeInfo(oldeConnectionId, newConnectionId);
        }

        /// <summary>
        /// Add a data exchange info to a data exchange table.
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="connectionId"></param>
        /// <returns></returns>
        public IDdfDataExchangeInfo AddDataExchangeInfo(int tableId, int connectionId)
        {
            // Fills a new row with quantity 1 and zero decimal points, and sets fixed register
            // types; the remote type depends on whether the module code is an AH5x0 one. A main
            // module uses address 0 on both sides. Any other module takes the local start from the
            // function card on the port that hosts the table: the input start for reads and the
            // output start for writes.
            void SetDataExchangeRowValueWhenCloneDownloadTable(DdfDataExchangeInfoRow row)
            {
                // NumberStyles.HexNumber accepts no 0x prefix, so ModuleCode in the DDF must hold
                // bare hex digits or ushort.Parse throws.
                ushort moduleCode = ushort.Parse(DdfInfo.UserDefine.MachineCode.ModuleCode, NumberStyles.HexNumber);
                DdfMappingTable.GetDeviceType(DeviceType, moduleCode);
                row.LocalStartAddressType = (RegisterType)18;
                row.LocalStartAddressDecimalPoint = 0;
                row.RemoteStartAddressType = MapAhSeries.IsAh5x0(moduleCode) ? (RegisterType)0 : (RegisterType)18;
                row.RemoteStartAddressDecimalPoint = 0;
                row.Quantity = 1;
                if (IsMainModule)
                {
                    row.LocalStartAddressInteger = 0;
                    row.RemoteStartAddressInteger = 0;
                    return;
                }

                var physicalPort = GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == tableId));
                var functionCardSlot = FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);
                if (row.RowType == DataExchangeInfoRowTypeOptions.Read)
                {
                    row.LocalStartAddressInteger = functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                }

                if (row.RowType == DataExchangeInfoRowTypeOptions.Write)
                {
                    row.LocalStartAddressInteger = functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                }
            }

            var ddfDataExchange = DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == tableId);

            // An unknown table gives null and adds nothing.
            if (ddfDataExchange == null)
            {
                return null;
            }

            // Defaults for a new connection: disabled, no synchronised read/write, slave 1 and an
            // AH-series remote. The steps below may change the slave, the remote type and the
            // timing.
            var ddfDataExchangeInfo = new DdfDataExchangeInfo(connectionId)
            {
                IsEnabled = false,
                IsSupportReadWriteSynchronization = false,
                SlaveAddress = 1,
                RemoteDeviceType = DeviceType.IA_AH_Series
            };

            //Slave can be different, use Last exist one slave ID
            MyResult cresult = CanDataExchangeTableSlaveIdDiffer(tableId);
            if ((!cresult.Result) && ddfDataExchange.DdfDataExchangeInfoList.Count > 0)
            {
                var tmpInfo = ddfDataExchange.DdfDataExchangeInfoList.LastOrDefault();
                if (tmpInfo != null)
                {
                    ddfDataExchangeInfo.SlaveAddress = tmpInfo.SlaveAddress;
                }
            }

            // AS300 modules choose the remote type from their module code. A code outside the
            // listed ones throws NotImplementedException before anything is added to the table.
            if (this.ProductInfo.DeviceType == DeviceType.AS300)
            {
                ushort machineCode = ushort.Parse(DdfInfo.UserDefine.MachineCode.ModuleCode, NumberStyles.HexNumber);
                switch (machineCode)
                {
                    case 0x60C3:
                    case 0x60C4:
                    case 0x60C5:
                        ddfDataExchangeInfo.RemoteDeviceType = DeviceType.IA_AS_Series;
                        break;
                    case 0xE001:
                    case 0xE003:
                    case 0xE005:
                    case 0xE007:
                        ddfDataExchangeInfo.RemoteDeviceType = (DeviceType)0;
                        break;
                    case 0xE008:
                    case 0xE00A:
                        ddfDataExchangeInfo.RemoteDeviceType = (DeviceType)17;
                        break;
                    case 0xE00F:
                        ddfDataExchangeInfo.RemoteDeviceType = (DeviceType)8;
                        break;
                    case 0xE009:
                    case 0xE00B:
                    case 0xE00C:
                    case 0xE00D:
                    case 0xE00E:
                    case 0xE010:
                    case 0xE011:
                        ddfDataExchangeInfo.RemoteDeviceType = (DeviceType)9;
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            // Modbus tables default to cycle 50 and timeout 100; other protocols default to 10 and
            // 50 and also get a default IP. When the table's ApplyToAll flag is set and it already
            // has connections, the first connection's value is copied instead. Device types not
            // listed throw before the connection is added.
            switch (ProductInfo.DeviceType)
            {
                case DeviceType.IA_AH_Series:
                case DeviceType.AS300:
                case DeviceType.Unknown_Kones_Soryo_PLC:
                    if(ddfDataExchange.ProtocolType == ProtocolType.Modbus)
                    {
                        if(ddfDataExchange.UpdateCycleApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                        {
                            ddfDataExchangeInfo.UpdateCycle = ddfDataExchange.DdfDataExchangeInfoList.First().UpdateCycle;
                        }
                        else
                        {
                            ddfDataExchangeInfo.UpdateCycle = 50;
                        }

                        if (ddfDataExchange.ConnectionTimeoutApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                        {
                            ddfDataExchangeInfo.ConnectionTimeout = ddfDataExchange.DdfDataExchangeInfoList.First().ConnectionTimeout;
                        }
                        else
                        {
                            ddfDataExchangeInfo.ConnectionTimeout = 100;
                        }
                    }
                    else
                    {
                        if (ddfDataExchange.UpdateCycleApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                        {
                            ddfDataExchangeInfo.UpdateCycle = ddfDataExchange.DdfDataExchangeInfoList.First().UpdateCycle;
                        }
                        else
                        {
                            ddfDataExchangeInfo.UpdateCycle = 10;
                        }

                        if (ddfDataExchange.ConnectionTimeoutApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                        {
                            ddfDataExchangeInfo.ConnectionTimeout = ddfDataExchange.DdfDataExchangeInfoList.First().ConnectionTimeout;
                        }
                        else
                        {
                            ddfDataExchangeInfo.ConnectionTimeout = 50;
                        }

                        ddfDataExchangeInfo.IpAddress = "192.168.1.1";
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Add device mapping table
            var firstRow = new DdfDataExchangeInfoRow
            {
                RowType = DataExchangeInfoRowTypeOptions.Read
            };
            // The read row is added before the write row, the same order ReplaceDataExchangeTable
            // uses.
            SetDataExchangeRowValueWhenCloneDownloadTable(firstRow);
            ddfDataExchangeInfo.Rows.Add(firstRow);

            var secondRow = new DdfDataExchangeInfoRow
            {
                RowType = DataExchangeInfoRowTypeOptions.Write
            };
            SetDataExchangeRowValueWhenCloneDownloadTable(secondRow);
            ddfDataExchangeInfo.Rows.Add(secondRow);

            // The connection is appended to the table and also returned so the caller can edit it.
            ddfDataExchange.DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
            return ddfDataExchangeInfo;
        }

        /// <summary>
        /// Check new ConnectionSetting is valid before data exchange info is added or modified.
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="connectionId"></param>
        /// <param name="newSetting"></param>
        /// <returns></returns>
        public virtual MyResult IsNewSettingValid(int tableId, int connectionId, IDdfDataExchangeInfo newSetting)
        {
            // Base validation accepts every setting.
            return MyResult.OK();
        }

        /// <summary>
        /// Check ConnectionSetting on existing table is valid before data exchange table is written.
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public virtual MyResult IsDataExchangeTableSettingValid(int tableId)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// Check ConnectionSetting on existing table is valid before data exchange table is written.
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public virtual MyResult CanDataExchangeTableSlaveIdDiffer(int tableId)
        {
            // Returning OK means slave ids may differ within a table, so AddDataExchangeInfo keeps
            // slave 1 for a new connection instead of copying the last one.
            return MyResult.OK();
        }

        /// <summary>
        /// Get Data Exchange Menu Name, can be implement differently.
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public virtual string GetDataExchangeTableLocalizedName(int tableId)
        {
            // The DDF menu name comes first, then the table's own name; an unknown id gives an
            // empty string.
            var ddfDataExchangeMenu = GetDataExchangeMenu().FirstOrDefault(x => x.Id.Equals(tableId));
            if (ddfDataExchangeMenu != null)
            {
                return ddfDataExchangeMenu.Name;
            }

            var ddfDataExchange = DdfDataExchangeList.FirstOrDefault(x => x.Id.Equals(tableId));
            return ddfDataExchange == null ? string.Empty : ddfDataExchange.Name;
        }

        /// <summary>
        /// 填入設定資料請求功能碼表內容
        /// </summary>
        /// <param name="remoteDeviceType">遠程PLC型號別</param>
        /// <param name="functionCode">功能碼</param>
        /// <param name="quantity">讀取或寫入資料筆數</param>
        /// <param name="localAddress">本地裝置位址</param>
        /// <param name="remoteAddress">遠程裝置位址</param>
        /// <param name="opType">0:讀取；1:寫入；2:讀寫同步；3:讀寫（2）</param>
        protected virtual DdfDataExchangeInfoRow GetDataExchangeRow(DeviceType remoteDeviceType, ushort functionCode, ushort quantity, uint localAddress, uint remoteAddress, ushort addrType, bool isRead)
        {
            // Returns null for a DVP remote, for function code 0, and when address resolution
            // throws ArgumentException; other exceptions propagate.
            if (remoteDeviceType == DeviceType.DVP)
            {
                return null;
            }

            DataExchangeInfoRowTypeOptions rowType = isRead ? DataExchangeInfoRowTypeOptions.Read : DataExchangeInfoRowTypeOptions.Write;
            try
            {
                DdfDataExchangeInfoRow row = new DdfDataExchangeInfoRow
                {
                    RowType = rowType,
                    Quantity = quantity,
                    FunctionCode = functionCode
                };

                if (functionCode == 0)
                {
                    return null;
                }

                // 遠端設備
                RegisterType remoteAddressType = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].GetRegisterType(functionCode, remoteAddress, addrType, isRead);
                row.RemoteStartAddressType = remoteAddressType;
                // The mapping table splits the remote address into an integer part and a decimal
                // point according to the register type; the local side below repeats this with its
                // own device type.
                DdfMappingTable.GetSeparateAddress(remoteDeviceType, remoteAddressType, remoteAddress, out var startAddress, out var decimalPoint);
                row.RemoteStartAddressInteger = startAddress;
                row.RemoteStartAddressDecimalPoint = decimalPoint;

                // 本地設備
                ushort localMachineCode = ushort.Parse(DdfInfo.UserDefine.MachineCode.ModuleCode, NumberStyles.HexNumber);
                // The local device type comes from this module's series and DDF module code, not
                // from the remote device type.
                DeviceType localDeviceType = DdfMappingTable.GetDeviceType(DeviceType, localMachineCode);
                RegisterType localAddressType = DdfMappingTable.DevicesRegisterInfo[localDeviceType].GetRegisterType(functionCode, localAddress, addrType, isRead);
                row.LocalStartAddressType = localAddressType;
                DdfMappingTable.GetSeparateAddress(localDeviceType, localAddressType, localAddress, out startAddress, out decimalPoint);
                row.LocalStartAddressInteger = startAddress;
                row.LocalStartAddressDecimalPoint = decimalPoint;
                return row;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Convert the Block received in the Project Converter into a Device DataExchangeInfoRow.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(HwExBlockInfo block, bool isRead)
        {
            // Picks the block's read fields or write fields for the requested direction.
            DeviceType remoteDeviceType = block.DeviceTypeCode;
            ushort functionCode = isRead ? block.ReadFunctionCode : block.WriteFunctionCode;
            ushort quantity = isRead ? block.ReadAmount : block.WriteAmount;
            uint localAddress = isRead ? block.InAddress : block.OutAddress;
            uint remoteAddress = isRead ? block.ReadAddress : block.WriteAddress;
            ushort addrType;
            // AhCpu5x0Base modules carry separate read and write address types; other modules use
            // the block's single AddrType.
            if (this is AhCpu5x0Base) {
                addrType = isRead ? (ushort)block.ReadType : (ushort)block.WriteType;
            } else {
                addrType = block.AddrType;
            }
            return GetDataExchangeRow(remoteDeviceType, functionCode, quantity, localAddress, remoteAddress, addrType, isRead);
        }
        #endregion

        #region IFunctionCard

        /// <summary>
        /// Get FunctionCard information of the function card box.
        /// </summary>
        public IFunctionCardBox FunctionCardBox => _functionCardBox;

        /// <summary>
        /// Check whether the function card can be added on the slot of function card box, and try to add.
        /// </summary>
        /// <param name="functionCardPortId">connector on the function card box</param>
        /// <param name="slotType">functionCardId or FunctionCardSlotType</param>
        /// <returns>if function card is added</returns>
        public bool AddFunctionCardSlot(int? functionCardPortId, FunctionCardSlotType slotType)
        {
            // Support is checked against the DDF first, and the change itself is left to
            // FunctionCardSlotChangedEvent. The base class therefore returns false even for a
            // supported card.
            if (!SupportFunctionCardSlot(functionCardPortId, slotType))
            {
                return false;
            }

            return FunctionCardSlotChangedEvent(functionCardPortId, slotType);
        }

        /// <summary>
        /// Try to remove function card on the slot of function card box.
        /// </summary>
        /// <param name="functionCardPortId">connector on the function card box</param>
        /// <returns>if function card is removed</returns>
        public bool RemoveFunctionCardSlot(int? functionCardPortId)
        {
            // Removal sends slot type None through the same hook, without a support check.
            return FunctionCardSlotChangedEvent(functionCardPortId, FunctionCardSlotType.None);
        }

        /// <summary>
        /// Change function card box type, add function card box's default function cards.
        /// </summary>
        /// <param name="functionCardBoxType">function box type</param>
        public void ChangeBoxType(FunctionCardBoxType functionCardBoxType)
        {
            // Acts on the first and last DDF ports that list function cards: the first is always
            // emptied, and the last gets the default card for the box type (none for Mode1). With
            // one such port, First and Last are the same port, so the second call decides its
            // card. With none, First throws InvalidOperationException. Box types not listed do
            // nothing.
            var functionCardSlotList = GetModeInformation().PhysicalPortList.Where(x => x.FunctionCardList.Any());
            switch (functionCardBoxType)
            {
                case FunctionCardBoxType.Mode1:
                    FunctionCardSlotChangedEvent(functionCardSlotList.First().Id, FunctionCardSlotType.None);
                    FunctionCardSlotChangedEvent(functionCardSlotList.Last().Id, FunctionCardSlotType.None);
                    break;
                case FunctionCardBoxType.Mode2:
                    FunctionCardSlotChangedEvent(functionCardSlotList.First().Id, FunctionCardSlotType.None);
                    FunctionCardSlotChangedEvent(functionCardSlotList.Last().Id, FunctionCardSlotType.DI4_DO4);
                    break;
                case FunctionCardBoxType.Mode3:
                    FunctionCardSlotChangedEvent(functionCardSlotList.First().Id, FunctionCardSlotType.None);
                    FunctionCardSlotChangedEvent(functionCardSlotList.Last().Id, FunctionCardSlotType.DO8);
                    break;
                case FunctionCardBoxType.Mode4:
                    FunctionCardSlotChangedEvent(functionCardSlotList.First().Id, FunctionCardSlotType.None);
                    FunctionCardSlotChangedEvent(functionCardSlotList.Last().Id, FunctionCardSlotType.AD4);
                    break;
                case FunctionCardBoxType.Mode5:
                    FunctionCardSlotChangedEvent(functionCardSlotList.First().Id, FunctionCardSlotType.None);
                    FunctionCardSlotChangedEvent(functionCardSlotList.Last().Id, FunctionCardSlotType.DA4);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Check if the function card can be added on the slot of function card box.
        /// </summary>
        /// <param name="functionCardPhysicalPortId">connector on the function card box</param>
        /// <param name="functionCardSlotType">functionCardId or FunctionCardSlotType </param>
        /// <returns>if function card is supported</returns>
        public bool SupportFunctionCardSlot(int? functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType)
        {
            // A null port id is never supported. An empty slot (None) is accepted for any given
            // port without asking the DDF.
            if (!functionCardPhysicalPortId.HasValue)
            {
                return false;
            }

            if (functionCardSlotType == FunctionCardSlotType.None)
            {
                return true;
            }

            return GetFunctionCardSlotSupportList(functionCardPhysicalPortId).Any(x => x == functionCardSlotType);
        }

        /// <summary>
        /// 取得功能卡盒可接受的功能卡列表
        /// </summary>
        /// <param name="functionCardPhysicalPortId">功能卡盒插槽</param>
        /// <returns>接受的功能卡列表</returns>
        public IEnumerable<FunctionCardSlotType> GetFunctionCardSlotSupportList(int? functionCardPhysicalPortId)
        {
            // The port id must exist in the current mode entry, or FunctionCardList is read from
            // null.
            var functionCardList = GetModeInformation().PhysicalPortList.FirstOrDefault(x => x.Id == functionCardPhysicalPortId)
                .FunctionCardList;
            return GetFunctionCardSlotTypeList(functionCardList);
        }

        /// <summary>
        /// 檢查是否可以取下功能卡盒。
        /// </summary>
        /// <returns>是否可以移除功能卡盒</returns>
        public bool CanRemoveFunctionCardBox()
        {
            // A box counts as removable only while at least one slot holds a card; a box with all
            // slots empty returns false.
            if (!this.FunctionCardBox.FunctionCardSlotList.Any(x => x.Type != FunctionCardSlotType.None))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 檢查是否可以取下功能卡。
        /// </summary>
        /// <param name="functionCardPhysicalPortId">功能卡盒插槽</param>
        /// <returns>是否可以移除功能卡</returns>
        public bool CanRemoveFunctionCardSlot(int? functionCardPhysicalPortId)
        {
            // Group masters never allow card removal. For other modules, the given port must
            // currently hold a card.
            if (this.IsGroupMaster)
            {
                return false;
            }

            if (!this.FunctionCardBox.FunctionCardSlotList.Any(x => x.PhysicalPortId == functionCardPhysicalPortId && x.Type != FunctionCardSlotType.None))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set the function card ID to corresponding connector of the function box.
        /// </summary>
        /// <param name="slot">function card box connector</param>
        /// <param name="cardNo">function card number</param>
        public virtual bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo)
        {
            return false;
        }

        /// <summary>
        /// Get function card value from corresponding function card box slot.
        /// </summary>
        /// <param name="functionCardBoxSlot">function card box connector</param>
        public virtual ushort GetFunctionCard(FunctionCardBoxSlot functionCardBoxSlot)
        {
            return 0;
        }
        /// <summary>
        /// Get CAN port working mode value, referenced by DVP_ES2 CAN Port expansion card's implementation.
        /// </summary>
        public virtual ushort GetCanPortWorkingMode()
        {
            return 0;
        }

        /// <summary>
        /// Get the type supported by the function card box.
        /// </summary>
        /// <returns>function card box type</returns>
        public virtual IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return new List<FunctionCardBoxType> { FunctionCardBoxType.None };
        }

        /// <summary>
        /// Configure the detection mode of a function card in the corresponding connector.
        /// </summary>
        /// <param name="functionCardPhysicalPortId"> function card connector</param>
        /// <param name="cardDetectMode">Card detection mode</param>
        public virtual void SetFunctionCardDetectionMode(int? functionCardPhysicalPortId, CardDetectMode cardDetectMode)
        {
        }

        /// <summary>
        /// Get the detect mode of module's function card whether it need match or not.
        /// </summary>
        /// <param name="functionCardPhysicalPortId">function card connector</param>
        /// <returns>function card detect mode</returns>
        public virtual CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId)
        {
            // Partition is the base detection mode for every connector.
            return CardDetectMode.Partition;
        }

        #region IRtuBehavior

        /// <summary>
        /// To determine whether the module is set to RTU mode.
        /// </summary>
        public virtual bool IsRtuMode => false;

        /// <summary>
        /// To determine whether the value of parameter determines the number of remote modules.
        /// </summary>
        /// <param name="paramN">target modbus parameter</param>
        /// <returns>If the parameter value is the number of remote modules</returns>
        public virtual bool IsRtuCountParameter(int paramN)
        {
            // The base RTU members report no counting parameter and no count or range (outputs 0,
            // result false), and every setter or removal returns false.
            return false;
        }

        /// <summary>
        /// Returns the parameter number of the value determining the working mode of the modbus, or -1 if the module only supports RTU mode.
        /// </summary>
        /// <returns>target modbus parameter number</returns>
        public virtual int GetWorkingModeParameterNo()
        {
            return -1;
        }

        /// <summary>
        /// Get min and max of available count of remote modules, depending on the working mode set.
        /// </summary>
        /// <param name="workingMode">target working mode</param>
        /// <param name="min">the minimum value of the number of remote modules</param>
        /// <param name="max">the maximum value of the number of remote modules</param>
        /// <returns>the result of getting maximum and minimum values</returns>
        public virtual bool GetRemoteModuleCountRangeLimit(int workingMode, out int min, out int max)
        {
            min = 0;
            max = 0;
            return false;
        }

        /// <summary>
        /// Get the number of remote modules allowed under the set working mode.
        /// </summary>
        /// <param name="workingMode">target working mode</param>
        /// <param name="count">the number of remote modules</param>
        /// <returns>get the result of the number of remote modules</returns>
        public virtual bool GetRemoteModuleCount(int workingMode, out int count)
        {
            count = 0;
            return false;
        }

        /// <summary>
        /// Returns the number of remote modules allowed under the determined protocol mode.
        /// If the mode is not determined, the value of the parameter that determines the number of remote modules is used.
        /// </summary>
        /// <param name="count">remote module count</param>
        /// <returns>result of getting the number of remote modules</returns>
        public virtual bool GetRemoteModuleCount(out int count)
        {
            count = 0;
            return false;
        }

        /// <summary>
        /// Provides the maximum number of remote modules allowed under any mode.
        /// </summary>
        /// <returns></returns>
        public virtual uint GetMaxRemoteModuleCount()
        {
            return 0;
        }

        /// <summary>
        /// Set the number of the remote modules allowed under the determined protocol mode, and automatic create/remove the remote modules(modbus device).
        /// </summary>
        /// <param name="workingMode">the working mode</param>
        /// <param name="count">the number of remote modules</param>
        /// <returns>whether the setting succeeded</returns>
        public virtual bool SetRemoteModuleCount(int workingMode, int count)
        {
            return false;
        }

        /// <summary>
        /// Set the number of the remote modules supported.
        /// If the protocol has not been determined yet, the value of the parameter that determines the number of remote modules will be changed,
        /// and only the automatic create/remove functions are applied.
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public virtual bool SetRemoteModuleCount(int count)
        {
            return false;
        }

        /// <summary>
        /// Change and store the working mode if needed.
        /// </summary>
        /// <param name="workingMode"></param>
        /// <returns></returns>
        public virtual bool SetWorkingModeParameterNo(int workingMode)
        {
            return false;
        }

        /// <summary>
        /// Remove the remote module at the end of the structure if there is one.
        /// </summary>
        /// <returns></returns>
        public virtual bool RemoveRemoteRack()
        {
            return false;
        }

        /// <summary>
        /// Remove all remote module according to a device type and count.
        /// </summary>
        /// <returns></returns>
        public virtual bool RemoveAllRemoteRack()
        {
            return false;
        }
        #endregion

        #region ICommunication
        /// <summary>
        /// All communication features are on by default; each flag is virtual, so a subclass can
        /// report a feature as unsupported.
        /// </summary>
        public virtual bool SupportUpload => true;
        public virtual bool SupportDownload => true;
        public virtual bool SupportScan => true;
        public virtual bool SupportOnline => true;
        public virtual bool SupportForceCoil => true;
        #endregion

        /// <summary>
        /// load TAG from Info file's to DeviceLabel.
        /// </summary>
        /// <param name="tagList"></param>
        public void LoadTagFromFile(List<TagInfo> tagList)
        {
            // Set Normal Exchange I/O Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                // Items are matched to file entries by the address string from
                // GetInputDeviceAddress, compared exactly. The first entry with that address wins,
                // and items without a match keep their current tag values.
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                GetInputDeviceAddress(normalExchangeItem, out var address, out _);
                var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(address));
                if (tagInfo != null)
                {
                    itag.TagName = tagInfo.TagName;
                    itag.TagComment = tagInfo.TagComment;
                    itag.TagGuid = tagInfo.TagGuid;
                }
            }

            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                GetOutputDeviceAddress(normalExchangeItem, out var address, out _);
                var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(address));
                if (tagInfo != null)
                {
                    itag.TagName = tagInfo.TagName;
                    itag.TagComment = tagInfo.TagComment;
                    itag.TagGuid = tagInfo.TagGuid;
                }
            }

            // Set Normal Exchange I/O Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                // Text-only items match on their stored Address rather than a computed one.
                var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(normalExchangeTextOnlyItem.Address));
                if (tagInfo != null)
                {
                    itag.TagName = tagInfo.TagName;
                    itag.TagComment = tagInfo.TagComment;
                    itag.TagGuid = tagInfo.TagGuid;
                }
            }

            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(normalExchangeTextOnlyItem.Address));
                if (tagInfo != null)
                {
                    itag.TagName = tagInfo.TagName;
                    itag.TagComment = tagInfo.TagComment;
                    itag.TagGuid = tagInfo.TagGuid;
                }
            }
        }

        /// <summary>
        /// set TAG from Info/File.
        /// </summary>
        public void SetTagInfo()
        {
            #region  Normal Exchange Part
            // Set Normal Exchange Input Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                // Address and data type are recomputed from the current DeviceRange on each call,
                // and tag names and comments are left untouched.
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                GetInputDeviceAddress(normalExchangeItem, out var address, out var dataType);
                itag.TagLength = normalExchangeItem.Length;
                itag.TagAddress = address;
                itag.TagDataType = dataType;
            }

            // Set Normal Exchange Output Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                GetOutputDeviceAddress(normalExchangeItem, out var address, out var dataType);
                itag.TagLength = normalExchangeItem.Length;
                itag.TagAddress = address;
                itag.TagDataType = dataType;
            }

            // Set Normal Exchange Input Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                // Text-only items keep their own Address and Length; only the data type text is
                // derived here.
                itag.TagLength = normalExchangeTextOnlyItem.Length;
                itag.TagAddress = normalExchangeTextOnlyItem.Address;
                itag.TagDataType = normalExchangeTextOnlyItem.DataUnit.GetISPAttribute();
            }

            // Set Normal Exchange Output Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                itag.TagLength = normalExchangeTextOnlyItem.Length;
                itag.TagAddress = normalExchangeTextOnlyItem.Address;
                itag.TagDataType = normalExchangeTextOnlyItem.DataUnit.GetISPAttribute();
            }
            #endregion
        }

        /// <summary>
        /// Empties the name and comment of every tag in the four lists, while the Guid, address,
        /// length and data type stay.
        /// </summary>
        public void ClearAllTag()
        {
            // Clear Normal Exchange Input Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                ITag iTag = normalExchangeItem;
                if (iTag == null)
                    continue;
                iTag.TagName = string.Empty;
                iTag.TagComment = string.Empty;
            }

            // Clear Normal Exchange Output Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                ITag iTag = normalExchangeItem;
                if (iTag == null)
                    continue;
                iTag.TagName = string.Empty;
                iTag.TagComment = string.Empty;
            }

            // Clear Normal Exchange Input Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag iTag = normalExchangeTextOnlyItem;
                if (iTag == null)
                    continue;
                iTag.TagName = string.Empty;
                iTag.TagComment = string.Empty;
            }

            // Clear Normal Exchange Output Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag iTag = normalExchangeTextOnlyItem;
                if (iTag == null)
                    continue;
                iTag.TagName = string.Empty;
                iTag.TagComment = string.Empty;
            }
        }

        /// <summary>
        /// Set TAG default name.
        /// </summary>
        /// <param name="name"></param>
        public void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> AutoCorrectTagName)
        {
            // The default name is the given prefix, an underscore and the tag description. It is
            // passed with the tag's Guid to AutoCorrectTagName, and the result is stored. For
            // example, prefix Dev1 with description In0 proposes Dev1_In0. The comment is cleared.
            void SetDefaultTagName(ITag tag, string oldName)
            {
                oldName = oldName + "_" + tag.TagDescription;
                string fixedName = AutoCorrectTagName.Invoke(tag.TagGuid, oldName);
                tag.TagName = fixedName;
                tag.TagComment = string.Empty;
            }
            // Rename Normal Exchange Input Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                ITag iTag = normalExchangeItem;
                if (iTag == null)
                    continue;
                // With skipAlreadyExist, tags that already have a non-blank name are left alone.
                if (skipAlreadyExist && !string.IsNullOrWhiteSpace(iTag.TagName))
                    continue;
                SetDefaultTagName(iTag, name);
            }

            // Rename Normal Exchange Output Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                ITag iTag = normalExchangeItem;
                if (iTag == null)
                    continue;
                if (skipAlreadyExist && !string.IsNullOrWhiteSpace(iTag.TagName))
                    continue;
                SetDefaultTagName(iTag, name);
            }

            // Rename Normal Exchange Input Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag iTag = normalExchangeTextOnlyItem;
                if (iTag == null)
                    continue;
                if (skipAlreadyExist && !string.IsNullOrWhiteSpace(iTag.TagName))
                    continue;
                SetDefaultTagName(iTag, name);
            }

            // Rename Normal Exchange Output Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag iTag = normalExchangeTextOnlyItem;
                if (iTag == null)
                    continue;
                if (skipAlreadyExist && !string.IsNullOrWhiteSpace(iTag.TagName))
                    continue;
                SetDefaultTagName(iTag, name);
            }
        }

        /// <summary>
        /// save TAG to Info/File.
        /// </summary>
        public void SaveTagToFile(Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid)
        {
            // Writes ten keys per tag into one INI section, including the caller's location with
            // the description appended and the target Guid.
            void SaveToFile(string section, ITag tag, string totalLocation)
            {
                ini.WriteString(section, "TagName", tag.TagName);
                ini.WriteString(section, "TagComment", tag.TagComment);
                ini.WriteString(section, "TagType", tag.TagType.ToString());
                ini.WriteString(section, "TagDataType", tag.TagDataType);
                ini.WriteString(section, "TagLength", tag.TagLength.ToString());
                ini.WriteString(section, "TagAddress", tag.TagAddress);
                ini.WriteString(section, "TagDescription", tag.TagDescription);
                ini.WriteString(section, "TagLocation", totalLocation);
                ini.WriteString(section, "TagGuid", tag.TagGuid.ToString());
                ini.WriteString(section, "TargetGuid", targetGuid.ToString());
            }

            // Save Normal Exchange Input Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                // Tags with neither name nor comment are not saved. A comment-only tag goes to
                // section NoName_n and a named tag to section n. The two counters are shared
                // through ReferenceInt, so numbering continues across calls. Example: with
                // tagCount 5 and noTagNameCount 0, a named tag is written to section 5 and
                // tagCount becomes 6, while a comment-only tag goes to NoName_0.
                if (string.IsNullOrWhiteSpace(itag.TagName) && string.IsNullOrWhiteSpace(itag.TagComment))
                    continue;
                if(string.IsNullOrWhiteSpace(itag.TagName)){
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile("NoName_" + noTagNameCount.Value, itag, totalLocation);
                    noTagNameCount.Value++;
                    continue;
                }                
                {
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), itag, totalLocation);
                    tagCount.Value++;
                    continue;
                }                
            }

            // Save Normal Exchange Output Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                // The output, text-only input and text-only output lists follow with the same
                // rules and counters, so section numbers run in that list order.
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                if (string.IsNullOrWhiteSpace(itag.TagName) && string.IsNullOrWhiteSpace(itag.TagComment))
                    continue;
                if(string.IsNullOrWhiteSpace(itag.TagName)){
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile("NoName_" + noTagNameCount.Value, itag, totalLocation);
                    noTagNameCount.Value++;
                    continue;
                }                
                {
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), itag, totalLocation);
                    tagCount.Value++;
                    continue;
                }
            }

            // Save Normal Exchange Input Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                if (string.IsNullOrWhiteSpace(itag.TagName) && string.IsNullOrWhiteSpace(itag.TagComment))
                    continue;
                if(string.IsNullOrWhiteSpace(itag.TagName)){
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile("NoName_" + noTagNameCount.Value, itag, totalLocation);
                    noTagNameCount.Value++;
                    continue;
                }                
                {
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), itag, totalLocation);
                    tagCount.Value++;
                    continue;
                }
            }

            // Save Normal Exchange Output Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                if (string.IsNullOrWhiteSpace(itag.TagName) && string.IsNullOrWhiteSpace(itag.TagComment))
                    continue;
                if(string.IsNullOrWhiteSpace(itag.TagName)){
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile("NoName_" + noTagNameCount.Value, itag, totalLocation);
                    noTagNameCount.Value++;
                    continue;
                }                
                {
                    string totalLocation = location + " Description: " + itag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), itag, totalLocation);
                    tagCount.Value++;
                    continue;
                }                
            }
        }

        /// <summary>
        /// To check if there is have a same tag name in the project
        /// </summary>
        /// <param name="newName">new tag name</param>
        /// <returns>true : have duplicate tag in the project</returns>
        public bool CheckTagNameDeplicate(Guid tagGuid, string newName)
        {
            // Check Normal Exchange Input Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                // The match is case-insensitive under the invariant culture. The tag with the same
                // Guid is excluded so that a tag may keep its own name, and the first clash
                // returns true.
                if (!itag.TagGuid.Equals(tagGuid) && itag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            // Check Normal Exchange Output Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                ITag itag = normalExchangeItem;
                if (itag == null)
                    continue;
                if (!itag.TagGuid.Equals(tagGuid) && itag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            // Check Normal Exchange Input Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                if (!itag.TagGuid.Equals(tagGuid) && itag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            // Check Normal Exchange Output Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag itag = normalExchangeTextOnlyItem;
                if (itag == null)
                    continue;
                if (!itag.TagGuid.Equals(tagGuid) && itag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get all Tag list.
        /// </summary>
        public List<ITag> GetAllTagList()
        {
            // Tags are collected in the order input, output, text-only input, text-only output,
            // skipping null entries. The list is new, but it holds the same tag objects.
            var allTagList = new List<ITag>();
            // Rename Normal Exchange Input Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeInputList)
            {
                ITag iTag = normalExchangeItem;
                if (iTag != null)
                {
                    allTagList.Add(iTag);
                }
            }
            // Rename Normal Exchange Output Tags.
            foreach (var normalExchangeItem in this.Register.NormalExchangeOutputList)
            {
                ITag iTag = normalExchangeItem;
                if (iTag != null)
                {
                    allTagList.Add(iTag);
                }
            }
            // Rename Normal Exchange Input Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeInputTextOnlyList)
            {
                ITag iTag = normalExchangeTextOnlyItem;
                if (iTag != null)
                {
                    allTagList.Add(iTag);
                }

            }
            // Rename Normal Exchange Output Tags.
            foreach (var normalExchangeTextOnlyItem in this.Register.NormalExchangeOutputTextOnlyList)
            {
                ITag iTag = normalExchangeTextOnlyItem;
                if (iTag != null)
                {
                    allTagList.Add(iTag);
                }
            }
            return allTagList;
        }
    }
}
