namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Outcome of an operation: success, or failure with a message. A new result is a success.
    /// </summary>
    public class MyResult
    {
        public bool Result { get; set; } = true;

        public string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// What a failure was about, for the caller that reports it (such as the field or the step).
        /// </summary>
        public object ErrorInfo1 { get; set; }

        public object ErrorInfo2 { get; set; }

        public static MyResult OK()
        {
            return new MyResult();
        }

        public static MyResult Failure()
        {
            return Failure(string.Empty);
        }

        public static MyResult Failure(string errorMessage)
        {
            return new MyResult { Result = false, ErrorMessage = errorMessage };
        }
    }
}
