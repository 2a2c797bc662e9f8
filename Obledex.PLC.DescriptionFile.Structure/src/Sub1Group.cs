/*
 * Middle level of the group tree: it sits in a Group's Sub1GroupList and owns its own list of
 * ISub2Group children. It stores an id, attribute and parameter-number strings and three name
 * variants, of which Name returns one according to the current UI culture.
 */
using System.Collections.Generic;
using System.Globalization;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class Sub1Group : ISub1Group
    {
        #region Constructors

        /// <inheritdoc />
        internal Sub1Group()
        {
            // Created empty so children can be added straight away; it is the only member given a
            // value here.
            this.Sub2GroupList = new List<ISub2Group>();
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public ushort Id { get; set; }

        /// <inheritdoc />
        public string Name
        {
            // Makes an exact, case-sensitive test of the culture name on each read: "zh-TW" gives
            // NameCHT, "zh-CN" gives NameCHS, and anything else gives NameENG.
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
        public string GroupAttr { get; set; }

        /// <inheritdoc />
        public string ParamNo { get; set; }

        /// <inheritdoc />
        public string NameENG { get; set; }

        /// <inheritdoc />
        public string NameCHT { get; set; }

        /// <inheritdoc />
        public string NameCHS { get; set; }

        /// <inheritdoc />
        public List<ISub2Group> Sub2GroupList { get; set; }

        #endregion
    }
}
