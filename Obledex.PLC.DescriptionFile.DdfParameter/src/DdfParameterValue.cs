/*
 * Holds one parameter's current value as bare hex digits and converts between that hex form and
 * display text, using the parameter's field type and its value Type. The constructor works out the
 * size, stores the default as hex (encoding string defaults first) and loads it through
 * SetDefaultValue. It then builds one BitValue per bit sub-parameter ("set"). Writes of the whole
 * value go through SetCommunicationValue, which strips the prefix, pads, optionally swaps and
 * checks InRange against Min and Max; those two decode the hex bounds from the parameter. Sets are
 * bit fields packed into Value in list order, each with its own visibility and enable flags, which
 * the Visible and Enabled setters push down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using DDFTimeZone = Obledex.PLC.Define.Protocol.HWCONFIG.TimeZone;

namespace Obledex.PLC.DescriptionFile.DdfParameter
{
    // Represents a parameter value in DDF parameter.
    public sealed class DdfParameterValue : PropertyObservable, IDdfParameterValue
    {
        /// <summary>
        /// Store the set and parameter default string.
        /// </summary>
        public Dictionary<string, string> ComboGrpNoMap { get; } = new Dictionary<string, string>();

        // Store all set list in the parameter.
        private readonly List<BitValue> _setList = new List<BitValue>();

        /// <summary>
        /// Prefix for every log line; GetValue also checks it for four substrings to choose base64
        /// decoding of FILE_STRING_U values.
        /// </summary>
        private readonly string _moduleName;

        // Store parameter default value.
        private readonly string _default;

        /// <summary>
        /// Gates only WriteOutOfRangeLog; the other Log.Write calls in this class run whatever its
        /// value.
        /// </summary>
        private readonly bool _isNeedShowWarningMessage;

        /// <summary>
        /// Bare hex digits with no 0x prefix. Writes through SetCommunicationValue pad it to the
        /// width of Type, while SetSetNValue writes uppercase hex without leading zeros.
        /// </summary>
        private string _value;

        /// <summary>
        /// One comment slot per set, never fewer than one; ResetUserComments reallocates it from
        /// _setList, so it must run after the set list is filled.
        /// </summary>
        private string[] _userComments;

        /// <summary>
        /// Backing flags for Visible and Enabled; the constructor sets both through their setters
        /// so the set-level flags follow.
        /// </summary>
        private bool _isVisible;

        private bool _isEnabled;

        /// <summary>
        /// Assigned through MappingInformation, whose setter raises a change event on every
        /// assignment, even when the reference is unchanged.
        /// </summary>
        private IParameterDeviceMappingInformation _parameterDeviceMappingInformation;

        #region Parameter

        // Public parameter properties.

        /// <summary>
        /// Get the parameter instance.
        /// </summary>
        public IParameterInfo Parameter { get; private set; }

        /// <summary>
        /// Get the parameter min value.
        /// </summary>
        public string Min
        {
            // Parameter.Min is a hex string, with or without a 0x/0X prefix, and is returned as
            // display text: address text for the address field types, decimal for integers, and
            // G9/G17 text for floats. A bound containing '*' is open and yields the type's own
            // extreme. Example: s16 Min "0xFFF6" becomes "FFF6", which Int16.Parse with HexNumber
            // reads as two's complement -10. u8 and any other type give an empty string.
            get
            {
                var hexValue = Parameter.Min.Replace("0x", string.Empty);
                hexValue = hexValue.Replace("0X", string.Empty);
                // Field type is checked before Type, so address fields never reach the numeric
                // branches even when their Type is numeric.
                if (FieldType == FieldType.IP_ADDR || FieldType == (FieldType) 0x84 || FieldType == (FieldType) 0x85)
                {
                    return hexValue.ConvertHexStringToIpAddress();
                }
                if (FieldType == FieldType.MAC_ADDR)
                {
                    return hexValue.ConvertHexStringToMacAddress();
                }
                if (Type == "u8")
                {
                    return string.Empty;
                }
                if (Type == "s16")
                {
                    // A '*' marks an unbounded minimum and gives Int16.MinValue, -32768.
                    if (hexValue.Contains("*"))
                    {
                        Int16 value = Int16.MinValue;
                        return value.ToString();
                    }
                    var num = Int16.Parse(hexValue, NumberStyles.HexNumber);
                    return num.ToString();
                }
                if (Type == "u16")
                {
                    if (hexValue.Contains("*"))
                    {
                        UInt16 value = UInt16.MinValue;
                        return value.ToString();
                    }
                    var num = UInt16.Parse(hexValue, NumberStyles.HexNumber);
                    return num.ToString();
                }
                if (Type == "s32")
                {
                    if (hexValue.Contains("*"))
                    {
                        return int.MinValue.ToString();
                    }
                    var num = Int32.Parse(hexValue, NumberStyles.HexNumber);
                    return num.ToString();
                }
                if (Type == "u32")
                {
                    if (hexValue.Contains("*"))
                    {
                        // An open u32 minimum is 0, the same as UInt32.MinValue.
                        return 0.ToString();
                    }
                    var num1 = UInt32.Parse(hexValue, NumberStyles.HexNumber);
                    return num1.ToString();
                }
                if (Type == "fl32")
                {
                    if (hexValue.Contains("*"))
                    {
                        // G9 keeps enough digits for float.Parse in InRange to read back the same
                        // float.
                        return float.MinValue.ToString("G9");
                    }
                    var num1 = hexValue.ConvertIEEE754HexStringToFloat();
                    return num1.ToString("G9");
                }
                if (Type == "fl64")
                {
                    if (hexValue.Contains("*"))
                    {
                        return double.MinValue.ToString("G17");
                    }
                    var num1 = hexValue.ConvertIEEE754HexStringToDouble();
                    return num1.ToString("G17");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Get the parameter max value.
        /// </summary>
        public string Max
        {
            // Same decoding as Min, applied to Parameter.Max; an open '*' bound yields the type's
            // maximum, e.g. 65535 for u16 and 4294967295 for u32. A u16 Max of "0x03E8" becomes
            // "1000".
            get
            {
                var hexValue = Parameter.Max.Replace("0x", string.Empty);
                hexValue = hexValue.Replace("0X", string.Empty);
                if (FieldType == FieldType.IP_ADDR || FieldType == (FieldType) 0x84 || FieldType == (FieldType) 0x85)
                {
                    return hexValue.ConvertHexStringToIpAddress();
                }
                if (FieldType == FieldType.MAC_ADDR)
                {
                    return hexValue.ConvertHexStringToMacAddress();
                }
                if (Type == "u8")
                {
                    return string.Empty;
                }
                if (Type == "s16")
                {
                    if (hexValue.Contains("*"))
                    {
                        Int16 value = Int16.MaxValue;
                        return value.ToString();
                    }
                    var num = Int16.Parse(hexValue, NumberStyles.HexNumber);
                    return num.ToString();
                }
                if (Type == "u16")
                {
                    if (hexValue.Contains("*"))
                    {
                        UInt16 value = UInt16.MaxValue;
                        return value.ToString();
                    }
                    var num = UInt16.Parse(hexValue, NumberStyles.HexNumber);
                    return num.ToString();
                }
                if (Type == "s32")
                {
                    if (hexValue.Contains("*"))
                    {
                        return int.MaxValue.ToString();
                    }
                    var num = Int32.Parse(hexValue, NumberStyles.HexNumber);
                    return num.ToString();
                }
                if (Type == "u32")
                {
                    if (hexValue.Contains("*"))
                    {
                        return uint.MaxValue.ToString();
                    }
                    var num1 = UInt32.Parse(hexValue, NumberStyles.HexNumber);
                    return num1.ToString();
                }
                if (Type == "fl32")
                {
                    if (hexValue.Contains("*"))
                    {
                        return float.MaxValue.ToString("G9");
                    }
                    var num1 = hexValue.ConvertIEEE754HexStringToFloat();
                    return num1.ToString("G9");
                }
                if (Type == "fl64")
                {
                    if (hexValue.Contains("*"))
                    {
                        return double.MaxValue.ToString("G17");
                    }
                    var num1 = hexValue.ConvertIEEE754HexStringToDouble();
                    return num1.ToString("G17");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Get the parameter default value.
        /// </summary>
        public string Default
        {
            // Decodes _default, which the constructor has already turned into hex for the two
            // string field types, so the string branches give back the original text. Unlike Min
            // and Max there is no '*' handling, and fl32/fl64 use plain ToString instead of
            // G9/G17. A default that does not parse as hex throws here instead of returning empty.
            get
            {
                var hexValue = _default.Replace("0x", string.Empty);
                hexValue = hexValue.Replace("0X", string.Empty);
                if (FieldType == FieldType.STRING_U)
                {
                    return hexValue.ConvertHexStringToUnicodeString();
                }
                if (FieldType == FieldType.STRING_A)
                {
                    return hexValue.ConvertHexStringToAnsiString();
                }
                if (FieldType == FieldType.MAC_ADDR)
                {
                    return hexValue.ConvertHexStringToMacAddress();
                }
                if (FieldType == FieldType.IP_ADDR || FieldType == (FieldType) 0x84 || FieldType == (FieldType) 0x85)
                {
                    return hexValue.ConvertHexStringToIpAddress();
                }
                if (Type == "u8")
                {
                    return string.Empty;
                }
                if (Type == "s16")
                {
                    return Int16.Parse(hexValue, NumberStyles.HexNumber).ToString();
                }
                if (Type == "u16")
                {
                    return UInt16.Parse(hexValue, NumberStyles.HexNumber).ToString();
                }
                if (Type == "s32")
                {
                    return Int32.Parse(hexValue, NumberStyles.HexNumber).ToString();
                }
                if (Type == "u32")
                {
                    return UInt32.Parse(hexValue, NumberStyles.HexNumber).ToString();
                }
                if (Type == "fl32")
                {
                    return hexValue.ConvertIEEE754HexStringToFloat().ToString();
                }
                if (Type == "fl64")
                {
                    return hexValue.ConvertIEEE754HexStringToDouble().ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Width in units of four hex digits, as used by ZeroPadding and InRange: s16/u16 are 1,
        /// s32/u32/fl32 are 2, fl64 is 4, and u8 is half the parameter's Size text.
        /// </summary>
        public uint Size { get; set; }

        /// <summary>
        /// Get the parameter N.
        /// </summary>
        public uint Param_N
        {
            // Shown in log lines as ParamN.
            get { return Parameter.Id; }
        }

        /// <summary>
        /// Get the parameter value.
        /// </summary>
        public string Value
        {
            get { return _value; }
            // Private, so outside code changes the value only through SetValue,
            // SetCommunicationValue, SetSetNValue or SetDefaultValue. Equal strings raise no
            // event; the comparison is ordinal, so "00FF" and "FF" count as different.
            private set
            {
                if (_value == value)
                {
                    return;
                }
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Get the parameter user comments.
        /// </summary>
        public ReadOnlyCollection<string> UserComments
        {
            // Wraps the live array, so later SetUserComment writes show through an existing
            // wrapper. ResetUserComments replaces the array, and older wrappers keep pointing at
            // the old one.
            get { return Array.AsReadOnly(_userComments); }
        }

        public IParameterDeviceMappingInformation MappingInformation
        {
            get { return _parameterDeviceMappingInformation; }
            set
            {
                _parameterDeviceMappingInformation = value;
                OnPropertyChanged("MappingInformation");
            }
        }

        /// <summary>
        /// Handle UI show or hide the parameter.
        /// </summary>
        public bool Visible
        {
            get { return _isVisible; }
            // FieldAttr bit 0x04 forces the parameter hidden whatever value is passed. Sets are
            // updated through SetAllSetNVisible before the equality check, so set flags are pushed
            // down even when the parameter-level flag already matches.
            set
            {
                // Check the parameter field attribute.
                if ((Parameter.FieldAttr.ConvertHexStringToInt32() & 0x04) == 0x04)
                {
                    SetAllSetNVisible(false);
                    if (Visible.Equals(false))
                    {
                        return;
                    }
                    _isVisible = false;
                }
                else
                {
                    SetAllSetNVisible(value);
                    if (Visible.Equals(value))
                    {
                        return;
                    }
                    _isVisible = value;
                }

                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Handle UI enable or disable the parameter.
        /// </summary>
        public bool Enabled
        {
            get { return _isEnabled; }
            // FieldAttr bit 0x01 forces the parameter disabled. As with Visible, every set's
            // enable flag is pushed down before the early return for an unchanged value;
            // LockParameter relies on this to disable the sets too.
            set
            {
                // Check the parameter field attribute.
                if ((Parameter.FieldAttr.ConvertHexStringToInt32() & 0x01) == 0x01)
                {
                    SetAllSetNEnabled(false);
                    if (Enabled.Equals(false))
                    {
                        return;
                    }
                    _isEnabled = false;
                }
                else
                {
                    SetAllSetNEnabled(value);
                    if (Enabled.Equals(value))
                    {
                        return;
                    }
                    _isEnabled = value;
                }

                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Get parameter field type.
        /// </summary>
        public FieldType FieldType
        {
            // Parsed from the Parameter.Field string on every access. Enum.Parse accepts a member
            // name or a numeric string and throws for anything else, so every getter or check that
            // reads FieldType can throw on a bad Field.
            get { return (FieldType) Enum.Parse(typeof(FieldType), Parameter.Field); }
        }

        /// <summary>
        /// Get parameter field value type.
        /// </summary>
        public string Type
        {
            get { return Parameter.Type; }
        }

        /// <summary>
        /// Passed through from Parameter without conversion.
        /// </summary>
        public string Address
        {
            get { return Parameter.Address; }
        }

        #endregion

        /// <summary>
        /// Construct the DdfParameterValue.
        /// </summary>
        public DdfParameterValue(IParameterInfo parameter, string moduleName, bool isNeedShowWarningMessage = true)
        {
            // The parameter and module name are stored first because SetDefaultValue, InRange and
            // their log lines read them.
            Parameter = parameter;
            _moduleName = moduleName;
            _isNeedShowWarningMessage = isNeedShowWarningMessage;
            
            // Throws NotSupportedException for any Type other than the seven handled ones, so a
            // constructed instance always has one of those types.
            Size = GetParameterSize(parameter);
            var type = (FieldType) Enum.Parse(typeof(FieldType), parameter.Field);
            // String defaults are stored as the hex of their encoded bytes, so that _default has
            // the same hex form as every other type and can be passed to SetValue. STRING_U uses
            // Encoding.Unicode (UTF-16 little-endian) and STRING_A uses Encoding.Default.
            if (type == FieldType.STRING_U)
            {
                var hexString = System.Text.Encoding.Unicode.GetBytes(parameter.Default).ByteArrayToHexString();
                _default = hexString;
            }
            else if (type == FieldType.STRING_A)
            {
                var hexString = System.Text.Encoding.Default.GetBytes(parameter.Default).ByteArrayToHexString();
                _default = hexString;
            }
            else
            {
                _default = parameter.Default;
            }
            // Runs before the sets exist; value loading and InRange do not read _setList.
            SetDefaultValue();

            // One BitValue per bit sub-parameter in BitParList order; this order fixes each set's
            // bit offset in GetSetNOffset, GetSetNValue and SetSetNValue.
            foreach (var bitPar in parameter.BitParList)
            {
                _setList.Add(new BitValue
                {
                    Size = bitPar.Size,
                    SetN = bitPar.Id
                });
            }
            // New BitValue objects start with IsVisible and Enable false, so these setters, which
            // push the flags down to every set, must run after the list is built. FieldAttr bits
            // can still force either flag off.
            Visible = true;
            Enabled = true;
            // ResetUserComments sizes the array from the filled _setList, and the loop then blanks
            // one slot per set; with no sets the single slot keeps its null.
            ResetUserComments();
            for (var i = 0; i < _userComments.Length; i++)
            {
                if (i >= _setList.Count)
                {
                    break;
                }
                _userComments[i] = string.Empty;
            }
        }

        /// <summary>
        /// The IParameterInfo is shared by reference, while the set list and comment array are new
        /// objects. _value, _default and _isVisible are copied straight into fields, so no change
        /// events fire for them.
        /// </summary>
        public DdfParameterValue(DdfParameterValue ddfParameterValue)
        {
            Parameter = ddfParameterValue.Parameter;
            _moduleName = ddfParameterValue._moduleName;
            _isNeedShowWarningMessage = ddfParameterValue._isNeedShowWarningMessage;
            Size = ddfParameterValue.Size;
            // Goes through the setter while _setList is still empty, so only the parameter-level
            // flag is affected; each set's Enable is copied from the source below.
            Enabled = ddfParameterValue.Enabled;
            ComboGrpNoMap = ddfParameterValue.ComboGrpNoMap.DeepClone();
            _default = ddfParameterValue._default;
            _value = ddfParameterValue._value;
            _isVisible = ddfParameterValue._isVisible;
            // Assigned through the property setter, so a MappingInformation change event is raised
            // during construction.
            MappingInformation = ddfParameterValue.MappingInformation.DeepClone();
            foreach (var set in ddfParameterValue._setList)
            {
                _setList.Add(new BitValue
                {
                    SetN = set.SetN,
                    Enable = set.Enable,
                    Size = set.Size,
                    IsVisible = set.IsVisible
                });
            }
            // The new array has one slot per copied set (at least one), the same length as the
            // source's; any slot past the source's length gets an empty string.
            ResetUserComments();
            for (var i = 0; i < _userComments.Length; i++)
            {
                if (i >= ddfParameterValue._userComments.Length)
                {
                    _userComments[i] = string.Empty;
                }
                else
                {
                    _userComments[i] = ddfParameterValue._userComments[i];
                }
            }
        }

        /// <summary>
        /// Set the communication parameter's value.
        /// </summary>
        /// <param name="hexValue">Parameter hexadecimal string value.</param>
        /// <param name="needSwap">Need to swap hexadecimal string value word to word.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool SetCommunicationValue(string hexValue, bool needSwap)
        {
            // Strips a 0x/0X prefix, zero-pads to the width of Type, optionally swaps, then
            // validates with InRange; Value changes only when every step succeeds. Validation sees
            // the swapped string, so the range check applies to the order that gets stored.
            // Example for s32 with needSwap false: "0x1A" becomes "1A", then "0000001A", which
            // Int32.Parse reads as 26 and compares with Min and Max.
            try
            {
                hexValue = hexValue.Replace("0x", string.Empty);
                hexValue = hexValue.Replace("0X", string.Empty);
                hexValue = ZeroPadding(hexValue);
                if (needSwap)
                {
                    hexValue = hexValue.WordSwap();
                }
                if (!InRange(hexValue))
                {
                    return false;
                }
                Value = hexValue;
                return true;
            }
            catch (Exception ex)
            {
                // An exception from padding, swapping or checking is logged and returned as false,
                // leaving Value unchanged.
                Log.Write(Level.Error, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Set the parameter's value.
        /// </summary>
        /// <param name="hexValue">Parameter hexadecimal no swap string value.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool SetValue(string hexValue)
        {
            // Plain write for a value already in stored order; SetDefaultValue uses it for the
            // default and the fallback minimum.
            return SetCommunicationValue(hexValue, false);
        }

        /// <summary>
        /// Get the parameter's value.
        /// </summary>
        /// <returns></returns>
        public string GetValue()
        {
            // Turns the stored hex into display text. String field types are decoded with trailing
            // NUL padding dropped, address types become address text, field code 0x81 returns the
            // raw hex, and otherwise Type decides. Integer hex is read as two's complement, so s16
            // "FFFF" gives -1 and u16 "FFFF" gives 65535.
            var hexValue = Value.Replace("0x", string.Empty);
            hexValue = hexValue.Replace("0x", string.Empty);
            if (FieldType == FieldType.STRING_U)
            {
                return hexValue.ConvertHexStringToUnicodeString().TrimEnd('\0');
            }
            if (FieldType == FieldType.STRING_A || FieldType == FieldType.STRING_A_0x01)
            {
                return hexValue.ConvertHexStringToAnsiString().TrimEnd('\0'); 
            }
            if (FieldType == FieldType.FILE_STRING_U)
            {
                // For module names containing any of these four substrings, the stored ANSI text
                // is base64 and is decoded into Encoding.Default text; a bad base64 payload gives
                // an empty string.
                if (_moduleName.Contains("500") ||
                    _moduleName.Contains("510") ||
                    _moduleName.Contains("520") ||
                    _moduleName.Contains("530"))
                {
                    var result = string.Empty;
                    try
                    {
                        var base64EncodedBytes = Convert.FromBase64String(hexValue.ConvertHexStringToAnsiString().TrimEnd('\0'));
                        result = Encoding.Default.GetString(base64EncodedBytes);
                    }
                    catch (Exception ex)
                    {
                        result = string.Empty;
                    }
                    return result;
                }
                else
                {
                    return hexValue.ConvertHexStringToAnsiString().TrimEnd('\0');    
                }
            }
            if (FieldType == FieldType.FILE_STRING_XA0X02)
            {
                return hexValue.ConvertHexStringToAnsiString().TrimEnd('\0');
            }            
            if (FieldType == FieldType.FILE_STRING_A_0XREF)
            {
                var responese = string.Empty;
                try
                {
                    // Zero bytes are removed before ASCII decoding so padding does not reach the
                    // base64 parser; any failure gives an empty string.
                    var flashUByte = hexValue.ConvertHexStringToBytes().Where(x=>x!=0).ToArray();
                    var nasString = Encoding.ASCII.GetString(flashUByte);
                    responese = Encoding.ASCII.GetString(Convert.FromBase64String(nasString));
                }
                catch (Exception ex)
                {
                    responese = string.Empty;
                }
                return responese;
            }
            if (FieldType == FieldType.MAC_ADDR)
            {
                return hexValue.ConvertHexStringToMacAddress();
            }
            if (FieldType == FieldType.IP_ADDR || FieldType == (FieldType) 0x84 || FieldType == (FieldType) 0x85)
            {
                return hexValue.ConvertHexStringToIpAddress();
            }
            if (FieldType == (FieldType) 0x81)
            {
                return hexValue;
            }
            if (Type == "u8")
            {
                return string.Empty;
            }
            if (Type == "s16")
            {
                return Int16.Parse(hexValue, NumberStyles.HexNumber).ToString();
            }
            if (Type == "u16")
            {
                return UInt16.Parse(hexValue, NumberStyles.HexNumber).ToString();
            }
            if (Type == "s32")
            {
                return Int32.Parse(hexValue, NumberStyles.HexNumber).ToString();
            }
            if (Type == "u32")
            {
                return UInt32.Parse(hexValue, NumberStyles.HexNumber).ToString();
            }
            if (Type == "fl32")
            {
                // The custom format writes fixed-point text with up to 17 decimals and no
                // exponent, e.g. 1.5 gives "1.5" and 0.25 gives "0.25".
                return hexValue.ConvertIEEE754HexStringToFloat().ToString("0.#################");
            }
            if (Type == "fl64")
            {
                return hexValue.ConvertIEEE754HexStringToDouble().ToString("0.#################");
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the stored hex, passed through the same WordSwap helper that
        /// SetCommunicationValue applies to its input when needSwap is true; no padding or type
        /// conversion is done here.
        /// </summary>
        public string GetCommunicationValue(bool needSwap)
        {
            var hexValue = Value.Replace("0x", string.Empty);
            hexValue = hexValue.Replace("0x", string.Empty);
            return needSwap ? hexValue.WordSwap() : hexValue;
        }

        /// <summary>
        /// An index at or past the array length throws ArgumentException, and a negative index
        /// reaches the array and throws IndexOutOfRangeException. Each successful write raises
        /// UserComments.
        /// </summary>
        public void SetUserComment(int i, string comment)
        {
            if (i >= _userComments.Length)
            {
                throw new ArgumentException();
            }
            _userComments[i] = comment;

            OnPropertyChanged("UserComments");
        }

        /// <summary>
        /// Get the set visible value.
        /// </summary>
        /// <param name="setN">The set N.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool IsSetNVisible(int setN)
        {
            // An unknown set number reads as hidden, and a set whose own FieldAttr has bit 0x01
            // reads as hidden whatever its stored flag. The BitParList lookup finds an entry
            // because _setList was built from that list.
            var set = _setList.FirstOrDefault(x => x.SetN == setN);
            if (set == null)
            {
                return false;
            }
            var bitParameterInfo = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
            if (!string.IsNullOrWhiteSpace(bitParameterInfo.FieldAttr) &&
                (bitParameterInfo.FieldAttr.ConvertHexStringToInt32() & 0x01) == 0x01)
            {
                return false;
            }
            return set.IsVisible;
        }

        /// <summary>
        /// Set the set visible value.
        /// </summary>
        /// <param name="setN">The set N.</param>
        /// <param name="visible">True means visible, false means no visible.</param>
        public void SetSetNVisible(int setN, bool visible)
        {
            // Unknown set numbers are ignored and a set with FieldAttr bit 0x01 is forced hidden.
            // The finally block raises Visible on every call, including the early returns.
            try
            {
                var set = _setList.FirstOrDefault(x => x.SetN == setN);
                if (set == null)
                {
                    return;
                }
                var bitParameterInfo = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
                if (!string.IsNullOrWhiteSpace(bitParameterInfo.FieldAttr) &&
                    (bitParameterInfo.FieldAttr.ConvertHexStringToInt32() & 0x01) == 0x01)
                {
                    set.IsVisible = false;
                    return;
                }
                set.IsVisible = visible;
            }
            finally
            {
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Sets that already hold the requested flag are skipped, so no event is raised for them.
        /// Each other set goes through SetSetNVisible, which applies the attribute rule and raises
        /// one event per set.
        /// </summary>
        public void SetAllSetNVisible(bool visible)
        {
            foreach (var set in _setList)
            {
                if (set.IsVisible == visible)
                {
                    continue;
                }
                SetSetNVisible((int) set.SetN, visible);
            }
        }

        /// <summary>
        /// Get the set enable value.
        /// </summary>
        /// <param name="setN"></param>
        /// <returns></returns>
        public bool IsSetNEnable(int setN)
        {
            // Unknown set numbers read as disabled, and FieldAttr bit 0x02 on the set reads as
            // disabled whatever the stored flag.
            var set = _setList.FirstOrDefault(x => x.SetN == setN);
            if (set == null)
            {
                return false;
            }
            var bitParameterInfo = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
            if (!string.IsNullOrWhiteSpace(bitParameterInfo.FieldAttr) &&
                (bitParameterInfo.FieldAttr.ConvertHexStringToInt32() & 0x02) == 0x02)
            {
                return false;
            }
            return set.Enable;
        }

        /// <summary>
        /// Set the set enable value.
        /// </summary>
        /// <param name="setN"></param>
        /// <param name="enable"></param>
        public void SetSetNEnable(int setN, bool enable)
        {
            // Unknown set numbers are ignored; unlike SetSetNVisible, this method raises no change
            // event.
            var set = _setList.FirstOrDefault(x => x.SetN == setN);
            if (set == null)
            {
                return;
            }
            var bitParameterInfo = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
            if (!string.IsNullOrWhiteSpace(bitParameterInfo.FieldAttr) &&
                (bitParameterInfo.FieldAttr.ConvertHexStringToInt32() & 0x02) == 0x02)
            {
                set.Enable = false;
            }
            set.Enable = enable;
        }

        /// <summary>
        /// Unlike SetAllSetNVisible, this visits every set whatever its current flag.
        /// </summary>
        public void SetAllSetNEnabled(bool enable)
        {
            foreach (var set in _setList)
            {
                SetSetNEnable((int) set.SetN, enable);
            }
        }

        /// <summary>
        /// Get the set value.
        /// </summary>
        /// <param name="setN"></param>
        /// <returns></returns>
        public string GetSetNValue(int setN)
        {
            // A set's bit offset is the sum of the Size of every set before it in _setList, so the
            // first set starts at bit 0. Example: sets with sizes 2, 3 and 4 put the third at
            // offset 5. The loop always stops because the set was found above. Value is read as an
            // int, offset and Size go to GetRangeValue, and the result comes back as uppercase hex
            // without padding; an unknown set gives an empty string.
            var set = _setList.FirstOrDefault(x => x.SetN == setN);
            if (set == null)
            {
                return string.Empty;
            }
            uint offset = 0;
            for (var i = 0; setN != _setList[i].SetN; i++)
            {
                offset += _setList[i].Size;
            }
            var intValue = Value.ConvertHexStringToInt32();
            return intValue.GetRangeValue((int) offset, (int) set.Size).ToString("X");
        }

        /// <summary>
        /// Same offset walk as GetSetNValue. An unknown set returns 0, the same result as the first
        /// set.
        /// </summary>
        public uint GetSetNOffset(int setN)
        {
            var set = _setList.FirstOrDefault(x => x.SetN == setN);
            if (set == null)
            {
                return 0;
            }
            uint offset = 0;
            for (var i = 0; setN != _setList[i].SetN; i++)
            {
                offset += _setList[i].Size;
            }
            return offset;
        }

        /// <summary>
        /// Clears the set's bits in Value, then ORs in the new value shifted to the offset.
        /// Example: offset 2, Size 3, Value "FF", value "5": clearing bits 2 to 4 gives 0xE3, 5
        /// &lt;&lt; 2 is 0x14, and the result is "F7". The new value is not masked to Size bits, so
        /// wider input reaches the neighbouring bits. Value is written directly, without
        /// ZeroPadding or InRange.
        /// </summary>
        public void SetSetNValue(int setN, string value)
        {
            var set = _setList.FirstOrDefault(x => x.SetN == setN);
            if (set == null)
            {
                return;
            }
            uint offset = 0;
            for (var i = 0; setN != _setList[i].SetN; i++)
            {
                offset += _setList[i].Size;
            }
            var intValue = Value.ConvertHexStringToInt32();
            for (var i = offset; i < offset + set.Size; i++)
            {
                intValue = intValue & ~(1 << (int) i);
            }            
            Value = (intValue | (value.ConvertHexStringToInt32() << (int) offset)).ToString("X");
        }


        /// <summary>
        /// Lock the parameter, user not can modify any value.
        /// </summary>
        public void LockParameter()
        {
            // Goes through the Enabled setter, so every set is disabled as well.
            Enabled = false;
        }

        /// <summary>
        /// Set the default value to the parameter value.
        /// </summary>
        public bool SetDefaultValue()
        {
            // When the default fails, Parameter.Min is tried as raw hex; SetValue strips its
            // prefix. The result of that fallback is not checked, and the method returns true in
            // every case.
            if (!SetValue(_default))
            {
                SetValue(Parameter.Min);
            }

            return true;
        }

        /// <summary>
        /// Reset the user comments.
        /// </summary>
        public void ResetUserComments()
        {
            // Allocates one slot per set and at least one, so a parameter without sets still holds
            // one comment. All slots start null, and the old array is dropped.
            _userComments = new string[Math.Max(1, _setList.Count)];
            OnPropertyChanged("UserComments");
        }

        /// <summary>
        /// Picks the check by field type first and by Type only when no field-type branch matches.
        /// The listed field types that have no range return true at once, and a Type outside the
        /// seven handled ones returns false. Numeric bounds come from the Min and Max display
        /// strings, parsed back from decimal.
        /// </summary>
        private bool InRange(string hexValue)
        {
            try
            {
                // A combo value passes when some entry's Index equals its decimal form, and
                // otherwise fails only when it is at or past the entry count. Example with indices
                // "0", "2", "5": 5 matches, 4 is past the count of 3 and fails, and 1 falls
                // through to true.
                if (FieldType == FieldType.COMBO || FieldType == FieldType.COMBO_GRP)
                {
                    if (Parameter.ComboParList.Any(x => x.Index == hexValue.ConvertHexStringToInt32().ToString()))
                    {
                        return true;
                    }
                    if (hexValue.ConvertHexStringToInt32() >= Parameter.ComboParList.Count)
                    {
                        WriteOutOfRangeLog(hexValue.ConvertHexStringToInt32().ToString(), "0", Parameter.ComboParList.Count.ToString());
                        return false;
                    }
                }
                else if (FieldType == FieldType.TIME_ZONE)
                {
                    // A time-zone value must be below the length of TimeZoneENGArray.
                    if (hexValue.ConvertHexStringToInt32() >= DDFTimeZone.TimeZoneENGArray.Count())
                    {
                        WriteOutOfRangeLog(hexValue.ConvertHexStringToInt32().ToString(), "0", Parameter.ComboParList.Count.ToString());
                        return false;
                    }
                }
                else if (FieldType == (FieldType) 0x17 || FieldType == FieldType.MAC_ADDR)
                {
                    return true;
                }
                else if (FieldType == FieldType.IP_ADDR || FieldType == (FieldType) 0x84 || FieldType == (FieldType) 0x85)
                {
                    // The bounds and the value are each turned into address text and then into an
                    // unsigned integer, so the comparison is numeric.
                    var min = Min.IpAddressStringToUint();
                    var max = Max.IpAddressStringToUint();
                    var value = hexValue.ConvertHexStringToIpAddress().IpAddressStringToUint();
                    if (value < min || value > max)
                    {
                        Log.Write(Level.Error, $"{_moduleName} ParamN:{Param_N} {Parameter.Name}: {Message.SizeOutOfRange}");
                        return false;
                    }
                }
                else if (FieldType == (FieldType) 0x7D ||
                         FieldType == (FieldType) 0x74 ||
                         FieldType == (FieldType) 0x71 ||
                         FieldType == (FieldType) 0x6E ||
                         FieldType == (FieldType) 0x76 ||
                         FieldType == (FieldType) 0x78 ||
                         FieldType == (FieldType) 0x1D ||
                         FieldType == FieldType.STRING_A_0x01 ||
                         FieldType == FieldType.FILE_STRING_A_0XREF)
                {
                    return true;
                }
                else if (Type == "u8")
                {
                    // u8 data is checked only by length: more than Size * 2 bytes fails. Example:
                    // Size 5 allows at most 10 bytes, i.e. 20 hex digits.
                    if (hexValue.ConvertHexStringToBytes().Length > Size * 2)
                    {
                        Log.Write(Level.Error, $"{_moduleName} ParamN:{Param_N} {Parameter.Name}: {Message.SizeOutOfRange}");
                        return false;
                    }
                }
                else if (Type == "s16")
                {
                    // The value is two's-complement hex while Min and Max are decimal text, so
                    // "FFF6" is read as -10 and compared with bounds such as "-100".
                    var value = Int16.Parse(hexValue, NumberStyles.HexNumber);
                    var min = Int16.Parse(Min);
                    var max = Int16.Parse(Max);
                    if (value < min || value > max)
                    {
                        WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                        return false;
                    }
                }
                else if (Type == "u16")
                {
                    var value = UInt16.Parse(hexValue, NumberStyles.HexNumber);
                    var min = UInt16.Parse(Min);
                    var max = UInt16.Parse(Max);
                    if (value < min || value > max)
                    {
                        WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                        return false;
                    }
                }
                else if (Type == "s32")
                {
                    var value = Int32.Parse(hexValue, NumberStyles.HexNumber);
                    var min = Int32.Parse(Min);
                    var max = Int32.Parse(Max);
                    if (value < min || value > max)
                    {
                        WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                        return false;
                    }
                }
                else if (Type == "u32")
                {
                    var value = UInt32.Parse(hexValue, NumberStyles.HexNumber);
                    var min = UInt32.Parse(Min);
                    var max = UInt32.Parse(Max);
                    if (value < min || value > max)
                    {
                        WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                        return false;
                    }
                }
                else if (Type == "fl32")
                {
                    // Min and Max emit floats as G9/G17 text, so float.Parse and double.Parse here
                    // read back the same bounds.
                    var value = hexValue.ConvertIEEE754HexStringToFloat();
                    var min = float.Parse(Min);
                    var max = float.Parse(Max);
                    if (value < min || value > max)
                    {
                        WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                        return false;
                    }
                }
                else if (Type == "fl64")
                {
                    var value = hexValue.ConvertIEEE754HexStringToDouble();
                    var min = double.Parse(Min);
                    var max = double.Parse(Max);
                    if (value < min || value > max)
                    {
                        WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // When parsing fails, the failure is logged and the caller receives false; Value
                // is left unchanged, as for a value out of range.
                Log.Write(Level.Debug,
                    $"{_moduleName} ParamN:{Param_N} {Parameter.Name}: {Message.SetParamValueFail}");
                var value = hexValue.ConvertIEEE754HexStringToDouble();
                var min = double.Parse(Min);
                var max = double.Parse(Max);
                WriteOutOfRangeLog(value.ToString(), min.ToString(), max.ToString());
                return false;
            }
        }

        /// <summary>
        /// u8 byte data is padded on the right to 4 * Size hex digits, keeping the given bytes at
        /// the front. Numeric types are padded on the left, which keeps their value: s32 "1A"
        /// becomes "0000001A". Longer strings are never cut and go on unchanged to InRange.
        /// </summary>
        private string ZeroPadding(string hexValue)
        {
            if (Type == "u8")
            {
                return hexValue.PadRight(4*(int) Size, '0');
            }
            if (Type == "s16")
            {
                return hexValue.PadLeft(4, '0');
            }
            if (Type == "u16")
            {
                return hexValue.PadLeft(4, '0');
            }
            if (Type == "s32")
            {
                return hexValue.PadLeft(8, '0');
            }
            if (Type == "u32")
            {
                return hexValue.PadLeft(8, '0');
            }
            if (Type == "fl32")
            {
                return hexValue.PadLeft(8, '0');
            }
            if (Type == "fl64")
            {
                return hexValue.PadLeft(16, '0');
            }
            return hexValue;
        }

        /// <summary>
        /// Size in units of four hex digits. For u8 the parameter's Size text is halved with
        /// integer division, so "10" gives 5 and "7" gives 3; uint.Parse throws on text that is not
        /// a number.
        /// </summary>
        private uint GetParameterSize(IParameterInfo parameter)
        {
            if (parameter.Type == "u8")
            {
                return uint.Parse(parameter.Size)/2;
            }
            if (parameter.Type == "s16")
            {
                return 1;
            }
            if (parameter.Type == "u16")
            {
                return 1;
            }
            if (parameter.Type == "s32")
            {
                return 2;
            }
            if (parameter.Type == "u32")
            {
                return 2;
            }
            if (parameter.Type == "fl32")
            {
                return 2;
            }
            if (parameter.Type == "fl64")
            {
                return 4;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Logs at Error level with module, parameter number, name, bounds and value, and only when
        /// the instance was built with warnings on.
        /// </summary>
        private void WriteOutOfRangeLog(string value, string min, string max)
        {
            if (_isNeedShowWarningMessage)
            {
                Log.Write(Level.Error,
                    $"{_moduleName} ParamN:{Param_N} {Parameter.Name} Min:{min} Max:{max} Value:{value} {Message.OutOfRange}");
            }
        }

        /// <summary>
        /// State for one bit sub-parameter. Its Size is a bit count, used as the shift width in
        /// SetSetNValue, unlike the outer Size; SetN matches the Id in BitParList.
        /// </summary>
        private class BitValue
        {
            /// <summary>
            /// Defaults to false, so a new set stays hidden until Visible is first set.
            /// </summary>
            public bool IsVisible { get; set; }
            public uint Size { get; set; }
            public uint SetN { get; set; }
            public bool Enable { get; set; }
        }
    }
}
