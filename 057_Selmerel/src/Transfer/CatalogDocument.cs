/*
 * Holds the catalog metadata for an artifact: namespace, version, description, file type and
 * publish flags. It is read from and written to XML through its persister.
 * LoadAssociatedCatalogFile maps an artifact path to its companion catalog path, loads that file
 * if it exists and otherwise returns a fresh default document. Saving runs the catalog-info
 * verifier first, so a document with errors is rejected instead of written.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Packaging;
using Selmerel.Persistence;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class CatalogDocument : ObservedDocument, ILicensedObject, ICatalogInfo
    {
        #region Constructor

        /// <summary>
        /// String members start empty rather than null, PublishToCatalog starts as an empty list,
        /// and ProductVersion is stamped with the running product version.
        /// </summary>
        public CatalogDocument()
        {
            IsNameLocked = false;
            IsNamespaceLocked = false;
            Namespace = string.Empty;
            Version = string.Empty;
            ShortDescription = string.Empty;
            ArtifactFileType = FileType.DefaultFile;
            PublishToCatalog = new List<SerialKeyValuePair<string, bool>>();
            ProductVersion = JaldaLinContext.Version;
        }

        /// <summary>
        /// Copies the catalog fields from the other document, but ProductVersion is stamped again
        /// with the running version rather than taken from it.
        /// </summary>
        protected CatalogDocument(CatalogDocument other)
            : base(other)
        {
            IsNameLocked = other.IsNameLocked;
            IsNamespaceLocked = other.IsNamespaceLocked;
            Namespace = other.Namespace;
            Version = other.Version;
            ShortDescription = other.ShortDescription;
            ArtifactFileType = other.ArtifactFileType;
            ProductVersion = JaldaLinContext.Version;
        }

        #endregion

        #region Overridden

        /// <summary>
        /// Tells the base document which transaction type to create for changes to this document.
        /// </summary>
        protected override Type DocumentTransactionType => typeof(CatalogDocumentTransaction);

        /// <summary>
        /// Serialized as an XML attribute, so a loaded file overwrites the constructor's stamp with
        /// the version the file was saved with.
        /// </summary>
        [XmlAttribute("ProductVersion")] public string ProductVersion { get; set; }

        
        public override void ApplyChanges(DocumentTransactionBase transaction)
        {

        }

        #endregion

        #region Public Static

        /// <summary>
        /// The catalog path comes from ResourceCatalogPathHandler. When no file exists there, the
        /// caller gets a new default document, not an error. Because of that, a missing catalog and
        /// an empty one look the same to callers.
        /// </summary>
        public static CatalogDocument LoadAssociatedCatalogFile(string filePath, IProjectContext repository,
            bool isRuntime = false, IFileContext context = null)
        {
            var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
            return !FilePath.FileExists(catalogFilePath, null) ? Create() : Load(catalogFilePath, repository, isRuntime, context);
        }

        public static CatalogDocument Load(
            string catalogFilePath,
            IProjectContext repository,
            bool isRuntime = false,
            IFileContext context = null)
        {
            // A CPException from the persister is rethrown wrapped in TransferException, so
            // callers only need to handle the transfer exception type.
            try
            {
                var persister = new CatalogDocumentPersister(repository, isRuntime);
                return persister.LoadXmlFromFile(catalogFilePath, context);
            }
            catch (CPException e)
            {
                throw new TransferException(e);
            }
        }

        /// <summary>
        /// The same default state that the parameterless constructor sets up.
        /// </summary>
        public static CatalogDocument Create() => new();

        #endregion

        #region Persistence Operations
        
        /// <summary>
        /// Persisters created here always use the non-runtime mode.
        /// </summary>
        public override IObjectPersister CreatePersister(IProjectContext repository = null)
        {
            return new CatalogDocumentPersister(repository);
        }

        #endregion

        #region IResourceCatalogItem Interface Implementation

        public string Namespace { get; set; }

        public string Version { get; set; }

        public string ShortDescription { get; set; }

        public string DisplayName { get; set; }

        public FileType ArtifactFileType { get; set; }

        public List<SerialKeyValuePair<string, bool>> PublishToCatalog { get; set; }

        public bool IsNameLocked { get; set; }

        public bool IsNamespaceLocked { get; set; }

        #endregion
        
        /// <summary>
        /// This document contributes no connectors for licensing, in either direction.
        /// </summary>
        public IEnumerable<ILicensedConnector> SourceConnectors => Array.Empty<ILicensedConnector>();

        public IEnumerable<ILicensedConnector> DestinationConnectors => Array.Empty<ILicensedConnector>();

        /// <summary>
        /// The license code is the runtime type's full name, so a subclass reports its own name.
        /// </summary>
        public string LicenseCode => GetType().ToString();
    }

    public class CatalogDocumentPersister : ObjectPersister<CatalogDocument>
    {
        public CatalogDocumentPersister(IProjectContext repository = null, bool isRuntime = false)
            : base("Catalog Document", "CatalogDocument")
        {
            IsRuntime = isRuntime;
            Archive = repository;
        }

        /// <summary>
        /// The base pre-save step runs first, then verification. The verifier throws when the
        /// catalog info has errors, which stops the save.
        /// </summary>
        protected override void PerformPreSave(CatalogDocument obj, string filePath)
        {
            base.PerformPreSave(obj, filePath);
            
            var verifier = new CatalogInfoVerifier();
            verifier.ThrowIfCatalogInfoHasErrors(obj);
        }
        
        /// <summary>
        /// Converts an XML string directly into a document.
        /// </summary>
        public CatalogDocument LoadFromXml(string xml)
        {
            return (CatalogDocument)XmlConverter.XmlToClassObject(xml, typeof(CatalogDocument));
        }
    }
}
