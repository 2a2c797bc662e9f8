namespace EIPBuilder
{
    /// <summary>
    /// One column of the data exchange grid. The constants name the column properties (the
    /// UIDefine.ATB_ values) that the grid code looks columns up by.
    /// </summary>
    public struct ColumnInfo
    {
        public const short Enable = UIDefine.ATB_ENABLE;
        public const short SlaveModule = UIDefine.ATB_DEVICE_NAME;
        public const short InputAmount = UIDefine.ATB_INOUTADDRESS;
        public const short ReadAddress = UIDefine.ATB_RWADDRESS;
        public const short IpAddr = UIDefine.ATB_IP;
        public const short InputAssemble = UIDefine.ATB_PROPERTY;
        public const short WriteCommand = UIDefine.ATB_LENGTH;
        public const short SetSlaveModule = UIDefine.ATB_HELP;
        public const short InputMAddress = UIDefine.ATB_STARTADDRESS;
        public const short ActualMAddress = UIDefine.ATB_PLUS;
        public const short WriteValue = UIDefine.ATB_STATUS;
        public const short ReadValue = UIDefine.ATB_DISCRIPTION;
        public const short Tag = UIDefine.ATB_TAG;

        public string ColName;
        public string ColText;
        public bool ColMerge;
        public short ColProperty;
        public int ColWidth;
        public bool ColResizable;
        public float FillWeight;
    }
}
