namespace Obledex.PLC.Network.DeviceBase
{
    using Common.Utility;

    public partial class AhXxEn
    {
        /// <summary>
        /// The external tools that the module offers; each AH Ethernet module names its own.
        /// </summary>
        public virtual Builder[] SupportBuilder => new Builder[0];
    }
}
