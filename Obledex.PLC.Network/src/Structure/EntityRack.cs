/*
 * Models one rack built from its description data. It places modules into slots and removes them,
 * and raises notices for placement, removal, image-mode changes and port-state changes. The public
 * constructor calls Parser, which fills the slot list in ascending slot-id order with each slot's
 * supported module types and drawing rectangle. Clone instead copies an existing rack's slots
 * through the private constructor. Slot indexes everywhere are positions in that list, and the
 * placement checks (IsAvailableSlot and the CanAppend rules) are separate calls from
 * AddModuleToSlot, which can also run with forReal false as a dry check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.DescriptionFile.Manager;

// ReSharper disable once CheckNamespace
namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// A concrete rack whose only module storage is the slot list, so every lookup, count and
    /// removal below walks _slotInfoList.
    /// </summary>
    public class EntityRack : RackInfo, IEntityRackNotify
    {
        /// <summary>
        /// Filled once, by Parser or by the copy constructor, and never resized afterwards. The
        /// list index is the slot index that every public method takes.
        /// </summary>
        private readonly List<SlotInfo> _slotInfoList;
        /// <summary>
        /// Starts as Local; assignments go through the RackState setter, which also retags every
        /// placed module.
        /// </summary>
        private RackState _rackState;
        /// <summary>
        /// Both port states start as None, and their setters notify only on a real change.
        /// </summary>
        private LowPortState _mainLowPortState;
        private LowPortState _backupLowPortState;

        /// <summary>
        /// The event handlers are created first, and then Parser sets Name and Image and fills the
        /// slots. If the device has no description entry, DdfInfo stays null and the rack has zero
        /// slots.
        /// </summary>
        public EntityRack(int deviceId, ReferenceInt autoSyncId, bool isRedundantRack = false)
        {
            _autoSyncId = autoSyncId;
            _slotInfoList = new List<SlotInfo>();
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            WillRemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            RemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            AddedModuleNotify = new MyEventHandler<AddedModuleEventArgs>();

            DeviceId = deviceId;
            // Parser writes to _slotInfoList, Name and Image, so it must run after the slot list
            // is created above.
            DdfInfo = Parser(deviceId);
            _rackState = RackState.Local;
            _mainLowPortState = LowPortState.None;
            _backupLowPortState = LowPortState.None;
            IsRedundantRack = isRedundantRack;
            ImageModeChangeNotify = new MyEventHandler();
            RackPortStateChangedNotify = new MyEventHandler<RackPortStateChangedEventArgs>();
        }

        /// <summary>
        /// Called by Clone. Each slot is added through its own Clone, and the image is redrawn into
        /// a new Bitmap. DdfInfo is shared with the source, DeviceId stays 0, and the state, port
        /// states and event handlers start fresh.
        /// </summary>
        private EntityRack(ReferenceInt autoSyncId, EntityRack entityRack)
        {
            _autoSyncId = autoSyncId;
            _slotInfoList = new List<SlotInfo>();
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            WillRemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            RemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            AddedModuleNotify = new MyEventHandler<AddedModuleEventArgs>();

            foreach (var el in entityRack.SlotInfoList)
            {
                _slotInfoList.Add(el.Clone());
            }
            // A null image is kept as null instead of being passed to the Bitmap constructor.
            Image = entityRack.Image == null ? null : new Bitmap(entityRack.Image);
            Name = entityRack.Name;
            DdfInfo = entityRack.DdfInfo;
            IsRedundantRack = entityRack.IsRedundantRack;
            _rackState = RackState.Local;
            _mainLowPortState = LowPortState.None;
            _backupLowPortState = LowPortState.None;
            ImageModeChangeNotify = new MyEventHandler();
            RackPortStateChangedNotify = new MyEventHandler<RackPortStateChangedEventArgs>();
        }

        public IDdfInfo DdfInfo { get; }

        /// <summary>
        /// A read-only view of the slots; methods that need positions call ToList on it.
        /// </summary>
        public IEnumerable<SlotInfo> SlotInfoList => _slotInfoList;

        /// <summary>
        /// Every assignment, even of the same value, rewrites the ModuleState of every placed
        /// module: Remote makes it Offline, Local makes it Unknown, and any other value leaves it
        /// unchanged. ImageModeChangeNotify fires on each set.
        /// </summary>
        public RackState RackState
        {
            get => _rackState;
            set
            {
                _rackState = value;
                foreach (ModuleInfo module in GetModuleInfoList())
                {
                    if (_rackState == RackState.Remote)
                    {
                        module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Offline;
                    }
                    else if (_rackState == RackState.Local)
                    {
                        module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unknown;
                    }
                }
                ImageModeChangeNotify.Invoke();
            }
        }

        /// <summary>
        /// Raises RackPortStateChangedNotify with IsMainPort true only when the value differs, so
        /// repeated sets of the same state are silent.
        /// </summary>
        public LowPortState MainLowPortState
        {
            get => _mainLowPortState;
            set
            {
                if (_mainLowPortState != value)
                {
                    _mainLowPortState = value;
                    RackPortStateChangedNotify.Invoke(new RackPortStateChangedEventArgs
                    {
                        RackId = Id,
                        IsMainPort = true,
                        PortState = _mainLowPortState
                    });
                }
            }
        }

        /// <summary>
        /// Behaves like the main-port setter but reports IsMainPort false.
        /// </summary>
        public LowPortState BackupLowPortState
        {
            get => _backupLowPortState;
            set
            {
                if (_backupLowPortState != value)
                {
                    _backupLowPortState = value;
                    RackPortStateChangedNotify.Invoke(new RackPortStateChangedEventArgs
                    {
                        RackId = Id,
                        IsMainPort = false,
                        PortState = _backupLowPortState
                    });
                }
            }
        }

        /// <summary>
        /// Invoked with no arguments after every RackState assignment.
        /// </summary>
        public MyEventHandler ImageModeChangeNotify { get; set; }

        public Image Image { get; set; }

        /// <summary>
        /// Set only by the public constructor; clones keep the default 0.
        /// </summary>
        public int DeviceId { get; private set; }

        /// <summary>
        /// Copied into every add and remove notice so that subscribers can tell redundant racks
        /// apart.
        /// </summary>
        public bool IsRedundantRack { get; private set; }

        public override string ShowName => Message.Rack;

        /// <summary>
        /// Raised when a main module that is not a group master lands in a slot whose list includes
        /// S_CPU_Module.
        /// </summary>
        public MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }

        /// <summary>
        /// Raised before the slot is cleared, while the module is still in place.
        /// </summary>
        public MyEventHandler<RemoveModuleEventArgs> WillRemoveModuleNotifty { get; set; }

        /// <summary>
        /// Raised after the slot is cleared, with the same argument object as the will-remove
        /// notice.
        /// </summary>
        public MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotifty { get; set; }

        /// <summary>
        /// Raised when the main-module notice did not fire and the slot accepts some type other
        /// than S_CPU_Module, GroupHead or RedundantModule.
        /// </summary>
        public MyEventHandler<AddedModuleEventArgs> AddedModuleNotify { get; set; }

        public MyEventHandler<RackPortStateChangedEventArgs> RackPortStateChangedNotify { get; set; }

        /// <summary>
        /// Walks the slots in index order and skips empty ones, so the result is ordered by slot
        /// and is empty for an empty rack.
        /// </summary>
        public override List<ModuleInfo> GetModuleInfoList()
        {
            List<ModuleInfo> moduleInfos =
                (from x in SlotInfoList where x.ModuleInfo != null select x.ModuleInfo).ToList();

            return moduleInfos;
        }

        /// <summary>
        /// Fails with an empty message in four cases. These are a null or out-of-range index, an
        /// occupied slot whose occupant is not a CPU_Module, and a module whose type is not None
        /// and is not listed by the slot. With forReal false it returns OK without an id and
        /// changes nothing. Otherwise it places the module, raises at most one add notice, sets the
        /// module state and returns the module Id.
        /// </summary>
        public MyResult<Guid> AddModuleToSlot(ModuleInfo module, int? slotIndex, bool forReal = true)
        {
            if (!slotIndex.HasValue)
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            if (!IsSlotInRange(slotIndex))
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            // An occupied slot blocks placement unless its current module's DetailModuleType is
            // CPU_Module.
            if (_slotInfoList[slotIndex.Value].ModuleInfo != null
                && _slotInfoList[slotIndex.Value].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.CPU_Module
            )
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            // Modules of type None skip the slot-type check.
            if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.None &&
                !_slotInfoList[slotIndex.Value].SupportModuleTypeList.Any(x =>
                    x == module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType))
            {
                return MyResult<Guid>.Failure(string.Empty);
            }


            // Dry run: the checks above are the whole answer.
            if (!forReal) return MyResult<Guid>.OK();

            // A SyncId of -1 marks a module with no sync id yet. It takes the next value from the
            // shared counter, and ChangeToClosetDdfVersion is called on its configuration with the
            // fixed version string.
            if (module.SyncId.Value == -1)
            {
                module.SyncId.Value = _autoSyncId.SafeIncrement();
                module.Modulebase.FieldBus.HardwareConfiguration.ChangeToClosetDdfVersion("01.00.00", false);
            }

            // The requested slot is used when it accepts the module's type or the type is None.
            // Otherwise the first empty slot that accepts the type is searched for instead.
            SlotInfo slotInfo = _slotInfoList[slotIndex.Value];
            // 先放 跟 後放 分兩個 條件處理
            if (slotInfo.SupportModuleTypeList.Any(x =>
                    x == module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType)
                || module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ==
                DetailModuleType.None
            )
            {
                slotInfo.ModuleInfo = module;

                // Example: a main module that is not a group master, placed in a slot listing
                // S_CPU_Module, raises AddedFirstModuleNotify. A slot that lists only
                // S_CPU_Module, GroupHead or RedundantModule entries raises neither notice for
                // other modules.
                bool mainModuleAdd = slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.S_CPU_Module) &&
                                     module.IsMainModule && !module.IsGroupMaster;
                // True if the slot accepts at least one type outside the three excluded ones; it
                // is consulted only when the main-module notice does not fire.
                bool simpleModuleAdd =
                    slotInfo.SupportModuleTypeList.Any(x => x
                        is not DetailModuleType.S_CPU_Module
                        and not DetailModuleType.GroupHead
                        and not DetailModuleType.RedundantModule);

                if (mainModuleAdd)
                {
                    AddedFirstModuleNotify.Invoke(new AddedFirstModuleEventArgs()
                    {
                        RackId = Id,
                        ModuleId = module.Id,
                        IsRedundantRack = IsRedundantRack
                    });
                }
                else if (simpleModuleAdd)
                {
                    AddedModuleNotify.Invoke(new AddedModuleEventArgs()
                    {
                        RackId = Id,
                        ModuleId = module.Id,
                        IsRedundantRack = IsRedundantRack
                    });
                }
            }
            else
            {
                // The search runs in index order. If no empty matching slot exists, the module is
                // not placed and no notice fires, yet its state is still set and OK with its Id is
                // returned.
                slotInfo = _slotInfoList.FirstOrDefault(x =>
                    x.SupportModuleTypeList.Any(y =>
                        y == module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType) &&
                    x.ModuleInfo == null);
                
                if (slotInfo != null)
                {
                    slotInfo.ModuleInfo = module;
                    // Chooses the notice by the same rules as for the requested slot.
                    bool mainModuleAdd = slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.S_CPU_Module) &&
                                         module.IsMainModule && !module.IsGroupMaster;
                    bool simpleModuleAdd =
                        slotInfo.SupportModuleTypeList.Any(x => x
                            is not DetailModuleType.S_CPU_Module
                            and not DetailModuleType.GroupHead
                            and not DetailModuleType.RedundantModule);

                    if (mainModuleAdd)
                    {
                        AddedFirstModuleNotify.Invoke(new AddedFirstModuleEventArgs()
                        {
                            RackId = Id,
                            ModuleId = module.Id,
                            IsRedundantRack = IsRedundantRack
                        });
                    }
                    else if (simpleModuleAdd)
                    {
                        AddedModuleNotify.Invoke(new AddedModuleEventArgs()
                        {
                            RackId = Id,
                            ModuleId = module.Id,
                            IsRedundantRack = IsRedundantRack
                        });
                    }
                }
            }
            
            // The module state follows the rack state as in the RackState setter, except that any
            // state other than Remote gives Unknown.
            if (RackState == RackState.Remote)
            {
                module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Offline;
            }
            else
            {
                module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unknown;
            }
            
            return MyResult<Guid>.OK(module.Id);
        }

        /// <summary>
        /// Stricter than AddModuleToSlot: the slot must be empty whatever its occupant, and the
        /// module's exact type must be listed, so a None type is refused unless None is listed.
        /// </summary>
        public bool IsAvailableSlot(ModuleInfo module, int? slotIndex)
        {
            if (!slotIndex.HasValue)
            {
                return false;
            }

            if (!IsSlotInRange(slotIndex))
            {
                return false;
            }

            if (_slotInfoList[slotIndex.Value].ModuleInfo != null)
            {
                return false;
            }

            if (!_slotInfoList[slotIndex.Value].SupportModuleTypeList.Any(x =>
                    x == module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same checks as the module overload but takes the type directly, for callers
        /// that only know a device id.
        /// </summary>
        public bool IsAvailableSlot(DetailModuleType detailModuleType, int? slotIndex)
        {
            if (!slotIndex.HasValue)
            {
                return false;
            }

            if (!IsSlotInRange(slotIndex))
            {
                return false;
            }

            if (_slotInfoList[slotIndex.Value].ModuleInfo != null)
            {
                return false;
            }

            if (!_slotInfoList[slotIndex.Value].SupportModuleTypeList.Any(x => x == detailModuleType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The default Guid returns null without searching. Otherwise it returns the module of the
        /// first slot whose module has that Id, or null.
        /// </summary>
        public override ModuleInfo GetModuleInfoById(Guid moduleId)
        {
            if (moduleId == default)
            {
                return null;
            }

            return (from x in SlotInfoList.ToList() where x.ModuleInfo != null select x)
                .FirstOrDefault(x => x.ModuleInfo.Id == moduleId)?.ModuleInfo;
        }

        /// <summary>
        /// 透過 Slot Index 取得 moduleInfo
        /// </summary>
        public ModuleInfo GetModuleInfoBySlotIndex(int slotIndex)
        {
            SlotInfo slotInfo = GetSlotInfo(slotIndex);
            // GetSlotInfo gives null for an out-of-range index, so this returns null both for a
            // bad index and for an empty slot.
            if (slotInfo == null)
            {
                return null;
            }

            return slotInfo.ModuleInfo;
        }
        /// <summary>
        /// Example: in a four-slot rack where only slots 1 and 3 are empty and accept the module's
        /// type, the result is [1, 3].
        /// </summary>
        public List<int> GetAvailableSlotList(ModuleInfo module)
        {
            List<int> availableSlotList = new List<int>();
            for (int i = 0; i < _slotInfoList.Count; i++)
            {
                if (IsAvailableSlot(module, i))
                {
                    availableSlotList.Add(i);
                }
            }

            return availableSlotList;
        }

        /// <summary>
        /// 取得 Rack 機座 (Slot 有符合模組類型的清單)
        /// </summary>
        public List<int> GetAvailableSlotList(int deviceId)
        {
            // A device id with no known type gives null, and the result stays empty.
            var detailModuleType = DiaReader.GetDetailModuleTypeByDdfDeviceId(deviceId, false);
            List<int> availableSlotList = new List<int>();
            if (detailModuleType != null)
            {
                for (int i = 0; i < _slotInfoList.Count; i++)
                {
                    if (IsAvailableSlot(detailModuleType.Value, i))
                    {
                        availableSlotList.Add(i);
                    }
                }
            }

            return availableSlotList;
        }

        /// <summary>
        /// The range check repeats what IsAvailableSlot does, so the result always equals
        /// IsAvailableSlot(module, slotIndex).
        /// </summary>
        public bool CanAddModuleToSlot(int? slotIndex, ModuleInfo module)
        {
            if (!slotIndex.HasValue)
                return false;

            if (slotIndex < 0 || slotIndex >= _slotInfoList.Count)
                return false;

            return IsAvailableSlot(module, slotIndex);
        }

        /// <summary>
        /// Counts the slots from the description, occupied or not.
        /// </summary>
        public int GetSlotSize()
        {
            return _slotInfoList.Count;
        }

        /// <summary>
        /// Unlike the lookup methods, an out-of-range index throws here. An empty slot is a no-op
        /// that still returns true.
        /// </summary>
        public bool RemoveModuleBySlot(int slotIndex)
        {
            if (!IsSlotInRange(slotIndex))
            {
                throw new IndexOutOfRangeException();
            }

            if (_slotInfoList[slotIndex].ModuleInfo != null)
            {
                // Delegates to RemoveModuleByModuleId so that the will-remove and remove notices
                // fire.
                RemoveModuleByModuleId(_slotInfoList[slotIndex].ModuleInfo.Id, slotIndex);
            }

            return true;
        }

        /// <summary>
        /// Clears every slot directly, so no remove notice fires; it always returns true.
        /// </summary>
        public bool RemoveAllModule()
        {
            foreach (var slotInfo in _slotInfoList)
            {
                if (slotInfo.ModuleInfo != null)
                {
                    slotInfo.ModuleInfo = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps modules whose IsMainModule is true and clears the rest, also without notices.
        /// </summary>
        public bool RemoveAllModuleWithoutCPU()
        {
            foreach (var slotInfo in _slotInfoList)
            {
                if (slotInfo.ModuleInfo != null && !slotInfo.ModuleInfo.IsMainModule)
                {
                    slotInfo.ModuleInfo = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the module at the given index. WillRemoveModuleNotifty fires before the slot is
        /// cleared and RemoveModuleNotifty after, and the arguments carry the slot occupant's sync
        /// id. The moduleId is checked only against the default Guid and is passed into the
        /// arguments as given, not compared with the occupant. An index outside the list makes the
        /// List indexer throw.
        /// </summary>
        public bool RemoveModuleByModuleId(Guid moduleId, int slotIndex)
        {
            if (moduleId == default)
            {
                return false;
            }

            SlotInfo slotInfo = SlotInfoList.ToList()[slotIndex];
            if (slotInfo == null)
            {
                return true;
            }

            RemoveModuleEventArgs args = new RemoveModuleEventArgs(Id, moduleId, slotIndex, slotInfo.ModuleInfo.SyncId.Value,IsRedundantRack);
            // Subscribers see the module still in its slot during this notice.
            WillRemoveModuleNotifty.Invoke(args);

            slotInfo.ModuleInfo = null;
            RemoveModuleNotifty.Invoke(args);
            return true;
        }


        /// <summary>
        /// Finds the slot by module Id. An unknown Id returns true without any notice, while the
        /// default Guid returns false.
        /// </summary>
        public override bool RemoveModuleByModuleId(Guid moduleId)
        {
            if (moduleId == default)
            {
                return false;
            }

            SlotInfo slotInfo = (from x in SlotInfoList where x.ModuleInfo != null select x)
                .FirstOrDefault(x => x.ModuleInfo.Id == moduleId);
            if (slotInfo == null)
            {
                return true;
            }

            // The index is taken from the slot's list position, so the arguments use the same
            // positional slot index as the rest of the class.
            int slotIndex = SlotInfoList.ToList().IndexOf(slotInfo);

            RemoveModuleEventArgs args = new RemoveModuleEventArgs(Id, moduleId, slotIndex, slotInfo.ModuleInfo.SyncId.Value,IsRedundantRack);
            WillRemoveModuleNotifty.Invoke(args);

            slotInfo.ModuleInfo = null;
            RemoveModuleNotifty.Invoke(args);   
            return true;
        }

        /// <summary>
        /// Restricts only when the rack already holds a main module and redundant mode is on. In
        /// that case only the four product codes in the local function pass, and every other code
        /// fails with AddModuleToMainRackInRedundantModeError.
        /// </summary>
        public MyResult CanAppendModuleInEnableRedundantMode(string prodCode, bool isEnableRedundantMode = true)
        {
            var haveMainModule = _slotInfoList.FirstOrDefault(x => x.ModuleInfo != null && x.ModuleInfo.IsMainModule) !=
                                 null;
            if (haveMainModule && isEnableRedundantMode)
            {
                if (!IsRestrictionNioModuleInRedundantMode(prodCode))
                {
                    return MyResult.Failure(Message.AddModuleToMainRackInRedundantModeError);
                }
            }

            return MyResult.OK();

            // 本體機能規格，在 Redundant Mode 下的限制規則
            bool IsRestrictionNioModuleInRedundantMode(string productCode)
            {
                if (productCode == "0x000000005881" ||
                    productCode == "0x000000005882" ||
                    productCode == "0x000000005841" ||
                    productCode == "0x000000005842")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A null restriction passes. With a main module present, a module whose SupportGroup is
        /// Remote fails with the remote-group message. Without one, a Master-only module fails with
        /// the main-group message. A non-null deviceName selects the message variant that formats
        /// in the name.
        /// </summary>
        public MyResult CanAppendModuleByInstallRestriction(IInstallRestrictions installRestriction,
            string deviceName = null)
        {
            if (installRestriction == null)
            {
                return MyResult.OK();
            }

            var haveMainModule = _slotInfoList.FirstOrDefault(x => x.ModuleInfo != null && x.ModuleInfo.IsMainModule) !=
                                 null;
            if (haveMainModule)
            {
                if (installRestriction.SupportGroup == ModuleSupportGroup.Remote)
                {
                    if (deviceName == null)
                    {
                        return new MyResult()
                        {
                            Result = false,
                            ErrorMessage = Message.ModuleCanOnlyBePlacedInTheRemoteGroup
                        };
                    }

                    return new MyResult()
                    {
                        Result = false,
                        ErrorMessage = string.Format(Message.ModuleCanOnlyBePlacedInTheRemoteGroupWithDeviceName,
                            deviceName)
                    };
                }

                return new MyResult() { Result = true };
            }
            else
            {
                if (installRestriction.SupportGroup == ModuleSupportGroup.Master)
                {
                    if (deviceName == null)
                    {
                        return new MyResult()
                        {
                            Result = false,
                            ErrorMessage = Message.ModuleCanOnlyBePlacedInTheMainGroup
                        };
                    }

                    return new MyResult()
                    {
                        Result = false,
                        ErrorMessage =
                            string.Format(Message.ModuleCanOnlyBePlacedInTheMainGroupWithDeviceName, deviceName)
                    };
                }

                return new MyResult() { Result = true };
            }
        }

        /// <summary>
        /// Counts the candidate plus every placed module whose product code is one of the three in
        /// IsEmcModule, and fails when the total exceeds 8. A candidate outside that list, or
        /// isSameRackId true, returns OK at once without counting. Example: with 8 such modules
        /// placed, a new one makes 9 and fails; with 7 placed it makes 8 and passes.
        /// </summary>
        public MyResult CanAppendModuleByEmcRuleRestriction(string prodCode, bool isSameRackId = false)
        {
            // 本體機能規格，EMC 防呆規則
            bool IsEmcModule(string productCode)
            {
                if (productCode == "0x0000000060C3" ||
                    productCode == "0x0000000060C4" ||
                    productCode == "0x0000000060C5")
                {
                    return true;
                }

                return false;
            }


            var quantity = 0;
            if (IsEmcModule(prodCode) && !isSameRackId)
            {
                quantity++;
            }
            else
            {
                return MyResult.OK();
            }


            foreach (var el in SlotInfoList)
            {
                if (el.ModuleInfo != null &&
                    IsEmcModule(el.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode))
                {
                    quantity++;
                }
            }

            if (quantity > 8)
            {
                return MyResult.Failure(string.Format(Message.LimitRackEmcModuleQuantity, 8));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Counts SM_CPU_Module entries whose product code is not one of the two in IsScmModule,
        /// including the candidate unless isSameRackId is set, and fails above 8. Unlike the EMC
        /// rule it always scans the rack, so a rack already over 8 fails even for an unrelated
        /// candidate.
        /// </summary>
        public MyResult CanAppendModuleByNioRuleRestriction(DetailModuleType detailModuleType, string prodCode,
            bool isSameRackId = false)
        {
            // 本體機能規格，SCM 防呆規則
            bool IsScmModule(string productCode)
            {
                if (productCode == "0x000000005841" ||
                    productCode == "0x000000005842")
                {
                    return true;
                }

                return false;
            }

            var quantity = 0;
            if (detailModuleType == DetailModuleType.SM_CPU_Module && !IsScmModule(prodCode) && !isSameRackId)
            {
                quantity++;
            }


            foreach (var el in SlotInfoList)
            {
                if (el.ModuleInfo != null)
                {
                    var detailModule = el.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration;
                    var modulePordCode = detailModule.DdfInfo.Basic.Device.ProdCode;
                    var moduleDetailType = detailModule.ProductInfo.DetailModuleType;
                    if (!IsScmModule(modulePordCode) && moduleDetailType == DetailModuleType.SM_CPU_Module)
                    {
                        quantity++;
                    }
                }
            }

            if (quantity > 8)
            {
                return MyResult.Failure(string.Format(Message.LimitRackNioModuleQuatity, 8));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Returns null for a missing or out-of-range index instead of throwing.
        /// </summary>
        public SlotInfo GetSlotInfo(int? slotIndex)
        {
            if (!IsSlotInRange(slotIndex))
            {
                return null;
            }

            return _slotInfoList[slotIndex.Value];
        }

        /// <summary>
        /// Returns the index of the first slot whose module has the Id, or null if no slot does.
        /// </summary>
        public int? GetSlotIndex(Guid moduleId)
        {
            for (int i = 0; i < _slotInfoList.Count; i++)
            {
                if (_slotInfoList[i].ModuleInfo != null && _slotInfoList[i].ModuleInfo.Id == moduleId)
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the copy through the private constructor. The double cast throws at run time if T
        /// is not EntityRack or a type it converts to.
        /// </summary>
        public override T Clone<T>(ReferenceInt autoSyncId)
        {
            return (T)(object)new EntityRack(autoSyncId, this);
        }

        /// <summary>
        /// Reads the rack name, the first description entry and the icon for the device id. Without
        /// a description entry it returns null before setting Image or adding slots. Each slot is
        /// added in ascending Id with its supported types, default module id and a rectangle at y
        /// 0, 22 wide and 65 high.
        /// </summary>
        private IDdfInfo Parser(int diaDeviceId)
        {
            Name = DiaReader.GetRackName(diaDeviceId);
            var ddfInfo = DiaReader.GetDdfInfos(diaDeviceId).FirstOrDefault();

            if (ddfInfo == null)
            {
                return null;
            }

            Image = DiaReader.GetProductListIcon(diaDeviceId, Name);

            foreach (var slot in ddfInfo.UserDefine.SlotList.OrderBy(x => x.Id))
            {
                SlotInfo slotInfo = new SlotInfo();
                slotInfo.SupportModuleTypeList.AddRange(slot.TypeList);
                var slotWidth = 22;
                var slotHeight = 65;
                var defaultOffset = 12;
                // Example: slot Id 2 gets x = 12 + 2 × 22 = 56, or 16 + 44 = 60 when the name
                // contains R and the product function is GroupHead.
                if (Name.Contains("R") && ddfInfo.Product.ProductInformation.ProdFuncName ==
                    DetailModuleType.GroupHead)
                {
                    defaultOffset = 16; // For First Slot for CPU in R rack
                }

                var locationX = defaultOffset + slot.Id * slotWidth;
                var locationY = 0;

                slotInfo.SlotSize = new System.Windows.Rect(locationX, locationY, slotWidth, slotHeight);
                slotInfo.DefaultModuleId = slot.ModuleId;
                _slotInfoList.Add(slotInfo);
            }

            return ddfInfo;
        }

        /// <summary>
        /// The shared bounds check: null, negative, or at least the slot count is out of range.
        /// With 10 slots, for example, only indexes 0 through 9 pass.
        /// </summary>
        private bool IsSlotInRange(int? slotIndex)
        {
            if (!slotIndex.HasValue)
                return false;
            if (slotIndex < 0 || slotIndex >= _slotInfoList.Count)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Carries only the module that is being moved to the unplug list.
    /// </summary>
    public sealed class MoveToUnplugListEventArgs : EventArgs
    {
        public ModuleInfo ModuleInfo { get; set; }
    }

    /// <summary>
    /// Immutable arguments shared by the will-remove and remove notices, so both see the same slot
    /// index and sync id.
    /// </summary>
    public sealed class RemoveModuleEventArgs : EventArgs
    {
        public RemoveModuleEventArgs(Guid rackId, Guid moduleId, int? slotIndex, int? syncId, bool isRedundantRack = false)
        {
            RackId = rackId;
            ModuleId = moduleId;
            SlotIndex = slotIndex;
            SyncId = syncId;
            IsRedundantRack = isRedundantRack;
        }

        public Guid RackId { get; }

        public Guid ModuleId { get; }

        public int? SlotIndex { get; }

        public int? SyncId { get; }
        public bool IsRedundantRack { get; }
    }

    /// <summary>
    /// Identifies a source and a destination module by Guid, plus an AppendDirection for the
    /// insertion.
    /// </summary>
    public sealed class InsertedModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }
        public Guid SrcModuleId { get; set; }

        public Guid DstModuleId { get; set; }
        public AppendDirection Direction { get; set; }
    }

    /// <summary>
    /// Uses nullable int identifiers and a ModulePosition, unlike the Guid-based argument classes
    /// around it.
    /// </summary>
    public sealed class MovedModuleEventArgs : EventArgs
    {
        public int? SrcModuleId { get; set; }

        public int? DstRackId { get; set; }

        public int? DstModuleId { get; set; }

        public ModulePosition Direction { get; set; }
    }

    /// <summary>
    /// Carries the rack and module Guids with the side given by AppendDirection.
    /// </summary>
    public sealed class AppendedModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }
        public Guid ModuleId { get; set; }

        public AppendDirection Direction { get; set; }
    }
}
