namespace Obledex.PLC.Common.Communication.Connector
{
    /// <summary>
    /// One link to a device. A frame is the device address followed by the Modbus PDU; the
    /// connector adds and strips the framing of its transport (MBAP header, CRC or LRC).
    /// </summary>
    public interface IConnector
    {
        void Open();

        void Close();

        bool IsConnected();

        /// <summary>
        /// Sends one request frame and returns the response frame. Throws TimeoutException when the
        /// device does not answer in time.
        /// </summary>
        byte[] SendAndReceive(byte[] frame);
    }
}
