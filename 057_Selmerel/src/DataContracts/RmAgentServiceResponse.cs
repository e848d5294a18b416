/*
 * Uniform result object for agent service calls. Success builds a response with IsSuccess true and
 * an optional message and data; Error sets IsSuccess false and records an error type with the
 * message. Neither factory sets Suggestion, so it stays null unless assigned.
 */
namespace Selmerel.DataContracts;

public class RmAgentServiceResponse
{
    public RmAgentServiceResponse()
    {
        
    }
    
    public static RmAgentServiceResponse Success(string message = null, object data = null)
    {
        return new RmAgentServiceResponse
        {
            IsSuccess = true,
            Message = message,
            Data = data
        };
    }

    public static RmAgentServiceResponse Error(string errorType, string message, object data = null)
    {
        return new RmAgentServiceResponse
        {
            IsSuccess = false,
            ErrorType = errorType,
            Message = message,
            Data = data
        };
    }
    
    public bool IsSuccess { get; set; }
    public string Message { get; set; }
    public string ErrorType { get; set; }
    public string Suggestion { get; set; }
    public object Data { get; set; }
}
