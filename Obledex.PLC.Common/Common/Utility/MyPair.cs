namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// A key with a value that is filled in later.
    /// </summary>
    public class MyPair
    {
        public MyPair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; set; }
    }
}
