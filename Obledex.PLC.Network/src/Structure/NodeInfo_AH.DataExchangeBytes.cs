/*
 * Serializes an AH data-exchange configuration into a byte array, with one fixed-order record per
 * connection followed by a trailer holding OpMode and a protocol-dependent field. The TCP check
 * decides both whether each record carries RemoteIp and which field ends the array.
 */
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Utility.Extension;
using System.IO;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    //NodeInfo_AH 繼承 NodeInfoBase
    internal partial class NodeInfo_AH : NodeInfoBase
    {
        private byte[] CreateDataExchangeByteArray(AhDataExchange ahDataExchange)
        {
            // True only for TCP. Non-TCP output omits RemoteIp from every record and ends with
            // AutoScanEnable instead of Reserved, so the record layout depends on this flag.
            bool flag = ahDataExchange.ProtocolType == ProjectFile.V0003.ProtocolType.TCP;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    // Writes Connections entries, not the whole list, so DataExchangeItemList must
                    // hold at least that many items and any items beyond it are not written.
                    for (int j = 0; j < (int)ahDataExchange.Connections; j++)
                    {
                        AhDataExchangeItem ahDataExchangeItem = ahDataExchange.DataExchangeItemList[j];
                        // Some fields pass through the ReverseBytes extension and others, such as
                        // RemoteDeviceType and AddressType, are written as they are. The write
                        // order is the record layout, so reordering these lines changes the bytes.
                        binaryWriter.Write(ahDataExchangeItem.Enable.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.StationId.ReverseBytes());
                        if (flag)
                        {
                            binaryWriter.Write(ahDataExchangeItem.RemoteIp);
                        }
                        binaryWriter.Write(ahDataExchangeItem.RemoteDeviceType);
                        binaryWriter.Write(ahDataExchangeItem.RemoteDeviceFirmwareVersion);
                        binaryWriter.Write(ahDataExchangeItem.Reserved1.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.Reserved2);
                        binaryWriter.Write(ahDataExchangeItem.AddressType);
                        binaryWriter.Write(ahDataExchangeItem.OutAddress.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.WriteAddress.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.InAddress.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.ReadAddress.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.WriteQuantity.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.ReadQuantity.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.WriteFunctionCode.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.ReadFunctionCode.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.RequestPacketInterval.ReverseBytes());
                        binaryWriter.Write(ahDataExchangeItem.Timeout.ReverseBytes());
                    }
                    // The trailer is written once after all records, so with zero connections the
                    // array holds only OpMode and the trailing field.
                    binaryWriter.Write(ahDataExchange.OpMode);
                    if (flag)
                    {
                        binaryWriter.Write(ahDataExchange.Reserved);
                    }
                    else
                    {
                        binaryWriter.Write(ahDataExchange.AutoScanEnable);
                    }
                    return memoryStream.ToArray();
                }
            }
        }
    }
}
