/*
 * Keeps the list of function card slots for the chosen function card box type, built from the
 * description file's mode entry that matches the module mode. Only physical ports whose function
 * card list is non-empty take part. ChangeBoxType rebuilds the slot list and raises
 * SlotChangedNotify for the affected ports. AddFunctionCardSlot checks a requested slot type
 * against the port's cards, replaces that port's slot and raises the same event. Both constructors
 * set the mode and description before building the list, because the builder reads them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase.Properties;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class FunctionCardBox : IFunctionCardBox
    {
        /// <summary>
        /// Selects which entry of _ddfInfo.UserDefine.ModeList every lookup in this class uses.
        /// </summary>
        private readonly ModuleMode _moduleMode;
        private IDdfInfo _ddfInfo;
        /// <summary>
        /// Holds at most one slot per physical port id, because AddFunctionCardSlot removes a
        /// port's slot before adding a new one.
        /// </summary>
        private List<FunctionCardSlot> _functionCardSlotList;

        public FunctionCardBox(FunctionCardBoxType functionCardBoxType, ModuleMode moduleMode, IDdfInfo ddfInfo)
        {
            // These two fields must be set before the slot list is built below, since
            // GetFunctionCardSlotByFunctionCardBox reads both.
            _moduleMode = moduleMode;
            _ddfInfo = ddfInfo;
            SlotChangedNotify = new MyEventHandler<SlotChangedEventArgs>();
            Type = functionCardBoxType;
            _functionCardSlotList = GetFunctionCardSlotByFunctionCardBox(Type);
        }

        public FunctionCardBox()
        {
            // With type None the slot builder returns an empty list before it reads _ddfInfo,
            // which this constructor leaves unset.
            Type = FunctionCardBoxType.None;
            SlotChangedNotify = new MyEventHandler<SlotChangedEventArgs>();
            _functionCardSlotList = GetFunctionCardSlotByFunctionCardBox(Type);
        }

        public FunctionCardBoxType Type { get; private set; }

        public IEnumerable<FunctionCardSlot> FunctionCardSlotList => _functionCardSlotList;

        public MyEventHandler<SlotChangedEventArgs> SlotChangedNotify { get; set; }

        public Bitmap Image
        {
            get
            {
                // None and every enclosure type fall through to the default and show the same
                // bitmap as AS_FEN01.
                switch (Type)
                {
                    case FunctionCardBoxType.AS_FEN01:
                        return Resources.as_fen01_44x150;
                    case FunctionCardBoxType.AS_FEN02:
                        return Resources.as_fen02_44x150;
                    case FunctionCardBoxType.AS_FPFN02:
                        return Resources.as_fpfn02_44x150;
                    case FunctionCardBoxType.AS_FOPC02:
                        return Resources.as_fopc02_44x150;
                    case FunctionCardBoxType.AS_FFTP01:
                        return Resources.as_fftp01_44x150;
                    default:
                        return Resources.as_fen01_44x150;
                }
            }
        }

        public void ChangeBoxType(FunctionCardBoxType functionCardBoxType)
        {
            // Selecting the current type again rebuilds nothing and raises no event.
            if (Type == functionCardBoxType)
            {
                return;
            }

            Type = functionCardBoxType;
            // The builder runs while _functionCardSlotList still holds the old list, so enclosure
            // types keep the slots already set on ports that remain card-capable.
            _functionCardSlotList = GetFunctionCardSlotByFunctionCardBox(functionCardBoxType);
            // An empty result covers type None and a mode with no card-capable ports; no event is
            // raised then.
            if (!_functionCardSlotList.Any())
            {
                return;
            }

            if (functionCardBoxType == FunctionCardBoxType.AS_FEN01)
            {
                // The first and last card-capable ports each get a None notification. With a
                // single such port, the same port id is sent twice.
                var physicalPortHasCardList = GetModeInformation(_moduleMode).PhysicalPortList.Where(x => x.FunctionCardList.Any());

                // Set Physical Port Function Card By First Port
                SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = physicalPortHasCardList.First().Id, FunctionCardSlotType = FunctionCardSlotType.None });

                // Set Physical Port Function Last
                SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = physicalPortHasCardList.Last().Id, FunctionCardSlotType = FunctionCardSlotType.None });
            }
            else if (functionCardBoxType == FunctionCardBoxType.AS_FEN02)
            {
                var physicalPortHasCardList = GetModeInformation(_moduleMode).PhysicalPortList.Where(x => x.FunctionCardList.Any());

                // Set Physical Port Function Card By CardSlotType With AS_FEN02
                string cardSlotTypeHexString = "0x" + 0x2000107.ToString("X");
                var physicalPortList = physicalPortHasCardList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                // First() throws when no card-capable port lists this ModuleID, but the builder
                // call above has already done the same First() lookup.
                SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = physicalPortList.First().Id, FunctionCardSlotType = FunctionCardSlotType.AS_FEN02 });
            }
            else if (functionCardBoxType == FunctionCardBoxType.AS_FPFN02)
            {
                var physicalPortHasCardList = GetModeInformation(_moduleMode).PhysicalPortList.Where(x => x.FunctionCardList.Any());

                // Set Physical Port Function Card By CardSlotType With AS_FPFN02
                string cardSlotTypeHexString = "0x" + 0x2000108.ToString("X");
                var physicalPortList = physicalPortHasCardList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = physicalPortList.First().Id, FunctionCardSlotType = FunctionCardSlotType.AS_FPFN02 });
            }
            else if (functionCardBoxType == FunctionCardBoxType.AS_FOPC02)
            {
                var physicalPortHasCardList = GetModeInformation(_moduleMode).PhysicalPortList.Where(x => x.FunctionCardList.Any());

                // Set Physical Port Function Card By CardSlotType with AS_FOPC02
                string cardSlotTypeHexString = "0x" + 0x2000109.ToString("X");
                var physicalPortList = physicalPortHasCardList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = physicalPortList.First().Id, FunctionCardSlotType = FunctionCardSlotType.AS_FOPC02 });
            }
            else if (functionCardBoxType == FunctionCardBoxType.AS_FFTP01)
            {
                var physicalPortHasCardList = GetModeInformation(_moduleMode).PhysicalPortList.Where(x => x.FunctionCardList.Any());

                // Set Physical Port Function Card By CardSlotType with AS_FFTP01
                string cardSlotTypeHexString = "0x" + 0x200010A.ToString("X");
                var physicalPortList = physicalPortHasCardList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = physicalPortList.First().Id, FunctionCardSlotType = FunctionCardSlotType.AS_FFTP01 });
            }
        }

        public bool AddFunctionCardSlot(int functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            // The port id must exist in the mode's port list, because FirstOrDefault returns null
            // otherwise and .FunctionCardList is then read from null.
            var can = GetModeInformation(_moduleMode).PhysicalPortList.FirstOrDefault(x => x.Id == functionCardPhysicalPortId).FunctionCardList;
            // Slot type None is always allowed. Any other type needs a card on this port whose
            // ModuleID, parsed as hex, equals the enum value.
            if (!GetFunctionCardSlotTypeList(can).Any(x => x == slotType) && slotType != FunctionCardSlotType.None)
            {
                return false;
            }

            var s = _functionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == functionCardPhysicalPortId);
            // Re-adding the type a port already has returns true and raises no event.
            if (s != null && s.Type == slotType)
            {
                return true;
            }

            // Drops any existing slot for this port first, which keeps one slot per port id.
            RemoveFunctionCardSlot(functionCardPhysicalPortId);
            _functionCardSlotList.Add(new FunctionCardSlot(slotType, functionCardPhysicalPortId));
            SlotChangedNotify.Invoke(new SlotChangedEventArgs() { FunctionCardPhysicalPortId = functionCardPhysicalPortId, FunctionCardSlotType = slotType });
            return true;
        }

        public List<FunctionCardSlot> GetFunctionCardSlotByFunctionCardBox(FunctionCardBoxType functionCardBoxType)
        {
            if (functionCardBoxType == FunctionCardBoxType.None)
            {
                return new List<FunctionCardSlot>();
            }

            // FirstOrDefault returns null when no mode entry matches _moduleMode, so a matching
            // entry is required here.
            var physicalPortList = _ddfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode).PhysicalPortList.Where(x => x.FunctionCardList.Any());

            if (!physicalPortList.Any())
            {
                return new List<FunctionCardSlot>();
            }

            switch (functionCardBoxType)
            {
                case FunctionCardBoxType.None:
                    return new List<FunctionCardSlot>();
                case FunctionCardBoxType.AS_FEN01:
                    {
                        var functionCardSlotList = new List<FunctionCardSlot>();
                        foreach (var physicalPort in physicalPortList)
                        {
                            // AS_FEN01 gives every card-capable port an empty slot; for example
                            // ports 3 and 7 yield two slots with type None.
                            functionCardSlotList.Add(new FunctionCardSlot(FunctionCardSlotType.None, physicalPort.Id));
                        }

                        return functionCardSlotList;
                    }

                case FunctionCardBoxType.AS_FEN02:
                    {
                        string cardSlotTypeHexString = "0x" + 0x2000107.ToString("X");
                        physicalPortList = physicalPortList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                        // These single-card boxes give exactly one slot, on the first port whose
                        // cards include the box's ModuleID.
                        return new List<FunctionCardSlot>() { new FunctionCardSlot(FunctionCardSlotType.AS_FEN02, physicalPortList.First().Id) };
                    }

                case FunctionCardBoxType.AS_FPFN02:
                    {
                        string cardSlotTypeHexString = "0x" + 0x2000108.ToString("X");
                        physicalPortList = physicalPortList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                        return new List<FunctionCardSlot>() { new FunctionCardSlot(FunctionCardSlotType.AS_FPFN02, physicalPortList.First().Id) };
                    }

                case FunctionCardBoxType.AS_FOPC02:
                    {
                        string cardSlotTypeHexString = "0x" + 0x2000109.ToString("X");
                        physicalPortList = physicalPortList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                        return new List<FunctionCardSlot>() { new FunctionCardSlot(FunctionCardSlotType.AS_FOPC02, physicalPortList.First().Id) };
                    }

                case FunctionCardBoxType.AS_FFTP01:
                    {
                        string cardSlotTypeHexString = "0x" + 0x200010A.ToString("X");
                        physicalPortList = physicalPortList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));
                        return new List<FunctionCardSlot>() { new FunctionCardSlot(FunctionCardSlotType.AS_FFTP01, physicalPortList.First().Id) };
                    }

                // The enclosure types (Mode1 to Mode5, Standard, Slot_*, SubModule*Slot, *Slots)
                // keep one slot on every card-capable port; a card already set on a port stays.
                default:
                    // During construction _functionCardSlotList is still null, so the
                    // null-conditional makes every port start as None. On a later rebuild, a port
                    // that already had a slot keeps that slot object.
                    return physicalPortList.Select(x => _functionCardSlotList?.FirstOrDefault(y => y.PhysicalPortId == x.Id) ?? new FunctionCardSlot(FunctionCardSlotType.None, x.Id)).ToList();
            }
        }

        public int? GetFunctionCardPortId(FunctionCardBoxSlot functionCardBoxSlot)
        {
            // Type None returns null even if slots were added to the list through
            // AddFunctionCardSlot.
            if (Type == FunctionCardBoxType.None)
            {
                return null;
            }

            // Slot1 maps to the lowest port id and any other value maps to the highest. For ports
            // 3 and 7 that gives 3 and 7; with one slot both give the same id, and with no slots
            // both give null.
            if (functionCardBoxSlot == FunctionCardBoxSlot.Slot1)
            {
                return _functionCardSlotList.OrderBy(x => x.PhysicalPortId).FirstOrDefault()?.PhysicalPortId;
            }
            else
            {
                return _functionCardSlotList.OrderBy(x => x.PhysicalPortId).LastOrDefault()?.PhysicalPortId;
            }
        }

        /// <summary>
        /// Use PhysicalPortID to remove FunctionCardSlot
        /// </summary>
        /// <param name="functionCardSlotIndex">PhysicalPortID</param>
        private void RemoveFunctionCardSlot(int functionCardSlotIndex)
        {
            var selectedFunctionCard = _functionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == functionCardSlotIndex);
            // A port with no slot is left as it is, which lets AddFunctionCardSlot call this
            // without checking first.
            if (selectedFunctionCard == null)
            {
                return;
            }

            _functionCardSlotList.Remove(selectedFunctionCard);
        }

        private IMode GetModeInformation(ModuleMode moduleMode)
        {
            // The match uses the _moduleMode field, not the argument, and returns null when no
            // entry matches.
            return _ddfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);
        }

        private List<FunctionCardSlotType> GetFunctionCardSlotTypeList(IReadOnlyList<IFunctionCard> functionCardList)
        {
            var functionCardSlotTypeList = new List<FunctionCardSlotType>();
            foreach (var functionCard in functionCardList)
            {
                // Each card's hex ModuleID string is parsed to an int and cast to the slot enum.
                // This works because the slot type values equal the card module IDs, so
                // "0x2000107" can match FunctionCardSlotType.AS_FEN02.
                var functionCardSlotType = (FunctionCardSlotType)functionCard.ModuleID.ConvertHexStringToInt32();
                functionCardSlotTypeList.Add(functionCardSlotType);
            }

            return functionCardSlotTypeList;
        }
    }
}
