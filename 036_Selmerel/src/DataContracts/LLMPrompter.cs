/*
 * Lowercase prompter styles, used as dictionary keys by IPrompterFieldsMapping.
 */
namespace Selmerel.DataContracts;

public enum LLMPrompter
{
    jeopardy,
    alpaca,
    contextual,
    instruction,
    chat
}
