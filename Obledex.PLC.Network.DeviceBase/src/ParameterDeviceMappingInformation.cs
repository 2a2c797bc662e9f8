/*
 * Maps one parameter number to a span of device registers. It can also narrow that span to a range
 * of bits inside the starting register. Start bit and bit count are either both supplied or both
 * copied from a source, and ToString prints a register or bit range depending on whether a bit
 * count is present.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using System;

namespace Obledex.PLC.Network.DeviceBase
{
  /// <summary>
  /// 參數與裝置暫存器的對應資訊
  /// </summary>
  public sealed class ParameterDeviceMappingInformation : IParameterDeviceMappingInformation, IDeviceRangeInformation
  {
    /// <summary>
    /// Null bit fields mean the mapping covers whole registers.
    /// </summary>
    private readonly uint? _startBit;

    private readonly uint? _effectiveBits;

    public ParameterDeviceMappingInformation(uint paramN, DataType dataType, uint startValue, uint size)
    {
      ParamN = paramN;
      DataType = dataType;
      StartValue = startValue;
      Size = size;
      _startBit = null;
      _effectiveBits = null;
    }

    public ParameterDeviceMappingInformation(IParameterDeviceMappingInformation src)
    {
      ParamN = src.ParamN;
      DataType = src.DataType;
      StartValue = src.StartValue;
      Size = src.Size;
      _startBit = src.StartBit;
      _effectiveBits = src.EffectiveBits;
    }

    /// <summary>
    /// Copies the source's register mapping but replaces its bit fields with the given ones.
    /// </summary>
    public ParameterDeviceMappingInformation(IParameterDeviceMappingInformation src, uint startBit, uint effectiveBits)
    {
      ParamN = src.ParamN;
      DataType = src.DataType;
      StartValue = src.StartValue;
      Size = src.Size;
      _startBit = startBit;
      _effectiveBits = effectiveBits;
    }

    public uint ParamN { get; }

    public Obledex.PLC.Define.Enum.DataType DataType { get; }

    public uint StartValue { get; }

    public uint Size { get; }

    /// <summary>
    /// Both sizes equal Size with no unit conversion, unlike DeviceRangeInformation, which divides
    /// X and Y by 16.
    /// </summary>
    public uint FillSize => Size;

    public uint WordCountFillSize => Size;

    public uint? StartBit => _startBit;

    public uint? EffectiveBits => _effectiveBits;

    public override string ToString()
    {
      // The size check comes first, so a zero size prints not available even when bit fields are
      // set.
      if (Size < 1)
      {
        return "N/A (Size too small)";
      }
      if (EffectiveBits.HasValue)
      {
        if (EffectiveBits.Value < 2)
        {
          return string.Format("{0}{1}.{2}", DataType.GetDisplayName(), StartValue, StartBit);
        }

        // Both ends name the same register, and only the bit advances. For example, start 100, bit
        // 3 and 4 bits print 100.3 to 100.6 with the type name.
        return string.Format("{0}{1}.{2} - {3}{4}.{5}", DataType.GetDisplayName(), StartValue, StartBit, DataType.GetDisplayName(), StartValue, StartBit + EffectiveBits - 1);
      }
      else
      {
        if (Size < 2)
        {
          return string.Format("{0}{1}", DataType.GetDisplayName(), StartValue);
        }

        // Without bit fields the end register is the start plus the size minus one, for example 10
        // and 3 give 10 to 12.
        return string.Format("{0}{1} - {2}{3}", DataType.GetDisplayName(), StartValue, DataType.GetDisplayName(), StartValue + Size - 1);
      }
    }
  }
}
