/*
 * Describes one parameter of a device description: id, type, size, field, limits, default, help
 * link, address, attribute strings, localized name and unit, and the option structures for combo,
 * bit-combo, check and bit parameters. Unlike most classes here it is public. The constructor sets
 * every string to the empty string and every list to an empty list, so readers can iterate and
 * compare without guarding against null; CheckPar is the exception.
 */
using System.Collections.Generic;
using System.Globalization;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc cref="IParameterInfo" />
    public sealed class ParameterInfo : IParameterInfo
    {
        /// <inheritdoc />
        public ParameterInfo()
        {
            // Id is set before BitComboPar is created below, so that object's ParamId receives 0.
            this.Id = 0;
            this.Type = string.Empty;
            this.Size = string.Empty;
            this.Field = string.Empty;
            this.Max = string.Empty;
            this.Min = string.Empty;
            this.Default = string.Empty;
            this.HlpLink = string.Empty;
            this.Address = string.Empty;
            this.ParamAttr = string.Empty;
            this.CmdAttr = string.Empty;
            this.FieldAttr = string.Empty;
            this.UnitNameENG = string.Empty;
            this.UnitNameCHT = string.Empty;
            this.UnitNameCHS = string.Empty;
            this.NameENG = string.Empty;
            this.NameCHT = string.Empty;
            this.NameCHS = string.Empty;
            this.ComboParList = new List<IComboPar>();
            // CheckPar is the only option member left null, so code that reads it must check for
            // null, unlike ComboParList and BitParList.
            this.CheckPar = null;
            this.BitParList = new List<IBitPar>();
            // ParamId gets the current Id, which is 0 at this point. Id is a ushort value, so
            // assigning Id later does not change BitComboPar.ParamId; whoever sets Id must keep
            // the two in step.
            this.BitComboPar = new BitComboPar() { ParamId = this.Id };
            this.RangeMax = string.Empty;
        }

        #region Properties

        /// <inheritdoc />
        public ushort Id { get; set; }

        /// <inheritdoc />
        public string Name
        {
            // Chooses the name variant by the exact UI culture name on each read: "zh-TW" gives
            // NameCHT, "zh-CN" gives NameCHS, and everything else gives NameENG. After the
            // constructor, an unset variant yields the empty string rather than null.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.NameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.NameCHS;
                }
                else
                {
                    return this.NameENG;
                }
            }
        }

        /// <inheritdoc />
        public string Type { get; set; }

        /// <inheritdoc />
        public string Size { get; set; }

        /// <inheritdoc />
        public string Field { get; set; }

        /// <inheritdoc />
        public string Max { get; set; }

        /// <inheritdoc />
        public string Min { get; set; }

        /// <inheritdoc />
        public string Default { get; set; }

        /// <inheritdoc />
        public string HlpLink { get; set; }

        /// <inheritdoc />
        public string Address { get; set; }

        /// <inheritdoc />
        public string ParamAttr { get; set; }

        /// <inheritdoc />
        public string CmdAttr { get; set; }

        /// <inheritdoc />
        public string FieldAttr { get; set; }

        /// <inheritdoc />
        public string UnitName
        {
            // Uses the same selection rule as Name, applied to the unit variants; for "en-US" or
            // "ja-JP", UnitNameENG is returned.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.UnitNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.UnitNameCHS;
                }
                else
                {
                    return this.UnitNameENG;
                }
            }
        }

        /// <inheritdoc />
        public string UnitNameENG { get; set; }

        /// <inheritdoc />
        public string UnitNameCHT { get; set; }

        /// <inheritdoc />
        public string UnitNameCHS { get; set; }

        /// <inheritdoc />
        public string NameENG { get; set; }

        /// <inheritdoc />
        public string NameCHT { get; set; }

        /// <inheritdoc />
        public string NameCHS { get; set; }

        /// <inheritdoc />
        public List<IComboPar> ComboParList { get; set; }

        /// <inheritdoc />
        public IBitComboPar BitComboPar { get; set; }

        /// <inheritdoc />
        public ICheckPar CheckPar { get; set; }

        /// <inheritdoc />
        public List<IBitPar> BitParList { get; set; }

        /// <inheritdoc />
        public string RangeMax { get; set; }

        #endregion
    }
}
