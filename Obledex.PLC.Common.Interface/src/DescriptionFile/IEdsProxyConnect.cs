namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One ProxyConnect entry of an EDS file's connection manager; it has the members of a connection.
    /// </summary>
    public interface IEdsProxyConnect : IEdsConnect
    {
    }
}
