/*
 * One section, keyword and value triple belonging to the EDS device whose Id equals EdsId.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class EDS_W_Import
    {
        public int Id { get; set; }
        public int EdsId { get; set; }
        public string Section { get; set; }
        public string Keyword { get; set; }
        public string Value { get; set; }
    }
}
