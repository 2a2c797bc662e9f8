/*
 * Lists the connector kinds, each given an explicit code from 0 to 3.
 */
namespace Obledex.PLC.Network.Structure.Connector
{
    public enum ConnectorType
    {
        COMMGR = 0x00,
        TCP = 0x01,
        UDP = 0x02,
        Uart = 0x03
    }
}
