namespace IPManager
{
    /// <summary>
    /// DHCP message types by their value in option 53. A BOOTP reply carries no such option.
    /// </summary>
    public enum DHCPMsgType
    {
        BOOTPREPLY = 0,
        DHCPDISCOVER = 1,
        DHCPOFFER = 2,
        DHCPREQUEST = 3,
        DHCPACK = 5
    }
}
