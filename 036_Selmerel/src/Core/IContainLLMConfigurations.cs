/*
 * Exposes a settable list of LLM configurations on the implementing object.
 */
namespace Selmerel.Core;

public interface IContainLLMConfigurations
{
    LlmConfigurationList LlmConfigurations { get; set; }
}
