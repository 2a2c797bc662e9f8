/*
 * Links a PLC device status port index to one normal exchange item describing its data.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IDeviceStatus
    {
        /// <summary>
        /// PLC設備狀態Port號碼
        /// </summary>
        uint PortIndex { get; }

        INormalExchangeItem NormalExchangeItem { get; }
    }
}
