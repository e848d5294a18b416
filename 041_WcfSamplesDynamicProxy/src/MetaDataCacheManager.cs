/*
 * Caches service metadata on disk per metadata URI. Each URI gets its own directory of written
 * documents plus an optional generated-assembly path, and the URI-to-files map is saved as XML
 * under the user's application data folder. The single Instance loads that map lazily, falling
 * back to an empty map when the file is missing or unreadable. StoreServiceMetaDataPackage writes
 * each document with the writer GetWriteDelegate picks by type; GetServiceMetaDataPackage reads
 * the recorded files back by type. Edits reach disk only when PersistCache runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Description;
using System.Web.Services.Description;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Localization;
using Selmerel.Core;
using TempFileManager=Selmerel.Core.TempFileManager;

namespace WcfSamples.DynamicProxy
{
    internal class MetaDataCacheManager
    {
        /// <summary>
        /// Created during type initialization; its field initializers compute MapFilePath before
        /// any caller can reach Instance.
        /// </summary>
        private static MetaDataCacheManager _Instance = new MetaDataCacheManager();
        private MetaDataCacheDictionary _MetaDataDictionary = null;

        /// <summary>
        /// Shared signature of the four writers, so a file type can select its serializer at run
        /// time.
        /// </summary>
        private delegate void WriteDelegate(object file, string path);

        /// <summary>
        /// Changing this after the map has loaded does not reload it; the next PersistCache writes
        /// the loaded map to the new path.
        /// </summary>
        internal string MapFilePath
        {
            get { return this._MapFilePath; }
            set { this._MapFilePath = value; }
        }

        protected MetaDataCacheDictionary MetaDataDictionary
        {
            get
            {
                if (this._MetaDataDictionary == null)
                {
                    if (FilePath.FileExists(MapFilePath))
                    {
                        // Any failure while reading, including malformed XML, yields an empty map,
                        // and the next PersistCache overwrites the old file with it.
                        try
                        {
                            this._MetaDataDictionary = ReadCacheFromFile();
                        }
                        catch (Exception)
                        {
                            this._MetaDataDictionary = new MetaDataCacheDictionary();
                        }
                    }
                    else
                    {
                        this._MetaDataDictionary = new MetaDataCacheDictionary();
                    }
                }
                return (this._MetaDataDictionary);
            }
        }

        private string _MapFilePath = MetaDataCacheManager.GetMapFilePath();
        

        private MetaDataCacheManager()
        {
        }

        public static MetaDataCacheManager Instance
        {
            get
            { return _Instance; }
        }
        
        public bool DoesMetaDataPackageExist(string metaDataUri)
        {
            return (MetaDataDictionary.Exists(metaDataUri));
        }

        /// <summary>
        /// Returns null for an unknown URI; otherwise builds a new package from the recorded files.
        /// A missing file or directory surfaces as InvalidCacheFileException, while other read
        /// errors propagate unchanged.
        /// </summary>
        public ServiceMetaDocumentPackage GetServiceMetaDataPackage(string metaDataUri)
        {
            try
            {
                if (!DoesMetaDataPackageExist(metaDataUri))
                    return null;

                //Otherwise build up the meta document package
                MetaDataCacheList cacheList = MetaDataDictionary.Get(metaDataUri);
                ServiceMetaDocumentPackage package = new ServiceMetaDocumentPackage();
                // Files are dispatched by recorded type. Description and Policy are single-valued,
                // so a second file of either kind replaces the first.
                foreach (MetaDataCacheFile cacheFile in cacheList.Files)
                {
                    switch (cacheFile.Type)
                    {
                        case MetaDataCacheFileType.Description:
                            package.Description = (System.Web.Services.Description.ServiceDescription)ReadDescription(cacheFile.Path);
                            break;
                        case MetaDataCacheFileType.Schema:
                            package.Schemas.Add((XmlSchema)ReadSchema(cacheFile.Path));
                            break;
                        case MetaDataCacheFileType.Policy:
                            package.PolicyElement = (XmlElement)ReadPolicyElement(cacheFile.Path);
                            break;
                        case MetaDataCacheFileType.Other:
                            package.OtherMetaDataDocuments.Add((MetadataSection)ReadOtherMetaDataFile(cacheFile.Path));
                            break;
                        // Unrecognised types are skipped rather than raising.
                        default:
                            break;
                    }
                }

                return (package);
            }
            catch (FileNotFoundException ex)
            {
                throw new InvalidCacheFileException(ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new InvalidCacheFileException(ex);
            }
        }

        /// <summary>
        /// A new URI gets a fresh directory and is registered before any file is written; a known
        /// URI reuses its directory. Clearing Files drops only the records, so files already in the
        /// directory stay on disk. OtherMetaDataDocuments are not stored.
        /// </summary>
        public void StoreServiceMetaDataPackage(string metaDataUri, ServiceMetaDocumentPackage package)
        {
            MetaDataCacheList cacheList = null;
            if (!DoesMetaDataPackageExist(metaDataUri))
            {
                //Store temporary files
                string tempDirName = TempFileManager.GetTempPath();
                // A new GUID per call keeps each URI's directory distinct, e.g. wsmd_ followed by
                // the 36 characters of a GUID.
                string metaDirName = "wsmd_" + Guid.NewGuid().ToString();
                string metaPath = FilePath.Combine(tempDirName, metaDirName);
                FilePath.CreateDirectory(metaPath);

                cacheList = new MetaDataCacheList();
                cacheList.MetaDataCacheDirectory = new FilePath(metaPath, true);

                //Need to add this to the dictionary as well
                MetaDataDictionary.Add(metaDataUri, cacheList);
            }
            else
            {
                cacheList = MetaDataDictionary.Get(metaDataUri);
            }

            //Clear out Package
            cacheList.Files.Clear();

            //Always store the description as it represents the entry point for the URI - the other documents are considered internal references
            MetaDataCacheFile descriptionFile = new MetaDataCacheFile(StoreTempFileByFilePath(metaDataUri,
                                                               package.Description,
                                                               cacheList.MetaDataCacheDirectory.Path,
                                                               MetaDataCacheFileType.Description),
                                                               MetaDataCacheFileType.Description);
            // The description is added first and is named after the metadata URI rather than a
            // GUID.
            cacheList.Files.Add(descriptionFile);

            //Store the internal references - use guids as we don't care what the names are once they're persisted
            foreach (XmlSchema schema in package.Schemas)
            {
                // Schemas are named by a new GUID with no extension, so each store writes new
                // schema files instead of overwriting earlier ones.
                MetaDataCacheFile schemaFile = new MetaDataCacheFile(StoreTempFileByFileName(Guid.NewGuid().ToString(),
                                                              schema,
                                                              cacheList.MetaDataCacheDirectory.Path,
                                                              MetaDataCacheFileType.Schema),
                                                              MetaDataCacheFileType.Schema);
                cacheList.Files.Add(schemaFile);
            }

            //Store the policy element if there is one
            if (package.PolicyElement != null)
            {
                // The policy file takes the element's local name, e.g. an element wsp:Policy is
                // written as Policy.
                MetaDataCacheFile policyFile = new MetaDataCacheFile(StoreTempFileByFileName(package.PolicyElement.LocalName,
                                                              package.PolicyElement,
                                                              cacheList.MetaDataCacheDirectory.Path,
                                                              MetaDataCacheFileType.Policy),
                                                              MetaDataCacheFileType.Policy);
                cacheList.Files.Add(policyFile);
            }

            // Rewrites the whole map, including entries changed by other calls since the last
            // save.
            PersistCache();
        }

        private string StoreTempFileByFilePath(string originalFilePath, object metaDataFile, string cacheDirectory, MetaDataCacheFileType type)
        {
            Uri uri = new Uri(originalFilePath);
            string fileName = FilePath.GetFileName(uri.LocalPath);
            if (string.IsNullOrEmpty(fileName))
                fileName = Guid.NewGuid().ToString();

            return (StoreTempFileByFileName(fileName, metaDataFile, cacheDirectory, type));
        }

        /// <summary>
        /// Combines directory and name, writes the object with the serializer for its type, and
        /// returns the full path that the cache records.
        /// </summary>
        private string StoreTempFileByFileName(string newFileName, object metaDataFile, string cacheDirectory, MetaDataCacheFileType type)
        {
            //Hold information about the original file
            string path = FilePath.Combine(cacheDirectory, newFileName);

            //Write the file to the new temp location
            WriteDelegate writer = GetWriteDelegate(type);
            writer(metaDataFile, path);

            //Store the updated path
            return (path);
        }

        private WriteDelegate GetWriteDelegate(MetaDataCacheFileType type)
        {
            switch (type)
            {
                case MetaDataCacheFileType.Description:
                    return WriteDescription;

                case MetaDataCacheFileType.Schema:
                    return WriteSchema;

                case MetaDataCacheFileType.Policy:
                    return WritePolicy;

                case MetaDataCacheFileType.Other:
                    return WriteOtherMetaDataFile;

                // Reached by any type value other than the four handled above.
                default:
                    throw (new CPException(Localizable.Messages.OtherMetaDataTypesNotSupportedForWritingToCache.Text));

            }
        }

        private void WriteDescription(object file, string path)
        {
            ((System.Web.Services.Description.ServiceDescription)file).Write(path);
        }

        private void WriteSchema(object file, string path)
        {
            XmlSchema xmlSchema = file as XmlSchema;

            // FileMode.Create truncates an existing file, and FileShare.Read lets others read
            // during the write. new UTF8Encoding() emits no byte-order mark. Disposing the writer
            // and then the stream flushes the schema to disk.
            using (Stream stream = CPFileStream.Create(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            using (XmlTextWriter xmlWriter = new XmlTextWriter(stream, new UTF8Encoding()))
            {
                xmlSchema.Write(xmlWriter); 
            }
        }

        /// <summary>
        /// Policy and Other share one XML serializer; their readers pass the matching type,
        /// XmlElement or MetadataSection, back to XmlConverter.
        /// </summary>
        private void WritePolicy(object file, string path)
        {
            XmlConverter.ClassObjectToXmlFile(file, path);
        }

        private void WriteOtherMetaDataFile(object file, string path)
        {
            XmlConverter.ClassObjectToXmlFile(file, path);            
        }

        private object ReadDescription(string filePath)
        {
            return (System.Web.Services.Description.ServiceDescription.Read(filePath));
        }

        private object ReadSchema(string filePath)
        {
            // A null XmlResolver keeps external references in the file from being fetched, while
            // DtdProcessing.Parse lets a DTD inside it be processed.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            // Because a callback is passed, schema errors go to ValidationCallback instead of
            // being thrown; it does nothing, so they are ignored.
            return XmlSchema.Read(XmlReader.Create(filePath, settings), ValidationCallback);
        }

        private object ReadOtherMetaDataFile(string filePath)
        {
            return XmlConverter.XmlFileToClassObject(filePath, typeof(MetadataSection));
        }

        private object ReadPolicyElement(string filePath)
        {
            return XmlConverter.XmlFileToClassObject(filePath, typeof(XmlElement));
        }

        private void ValidationCallback(object sender, ValidationEventArgs args)
        {
        }


        /// <summary>
        /// False when no assembly path is recorded. Otherwise it checks the disk, so a recorded
        /// path whose file was deleted also returns false.
        /// </summary>
        public bool DoesAssemblyExist(string metaDataUri)
        {
            MetaDataCacheList cacheList = MetaDataDictionary.Get(metaDataUri);

            if (cacheList == null ||
                cacheList.AssemblyPath == null)
                return false;
                        
            return FilePath.FileExists(cacheList.AssemblyPath.Path);
        }

        /// <summary>
        /// Unlike DoesAssemblyExist, this does not check that the file still exists.
        /// </summary>
        public string GetAssemblyPath(string metaDataUri)
        {
            MetaDataCacheList cacheList = MetaDataDictionary.Get(metaDataUri);

            if (cacheList == null ||
                cacheList.AssemblyPath == null)
                return null;

            return cacheList.AssemblyPath.Path;
        }

        /// <summary>
        /// The path is kept in memory only and reaches the map file with the next PersistCache.
        /// </summary>
        public void StoreAssemblyPath(string metaDataUri, string AssemblyPath)
        {
            MetaDataCacheList cacheList = MetaDataDictionary.Get(metaDataUri);

            if (cacheList == null)
                cacheList = new MetaDataCacheList();

            cacheList.AssemblyPath = new FilePath(AssemblyPath, true);

        }

        /// <summary>
        /// Per-user location: the roaming ApplicationData folder, then the company and product
        /// names, then metaDataCache.map.
        /// </summary>
        public static string GetMapFilePath()
        { 
            return FilePath.Combine(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                Common.GetCompanyName(),
                Common.GetProductName(),
                "metaDataCache.map"
            );
        }

        public void PersistCache()
        {
            WriteCacheToFile(MetaDataDictionary);
        }

        private MetaDataCacheDictionary ReadCacheFromFile()
        {
            // Uses Read directly rather than BackupAndRead, so no backup copy is consulted; read
            // errors reach the catch in MetaDataDictionary.
            MetaDataCacheMapPersister persister = new MetaDataCacheMapPersister();
            return persister.Read(MapFilePath, typeof(MetaDataCacheDictionary)) as MetaDataCacheDictionary;
        }

        private void WriteCacheToFile(MetaDataCacheDictionary dictionary)
        {
            MetaDataCacheMapPersister persister = new MetaDataCacheMapPersister();
            // Save deletes any existing map, creates its folder if needed, writes a temporary file
            // and moves it into place.
            persister.Save(dictionary, MapFilePath);
        }

        /// <summary>
        /// Removing an unknown URI changes nothing before the save, and the cached files themselves
        /// are not deleted.
        /// </summary>
        internal void ClearCache(string metaDataUri)
        {
            //Remove uri from the dictionary
            MetaDataDictionary.Remove(metaDataUri);

            //Now update the cache
            PersistCache();
        }

        /// <summary>
        /// Forgets only the assembly path; the assembly file stays on disk and the URI's document
        /// records are kept.
        /// </summary>
        internal void ClearAssemblyInfo(string metaDataUri)
        {
            MetaDataCacheList cacheList = MetaDataDictionary.Get(metaDataUri);

            if (cacheList == null)
                return;

            cacheList.AssemblyPath = null;

            PersistCache();
        }
    }
}
