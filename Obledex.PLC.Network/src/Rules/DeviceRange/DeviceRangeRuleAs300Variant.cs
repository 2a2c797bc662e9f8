/*
 * Assigns and checks the X input, Y output and D word address ranges of every module of an
 * AS-series station, one rack (group) at a time. Racks are walked in list order. The first rack
 * starts from fixed addresses, and each later rack continues from the running ends of the racks
 * before it. A last pass places function-card blocks at a fixed base of 26000. The create, move
 * and reset-start checks replay the same accumulation without writing any addresses. They compare
 * the resulting ends with the limits from the main module's hardware configuration and with the
 * EIP/AS RTU ranges. Update and Rearrange run the layout, and ResetStartValue validates a new
 * start before calling Update.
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
using ModuleBase = Obledex.PLC.Network.DeviceBase.ModuleBase;
using MoreLinq;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using MyResult = Obledex.PLC.Common.Utility.MyResult;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    /// <summary>
    ///     AS300 variant range rule
    /// </summary>
    /// <seealso cref="DeviceRangeRuleBase" />
    public class DeviceRangeRuleAs300Variant : DeviceRangeRuleBase
    {
        /// <summary>
        ///     The master node
        /// </summary>
        private readonly NodeInfo_AS _masterNode;

        /// <summary>
        ///     The device range rule
        /// </summary>
        private readonly IDeviceRangeRule _deviceRangeRule;

        /// <summary>
        ///     eip's and as RTU's checker
        /// </summary>
        private readonly DeviceRangeRuleEipAsRtu _deviceRangeRuleEipAsRtu;


        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceRangeRuleAs300Variant" /> class.
        /// </summary>
        /// <param name="station">The station.</param>
        public DeviceRangeRuleAs300Variant(StationBase station) : base(station)
        {
            // The direct cast throws InvalidCastException when the station's master node is not a
            // NodeInfo_AS, so this rule can only be built for AS master nodes.
            _masterNode = (NodeInfo_AS) station.MasterNode;
            // The EIP/AS RTU checker is created before the rule check below, so it already exists
            // if the constructor then throws.
            _deviceRangeRuleEipAsRtu = new DeviceRangeRuleEipAsRtu(station);
            // The main module's hardware configuration must implement IDeviceRangeRule. It
            // supplies every start, end and size constant used in this class, such as
            // START_DEVICERANGE_TYPE_X, END_DEVICERANGE_RTU_TYPE_D and DEVICERANGE_D_SIZE. A
            // configuration without it leaves the rule unusable, so construction fails.
            if (_masterNode.GetMainModuleBase().FieldBus.HardwareConfiguration is not IDeviceRangeRule rule)
            {
                throw new InvalidOperationException();
            }

            _deviceRangeRule = rule;
        }

        /// <summary>
        ///     Gets all device ranges.
        /// </summary>
        /// <returns>IList&lt;IDeviceRangeInformation&gt;.</returns>
        public override IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing = null)
        {
            // Flattens the ranges of every module in the master node's module info list into one
            // list, in module order. The ranges of each module are gathered into their own list
            // before being appended.
            return _masterNode.GetAllModuleInfoList()
                .Select(x => x.Modulebase).ToList()
                .SelectMany(x =>
                {
                    // Only DDF parameters that carry mapping information contribute. Cast throws
                    // InvalidCastException if a mapping object does not implement
                    // IDeviceRangeInformation.
                    var infos = x.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
                        .Where(d => d.MappingInformation != null).Select(d => d.MappingInformation).Cast<IDeviceRangeInformation>().ToList();

                    // A register side with zero size is left out, so a module with no X/Y/D words
                    // contributes only its parameter mappings.
                    if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
                        infos.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input);

                    if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
                        infos.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output);

                    // The callback receives the module Id and that module's own list before it is
                    // flattened. Items it adds or removes in that list change the returned result.
                    postProcessing?.Invoke(x.Id, infos);
                    return infos;
                }).ToList();
        }

        /// <summary>
        ///     Updates this instance.
        /// </summary>
        public override void Update()
        {
            // Non-continuous layout: a remote rack keeps a stored start address when it lies above
            // the end of the previous rack.
            UpdateDeviceRangeInVirtualRack(false);
        }

        /// <summary>
        ///     Reorders this instance.
        /// </summary>
        public override void Rearrange()
        {
            // Continuous layout: stored remote start addresses are ignored, and every remote rack
            // begins exactly where the previous one ended.
            UpdateDeviceRangeInVirtualRack(true);
        }

        /// <summary>
        ///     Updates the function card.
        /// </summary>
        public override void UpdateFunctionCard()
        {
            // The list holds the non-group-master AS00SCM modules in rack order. A module's
            // position in it selects its 400-word function-card block.
            var nioModuleBaseList = GetNioModuleList();
            // The loop counter is uint so it can be passed straight on as the block index. It is
            // cast to int only for list access.
            for (uint index = 0; index < nioModuleBaseList.Count; index++)
            {
                var hardwareConfiguration = nioModuleBaseList[(int) index].FieldBus.HardwareConfiguration;
                // A failing module stops the loop, and the failure result is not passed on.
                // Modules after it keep whatever function-card addresses they had before.
                if (!UpdateFunctionCardDeviceRange(hardwareConfiguration, index).Result)
                {
                    return;
                }
            }
        }

        /// <summary>
        ///     Gets the end value of rack index.
        /// </summary>
        /// <param name="rackIndex">Index of the rack.</param>
        /// <param name="type">The type.</param>
        /// <returns>System.UInt32.</returns>
        public override uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            // Racks are indexed by their order in the master node's list. This method reports
            // where the given rack's X, Y or D area ends, and the reset-start check uses it for
            // the rack before the one being changed.
            var vRackInfoList = _masterNode.GetRackInfoList().ToList();
            if (!vRackInfoList.Any())
                throw new InvalidOperationException("Cannot find rackInfo.");

            // A negative or too-large index throws rather than returning a default end.
            if (rackIndex < 0 || rackIndex >= vRackInfoList.Count)
                throw new ArgumentOutOfRangeException("Cannot find rackInfo.");

            // firstRackInfo is the rack at rackIndex, not necessarily rack 0.
            var firstRackInfo = vRackInfoList[rackIndex];

            var endValue = 0U;
            var allModuleInfoList = firstRackInfo.GetModuleBaseList();
            switch (type)
            {
                case DataType.TYPE_X:
                {
                    // Only modules whose input side is X count toward the X end. Output sides are
                    // checked in the Y branch.
                    var typeXList = allModuleInfoList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(type));
                    if (typeXList.Any())
                    {
                        // MoreLinq's MaxBy yields every module tied for the highest input start,
                        // and the first of them is used. The end is taken from the module placed
                        // last, not from a sum over all modules.
                        var maxTypeX = typeXList.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue).FirstOrDefault();
                        var typeXStartAddress = maxTypeX.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        var typeXRegisterCount = maxTypeX.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        // The end is exclusive. A last X module starting at 10 with a
                        // WordCountFillSize of 4 gives an end of 14, which is the next free X
                        // address.
                        endValue = typeXStartAddress + typeXRegisterCount;
                    }
                    else
                    {
                        // A rack with no X input module ends where it starts, so the next rack can
                        // begin at this rack's stored X start.
                        endValue = firstRackInfo.DeviveRangeStartAddressTypeX;
                    }

                    break;
                }
                case DataType.TYPE_Y:
                {
                    // Mirrors the X branch on the output side: the Y module with the highest
                    // output start decides the Y end.
                    var typeYList = allModuleInfoList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (typeYList.Any())
                    {
                        var maxTypeY = typeYList.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue).FirstOrDefault();
                        var typeYStartAddress = maxTypeY.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        var typeYRegisterCount = maxTypeY.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                        endValue = typeYStartAddress + typeYRegisterCount;
                    }
                    else
                    {
                        endValue = firstRackInfo.DeviveRangeStartAddressTypeY;
                    }

                    break;
                }
                case DataType.TYPE_D:
                {
                    // The D end is rebuilt from the rack's D start using the same rule as the
                    // layout pass. Each non-main, non-group-master module that has an X or Y side
                    // reserves DEVICERANGE_D_SIZE. Every module also adds its D word counts.
                    endValue = firstRackInfo.DeviveRangeStartAddressTypeD;
                    // Worked example: with a D start of 100, one non-main X module and one module
                    // with a D input of fill size 6, the end is 100 + DEVICERANGE_D_SIZE + 6.
                    foreach (var module in allModuleInfoList)
                    {
                        var d = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                        // Main modules and group masters never reserve the per-module D block,
                        // even when they have X or Y sides.
                        if (!module.IsMainModule && !module.IsGroupMaster &&
                            (d.Input.DataType.Equals(DataType.TYPE_X) || d.Output.DataType.Equals(DataType.TYPE_Y)))
                        {
                            endValue += _deviceRangeRule.DEVICERANGE_D_SIZE;
                        }

                        if (d.Input.DataType.Equals(DataType.TYPE_D))
                        {
                            endValue += d.Input.WordCountFillSize;
                        }

                        if (d.Output.DataType.Equals(DataType.TYPE_D))
                        {
                            endValue += d.Output.WordCountFillSize;
                        }
                    }

                    break;
                }
                default:
                    // Only X, Y and D have end addresses. Any other data type, including None,
                    // throws.
                    throw new InvalidOperationException("Unable to calculate device range");
            }

            return endValue;
        }

        /// <summary>
        ///     Resets the start value.
        /// </summary>
        /// <param name="rackId">The rack identifier.</param>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <param name="deviceRangeInOut">The device range in out.</param>
        /// <returns>MyResult.</returns>
        public override MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            // The check simulates the new start for this rack and for every later rack. On failure
            // the rack is left unchanged and the failure result is returned as is.
            var checkResult = CheckDeviceRangeIfSetStartValue(rackId, type, value);
            if (!checkResult.Result) return checkResult;
            // The check above already throws for a missing rack and for the first rack, so only an
            // existing remote rack reaches here.
            var targetRackInfo = _masterNode.GetRackInfoByRackId(rackId);
            switch (type)
            {
                case DataType.TYPE_X:
                    targetRackInfo.DeviveRangeStartAddressTypeX = value;
                    break;
                case DataType.TYPE_Y:
                    targetRackInfo.DeviveRangeStartAddressTypeY = value;
                    break;
                case DataType.TYPE_D:
                    targetRackInfo.DeviveRangeStartAddressTypeD = value;
                    break;
            }

            // Update runs the non-continuous layout. The new start is kept when it lies above the
            // previous rack's end, and every module range and function card is recomputed from it.
            Update();
            return MyResult.OK();
        }

        /// <summary>
        ///     Resets the device range.
        /// </summary>
        /// <param name="moduleBase">The module base.</param>
        /// <returns>MyResult.</returns>
        public override MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            return MyResult.OK();
        }

        /// <summary>
        ///     Checks if move module.
        /// </summary>
        /// <param name="srcRackId">The source rack identifier.</param>
        /// <param name="dstRackId">The destination rack identifier.</param>
        /// <param name="moduleBase">The module base.</param>
        /// <returns>MyResult.</returns>
        public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            // A move within one rack is always accepted, because the rack's totals and the later
            // racks' positions stay the same.
            if (srcRackId == dstRackId) return MyResult.OK();
            // These three values are the running ends carried from rack to rack, like the cursors
            // of the layout pass. lastTypeEipRtu carries the D end.
            var lastTypeX = 0U;
            var lastTypeY = 0U;
            var lastTypeEipRtu = 0U;

            //Get needed pre-calculated startValue.
            var startValueTypeX = 0U;
            var startValueTypeY = 0U;
            var startValueD = 0U;
            // Each rack's module list is edited in place for the simulation. The moved module is
            // removed from its source rack and added to its destination rack.
            var allRackInfo = _masterNode.GetRackInfoList().ToList();
            for (var index = 0; index < allRackInfo.Count; index++)
            {
                var currentRackInfo = allRackInfo[index];
                var moduleBaseList = currentRackInfo.GetModuleBaseList();
                // The module is removed before the data-type checks below, so the source rack is
                // judged as if the module were already gone.
                if (currentRackInfo.Id == srcRackId)
                {
                    moduleBaseList.Remove(moduleBase);
                }

                // Each rack starts the simulation from its stored start addresses. These may be
                // replaced below when no remaining module uses the moved module's data types.
                startValueTypeX = currentRackInfo.DeviveRangeStartAddressTypeX;
                startValueTypeY = currentRackInfo.DeviveRangeStartAddressTypeY;
                startValueD = currentRackInfo.DeviveRangeStartAddressTypeD;

                var moveInputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                // If no other module in this rack shares the moved module's input type, the stored
                // start for that type no longer applies. The start then falls back to the running
                // end, or for D to the fixed CPU or RTU base. Example: moving the only X module
                // out of a rack whose stored X start is 40, with a running end of 24, makes the
                // rack's X start 24.
                if (!moduleBaseList.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType == moveInputDataType))
                {
                    switch (moveInputDataType)
                    {
                        //None means don't need to update.
                        case DataType.None:
                            break;
                        case DataType.TYPE_X:
                            startValueTypeX = lastTypeX;
                            break;
                        case DataType.TYPE_Y:
                            startValueTypeY = lastTypeY;
                            break;
                        case DataType.TYPE_D:
                            // D bases depend on rack position. Rack 0 uses the CPU D base, rack 1
                            // restarts at the RTU D base, and later racks continue from the
                            // running D end.
                            if (index == 0)
                            {
                                startValueD = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                            }
                            else if (index == 1)
                            {
                                startValueD = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                            }
                            else
                            {
                                startValueD = lastTypeEipRtu;
                            }

                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                }

                var moveOutputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                // The same fallback is applied for the moved module's output type, so a module
                // with X input and Y output can reset both starts.
                if (!moduleBaseList.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType == moveOutputDataType))
                {
                    switch (moveOutputDataType)
                    {
                        //None means don't need to update.
                        case DataType.None:
                            break;
                        case DataType.TYPE_X:
                            startValueTypeX = lastTypeX;
                            break;
                        case DataType.TYPE_Y:
                            startValueTypeY = lastTypeY;
                            break;
                        case DataType.TYPE_D:
                            if (index == 0)
                            {
                                startValueD = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                            }
                            else if (index == 1)
                            {
                                startValueD = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                            }
                            else
                            {
                                startValueD = lastTypeEipRtu;
                            }

                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                }

                // The module joins the destination list only after the type checks, so those
                // checks see the destination as it was before the move.
                if (currentRackInfo.Id == dstRackId)
                {
                    moduleBaseList.Add(moduleBase);
                }

                // The running ends only move forward. A rack start below the previous end is
                // raised to that end, the same way the non-continuous layout handles it.
                if (startValueTypeX > lastTypeX)
                {
                    lastTypeX = startValueTypeX;
                }

                if (startValueTypeY > lastTypeY)
                {
                    lastTypeY = startValueTypeY;
                }

                if (startValueD > lastTypeEipRtu)
                {
                    lastTypeEipRtu = startValueD;
                }

                //calculate MODBUS (is cpu or rtu) from last rack last all module TYPE_D value.
                CalculateDeviceRangeAllTypeAccumulateValue(moduleBaseList, ref lastTypeX, ref lastTypeY, ref lastTypeEipRtu);

                // Only a destination that is the main module's rack is checked here for its D
                // limit and its overlap with EIP/AS RTU ranges. The start and end values passed
                // belong to that rack.
                if (_masterNode.IsMainModuleRack(currentRackInfo.Id) && currentRackInfo.Id == dstRackId)
                {
                    // For rack 0 the CPU D limit applies, and for any other index the RTU D limit
                    // applies.
                    var checkEipAsRtu = CheckDeviceRangeInRangeByTypeD(index, lastTypeEipRtu);
                    if (!checkEipAsRtu.Result) return checkEipAsRtu;

                    //Check EIP/AS RTU position after this module has been moved and updated.
                    var checkIfMoveModule = ValidAllWithEipDeviceRange(index, startValueTypeX, lastTypeX, startValueTypeY, lastTypeY,
                        startValueD, lastTypeEipRtu);
                    if (!checkIfMoveModule.Result) return checkIfMoveModule;
                }
            }

            // The last rack's index selects the D limit. With a single rack this is the CPU range,
            // otherwise the RTU range.
            var lastRackId = allRackInfo.Count - 1;
            return CheckDeviceRangeInRangeByAllType(lastRackId, lastTypeX, lastTypeY, lastTypeEipRtu);
        }

        /// <summary>
        ///     Checks if create module.
        /// </summary>
        /// <param name="targetRackId">The target rack identifier.</param>
        /// <param name="createModuleBase">The create module base.</param>
        /// <returns>MyResult.</returns>
        public override MyResult CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase)
        {
            // Despite its name, tempGroupInfo is the target rack. An unknown rack Id is treated as
            // a programming error and throws.
            var tempGroupInfo = _masterNode.GetRackInfoByRackId(targetRackId);
            if (tempGroupInfo == null) throw new InvalidOperationException();
            // The X+Y total over the whole station is checked first, because it is independent of
            // where the module is placed.
            var totalXYSizeCheckResult = CheckDeviceRangeTotalXYSizeIfCreateModule(createModuleBase);
            if (!totalXYSizeCheckResult.Result) return totalXYSizeCheckResult;
            // The target rack's accumulation starts from its stored starts. Racks before it are
            // not replayed.
            var accumulateValueX = tempGroupInfo.DeviveRangeStartAddressTypeX;
            var accumulateValueY = tempGroupInfo.DeviveRangeStartAddressTypeY;
            var accumulateValueD = tempGroupInfo.DeviveRangeStartAddressTypeD;
            var allModuleBaseList = tempGroupInfo.GetModuleBaseList();
            // The new module is appended to the end of the target list, so its words count after
            // all existing modules of that rack.
            allModuleBaseList.Add(createModuleBase);
            CalculateDeviceRangeAllTypeAccumulateValue(allModuleBaseList, ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);

            var createRackIndex = GetRackIndexByRackId(targetRackId);
            var beginRackIndex = createRackIndex + 1;
            // Only the main module's rack gets the extra D and EIP overlap checks. Their range
            // runs from the rack's stored start to the accumulated end.
            if (_masterNode.IsMainModuleRack(targetRackId))
            {
                var checkMainRackTypeD = CheckDeviceRangeInRangeByTypeD(createRackIndex, accumulateValueD);
                if (!checkMainRackTypeD.Result) return checkMainRackTypeD;
                var checkDeviceRangeWithEipDeviceRange = ValidAllWithEipDeviceRange(createRackIndex,
                    tempGroupInfo.DeviveRangeStartAddressTypeX, accumulateValueX,
                    tempGroupInfo.DeviveRangeStartAddressTypeY, accumulateValueY,
                    tempGroupInfo.DeviveRangeStartAddressTypeD, accumulateValueD);
                if (!checkDeviceRangeWithEipDeviceRange.Result) return checkDeviceRangeWithEipDeviceRange;
            }

            var allRackInfo = _masterNode.GetRackInfoList().ToList();
            // Later racks are replayed with the same raise-then-add rule as the layout. A later
            // rack whose stored start exceeds the running end begins there, otherwise it is pushed
            // to the end. Example: a running X end of 30 and a stored start of 20 make that rack
            // start at 30.
            for (var i = beginRackIndex; i < allRackInfo.Count; i++)
            {
                var subVirtualRackInfo = allRackInfo[i];
                if (subVirtualRackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                if (subVirtualRackInfo.DeviveRangeStartAddressTypeX > accumulateValueX)
                {
                    accumulateValueX = subVirtualRackInfo.DeviveRangeStartAddressTypeX;
                }

                if (subVirtualRackInfo.DeviveRangeStartAddressTypeY > accumulateValueY)
                {
                    accumulateValueY = subVirtualRackInfo.DeviveRangeStartAddressTypeY;
                }

                if (subVirtualRackInfo.DeviveRangeStartAddressTypeD > accumulateValueD)
                {
                    accumulateValueD = subVirtualRackInfo.DeviveRangeStartAddressTypeD;
                }

                CalculateDeviceRangeAllTypeAccumulateValue(subVirtualRackInfo.GetModuleBaseList(), ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);
            }

            // The final ends are checked against the station limits, with the D limit chosen by
            // the last rack's index.
            var lastRackIndex = allRackInfo.Count - 1;
            return CheckDeviceRangeInRangeByAllType(lastRackIndex, accumulateValueX, accumulateValueY, accumulateValueD);
        }

        /// <summary>
        ///     Sets the create module.
        /// </summary>
        /// <param name="creatModuleBase">The creat module base.</param>
        /// <returns>MyResult.</returns>
        public override MyResult SetCreateModule(ModuleBase creatModuleBase)
        {
            return MyResult.OK();
        }

        /// <summary>
        ///     Determines whether this instance [can set module start value] the specified rack identifier.
        /// </summary>
        /// <param name="rackId">The rack identifier.</param>
        /// <param name="moduleBase">The module base.</param>
        /// <param name="deviceRangeInOut">The device range in out.</param>
        /// <returns><c>true</c> if this instance [can set module start value] the specified rack identifier; otherwise, <c>false</c>.</returns>
        public override bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            //AS300 first group all slaves use virtual rack replace it.
            if (_masterNode.IsMainModuleRack(rackId))
            {
                // The first group is laid out from fixed starts, so none of its modules can carry
                // a start value.
                return false;
            }

            // A group master can only carry a start on its input side.
            if (moduleBase.IsGroupMaster)
            {
                return deviceRangeInOut.Equals(DeviceRangeInOut.DeviceRangeInput);
            }

            var tempVirtualRack = _masterNode.GetRackInfoByRackId(rackId);
            var moduleList = tempVirtualRack.GetModuleBaseList();
            // Only the first module in the rack's list with an X input, or with a Y output, can
            // carry that start. It stands for the rack's start address on that side. A D side
            // never qualifies.
            if (deviceRangeInOut == DeviceRangeInOut.DeviceRangeInput)
            {
                var inputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                if (inputDataType != DataType.TYPE_X)
                {
                    return false;
                }

                // ReferenceEquals requires the very module object found in the rack's list, not an
                // equal copy.
                var firstModuleBase = moduleList.FirstOrDefault(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType == inputDataType);
                return ReferenceEquals(firstModuleBase, moduleBase);
            }
            else
            {
                var outputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                if (outputDataType != DataType.TYPE_Y)
                {
                    return false;
                }

                var firstModuleBase = moduleList.FirstOrDefault(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType == outputDataType);
                return ReferenceEquals(firstModuleBase, moduleBase);
            }
        }

        /// <summary>
        ///     Determines whether this instance [can set function card start value] the specified device range in out.
        /// </summary>
        /// <param name="deviceRangeInOut">The device range in out.</param>
        /// <returns><c>true</c> if this instance [can set function card start value] the specified device range in out; otherwise, <c>false</c>.</returns>
        public override bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            // Function-card addresses are always computed by UpdateFunctionCard and are never set
            // one by one.
            return false;
        }

        /// <summary>
        ///     Gets the device range description.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public override string GetDeviceRangeDescription(DataType dataType)
        {
            // Each END constant is exclusive, so the shown upper bound is END - 1. Example: with
            // an X start of 0 and an END of 64, the text reads "TYPE_X0 - TYPE_X63".
            var startValue = 0U;
            var endValue = 0U;
            switch (dataType)
            {
                case DataType.TYPE_X:
                    startValue = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
                    endValue = _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1;
                    break;
                case DataType.TYPE_Y:
                    startValue = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                    endValue = _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1;
                    break;
                case DataType.TYPE_D:
                    // Only the RTU D bounds are described here. The first rack's CPU D bounds are
                    // not shown in this text.
                    startValue = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                    endValue = _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // The enum's ToString name is used directly as the prefix on both bounds.
            return $"{dataType.ToString()}{startValue} - {dataType.ToString()}{endValue}";
        }

        public override void ArrangeAfterInitial()
        {
        }

        /// <summary>
        ///     Updates the device range.
        /// </summary>
        /// <param name="isAllRemoteContinuous">if set to <c>true</c>, the remote groups are laid out continuously.</param>
        private void UpdateDeviceRangeInVirtualRack(bool isAllRemoteContinuous)
        {
            //Priority CPU X,Y,D -> RTU X,Y,D....
            var accumulateX = 0U;
            var accumulateY = 0U;
            var accumulateEipAndAsRtuD = 0U;
            // X and Y cursors run across all racks. The D cursor does not carry over from the
            // first rack, because the first rack lays out D on a local cursor starting at the CPU
            // D base, and rack 1 restarts D at the RTU base.
            var allRackInfo = _masterNode.GetRackInfoList().ToList();

            // With no racks nothing is laid out, and function cards are not refreshed either.
            if (!allRackInfo.Any())
            {
                return;
            }

            for (var i = 0; i < allRackInfo.Count; i++)
            {
                // Every rack must be a VirtualRack. Any other rack type stops the whole layout
                // with an exception part way through, leaving earlier racks already updated.
                var subVirtualRackInfo = allRackInfo[i] as VirtualRack;
                if (subVirtualRackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                //Calculate First Group device range. (Control Group, not included extension slave.)
                if (i == 0)
                {
                    // The first rack always restarts X and Y at their fixed bases, whatever was
                    // stored before.
                    SetDeviceRangeInFirstVirtualRack(subVirtualRackInfo, ref accumulateX, ref accumulateY);
                }
                //Calculate Remote Group Range.
                else
                {
                    // Remote racks receive the shared cursors by reference, so each rack begins
                    // where the previous one ended unless a stored start lies further on.
                    SetDeviceRangeInRemoteVirtualRack(subVirtualRackInfo, ref accumulateX, ref accumulateY,
                        ref accumulateEipAndAsRtuD, isAllRemoteContinuous);
                }
            }

            // Function cards are refreshed only after every module range is placed.
            UpdateFunctionCard();
        }

        /// <summary>
        ///     Sets the device range in first virtual rack.
        /// </summary>
        /// <param name="rackInfo">The first virtual rack.</param>
        /// <param name="accumulateX">The accumulate x.</param>
        /// <param name="accumulateY">The accumulate y.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        private void SetDeviceRangeInFirstVirtualRack(RackInfo rackInfo, ref uint accumulateX, ref uint accumulateY)
        {
            // The first rack must also be a VirtualRack, the same rule as for remote racks.
            if (rackInfo is not VirtualRack)
            {
                throw new InvalidOperationException();
            }

            // Each cursor is written to the rack first and then advanced by the module layout, so
            // the rack keeps its start and the cursor holds its end.
            accumulateX = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
            rackInfo.DeviveRangeStartAddressTypeX = accumulateX;
            accumulateY = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
            rackInfo.DeviveRangeStartAddressTypeY = accumulateY;

            // The D cursor is local. Its end after this rack is not passed back to the caller.
            var accumulateD = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
            rackInfo.DeviveRangeStartAddressTypeD = accumulateD;

            // After this call accumulateX and accumulateY hold the first rack's X and Y ends,
            // which become the starting points for rack 1.
            SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref accumulateX, ref accumulateY, ref accumulateD);
        }

        /// <summary>
        ///     Sets all module device range in virtual rack.
        /// </summary>
        /// <param name="rackInfo">The rack info.</param>
        /// <param name="accumulateX">The accumulate x.</param>
        /// <param name="accumulateY">The accumulate y.</param>
        /// <param name="accumulateD">The accumulate d.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        private void SetAllModuleDeviceRangeInVirtualRack(RackInfo rackInfo, ref uint accumulateX, ref uint accumulateY,
            ref uint accumulateD)
        {
            // Writes a start value into each compiled module's register ranges and advances the
            // cursors by each range's WordCountFillSize, in list order.
            if (rackInfo is not VirtualRack)
            {
                throw new InvalidOperationException();
            }

            // Module order in the rack list decides address order. Reordering modules shifts every
            // later address on the same side.
            foreach (var moduleBase in rackInfo.GetModuleBaseList())
            {
                // A module whose compile result is false is skipped completely. It gets no start
                // values and advances no cursor.
                if (moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                {
                    var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                    // Worked example: cursors X=0, Y=0, D=100 and a non-main, non-group-master
                    // module with X input size 2 and Y output size 1. D becomes 100 +
                    // DEVICERANGE_D_SIZE, the input starts at X0 and moves X to 2, and the output
                    // starts at Y0 and moves Y to 1.
                    if (!moduleBase.IsMainModule && !moduleBase.IsGroupMaster)
                    {
                        if (deviceRange.Input.DataType == DataType.TYPE_X || deviceRange.Output.DataType == DataType.TYPE_Y)
                        {
                            accumulateD += _deviceRangeRule.DEVICERANGE_D_SIZE;
                        }
                    }

                    var wordCountFillSize = 0U;
                    // Inputs may only be X, D or None. A Y input throws.
                    switch (deviceRange.Input.DataType)
                    {
                        case DataType.TYPE_X:
                            deviceRange.Input.StartValue = accumulateX;
                            wordCountFillSize = deviceRange.Input.WordCountFillSize;
                            accumulateX = accumulateX + wordCountFillSize;
                            break;
                        case DataType.TYPE_D:
                            deviceRange.Input.StartValue = accumulateD;
                            accumulateD = accumulateD + deviceRange.Input.WordCountFillSize;
                            break;
                        case DataType.None:
                            break;
                        default:
                            // An unexpected input type throws after the module's D reservation has
                            // already been added to the cursor.
                            throw new InvalidOperationException();
                    }

                    // Outputs may only be Y, D or None. An X output throws. D outputs follow the
                    // module's D input on the same D cursor.
                    switch (deviceRange.Output.DataType)
                    {
                        case DataType.TYPE_Y:
                            deviceRange.Output.StartValue = accumulateY;
                            wordCountFillSize = deviceRange.Output.WordCountFillSize;
                            accumulateY = accumulateY + wordCountFillSize;
                            break;
                        case DataType.TYPE_D:
                            deviceRange.Output.StartValue = accumulateD;
                            accumulateD = accumulateD + deviceRange.Output.WordCountFillSize;
                            break;
                        case DataType.None:
                            break;

                        default:
                            throw new InvalidOperationException();
                    }
                }
            }
        }

        /// <summary>
        ///     Sets the device range in remote virtual rack.
        /// </summary>
        /// <param name="rackInfo">The rack information.</param>
        /// <param name="accumulateX">The accumulate x.</param>
        /// <param name="accumulateY">The accumulate y.</param>
        /// <param name="accumulateD">The accumulate d.</param>
        /// <param name="isAllRemoteContinuous">if set to <c>true</c> [is all remote continuous].</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        private void SetDeviceRangeInRemoteVirtualRack(RackInfo rackInfo, ref uint accumulateX, ref uint accumulateY,
            ref uint accumulateD, bool isAllRemoteContinuous)
        {
            // Lays out one rack after the first. The previous racks' ends come in through the
            // shared cursors.
            if (rackInfo is not VirtualRack subVirtualRackInfo)
            {
                throw new InvalidOperationException();
            }

            // The rack's position is looked up again from the master node's list. Only position 1
            // needs it, to restart D.
            var index = _masterNode.GetRackInfoList().ToList().IndexOf(subVirtualRackInfo);
            // The first remote rack always begins D at the RTU base, separate from the first
            // rack's CPU D area.
            if (index == 1)
            {
                accumulateD = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
            }

            var allModuleBaseList = rackInfo.GetModuleBaseList();
            // In continuous mode the stored starts are ignored and every remote rack begins
            // exactly at the current cursors.
            if (!isAllRemoteContinuous)
            {
                // A stored X start takes effect only if the rack has a non-group-master module
                // with X input and the stored start lies beyond the cursor. Example: cursor 20 and
                // stored 32 give a start of 32, leaving a gap, while stored 10 keeps 20.
                if (allModuleBaseList.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(DataType.TYPE_X) &&
                                               x.IsGroupMaster == false) && rackInfo.DeviveRangeStartAddressTypeX > accumulateX)
                {
                    accumulateX = rackInfo.DeviveRangeStartAddressTypeX;
                }

                if (allModuleBaseList.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(DataType.TYPE_Y) &&
                                               x.IsGroupMaster == false) && rackInfo.DeviveRangeStartAddressTypeY > accumulateY)
                {
                    accumulateY = rackInfo.DeviveRangeStartAddressTypeY;
                }

                // The stored D start needs no module test; it only has to lie beyond the D cursor.
                if (rackInfo.DeviveRangeStartAddressTypeD > accumulateD)
                {
                    accumulateD = rackInfo.DeviveRangeStartAddressTypeD;
                }
            }

            // The chosen starts are written back, so a stored start below the previous end is
            // raised to that end, and a rack without X modules gets the cursor as its X start.
            rackInfo.DeviveRangeStartAddressTypeX = accumulateX;
            rackInfo.DeviveRangeStartAddressTypeY = accumulateY;
            rackInfo.DeviveRangeStartAddressTypeD = accumulateD;

            // The cursors leave this call holding this rack's ends, ready for the next rack.
            SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref accumulateX, ref accumulateY, ref accumulateD);
        }

        /// <summary>
        ///     Checks the device range if set start value.
        /// </summary>
        /// <param name="targetRackId">The target rack identifier.</param>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <returns>MyResult.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        private MyResult CheckDeviceRangeIfSetStartValue(Guid targetRackId, DataType type, uint value)
        {
            //Check Input.
            var targetRackInfo = _masterNode.GetRackInfoByRackId(targetRackId);
            // A missing rack is treated as a programming error and throws rather than returning a
            // failure result.
            if (targetRackInfo == null)
            {
                throw new InvalidOperationException();
            }

            var targetRackIndex = GetRackIndexByRackId(targetRackId);
            // The first rack's starts are fixed bases and cannot be reset. Asking for it throws.
            if (targetRackIndex == 0)
            {
                throw new InvalidOperationException("Main group cannot reset value.");
            }

            // A new value is first checked against the absolute bounds of its type, with each END
            // exclusive. For example, with an X END of 64, 63 passes this step and 64 fails.
            switch (type)
            {
                case DataType.TYPE_X:
                    // The X value has no lower bound here; its lower limit comes from the previous
                    // rack's end below.
                    if (value >= _deviceRangeRule.END_DEVICERANGE_TYPE_X)
                    {
                        var errorMsg = string.Format(Message.TypeAndRange, DataType.TYPE_X,
                            _deviceRangeRule.START_DEVICERANGE_TYPE_X, _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                        return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + errorMsg);
                    }

                    break;
                case DataType.TYPE_Y:
                    if (value >= _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
                    {
                        var errorMsg = string.Format(Message.TypeAndRange, DataType.TYPE_Y,
                            _deviceRangeRule.START_DEVICERANGE_TYPE_Y, _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                        return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + errorMsg);
                    }

                    break;
                case DataType.TYPE_D:
                    // D starts on remote racks must lie inside the RTU D area. A value below the
                    // RTU base fails with its own message.
                    if (value < _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D)
                    {
                        return MyResult.Failure(string.Format(Message.AddressStartsFrom,
                            _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D));
                    }
                    else if (value >= _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D)
                    {
                        var errorMsg = string.Format(Message.TypeAndRange, DataType.TYPE_D,
                            _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D, _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1);
                        return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + errorMsg);
                    }

                    break;
                default:
                    throw new InvalidOperationException();
            }

            var allRackInfo = _masterNode.GetRackInfoList().ToList();
            // The previous rack's ends give the lowest allowed new start. Only the changed type is
            // checked against them; the other two types keep this rack's stored starts.
            var lastRackIndex = targetRackIndex - 1;
            var startValueTypeX = GetEndValueOfRackIndex(lastRackIndex, DataType.TYPE_X);
            var startValueTypeY = GetEndValueOfRackIndex(lastRackIndex, DataType.TYPE_Y);
            var startValueTypeD = GetEndValueOfRackIndex(lastRackIndex, DataType.TYPE_D);

            //Checking End of the previous group.
            if (type is DataType.TYPE_X)
            {
                // Example: if the previous rack's X ends at 24, a new X start of 16 fails with a
                // conflict naming 24, while 30 is accepted.
                if (value < startValueTypeX)
                {
                    return MyResult.Failure(
                        string.Format(Message.DeviceRangeSettingConflict, startValueTypeX));
                }

                startValueTypeX = value;
            }
            else
            {
                // Unchanged types start from this rack's stored start, not from the previous
                // rack's end.
                startValueTypeX = targetRackInfo.DeviveRangeStartAddressTypeX;
            }

            if (type is DataType.TYPE_Y)
            {
                if (value < startValueTypeY)
                {
                    return MyResult.Failure(
                        string.Format(Message.DeviceRangeSettingConflict, startValueTypeY));
                }

                startValueTypeY = value;
            }
            else
            {
                startValueTypeY = targetRackInfo.DeviveRangeStartAddressTypeY;
            }

            if (type is DataType.TYPE_D)
            {
                if (value < startValueTypeD)
                {
                    return MyResult.Failure(
                        string.Format(Message.DeviceRangeSettingConflict, startValueTypeD));
                }

                startValueTypeD = value;
            }
            else
            {
                startValueTypeD = targetRackInfo.DeviveRangeStartAddressTypeD;
            }

            // Adds this rack's module sizes to get its ends under the new start.
            CalculateDeviceRangeAllTypeAccumulateValue(targetRackInfo.GetModuleBaseList(),
                ref startValueTypeX, ref startValueTypeY, ref startValueTypeD);

            //Update endOfCounters on remote groups.
            for (var i = targetRackIndex + 1; i < allRackInfo.Count; i++)
            {
                var subVirtualRackInfo = allRackInfo[i];
                if (subVirtualRackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                // Later racks are replayed with the raise-then-add rule, so pushing this rack
                // forward can push later racks forward and beyond the limits.
                if (subVirtualRackInfo.DeviveRangeStartAddressTypeX > startValueTypeX)
                {
                    startValueTypeX = subVirtualRackInfo.DeviveRangeStartAddressTypeX;
                }

                if (subVirtualRackInfo.DeviveRangeStartAddressTypeY > startValueTypeY)
                {
                    startValueTypeY = subVirtualRackInfo.DeviveRangeStartAddressTypeY;
                }

                if (subVirtualRackInfo.DeviveRangeStartAddressTypeD > startValueTypeD)
                {
                    startValueTypeD = subVirtualRackInfo.DeviveRangeStartAddressTypeD;
                }

                CalculateDeviceRangeAllTypeAccumulateValue(subVirtualRackInfo.GetModuleBaseList(),
                    ref startValueTypeX, ref startValueTypeY, ref startValueTypeD);
            }

            // Only the final ends across all racks are compared with the limits. The D range is
            // chosen by the last rack's index.
            var lastRackId = allRackInfo.Count - 1;
            return CheckDeviceRangeInRangeByAllType(lastRackId, startValueTypeX, startValueTypeY, startValueTypeD);
        }

        /// <summary>
        ///     Gets the function card position.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>FunctionCardPosition.</returns>
        private FunctionCardPosition GetFunctionCardPosition(int row, int column)
        {
            if (row == 0 && column == 0)
            {
                return FunctionCardPosition.FirstRowLeft;
            }

            if (row == 0 && column == 1)
            {
                return FunctionCardPosition.FirstRowRight;
            }

            if (row == 1 && column == 0)
            {
                return FunctionCardPosition.SecondRowLeft;
            }

            if (row == 1 && column == 1)
            {
                return FunctionCardPosition.SecondRowRight;
            }

            if (row == 2 && column == 0)
            {
                return FunctionCardPosition.ThirdRowLeft;
            }

            if (row == 2 && column == 1)
            {
                return FunctionCardPosition.ThirdRowRight;
            }

            if (row == 3 && column == 0)
            {
                return FunctionCardPosition.FourthRowLeft;
            }

            if (row == 3 && column == 1)
            {
                return FunctionCardPosition.FourthRowRight;
            }

            throw new ArgumentException();
        }

        /// <summary>
        ///     Updates the function card device range.
        /// </summary>
        /// <param name="functionCardDeviceRange">The function card device range.</param>
        /// <param name="functionCardPosition">The function card position.</param>
        /// <exception cref="System.ArgumentException">Unknown row/column combination</exception>
        private void UpdateFunctionCardDeviceRange(FunctionCardDeviceRange functionCardDeviceRange,
            FunctionCardPosition functionCardPosition)
        {
            var allocatedWordsCount = functionCardPosition switch
            {
                FunctionCardPosition.FirstRowLeft => 0U,
                FunctionCardPosition.FirstRowRight => 200U,
                FunctionCardPosition.SecondRowLeft => 400U,
                FunctionCardPosition.SecondRowRight => 600U,
                FunctionCardPosition.ThirdRowLeft => 800U,
                FunctionCardPosition.ThirdRowRight => 1000U,
                FunctionCardPosition.FourthRowLeft => 1200U,
                FunctionCardPosition.FourthRowRight => 1400U,
                _ => throw new ArgumentException("Unknown row/column combination")
            };

            var inputStartAddress = allocatedWordsCount;
            var outputStartAddress = allocatedWordsCount + FunctionCardDeviceRange.INPUT_LENGTH;

            functionCardDeviceRange.InputStartValue = 26000U + inputStartAddress;
            functionCardDeviceRange.OutputStartValue = 26000U + outputStartAddress;
        }

        /// <summary>
        ///     Calculates the accumulated device range values of all types.
        /// </summary>
        /// <param name="moduleBaseList">The module base list.</param>
        /// <param name="accumulateValueX">The accumulate value x.</param>
        /// <param name="accumulateValueY">The accumulate value y.</param>
        /// <param name="accumulateValueD">The accumulate value d.</param>
        private void CalculateDeviceRangeAllTypeAccumulateValue(List<ModuleBase> moduleBaseList, ref uint accumulateValueX,
            ref uint accumulateValueY, ref uint accumulateValueD)
        {
            // Adds module sizes to the running ends the same way the layout does, but writes no
            // start values. It counts every listed module regardless of its compile state.
            foreach (var moduleBase in moduleBaseList)
            {
                var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                // The per-module D reservation applies to the same modules as in the layout, so
                // estimated and laid-out D ends agree for compiled modules.
                if (!moduleBase.IsMainModule && !moduleBase.IsGroupMaster)
                {
                    if (deviceRange.Input.DataType == DataType.TYPE_X || deviceRange.Output.DataType == DataType.TYPE_Y)
                    {
                        accumulateValueD += _deviceRangeRule.DEVICERANGE_D_SIZE;
                    }
                }

                // Unexpected input or output types throw, just as in the layout.
                switch (deviceRange.Input.DataType)
                {
                    case DataType.TYPE_X:
                        accumulateValueX += deviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.TYPE_D:
                        accumulateValueD += deviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.None:
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                switch (deviceRange.Output.DataType)
                {
                    case DataType.TYPE_Y:
                        accumulateValueY += deviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.TYPE_D:
                        accumulateValueD += deviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.None:
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        ///     Checks that the accumulated values of all types stay within range.
        /// </summary>
        /// <param name="rackIndex">Index of the rack.</param>
        /// <param name="accumulateValueX">The accumulate value x.</param>
        /// <param name="accumulateValueY">The accumulate value y.</param>
        /// <param name="accumulateValueD">The accumulate value d.</param>
        /// <returns>MyResult.</returns>
        private MyResult CheckDeviceRangeInRangeByAllType(int rackIndex, uint accumulateValueX, uint accumulateValueY, uint accumulateValueD)
        {
            // Types are checked in the order X, Y, D and the first failure is returned. rackIndex
            // only affects the D range.
            var checkResult = CheckDeviceRangeInRangeByTypeX(accumulateValueX);
            if (!checkResult.Result) return checkResult;
            checkResult = CheckDeviceRangeInRangeByTypeY(accumulateValueY);
            if (!checkResult.Result) return checkResult;
            checkResult = CheckDeviceRangeInRangeByTypeD(rackIndex, accumulateValueD);
            if (!checkResult.Result) return checkResult;
            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeInRangeByTypeX(uint accumulateValueX)
        {
            // The accumulated value is an exclusive end, so an end equal to END still fits.
            // Example: with END 64, an end of 64 (last address X63) passes, and 65 fails.
            if (accumulateValueX > _deviceRangeRule.END_DEVICERANGE_TYPE_X)
            {
                var errorMsg = string.Format(Message.TypeAndRange, DataType.TYPE_X,
                    _deviceRangeRule.START_DEVICERANGE_TYPE_X, _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + errorMsg);
            }

            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeInRangeByTypeY(uint accumulateValueY)
        {
            if (accumulateValueY > _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
            {
                var errorMsg = string.Format(Message.TypeAndRange, DataType.TYPE_Y,
                    _deviceRangeRule.START_DEVICERANGE_TYPE_Y, _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + errorMsg);
            }

            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeInRangeByTypeD(int rackIndex, uint accumulateValueD)
        {
            uint startRange, endRange;
            // Rack 0 is checked against the CPU D area and any other index against the RTU D area.
            // The message shows END - 1 as the last address.
            if (rackIndex == 0)
            {
                startRange = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                endRange = _deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D;
            }
            else
            {
                startRange = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                endRange = _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D;
            }

            // Only the upper bound is tested. The start value is used only in the message.
            if (accumulateValueD > endRange)
            {
                var errorMsg = string.Format(Message.TypeAndRange, DataType.TYPE_D, startRange, endRange - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + errorMsg);
            }

            return MyResult.OK();
        }

        /// <summary>
        ///     Checks the device range total x y size if create module.
        /// </summary>
        /// <param name="createModuleBase">The create module base.</param>
        /// <returns>MyResult.</returns>
        private MyResult CheckDeviceRangeTotalXYSizeIfCreateModule(ModuleBase createModuleBase)
        {
            // Sums the X input and Y output fill sizes of every module in every rack, plus the new
            // module, regardless of where each is placed.
            var allRackInfo = _masterNode.GetRackInfoList().ToList();
            var totalXYSize = 0U;
            foreach (var rackInfo in allRackInfo)
            {
                foreach (var module in rackInfo.GetModuleBaseList())
                {
                    var moduleDeviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                    if (moduleDeviceRange.Input.DataType.Equals(DataType.TYPE_X))
                    {
                        totalXYSize += moduleDeviceRange.Input.WordCountFillSize;
                    }

                    if (moduleDeviceRange.Output.DataType.Equals(DataType.TYPE_Y))
                    {
                        totalXYSize += moduleDeviceRange.Output.WordCountFillSize;
                    }
                }
            }

            var createModuleDeviceRange = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            if (createModuleDeviceRange.Input.DataType == DataType.TYPE_X)
            {
                totalXYSize += createModuleDeviceRange.Input.WordCountFillSize;
            }

            if (createModuleDeviceRange.Output.DataType == DataType.TYPE_Y)
            {
                totalXYSize += createModuleDeviceRange.Output.WordCountFillSize;
            }

            // The sum is compared with TYPE_XADDY_DEVICERANGE_COUNT, and a total equal to the
            // limit passes. The message shows the limit multiplied by 16.
            if (totalXYSize > _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
            {
                var errorMsgWithoutFormat = string.Format(Message.RangeWithDescription,
                    $"X + Y < {_deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16}");
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + string.Format(errorMsgWithoutFormat));
            }

            return MyResult.OK();
        }

        /// <summary>
        ///     Gets the NIO module list.
        /// </summary>
        /// <returns>List&lt;ModuleBase&gt;.</returns>
        private List<ModuleBase> GetNioModuleList()
        {
            // Collects modules in rack order and then module order, so this order fixes each
            // module's function-card block index.
            var nioModuleBaseList = new List<ModuleBase>();
            var allRackInfo = _masterNode.GetRackInfoList().ToList();
            foreach (var rackInfo in allRackInfo)
            {
                foreach (var module in rackInfo.GetModuleBaseList())
                {
                    // Group masters are left out even when they are AS00SCM modules.
                    if (module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AS00SCM && !module.IsGroupMaster)
                    {
                        nioModuleBaseList.Add(module);
                    }
                }
            }

            return nioModuleBaseList;
        }

        /// <summary>
        ///     Gets the index of the rack by rack identifier.
        /// </summary>
        /// <param name="rackId">The rack identifier.</param>
        /// <returns>System.Int32.</returns>
        private int GetRackIndexByRackId(Guid rackId)
        {
            // Returns the rack's position in the master node's list. List.IndexOf gives -1 when
            // the rack is not found there.
            var subVirtualRackInfo = _masterNode.GetRackInfoByRackId(rackId);
            return _masterNode.GetRackInfoList().ToList().IndexOf(subVirtualRackInfo);
        }

        /// <summary>
        ///     Validates the device range.
        /// </summary>
        /// <param name="rackIndex">Index of the rack.</param>
        /// <param name="rackStartValue">The rack start value.</param>
        /// <param name="accumulateValue">The accumulate value.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>MyResult.</returns>
        private MyResult ValidWithEipDeviceRange(int rackIndex, uint rackStartValue, uint accumulateValue, DataType dataType)
        {
            // The checked section runs from the rack start and covers accumulateValue -
            // rackStartValue words. Example: start 100 and end 130 give a section of length 30 at
            // 100. Callers pass an end at or above the start.
            var tempValue = accumulateValue - rackStartValue;
            var section = new RangeUtility.Section(rackStartValue, tempValue);
            return _deviceRangeRuleEipAsRtu.CheckDeviceRangeWithEipNodeList(section, dataType);
        }

        /// <summary>
        ///     Validates all eip device range.
        /// </summary>
        /// <param name="rackIndex">Index of the rack.</param>
        /// <param name="rackStartValueX">The rack start value x.</param>
        /// <param name="accumulateValueX">The accumulate value x.</param>
        /// <param name="rackStartValueY">The rack start value y.</param>
        /// <param name="accumulateValueY">The accumulate value y.</param>
        /// <param name="rackStartValueD">The rack start value d.</param>
        /// <param name="accumulateValueD">The accumulate value d.</param>
        /// <returns>MyResult.</returns>
        private MyResult ValidAllWithEipDeviceRange(int rackIndex, uint rackStartValueX, uint accumulateValueX, uint rackStartValueY,
            uint accumulateValueY, uint rackStartValueD, uint accumulateValueD)
        {
            // Checks D first, then X, then Y, and returns the first overlap reported by the EIP/AS
            // RTU checker.
            var checkResult = ValidWithEipDeviceRange(rackIndex, rackStartValueD, accumulateValueD, DataType.TYPE_D);
            if (!checkResult.Result) return checkResult;
            checkResult = ValidWithEipDeviceRange(rackIndex, rackStartValueX, accumulateValueX, DataType.TYPE_X);
            if (!checkResult.Result) return checkResult;
            checkResult = ValidWithEipDeviceRange(rackIndex, rackStartValueY, accumulateValueY, DataType.TYPE_Y);
            if (!checkResult.Result) return checkResult;
            return MyResult.OK();
        }

        /// <summary>
        ///     Updates the function card device range.
        /// </summary>
        /// <param name="hardwareConfiguration">The hardware configuration.</param>
        /// <param name="nioModuleIndex">Index of the nio module.</param>
        /// <returns>MyResult.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        private MyResult UpdateFunctionCardDeviceRange(HardwareConfiguration hardwareConfiguration, uint nioModuleIndex)
        {
            // Block indexes 0 to 3 are accepted, so the fifth module (index 4) fails with the
            // limit message.
            if (nioModuleIndex > 3)
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = "NIO module limit count is 4."
                };
            }

            var newFunctionCardDeviceRange = new FunctionCardDeviceRange();
            // Each module owns a 400-word block. Index 2, for example, starts at offset 800, which
            // is address 26800.
            var accumulateValue = 400U * nioModuleIndex;
            // In a single-range module the output follows the input block. For index 2 the output
            // starts at offset 800 + INPUT_LENGTH.
            var accumulateEipAndAsRtuD = accumulateValue + FunctionCardDeviceRange.INPUT_LENGTH;
            switch (hardwareConfiguration)
            {
                case As00Scm _ when hardwareConfiguration is As00Scm:
                    // Slots are placed in PhysicalPortId order from this module's block start.
                    // Example with index 1 and slots of types implemented, NotImplemented,
                    // implemented: the first gets input 26400 and output 26400 + INPUT_LENGTH. The
                    // empty slot skips INPUT_LENGTH + OUTPUT_LENGTH. The third starts at 26400 + 2
                    // × (INPUT_LENGTH + OUTPUT_LENGTH).
                    var functionCardSlots = ((IFunctionCardBehavior) hardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ToList()
                        .OrderBy(x => x.PhysicalPortId);
                    var startRtuTypeDAddress = accumulateValue;
                    foreach (var functionCardSlot in functionCardSlots)
                    {
                        // An unimplemented slot still uses its full input and output space, so
                        // later slots stay at the same positions whether or not earlier slots are
                        // filled.
                        if (functionCardSlot.Type == FunctionCardSlotType.NotImplemented)
                        {
                            startRtuTypeDAddress += FunctionCardDeviceRange.INPUT_LENGTH + FunctionCardDeviceRange.OUTPUT_LENGTH;
                        }
                        else
                        {
                            // The range read from the slot's configuration gets its input and
                            // output starts back to back, and the cursor moves past both.
                            newFunctionCardDeviceRange = functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange;
                            newFunctionCardDeviceRange.InputStartValue = 26000U + startRtuTypeDAddress;
                            startRtuTypeDAddress += FunctionCardDeviceRange.INPUT_LENGTH;
                            newFunctionCardDeviceRange.OutputStartValue = 26000U + startRtuTypeDAddress;
                            startRtuTypeDAddress += FunctionCardDeviceRange.OUTPUT_LENGTH;
                            // Each implemented slot needs a physical port with its PhysicalPortId,
                            // and each of that port's data exchanges needs a matching DDF entry.
                            // Otherwise FirstOrDefault yields null and the loops below throw
                            // NullReferenceException.
                            var firstPhysicalPort =
                                hardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.Id == functionCardSlot.PhysicalPortId);
                            foreach (var dataExchange in firstPhysicalPort.DataExchangeList)
                            {
                                var firstOrDefault =
                                    hardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);
                                foreach (var ddfDataExchangeInfo in firstOrDefault.DdfDataExchangeInfoList)
                                {
                                    foreach (var ddfDataExchangeInfoRow in ddfDataExchangeInfo.Rows)
                                    {
                                        // Every input row of the port's data exchanges gets the
                                        // slot's input start, and every output row gets its output
                                        // start. Rows of other types keep their addresses.
                                        if (ddfDataExchangeInfoRow.RowType == DataExchangeInfoRowTypeOptions.input)
                                        {
                                            ddfDataExchangeInfoRow.LocalStartAddressInteger = newFunctionCardDeviceRange.InputStartValue;
                                        }

                                        if (ddfDataExchangeInfoRow.RowType == DataExchangeInfoRowTypeOptions.output)
                                        {
                                            ddfDataExchangeInfoRow.LocalStartAddressInteger = newFunctionCardDeviceRange.OutputStartValue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    break;
                // DeviceNet modules use the whole block as one range: input at the block start and
                // output INPUT_LENGTH later. Index 3, for example, gives input 27200 and output
                // 27200 + INPUT_LENGTH.
                case As01DeviceNet as01DeviceNet when hardwareConfiguration is As01DeviceNet:
                    newFunctionCardDeviceRange = as01DeviceNet.DataExchange;
                    newFunctionCardDeviceRange.InputStartValue = 26000U + accumulateValue;
                    newFunctionCardDeviceRange.OutputStartValue = 26000U + accumulateEipAndAsRtuD;
                    break;
                // SIL modules are placed the same way as DeviceNet modules.
                case As04Sil as04Sil when hardwareConfiguration is As04Sil:
                    newFunctionCardDeviceRange = as04Sil.ProcessDataDeviceRange;
                    newFunctionCardDeviceRange.InputStartValue = 26000U + accumulateValue;
                    newFunctionCardDeviceRange.OutputStartValue = 26000U + accumulateEipAndAsRtuD;
                    // The process data addresses are updated only after both starts are assigned,
                    // so the update sees the new values.
                    as04Sil.UpdateProcessDataAddress();
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return new MyResult
            {
                Result = true
            };
        }
    }
}
