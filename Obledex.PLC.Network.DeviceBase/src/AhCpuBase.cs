/*
 * Base for AH-series CPU hardware configurations that moves CPU parameter blocks and data-exchange
 * tables between protocol objects and the DDF-backed model. A parameter read looks up an area code
 * in DdfInfo.UserDefine.ParamRWList, expands its parameter numbers and packs each value's
 * communication hex into words. A write takes one hex string, slices it per parameter by size and
 * stores each slice back. SetDataExchangeTable rebuilds each matching DDF data-exchange table from
 * AH table items, with one read row and one write row per kept item. Word swapping goes through
 * the overridable IsParameterValueNeedWordSwapOnCommunication, which answers false at this level.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    #region Using Directive

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Common.Interface.DescriptionFile;
    using Common.Interface.DeviceBase;
    using Common.Logger;
    using Common.Utility;
    using Common.Utility.Extension;
    using DescriptionFile.DdfParameter;
    using Define.Enum;
    using Language;
    using ProjectFile.V0003;
    using AH = Obledex.PLC.Common.Communication.Protocol.AH;
    using ExternalExecute = Obledex.PLC.Common.Utility.ExternalExecute.Soft;

    #endregion

    public abstract class AhCpuBase : HardwareConfigurationImp,
        IAhCpuParameter,
        IParameterBehavior
    {
        protected AhCpuBase(AhCpuBase hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        protected AhCpuBase(long deviceId, bool isMainModule,
            bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// Each descriptor pairs an external tool with its display name, and because the field is
        /// static readonly, one instance is shared by all AH CPU configurations.
        /// </summary>
        protected static readonly Builder FIRMWARE_UPDATE_TOOL = new Builder(
            ExternalExecute.FirmwareUpdateTool, ExternalExecute.FirmwareUpdateTool.GetDisplayName());

        protected static readonly Builder EIP_BUILDER = new Builder(
            ExternalExecute.EIP_BUILDER, ExternalExecute.EIP_BUILDER.GetDisplayName());

        protected static readonly Builder ECAT_BUILDER = new Builder(
            ExternalExecute.ECATBuilder, ExternalExecute.ECATBuilder.GetDisplayName());

        /// <summary>
        /// Produces one entry per ParamRWList row, in list order, by looking up that row's own area
        /// code; if two rows share an area code, both entries describe the first of them.
        /// </summary>
        public virtual List<AH.ParameterInfo> GetCpuParameterInfoList()
        {
            var parameterList = new List<AH.ParameterInfo>();
            foreach (var parameter in DdfInfo.UserDefine.ParamRWList)
            {
                var paramInfo = this.GetCpuParameterInfo(parameter.AreaCode);
                parameterList.Add(paramInfo);
            }
            return parameterList;
        }

        /// <summary>
        /// The same blocks in the AS series' parameter form, which has the same fields.
        /// </summary>
        public List<Obledex.PLC.Common.Communication.Protocol.AS.ParameterInfo> GetAsCpuParameterInfoList()
        {
            // Each AH entry is copied field by field into a new AS object, and a null AH entry
            // stays null at the same index, so indexes line up with GetCpuParameterInfoList.
            return GetCpuParameterInfoList().Select(x => x == null ? null : new Obledex.PLC.Common.Communication.Protocol.AS.ParameterInfo
            {
                Id = x.Id,
                AreaCode = x.AreaCode,
                WordCount = x.WordCount,
                DataList = x.DataList
            }).ToList();
        }

        /// <summary>
        /// Returns null when the area code is not in ParamRWList. WordCount covers every listed
        /// parameter found, and DataList holds the data of each of those parameters.
        /// </summary>
        public AH.ParameterInfo GetCpuParameterInfo(string areaCode)
        {
            var parameter = DdfInfo.UserDefine.ParamRWList.FirstOrDefault(x => x.AreaCode == areaCode);
            if (parameter == null)
                return null;
            // The split list fixes both which values belong to the block and the order in which
            // their data is written.
            var paramNoList = parameter.ParamNo.SplitParamNoToList();
            // The word count is taken over the matched values as a set, so a listed number with no
            // value adds nothing to WordCount, and a number listed twice is counted once here but
            // written twice below.
            var totalParameters = ParameterBehavior.DdfParameterValueList
                .Where( x => paramNoList.Any( y => y == x.Param_N));
            var totalSizeOfParameters = ParameterOperator.GetWordSizeOfTotalParameters(totalParameters);
            AH.ParameterInfo paramInfo = new AH.ParameterInfo() {
                Id = (int)parameter.Id,
                AreaCode = parameter.AreaCode.ConvertHexStringToUInt16(),
                WordCount = (ushort)totalSizeOfParameters,
            };
            for (var i = 0; i < paramNoList.Count; i++)
            {
                // Values are looked up per listed number, so DataList follows ParamNo order rather
                // than the order of DdfParameterValueList, and a number with no value is skipped
                // without error.
                var param = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i]) as DdfParameterValue;
                if (param == null)
                    continue;
                // Every parameter found is written, whether or not the next listed parameter exists.
                if (i == (paramNoList.Count - 1))
                {
                    // The swap flag comes from the virtual check, so a subclass can change the
                    // word order; the value's hex text is then split into words and appended.
                    var swap = IsParameterValueNeedWordSwapOnCommunication(param);
                    var bytes = param.GetCommunicationValue(swap).ConvertHexStringToWords();
                    paramInfo.DataList.AddRange(bytes);
                }
                else
                {
                    var swap = IsParameterValueNeedWordSwapOnCommunication(param);
                    var bytes = param.GetCommunicationValue(swap).ConvertHexStringToWords();
                    paramInfo.DataList.AddRange(bytes);
                }
            }
            return paramInfo;
        }

        /// <summary>
        /// Writes one block back, where data is the block's hex text consumed left to right across
        /// the ParamNo list. It returns false when the area code is unknown, a listed parameter has
        /// no value or the text runs out, and parameters written before such a failure keep their
        /// new values. Text left over after the last parameter is ignored.
        /// </summary>
        public bool SetCpuParameterByAreaCode(string areaCode, string data)
        {
            var parameter = DdfInfo.UserDefine.ParamRWList.FirstOrDefault(x => x.AreaCode == areaCode);
            if (parameter == null)
                return false;
            // Every "0x" in the text is removed, not only a leading one, so the offsets below
            // count plain hex digits.
            data = data.Replace("0x", string.Empty);
            var paramNoList = parameter.ParamNo.SplitParamNoToList();
            uint offset = 0;
            foreach (var para in paramNoList)
            {
                var param = DdfParameterValueList.FirstOrDefault(x => x.Param_N == para);
                if (param == null)
                {
                    Log.Write(Level.Error, $"Cannot set CPU parameter (Param-{para} not found)");
                    return false;
                }
                // tempSize is twice Size and the slice is twice tempSize in hex digits, so each
                // unit of Size takes four digits; for Size 3 the slice is 12 digits and offset
                // then moves on by 12.
                var tempSize = param.Size * 2;
                // The length check comes before Substring, so text that is too short returns false
                // instead of throwing.
                if ((offset + tempSize * 2) > data.Length)
                {
                    return false;
                }
                var tempData = data.Substring((int)offset, (int)tempSize * 2);
                // String fields are decoded from hex to text and re-encoded, as UTF-16 for Unicode
                // and with Encoding.Default for ANSI, before being stored; other field types store
                // the sliced hex unchanged.
                if (param.FieldType == FieldType.Unicode_String)
                {
                    tempData = tempData.ConvertHexStringToUnicodeString();
                    var swapData = Encoding.Unicode.GetBytes(tempData).ByteArrayToHexString();
                    var swap = IsParameterValueNeedWordSwapOnCommunication(param);
                    (param as DdfParameterValue).SetCommunicationValue(swapData, swap);
                }
                else if (param.FieldType == FieldType.ANSI_String)
                {
                    tempData = tempData.ConvertHexStringToAnsiString();
                    var swapData = Encoding.Default.GetBytes(tempData).ByteArrayToHexString();
                    var swap = IsParameterValueNeedWordSwapOnCommunication(param);
                    (param as DdfParameterValue).SetCommunicationValue(swapData, swap);
                }
                else
                {
                    var swap = IsParameterValueNeedWordSwapOnCommunication(param);
                    (param as DdfParameterValue).SetCommunicationValue(tempData, swap);
                }
                offset += tempSize * 2;
            }
            return true;
        }

        /// <summary>
        /// Each table's existing rows are cleared and rebuilt from the incoming items. A table with
        /// an unknown Id is skipped, and later tables are still processed.
        /// </summary>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            // Cast throws InvalidCastException at the first element that is not an
            // AH.AhDataExchange, and tables rebuilt before it stay rebuilt.
            foreach (AH.AhDataExchange dataExchangeTable in dataExchangeList.Cast<AH.AhDataExchange>())
            {
                var deList = DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);
                if (deList == null)
                    continue;
                // insertIndex is pre-incremented only for items that are actually added, so kept
                // rows are numbered from 1 with no gaps; on a Com table, items with stations 5, 0
                // and 7 give entries 1 and 2.
                int insertIndex = 0;
                // The table is cleared before any item is checked, so a table whose items are all
                // skipped ends up empty.
                deList.DdfDataExchangeInfoList.Clear();
                foreach (AH.AhDataExchangeItem dataExchange in dataExchangeTable.DataExchangeItemList)
                {
                    // Empty slots are dropped: on Ethernet, an item whose remote IP is all zeros,
                    // and on Com, an item whose station ID is 0.
                    if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet && dataExchange.RemoteIp.All(x => x == 0))
                        continue;
                    if (dataExchangeTable.ProtocolType == ProtocolType.Com && dataExchange.StationId == 0)
                        continue;
                    // Both rows must build; if either fails, the item is logged and dropped, so no
                    // entry is added with only one row.
                    var rowDataExchangeRead = this.GetDataExchangeRow(dataExchangeTable.Id, dataExchange, true);
                    var rowDataExchangeWrite = this.GetDataExchangeRow(dataExchangeTable.Id, dataExchange, false);
                    if ((rowDataExchangeRead == null) || (rowDataExchangeWrite == null))
                    {
                        Log.Write(Level.Warning, Message.LoadDataExchangeFailed);
                        continue;
                    }
                    var deInfo = new DdfDataExchangeInfo(++insertIndex) {
                        IsEnabled = Convert.ToBoolean(dataExchange.Enable),
                        SlaveAddress = dataExchange.StationId,
                    };
                    if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet)
                    {
                        deInfo.IpAddress = new System.Net.IPAddress(dataExchange.RemoteIp).ToString();
                    }
                    deInfo.ConnectionTimeout = dataExchange.Timeout;
                    deInfo.UpdateCycle = dataExchange.RequestPacketInterval;
                    // Read/write synchronization support depends on the read function code alone.
                    deInfo.IsSupportReadWriteSynchronization = Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.IsSyncReadWriteFunctionCode(dataExchange.ReadFunctionCode);
                    deInfo.RemoteDeviceType = Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
                    // Each entry holds the read row first and the write row second.
                    deInfo.Rows.Add(rowDataExchangeRead);
                    deInfo.Rows.Add(rowDataExchangeWrite);

                    deList.DdfDataExchangeInfoList.Add(deInfo);
                }

                // Only OverflowException is caught, so an out-of-range OpMode logs a warning and
                // falls back to the enum's default, while other exceptions propagate.
                try
                {
                    deList.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                }
                catch (OverflowException)
                {
                    Log.Write(Level.Warning, string.Format(Message.LoadDataExchangeModeFailed, deList.Name));
                    deList.DataExchangeMode = default(DataExchangeMode);
                }
                deList.AutoScanFirstTime = Convert.ToBoolean(dataExchangeTable.AutoScanEnable);
            }
        }

        /// <summary>
        /// Picks the read or write fields of the item: reads pair InAddress with ReadAddress, and
        /// writes pair OutAddress with WriteAddress. Both share the remote device type and the
        /// address type, and the seven-argument GetDataExchangeRow builds the row.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(int dataExchangeTableId, AH.AhDataExchangeItem dataExchange, bool isRead)
        {
            var dDevice = Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            var funcCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var qty = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            var inAddr = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            var outAddr = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress;
            var remoteAddressType = (ushort)dataExchange.AddressType;
            return this.GetDataExchangeRow(dDevice, funcCode, qty, inAddr, outAddr, remoteAddressType, isRead);
        }

        /// <summary>
        /// Delegates to the protected helper, which subclasses can also call from their own
        /// overrides.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return this.IsParameterValueNeedWordSwapOnCommunicationForAhCpu(val);
        }

        protected bool IsParameterValueNeedWordSwapOnCommunicationForAhCpu(IDdfParameterValue val)
        {
            // No value is word-swapped for AH CPUs, so GetCpuParameterInfo and
            // SetCpuParameterByAreaCode pass false unless a subclass overrides the public check.
            return false;
        }
    }
}
