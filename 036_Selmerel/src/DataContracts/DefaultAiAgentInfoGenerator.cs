/*
 * Builds a DefaultAgentInfo from an agent file on disk. The file name without its extension
 * becomes the agent name, and the file's type picks the agent kind. A resource path is resolved
 * against the project path, and the file's XML is loaded. The object initializer evaluates
 * GetAgentType before the XML load, so an unsupported file type throws before the file is read.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public static class DefaultAiAgentInfoGenerator
{
    public static DefaultAgentInfo Generate(string filePath, string projectPath)
    {
        var fileName = FilePath.GetFileNameWithoutExtension(filePath);

        var agent = new DefaultAgentInfo
        {
            AgentName = fileName,
            AgentType = GetAgentType(filePath),
            AgentResourcePath = GetValidArtifactNamespace(filePath,projectPath),
            XmlFileData = XmlConverter.LoadXmlFromFile(filePath)
        };

        return agent;
    }

    public static string GetValidArtifactNamespace(string filePath, string projectPath)
    {
        // Two handlers are created: the first resolves the namespace for the file within the
        // project, and the second joins the bare file name onto that namespace to form the
        // returned artifact path.
        var agentResourcePath = new ResourceCatalogPathHandler(null).GetValidArtifactNamespace(filePath,projectPath);
        var validAgentPath = new ResourceCatalogPathHandler(null).GetArtifactPath(FilePath.GetFileName(filePath), agentResourcePath);
        return validAgentPath;
    }

    public static DefaultAgentType GetAgentType(string filePath)
    {
        // Only Aif and Agnt files map to an agent type; every other file type throws
        // NotSupportedException.
        var fileType = filePath.GetFileType();

        // Map file types to agent types
        return fileType switch
        {
            FileType.Aif => DefaultAgentType.AiFlow,
            FileType.Agnt => DefaultAgentType.AiTemplate,
            _ => throw new NotSupportedException($"Unsupported file type: {fileType}")
        };
    }
}
