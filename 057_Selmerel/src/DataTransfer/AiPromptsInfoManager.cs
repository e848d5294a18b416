/*
 * Stores AI prompts through AIPromptsPersister, encrypting the prompt XML before every add or
 * update and decrypting it on a lookup by name. A name with no stored record falls back to the
 * AiPrompts resources. AddDefaultAiPrompts seeds the store through AddAiPrompt, so seeded prompts
 * are encrypted too. GetAllAiPrompts passes records through without decryption.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class AiPromptsInfoManager
{
    private readonly AIPromptsPersister _aiPromptsPersister;

    public AiPromptsInfoManager(ICreatesConnection host)
    {
        _aiPromptsPersister = new AIPromptsPersister(host);
    }

    public void AddAiPrompt(AIPromptInfo aiPrompt)
    {
        // The caller's object is changed in place, so after this call aiPrompt holds the encrypted
        // text.
        aiPrompt.PromptXmlInfo = AIPromptInfo.EncryptPrompt(aiPrompt.PromptXmlInfo);
        _aiPromptsPersister.AddAiPrompt(aiPrompt);
    }

    public AIPromptInfo? GetPromptByName(string promptName)
    {
        var prompt = _aiPromptsPersister.GetPromptByName(promptName);

        if (prompt is not null)
        {
            prompt.PromptXmlInfo = AIPromptInfo.DecryptPrompt(prompt.PromptXmlInfo);
            return prompt;
        };

        // Nothing is stored under this name, so the resource entry is returned, which may be null.
        return AIPromptInfo.GetAiPromptFromResx(promptName);
    }

    public void UpdateAiPrompt(AIPromptInfo aiPrompt)
    {
        var prompt = _aiPromptsPersister.GetPromptByName(aiPrompt.PromptName);

        // Unknown names are ignored silently rather than added.
        if (prompt is null) return;

        // Only the prompt text comes from the argument, and the other fields of the stored record
        // are kept.
        prompt.PromptXmlInfo = AIPromptInfo.EncryptPrompt(aiPrompt.PromptXmlInfo);

        _aiPromptsPersister.UpdateAiPrompt(prompt);
    }

    public List<AIPromptInfo> GetAllAiPrompts()
    {
        return _aiPromptsPersister.GetAllAiPrompts();
    }

    /// <summary>
    /// Adds every prompt of the AiPrompts resources (string entries only) to the repository.
    /// </summary>
    public void AddDefaultAiPrompts()
    {
        var resourceSet = AIPromptInfo.GetAIPromptInfoResourceSet();
        if (resourceSet == null) return;

        foreach (System.Collections.DictionaryEntry entry in resourceSet)
        {
            // Resource entries whose values are not strings are skipped.
            if (entry.Value is string promptXml)
                AddAiPrompt(new AIPromptInfo(entry.Key.ToString(), promptXml));
        }
    }
}
