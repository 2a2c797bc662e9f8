/*
 * Mutable row with no logic: id, keyword, description and an integer Required value.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public sealed class Section
    {
        public int Id { get; set; }

        public string Keyword { get; set; }

        public string Description { get; set; }

        public int Required { get; set; }
    }
}
