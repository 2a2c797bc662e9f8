namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Outcome of an operation: success, or failure with a message. A new result is a success.
    /// </summary>
    public class MyResult
    {
        public bool Result { get; set; } = true;

        public string ErrorMessage { get; set; } = string.Empty;

        public static MyResult OK()
        {
            return new MyResult();
        }

        public static MyResult Failure(string errorMessage)
        {
            return new MyResult { Result = false, ErrorMessage = errorMessage };
        }
    }
}
