/*
 * Top level of a three-level group tree: each Group holds ISub1Group children, and each of those
 * holds ISub2Group children. A group carries an id, attribute and parameter-number strings kept as
 * plain text, and three name variants, of which Name returns the one for the current UI culture.
 */
using System.Collections.Generic;
using System.Globalization;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class Group : IGroup
    {
        #region Constructors

        /// <inheritdoc />
        internal Group()
        {
            // Starts with an empty child list, so callers can add children without a null check;
            // the setter can still replace the list.
            this.Sub1GroupList = new List<ISub1Group>();
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public ushort Id { get; set; }

        /// <inheritdoc />
        public string Name
        {
            get
            {
                // Exact match only: "zh-TW" gives NameCHT, "zh-CN" gives NameCHS, and any other
                // name, including a bare "zh", gives NameENG.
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
        public string GroupAttr { get; set; }

        /// <inheritdoc />
        public string ParamNo { get; set; }

        /// <inheritdoc />
        public string AdvParamNo { get; set; }

        /// <inheritdoc />
        public string HidParamNo { get; set; }

        /// <inheritdoc />
        public string NameENG { get; set; }

        /// <inheritdoc />
        public string NameCHT { get; set; }

        /// <inheritdoc />
        public string NameCHS { get; set; }

        /// <inheritdoc />
        public List<ISub1Group> Sub1GroupList { get; set; }

        #endregion
    }
}
