// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): process variables added to a slave's PDO.
namespace EcEniEngine
{
    public class EcEniSlaveVariables
    {
        /// <summary>
        /// Adds the variable as an entry at the end of the PDO.
        /// </summary>
        public void AddVariable(EcEniSlavePdo.Pdo pdo, string name, string dataType, uint bitSize)
        {
            pdo.PdoEntries.Add(new EcEniSlavePdo.PdoEntry { Name = name, Datatype = dataType, BitLen = bitSize });
        }
    }
}
