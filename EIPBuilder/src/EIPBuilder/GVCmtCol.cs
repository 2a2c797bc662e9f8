namespace EIPBuilder
{
    /// <summary>
    /// The monitor columns of the data exchange grid, by their UIDefine.ATB_ value.
    /// </summary>
    public static class GVCmtCol
    {
        public const short CmtCol_Status = UIDefine.ATB_STATUS;
        public const short CmtCol_Comment = UIDefine.ATB_DISCRIPTION;
    }
}
