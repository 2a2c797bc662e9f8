// Stand-in for the maker's Delta.ESIParser.FieldType: edit fields of a DDF parameter by the code its
// Field attribute holds (the codes of the EIP Builder's DdfDisplayLogic.FieldType).
namespace Delta.ESIParser
{
    public enum FieldType
    {
        UINT = 3,
        ipaddr = 17,
        bit = 18
    }
}
