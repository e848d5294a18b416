/*
 * Where cached prompts are kept: in memory, in a file, or in a database.
 */
namespace Selmerel.DataTransfer.AIFeatures;

public enum AiPromptCacheType
{
    InMemory,
    File,
    Database
}
