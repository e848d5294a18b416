namespace Selmerel.Transfer.PromptBuilder
{
    /// <summary>
    /// Application exception event arguments
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string message, Exception exception)
        {
            // The exception is stored as given; callers reading it should allow for null as the
            // summary notes.
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Message constructed by the application.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// System exception that caused the error. May be null.
        /// </summary>
        public Exception Exception { get; }
    }
}
