/*
 * Holds the product description of one module as settable properties. These cover identification
 * codes, series and function types, localized description, brief, class and specification names,
 * dimensions and weight, icons, current consumption, data-exchange read and write lengths with
 * their bounds, start addresses, rack and slot values, supported register data types, path strings
 * and the hardware description list. The constructor sets nothing, so strings start null, longs
 * start at 0, enums start at their defaults and both lists start null. ProdFuncNameList and
 * HWDescrList have internal setters, so only code in this assembly can assign them.
 */
using System.Collections.Generic;
using System.Globalization;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class ProductInformation : IProductInformation
    {
        #region Constructors

        /// <inheritdoc />
        internal ProductInformation()
        {
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public string VendorCode { get; set; }

        /// <inheritdoc />
        public string ProdClass { get; set; }

        /// <inheritdoc />
        public DeviceType ProdSeries { get; set; }

        /// <inheritdoc />
        public string ProdType { get; set; }

        /// <inheritdoc />
        public string ProdCode { get; set; }

        /// <inheritdoc />
        public string ProdGroup { get; set; }

        /// <inheritdoc />
        public string CheckUnit { get; set; }

        /// <inheritdoc />
        public string ProdaliasLen { get; set; }

        /// <inheritdoc />
        public DetailModuleType ProdFuncName { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<DetailModuleType> ProdFuncNameList { get; internal set; }

        /// <inheritdoc />
        public string ProdDescrName
        {
            // One of four culture-dependent getters in this class, along with ProdBriefName,
            // ProdClassName and ProdSpecName. Each reads CultureInfo.CurrentUICulture again on
            // every call, so a change of UI culture takes effect on the next read.
            get
            {
                // The culture name is compared exactly and case-sensitively, so only "zh-TW"
                // reaches ProdDescrNameCHT; names such as "zh-Hant-TW" or "zh-HK" do not.
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.ProdDescrNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.ProdDescrNameCHS;
                }
                else
                {
                    // Every culture other than the two checked names, for example "en-US", "de-DE"
                    // or "zh-SG", gets the ENG variant.
                    return this.ProdDescrNameENG;
                }
            }
        }

        /// <inheritdoc />
        public string ProdDescrNameENG { get; set; }

        /// <inheritdoc />
        public string ProdDescrNameCHT { get; set; }

        /// <inheritdoc />
        public string ProdDescrNameCHS { get; set; }

        /// <inheritdoc />
        public string ProdBriefName
        {
            // Follows the same rule as ProdDescrName: for the culture "zh-CN" this returns
            // ProdBriefNameCHS.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    // Returns the stored field as it is; an empty string set by a loader comes
                    // back empty and is not replaced by the ENG text.
                    return this.ProdBriefNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.ProdBriefNameCHS;
                }
                else
                {
                    // There is no fallback between variants: if only ProdBriefNameENG was filled
                    // and the culture is "zh-TW", the getter returns null.
                    return this.ProdBriefNameENG;
                }
            }
        }

        /// <inheritdoc />
        public string ProdBriefNameENG { get; set; }

        /// <inheritdoc />
        public string ProdBriefNameCHT { get; set; }

        /// <inheritdoc />
        public string ProdBriefNameCHS { get; set; }

        /// <inheritdoc />
        public string ProdAxisNum { get; set; }

        /// <inheritdoc />
        public string IOPoint { get; set; }

        /// <inheritdoc />
        public string ProdProgAble { get; set; }

        /// <inheritdoc />
        public string ProdParamBak { get; set; }

        /// <inheritdoc />
        public string ProdClassName
        {
            // Selected by culture like the other localized names; the stored variants are
            // independent, so setting ProdClassNameENG leaves the other two untouched.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.ProdClassNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.ProdClassNameCHS;
                }
                else
                {
                    // The fallback branch; it also covers a UI culture of plain "zh", since that
                    // name matches neither test.
                    return this.ProdClassNameENG;
                }
            }
        }

        /// <inheritdoc />
        public string ProdClassNameENG { get; set; }

        /// <inheritdoc />
        public string ProdClassNameCHT { get; set; }

        /// <inheritdoc />
        public string ProdClassNameCHS { get; set; }

        /// <inheritdoc />
        public string ProdSpecName
        {
            // Follows the same three-way selection: a culture of "zh-CN" returns ProdSpecNameCHS,
            // and "fr-FR" returns ProdSpecNameENG.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.ProdSpecNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.ProdSpecNameCHS;
                }
                else
                {
                    // The default for all other cultures; with nothing assigned it is null,
                    // because the empty constructor leaves every string unset.
                    return this.ProdSpecNameENG;
                }
            }
        }

        /// <inheritdoc />
        public string ProdSpecNameENG { get; set; }

        /// <inheritdoc />
        public string ProdSpecNameCHT { get; set; }

        /// <inheritdoc />
        public string ProdSpecNameCHS { get; set; }

        /// <inheritdoc />
        public string ProdLength { get; set; }

        /// <inheritdoc />
        public string ProdWidth { get; set; }

        /// <inheritdoc />
        public string ProdHeight { get; set; }

        /// <inheritdoc />
        public string ProdWeight { get; set; }

        /// <inheritdoc />
        public string ProdIcon { get; set; }

        /// <inheritdoc />
        public string ProdNetIcon { get; set; }

        /// <inheritdoc />
        public string ProdSimIcon { get; set; }

        /// <inheritdoc />
        public string CurrentConsumption { get; set; }

        /// <inheritdoc />
        public string ExtCurrentConsumption { get; set; }

        /// <inheritdoc />
        public string MaxParamLength { get; set; }

        /// <inheritdoc />
        public long DEReadLen { get; set; }

        /// <inheritdoc />
        public long DEReadLenMax { get; set; }

        /// <inheritdoc />
        public long DEReadLenMin { get; set; }

        /// <inheritdoc />
        public long DEWriteLen { get; set; }

        /// <inheritdoc />
        public long DEWriteLenMax { get; set; }

        /// <inheritdoc />
        public long DEWriteLenMin { get; set; }

        /// <inheritdoc />
        public string InDataDescQuan { get; set; }

        /// <inheritdoc />
        public string OutDataDescQuan { get; set; }

        /// <inheritdoc />
        public long ASReadBeginAddr { get; set; }

        /// <inheritdoc />
        public long ASWriteBeginAddr { get; set; }

        /// <inheritdoc />
        public string LocationType { get; set; }

        /// <inheritdoc />
        public string InstMainRack { get; set; }

        /// <inheritdoc />
        public string SetupPos { get; set; }

        /// <inheritdoc />
        public string MaxRack { get; set; }

        /// <inheritdoc />
        public string RSlotQuan { get; set; }

        /// <inheritdoc />
        public string LSlotQuan { get; set; }

        /// <inheritdoc />
        public string RackType { get; set; }

        /// <inheritdoc />
        public DataType SupportInReg { get; set; }

        /// <inheritdoc />
        public DataType SupportOutReg { get; set; }

        /// <inheritdoc />
        public string NodeType { get; set; }

        /// <inheritdoc />
        public string ExtCard { get; set; }

        /// <inheritdoc />
        public string HighSpeedMod { get; set; }

        /// <inheritdoc />
        public string HighSpeedModQuan { get; set; }

        /// <inheritdoc />
        public string FieldDevice { get; set; }

        /// <inheritdoc />
        public string Relay { get; set; }

        /// <inheritdoc />
        public string Transistor { get; set; }

        /// <inheritdoc />
        public string LatAddrPath { get; set; }

        /// <inheritdoc />
        public string VarAddrPath { get; set; }

        /// <inheritdoc />
        public string TaskTypePath { get; set; }

        /// <inheritdoc />
        public string ExtModLink { get; set; }

        /// <inheritdoc />
        public string DataExchangeMaxParamToD { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IProductHWDescr> HWDescrList { get; internal set; }

        #endregion
    }
}
