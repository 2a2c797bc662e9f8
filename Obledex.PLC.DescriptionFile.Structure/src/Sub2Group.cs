/*
 * Leaf level of the group tree. It has no child list, only an id, attribute and parameter-number
 * strings, and three name variants selected by the current UI culture through Name.
 */
using System.Globalization;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class Sub2Group : ISub2Group
    {
        #region Constructor
        /// <summary>
        /// Public, unlike the internal constructors of Group and Sub1Group, and it sets nothing, so
        /// every string starts null.
        /// </summary>
        public Sub2Group()
        {
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public ushort Id { get; set; }

        /// <inheritdoc />
        public string Name
        {
            // With the culture "zh-CN" this returns NameCHS; an unset variant comes back as null.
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

        #endregion
    }
}
