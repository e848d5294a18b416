namespace Wool
{
    /// <summary>
    /// Details of a request that failed with several errors: what kind of error, the message, and
    /// each error.
    /// </summary>
    public class Errors
    {
        public Errors(string error, string message, string[] errors)
        {
            ErrorType = error;
            Message = message;
            Items = errors;
        }

        [Newtonsoft.Json.JsonProperty("Error")]
        public string ErrorType { get; }

        public string Message { get; }

        [Newtonsoft.Json.JsonProperty("Errors")]
        public string[] Items { get; }
    }
}
