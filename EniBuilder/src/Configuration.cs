using System;
using System.Collections.Generic;

namespace EniBuilder
{
    /// <summary>
    /// Defines the data for the stand alone EniGenerator configuration.
    /// </summary>
    public class Configuration
    {
        #region Private members

        private Version m_CurrentVersion;
        private string m_EsiPath;
        private string m_EniFileName;
        private Device m_Device;
        private List<Slave> m_Slaves;

        #endregion


        #region Public properties

        /// <summary>
        /// Version of the configuration file
        /// </summary>
        public Version CurrentVersion
        {
            get { return m_CurrentVersion; }
            set { m_CurrentVersion = value; }
        }

        /// <summary>
        /// Path to the directory containing ESI files
        /// </summary>
        public string EsiPath
        {
            get { return m_EsiPath; }
            set { m_EsiPath = value; }
        }

        /// <summary>
        /// Name of the ENI file
        /// </summary>
        public string EniFileName
        {
            get { return m_EniFileName; }
            set { m_EniFileName = value; }
        }

        /// <summary>
        /// ECAT device (e.g. master card)
        /// </summary>
        public Device Device
        {
            get { return m_Device; }
            // Only the constructor assigns this, so callers always get the same instance.
            private set { m_Device = value; }
        }

        /// <summary>
        /// List of EtherCAT slaves
        /// </summary>
        public List<Slave> Slaves
        {
            // The setter is private, so callers fill this list in place rather than replacing it.
            get { return m_Slaves; }
            private set { m_Slaves = value; }
        }
        #endregion


        #region Construction

        ///<summary>
        ///Create an instance of config
        ///</summary>
        public Configuration()
        {
            // Both are created here so a new configuration never has a null Device or Slaves, even
            // if the file lists no slaves.
            Device = new Device();
            Slaves = new List<Slave>();
        }

        #endregion
    }
}
