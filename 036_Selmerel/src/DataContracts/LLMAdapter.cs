/*
 * Lowercase adapter kinds available for LLM fine-tuning.
 */
namespace Selmerel.DataContracts;

public enum LLMAdapter
{
    lora,
    qlora,
}
