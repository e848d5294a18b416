/*
 * Grades an LLM reply by asking a second model to score it. The request becomes a grading prompt,
 * which is sent through the injected LLM service at low temperature. The reply's "Score:" and
 * "Feedback:" parts are then pulled out into an EvaluationResult tied to the request id. The batch
 * method runs this path one request at a time and drops any request that throws.
 */
using System.Text.RegularExpressions;

namespace Selmerel.Transfer.PromptBuilder;

public class EvaluationService : IEvaluationService
{
    private ILlmService _llmService;

    public EvaluationService(ILlmService llmService)
    {
        _llmService = llmService;
    }

    /// <summary>
    /// Evaluate the response to determine quality and accuracy.
    /// </summary>
    /// <param name="request">Evaluation request</param>
    /// <returns>Evaluation result</returns>
    public async Task<EvaluationResult> EvaluateResponseAsync(EvaluateRequest request)
    {
        var evaluationPrompt = BuildEvaluationPrompt(request.PromptTemplate, request.Response, 
            request.TestMessage, request.EvaluationCriteria);

        var llmRequest = new LlmRequest
        {
            Prompt = evaluationPrompt,
            LlmModelId = request.EvaluatorLlmId,
            OverrideParameters = new Dictionary<string, object>
            {
                ["temperature"] = 0.1 // Low temperature for consistent evaluation
            }
        };

        // Elapsed time in the result comes from this evaluator call, not from the reply being
        // graded.
        var evaluatorResponse = await _llmService.SendPromptAsync(llmRequest);
        
        // Parse the evaluation response
        var (score, feedback) = ParseEvaluationResponse(evaluatorResponse.Content);

        return new EvaluationResult
        {
            Id = Guid.NewGuid(),
            RequestId = request.Id,
            WeightedScore = score,
            Feedback = feedback,
            ElapsedTime = evaluatorResponse.ElapsedTime,
            CreatedAt = DateTime.UtcNow
        };
    }

    /// <summary>
    /// Batch evaluate multiple responses for efficiency.
    /// </summary>
    /// <param name="requests">List of evaluation requests</param>
    /// <returns>List of evaluation results</returns>
    public async Task<List<EvaluationResult>> BatchEvaluateResponsesAsync(List<EvaluateRequest> requests)
    {
        var results = new List<EvaluationResult>();

        // Requests are awaited one after another, so results keep request order with failures left
        // out; a null list throws before any work.
        foreach (var request in requests)
        {
            try
            {
                var result = await EvaluateResponseAsync(request);
                results.Add(result);
            }
            catch (Exception)
            {
                // Continue with other evaluations even if one fails; each result carries its
                // request's id, so a failed request is the one with no result
                continue;
            }
        }

        return results;
    }

    private string BuildEvaluationPrompt(string promptTemplate, string response, string? testMessage, string? criteria)
    {
        // A null test message leaves the {{test_message}} placeholder in place, while an empty one
        // removes it.
        var prompt = testMessage != null ? promptTemplate.Replace("{{test_message}}", testMessage) : promptTemplate;
        
        var evaluationPrompt = "You are an expert at evaluating the quality of language model responses.\n\n";
        evaluationPrompt += $"Original prompt: \"{prompt}\"\n\n";
        evaluationPrompt += $"Response to evaluate: \"{response}\"\n\n";
        
        // Null and empty criteria both fall back to the generic relevance, accuracy, completeness
        // and helpfulness line below.
        if (!string.IsNullOrEmpty(criteria))
        {
            evaluationPrompt += $"Evaluation criteria: {criteria}\n\n";
        }
        else
        {
            evaluationPrompt += "Evaluate the response based on relevance, accuracy, completeness, and helpfulness.\n\n";
        }

        // These format lines define what ParseEvaluationResponse looks for, so changing the labels
        // here means changing its patterns too.
        evaluationPrompt += "Provide your evaluation in the following format:\n";
        evaluationPrompt += "Score: [a number between 0 and 100]\n";
        evaluationPrompt += "Feedback: [detailed explanation of the evaluation]";

        return evaluationPrompt;
    }

    private (double score, string feedback) ParseEvaluationResponse(string response)
    {
        // Look for score pattern
        var scoreMatch = Regex.Match(response, @"Score:\s*(\d+)");
        // Score stays 0 when no "Score:" followed by digits is found, so a missing score reads the
        // same as a real zero.
        var score = 0.0;
        
        // Only the leading digits are taken and the value is not clamped: "Score: 87.5" gives 87
        // and "Score: 150" gives 150.
        if (scoreMatch.Success && double.TryParse(scoreMatch.Groups[1].Value, out var parsedScore))
        {
            score = parsedScore;
        }

        // Look for feedback pattern
        var feedbackMatch = Regex.Match(response, @"Feedback:\s*(.+)", RegexOptions.Singleline);
        // Singleline lets the capture run across newlines, so feedback is everything after the
        // first "Feedback:" to the end of the reply, trimmed.
        var feedback = feedbackMatch.Success ? feedbackMatch.Groups[1].Value.Trim() : "No structured feedback found in evaluation response.";

        return (score, feedback);
    }
}
