/*
 * Describes how one parameter is read and written: functions, area code, address, parameter
 * number, checksum and write limit, all as raw strings.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class ParamRW : IParamRW
    {
        public ushort Id { get; set; }
        public string Name { get; set; }
        public string ReadFunc { get; set; }
        public string WriteFunc { get; set; }
        public string AreaCode { get; set; }
        public string Address { get; set; }
        public string ParamNo { get; set; }
        public string Checksum { get; set; }
        public string WriteLimit { get; set; }
    }
}
