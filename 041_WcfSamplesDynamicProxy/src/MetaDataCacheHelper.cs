/*
 * Declares the XML-serializable records of the metadata cache: a URI-keyed dictionary of per-URI
 * lists. Each list holds a cache directory, the stored document files with their types, and an
 * optional generated-assembly path. Also declares the exception raised when cached files cannot be
 * found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Web.Services.Description;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace WcfSamples.DynamicProxy
{
    [Serializable]
    public class MetaCollectionSerializerHelper
    {
        public int MyInt { get; set; }
    }

    [Serializable]
    public class MetaDataCacheDictionary
    {
        public MetaDataCacheDictionary()
        {

        }

        public DictionaryProxy<string, MetaDataCacheList> InternalDictionary
        {
            get { return this._InternalDictionary; }
            set { this._InternalDictionary = value; }
        }

        public void Add(string uri, MetaDataCacheList cacheInfo)
        {
            // Indexer assignment adds or replaces, so storing the same URI twice keeps only the
            // later list.
            InternalDictionary.Original[uri] = cacheInfo;
        }

        public MetaDataCacheList Get(string uri)
        {
            // The IDictionary indexer throws KeyNotFoundException for an unknown URI, so check
            // Exists first.
            return InternalDictionary.Original[uri];
        }

        public bool Exists(string uri)
        {
            return (InternalDictionary.Original.ContainsKey(uri));
        }

        public void Remove(string metaDataUri)
        {
            // Removing an unknown URI returns false without raising; the result is discarded here.
            InternalDictionary.Original.Remove(metaDataUri);
        }

        
        private DictionaryProxy<string, MetaDataCacheList> _InternalDictionary = new DictionaryProxy<string, MetaDataCacheList>();
    }

    [Serializable]
    public class MetaDataCacheList
    {
        public MetaDataCacheList()
        {

        }

        public FilePath MetaDataCacheDirectory
        {
            get;
            set;
        }

        public List<MetaDataCacheFile> Files
        {
            // Get-only: XmlSerializer fills it by adding to the list that the field initializer
            // creates.
            get { return this._Files; }
        }

        public FilePath AssemblyPath
        {
            get;
            set;
        }

        private List<MetaDataCacheFile> _Files = new List<MetaDataCacheFile>();
    }

    [Serializable]
    public class MetaDataCacheFile
    {
        public MetaDataCacheFile()
        {
            //Required by serializer
        }

        /// <summary>
        /// The path is the full location the cache manager wrote the document to, and the type
        /// selects how it is read back.
        /// </summary>
        public MetaDataCacheFile(string path, MetaDataCacheFileType type)
        {
            this.Path = path;
            this.Type = type;
        }

        public string Path
        {
            get;
            set;
        }

        public MetaDataCacheFileType Type
        {
            get;
            set;
        }
    }

    public class InvalidCacheFileException : CPException
    {
        public InvalidCacheFileException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Wraps a file-system exception, such as a missing cached file, so callers see one
        /// cache-specific type.
        /// </summary>
        public InvalidCacheFileException(Exception ex)
            : base(ex)
        {

        }
    }
}
