namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// How an AS CPU allocates IO points at power on (value of its DDF parameter): 0 allocates them for every configured module, 1 only for the modules the configuration enables.
    /// </summary>
    public enum IoAllocationSettingWhenPowerOnMode
    {
        僅分配啟用模組所佔用之IO點 = 1,
        ModuleConfigFromPg = 僅分配啟用模組所佔用之IO點,
        ConfigurationMask = 僅分配啟用模組所佔用之IO點,
        ArrivableMode = 僅分配啟用模組所佔用之IO點
    }
}
