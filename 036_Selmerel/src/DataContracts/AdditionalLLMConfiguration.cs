namespace Selmerel.DataContracts;

/// <summary>
/// Extra settings of an LLM connection, given as "key=value" pairs separated by ';' (see
/// LLMTemplateAdditionalLLMConfiguration, which reads them).
/// </summary>
public class AdditionalLLMConfiguration : LLMTemplateAdditionalLLMConfiguration
{
}
