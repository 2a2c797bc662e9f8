/*
 * Allocates and checks PLC device address ranges (X, Y, D and M) for every module under an AH
 * master node. GetAllDeviceRanges gathers a snapshot of what each module occupies: its input and
 * output ranges, its parameter mapping entries, and its address/size parameter pairs, plus the
 * ranges reported by the two EIP rule objects. Most other methods work on that snapshot, often
 * through a callback that drops the range being edited so it does not collide with itself.
 * GetFirstAvailableValue finds the lowest gap that fits, while IsSpaceAvailable and
 * CheckResetStartValue test a proposed start. SetCreateModule, ResetDeviceRange, ResetStartValue
 * and Rearrange then write start values back into the modules' range objects. Bounds for X, Y and
 * D come from the main module's hardware configuration; M uses a fixed bound.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    /// <summary>
    /// DVPEH2系列主機使用/AHA系列PLC使用
    /// </summary>
    public class DeviceRangeRuleAh : DeviceRangeRuleBase
    {
        /// <summary>
        /// Master node cast from the station; every module lookup and every enumeration of modules
        /// goes through it.
        /// </summary>
        readonly Structure.NodeInfo_AH _masterNode;
        /// <summary>
        /// The main module's hardware configuration, viewed as a range rule; it supplies the lower
        /// (inclusive) and upper (exclusive) bounds for X, Y and D in GetBoundByDataType.
        /// </summary>
        readonly DeviceBase.IDeviceRangeRule _deviceRangeRule;
        /// <summary>
        /// Both EIP rule objects are built from the same station. Their ranges are appended at the
        /// end of GetAllDeviceRanges, and their section checks are used by
        /// ValidAllWithEipDeviceRange.
        /// </summary>
        private readonly DeviceRangeRuleEipAsRtu _deviceRangeRuleEipAsRtu;
        private readonly DeviceRangeRuleEipAhRtu _deviceRangeRuleEipAhRtu;

        public DeviceRangeRuleAh(Structure.StationBase station) : base(station)
        {
            // Only AH master nodes are accepted; any other node type makes construction throw
            // before a field is set.
            if (station.MasterNode is Structure.NodeInfo_AH == false)
            {
                throw new InvalidOperationException();
            }

            this._masterNode = (Structure.NodeInfo_AH)station.MasterNode;
            this._deviceRangeRuleEipAsRtu = new DeviceRangeRuleEipAsRtu(station);
            this._deviceRangeRuleEipAhRtu = new DeviceRangeRuleEipAhRtu(station);

            // Bounds lookups depend on this interface. A main module whose configuration does not
            // implement it is therefore rejected here, instead of failing later on the first
            // bounds lookup.
            if (this._masterNode.GetMainModuleBase().FieldBus.HardwareConfiguration is DeviceBase.IDeviceRangeRule v == false)
            {
                throw new InvalidOperationException();
            }

            _deviceRangeRule = v;
        }

        /// <summary>
        /// 取得所有已被使用的DeviceRange
        /// </summary>
        /// <returns></returns>
        public override IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing)
        {
            // Builds one list per module, in master-node order: parameter mapping entries, then
            // the input and output ranges when their Size is above zero, then the address/size
            // parameter ranges. The callback then sees that module's Id and its list and may
            // remove entries. The result is a new list, so callers can add to it or remove from it
            // while planning placements.
            var ret = _masterNode
                .GetAllModuleInfoList()
                .Select(x => x.Modulebase)
                .ToList()
                .SelectMany(x =>
                {
                    //取得模組內使用的DeviceRange
                    List<IDeviceRangeInformation> usedDeviceRangeInModule = x.FieldBus.HardwareConfiguration
                        .ParameterBehavior
                        .DdfParameterValueList
                        .Where(d => d.MappingInformation != null)
                        .Select(d => d.MappingInformation)
                        .Cast<IDeviceRangeInformation>()
                        .ToList();

                    //IN DeviceRange
                    if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
                    {
                        // Zero-size ranges are left out, so they never count as occupied space.
                        usedDeviceRangeInModule.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input);
                    }

                    //OUT DeviceRange
                    if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
                    {
                        usedDeviceRangeInModule.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output);
                    }

                    //Parameter DeviceRange
                    GetDdfParameterDeviceRanges(x, usedDeviceRangeInModule);

                    // The callback runs once per module while the outer ToList enumerates, before
                    // that module's entries join the result. ResetDeviceRange and
                    // CheckResetStartValue use it to exclude the range being moved.
                    postProcessing?.Invoke(x.Id, usedDeviceRangeInModule);

                    return usedDeviceRangeInModule;
                }).ToList();

            ////EIP IX/EIP Copy CPU DeviceRange  
            ret.AddRange(_deviceRangeRuleEipAhRtu.GetAllDeviceRanges());
            // EIP ranges are appended after the callback stage, so postProcessing never sees them
            // and cannot filter them out.
            ret.AddRange(_deviceRangeRuleEipAsRtu.GetAllDeviceRanges());

            return ret;
        }

        /// <summary>
        /// A zero length needs no space and returns OK without building the range list. Otherwise
        /// the callback is passed to GetAllDeviceRanges so the caller can exclude ranges before the
        /// overlap check.
        /// </summary>
        public override MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            if (length < 1)
            {
                return MyResult.OK();
            }

            IList<IDeviceRangeInformation> existingDeviceRanges = GetAllDeviceRanges(allDeviceRangeListPostProcessing);

            return IsSpaceAvailable(dataType, startAddress, length, existingDeviceRanges);
        }

        /// <summary>
        /// No cached state to refresh: ranges are read fresh from the modules on every
        /// GetAllDeviceRanges call.
        /// </summary>
        public override void Update()
        {
            //DO NOTHING
        }

        /// <summary>
        /// PM不支援群組功能(EIP IX EIP Server Rtu 請參考 DeviceRangeRuleEipAhRtu)
        /// </summary>
        public override void Rearrange()
        {
            // Module order from the master node decides packing order. X, Y and D are each packed
            // from their own lower bound, independently of one another. M ranges and addresses
            // held in parameters are not moved here.
            var orderedAllModuleBaseList = _masterNode.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();

            //先排DataType==X的部分
            RearrangeByDataType(DataType.X, orderedAllModuleBaseList);

            //再排DataType==Y的部分
            RearrangeByDataType(DataType.Y, orderedAllModuleBaseList);

            //再排DataType==D的部分
            RearrangeByDataType(DataType.D, orderedAllModuleBaseList);
        }

        public override void UpdateFunctionCard()
        {
            //DO NOTHING
        }

        /// <summary>
        /// This rule does not use rack-based end values, so every rack and type yields 0.
        /// </summary>
        public override uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            return 0;
        }

        public override MyResult ResetStartValue(Guid targetModuleId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            // Validation runs first, so a rejected value leaves the module's range unchanged.
            // CheckResetStartValue takes the data type and word size from the module's own range,
            // not from the type argument.
            MyResult ret = CheckResetStartValue(targetModuleId, type, value, deviceRangeInOut);

            if (ret.Result == false)
            {
                return ret;
            }

            ModuleBase targetModuleBase = _masterNode.GetModuleInfo(targetModuleId).Modulebase;
            DeviceBase.DeviceRange targetDeviceRange = targetModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

            // Only StartValue is written; size, type and fill size stay as they are. Any other
            // direction value throws.
            switch (deviceRangeInOut)
            {
                case DeviceRangeInOut.InDeviceRange:
                    targetDeviceRange.Input.StartValue = value;
                    break;
                case DeviceRangeInOut.OutDeviceRange:
                    targetDeviceRange.Output.StartValue = value;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return MyResult.OK();
        }

        public override MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            // These two range objects are updated in place below through SetDeviceRangeInformation
            // and StartValue. They are also matched by equality when entries are removed from the
            // snapshot lists.
            DeviceRangeInformation oldInputDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input;
            DeviceRangeInformation oldOutputDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output;

            // The DDF gives the size, type and fill size the module should now have. If it cannot
            // be read, the method returns its error before changing anything.
            var ddfResult = moduleBase.FieldBus.HardwareConfiguration.GetDdfInfoDeviceRange();
            //無法取得Ddf的DeviceRange，並非不合法的檔案
            if (ddfResult.Result == false)
            {
                return MyResult.Failure(ddfResult.ErrorMessage);
            }

            IDeviceRange ddfDeviceRange = ddfResult.ReturnValue;

            //不離開DeviceRange是否可放得下
            IList<IDeviceRangeInformation> allDeviceRangeListWithoutThisModuleBase = GetAllDeviceRanges((iterModuleId, usedDeviceRangeInModule) =>
            {
                if (iterModuleId == moduleBase.Id)
                {
                    //IN DeviceRange
                    usedDeviceRangeInModule.RemoveAll(j => j == oldInputDeviceRange);
                }
            });

            //Input DeviceRange
            //IN DeviceRange
            if (ddfDeviceRange.InputDeviceRange == null) //此Module無In DeviceRange
            {
                // A null DDF input means the module no longer has one. The old range is only reset
                // when it still has a size, so an already empty input is left alone.
                if (oldInputDeviceRange.Size != 0)
                {
                    oldInputDeviceRange.SetDeviceRangeInformation(ddfDeviceRange.InputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);
                }
            }
            else
            {
                // Nothing changes unless size, data type or fill size differ from the DDF, so an
                // unchanged module keeps its current start value.
                if (oldInputDeviceRange.Size != ddfDeviceRange.InputDeviceRange.Size || oldInputDeviceRange.DataType != ddfDeviceRange.InputDeviceRange.Type || oldInputDeviceRange.FillSize != ddfDeviceRange.InputDeviceRange.FillSize)
                {
                    oldInputDeviceRange.SetDeviceRangeInformation(ddfDeviceRange.InputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);

                    // After the update, a NO_USED range is parked at start 0 and is given no
                    // space.
                    if (oldInputDeviceRange.DataType == DataType.NO_USED)
                    {
                        oldInputDeviceRange.StartValue = 0;
                    }
                    else
                    {
                        //判斷舊的StartValue是否可用?當空間增大時，原先的StartValue可能已經與其他DeviceRange重疊，所以需判斷是否可用，如果不可用，重新指派DeviceRange。
                        bool reassignInputStartValue = true;

                        //第一次設定不用做
                        if (oldInputDeviceRange.StartValue != 0)
                        {
                            DataType dataType = oldInputDeviceRange.DataType;

                            if (CheckResetStartValue(moduleBase.Id, dataType, oldInputDeviceRange.StartValue, DeviceRangeInOut.InDeviceRange).Result == true)
                            {
                                reassignInputStartValue = false;
                            }
                        }

                        if (reassignInputStartValue)
                        {
                            // Searches for the lowest gap of FillSize units in the input's data
                            // type, among all ranges except the old input. On a full range space
                            // the whole reset fails with the overflow message, and the input keeps
                            // its new size but its old start.
                            var v = GetFirstAvailableValue(oldInputDeviceRange.DataType, allDeviceRangeListWithoutThisModuleBase, oldInputDeviceRange.FillSize);

                            if (v.Result == false)
                            {
                                return MyResult.Failure(v.ErrorMessage);
                            }

                            oldInputDeviceRange.StartValue = v.ReturnValue;
                        }
                    }
                }
            }

            // The new input now occupies space, so it is added before the output is placed. The
            // old output is removed so it does not block its own relocation.
            allDeviceRangeListWithoutThisModuleBase.Add(oldInputDeviceRange);
            allDeviceRangeListWithoutThisModuleBase.Remove(oldOutputDeviceRange);

            //OUT DeviceRange
            if (ddfDeviceRange.OutputDeviceRange == null)
            {
                if (oldOutputDeviceRange.Size != 0)
                {
                    oldOutputDeviceRange.SetDeviceRangeInformation(ddfDeviceRange.OutputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);
                }

            }
            else
            {
                // Same rule as the input: only a change in size, type or fill size triggers an
                // update of the output.
                if (oldOutputDeviceRange.Size != ddfDeviceRange.OutputDeviceRange.Size || oldOutputDeviceRange.DataType != ddfDeviceRange.OutputDeviceRange.Type || oldOutputDeviceRange.FillSize != ddfDeviceRange.OutputDeviceRange.FillSize)
                {
                    oldOutputDeviceRange.SetDeviceRangeInformation(ddfDeviceRange.OutputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);

                    if (oldOutputDeviceRange.DataType == DataType.NO_USED)
                    {
                        oldOutputDeviceRange.StartValue = 0;
                    }
                    else
                    {
                        //判斷StartValue是否可用?當空間增大時，原先的StartValue可能已經與其他DeviceRange重疊，所以需判斷是否可用，如果不可用，重新指派DeviceRange。
                        bool reassignOutputStartValue = true;

                        //第一次設定不用做
                        if (oldOutputDeviceRange.StartValue != 0)
                        {
                            DataType dataType = oldOutputDeviceRange.DataType;

                            // Keeps the current output start when it still fits. A start of 0
                            // skips this check and always allocates.
                            if (CheckResetStartValue(moduleBase.Id, dataType, oldOutputDeviceRange.StartValue, DeviceRangeInOut.OutDeviceRange).Result == true)
                            {
                                reassignOutputStartValue = false;
                            }
                        }

                        if (reassignOutputStartValue)
                        {
                            // Output space is requested as WordCountFillSize units, while the
                            // input search above uses FillSize.
                            var v = GetFirstAvailableValue(oldOutputDeviceRange.DataType, allDeviceRangeListWithoutThisModuleBase, oldOutputDeviceRange.WordCountFillSize);

                            if (v.Result == false)
                            {
                                return MyResult.Failure(v.ErrorMessage);
                            }

                            oldOutputDeviceRange.StartValue = v.ReturnValue;
                        }
                    }
                }
            }

            // Reaching here means each direction either matched the DDF, or now has a start that
            // fits, or is NO_USED at 0.
            return MyResult.OK();
        }

        /// <summary>
        /// Moving a module and creating one need no range checks under this rule, so both checks
        /// always succeed.
        /// </summary>
        public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            return MyResult.OK();
        }

        public override MyResult CheckIfCreateModule(Guid targetId, ModuleBase createModuleBase)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// Places a new module's ranges in a fixed order: input, output, mapping entries, then D
        /// pairs and M pairs. Each placed range is added to the shared list, so later items avoid
        /// earlier ones.
        /// </summary>
        public override MyResult SetCreateModule(ModuleBase createModuleBase)
        {
            //包含Dmapping以及parameterDeviceRange
            DeviceBase.DeviceRange dr = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            DataType inDataType = dr.Input.DataType;
            DataType outDataType = dr.Output.DataType;

            // These queries are deferred, so each Any() and foreach below runs the filter again
            // and parses the values again.
            var paramsHaveDMapping = createModuleBase
                .FieldBus
                .HardwareConfiguration
                .ParameterBehavior
                .DdfParameterValueList
                .Where(x => x.MappingInformation != null);

            // Size parameters whose value parses as nonzero mark a parameter-held range in use.
            // This one pairs with an address parameter two numbers lower; the next three queries
            // follow the same pattern for other field types.
            var paramsHaveBitToWordMapping = createModuleBase
                .FieldBus
                .HardwareConfiguration
                .ParameterBehavior
                .DdfParameterValueList
                .Where(x => x.FieldType == FieldType.Bit32_LSB_HSB_2 && uint.Parse(x.GetValue()) != 0);

            var paramsHaveBitToDoubleWordMapping = createModuleBase
                .FieldBus
                .HardwareConfiguration
                .ParameterBehavior
                .DdfParameterValueList
                .Where(x => x.FieldType == FieldType.Bit16_LSB && uint.Parse(x.GetValue()) != 0);

            var paramsHaveWordToDoubleWordMapping = createModuleBase
                .FieldBus
                .HardwareConfiguration
                .ParameterBehavior
                .DdfParameterValueList
                .Where(x => x.FieldType == FieldType.Bit32_LSB_LSB_2 && uint.Parse(x.GetValue()) != 0);

            var paramsHaveDoubleWordToWordMapping = createModuleBase
                .FieldBus
                .HardwareConfiguration
                .ParameterBehavior
                .DdfParameterValueList
                .Where(x => x.FieldType == FieldType.Bit16_LSB_2 && uint.Parse(x.GetValue()) != 0);

            // The module is skipped only when both directions are NO_USED and no mapping entry or
            // nonzero size parameter exists.
            bool noNeedToSetParam =
                inDataType.Equals(DataType.NO_USED) &&
                outDataType.Equals(DataType.NO_USED) &&
                !paramsHaveDMapping.Any() &&
                !paramsHaveBitToWordMapping.Any() &&
                !paramsHaveBitToDoubleWordMapping.Any() &&
                !paramsHaveWordToDoubleWordMapping.Any() &&
                !paramsHaveDoubleWordToWordMapping.Any();

            MyResult MyResult;

            if (noNeedToSetParam)
            {
                return MyResult.OK();
            }

            // Built after the early return, so the range list is only gathered when something
            // needs placing.
            var allDeviceRanges = GetAllDeviceRanges(null);

            uint inlength = 0;
            uint outLength = 0;

            //先取得DR In&Out的長度(以後設定startAddress時要用)，再設定In&Out的startAddress
            if (inDataType.Equals(DataType.NO_USED) == false)
            {
                // The input is placed first and then added to the list, so the output search that
                // follows cannot pick a slot overlapping it.
                inlength = dr.Input.WordCountFillSize;

                var inStartAddressResult = GetFirstAvailableValue(inDataType, allDeviceRanges, inlength);

                if (inStartAddressResult.Result == false)
                {
                    return MyResult.Failure(inStartAddressResult.ErrorMessage);
                }

                dr.Input.StartValue = inStartAddressResult.ReturnValue;
                allDeviceRanges.Add(dr.Input);
            }

            if (outDataType.Equals(DataType.NO_USED) == false)
            {
                outLength = dr.Output.WordCountFillSize;

                var outStartAddressResult = GetFirstAvailableValue(outDataType, allDeviceRanges, outLength);

                if (outStartAddressResult.Result == false)
                {
                    return MyResult.Failure(outStartAddressResult.ErrorMessage);
                }

                dr.Output.StartValue = outStartAddressResult.ReturnValue;
                allDeviceRanges.Add(dr.Output);
            }

            //判斷用的ParemeterDeviceRange設定
            //1. 將原先舊的ParemeterDeviceRange放到新的ParemeterDeviceRange中(保留原先設定
            //2. 重新指派新的StartAddress
            MyResult = ReassignDMappingAddress(paramsHaveDMapping, allDeviceRanges);

            // A failure from mapping placement stops creation, but the input and output start
            // values set above remain assigned.
            if (MyResult.Result == false)
            {
                return MyResult;
            }

            // Pairs of address parameter and size parameter. Pairs whose range is D go in the
            // first list and M pairs in the second, matching the types GetDdfParameterDeviceRanges
            // gives them.
            LinkedList<ValueTuple<IDdfParameterValue, IDdfParameterValue>> DWtoWmappingInformationList = new LinkedList<ValueTuple<IDdfParameterValue, IDdfParameterValue>>();
            LinkedList<ValueTuple<IDdfParameterValue, IDdfParameterValue>> DWtoDDmappingInformationList = new LinkedList<ValueTuple<IDdfParameterValue, IDdfParameterValue>>();

            //取得ParameterBehavior對應DPara訊息
            if (paramsHaveBitToWordMapping.Any())
            {
                // Each Bit32_LSB_HSB_2 size parameter pairs with the Bit32_LSB_HSB address whose
                // Param_N is two lower, mirroring the +2 lookup in GetDdfParameterDeviceRanges.
                var dparas = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.Bit32_LSB_HSB);

                foreach (IDdfParameterValue param in paramsHaveBitToWordMapping)
                {
                    // A size parameter with no matching address parameter is skipped and gets no
                    // range.
                    IDdfParameterValue dpara = dparas.FirstOrDefault(x => x.Param_N == param.Param_N - 2);

                    if (dpara != null)
                    {
                        DWtoWmappingInformationList.AddLast(new ValueTuple<IDdfParameterValue, IDdfParameterValue>(dpara, param));
                    }
                }
            }

            if (paramsHaveBitToDoubleWordMapping.Any())
            {
                // Bit16 addresses sit one parameter number before their Bit16_LSB size, and the
                // pair is placed as D.
                var dparas = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.Bit16);

                foreach (IDdfParameterValue param in paramsHaveBitToDoubleWordMapping)
                {
                    //找到所屬的DPara，再接下來的方法設定DParaDeviceRangeInfo
                    IDdfParameterValue dpara = dparas.FirstOrDefault(x => x.Param_N == param.Param_N - 1);

                    if (dpara != null)
                    {
                        DWtoWmappingInformationList.AddLast(new ValueTuple<IDdfParameterValue, IDdfParameterValue>(dpara, param));
                    }
                }
            }

            if (paramsHaveWordToDoubleWordMapping.Any())
            {
                // For M, a Bit32_LSB_LSB address is two numbers before its size, and a Bit address
                // one number before.
                var dparas = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.Bit32_LSB_LSB);

                foreach (IDdfParameterValue param in paramsHaveWordToDoubleWordMapping)
                {
                    //找到所屬的DPara，再接下來的方法設定DParaDeviceRangeInfo
                    IDdfParameterValue dpara = dparas.FirstOrDefault(x => x.Param_N == param.Param_N - 2);

                    if (dpara != null)
                    {
                        DWtoDDmappingInformationList.AddLast(new ValueTuple<IDdfParameterValue, IDdfParameterValue>(dpara, param));
                    }
                }
            }

            if (paramsHaveDoubleWordToWordMapping.Any())
            {
                var dparas = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.Bit);

                foreach (IDdfParameterValue param in paramsHaveDoubleWordToWordMapping)
                {
                    //找到所屬的DPara，再接下來的方法設定DParaDeviceRangeInfo
                    IDdfParameterValue dpara = dparas.FirstOrDefault(x => x.Param_N == param.Param_N - 1);

                    if (dpara != null)
                    {
                        DWtoDDmappingInformationList.AddLast(new ValueTuple<IDdfParameterValue, IDdfParameterValue>(dpara, param));
                    }
                }
            }

            //判斷用的ParemeterDeviceRange設定
            //1. 將原先舊的ParemeterDeviceRange放到新的ParemeterDeviceRange中(保留原先設定
            //2. 重新指派新的StartAddress

            ReassignValueInDdfParametersWhichIsRegisterAddress(DataType.D, DWtoWmappingInformationList, allDeviceRanges);
            // D pairs are placed before M pairs. Each call adds what it places to allDeviceRanges,
            // and the two types never collide because overlap is checked per type.
            ReassignValueInDdfParametersWhichIsRegisterAddress(DataType.M, DWtoDDmappingInformationList, allDeviceRanges);

            return MyResult.OK();
        }

        /// <summary>
        /// 依ModuleBase判斷是否設定DeviceRange的StartValue
        /// 1. 不可設定的:CPU Module, EIP搬移裝置
        /// 
        ///     可搬移但不用設定:    删除状态    新建状态    擴展埠上的slave     被master掃描的slave
        /// RTU Slave Builtin EndDevice	                                    V            
        /// RTU Slave Remote EndDevice	        V	        V	*               V
        /// RTU Master Remote EndDevice	        V	        V	                V
        /// EIP Scanner On Line EndDevice	    V	        V	                V
        /// </summary>
        /// <returns></returns>
        public override bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            //不能設定CPU Module
            if (moduleBase.Id == _masterNode.GetMainModuleBase().Id)
            {
                // The main (CPU) module's ranges are never user-editable.
                return false;
            }

            DataType dataType;
            DeviceBase.DeviceRange dr = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

            switch (deviceRangeInOut)
            {
                case DeviceRangeInOut.InDeviceRange:
                    dataType = dr.Input.DataType;
                    break;
                case DeviceRangeInOut.OutDeviceRange:
                    dataType = dr.Output.DataType;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // Only X, Y and D ranges can have their start set. Other types, including M and
            // NO_USED, report false.
            if (dataType.Equals(DataType.X)
                || dataType.Equals(DataType.Y)
                || dataType.Equals(DataType.D))
            {
                return true;
            }

            return false;
        }

        public override bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return false;
        }

        public override string GetDeviceRangeDescription(DataType dataType)
        {
            // The upper bound is exclusive, so the text shows upper - 1. For M, whose bound is
            // fixed, it reads M0 - M8191.
            var deviceRange = GetBoundByDataType(dataType);

            uint lower = deviceRange.Lower;
            uint upper = deviceRange.Upper;

            return $"{dataType.ToString()}{lower} - {dataType.ToString()}{upper - 1}";
        }

        public override void ArrangeAfterInitial()
        {
            // After initial load, every X, Y and D range is repacked from its lower bound in
            // module order.
            Rearrange();
        }

        //檢查parameter是否指向某一段deviceRange並將值放入List中
        private void GetDdfParameterDeviceRanges(ModuleBase moduleBase, List<IDeviceRangeInformation> ret)
        {
            // Finds address parameters by field type and looks up the matching size parameter by
            // Param_N offset: +1 for Bit16 and Bit, +2 for Bit32_LSB_HSB and Bit32_LSB_LSB. Bit16
            // and Bit32_LSB_HSB give D ranges; Bit and Bit32_LSB_LSB give M ranges.
            var ddfParamValueList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;

            foreach (var param in ddfParamValueList)
            {
                DataType dataType;
                IDdfParameterValue nextParam;

                //判定是否為起始點
                if (param.FieldType == FieldType.Bit16)
                {
                    nextParam = ddfParamValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 1);

                    // An address parameter without its size partner contributes nothing.
                    if (nextParam == null)
                    {
                        continue;
                    }

                    dataType = DataType.D;
                }
                else if (param.FieldType == FieldType.Bit32_LSB_HSB)
                {
                    nextParam = ddfParamValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 2);

                    if (nextParam == null)
                    {
                        continue;
                    }

                    dataType = DataType.D;
                }
                else if (param.FieldType == FieldType.Bit)
                {
                    nextParam = ddfParamValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 1);

                    if (nextParam == null)
                    {
                        continue;
                    }

                    dataType = DataType.M;
                }
                else if (param.FieldType == FieldType.Bit32_LSB_LSB)
                {
                    nextParam = ddfParamValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 2);

                    if (nextParam == null)
                    {
                        continue;
                    }

                    dataType = DataType.M;
                }
                else
                {
                    // Parameters of any other field type are not addresses and are ignored.
                    continue;
                }

                //判斷大小
                if (uint.TryParse(nextParam.GetValue(), out uint size) == true)
                {
                    // A size that does not parse or is 0 adds no range, so unused parameter slots
                    // take no space.
                    if (size >= 1)
                    {

                        uint paramNumber = param.Param_N;
                        FieldType paramDateType = param.FieldType;
                        uint sizeParamNumber = nextParam.Param_N;
                        // The range starts at the address parameter's parsed value. It records
                        // both parameter numbers and the address field type alongside the size.
                        uint address = uint.Parse(param.GetValue());

                        var parameterDeviceRange = new DdfParameterDeviceRange(dataType, paramNumber, paramDateType, address, sizeParamNumber, size);

                        ret.Add(parameterDeviceRange);
                    }
                }
            }
        }

        /// <summary>
        /// 僅檢查固定範圍的DeviceRange是否可用(IN/OUT):ps.沒檢查與32bitmapping是否重疊。
        /// </summary>
        /// <returns></returns>
        private MyResult IsSpaceAvailable(DataType targetDataType, uint startAddress, uint length, IList<IDeviceRangeInformation> existingDeviceRanges)
        {
            // A zero length always fits and skips the bounds lookup.
            if (length < 1)
            {
                return MyResult.OK();
            }

            // The end is inclusive. Example: start 100 with length 10 gives end 109. With an
            // exclusive upper of 110 it fits; with 109 it overflows.
            uint endAddress = startAddress + length - 1;
            uint upperBound = GetBoundByDataType(targetDataType).Upper;
            bool exceedUpper = endAddress >= upperBound;
            bool hasOverlapping = false;

            if (exceedUpper == false)
            {
                foreach (var lhs in existingDeviceRanges)
                {
                    // Only ranges of the same type with a nonzero word size can collide. The loop
                    // stops at the first overlap found.
                    if (lhs.DataType == targetDataType && lhs.WordCountFillSize >= 1)
                    {
                        // Closed intervals overlap when each starts no later than the other ends.
                        // Example: 100..109 overlaps an existing 105..124 but not 110..119.
                        uint existingLhsStart = lhs.StartValue;
                        uint existingLhsEnd = lhs.StartValue + lhs.WordCountFillSize - 1;

                        //X100 Y20 X10
                        hasOverlapping = startAddress <= existingLhsEnd && endAddress >= existingLhsStart;

                        if (hasOverlapping)
                        {
                            break;
                        }
                    }
                }
            }

            if (exceedUpper == false && hasOverlapping == false)
            {
                return MyResult.OK();
            }

            // Overflow or overlap always yields a failure. The local helper only chooses the
            // message and looks up a suggested start.
            return GetFirstAvailableValueMyResult(existingDeviceRanges);

            #region 離開本區域函式
            MyResult GetFirstAvailableValueMyResult(IList<IDeviceRangeInformation> allExistingDeviceRanges)
            {
                MyResult<uint> firstAvailableVal = GetFirstAvailableValue(targetDataType, allExistingDeviceRanges, length);
                MyResult ret;

                if (firstAvailableVal.Result == false)
                {
                    ret = MyResult.Failure(firstAvailableVal.ErrorMessage);
                }
                else
                {
                    // Overflow takes precedence over overlap in the message, and both cases carry
                    // the suggested start in ErrorInfo1. If no gap exists at all, the overflow
                    // failure from GetFirstAvailableValue is returned without ErrorInfo1.
                    if (exceedUpper)
                    {
                        var deviceRange = GetBoundByDataType(targetDataType);
                        string rangeInfo = string.Format(Message.TypeAndRange, targetDataType, deviceRange.Lower, deviceRange.Upper - 1);

                        ret = MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + rangeInfo);
                    }
                    else
                    {
                        ret = MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, firstAvailableVal.ReturnValue));
                    }

                    ret.ErrorInfo1 = firstAvailableVal.ReturnValue;
                }

                return ret;
            }

            #endregion
        }

        //檢查要取代的StartValue是否可用，尤其另一個DeviceRange不可超過Range範圍!
        private MyResult CheckResetStartValue(Guid targetModuleId, DataType type, uint newStartValue, DeviceRangeInOut deviceRangeInOut)
        {
            // The module is looked up in the master node; a null module gives a failure before any
            // range is read.
            ModuleBase targetModuleBase = _masterNode.GetModuleInfo(targetModuleId).Modulebase;

            if (targetModuleBase == null)
            {
                return MyResult.Failure("Cannot find the module specified");
            }

            var targetDeviceRange = targetModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            // End, data type and word size come from the module's own range in the chosen
            // direction.
            uint newEndValue = 0;
            uint newWordCountFillSize = 0;
            DataType targetDataType;

            switch (deviceRangeInOut)
            {
                case DeviceRangeInOut.InDeviceRange:
                    // Example: start 200 with a word size of 16 gives end 215.
                    newEndValue = newStartValue + targetDeviceRange.Input.WordCountFillSize - 1;
                    targetDataType = targetDeviceRange.Input.DataType;
                    newWordCountFillSize = targetDeviceRange.Input.WordCountFillSize;
                    break;
                case DeviceRangeInOut.OutDeviceRange:
                    newEndValue = newStartValue + targetDeviceRange.Output.WordCountFillSize - 1;
                    targetDataType = targetDeviceRange.Output.DataType;
                    newWordCountFillSize = targetDeviceRange.Output.WordCountFillSize;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            var deviceRange = GetBoundByDataType(targetDataType);
            uint lower = deviceRange.Lower;
            uint upper = deviceRange.Upper;
            uint firstAvailableVal = lower;

            //超過範圍??
            if (newEndValue >= upper)
            {
                string rangeInfo = string.Format(Message.TypeAndRange, targetDataType, lower, upper - 1);

                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + rangeInfo);
            }

            //與現有DeviceRange重覆(包含DParameterRange)
            var existingDeviceRanges = GetAllDeviceRanges((iterModuleId, usedDeviceRangeInModule) =>
            {
                if (iterModuleId == targetModuleId)
                {
                    switch (deviceRangeInOut)
                    {
                        case DeviceRangeInOut.InDeviceRange:
                            usedDeviceRangeInModule.RemoveAll(j => j == targetDeviceRange.Input);
                            break;
                        case DeviceRangeInOut.OutDeviceRange:
                            usedDeviceRangeInModule.RemoveAll(j => j == targetDeviceRange.Output);
                            break;
                        default:
                            throw new NotImplementedException("Unknown DeviceRangeInOut");
                    }
                }
            });

            // The first free start is computed to quote in conflict messages. If even that search
            // fails, its overflow error is returned instead.
            var firstAvailableValResult = GetFirstAvailableValue(targetDataType, existingDeviceRanges, newWordCountFillSize);

            if (!firstAvailableValResult.Result)
            {
                return MyResult.Failure(firstAvailableValResult.ErrorMessage);
            }

            firstAvailableVal = firstAvailableValResult.ReturnValue;

            // Three overlap cases are checked against each existing range of the type, in start
            // order: the new start is inside it, the new end is inside it, or the new range
            // encloses it. Example: an existing range 100..119 against a new 90..129 fails on the
            // third case.
            foreach (var lhs in existingDeviceRanges.Where(x => x.DataType.Equals(targetDataType)).OrderBy(x => x.StartValue))
            {
                uint existingLhsEnd = lhs.StartValue + lhs.WordCountFillSize - 1;

                if (newStartValue >= lhs.StartValue && newStartValue <= existingLhsEnd)
                {
                    return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, firstAvailableVal));
                }

                if (newEndValue >= lhs.StartValue && newEndValue <= existingLhsEnd)
                {
                    return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, firstAvailableVal));
                }

                if (lhs.WordCountFillSize >= 1 && newStartValue < lhs.StartValue && newEndValue > existingLhsEnd)
                {
                    return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, firstAvailableVal));
                }
            }

            return MyResult.OK();
        }

        private void RearrangeByDataType(DataType dataType, List<ModuleBase> orderedAllModuleBaseList)
        {
            // Selects the modules with either direction of this type, kept in master-node order.
            var tempModuleBaseList = orderedAllModuleBaseList.Where(x =>
                x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(dataType) ||
                x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(dataType));

            var deviceRange = GetBoundByDataType(dataType);

            //依目前datatype取得可用的start value
            uint startValue = deviceRange.Lower;
            uint currentStartAddress = startValue;

            // Ranges are packed back to back from the lower bound with no gaps, and a module's
            // input comes before its output when both use the type. Example: lower 0, module A
            // input 16, module B input 8 and output 4 gives A at 0, B input at 16 and B output at
            // 24.
            foreach (var moduleBase in tempModuleBaseList)
            {
                var deviceRangeInfo = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

                if (deviceRangeInfo.Input.DataType.Equals(dataType))
                {
                    deviceRangeInfo.Input.StartValue = currentStartAddress;
                    currentStartAddress += deviceRangeInfo.Input.WordCountFillSize;
                }

                if (deviceRangeInfo.Output.DataType.Equals(dataType))
                {
                    deviceRangeInfo.Output.StartValue = currentStartAddress;
                    currentStartAddress += deviceRangeInfo.Output.WordCountFillSize;
                }
            }
        }

        /// <summary>
        /// Returns the lower (inclusive) and upper (exclusive) addresses. X, Y and D read the
        /// hardware rule, M is fixed at 0 to 8192, and any other type, including NO_USED, throws.
        /// </summary>
        private (uint Lower, uint Upper) GetBoundByDataType(DataType dataType)
        {
            uint lower = 0;
            uint upper = 0;

            switch (dataType)
            {
                case DataType.X:
                    lower = this._deviceRangeRule.START_DEVICERANGE_TYPE_X;
                    upper = this._deviceRangeRule.END_DEVICERANGE_TYPE_X;
                    break;
                case DataType.Y:
                    lower = this._deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                    upper = this._deviceRangeRule.END_DEVICERANGE_TYPE_Y;
                    break;
                case DataType.D:
                    lower = this._deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                    upper = this._deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D;
                    break;
                case DataType.M:
                    lower = 0;
                    upper = 8192;
                    break;
                default:
                    throw new InvalidOperationException(dataType.ToString());
            }

            return new ValueTuple<uint, uint>(lower, upper);
        }

        private MyResult<uint> GetFirstAvailableValue(DataType dataType, IEnumerable<IDeviceRangeInformation> deviceRangeList, uint fillsize)
        {
            // Null entries and ranges of other types are ignored; the rest are walked in ascending
            // start order.
            var usedDeviceRangeList = deviceRangeList.Where(x => x != null && x.DataType.Equals(dataType)).OrderBy(x => x.StartValue);
            var deviceRangeBound = GetBoundByDataType(dataType);

            uint lower = deviceRangeBound.Lower;
            uint upper = deviceRangeBound.Upper;
            uint firstAvailableValue = lower;

            // The candidate starts at the lower bound. It stops at the first range leaving a gap
            // of at least fillsize before it; otherwise it moves to that range's end. Example:
            // lower 0 with ranges at 0 size 10 and at 20 size 5: fillsize 5 yields 10, while
            // fillsize 15 skips the 10..19 gap and yields 25.
            foreach (var v in usedDeviceRangeList)
            {
                uint lhsStart = v.StartValue;

                if (firstAvailableValue < lhsStart)
                {
                    if ((lhsStart - firstAvailableValue) >= fillsize)
                    {
                        break;
                    }
                }

                firstAvailableValue = v.StartValue + v.WordCountFillSize;
            }

            // The space from the candidate to the exclusive upper bound must also hold fillsize
            // units. If it cannot, an overflow failure naming the valid span is returned.
            if (upper - firstAvailableValue < fillsize)
            {
                string rangeInfo = string.Format(Message.TypeAndRange, dataType, lower, upper - 1);

                return MyResult<uint>.Failure(Message.DeviceRangeOverflow + Environment.NewLine + rangeInfo);
            }

            return MyResult<uint>.OK(firstAvailableValue);
        }

        private MyResult ReassignDMappingAddress(IEnumerable<IDdfParameterValue> paramsHaveDMapping, IList<IDeviceRangeInformation> existingDeviceRangeList)
        {
            // Each mapping is placed in turn and added to the shared list, so later mappings avoid
            // earlier ones.
            foreach (IDdfParameterValue param in paramsHaveDMapping)
            {
                // The old mapping is kept locally and detached from the parameter first. A mapping
                // of size 0 is left detached.
                IParameterDeviceMappingInformation mappingInfo = param.MappingInformation;

                //先將舊的值設為null，讓判斷式以為是第一次設定Param
                param.MappingInformation = null;

                //假如parameter mapping大小為0的話，沒必要重新指派type and startValue
                if (mappingInfo.Size >= 1)
                {
                    DataType dataType = mappingInfo.DataType;

                    //檢查舊的DeviceRange是否可用
                    //PS.後面將自己assign上去
                    uint startValueStartFrom = mappingInfo.StartValue + mappingInfo.FillSize;
                    ParameterDeviceMappingInformation parameterDeviceMapping;

                    // The first candidate is the old start plus the fill size, the slot right
                    // after the old mapping; if that slot is taken, the lowest free slot is used.
                    // Example: old start 40 with fill size 8 tries 48..55.
                    if (IsSpaceAvailable(dataType, startValueStartFrom, mappingInfo.FillSize, existingDeviceRangeList).Result)
                    {
                        parameterDeviceMapping = new ParameterDeviceMappingInformation(param.Param_N, mappingInfo.DataType, startValueStartFrom, mappingInfo.FillSize);
                    }
                    else
                    {
                        //取得可用的DeviceRange
                        var v = GetFirstAvailableValue(mappingInfo.DataType, existingDeviceRangeList, mappingInfo.FillSize);

                        // With no free gap, placement stops and the failure is returned. That
                        // parameter and any later ones keep no mapping.
                        if (v.Result == false)
                        {
                            return MyResult.Failure(v.ErrorMessage);
                        }

                        parameterDeviceMapping = new ParameterDeviceMappingInformation(param.Param_N, mappingInfo.DataType, v.ReturnValue, mappingInfo.FillSize);
                    }

                    param.MappingInformation = parameterDeviceMapping;
                    // Adding the new mapping keeps the list current for the next parameter and for
                    // the pair placement that follows in SetCreateModule.
                    existingDeviceRangeList.Add(parameterDeviceMapping);
                }
            }

            return MyResult.OK();
        }

        private MyResult ReassignValueInDdfParametersWhichIsRegisterAddress(DataType dataType,
            IEnumerable<ValueTuple<IDdfParameterValue, IDdfParameterValue>> parameterPairs,
            IList<IDeviceRangeInformation> existingDeviceRangeList)
        {
            // Only pairs whose address and size parameters both have the expected field types are
            // processed; others are skipped without change.
            foreach ((IDdfParameterValue firstParameter, IDdfParameterValue secondParameter) in parameterPairs)
            {
                if (firstParameter.FieldType == FieldType.Bit16 ||
                    firstParameter.FieldType == FieldType.Bit32_LSB_HSB ||
                    firstParameter.FieldType == FieldType.Bit ||
                    firstParameter.FieldType == FieldType.Bit32_LSB_LSB)
                {
                    if (secondParameter.FieldType == FieldType.Bit16_LSB ||
                        secondParameter.FieldType == FieldType.Bit32_LSB_HSB_2 ||
                        secondParameter.FieldType == FieldType.Bit16_LSB_2 ||
                        secondParameter.FieldType == FieldType.Bit32_LSB_LSB_2)
                    {
                        // Both values are parsed as numbers. Example: address 40 with size 8 first
                        // tries 48..55.
                        uint currentStartValue = uint.Parse(firstParameter.GetValue());
                        uint size = uint.Parse(secondParameter.GetValue());

                        //舊的還能用嗎?
                        uint startValueStartFrom = currentStartValue + size;

                        // When the slot after the old one is free, the address parameter is
                        // rewritten with it in hexadecimal, so 48 is stored as "30".
                        if (IsSpaceAvailable(dataType, startValueStartFrom, size, existingDeviceRangeList).Result)
                        {
                            //舊的還能用，用舊的 比較好UX

                            firstParameter.SetValue(startValueStartFrom.ToString("X"));

                            IDeviceRangeInformation ddfParamType;

                            // Only D and M are recorded as ranges. For any other type the method
                            // returns at once, leaving the remaining pairs untouched.
                            if (dataType == DataType.M ||
                                dataType == DataType.D)
                            {
                                ddfParamType = new DdfParameterDeviceRange(dataType, firstParameter.Param_N, firstParameter.FieldType, startValueStartFrom, secondParameter.Param_N, size);
                            }
                            else
                            {
                                return MyResult.OK();
                            }

                            existingDeviceRangeList.Add(ddfParamType);
                        }
                        else
                        {
                            //舊的不能用，拿新的
                            var AvailableDevice = GetFirstAvailableValue(dataType, existingDeviceRangeList, size);

                            // With no free gap, the size parameter is reset to its default and the
                            // address keeps its old value.
                            if (AvailableDevice.Result == false)
                            {
                                //假如沒有空間了，就設定為default value
                                secondParameter.SetDefaultValue();
                            }
                            else
                            {
                                // The address parameter takes the lowest free start, also written
                                // in hexadecimal, and the new range is added to the shared list
                                // below.
                                firstParameter.SetValue(AvailableDevice.ReturnValue.ToString("X"));

                                IDeviceRangeInformation ddfParamType;

                                if (dataType == DataType.M ||
                                    dataType == DataType.D)
                                {
                                    ddfParamType = new DdfParameterDeviceRange(dataType, firstParameter.Param_N, firstParameter.FieldType, AvailableDevice.ReturnValue, secondParameter.Param_N, size);
                                }
                                else
                                {
                                    return MyResult.OK();
                                }

                                existingDeviceRangeList.Add(ddfParamType);
                            }
                        }
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// 針對EIP以及EIP Copy Cpu
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="length"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private MyResult ValidAllWithEipDeviceRange(uint startValue, uint length, DataType dataType)
        {
            // The start/length section is checked against the ranges of the two EIP rules in turn.
            // The first failure is returned unchanged; otherwise the result is OK.
            var section = new RangeUtility.Section(startValue, length);

            //檢查是否與EIP Equipment Vendeor轉換出來的DevieRange重疊?
            MyResult MyResult = _deviceRangeRuleEipAsRtu.CheckDeviceRangeWithEipNodeList(section, dataType);

            if (MyResult.Result == false)
            {
                return MyResult;
            }

            MyResult = _deviceRangeRuleEipAhRtu.CheckDeviceRangeWithEipNodeList(section, dataType);

            if (MyResult.Result == false)
            {
                return MyResult;
            }

            return MyResult.OK();
        }
    }
}
