// Stand-in for DevExpress.XtraEditors.Mask (DevExpress WinForms), written from how the parts call it: the
// mask settings of a text editor. The stand-in TextEdit checks numeric and regular-expression masks when
// the user leaves the editor and puts the last valid text back.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric, RegEx }

    public enum AutoCompleteType { Default }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public AutoCompleteType AutoComplete { get; set; }
        public bool BeepOnError { get; set; }
        public bool IgnoreMaskBlank { get; set; } = true;
        public char PlaceHolder { get; set; } = '_';
        public bool SaveLiteral { get; set; } = true;
        public bool ShowPlaceHolders { get; set; } = true;
        public bool UseMaskAsDisplayFormat { get; set; }

        /// <summary>Whether the text fits the mask; an empty text fits when blanks are ignored.</summary>
        public bool IsValid(string text)
        {
            if (string.IsNullOrEmpty(text))
                return IgnoreMaskBlank || MaskType == MaskType.None;
            switch (MaskType)
            {
                case MaskType.Numeric:
                    decimal number;
                    return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number);
                case MaskType.RegEx:
                    if (string.IsNullOrEmpty(EditMask))
                        return true;
                    try
                    {
                        return Regex.IsMatch(text, "^(?:" + EditMask + ")$");
                    }
                    catch (ArgumentException)
                    {
                        return true;
                    }
                default:
                    return true;
            }
        }
    }
}
