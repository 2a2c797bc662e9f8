namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// Which CPU-rack modules the I/O allocation enables at power-on.
    /// </summary>
    public class AsSeriesModuleEnable
    {
        public bool HasModuleConfiguationEnable { get; set; }

        public bool[] ModuleConfigurationEnable { get; set; } = new bool[0];
    }
}
