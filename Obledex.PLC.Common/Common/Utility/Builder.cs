using static Obledex.PLC.Common.Utility.ExternalExecute;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// An external tool that a module supports, with the name shown for it.
    /// </summary>
    public class Builder
    {
        public Builder(Soft soft, string name)
        {
            Soft = soft;
            Name = name;
        }

        public Soft Soft { get; }

        public string Name { get; }
    }
}
