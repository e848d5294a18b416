/*
 * Describes which fields each of the four prompter formats uses, in two shapes. GetPrompterMapping
 * gives capitalized field names per prompter. GetPrompterFieldMapping gives one prompter's fields
 * as lowercase keys with empty values for the caller to fill. The two methods list the same fields
 * separately, so adding or changing a prompter means editing both.
 */
namespace Selmerel.DataContracts;

public class PrompterFieldsMapping : IPrompterFieldsMapping
{
    /// <summary>
    /// Builds a new dictionary on each call, so a caller may change the returned lists without
    /// affecting later calls.
    /// </summary>
    public Dictionary<LLMPrompter, List<string>> GetPrompterMapping()
    {
        return new Dictionary<LLMPrompter, List<string>>
        {
            { LLMPrompter.alpaca, new List<string> { "Input", "Output", "Instruction" } },
            { LLMPrompter.jeopardy, new List<string> { "Question", "Category", "Answer" } },
            { LLMPrompter.contextual, new List<string> { "Question", "Context", "Answer" } },
            { LLMPrompter.instruction, new List<string>() { "Instruction", "Context", "Response" } }
        };
    }

    /// <summary>
    /// For example, jeopardy yields {"question": "", "category": "", "answer": ""}. Keys are
    /// lowercased so lookups can match lowercase column names.
    /// </summary>
    public Dictionary<string, string> GetPrompterFieldMapping(LLMPrompter prompter)
    {
        var prompterToCsvMappings = new Dictionary<string, string>();
        switch (prompter)
        {
            case LLMPrompter.alpaca:
                prompterToCsvMappings["Input".ToLower()] = string.Empty;
                prompterToCsvMappings["Output".ToLower()] = string.Empty;
                prompterToCsvMappings["Instruction".ToLower()] = string.Empty;
                break;
            case LLMPrompter.jeopardy:
                prompterToCsvMappings["Question".ToLower()] = string.Empty;
                prompterToCsvMappings["Category".ToLower()] = string.Empty;
                prompterToCsvMappings["Answer".ToLower()] = string.Empty;
                break;
            case LLMPrompter.contextual:
                prompterToCsvMappings["Question".ToLower()] = string.Empty;
                prompterToCsvMappings["Context".ToLower()] = string.Empty;
                prompterToCsvMappings["Answer".ToLower()] = string.Empty;
                break;
            case LLMPrompter.instruction:
                prompterToCsvMappings["Instruction".ToLower()] = string.Empty;
                prompterToCsvMappings["Context".ToLower()] = string.Empty;
                prompterToCsvMappings["Response".ToLower()] = string.Empty;
                break;
            // Any enum value without a case, including a member added later, throws
            // ArgumentException instead of returning an empty mapping.
            default:
                throw new ArgumentException($"Unknown prompter: {prompter}");
        }

        return prompterToCsvMappings;   
    }
}
