/*
 * Asynchronous LLM access: list available models, fetch one by Guid, and send a request for a
 * response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.PromptBuilder;

public interface ILlmService
{

    Task<List<LlmModel>> GetAvailableModelsAsync();
    Task<LlmModel> GetModelByIdAsync(Guid id);
    Task<LlmResponse> SendPromptAsync(LlmRequest request);
}
