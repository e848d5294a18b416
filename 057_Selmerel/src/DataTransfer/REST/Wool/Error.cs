namespace Wool
{
    /// <summary>
    /// Details of a failed request: what kind of error, the message, and further details.
    /// </summary>
    public class Error
    {
        public Error(string error, string message, string details)
        {
            ErrorType = error;
            Message = message;
            Details = details;
        }

        [Newtonsoft.Json.JsonProperty("Error")]
        public string ErrorType { get; }

        public string Message { get; }

        public string Details { get; }
    }
}
