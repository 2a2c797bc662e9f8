namespace Obledex.PLC.Common.Communication.Protocol.Structure.AS
{
    /// <summary>
    /// An object that holds the parameters of a connection to an AS module (driver, address, port,
    /// bid, sid, station).
    /// </summary>
    public interface IConnectParameterData
    {
    }
}
