/*
 * Gives the AS200 CPU module the full As300Series behaviour except the function-card scan. That
 * step sends no request, reports progress 45 and returns success.
 */
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Communication.AsSeries
{
    /// <summary>
    /// AS200系列CPU模組
    /// </summary>
    internal sealed class As200Series : As300Series
    {
        #region Constructors

        internal As200Series(IConnector connector) : base(connector)
        {
        }

        #endregion

        #region Functions

        /// <summary>
        /// Sends nothing. The null-conditional call means a null ProgressNotify is skipped, and the
        /// method still returns true.
        /// </summary>
        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, System.Action<int> ProgressNotify)
        {
            ProgressNotify?.Invoke(45);
            return true;
        }

        #endregion
    }
}
