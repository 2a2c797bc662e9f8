namespace EIPBuilder
{
    /// <summary>
    /// Columns of the data exchange grid that the monitor writes to, by their UIDefine.ATB_ value.
    /// </summary>
    public enum DataExColuIndex
    {
        TopicType = UIDefine.ATB_ENABLE,
        MonitorResult = UIDefine.ATB_STATUS,
        MonitorDetail = UIDefine.ATB_DISCRIPTION
    }
}
