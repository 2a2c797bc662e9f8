/*
 * Describes the expected layout of a sectioned key/value document: sections hold keys, keys hold
 * named and typed values, and flags mark what is required or shown on the left tree. Key patterns
 * containing {N} stand for numbered keys, and value type text maps to a ValueInfo.ValueType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EDS_Builder
{
    public class SectionFormatInfo
    {
        public string Section;
        public bool Required;
        public List<KeyFormatInfo> KeyList = new List<KeyFormatInfo>();
    }

    public class KeyFormatInfo
    {
        public string Key;
        public bool Required;
        public bool ShowOnLeftTree;
        public List<ValueFormatInfo> ValueList = new List<ValueFormatInfo>();

        public bool IsKeyMatched(string intputKey)
        {
            try
            {
                if (Key == intputKey)
                    return true;

                // With Key "Param{N}" and input "Param12", removing the fixed text "Param" leaves
                // "12", which parses as a uint, so the key matches. Input "Param" alone leaves ""
                // and fails.
                if (Key.ToUpper().Contains("{N}"))
                {
                    string fixedText = Key.Replace("{N}", "");
                    string rest = intputKey.Replace(fixedText, "");
                    if (intputKey.Contains(fixedText) && IsNumeric(rest))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // A null Key or a null input throws inside the try and is reported as no match.
                return false;
            }
        }

        private bool IsNumeric(string str)
        {
            uint result;
            return (uint.TryParse(str, out result));
        }
    }

    public class ValueFormatInfo
    {
        public string Name;
        public string Type;
        public bool Required;
        public string Comment;

        public ValueInfo.ValueType GetType()
        {
            switch (Type.ToLower())
            {
                case "string":
                    return ValueInfo.ValueType.String;

                case "uint":
                    return ValueInfo.ValueType.Uint;

                case "int":
                    return ValueInfo.ValueType.Uint;

                default:
                    break;
            }
            return ValueInfo.ValueType.None;
        }
    }
}
