using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// A deployment holds four archive and config paths. The string properties are the persisted
    /// form and pass through to the FilePath objects that are not persisted.
    /// </summary>
    [Serializable]
    [PersistableTable(TableName = "Deployment")]
    [TableBasedMessage("DeploymentErrorMessage")]
    public class Deployment : PersistableTableBase, IHasFilePaths, INamed
    {
        public string LorlaviaArchive { get; set; }

        public string UserArchiveFilePath
        {
            get => UserArchiveFilePathResolved.UncPath;
            // Assigning a path also resolves its UNC form; reading returns the resolved UNC path,
            // not necessarily the text that was assigned.
            set => UserArchiveFilePathResolved.SetPath(value);
        }

        public string ClusterArchiveFilePath
        {
            get => ClusterArchiveFilePathResolved.UncPath;
            set => ClusterArchiveFilePathResolved.SetPath(value);
        }

        public string UserConfigFilePath
        {
            get => UserConfigFilePathResolved.UncPath;
            set => UserConfigFilePathResolved.SetPath(value);
        }

        public string ClusterConfigFilePath
        {
            get => ClusterConfigFilePathResolved.UncPath;
            set => ClusterConfigFilePathResolved.SetPath(value);
        }

        /// <summary>
        /// The resolved FilePath objects have initializers, so the string accessors never meet a
        /// null FilePath unless one is assigned.
        /// </summary>
        [PersistableColumnIgnore]
        public FilePath UserArchiveFilePathResolved { get; set; } = new FilePath();

        [PersistableColumnIgnore]
        public FilePath ClusterArchiveFilePathResolved { get; set; } = new FilePath();

        [PersistableColumnIgnore]
        public FilePath UserConfigFilePathResolved { get; set; } = new FilePath();

        [PersistableColumnIgnore]
        public FilePath ClusterConfigFilePathResolved { get; set; } = new FilePath();

        [PersistableColumnIgnore]
        public string CurrentServerUriResolved { get; set; }

        public bool EncryptFiles { get; set; }

        public string Comment { get; set; }

        public string ServerName { get; set; }

        public long TraceSessionId { get; set; }

        /// <summary>
        /// Indicates whether this deployment is created for internal usage, e.g, Plot Deployments.
        /// This indicates that such deployments are not manageable from deployments page in Web Portal.
        /// </summary>
        public bool IsInternal { get; set; }

        [PersistableColumnIgnore]
        public DeploymentOptions Options { get; set; } = new DeploymentOptions();

        public IEnumerable<FilePath> FilePaths =>
        [
            UserArchiveFilePathResolved,
            ClusterArchiveFilePathResolved,
            UserConfigFilePathResolved,
            ClusterConfigFilePathResolved
        ];

        /// <summary>
        /// The file type of the deployed archive, from its extension; None when no archive is set.
        /// </summary>
        [PersistableColumnIgnore]
        [JsonIgnore]
        public FileType FileType => string.IsNullOrEmpty(UserArchiveFilePath) ? FileType.None : UserArchiveFilePath.GetFileType();
    }

    public static class DeploymentExtensionMethod
    {
        /// <summary>
        /// A null deployment cannot be removed, and neither can an internal one.
        /// </summary>
        public static bool CanRemove(this Deployment deployment)
        {
            return deployment != null && !deployment.IsInternal;
        }

        public static bool IsPlotDeployment(this Deployment deployment)
        {
            // Plot deployments are recognized only by this exact, case-sensitive name.
            return deployment.Name == "PublishingDashboardGraphs";
        }

        /// <summary>
        /// Compares only the cluster archive paths, ignoring case, so "A.zip" and "a.zip" count as
        /// the same archive.
        /// </summary>
        public static bool ArchiveIsSame(this Deployment deployment, Deployment changedDeployment)
        {
            return string.Equals(deployment.ClusterArchiveFilePath, changedDeployment.ClusterArchiveFilePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
