/*
 * Models an AH CPU device whose parameter handling depends on IsMainModule. A main module gathers
 * parameter numbers from DDF read/write entries with read function 0x4221, and any other module
 * uses entries with 0x4258. The two roles also report different root group attributes and use
 * different word-swap rules. GetCpuParameterInfoList builds one ParameterInfo for each entry with
 * write function 0x4222, holding its area code, id, total word count and the communication words
 * of its listed parameters. Device-range limits and the single ECAT builder are fixed values.
 */
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.ProjectFile.V0003;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class AhXxEmc : AhCpuBase, IDeviceRangeRule, IExternalBuilderSupport, IParameterBehavior
    {
        public AhXxEmc(AhXxEmc hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        public AhXxEmc(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule,
            isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// This override reports that module parameter mapping is not supported for this device.
        /// </summary>
        public override bool SupportModuleParamMapping => false;

        public uint START_DEVICERANGE_CPU_TYPE_D => 0;

        public uint END_DEVICERANGE_CPU_TYPE_D => 0x20000;

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint START_DEVICERANGE_TYPE_X => 0;

        public uint END_DEVICERANGE_TYPE_X => 1024;

        public uint START_DEVICERANGE_TYPE_Y => 0;

        public uint END_DEVICERANGE_TYPE_Y => 1024;

        public uint START_DEVICERANGE_RTU_TYPE_D => 0;

        public uint END_DEVICERANGE_RTU_TYPE_D => 0;

        public uint TYPE_XADDY_DEVICERANGE_COUNT => 272;

        public uint DEVICERANGE_D_SIZE => 0;

        public Builder[] SupportBuilder
        {
            get
            {
                return new Builder[] { ECAT_BUILDER };
            }
        }

        public Builder[] CurrentSupportBuilder => SupportBuilder;

        /// <summary>
        /// Each matching entry's ParamNo text is expanded by SplitParamNoToList and appended in
        /// entry order, and duplicates across entries are kept. When no entry matches, the list is
        /// empty.
        /// </summary>
        public override List<uint> GetParamRwList()
        {
            List<uint> result = new List<uint>();
            // This empty list is always replaced by one of the two filtered lists below.
            IEnumerable<IParamRW> _UsedList = new List<IParamRW>();
            if (IsMainModule)
            {
                _UsedList = DdfInfo.UserDefine.ParamRWList.Where(x => x.ReadFunc == "0x4221").ToList(); //cpu接收組態資訊
            }
            else
            {
                _UsedList = DdfInfo.UserDefine.ParamRWList.Where(x => x.ReadFunc == "0x4258").ToList();//模組接收組態資訊，組列基本模組
            }

            foreach (var item in _UsedList)
            {
                result.AddRange(item.ParamNo.SplitParamNoToList());
            }

            return result;
        }

        /// <summary>
        /// A main module returns RESERVE_1, RESERVE_2 and SUBGROUP in that order, and any other
        /// module returns only CPU_MIO.
        /// </summary>
        public override List<string> GetRootSupportGroupAttributeList()
        {
            var result = new List<string>();

            if (IsMainModule)
            {
                result.Add(GroupAttributeDefine.RESERVE_1);
                result.Add(GroupAttributeDefine.RESERVE_2);
                result.Add(GroupAttributeDefine.SUBGROUP);
            }
            else
            {
                result.Add(GroupAttributeDefine.CPU_MIO);
            }

            return result;
        }

        public override List<ParameterInfo> GetCpuParameterInfoList()
        {
            List<ParameterInfo> result = new List<ParameterInfo>();

            // Entries with any other write function are skipped, so the result is empty when none
            // carries 0x4222.
            foreach (IParamRW item in DdfInfo.UserDefine.ParamRWList)
            {
                if (item.WriteFunc == "0x4222")
                {
                    var paramNoList = item.ParamNo.SplitParamNoToList();
                    var ddfParameterValueList = ParameterBehavior.DdfParameterValueList;
                    // WordCount sums the sizes of every value whose Param_N appears in the list.
                    // It is computed from the value list as a whole, separately from the data
                    // words gathered below.
                    var wordCount = ParameterOperator.GetWordSizeOfTotalParameters(ddfParameterValueList.Where(x => paramNoList.Any(y => y == x.Param_N)));

                    var param = new ParameterInfo
                    {
                        AreaCode = item.AreaCode.ConvertHexStringToUInt16(),
                        WordCount = (ushort)wordCount
                    };

                    // A parameter's words are added for every number in the list that has a value.
                    // For example, with numbers 1, 2, 3 where 3 has no value, the words of 1 and 2
                    // are sent.
                    for (int i = 0; i < paramNoList.Count; i++)
                    {
                        // The first value with a matching number is used. The "as" cast gives null
                        // for values that are not DdfParameterValue, so those are skipped the same
                        // way as missing ones.
                        var ddf = ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i]) as DdfParameterValue;
                        if (ddf is null)
                        {
                            continue;
                        }

                        // The swap decision is made per value. Each value's hex communication
                        // string becomes words appended in paramNoList order.
                        var isNeedWordSwap = IsParameterValueNeedWordSwapOnCommunication(ddf);
                        if(i == paramNoList.Count - 1)
                        {
                            var data = ddf.GetCommunicationValue(isNeedWordSwap).ConvertHexStringToWords();
                            param.DataList.AddRange(data);
                        }
                        else
                        {
                            var data = ddf.GetCommunicationValue(isNeedWordSwap).ConvertHexStringToWords();
                            param.DataList.AddRange(data);
                        }
                    }
                    // The entry's Id is set after the data words are filled, then the finished
                    // info is added.
                    param.Id = (int)item.Id;

                    result.Add(param);
                }
            }

            return result;
        }

        /// <summary>
        /// A main module uses the AH CPU swap rule, and any other module uses the AH/AS series
        /// module rule.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            if (IsMainModule)
            {
                return IsParameterValueNeedWordSwapOnCommunicationForAhCpu(val);
            }
            else
            {
                return IsParameterValueNeedWordSwapOnCommunicationForAhOrAsSeriesModule(val);
            }
        }
    }
}
