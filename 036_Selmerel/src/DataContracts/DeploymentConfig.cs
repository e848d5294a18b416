/*
 * Deployment configuration kinds and their common contract; three kinds carry EnumDescription
 * display names.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public enum DeploymentConfigType
    {
        [EnumDescription("REST API")] RestAPI,
        Schedule,
        [EnumDescription("Data Models")] DataModels,
        [EnumDescription("Shared Connections")]
        SharedConnections,
        PostgreSql,
    }

    public interface IDeploymentConfig
    {
        /// <summary>
        /// The kind is read-only here, while Active can be set.
        /// </summary>
        DeploymentConfigType ConfigType { get; }

        bool Active { get; set; }
    }
}
