/*
 * Mutable row of three ints that pairs a FieldId with a DataTypeId.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public sealed class FieldDataType
    {
        public int Id { get; set; }

        public int FieldId { get; set; }

        public int DataTypeId { get; set; }
    }
}
