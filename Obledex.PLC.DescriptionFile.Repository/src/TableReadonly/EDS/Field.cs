/*
 * Mutable row with no logic that links to an entry by both EntryId and EntryKey; flags such as
 * IsRequired and IsFieldNumberUnlimited are stored as int, not bool.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public sealed class Field
    {
        public int Id { get; set; }

        public int EntryId { get; set; }

        public string EntryKey { get; set; }

        public string Keyword { get; set; }

        public int FieldNumber { get; set; }

        public int IsFieldNumberUnlimited { get; set; }

        public int FieldNumberOffset { get; set; }

        public string Description { get; set; }

        public string DataType { get; set; }

        public int IsRequired { get; set; }
    }
}
