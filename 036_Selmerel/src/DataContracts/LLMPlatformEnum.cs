/*
 * The LLM platforms that can be targeted, with Custom covering any others.
 */
namespace Selmerel.DataContracts;

public enum LLMPlatformEnum
{
    OpenAi,
    SageMaker,
    ClaudeSonnet,
    Custom
}
