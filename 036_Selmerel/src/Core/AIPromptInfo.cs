/*
 * Stores named AI prompts as XML text and loads them from the string resources that sit beside the
 * AiPrompts type. GetAiPromptFromResx fetches the resource set for the current culture, picks the
 * entry whose key equals the name, and wraps key and value in a new AIPromptInfo. EncryptPrompt
 * and DecryptPrompt are static pass-throughs to Encrypt. AIPromptFilter targets the same table and
 * matches by equality.
 */
using System.Collections;
using System.Reflection;
using System.Resources;
using Selmerel.DataContracts.Server.RestApiModels.AiPrompts;
using Selmerel.Localization;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "AIPromptInfo")]
public class AIPromptInfo : PersistableTableBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string PromptName { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string PromptXmlInfo { get; set; }

    public AIPromptInfo(string promptName, string promptXmlInfo)
    {
        PromptName = promptName;
        PromptXmlInfo = promptXmlInfo;
    }

    public AIPromptInfo(){}

    public static string EncryptPrompt(string promptXmlInfo)
    {
        return Encrypt.DoEncrypt(promptXmlInfo);
    }

    public static string DecryptPrompt(string promptXmlInfo)
    {
        return Encrypt.Decrypt(promptXmlInfo);
    }
    
    public static ResourceSet GetAIPromptInfoResourceSet()
    {
        //Create the resource manager for the Selmerel.DataContracts assembly
        var resourceManager = new ResourceManager(typeof(AiPrompts).Namespace+"."+typeof(AiPrompts).Name, typeof(AiPrompts).Assembly);

        // Get the resource set for the current culture
        var resourceSet = resourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true);
        return resourceSet;
    }

    public static AIPromptInfo GetAiPromptFromResx(string name) 
    {
        // Scans every entry in order. When nothing matches, FirstOrDefault yields a default
        // DictionaryEntry whose Key and Value are both null.
        var resourceEntry = GetAIPromptInfoResourceSet().Cast<DictionaryEntry>().FirstOrDefault(entry => (string)entry.Key == name);

        // Catches both a missing name and an entry whose value is null.
        if (resourceEntry.Value == null)
        {
            throw new InvalidOperationException(Localizable.Messages.AiPromptNotFound.Text);
        }

        // Both casts expect strings, so a resource holding any other type throws
        // InvalidCastException here.
        var aiPromptInfo = new AIPromptInfo((string)resourceEntry.Key, (string)resourceEntry.Value);

        return aiPromptInfo;
    }
    
}

[PersistableTable(TableName = "AIPromptInfo")]
public class AIPromptFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string PromptName { get; set; }
    
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string PromptText { get; set; }
}
