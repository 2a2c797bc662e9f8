namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// IODD version of an IO-Link device. The display name is the text that the database stores (the IODD library's version name).
    /// </summary>
    public enum IoddVersion
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "VER_1_0")]
        V10,
        [System.ComponentModel.DataAnnotations.Display(Name = "VER_1_1")]
        V11
    }
}
