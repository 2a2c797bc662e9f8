/*
 * Names the column attributes by aliasing UIDefine constants, so each member equals its UIDefine
 * value.
 */
namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 資料交換表欄位的屬性 (UIDefine.ATB_*)
    /// </summary>
    public enum ConstantValues
    {
        STATION_ADDRESS = UIDefine.ATB_DEVICE_NAME,
        TADDR = UIDefine.ATB_INOUTADDRESS,
        TAG_N_IDENTIFIER = UIDefine.ATB_RWADDRESS,
        IP_ADDRESS = UIDefine.ATB_IP,
        LENGTH = UIDefine.ATB_LENGTH
    }
}
