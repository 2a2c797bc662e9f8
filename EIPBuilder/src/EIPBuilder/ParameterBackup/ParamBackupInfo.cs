using System;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// The parameter backup settings of a module (ModuleInfo.ParamBackup): where the backup is
    /// written and restored from, the device password, its station id and the compatibility
    /// check of a restore.
    /// </summary>
    [Serializable]
    public class ParamBackupInfo
    {
        public string BackupPath { get; set; }
        public string RestorePath { get; set; }
        public string Password { get; set; }
        public int StationId { get; set; }
        public CompatibilityCheck CompatibilityCheck { get; set; }

        public ParamBackupInfo()
        {
            BackupPath = "";
            Password = "";
            StationId = 1;
            CompatibilityCheck = new CompatibilityCheck();
        }

        /// <summary>
        /// Gives target this module's password, station id and compatibility check; the paths
        /// stay the target's own.
        /// </summary>
        public void Copy(ParamBackupInfo target)
        {
            target.Password = Password;
            target.StationId = StationId;
            target.CompatibilityCheck = new CompatibilityCheck
            {
                CompatibilitySelect = CompatibilityCheck.CompatibilitySelect,
                DiffSeriesCopy = CompatibilityCheck.DiffSeriesCopy,
                DiffVersionCopy = CompatibilityCheck.DiffVersionCopy,
                DiffHorsepowerCopy = CompatibilityCheck.DiffHorsepowerCopy,
                AllowFictoryCopy = CompatibilityCheck.AllowFictoryCopy,
                AllowProduceParamCopy = CompatibilityCheck.AllowProduceParamCopy,
                AllowProductParamCopy = CompatibilityCheck.AllowProductParamCopy
            };
        }
    }
}
