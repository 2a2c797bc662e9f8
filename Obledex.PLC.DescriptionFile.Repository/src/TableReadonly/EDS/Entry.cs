/*
 * Plain mutable row with integer ids, a keyword string and an integer Required value; no logic.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public sealed class Entry
    {
        public int Id { get; set; }

        public int SectionId { get; set; }

        public string Keyword { get; set; }

        public int Required { get; set; }
    }
}
