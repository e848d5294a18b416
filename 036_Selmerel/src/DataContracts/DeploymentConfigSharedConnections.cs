/*
 * Deployment configuration listing shared connections, each identified by its SactFilePath path.
 * New entries are created as ServerSharedCloudConnectionInfo, with a path relative to the current
 * project and an authorization flag. CreateDisplayObject maps each entry to a
 * SharedConnectionDisplayObject. VerificationModified forwards verification results to
 * VerificationStatusChanged subscribers.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigSharedConnections : DeploymentConfigBase
    {
        public List<ServerSharedConnectionInfo> ConnectionInfos { get; set; } = new List<ServerSharedConnectionInfo>();
        public override DeploymentConfigType ConfigType => DeploymentConfigType.SharedConnections;
        /// <summary>
        /// This is a separate delegate type from the one nested in DeploymentConfigRestApi, though
        /// both have the same signature.
        /// </summary>
        public delegate void VerificationChanged(string filePath, DepVerificationStatus status);
        public event VerificationChanged VerificationStatusChanged;

        public bool ConnectionExists(string path)
        {
            // Compares the stored absolute path, not the relative one, with an exact,
            // case-sensitive match.
            return ConnectionInfos.Any(c => c.SactFilePath.Path == path);
        }

        public bool AddConnectionInfo(string path, bool isAuthorizationApplied)
        {
            // Rejects duplicates with false, so the list normally holds one entry per path.
            if (ConnectionExists(path))
            {
                return false;
            }

            ConnectionInfos.Add(new ServerSharedCloudConnectionInfo
            {
                SactFilePath = new FilePath
                {
                    Path = path,
                    RelativePath = FilePath.GetRelativePath(path, JaldaLinContext.ProjectController?.CurrentProjectPath),
                },
                IsAuthorizationApplied = isAuthorizationApplied
            });

            return true;
        }

        public void RemoveConnectionInfo(string path)
        {
            // Unlike the other removal methods, this removes only the first matching entry. The
            // guard makes an absent path a no-op.
            if (!ConnectionExists(path))
            {
                return;
            }

            var removeConnection = ConnectionInfos.FirstOrDefault(c => c.SactFilePath.Path == path);
            ConnectionInfos.Remove(removeConnection);
        }

        public void VerificationModified(string filePath, DepVerificationStatus status)
        {
            VerificationStatusChanged?.Invoke(filePath, status);
        }

        public override DeploymentConfigDisplayObjectBase CreateDisplayObject()
        {
            // The display object's prefix stays unset. SactPath shares each connection's FilePath
            // object rather than copying it.
            var displayObj = new DeploymentConfigSharedConnectionDisplayObject { DeploymentId = DeploymentId, Name = Name };

            this.ConnectionInfos.ForEach(connectionInfo =>
            {
                displayObj.SharedConnectionDetails.Add(
                    new SharedConnectionDisplayObject
                    {
                        SharedConnectionName = connectionInfo.Name,
                        SactPath = connectionInfo.SactFilePath,
                        ServerSharedConnectionType = connectionInfo.ServerSharedConnectionType,
                        IsAuthorizationApplied = connectionInfo.IsAuthorizationApplied,
                        IsActive = connectionInfo.IsActive,
                        DeploymentId = connectionInfo.DeploymentId
                    });
            });
            return displayObj;
        }
    }
}
