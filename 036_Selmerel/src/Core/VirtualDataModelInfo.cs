/*
 * Persistable record for a deployed data model: its name, cache database settings, server and
 * trace session, its archive and config files, and the users allowed to use it. Helper methods
 * place those files in a cluster directory by joining the directory with a file name. Verify
 * requires a model name, and the user list is kept in AllowUsers as an XML-serialized string
 * array.
 */
using System.Runtime.Serialization;
using System.Text.Json;
using System.Xml.Serialization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable( "VirtualDataModelInfo" )]
    public class VirtualDataModelInfo : PersistableTableBase, IHasFilePaths, INamed, IPersistableCacheItem
    {
        private IArchive _archive;
        public string ViewName { get; set; }

        [DataMember]
        public string VirtualDataModelName { get; set; }

        [DataMember]
        public bool PauseCaching { get; set; }

        [DataMember]
        [PersistableColumn( ColumnFlags = PersistableColumnFlags.Xml )]
        public DatabaseInfo CacheDbInfo { get; set; }

        [PersistableColumnIgnore]
        public string CacheDataflowsDirectory { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public long TraceSessionId { get; set; }
        
        [XmlIgnore]
        [PersistableColumnIgnore]
        public long DeploymentConfigId { get; set; }

        [XmlIgnore]
        [PersistableColumnIgnore]
        public ICreatesConnection Host { get; set; }

        /// <summary>
        /// The extension test is case-insensitive through ToUpper: sales.vmdl counts, while
        /// sales.vmdl.bak and a null name do not.
        /// </summary>
        [PersistableColumnIgnore]
        public bool IsVirtualModel => VirtualDataModelName != null && System.IO.Path.GetExtension( VirtualDataModelName )?.ToUpper() == ".VMDL";

        /// <summary>
        /// Initialized so a new instance has a non-null archive path.
        /// </summary>
        [DataMember( )]
        [PersistableColumn( ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.Xml )]
        public FilePath ArchiveFilePath { get; set; } = new FilePath( );

        [DataMember]
        [PersistableColumn( ColumnFlags = PersistableColumnFlags.Xml )]
        public FilePath ConfigFilePath { get; set; } = new FilePath( );

        [XmlIgnore]
        [PersistableColumnIgnore]
        [JsonIgnore]
        public IArchive Archive { get => _archive; set => _archive = value; }
        
        public string AllowUsers { get; set; }

        /// <summary>
        /// Yields the config path first, then the archive path, as a new array on each read.
        /// </summary>
        public IEnumerable<FilePath> FilePaths
        {
            get { return new[] { ConfigFilePath, ArchiveFilePath }; }
        }

        /// <summary>
        /// Keeps every message from the base verification and appends one more when
        /// VirtualDataModelName is blank.
        /// </summary>
        public override VerificationMessageList Verify()
        {
            var messages = base.Verify();

            if (string.IsNullOrWhiteSpace(VirtualDataModelName))
            {
                messages.Add(new VerificationMessage(Messages.TheDataModelShouldBeAddedToTheProjectBeforeDeploying.Text));
            }
            return messages;
        }

        public FilePath GetDeployedArchiveFilePath()
        {
            return null;
        }

        /// <summary>
        /// The .car extension is always appended, so carFileName should omit it: directory deploy
        /// with carFileName m gives deploy, the separator, then m.car, while m.car would give
        /// m.car.car. An empty or null carFileName falls back to Name.
        /// </summary>
        public FilePath GetDeployedArchiveFilePathFromClient(string clusterDirectory, string carFileName)
        {
            if (!string.IsNullOrEmpty(carFileName))
            {
                return new FilePath( $"{clusterDirectory}{FilePath.DirectorySeparatorChar}{carFileName}" + ".car", true );
            }
            return new FilePath($"{clusterDirectory}{FilePath.DirectorySeparatorChar}{Name}" + ".car", true);
        }

        /// <summary>
        /// Uses the same layout as the archive path, always built from Name with .cfg.
        /// </summary>
        public FilePath GetDeployedConfigFilePathFromClient(string clusterDirectory)
        {
            return new FilePath($"{clusterDirectory}{FilePath.DirectorySeparatorChar}{Name}" + ".cfg", true);
        }

        /// <summary>
        /// Keeps only the file name of the current ArchiveFilePath and places it under the
        /// cluster's deployment directory.
        /// </summary>
        public FilePath GetArchiveFilePathForModel(ClusterSettings clusterSettings)
        {
            return new FilePath($"{clusterSettings.DeploymentDirectory.UncPath}{FilePath.DirectorySeparatorChar}{FilePath.GetFileName(ArchiveFilePath.UncPath)}", true);
        }

        public FilePath GetConfigFilePathForModel(ClusterSettings clusterSettings)
        {
            return new FilePath($"{clusterSettings.DeploymentDirectory.UncPath}{FilePath.DirectorySeparatorChar}{FilePath.GetFileName(ConfigFilePath.UncPath)}", true);
        }

        /// <summary>
        /// AllowUsers holds the XML written by SetUsers; a blank value yields an empty array
        /// without attempting deserialization.
        /// </summary>
        public string[] GetUsers()
        {
            if (string.IsNullOrWhiteSpace(AllowUsers))
            {
                return new List<string>().ToArray();
            }
            
            var xmlSerializer = new XmlSerializer(typeof(string[]));
            using (var stringReader = new StringReader(AllowUsers))
            {
                return (string[])xmlSerializer.Deserialize(stringReader)!;
            }
        }

        /// <summary>
        /// Replaces AllowUsers entirely with the XML form of users, so GetUsers returns the same
        /// names.
        /// </summary>
        public void SetUsers(string[] users)
        {
            var xmlSerializer = new XmlSerializer(typeof(string[]));
            using (var stringWriter = new StringWriter())
            {
                xmlSerializer.Serialize(stringWriter, users);
                AllowUsers = stringWriter.ToString();
            }
        }

        /// <summary>
        /// Keyed by Name, so two items with the same Name share one cache entry.
        /// </summary>
        public string CacheKey => Name;
    }
}
