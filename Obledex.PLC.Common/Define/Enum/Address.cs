namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// A word address with a bit offset in it.
    /// </summary>
    public class Address
    {
        public uint StartValue { get; set; }

        public ushort BitOffset { get; set; }
    }
}
