/*
 * Exception subtype whose constructors both require an ErrorType string and store it on the
 * settable property; the second also keeps an inner exception.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class GptException : CPException
    {
        public string? ErrorType { get; set; }

        public GptException(string msg, string errorType) : base(msg)
        {
            this.ErrorType = errorType;
        }

        public GptException(string msg, string errorType,Exception e) : base(msg, e)
        {
            this.ErrorType = errorType;
        }
    }
}
