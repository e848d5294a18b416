/*
 * Maps each prompter style to field lists and to a string-to-string field mapping.
 */
namespace Selmerel.DataContracts;

public interface IPrompterFieldsMapping
{
    Dictionary<LLMPrompter, List<string>> GetPrompterMapping();
    Dictionary<string, string> GetPrompterFieldMapping(LLMPrompter prompter);
}
