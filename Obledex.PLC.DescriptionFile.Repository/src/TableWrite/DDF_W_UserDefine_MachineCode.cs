/*
 * A code string tagged with a MachineCodeType, owned through UserDefineId by a DDF_W_UserDefine
 * and removed along with it.
 */
using Obledex.PLC.Define.Enum;
using System;

namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine_MachineCode
    {
        public int Id { get; set; }
        public int UserDefineId { get; set; }
        public string Code { get; set; }
        public MachineCodeType Type { get; set; }
    }
}
