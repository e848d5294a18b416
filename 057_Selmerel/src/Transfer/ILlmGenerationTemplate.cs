/*
 * Named template for LLM generation: prompts, input and output record layouts, cardinality type
 * and AI provider name, all settable.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface ILlmGenerationTemplate : INamed
{
    PromptList Prompts { get; set; }
    RecordLayout InputLayout { get; set; }
    RecordLayout OutputLayout { get; set; }
    LlmGeneratorCardinalityType CardinalityType { get; set; }
    string AiProvider { get; set; }
}
