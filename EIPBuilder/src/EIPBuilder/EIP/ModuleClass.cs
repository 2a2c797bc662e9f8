/*
 * Holds one module's IDs, device name, and input and output type, start and length as plain
 * settable values with no checks.
 */
namespace EIPBuilder.EIP
{
    public class ModuleClass
    {
        public int BID { get; set; }
        public int SID { get; set; }
        public string DeviceName { get; set; }
        public int InType { get; set; }
        public int InStart { get; set; }
        public int InLength { get; set; }
        public int OutType { get; set; }
        public int OutStart { get;set; }
        public int OutLength { get; set; }
    }
}
