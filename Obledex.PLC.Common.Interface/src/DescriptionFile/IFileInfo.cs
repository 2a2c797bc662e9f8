/*
 * Tags a description file with its FileTypeCode; IDdfDevice, IEdsDevice, IEsiInfo and IIoddDevice
 * extend it.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IFileInfo
    {
        FileTypeCode Type { get; }
    }
}
