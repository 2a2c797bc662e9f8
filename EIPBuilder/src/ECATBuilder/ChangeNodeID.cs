namespace ECATBuilder
{
    /// <summary>
    /// Tells its listeners that the user gave a slave a new node id in the slave configuration.
    /// </summary>
    public class ChangeNodeID
    {
        /// <param name="newNodeId">the new node id as text</param>
        /// <param name="stationId">the CreateTime of the slave's CPU module, which names its ESI ini file</param>
        public delegate void NodeIDChangedHandler(string newNodeId, string stationId);

        public event NodeIDChangedHandler NodeIDChanged;

        public void UserChangeNodeID(string newNodeId, string stationId)
        {
            if (NodeIDChanged != null)
            {
                NodeIDChanged(newNodeId, stationId);
            }
        }
    }
}
