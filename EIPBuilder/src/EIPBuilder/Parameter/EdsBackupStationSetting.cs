/*
 * Serializable setting with a single on/off flag for an EDS backup station.
 */
using System;

namespace EIPBuilder.Parameter
{
    [Serializable]
    public class EdsBackupStationSetting
    {
        public bool Enable { get; set; }
    }
}
