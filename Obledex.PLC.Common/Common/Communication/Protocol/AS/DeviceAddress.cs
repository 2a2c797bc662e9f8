namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// Addresses of CPU devices in bit and word requests: the device code in the top byte, the
    /// device number below it.
    /// </summary>
    public static class DeviceAddress
    {
        private const uint SM_DEVICE_CODE = 3;

        /// <summary>Address of special relay SM number.</summary>
        public static uint SM(int number)
        {
            return (SM_DEVICE_CODE << 24) | (uint)number;
        }
    }
}
