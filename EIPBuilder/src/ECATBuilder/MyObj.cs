namespace ECATBuilder
{
    /// <summary>
    /// One object of a slave's object dictionary as the parameter grids show it: the name and the
    /// flags text "PDO(access,access,access)" looked up by node and index.
    /// </summary>
    public class MyObj
    {
        public uint nodeID;
        public long index;
        public string strName;
        public string strFlags;
        public string strFlag_Access;
        public string strFlag_PdoMapping;
    }
}
