/*
 * Groups the four sections of a parsed description (basic data, product, parameters and
 * user-defined data) behind their interfaces.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class DdfInfo : IDdfInfo
    {
        #region Constructors

        /// <inheritdoc />
        public DdfInfo()
        {
            // All four sections are created up front, so a new instance never exposes a null
            // section; the setters can still replace them or set them to null.
            this.Basic = new Basic();
            this.Product = new Product();
            this.Parameter = new Parameter();
            this.UserDefine = new UserDefine();
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public IBasic Basic { get; set; }

        /// <inheritdoc />
        public IProduct Product { get; set; }

        /// <inheritdoc />
        public IParameter Parameter { get; set; }

        /// <inheritdoc />
        public IUserDefine UserDefine { get; set; }

        #endregion
    }
}
