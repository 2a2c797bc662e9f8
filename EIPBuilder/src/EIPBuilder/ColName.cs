namespace EIPBuilder
{
    /// <summary>
    /// Column properties of the data exchange grid by the kind of cell they hold; each value is the
    /// UIDefine.ATB_ value of that column.
    /// </summary>
    public enum ColName : short
    {
        Image = UIDefine.ATB_ENABLE,
        Delta = UIDefine.ATB_DEVICE_NAME,
        WriteAddr = UIDefine.ATB_INOUTADDRESS,
        ReadAddr = UIDefine.ATB_RWADDRESS,
        XCoord = UIDefine.ATB_ARROW,
        IP = UIDefine.ATB_IP,
        ModuleSize = UIDefine.ATB_PROPERTY,
        WriteAmt = UIDefine.ATB_LENGTH,
        Model = UIDefine.ATB_HELP,
        YCoord = UIDefine.ATB_STARTADDRESS,
        Instance = UIDefine.ATB_PLUS,
        Type_ID = UIDefine.ATB_STATUS,
        ReadAmt = UIDefine.ATB_DISCRIPTION,
        Sw = UIDefine.ATB_TAG
    }
}
