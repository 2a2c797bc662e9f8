namespace EIPBuilder.EIP
{
    /// <summary>
    /// The creation time of a module (ModuleInfo.CreateTime), which names its data exchange
    /// files.
    /// </summary>
    public class DETimeInfo
    {
        public string CreateTime { get; private set; }

        public static implicit operator DETimeInfo(string createTime)
        {
            return new DETimeInfo { CreateTime = createTime };
        }
    }
}
