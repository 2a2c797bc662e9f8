namespace EIPBuilder
{
    /// <summary>
    /// HelpForm 中一列輸入或輸出的資料: 列號與其位址, 數值參數
    /// </summary>
    public class NodeDatas
    {
        public int index;
        public ParamInfo paramInfo_addr;
        public ParamInfo paramInfo_value;
    }
}
