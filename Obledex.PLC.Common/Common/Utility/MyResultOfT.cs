/*
 * Extends the success-or-failure outcome with a typed value. Its OK and Failure factories hide the
 * base ones, so callers get MyResult<T> back, and the copy constructor carries another result's
 * outcome across.
 */
namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Outcome of an operation that returns a value on success.
    /// </summary>
    public class MyResult<T> : MyResult
    {
        public MyResult()
        {
        }

        /// <summary>
        /// The outcome of another result, with no value.
        /// </summary>
        public MyResult(MyResult result)
        {
            // Copies the outcome and both error details; ReturnValue stays default(T), null for
            // reference types.
            Result = result.Result;
            ErrorMessage = result.ErrorMessage;
            ErrorInfo1 = result.ErrorInfo1;
            ErrorInfo2 = result.ErrorInfo2;
        }

        public T ReturnValue { get; set; }

        public static MyResult<T> OK(T returnValue)
        {
            return new MyResult<T> { ReturnValue = returnValue };
        }

        public new static MyResult<T> OK()
        {
            return new MyResult<T>();
        }

        public new static MyResult<T> Failure()
        {
            return Failure(string.Empty);
        }

        public new static MyResult<T> Failure(string errorMessage)
        {
            return new MyResult<T> { Result = false, ErrorMessage = errorMessage };
        }

        /// <summary>
        /// Keeps Result false while still handing back a value.
        /// </summary>
        public static MyResult<T> Failure(string errorMessage, T returnValue)
        {
            return new MyResult<T> { Result = false, ErrorMessage = errorMessage, ReturnValue = returnValue };
        }
    }
}
