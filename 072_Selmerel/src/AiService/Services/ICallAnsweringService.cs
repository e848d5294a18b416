/*
 * Contract for answering an incoming call given its raw request body.
 */
namespace Selmerel.AiService.Services;

public interface ICallAnsweringService
{
    Task<object> AnswerIncomingAsync(string rawRequestBody, string serviceBaseUri);
}
