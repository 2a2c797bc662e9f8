namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Outcome of an operation that returns a value on success.
    /// </summary>
    public class MyResult<T> : MyResult
    {
        public T ReturnValue { get; set; }

        public static MyResult<T> OK(T returnValue)
        {
            return new MyResult<T> { ReturnValue = returnValue };
        }

        public new static MyResult<T> Failure()
        {
            return Failure(string.Empty);
        }

        public new static MyResult<T> Failure(string errorMessage)
        {
            return new MyResult<T> { Result = false, ErrorMessage = errorMessage };
        }
    }
}
