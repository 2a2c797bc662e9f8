/*
 * Models the Connection Manager section of an EDS. A ConnectionManager holds lists of ConnectionN,
 * ProxyConnectN and ProxiedConnectN entries plus one ConnectivityTestConnect1, all derived from
 * ConnectionNBase. No list is created here, so every list property is null until assigned. Each
 * sizing, format and RPI value appears twice, as an object property and as a typed …Field
 * companion. ConnectionNBase also gives Number a public setter, unlike the other numbered entries.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 連線管理者
    /// </summary>
    public class ConnectionManager : CommonObjectClassEntry
    {
        /// <summary>
        /// 修訂
        /// </summary>
        public ushort? Revision { get; set; }

        /// <summary>
        /// 最大實作數
        /// </summary>
        public ushort? MaxInst { get; set; }

        /// <summary>
        /// 靜態實體數量
        /// </summary>
        public ushort? NumberOfStaticInstances { get; set; }

        /// <summary>
        /// 動態實體數量
        /// </summary>
        public ushort? MaxNumberOfDynamicInstances { get; set; }

        /// <summary>
        /// ConnectionManager has no constructor, so this list is null until assigned; check for
        /// null before enumerating it.
        /// </summary>
        public IReadOnlyList<ConnectionN> ConnectionList { get; set; }

        public IReadOnlyList<ProxyConnectN> ProxyConnectList { get; set; }

        public IReadOnlyList<ProxiedConnectN> ProxiedConnectList { get; set; }

        public ConnectivityTestConnect1 ConnectivityTestConnect1 { get; set; }

        /// <summary>
        /// PITNS and PITNSusec are nullable, so null marks a value that was never given, which is
        /// distinct from false.
        /// </summary>
        public bool? PITNS { get; set; }

        public bool? PITNSusec { get; set; }

        public ushort? MaxConnEstTime { get; set; }
    }

    /// <summary>
    /// Both constructors only forward to the base: the numbered one runs the zero check, and the
    /// parameterless one leaves Number at 0.
    /// </summary>
    public class ConnectionN : ConnectionNBase
    {
        public ConnectionN(uint number) : base(number)
        {
        }

        public ConnectionN()
        {
        }
    }

    public class ConnectionNBase
    {
        public ConnectionNBase()
        {

        }

        /// <summary>
        /// Rejects 0, but Number has a public setter, so a nonzero value is guaranteed only at
        /// construction.
        /// </summary>
        public ConnectionNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        /// <summary>
        /// 連接點編號
        /// </summary>
        public uint Number { get; set; }

        /// <summary>
        /// 連線觸發和傳輸類型
        /// </summary>
        public uint TriggerAndTransport { get; set; }

        /// <summary>
        /// 模式(執行) 連線參數
        /// </summary>
        public uint ConnectionParameters { get; set; }

        /// <summary>
        /// Each value from here on comes in a pair: the object property takes any value, and the
        /// …Field property, typed by kind (RPI, Size or Format), is a separate slot that nothing
        /// here keeps in step with it.
        /// </summary>
        public object OtoTRPI { get; set; }

        public ConnetcionManager_ConnectionN_RPI OtoTRPIField { get; set; }

        public object OtoTSize
        { get; set; }

        public ConnetcionManager_ConnectionN_Size OtoTSizeField { get; set; }

        public object OtoTFormat { get; set; }

        public ConnetcionManager_ConnectionN_Format OtoTFormatField { get; set; }

        public object TtoORPI { get; set; }

        public ConnetcionManager_ConnectionN_RPI TtoORPIField { get; set; }

        public object TtoOSize { get; set; }

        public ConnetcionManager_ConnectionN_Size TtoOSizeField { get; set; }

        public object TtoOFormat { get; set; }

        public ConnetcionManager_ConnectionN_Format TtoOFormatField { get; set; }

        public object ProxyConfigSize { get; set; }

        public ConnetcionManager_ConnectionN_Size ProxyConfigSizeField { get; set; }

        public object ProxyConfigFormat { get; set; }

        public ConnetcionManager_ConnectionN_Format ProxyConfigFormatField { get; set; }

        public object TargetConfigSize { get; set; }

        public ConnetcionManager_ConnectionN_Size TargetConfigSizeField { get; set; }

        public object TargetConfigFormat { get; set; }

        public ConnetcionManager_ConnectionN_Format TargetConfigFormatField { get; set; }

        /// <summary>
        /// 連線名稱字串
        /// </summary>
        public string ConnectionNameString { get; set; }

        /// <summary>
        /// 求助字串
        /// </summary>
        public string HelpString { get; set; }

        /// <summary>
        /// 路經
        /// </summary>
        public string Path { get; set; }
    }

    public class ConnectivityTestConnect1 : ConnectionNBase
    {
        /// <summary>
        /// Passes 1 to the base whatever number it is given, so ConnectivityTestConnect1(5) still
        /// gets Number 1. The parameterless constructor leaves Number at 0.
        /// </summary>
        public ConnectivityTestConnect1(uint number) : base(1)
        {
        }

        public ConnectivityTestConnect1()
        {

        }
    }

    public class ProxiedConnectN : ConnectionNBase
    {
        public ProxiedConnectN(uint number) : base(number)
        {
        }

        public ProxiedConnectN()
        {
        }
    }

    public class ProxyConnectN : ConnectionNBase
    {
        public ProxyConnectN(uint number) : base(number)
        {

        }

        public ProxyConnectN()
        {

        }

        /// <summary>
        /// There is one flag for each value of ConnectionNBase from OtoTRPI to Path. Each flag
        /// defaults to false and nothing here ties it to the value it names.
        /// </summary>
        public bool IsModuleOtoTRPI { get; set; }

        public bool IsModuleOtoTSize { get; set; }

        public bool IsModuleOtoTFormat { get; set; }

        public bool IsModuleTtoORPI { get; set; }

        public bool IsModuleTtoOSize { get; set; }

        public bool IsModuleTtoOFormat { get; set; }

        public bool IsModuleProxyConfigSize { get; set; }

        public bool IsModuleProxyConfigFormat { get; set; }

        public bool IsModuleTargetConfigSize { get; set; }

        public bool IsModuleTargetConfigFormat { get; set; }

        public bool IsModuleConnectionNameString { get; set; }

        public bool IsModuleHelpString { get; set; }

        public bool IsModulePath { get; set; }
    }
}
