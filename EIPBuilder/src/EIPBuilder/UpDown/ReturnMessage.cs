/*
 * Error text and stop flag reported by an up/download handler.
 */
namespace EIPBuilder.UpDown
{
    public class ReturnMessage
    {
        public string ErrorMessage { get; set; }
        public bool StopCommunication { get; set; }
    }
}
