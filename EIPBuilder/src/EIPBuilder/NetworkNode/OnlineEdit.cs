/*
 * Pairs an online-edit enable flag with a byte index.
 */
namespace EIPBuilder.NetworkNode
{
    public class OnlineEdit  
    {
        public bool onlineEdit { get; set; }
        public byte index { get; set; }
    }
}
