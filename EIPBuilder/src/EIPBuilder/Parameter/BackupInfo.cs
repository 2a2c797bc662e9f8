/*
 * Holds two backup switches and packs them into an integer bit field.
 */
using System;

namespace EIPBuilder.Parameter
{
    [Serializable]
    public class BackupInfo
    {
        public bool EnableBackup { get; set; }
        public bool StopIoWhileBackupFailed { get; set; }

        public int GetBitwiseValue()
        {
            // Bit 0 is EnableBackup and bit 1 is StopIoWhileBackupFailed, so both true gives 1 | 2
            // = 3.
            return Convert.ToInt32(EnableBackup) | (Convert.ToInt32(StopIoWhileBackupFailed) << 1);
        }
    }
}
