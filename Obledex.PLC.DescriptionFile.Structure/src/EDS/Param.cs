using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 列舉
    /// </summary>
    public class Enum
    {
        /// <summary>
        /// A long, so both signed values and full 32-bit unsigned values fit.
        /// </summary>
        public long Number { get; set; }

        /// <summary>
        /// 內容
        /// </summary>
        public string Content { get; set; }
    }

    /// <summary>
    /// 列舉
    /// </summary>
    public class EnumN
    {
        public EnumN()
        {
            // This member is spelled EunmList; serialisation and reflection use that spelling.
            this.EunmList = new List<Enum>();
        }

        public List<Enum> EunmList { get; set; }
    }

    /// <summary>
    /// 固定
    /// </summary>
    public class Fixed
    {
        /// <summary>
        /// BitNumber is the bit position, and Value is the fixed state of that bit.
        /// </summary>
        public byte BitNumber { get; set; }

        public bool Value { get; set; }
    }

    /// <summary>
    /// 固定
    /// </summary>
    public class FixedN
    {
        public FixedN()
        {
            this.FixedList = new List<Fixed>();
        }

        public List<Fixed> FixedList { get; set; }
    }

    /// <summary>
    /// 參數
    /// </summary>
    public class ParamN : ParamNBase
    {
        public ParamN(uint number) : base(number)
        {

        }
    }

    public class ProxiedParamN : ParamNBase
    {
        public ProxiedParamN(uint number) : base(number)
        {

        }
    }

    /// <summary>
    /// Base for every parameter kind; the number must be non-zero.
    /// </summary>
    public abstract class ParamNBase
    {
        public ParamNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// 保留位元
        /// </summary>
        public byte Reserved { get; set; }

        /// <summary>
        /// 連結路徑大小
        /// </summary>
        public byte? LinkPathSize { get; set; }

        /// <summary>
        /// 連結路徑
        /// </summary>
        public string LinkPath { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public ushort Descriptor { get; set; }

        /// <summary>
        /// 數值型態
        /// </summary>
        public DataType DataType { get; set; }

        /// <summary>
        /// 數值型態大小
        /// </summary>
        public byte DataSize { get; set; }

        /// <summary>
        /// 參數名稱
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// 單位
        /// </summary>
        public string UnitsString { get; set; }

        /// <summary>
        /// 說明
        /// </summary>
        public string HelpString { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public object MinimumValue { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public object MaximumValue { get; set; }

        /// <summary>
        /// 預設值
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 比例增幅
        /// </summary>
        public ushort? ScalingMultiplier { get; set; }

        /// <summary>
        /// 比例分割器
        /// </summary>
        public ushort? ScalingDivider { get; set; }

        /// <summary>
        /// 比例基礎
        /// </summary>
        public ushort? ScalingBase { get; set; }

        /// <summary>
        /// 比例偏移
        /// </summary>
        public int? ScalingOffset { get; set; }

        /// <summary>
        /// 增幅鏈結
        /// </summary>
        public ushort? MultiplierLink { get; set; }

        /// <summary>
        /// 分割器鏈結
        /// </summary>
        public ushort? DivisorLink { get; set; }

        /// <summary>
        /// 基礎鏈結
        /// </summary>
        public ushort? BaseLink { get; set; }

        /// <summary>
        /// 偏移鏈結
        /// </summary>
        public ushort? OffsetLink { get; set; }

        /// <summary>
        /// 小數精密度
        /// </summary>
        public byte? DecimalPrecision { get; set; }

        /// <summary>
        /// 國際化的參數名稱
        /// </summary>
        public string InternationalParameterName { get; set; }

        /// <summary>
        /// 國際化的工程單位
        /// </summary>
        public string InternationalEngineeringUnits { get; set; }

        /// <summary>
        /// 國際化的求助字串
        /// </summary>
        public string InternationalHelpString { get; set; }

        /// <summary>
        /// EnumN and FixedN start null when the parameter has no enumeration or fixed bits.
        /// </summary>
        public EnumN EnumN { get; set; }

        public FixedN FixedN { get; set; }
    }

    public class Params
    {
        public Params()
        {
            // Holds every parameter kind through the base type.
            this.ParameterList = new List<ParamNBase>();
        }

        public List<ParamNBase> ParameterList { get; set; }
    }

    public class ProxyParamN : ParamNBase
    {
        public ProxyParamN(uint number) : base(number)
        {

        }

        /// <summary>
        /// Each flag marks that the value of the same name comes from the module.
        /// </summary>
        public bool IsModuleMinimumValue { get; set; }

        public bool IsModuleMaximumValue { get; set; }

        public bool IsModuleDefaultValue { get; set; }
    }
}
