using System;

namespace EniBuilder
{
    /// <summary>
    /// Constant parameters
    /// </summary>
    public class DefaultSettings
    {
        #region Consts

        /// <summary>
        /// File name of file containing detailed configuration
        /// </summary>
        public const string CfgFileName = "config.xml";

        #endregion

        #region Readonly variables

        /// <summary>
        /// Current version of the configuration file
        /// </summary>
        public static readonly Version CfgFileVersionCurrent = new Version(1, 1);

        #endregion
    }
}
