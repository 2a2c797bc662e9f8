/*
 * Loads data-exchange tables from the project file into the matching DDF data-exchange entries for
 * AH 5x0 CPUs. SetDataExchangeTable finds the DDF entry for each table by Id, clears that entry,
 * and builds a read row and a write row for each item. The private GetDataExchangeRow overload
 * picks the read or write fields of an item and passes them to the protected override. That
 * override resolves the remote and local start addresses through DdfMappingTable and returns null
 * on any mapping failure. An item becomes a DdfDataExchangeInfo only when both of its rows
 * resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using DeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 基本的Memory Map
    /// </summary>
    public abstract class AhCpu5x0Base : AhCpuBase
    {
        /// <see cref="HardwareBase(HardwareBase)"/>
        protected AhCpu5x0Base(AhCpuBase hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
        protected AhCpu5x0Base(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// 5x0 共通的模組參數Mapping的支援度
        /// </summary>
        public override bool SupportModuleParamMapping
        {
            // Every model derived from this class reports module-parameter mapping as supported.
            get { return true; }
        }

        #region DataExchange

        /// <summary>
        /// 设置COMMx或者ENETx的通讯协议
        /// </summary>
        /// <param name="dataExchangeList">通讯端口</param>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            // OfType skips entries of any other type without an error.
            foreach (var dataExchangeTable in dataExchangeList.OfType<Ah5x0DataExchange>())
            {
                // Only the first DDF entry with a matching Id is filled.
                var dataExchangeInfo = DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);
                if (dataExchangeInfo == null)
                {
                    // When one table has no matching entry, it is skipped and later tables are
                    // still loaded.
                    continue;
                }
                var i = 0;
                // Clearing first makes a repeated load replace the earlier rows instead of adding
                // to them.
                dataExchangeInfo.DdfDataExchangeInfoList.Clear();
                foreach (var dataExchange in dataExchangeTable.DataExchangeItemList)
                {
                    // i counts only accepted items. For example, with Count 3 the loop stops once
                    // three items have been added (3 > 2), and items that failed do not use up a
                    // slot.
                    if (i > dataExchangeTable.Count - 1)
                    {
                        break;
                    }
                    var readDataExchangeRow = GetDataExchangeRow((int)dataExchangeTable.Id, dataExchange, true);
                    var writeDataExchangeRow = GetDataExchangeRow((int)dataExchangeTable.Id, dataExchange, false);
                    // If either direction fails to map, the whole item is dropped.
                    if (readDataExchangeRow != null && writeDataExchangeRow != null)
                    {
                        // The pre-increment numbers accepted entries from 1 upward.
                        var ddfDataExchangeInfo = new DdfDataExchangeInfo(++i)
                                                      {   
                                                          IsEnabled = dataExchange.Flag == (uint) DataExchangeFlag.Enable,
                                                          SlaveAddress = dataExchange.StationAddress,
                                                      };
                        if (dataExchangeTable.ProtocolType == ProtocolType.ETHERNET)
                        {
                            // The numeric RemoteIp is converted to dotted text, and only Ethernet
                            // tables carry an IP address.
                            ddfDataExchangeInfo.IpAddress = new System.Net.IPAddress(dataExchange.RemoteIp).ToString();
                        }
                        ddfDataExchangeInfo.ConnectionTimeout = dataExchange.Timeout;
                        ddfDataExchangeInfo.UpdateCycle = dataExchange.RefreshCycle;
                        // Read/write synchronization comes from Enable, while IsEnabled comes from
                        // Flag.
                        ddfDataExchangeInfo.IsSupportReadWriteSynchronization = Convert.ToBoolean(dataExchange.Enable);
                        ddfDataExchangeInfo.RemoteDeviceType = (DeviceType) dataExchange.Device;
                        // The read row is always added before the write row.
                        ddfDataExchangeInfo.Rows.Add(readDataExchangeRow);
                        ddfDataExchangeInfo.Rows.Add(writeDataExchangeRow);
                        dataExchangeInfo.DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
                    }
                    else
                    {
                        // A failed item is logged and i is left unchanged, so later items can
                        // still fill the table.
                        Log.Write(Level.Error, Message.LoadDataExchangeFailed);
                    }
                }
                // The mode is set after the loop, even when no item was accepted.
                dataExchangeInfo.DataExchangeMode =
                    ((uint)dataExchangeTable.OpMode).ChangeToEnum<DataExchangeMode>();
            }
        }

        #endregion

        #region 读取配置文件


        /// <summary>
        /// 计算通讯协议的各个对其地址
        /// </summary>
        /// <param name="remoteDeviceType">通信的设备类型</param>
        /// <param name="functionCode"></param>
        /// <param name="quantity"></param>
        /// <param name="localAddress"></param>
        /// <param name="remoteAddress"></param>
        /// <param name="addrType"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        protected override DdfDataExchangeInfoRow GetDataExchangeRow(DeviceType remoteDeviceType, ushort functionCode, ushort quantity, uint localAddress, uint remoteAddress, ushort addrType, bool isRead)
        {
            // A remote device type of 3000 never produces a row, so items with it are always
            // logged as failures by the caller.
            if ((ushort) remoteDeviceType == 3000)
            {
                return null;
            }
            var rowType = isRead ? DataExchangeInfoRowTypeOptions.Read : DataExchangeInfoRowTypeOptions.Write;
            try
            {
                var ddfDataExchangeInfoRow = new DdfDataExchangeInfoRow
                                                 {
                                                     RowType = rowType,
                                                     Quantity = quantity,
                                                     FunctionCode = functionCode
                                                 };
                ddfDataExchangeInfoRow.RemoteStartAddressType = (RegisterType)addrType;
                uint inLocalAddressInteger;
                uint inLocalAddressDecimalPoint;
                // Splits the remote address into its integer and decimal-point parts, and a
                // failure here rejects the row.
                if (!DdfMappingTable.GetSeparateAddress(remoteDeviceType, ddfDataExchangeInfoRow.RemoteStartAddressType,
                                                        remoteAddress, out inLocalAddressInteger,
                                                        out inLocalAddressDecimalPoint))
                {
                    return null;
                }
                // The remote parts are stored now because the same variables are passed by ref to
                // the local mapping below, which overwrites them.
                ddfDataExchangeInfoRow.RemoteStartAddressInteger = inLocalAddressInteger;
                ddfDataExchangeInfoRow.RemoteStartAddressDecimalPoint = inLocalAddressDecimalPoint;
                // The module code is read as hex, so "1A2B" gives 6699. A non-hex or too-large
                // code throws an exception that the ArgumentException handler does not catch.
                var machineCode = ushort.Parse(DdfInfo.UserDefine.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
                // The local mapping uses this CPU's own device type, not remoteDeviceType.
                var deviceType = DdfMappingTable.GetDeviceType(DeviceType, machineCode);
                ddfDataExchangeInfoRow.LocalStartAddressType = RegisterType.AH500_EC_Ex;//不再通过界面配置，从地址区间获取
                //先获取整数的内外部对应值
                if (!DdfMappingTable.GetSeparateAddressForAh5x0(deviceType,
                                                                ddfDataExchangeInfoRow.LocalStartAddressType, localAddress,
                                                                ref inLocalAddressInteger,
                                                                ref inLocalAddressDecimalPoint))
                {
                    // A local address that cannot be mapped rejects the row.
                    return null;
                }
                ddfDataExchangeInfoRow.LocalStartAddressInteger = inLocalAddressInteger;
                // The local decimal point is always 0, whatever the mapping returned.
                ddfDataExchangeInfoRow.LocalStartAddressDecimalPoint = 0;
                return ddfDataExchangeInfoRow;
            }
            catch (System.ArgumentException)
            {
                // Any ArgumentException raised during mapping or casting is turned into a null
                // row, which the caller logs as a failed item.
                return null;
            }
        }

        /// <summary>
        /// Chooses the read-side or write-side fields of one item so that both directions share the
        /// same mapping code.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(int dataExchangeTableId, Ah5x0DataExchangeItem dataExchange, bool isRead)
        {
            var deviceType = (DeviceType)dataExchange.Device;
            var functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            var localAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            var remoteAddress = isRead ? dataExchange.ReadAddress1 : dataExchange.WriteAddress1;
            var remoteAddrType = isRead ? dataExchange.ReadDataType : dataExchange.WriteDataType;
            return GetDataExchangeRow(deviceType, functionCode, quantity, localAddress, remoteAddress, remoteAddrType,
                                      isRead);
        }

        #endregion
    }
}
