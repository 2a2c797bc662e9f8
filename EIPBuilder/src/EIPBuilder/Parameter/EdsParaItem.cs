/*
 * Holds one parameter's metadata (number, data type code, descriptor bits, limits, scaling
 * factors, optional enumeration) together with its current Value, and converts that value between
 * raw bytes, typed CLR values and display text. DataType picks the CLR type in every conversion
 * switch, so it must be set before any of them is called. Bytes come in through ByteToValue and go
 * out through ValueToByte. User text enters through SetValue or ParseStringToValue, and values are
 * shown through GetDisplayValue. Descriptor bit 0x4 switches both SetValue and GetDisplayValue to
 * scaled values, and bit 0x10 marks the parameter read-only.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace EIPBuilder.Parameter
{
    /// <summary>
    /// Every property except Value and IsModified carries XmlIgnore, so XML serialization of this
    /// class stores only the current value and the modified flag.
    /// </summary>
    [Serializable]
    public class EdsParaItem
    {
        /// <summary>
        /// 所对应的单元中Param Number(Instance Number)
        /// </summary>
        [XmlIgnore]
        public uint Number { get; set; }
        /// <summary>
        /// 保留
        /// </summary>
        [XmlIgnore]
        public uint Reserved { get; set; }
        /// <summary>
        /// 链接路径单元大小
        /// </summary>
        [XmlIgnore]
        public uint LinkPathSize { get; set; }
        [XmlIgnore]
        public string LinkPath { get; set; }
        /// <summary>
        /// 描述符 标识值属性
        /// </summary>
        [XmlIgnore]
        public int Descriptor { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        [XmlIgnore]
        public int DataType { get; set; }
        /// <summary>
        /// 数据单元大小
        /// </summary>
        [XmlIgnore]
        public uint DataSize { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        [XmlIgnore]
        public string ParameterName { get; set; }
        /// <summary>
        /// 参数单位
        /// </summary>
        [XmlIgnore]
        public string UnitString { get; set; }
        /// <summary>
        /// 参数描述
        /// </summary>
        [XmlIgnore]
        public string HelpString { get; set; }
        /// <summary>
        /// 最小值
        /// </summary>
        [XmlIgnore]
        public dynamic Min { get; set; }
        /// <summary>
        /// 最大值
        /// </summary>
        [XmlIgnore]
        public dynamic Max { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        [XmlIgnore]
        public dynamic Default { get; set; }

        /*当标识值属性中的比例因子位（bit 2）为 1 时，应使用 Mult、Div、Base 和 Offset 因子定义数值属性数据和真实世界
         * 值之间的关系
         * 真实世界数值 = ((原始数值 + 偏移) * 乘数 * 基数) / 除数
         */
        /// <summary>
        /// 比例参数乘数
        /// </summary>
        [XmlIgnore]
        public uint ScalingMultiplier { get; set; }
        /// <summary>
        /// 比例参数除数
        /// </summary>
        [XmlIgnore]
        public uint ScalingDivider { get; set; }
        /// <summary>
        /// 比例参数基数
        /// </summary>
        [XmlIgnore]
        public uint ScalingBase { get; set; }
        /// <summary>
        /// 比例参数偏置
        /// </summary>
        [XmlIgnore]
        public int ScalingOffset { get; set; }
        /// <summary>
        /// 比例因子精度  the number of digits to the right of the decimal point that shall be displayed when showing the Result
        /// /// </summary>
        [XmlIgnore]
        public uint Precision { get; set; }
        /// <summary>
        /// 错误触发器
        /// 当比较不符合条件时且值修改后发生,该变量用于保存显示界面颜色状态
        /// </summary>
        [XmlIgnore]
        public bool Error { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public dynamic Value { get; set; }
        /// <summary>
        /// 是否被修改标志位
        /// </summary>
        public bool IsModified { get; set; }
        /// <summary>
        /// 用于保存特殊的枚举定义
        /// </summary>
        [XmlIgnore]
        public Dictionary<uint, string> ComboxItem { get; set; }


        //判断该参数是否为只读
        public bool IsReadOnly()
        {
            // The parameter is read-only whenever bit 0x10 of Descriptor is set; no other bit
            // affects the result.
            if ((Descriptor & 0x10) != 0x0)
                return true;
            return false;
        }

        /// <summary>
        /// 判断该参数是否为枚举类型
        /// </summary>
        public bool HasCombobox()
        {
            // A null dictionary and an empty one are treated the same, so only a list with at
            // least one entry turns the parameter into an enumeration.
            if (ComboxItem == null || ComboxItem.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// 默认值转换为可显示字符串
        /// </summary>
        public string GetDefault()
        {
            // The default goes through the same enumeration lookup and scaling as the current
            // value, so an enumerated default shows its item text.
            return GetDisplayValue(Default);
        }

        /// <summary>
        /// byte -->  object
        /// </summary>
        public object ByteToValue(byte[] value)
        {
            // Multi-byte types are read from offset 0 in the machine's byte order through
            // BitConverter, and the array must hold at least as many bytes as the type needs. The
            // returned object is boxed as the matching CLR type, which later dynamic arithmetic
            // and ToString calls depend on.
            switch (DataType)
            {
                case 0xC1://无符号布尔值
                    // A boolean is returned as its raw byte, not as a bool, so any non-zero byte
                    // stays non-zero.
                    return value[0];
                case 0xC2: //有符号整数型8位，-128～127
                    return (sbyte)value[0];
                case 0xC3://int; 短整数型16位，-32768～32767
                    return BitConverter.ToInt16(value, 0);
                case 0xC4://long; 整型32位，-2147483648～2147483647
                    return BitConverter.ToInt32(value, 0);
                case 0xC5://长整型64位
                    return BitConverter.ToInt64(value, 0);
                case 0xC6://byte; 无符号短整数型8位，0～255
                    return value[0];
                case 0xC7://无符号短整数型16位，0～65535
                    return BitConverter.ToUInt16(value, 0);
                case 0xC8://无符号整型32位，0～4294967295
                    return BitConverter.ToUInt32(value, 0);
                case 0xC9: //无符号长整型64位
                    return BitConverter.ToUInt64(value, 0);
                case 0xD1:
                    return value[0];
                case 0xD2:
                    return BitConverter.ToUInt16(value, 0);
                case 0xD3:
                    return BitConverter.ToUInt32(value, 0);
                case 0xD4:
                    return BitConverter.ToUInt64(value, 0); 
                case 0xD0:
                    // Every byte of the array is decoded as text with the system default encoding.
                    return System.Text.Encoding.Default.GetString(value);
                case 0xDA:
                    // Only the first byte is read as the length, and exactly that many bytes after
                    // it are decoded, so any trailing bytes are ignored; this matches the layout
                    // ValueToByte writes for the same type.
                    int len1 = value[0];//VAR_STRING is first byte length
                    return System.Text.Encoding.Default.GetString(value, 1, len1);
                default:
                    return null;
            }
        }

        /// <summary>
        /// object --> byte[]
        /// </summary>
        public byte[] ValueToByte(dynamic value)
        {
            // Produces the byte form of a value for the current DataType. The explicit casts make
            // BitConverter pick the right width, so a value of type int passed for 0xC3 is written
            // as two bytes. An unknown type code returns null.
            switch (DataType)
            {
                case 0xC1://布尔值
                    // Zero becomes false and anything else becomes true, and BitConverter writes a
                    // bool as a single byte.
                    if (value == 0x0)
                        return BitConverter.GetBytes(false);
                    else
                        return BitConverter.GetBytes(true);
                case 0xC2: //有符号整数型8位，-128～127
                    // The value goes through sbyte and is written as a single byte.
                    return new byte[] { (byte)(sbyte)value };
                case 0xC3://短整数型16位，-32768～32767
                    return BitConverter.GetBytes((Int16)value);
                case 0xC4://整型32位，-2147483648～2147483647
                    return BitConverter.GetBytes((Int32)value);
                case 0xC5://长整型64位
                    return BitConverter.GetBytes((Int64)value);
                case 0xC6://无符号短整数型8位，0～255
                    // Single-byte types are written by hand because BitConverter has no byte
                    // overload.
                    byte[] bArrayC6 = new byte[1];
                    bArrayC6[0] = (byte)value;
                    return bArrayC6;
                case 0xC7://无符号短整数型16位，0～65535
                    return BitConverter.GetBytes((UInt16)value);
                case 0xC8://无符号整型32位，0～4294967295
                    return BitConverter.GetBytes((UInt32)value);
                case 0xC9://无符号长整型64位
                    return BitConverter.GetBytes((UInt64)value);
                case 0xD1:
                    byte[] bArrayD1 = new byte[1];
                    bArrayD1[0] = (byte)value;
                    return bArrayD1;
                case 0xD2:
                    return BitConverter.GetBytes((UInt16)value);
                case 0xD3:
                    return BitConverter.GetBytes((UInt32)value);
                case 0xD4:
                    return BitConverter.GetBytes((UInt64)value);
                case 0xD0://可变字符串
                    // A null string is written as one zero byte.
                    if (value != null)
                        return System.Text.Encoding.Default.GetBytes((string)value);
                    else
                        return new byte[1];
                case 0xDA:
                    if (value != null)
                    {
                        byte[] bArrayDA = System.Text.Encoding.Default.GetBytes((string)value);
                        // The encoded length is cast to byte, so only its low eight bits are kept.
                        // For text that encodes to two bytes the result is three bytes with 2
                        // first.
                        byte[] bArrayDAL = { (byte)bArrayDA.Length };
                        return bArrayDAL.Concat(bArrayDA).ToArray();
                    }
                    else
                        return new byte[2];
                default:
                    return null;
            }
        }

        /// <summary>
        /// 得到最小值的显示值
        /// </summary>
        public string GetDisplayMin()
        {
            // For enumerated parameters the range column shows "-" instead of numbers.
            if (HasCombobox())
            {
                return "-";
            }
            return GetDisplayValue(Min);
        }

        /// <summary>
        /// 得到最大值的显示值
        /// </summary>
        public string GetDisplayMax()
        {
            if (HasCombobox())
            {
                return "-";
            }
            return GetDisplayValue(Max);
        }

        /// <summary>
        /// 将值存储为最小值
        /// </summary>
        public void SetDefaultMin()
        {
            // Each limit is stored in the CLR type that matches DataType, so later comparisons and
            // formatting act on the same type as the parsed value. For 0xC1 the limit is a plain
            // int.
            switch (DataType)
            {
                case 0xC1: Min = 0; break;
                case 0xC2: Min = (SByte)(-128); break;
                case 0xC3: Min = (Int16)(-32768); break;
                case 0xC4: Min = Int32.MinValue; break;
                case 0xC5: Min = Int64.MinValue; break;
                case 0xC6: Min = (Byte)0; break;
                case 0xC7: Min = (UInt16)0; break;
                case 0xC8: Min = (UInt32)0; break;
                case 0xC9: Min = (UInt64)0; break;
                case 0xD1: Min = (Byte)0; break;
                case 0xD2: Min = (UInt16)0; break;
                case 0xD3: Min = (UInt32)0; break;
                case 0xD4: Min = (UInt64)0; break;
                // String types and unknown codes land here, so Min keeps its previous value and
                // only a message is shown.
                default: XtraMessageBox.Show("Bug Can't find Default Min"); break;
            }
        }

        /// <summary>
        /// 将值存储为最大值
        /// </summary>
        public void SetDefaultMax()
        {
            // Mirrors SetDefaultMin, giving each numeric type the largest value of its CLR type.
            switch (DataType)
            {
                case 0xC1: Max = 1; break;
                case 0xC2: Max = (SByte)127; break;
                case 0xC3: Max = (Int16)32767; break;
                case 0xC4: Max = Int32.MaxValue; break;
                case 0xC5: Max = Int64.MaxValue; break;
                case 0xC6: Max = (Byte)255; break;
                case 0xC7: Max = (UInt16)65535; break;
                case 0xC8: Max = UInt32.MaxValue; break;
                case 0xC9: Max = UInt64.MaxValue; break;
                case 0xD1: Max = (Byte)255; break;
                case 0xD2: Max = (UInt16)65535; break;
                case 0xD3: Max = UInt32.MaxValue; break;
                case 0xD4: Max = UInt64.MaxValue; break;
                // As in SetDefaultMin, strings and unknown codes leave Max untouched and only show
                // a message.
                default: XtraMessageBox.Show("Bug Can't find Default Max"); break;
            }
        }

        /// <summary>
        /// 从字符串得到数据值
        /// </summary>
        public dynamic ParseStringToValue(string str)
        {
            // The test is case-insensitive, but the first two characters are always removed, so
            // the prefix has to stand at the very start of the text.
            if (str.ToUpper().Contains("0X"))
            {
                str = str.Substring(2);
                switch (DataType)
                {
                    // Any hex text other than exactly "0" gives 1.
                    case 0xC1: if (str == "0") return 0; else return 1;
                    // For signed types the hex digits are read as two's complement, so "FF" for
                    // 0xC2 gives -1 and "FFFF" for 0xC3 gives -1.
                    case 0xC2: return SByte.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC3: return Int16.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC4: return Int32.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC5: return Int64.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC6: return Byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC7: return UInt16.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC8: return UInt32.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xC9: return UInt64.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xD1: return Byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xD2: return UInt16.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xD3: return UInt32.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xD4: return UInt64.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    case 0xD0: return str;
                    case 0xDA: return str;
                    // After the message the caller receives null.
                    default: XtraMessageBox.Show("Bug ParseStringToValue Error"); return null;
                }
            }
            else
            {
                // Decimal input for integer types is first parsed as decimal and rounded to a whole
                // number, so "12.6" is stored as 13. Math.Round rounds halves to even, so "2.5"
                // gives 2. Decimal keeps enough digits for every 32-bit and 64-bit value before
                // the typed parse.
                switch (DataType)
                {
                    // String types and 0xC1 fall outside this list and skip the rounding step.
                    case 0xC2:
                    case 0xC3:
                    case 0xC4:
                    case 0xC5:
                    case 0xC6:
                    case 0xC7:
                    case 0xC8:
                    case 0xC9:
                    case 0xD1:
                    case 0xD2:
                    case 0xD3:
                    case 0xD4:
                        str = Math.Round(decimal.Parse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands), 0).ToString();
                        break;
                }
                // Each typed Parse throws if the rounded text is out of range, for example "300"
                // for 0xC6, and this method does not catch it.
                switch (DataType)
                {
                    // As in the hex branch, any text other than exactly "0" becomes 1.
                    case 0xC1: if (str == "0") return 0; else return 1;
                    case 0xC2: return SByte.Parse(str);
                    case 0xC3: return Int16.Parse(str);
                    case 0xC4: return Int32.Parse(str);
                    case 0xC5: return Int64.Parse(str);
                    case 0xC6: return Byte.Parse(str);
                    case 0xC7: return UInt16.Parse(str);
                    case 0xC8: return UInt32.Parse(str);
                    case 0xC9: return UInt64.Parse(str);
                    case 0xD1: return Byte.Parse(str);
                    case 0xD2: return UInt16.Parse(str);
                    case 0xD3: return UInt32.Parse(str);
                    case 0xD4: return UInt64.Parse(str);
                    case 0xD0: return str;
                    case 0xDA: return str;
                    default:
                        DevExpress.XtraEditors.XtraMessageBox.Show("Bug ParseStringToValue Error");
                        return null;
                }
            }
        }

        /// <summary>
        /// 将数值从对象转换为字符串
        /// </summary>
        public string GetDisplayValue(dynamic value)
        {
            // For an enumerated parameter the value is treated as a key and converted to uint
            // before the lookup.
            if (HasCombobox())
            {
                if (ComboxItem.ContainsKey((uint)value))
                {
                    return ComboxItem[(uint)value];
                }
                else
                {
                    // If the value is not a key, the text of the default's entry is used instead.
                    // If the default is not a key either, the default's own number is shown.
                    foreach (KeyValuePair<UInt32, string> kvp in ComboxItem)
                    {
                        if (Default == kvp.Key)
                        {
                            return kvp.Value;
                        }
                    }
                    return Default.ToString();
                }
            }
            switch (DataType)
            {
                case 0xC1:
                case 0xC2:
                case 0xC3:
                case 0xC4:
                case 0xC5:
                case 0xC6:
                case 0xC7:
                case 0xC8:
                case 0xC9:
                case 0xD1:
                case 0xD2:
                case 0xD3:
                case 0xD4:
                    // Scaling applies only when descriptor bit 0x4 is set. Otherwise the raw
                    // number is formatted with Precision decimal places, so 7 with Precision 2
                    // shows "7.00".
                    if ((Descriptor & 0x4) == 0x4)
                    {
                        if (ScalingDivider == 0)
                        {
                            XtraMessageBox.Show("Bug ScalingDivider == 0");
                        }
                        else
                        {
                            // Dividing by a double makes the whole expression floating point. For
                            // example, raw 299 with offset 0, multiplier 1, base 1, divider 10 and
                            // Precision 1 gives 29.9 and shows "29.9".
                            double d = ScalingDivider;
                            dynamic obj = (value + ScalingOffset) * ScalingMultiplier * ScalingBase / d;
                            if (Precision <= 5)
                            {
                                return obj.ToString("f" + Precision);
                            }
                            else
                            {
                                return obj.ToString("f" + Precision);
                            }
                        }
                    }
                    else
                    {
                        if (Precision <= 5)
                        {
                            return value.ToString("f" + Precision);
                        }
                        else
                        {
                            return value.ToString("f" + Precision);
                        }
                    }
                    // Reached only after the zero-divider message; the raw value is then shown
                    // unscaled and without fixed decimals.
                    return value.ToString();
                case 0xD0://可变字符串
                case 0xDA://首字节为字符串的字符串
                    // String types are returned as stored, so a null value gives null.
                    return value;

                default:
                    // The default branch formats the current Value, not the argument.
                    return Value.ToString();
            }
        }

        /// <summary>
        /// Values in the int range are returned as int with the fraction cut toward zero. Larger
        /// values become UInt32 or UInt64 for the 32-bit and 64-bit unsigned codes and Int64
        /// otherwise, so 3e9 for 0xC8 becomes 3000000000 as UInt32.
        /// </summary>
        private dynamic ToRawValue(double d)
        {
            if (d >= Int32.MinValue && d <= Int32.MaxValue)
                return (int)d;
            switch (DataType)
            {
                case 0xC8:
                case 0xD3:
                    return (UInt32)d;
                case 0xC9:
                case 0xD4:
                    return (UInt64)d;
                default:
                    return (Int64)d;
            }
        }

        /// <summary>
        /// Stores user text as the new Value, undoing scaling when it is on. It returns false on a
        /// zero divider, a parse failure in the unscaled branch, or an unknown type code. Unlike
        /// ParseStringToValue, it does not keep the CLR type of DataType, because small numbers are
        /// stored as int.
        /// </summary>
        public bool SetValue(string value)
        {
            if (HasCombobox())
            {
                // For enumerations the text must be the numeric key, not the item label, and it is
                // stored as int. A non-numeric string throws here, since there is no catch.
                Value = Int32.Parse(value);
                return true;
            }
            switch (DataType)
            {
                case 0xC1:
                case 0xC2:
                case 0xC3:
                case 0xC4:
                case 0xC5:
                case 0xC6:
                case 0xC7:
                case 0xC8:
                case 0xC9:
                case 0xD1:
                case 0xD2:
                case 0xD3:
                case 0xD4:
                    if ((Descriptor & 0x4) == 0x4)
                    {
                        if (ScalingDivider == 0)
                        {
                            XtraMessageBox.Show("Bug ScalingDivider == 0");
                            return false;
                        }
                        else
                        {
                            // This is the inverse of the display formula: raw = shown × divider ÷
                            // (multiplier × base) − offset. With divider 10, multiplier 1, base 1
                            // and offset 0, an input of "29.9" gives 299. Double.Parse here is
                            // outside any try block, so bad text throws.
                            double new_value = (Double.Parse(value) * ScalingDivider) / (ScalingMultiplier * ScalingBase) - ScalingOffset;
                            // The (int) cast drops the fraction toward zero, so 29.9 is stored as
                            // 29. The result is a boxed int whenever it fits in int.
                            Value = ToRawValue(new_value);
                            return true;
                        }
                    }
                    else
                    {
                        // Only this unscaled path catches parse errors and turns them into a
                        // message and a false result.
                        try
                        {
                            Value = ToRawValue(Double.Parse(value));
                            return true;
                        }
                        catch
                        {
                            XtraMessageBox.Show("Bug SetValue Error!");
                            return false;
                        }
                    }
                case 0xD0://可变字符串
                case 0xDA://首字节为字符串的字符串
                    // Strings are stored without any length check; IsLengthCheckable tells callers
                    // when to check.
                    Value = value;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 判断此变量是否是可比较类型
        /// </summary>
        public bool IsComparableType()//Min,Max这两个参数是否能比较
        {
            // Only the numeric type codes, including 0xC1, report true, so callers may compare the
            // value against Min and Max.
            switch (DataType)
            {
                case 0xC1:
                case 0xC2:
                case 0xC3:
                case 0xC4:
                case 0xC5:
                case 0xC6:
                case 0xC7:
                case 0xC8:
                case 0xC9:
                case 0xD1:
                case 0xD2:
                case 0xD3:
                case 0xD4:
                    return true;
                case 0xD0://可变字符串
                case 0xDA://首字节为字符串的字符串
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 判断是否为字符串类型需要长度检查的参数
        /// </summary>
        public bool IsLengthCheckable()
        {
            // The exact opposite of IsComparableType for the two string codes; unknown codes
            // return false from both.
            switch (DataType)
            {
                case 0xC1:
                case 0xC2:
                case 0xC3:
                case 0xC4:
                case 0xC5:
                case 0xC6:
                case 0xC7:
                case 0xC8:
                case 0xC9:
                case 0xD1:
                case 0xD2:
                case 0xD3:
                case 0xD4:
                    return false;
                case 0xD0://可变字符串
                case 0xDA://首字节为字符串的字符串
                    return true;
                default:
                    return false;
            }
        }
    }
}
