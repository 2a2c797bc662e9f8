/*
 * Row that holds an int completion flag for the DDF device whose Id equals DeviceId.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Complete
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public int IsComplete { get; set; }
    }
}
