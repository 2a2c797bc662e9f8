/*
 * Child of DDF_W_UserDefine through UserDefineId. It refers to an EDS by EdsId plus int vendor,
 * product and revision values, and DB.RemoveDdf deletes it with its user define.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine_ExternalLink_EDS
    {
        public int Id { get; set; }
        public int UserDefineId { get; set; }
        public int EdsId { get; set; }
        public int VendCode { get; set; }
        public int ProdType { get; set; }
        public int ProdCode { get; set; }
        public int MajRev { get; set; }
        public int MinRev { get; set; }
    }
}
