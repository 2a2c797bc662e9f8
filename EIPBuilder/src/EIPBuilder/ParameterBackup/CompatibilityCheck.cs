using System;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// How a restore checks that the backup fits the device: the mode and, in the compatible
    /// mode, the differences allowed (the CompatibilitySetting bits).
    /// </summary>
    [Serializable]
    public class CompatibilityCheck
    {
        public CompatibilitySelect CompatibilitySelect { get; set; }
        public bool DiffSeriesCopy { get; set; }
        public bool DiffVersionCopy { get; set; }
        public bool DiffHorsepowerCopy { get; set; }
        public bool AllowFictoryCopy { get; set; }
        public bool AllowProduceParamCopy { get; set; }
        public bool AllowProductParamCopy { get; set; }
    }
}
