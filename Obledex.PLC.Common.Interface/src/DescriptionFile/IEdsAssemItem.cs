namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One assembly member: its size, the reference text and the parameter it points to.
    /// </summary>
    public interface IEdsAssemItem
    {
        /// <summary>
        /// Assem參數成員
        /// </summary>
        uint MemberSize { get; }

        /// <summary>
        /// Xml 0:1:0
        /// Xml 0:1:Module Setting
        /// </summary>
        string MemberReference { get; }

        /// <summary>
        /// Xml 0:1 Module Setting
        /// </summary>
        IEdsParam MemberEntity { get; }
    }
}
