// Stand-in for the TEConcept IO-Link IODD library: where a raw value came from.
namespace TEConcept.IOLink.IODD.Datatypes
{
    public enum ReceivedValueType
    {
        Isdu,
        ProcessData,
    }
}
