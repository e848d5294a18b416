/*
 * Returns LlmConfigInfo for an LLM by name or by custom name, or through one getter for each fixed
 * role, such as thinking, coding or OCR.
 */
namespace Selmerel.Transfer.AiAgent;

public interface ILlmConfigHelper
{
    LlmConfigInfo GetLlmInfo(string llmName);
    LlmConfigInfo GetThinkingLlmInfo();
    LlmConfigInfo GetCompletionLlmInfo();
    LlmConfigInfo GetClassificationLlmInfo();
    LlmConfigInfo GetGenerationLlmInfo();
    LlmConfigInfo GetSummarizationLlmInfo();
    LlmConfigInfo GetOcrLlmInfo();
    LlmConfigInfo GetCodingLlmInfo();
    LlmConfigInfo GetCustomLlmInfo(string customLlmName);
}
