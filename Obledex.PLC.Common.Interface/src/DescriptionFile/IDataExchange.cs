using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One data exchange entry with its read and write function codes and its address, kept as
    /// strings.
    /// </summary>
    public interface IDataExchange
    {
        /// <summary>
        ///     參數資料模式組合項目ID

        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     讀取功能碼
        /// </summary>
        string ReadFunc { get; }

        /// <summary>
        ///     寫入功能碼
        /// </summary>
        string WriteFunc { get; }

        /// <summary>
        ///     寫入區域碼
        /// </summary>
        string AreaCode { get; }

        /// <summary>
        ///     位址
        /// </summary>
        string Address { get; }

        /// <summary>
        ///  CiA401才有

        /// </summary>
        ProtocolType ProtocolType { get; }

        /// <summary>
        /// 當第一次送int時connection就用int，當第一次送unit時就用uint，EtherCAT可帶多筆，若兩者型別不符，將無法帶第二筆，EtherCAT才擁有
        /// </summary>
        string Connections { get; }
        /// <summary>
        /// 0是不共用進程，1是共用進程，讀寫功能碼可以分開送，EtherCAT才有
        /// </summary>
        string DupData{ get; }

    }
}
