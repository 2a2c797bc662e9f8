namespace EIPBuilder.EIP
{
    /// <summary>
    /// What a station row of the fast connect list holds: the station and whether it can be
    /// chosen.
    /// </summary>
    public class FastConnectTagData
    {
        public int nodeId;
        public bool isReadOnly;
    }
}
