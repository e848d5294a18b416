/*
 * Outcome of a state-set request: a success flag, optional details and an error type, built only
 * through the two factory methods.
 */
namespace Selmerel.Transfer
{
    public class McpSetStateResponse
    {
        public bool IsSuccess { get; set; }

        public object Details { get; set; }

        /// <summary>
        /// Settable only by the factories; a success response keeps the enum's default value.
        /// </summary>
        public McpStateErrorType ErrorType { get; private set; }

        public static McpSetStateResponse CreateSuccess(object details = default)
        {
            return new()
            {
                IsSuccess = true,
                Details = details,
            };
        }
        
        /// <summary>
        /// Unless another value is given, a failure is reported as a Properties error.
        /// </summary>
        public static McpSetStateResponse CreateFailure(object details = default, McpStateErrorType errorType = McpStateErrorType.Properties)
        {
            return new()
            {
                IsSuccess = false,
                Details = details,
                ErrorType = errorType,
            };
        }
    }
}
