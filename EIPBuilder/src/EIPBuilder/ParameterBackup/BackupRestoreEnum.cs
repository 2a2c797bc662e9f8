/*
 * Enums choosing how strictly parameters must match when a backup is restored.
 */
namespace EIPBuilder.ParameterBackup
{
    public enum CompatibilitySelect
    {
        Commpatiable, ExcatMatch, ForceWrite
    }

    /// <summary>
    /// Each value is a distinct power of two, so settings can be OR-combined.
    /// </summary>
    public enum CompatibilitySetting
    {
        DiffSeriesCopy = 1,
        DiffVersionCopy = 2,
        DiffHorsepowerCopy = 4,
        AllowFictoryCopy = 8,
        AllowProduceParamCopy = 16384,
        AllowProductParamCopy = 32768,
    }
}
