/*
 * Assigns and checks device-range start addresses for the modules of a master node that is
 * expected to hold exactly one rack, a VirtualRack. The constructor takes the start and end limits
 * from the main module's hardware configuration, which must implement IDeviceRangeRule. Update and
 * Rearrange both rebuild every module's start values from those limits. They walk the modules in
 * list order and advance four cursors: X, Y, D read (DWORD inputs) and D write (DWORD outputs).
 * CheckIfCreateModule runs the same accumulation with the new module appended, without writing
 * anything, and then compares the totals with the end limits and a combined X+Y word limit. Moving
 * a module between racks, resetting values and setting individual module start values are refused
 * or throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using MoreLinq;
using Obledex.PLC.Common.Interface.DeviceBase;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    public class DeviceRangeRuleAs524cVariant : DeviceRangeRuleBase
    {
        /// <summary>
        /// Master node cast to NodeInfo_AS; the cast throws InvalidCastException if the station's
        /// master node is another type. It supplies the rack list and the modules of every
        /// operation.
        /// </summary>
        readonly NodeInfo_AS _masterNode;
        /// <summary>
        /// Source of every start and end constant and of the combined X+Y word limit used by the
        /// checks below.
        /// </summary>
        readonly IDeviceRangeRule _deviceRangeRule;
        public DeviceRangeRuleAs524cVariant(StationBase station) : base(station)
        {
            _masterNode = (NodeInfo_AS)station.MasterNode;
            // Construction fails with InvalidOperationException unless the main module's hardware
            // configuration also acts as the range rule.
            if (!(_masterNode.GetMainModuleBase().FieldBus.HardwareConfiguration is IDeviceRangeRule deviceRangeRule))
            {
                throw new InvalidOperationException();
            }
            _deviceRangeRule = deviceRangeRule;
        }

        /// <summary>
        /// Builds one list per module, then flattens them. Each module's list holds the mapping
        /// information of its parameter values that have one, followed by its Input range and then
        /// its Output range, each added only when its Size is above zero.
        /// </summary>
        public override IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing)
        {
            return _masterNode.GetAllModuleInfoList().Select(x => x.Modulebase).ToList()
                .SelectMany(x =>
                {
                    // Cast throws InvalidCastException if any mapping information does not
                    // implement IDeviceRangeInformation.
                    var deviceRanges = x.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(d => d.MappingInformation != null).Select(d => d.MappingInformation).Cast<IDeviceRangeInformation>().ToList();
                    if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
                    {
                        deviceRanges.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input);
                    }

                    if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
                    {
                        deviceRanges.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output);
                    }
                    // The callback receives the module's own list before it is returned, so
                    // anything it adds to or removes from that list appears in the result. A null
                    // callback is skipped.
                    postProcessing?.Invoke(x.Id, deviceRanges);
                    return deviceRanges;
                })
                .ToList();
        }

        /// <summary>
        /// Update and Rearrange do the same full recompute from the rule constants; neither adjusts
        /// ranges incrementally.
        /// </summary>
        public override void Update()
        {
            UpdateDeviceRangeInVirtualRack();
        }

        public override void Rearrange()
        {
            UpdateDeviceRangeInVirtualRack();
        }

        /// <summary>
        /// No function-card ranges are kept by this rule, so there is nothing to refresh.
        /// </summary>
        public override void UpdateFunctionCard()
        {

        }

        /// <summary>
        /// For X and Y, returns the next free address after the module with the highest start:
        /// start 10 with WordCountFillSize 2 gives 12. For DWORD, returns the last address used,
        /// inclusive: output start 100 with Size 3 gives 102. Only Output ranges are examined for
        /// DWORD. With no module of the type, the rack's stored start address is returned.
        /// </summary>
        public override uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            var rackInfoList = _masterNode.GetRackInfoList().ToList();
            // An empty rack list is reported before the index is range-checked.
            if (!rackInfoList.Any())
            {
                throw new InvalidOperationException("Cannot find rackInfo.");
            }
            if (rackIndex < 0 || rackIndex >= rackInfoList.Count)
            {
                throw new ArgumentOutOfRangeException("Cannot find rackInfo.");
            }
            var rackInfo = rackInfoList[rackIndex];

            uint value = 0;
            var moduleBaseList = rackInfo.GetModuleBaseList();

            switch (type)
            {
                case DataType.xDx:
                    var typeXList = moduleBaseList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(type));
                    if (typeXList.Any())
                    {
                        // MoreLinq MaxBy yields every module that shares the highest start value,
                        // and FirstOrDefault takes the first of them. The Any check above
                        // guarantees at least one.
                        var module = typeXList.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue).FirstOrDefault();
                        var moduleStartAddress = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        var wordCount = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        value = moduleStartAddress + wordCount;
                    }
                    else
                    {
                        value = rackInfo.DeviveRangeStartAddressTypeX;
                    }
                    break;
                case DataType.yDy:
                    var typeYList = moduleBaseList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (typeYList.Any())
                    {
                        var module = typeYList.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue).FirstOrDefault();
                        var moduleStartAddress = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        var wordCount = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                        value = moduleStartAddress + wordCount;
                    }
                    else
                    {
                        value = rackInfo.DeviveRangeStartAddressTypeY;
                    }
                    break;
                case DataType.DWORD:
                    var typeDList = moduleBaseList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (typeDList.Any())
                    {
                        var module = typeDList.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue).FirstOrDefault();
                        var moduleStartAddress = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        // Unlike the X and Y branches, this gives the inclusive end address rather
                        // than the next free one.
                        var endAddress = moduleStartAddress + module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size - 1;
                        value = endAddress;
                    }
                    else
                    {
                        value = rackInfo.DeviveRangeStartAddressTypeD;
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unable to calculate device range");
            }
            return value;
        }

        /// <summary>
        /// Validates, stores the rack's start address for the type, then reruns Update.
        /// CheckDeviceRangeIfSetStartValue throws InvalidOperationException, so a call here ends in
        /// that exception.
        /// </summary>
        public MyResult SetStartValue(Guid rackId, DataType type, uint value)
        {
            var checkResult = CheckDeviceRangeIfSetStartValue(rackId, type, value);
            if (!checkResult.Result)
            {
                return checkResult;
            }

            var rackInfo = _masterNode.GetRackInfoByRackId(rackId);
            switch (type)
            {
                case DataType.xDx: // DX
                    rackInfo.DeviveRangeStartAddressTypeX = value;
                    break;
                case DataType.yDy: // DY
                    rackInfo.DeviveRangeStartAddressTypeY = value;
                    break;
                case DataType.DWORD: // DW
                    rackInfo.DeviveRangeStartAddressTypeD = value;
                    break;
                default:
                    break;
            }
            Update();
            return MyResult.OK();
        }

        /// <summary>
        /// A move inside the same rack is accepted as is. A move to any other rack throws, because
        /// this device has only its main rack.
        /// </summary>
        public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            if (srcRackId == dstRackId)
            {
                return MyResult.OK();
            }

            throw new InvalidOperationException("AS524C has no RTU");
        }

        /// <summary>
        /// Rejects an unknown target rack, then checks the combined X+Y size across all racks. It
        /// then starts from the target rack's stored X, Y and D addresses and accumulates the sizes
        /// of its modules plus the new one. It continues through any later racks and checks the
        /// totals against the end limits. Example: stored X start 0, an existing X module with
        /// WordCountFillSize 2 and a new one of 1 give an X total of 3.
        /// </summary>
        public override MyResult CheckIfCreateModule(Guid targetRackId,ModuleBase createModuleBase)
        {
            var targetRackInfo = _masterNode.GetRackInfoByRackId(targetRackId);
            if (targetRackInfo == null)
            {
                throw new InvalidOperationException();
            }
            var checkResult = CheckDeviceRangeTotalXYSizeIfCreateModule(createModuleBase);
            if (!checkResult.Result)
            {
                return checkResult;
            }

            uint accumulateValueX = targetRackInfo.DeviveRangeStartAddressTypeX;
            uint accumulateValueY = targetRackInfo.DeviveRangeStartAddressTypeY;
            uint accumulateValueD = targetRackInfo.DeviveRangeStartAddressTypeD;
            var tmp = targetRackInfo.GetModuleBaseList();
            // The new module is counted last, matching the position it would take when addresses
            // are assigned in list order.
            tmp.Add(createModuleBase);
            CalculateDeviceRangeAllTypeAccumulateValue(tmp, ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);

            // With the single rack this device uses, this index equals the rack count, so the loop
            // below does not run.
            var nextRackIndex = GetRackIndexByRackId(targetRackId) + 1;
            var rackInfoList = _masterNode.GetRackInfoList().ToList();

            for (int i = nextRackIndex; i < rackInfoList.Count; i++)
            {
                var nextRackInfo = rackInfoList[i];
                if (nextRackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                // A later rack's stored start replaces the running total only when it is higher,
                // so a gap before that rack counts toward the final total.
                if (nextRackInfo.DeviveRangeStartAddressTypeX > accumulateValueX)
                {
                    accumulateValueX = nextRackInfo.DeviveRangeStartAddressTypeX;
                }
                if (nextRackInfo.DeviveRangeStartAddressTypeY > accumulateValueY)
                {
                    accumulateValueY = nextRackInfo.DeviveRangeStartAddressTypeY;
                }
                if (nextRackInfo.DeviveRangeStartAddressTypeD > accumulateValueD)
                {
                    accumulateValueD = nextRackInfo.DeviveRangeStartAddressTypeD;
                }

                CalculateDeviceRangeAllTypeAccumulateValue(nextRackInfo.GetModuleBaseList(), ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);
            }

            // Check Device Range for the virtual rack.
            var rackIndex = rackInfoList.Count - 1;
            return CheckDeviceRangeInRangeByAllType(rackIndex, accumulateValueX, accumulateValueY, accumulateValueD);
        }

        /// <summary>
        /// Nothing is recorded at creation; the module's addresses are assigned on the next Update
        /// or Rearrange.
        /// </summary>
        public override MyResult SetCreateModule(ModuleBase creatModuleBase)
        {
            // Only refresh in the UpdateDeviceRangeInVirtualRack
            return MyResult.OK();
        }

        /// <summary>
        /// Module addresses come only from their order in the rack, so no single module's start
        /// value is editable.
        /// </summary>
        public override bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            return false;
        }

        public override bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return false;
        }

        public override string GetDeviceRangeDescription(DataType dataType)
        {
            return string.Empty;
        }

        public override MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            throw new InvalidOperationException("Main group cannot reset value.");
        }

        /// <summary>
        /// No per-module state to clear; the next recompute assigns addresses again.
        /// </summary>
        public override MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            return MyResult.OK();
        }

        public override void ArrangeAfterInitial()
        {
        }

        /// <summary>
        /// Update the device range in the virtual rack.
        /// </summary>
        private void UpdateDeviceRangeInVirtualRack()
        {
            // The D cursors for read (inputs) and write (outputs) advance separately. Only the X,
            // Y and D-read starting points are stored on the rack.
            uint accumulateX = 0;
            uint accumulateY = 0;
            uint accumulateDRead = 0;
            uint accumulateDWrite = 0;

            var rackInfoList = _masterNode.GetRackInfoList().ToList();

            // With no racks there is nothing to assign, and the method returns without error.
            if (!rackInfoList.Any())
            {
                return;
            }

            for (int i = 0; i < rackInfoList.Count; i++)
            {
                // Only one rack is allowed. A second rack throws after the first rack's modules
                // have already been rewritten.
                if (i > 0)
                {
                    throw new InvalidOperationException("invalid rack");
                }

                var rackInfo = rackInfoList[i];
                if (!(rackInfoList[i] is VirtualRack))
                {
                    throw new InvalidOperationException();
                }

                // The cursors restart from the rule constants on every call, so start addresses
                // stored on the rack are overwritten each time.
                accumulateX = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
                rackInfo.DeviveRangeStartAddressTypeX = accumulateX;
                accumulateY = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                rackInfo.DeviveRangeStartAddressTypeY = accumulateY;
                accumulateDRead = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                rackInfo.DeviveRangeStartAddressTypeD = accumulateDRead;
                // The D-write starting point stays local and is not stored on the rack.
                accumulateDWrite = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D_WRITE;
                // Set Module
                SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref accumulateX, ref accumulateY, ref accumulateDRead, ref accumulateDWrite);
            }
        }

        /// <summary>
        /// Set All Module Device Range in virtual rack.
        /// </summary>
        /// <param name="rackInfo">The rack information.</param>
        /// <param name="accumulateX">accumulate X value.</param>
        /// <param name="accumulateY">accumulate Y value.</param>
        /// <param name="accumulateDRead">accumulate D value.</param>
        /// <param name="accumulateDWrite">accumulate D value.</param>
        private void SetAllModuleDeviceRangeInVirtualRack(RackInfo rackInfo, ref uint accumulateX, ref uint accumulateY, ref uint accumulateDRead, ref uint accumulateDWrite)
        {
            // Assigns consecutive addresses in the rack's module order, so reordering modules
            // changes every later address. A module with an unexpected data type throws, leaving
            // the modules before it already updated.
            foreach (var moduleBase in rackInfo.GetModuleBaseList())
            {
                var dr = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                // Both ranges are switched to IEC representation whenever addresses are assigned.
                dr.Input.UseIecRepresentation = true;
                dr.Output.UseIecRepresentation = true;

                uint wordCountAlign = 0;

                switch (dr.Input.DataType)
                {
                    case DataType.xDx:
                        dr.Input.StartValue = accumulateX;
                        wordCountAlign = dr.Input.WordCountFillSize;
                        accumulateX += wordCountAlign;
                        break;
                    case DataType.DWORD:
                        dr.Input.StartValue = accumulateDRead;
                        // D blocks are rounded up to an even count: Size 3 advances the cursor by
                        // 4, and Size 4 by 4.
                        if (dr.Input.Size % 2 == 1)
                        {
                            accumulateDRead += (dr.Input.Size + 1);
                        }
                        else
                        {
                            accumulateDRead += dr.Input.Size;
                        }
                        break;
                    case DataType.NULL:
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                // Outputs use their own cursors. Y advances by the word fill size, and DWORD
                // outputs use the write cursor with the same rounding up to an even count.
                switch (dr.Output.DataType)
                {
                    case DataType.yDy:
                        dr.Output.StartValue = accumulateY;
                        wordCountAlign = dr.Output.WordCountFillSize;
                        accumulateY += wordCountAlign;
                        break;
                    case DataType.DWORD:
                        dr.Output.StartValue = accumulateDWrite;
                        if (dr.Output.Size % 2 == 1)
                        {
                            accumulateDWrite += (dr.Output.Size + 1);
                        }
                        else
                        {
                            accumulateDWrite += dr.Output.Size;
                        }
                        break;
                    case DataType.NULL:
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException for every input, which ends SetStartValue before any
        /// value is stored.
        /// </summary>
        private MyResult CheckDeviceRangeIfSetStartValue(Guid targetRackId, DataType type, uint value)
        {
            throw new InvalidOperationException("Main group cannot reset value.");
        }


        /// <summary>
        /// Calculate the device range of module in all types.
        /// </summary>
        /// <param name="moduleBaseList">The module information list.</param>
        /// <param name="accumulateValueX">The accumulate X value.</param>
        /// <param name="accumulateValueY">The accumulate Y value.</param>
        /// <param name="accumulateValueD">The accumulate D value.</param>
        private void CalculateDeviceRangeAllTypeAccumulateValue(List<ModuleBase> moduleBaseList, ref uint accumulateValueX, ref uint accumulateValueY, ref uint accumulateValueD)
        {
            // Repeats the cursor arithmetic of SetAllModuleDeviceRangeInVirtualRack without
            // writing to any module, so the check and the assignment agree on X, Y and D-read
            // totals.
            foreach (var moduleBase in moduleBaseList)
            {
                var register = moduleBase.FieldBus.HardwareConfiguration.Register;
                switch (register.DeviceRange.Input.DataType)
                {
                    case DataType.xDx:
                        accumulateValueX += register.DeviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.DWORD:
                        // Adding Size % 2 rounds up to an even count, the same as the assignment:
                        // Size 5 adds 6, and Size 4 adds 4.
                        accumulateValueD += register.DeviceRange.Input.Size + register.DeviceRange.Input.Size % 2;
                        break;
                    case DataType.NULL:
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                switch (register.DeviceRange.Output.DataType)
                {
                    case DataType.yDy:
                        accumulateValueY += register.DeviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.DWORD:
                        // D outputs use the separate write cursor, so they do not advance the read range.
                        break;
                    case DataType.NULL:
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }


        /// <summary>
        /// Check the device range in range.
        /// </summary>
        /// <param name="rackIndex">The target rack index.</param>
        /// <param name="accumulateValueX">The accumulate X value.</param>
        /// <param name="accumulateValueY">The accumulate Y value.</param>
        /// <param name="accumulateValueD">The accumulate D value.</param>
        private MyResult CheckDeviceRangeInRangeByAllType(int rackIndex, uint accumulateValueX, uint accumulateValueY, uint accumulateValueD)
        {
            // Check Device Range X(XDX)
            MyResult result = CheckDeviceRangeInRangeByTypeX(accumulateValueX);
            // The checks run in the order X, Y, D, and the first failure is returned alone.
            if (!result.Result)
            {
                return result;
            }
            // Check Device Range Y(YDY)
            result = CheckDeviceRangeInRangeByTypeY(accumulateValueY);
            if (!result.Result)
            {
                return result;
            }
            // Check Device Range D(DWORD)
            result = CheckDeviceRangeInRangeByTypeD(rackIndex, accumulateValueD);
            if (!result.Result)
            {
                return result;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Check the device range type X in range.
        /// </summary>
        /// <param name="accumulateValueX">The accumulate X value.</param>
        private MyResult CheckDeviceRangeInRangeByTypeX(uint accumulateValueX)
        {
            // The total is the next free address, so a total equal to the end limit still fits.
            // With an end of 64, a total of 64 passes, 65 fails, and the message shows the range
            // as start to 63.
            if (accumulateValueX > _deviceRangeRule.END_DEVICERANGE_TYPE_X)
            {
                var detail = string.Format(Message.TypeAndRange, DataType.xDx, _deviceRangeRule.START_DEVICERANGE_TYPE_X, _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + detail);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Check the device range type Y in range.
        /// </summary>
        /// <param name="accumulateValueY">The accumulate Y value.</param>
        private MyResult CheckDeviceRangeInRangeByTypeY(uint accumulateValueY)
        {
            if (accumulateValueY > _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
            {
                var detail = string.Format(Message.TypeAndRange, DataType.yDy, _deviceRangeRule.START_DEVICERANGE_TYPE_Y, _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + detail);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Check the device range type D in range.
        /// </summary>
        /// <param name="rackIndex">The target rack index.</param>
        /// <param name="accumulateValueD">The accumulate D value.</param>
        private MyResult CheckDeviceRangeInRangeByTypeD(int rackIndex, uint accumulateValueD)
        {
            uint start;
            uint end;
            // Only rack index 0 has D limits here; any other index throws.
            if (rackIndex == 0)
            {
                start=_deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                end = _deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D;
            }
            else
            {
                throw new InvalidOperationException("invalid rack");
            }
            // As with X and Y, the limit is exclusive, which is why the message reports end - 1 as
            // the last usable address.
            if (accumulateValueD > end)
            {
                var detail = string.Format(Message.TypeAndRange, DataType.DWORD, start, end - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + detail);
            }

            return MyResult.OK();
        }


        /// <summary>
        /// Adds the X input and Y output word fill sizes of every module in every rack, plus those
        /// of the new module, and fails if the sum exceeds the combined limit. Example: 30 existing
        /// words plus a new module of 2 gives 32, which passes a limit of 32.
        /// </summary>
        private MyResult CheckDeviceRangeTotalXYSizeIfCreateModule(ModuleBase createModuleBase)
        {
            var rackInfoList = _masterNode.GetRackInfoList().ToList();

            // Check the total size of X, Y
            uint sizeXY = 0;
            foreach (var rackInfo in rackInfoList)
            {
                foreach (var module in rackInfo.GetModuleBaseList())
                {
                    var dr = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                    if (dr.Input.DataType.Equals(DataType.xDx))
                    {
                        sizeXY += dr.Input.WordCountFillSize;
                    }

                    if (dr.Output.DataType.Equals(DataType.yDy))
                    {
                        sizeXY += dr.Output.WordCountFillSize;
                    }
                }
            }


            var deviceRangeSetting = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

            if (deviceRangeSetting.Input.DataType == DataType.xDx)
            {
                sizeXY += deviceRangeSetting.Input.WordCountFillSize;
            }

            if (deviceRangeSetting.Output.DataType == DataType.yDy)
            {
                sizeXY += deviceRangeSetting.Output.WordCountFillSize;
            }

            if (sizeXY > _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
            {
                // The limit appears in the message multiplied by 16.
                var detail = string.Format(Message.DigitalIoPointsShouldBeSmallerThanValue, _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + detail);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// IndexOf returns -1 when the looked-up rack is not in the list.
        /// </summary>
        private int GetRackIndexByRackId(Guid rackId)
        {
            var mainNode = _masterNode;
            var virtualRack = mainNode.GetRackInfoByRackId(rackId);
            return mainNode.GetRackInfoList().ToList().IndexOf(virtualRack);
        }
    }
}
