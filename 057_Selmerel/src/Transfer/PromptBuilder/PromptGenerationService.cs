/*
 * Asks each listed model to write or improve a prompt from the same instructions. One request per
 * model id goes through the injected LLM service, and the trimmed replies are collected as results
 * tagged with that model id. Models are called one at a time, and any that throw are skipped, so
 * the returned list can be shorter than the id list.
 */
namespace Selmerel.Transfer.PromptBuilder;

public class PromptGenerationService : IPromptGenerationService
{
    private ILlmService _llmService;
    public PromptGenerationService(ILlmService llmService)
    {
       _llmService = llmService;
    }

    public async Task<List<GeneratePromptResult>> GeneratePromptsAsync(GeneratePromptRequest request)
    {
        var results = new List<GeneratePromptResult>();

        // Each model gets an identical prompt; a result's LlmModelId is the only way to match it
        // back, since failed models leave no entry.
        foreach (var llmId in request.LlmModelIds)
        {
            try
            {
                // Prepare prompt for prompt generation
                var generationPrompt = BuildGenerationPrompt(request.Instructions, request.ExistingPrompt);

                // Send prompt to LLM
                var llmRequest = new LlmRequest
                {
                    Prompt = generationPrompt,
                    LlmModelId = llmId
                };

                // Unlike evaluation, no override parameters are passed here, so OverrideParameters
                // stays null.
                var llmResponse = await _llmService.SendPromptAsync(llmRequest);

                // Parse the generated prompt
                var generatedPrompt = ExtractGeneratedPrompt(llmResponse.Content);

                var result = new GeneratePromptResult
                {
                    Id = Guid.NewGuid(),
                    LlmModelId = llmId,
                    GeneratedPrompt = generatedPrompt,
                    ElapsedTime = llmResponse.ElapsedTime,
                    CreatedAt = DateTime.UtcNow
                };

                results.Add(result);
            }
            catch (Exception)
            {
                // Continue with other LLMs even if one fails
                continue;
            }
        }

        return results;
    }

    private string BuildGenerationPrompt(string instructions, string? existingPrompt)
    {
        var prompt = "You are an expert at creating effective prompts for language models.\n\n";
        
        // A null or empty existing prompt switches to writing a new prompt from the instructions
        // alone.
        if (!string.IsNullOrEmpty(existingPrompt))
        {
            prompt += $"Here is an existing prompt that needs improvement:\n\n\"{existingPrompt}\"\n\n";
            prompt += $"Instructions for improvement: {instructions}\n\n";
            prompt += "Please provide an improved version of this prompt. Return only the new prompt text without explanations.";
        }
        else
        {
            prompt += $"Instructions: {instructions}\n\n";
            prompt += "Please create an effective prompt based on these instructions. Return only the prompt text without explanations.";
        }

        return prompt;
    }

    private string ExtractGeneratedPrompt(string llmResponse)
    {
        // Only surrounding whitespace is removed; any quotes or explanation the model adds stay in
        // the prompt.
        return llmResponse.Trim();
    }
}
