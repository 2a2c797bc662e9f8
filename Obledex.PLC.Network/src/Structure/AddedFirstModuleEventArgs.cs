using System;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// The <see cref="EventArgs"/> of the AddFirstModule event
    /// </summary>
    public sealed class AddedFirstModuleEventArgs : EventArgs
    {
        /// <summary>
        /// The target <seealso cref="RackInfo.Id"/>
        /// </summary>
        public Guid RackId { get; set; }

        /// <summary>
        /// The target <seealso cref="ModuleInfo.Id"/>
        /// </summary>
        public Guid ModuleId { get; set; }

        /// <summary>
        /// 是否為冗餘機塔
        /// </summary>
        public bool IsRedundantRack { get; set; }
    }
}
