namespace Selmerel.Core
{
    /// <summary>
    /// Transfer shape of a catalog artifact, including the audit columns the persistence layer
    /// fills in.
    /// </summary>
    public class ResourceCatalogArtifactDTO
    {
        public ResourceCatalogArtifactDTO()
        {
            IsActive = true;
        }

        /// <summary>
        /// Copies fields from the stored artifact. The glossaryList parameter is not used here, and
        /// Status is left unset.
        /// </summary>
        public ResourceCatalogArtifactDTO(ResourceCatalogArtifact resourceCatalogArtifact,
            List<ResourceCatalogWithGlossary> glossaryList)
        {
            IsActive = true;
            Id = resourceCatalogArtifact.Id;
            Name = resourceCatalogArtifact.Name;
            ArtifactPath = resourceCatalogArtifact.ArtifactPath;
            ArtifactType = resourceCatalogArtifact.ArtifactType;
            DeploymentId = resourceCatalogArtifact.DeploymentId;
            Description = resourceCatalogArtifact.Description;
            FilePath = resourceCatalogArtifact.FilePath;
            CreatedBy = resourceCatalogArtifact.CreatedBy;
            CreateDtTm = resourceCatalogArtifact.CreateDtTm;
            UpdatedBy = resourceCatalogArtifact.UpdatedBy;
            UpdateDtTm = resourceCatalogArtifact.UpdateDtTm;
            DataQualityEnabled = resourceCatalogArtifact.DataQualityEnabled;
            AlternateKey = resourceCatalogArtifact.AlternateKey;
            DataProfileFlowPath = resourceCatalogArtifact.DataProfileFlowPath;
            DataProfilePath = resourceCatalogArtifact.DataProfilePath;
            DataProfileLastRun = resourceCatalogArtifact.DataProfileLastRun;
            DataProfileJobName = resourceCatalogArtifact.DataProfileJobName;
            SizeInBytes = resourceCatalogArtifact.SizeInBytes;
            BusinessTitle = resourceCatalogArtifact.BusinessTitle;
        }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        /// <summary>
        /// Username of the creator of this entry.
        /// Cannot be set (this is automatically performed by the persistence framework by virtue of this being a CreatedBy column).
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
        public string CreatedBy { get; set; }
        
        /// <summary>
        /// Username of the updater of this entry.
        /// Cannot be set (this is automatically performed by the persistence framework by virtue of this being a UpdatedBy column).
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
        public string UpdatedBy { get; set; }

        /// <summary>
        /// Date of creation.
        /// Cannot be set (this is automatically performed by the persistence framework by virtue of this being a CreatedDtTm column).
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        /// <summary>
        /// Date of the last update.
        /// Cannot be set (this is automatically performed by the persistence framework by virtue of this being a UpdateDtTm column).
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public virtual DateTime UpdateDtTm { get; set; }

        /// <summary>
        /// Has no column attribute, so it is only set by callers and is not copied by either
        /// constructor.
        /// </summary>
        public string Status { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// The name of the folder containing this artifact at the tip of <see cref="ArtifactPath"/>
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Name { get; set; }

        /// <summary>
        /// The ID of the artifact to which this item belongs following the structure:
        /// [projecturi].[artifacttype].[.\relative\path]
        /// For example, for the situation where "MyFolder/MyEndpoint" is a dataflow, its artifact path would be "/dataflow/MyFolder/MyEndpoint
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string ArtifactPath { get; set; }

        /// <summary>
        /// Artifact type - source, destination, dataflow/workflow/etc
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public CatalogArtifactType ArtifactType { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public long DeploymentId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Description { get; set; }

        [PersistableColumn(ColumnFlags =
            PersistableColumnFlags.NotNull | PersistableColumnFlags.Xml)]
        public FilePath FilePath { get; set; }

        public bool DataQualityEnabled { get; set; }

        [PersistableColumn]
        public string AlternateKey { get; set; }

        [PersistableColumn]
        public string DataProfileFlowPath { get; set; }

        [PersistableColumn]
        public string DataProfilePath { get; set; }

        [PersistableColumn]
        public DateTime DataProfileLastRun { get; set; }

        [PersistableColumn]
        public string DataProfileJobName { get; set; }

        [PersistableColumn]
        public long SizeInBytes { get; set; }
        
        [PersistableColumn]
        public string BusinessTitle { get; set; }
    }

    /// <summary>
    /// The DTO plus its glossary entries. This is the element type of ResourceCatalogArtifactList.
    /// </summary>
    public class ResourceCatalogArtifactWithGlossary : ResourceCatalogArtifactDTO
    {
        public ResourceCatalogArtifactWithGlossary()
        {
            IsActive = true;
        }

        /// <summary>
        /// Copies from a DTO rather than the table row, and also assigns the glossary list. The
        /// list reference is stored as given, not copied.
        /// </summary>
        public ResourceCatalogArtifactWithGlossary(ResourceCatalogArtifactDTO resourceCatalogArtifact,
            List<ResourceCatalogWithGlossary> glossaryList)
        {
            IsActive = true;
            Id = resourceCatalogArtifact.Id;
            Name = resourceCatalogArtifact.Name;
            ArtifactPath = resourceCatalogArtifact.ArtifactPath;
            ArtifactType = resourceCatalogArtifact.ArtifactType;
            DeploymentId = resourceCatalogArtifact.DeploymentId;
            Description = resourceCatalogArtifact.Description;
            FilePath = resourceCatalogArtifact.FilePath;
            CreatedBy = resourceCatalogArtifact.CreatedBy;
            CreateDtTm = resourceCatalogArtifact.CreateDtTm;
            UpdatedBy = resourceCatalogArtifact.UpdatedBy;
            UpdateDtTm = resourceCatalogArtifact.UpdateDtTm;
            DataQualityEnabled = resourceCatalogArtifact.DataQualityEnabled;
            AlternateKey = resourceCatalogArtifact.AlternateKey;
            DataProfileFlowPath = resourceCatalogArtifact.DataProfileFlowPath;
            DataProfilePath = resourceCatalogArtifact.DataProfilePath;
            DataProfileLastRun = resourceCatalogArtifact.DataProfileLastRun;
            DataProfileJobName = resourceCatalogArtifact.DataProfileJobName;
            SizeInBytes = resourceCatalogArtifact.SizeInBytes;
            GlossaryList = glossaryList;
            BusinessTitle = resourceCatalogArtifact.BusinessTitle;
        }

        [PersistableColumn]
        public List<ResourceCatalogWithGlossary> GlossaryList { get; set; }
    }
}
