/*
 * Declares MCP tools for managing deployments: list, create, update, delete, read logs and files,
 * export to and import from a file path, search deployed files by name fragment, and deploy the
 * current project or a single file. Every call answers with an McpToolResponse, and existing
 * deployments are addressed by a long id.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI;
using Selmerel.DataContracts.AI.MCP;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.MCPs.Deployment
{
    public interface IDeploymentMcpService : IMcpClientService, IMcpService
    {
        Task<McpToolResponse> GetDeployments();

        Task<McpToolResponse> CreateDeployment(string name, string archiveFilePath, string configFilePath = null, string comment = "", bool encryptFiles = false);

        /// <summary>
        /// Deployments are addressed by their numeric id. Null path, name and comment arguments
        /// are optional.
        /// </summary>
        Task<McpToolResponse> UpdateDeployment(long deploymentId, string name = null, string archiveFilePath = null, string configFilePath = null, string comment = null, bool encryptFiles = false);

        Task<McpToolResponse> DeleteDeployment(long deploymentId);

        Task<McpToolResponse> GetDeploymentLog(long deploymentId);

        Task<McpToolResponse> ExportDeployment(long deploymentId, string filePath);

        Task<McpToolResponse> ImportDeployment(string filePath);

        /// <summary>
        /// Here the config path defaults to an empty string rather than null, unlike
        /// CreateDeployment.
        /// </summary>
        Task<McpToolResponse> DeployCurrentProject(string deploymentName, string configFilePath = "", bool verifyBuild = false);

        /// <summary>
        /// By default DeployFile monitors the deployment, skips build verification and does not
        /// overwrite an existing one.
        /// </summary>
        Task<McpToolResponse> DeployFile(string deploymentName, string filePath, string configFilePath = "", bool monitorDeployment = true, bool verifyBuild = false, bool overwriteExisting = false);

        Task<McpToolResponse> GetDeploymentFiles(long deploymentId);

        Task<McpToolResponse> SearchDeployedFile(string fileNameFragment);
    }
}
