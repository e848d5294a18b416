/*
 * Loads LLM settings by fetching one XML template file through GitHubFileService, using the fixed
 * RepoPath and FileName, and deserializing it into LLMSettings with XmlSerializer. The fetch
 * finishes before the XML is parsed.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using LLMSettings = Selmerel.DataContracts.LLMSettings;

namespace Selmerel.Transfer;

public class LLMConfigurationLoader
{
    private const string RepoPath = "Transformation/Selmerel.CommandCenter/ApplicationModules/Selmerel.LLM/Templates/";
    private const string FileName = "LLMInference.template";
    public static async Task<LLMSettings> LoadAsync(string templateName)
    {
        var gitHubService = new global::GitHubFileService(RepoPath, FileName);
        var xmlContent = await gitHubService.FetchFileContentAsync();
        
        return DeserializeXml<LLMSettings>(xmlContent);
    }
    
    private static T DeserializeXml<T>(string xmlContent)
    {
        // Empty or whitespace content throws ArgumentException before the serializer runs.
        // Malformed XML throws from Deserialize instead, which XmlSerializer reports as
        // InvalidOperationException.
        if (string.IsNullOrWhiteSpace(xmlContent))
            throw new ArgumentException("XML content is empty or null.");

        var serializer = new XmlSerializer(typeof(T));

        using var stringReader = new StringReader(xmlContent);
        return (T)serializer.Deserialize(stringReader);
    }
}
