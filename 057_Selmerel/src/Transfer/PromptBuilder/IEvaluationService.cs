using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.PromptBuilder;

public interface IEvaluationService
{
    Task<EvaluationResult> EvaluateResponseAsync(EvaluateRequest request);

    /// <summary>
    /// Evaluates multiple responses in a single batch request if enough metrics are provided 
    /// </summary>
    Task<List<EvaluationResult>> BatchEvaluateResponsesAsync(List<EvaluateRequest> requests);
}
