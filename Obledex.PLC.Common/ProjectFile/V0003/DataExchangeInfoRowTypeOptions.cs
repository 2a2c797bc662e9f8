namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Direction of one row of a data exchange table entry.
    /// </summary>
    public enum DataExchangeInfoRowTypeOptions
    {
        Read = 0,
        READ = Read,
        ReadInformation = Read,
        input = Read,
        Consumed = Read,
        Write,
        WRITE = Write,
        WriteInformation = Write,
        output = Write,
        Produced = Write,
        Row3,
        Row4
    }
}
