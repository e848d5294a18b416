using System.Diagnostics;
using System.Xml;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Config file contains parameters which additionally configure Dataflow when run by Server.
    /// </summary>
    [DebuggerTypeProxy(typeof(ConfigFileDebuggerProxy))]
    public class ConfigFile
    {
        public ConfigFileConfiguration configuration = new();

        private IDataObject _dataObject;

        /// <summary>
        /// Last modified time of Config File.
        /// </summary>
        public DateTime UpdateDtTm { get; internal set; }

        /// <summary>
        /// Path to config file on disk.
        /// </summary>
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Retrieves value of config parameter by its <paramref name="name"/>.
        /// </summary>
        /// <param name="name">Parameter name which is case sensitive.</param>
        /// <param name="value">Value of parameter.</param>
        /// <returns>True or False indicating whether parameter was found by its name.</returns>
        public bool TryGetValue(string name, out string value)
        {
            // Names match case-sensitively and the first match wins, so with duplicate names later
            // entries are never seen. A parameter whose value is null reads as not found.
            value = configuration.parameters
                .FirstOrDefault(item => item.Name == name)?.Value;

            // A parameter present with a null value gives false here, while Contains gives true
            // for the same name.
            return value != null;
        }
        
        /// <summary>
        /// Determines whether the Config file contains a parameter with the specified <paramref name="name"/>.
        /// </summary>
        /// <param name="name">Parameter name to check for existence.</param>
        /// <returns>True if a parameter with the specified name exists; otherwise, false.</returns>
        public bool Contains(string name)
        {
            return configuration.parameters.Any(item => item.Name == name);
        }

        /// <summary>
        /// Gets an <see cref="IDataObject"/> representation of the config file.
        /// </summary>
        public IDataObject DataObject
        {
            get
            {
                // The result is built once and cached, and nothing here clears it. Parameters
                // changed after the first read do not show in this object.
                if (_dataObject != null)
                {
                    return _dataObject;
                }
                
                var configuration = new MetaObject
                {
                    Name = "$Config"
                };

                // DistinctBy keeps the first entry for each name, which matches TryGetValue.
                // Without it, ToDictionary would throw on a duplicate name.
                var distinctParameters = this.configuration.parameters
                    .DistinctBy(item => item.Name)
                    .ToDictionary(parameter => parameter.Name, parameter => parameter.Value);
                
                // Elements are added in ordinal-insensitive key order, so the meta object's layout
                // does not depend on the file's order. For example, "b" and "a" become elements
                // "a" then "b".
                foreach (var parameter in
                         distinctParameters.OrderBy(item => item.Key))
                {
                    configuration.AddElement(parameter.Key, DataType.String);
                }

                var dataObject = new CDataObject(configuration);

                foreach (var parameterName in distinctParameters.Keys)
                {
                    dataObject.SetValue(parameterName, distinctParameters[parameterName]);
                }

                // Assigns the cache and returns it in one step.
                return _dataObject = dataObject;
            }
        }
        
#region Config File Persistence
        
        /// <summary>
        /// Gets a build config file object from the shared action.
        /// </summary>
        /// <param name="action">Shared Action object.</param>
        /// <returns>config file object built from the specified shared action.</returns>

        public static ConfigFile GetConfigFile(SharedAction action)
        {
            return ConfigFilePersister.GetFromSharedAction(action);
        }

        /// <summary>
        /// Saves specified shared action to config file.
        /// </summary>
        /// <param name="action">Shared Action object.</param>
        /// <param name="filePath">File path of config file.</param>
        public static void Save(SharedAction action, string filePath)
        {
            GetConfigFile(action).Save(filePath);
        }
        
        /// <summary>
        /// Converts a config file to a shared action.
        /// </summary>
        /// <returns>Shared Action object representing this config file.</returns>
        public SharedAction ToSharedAction()
        {
            return ConfigFilePersister.GetSharedAction(this);
        }

        /// <summary>
        /// Saves specified configuration to config file. 
        /// </summary>
        /// <param name="filePath">File path of config file.</param>
        public void Save(string filePath)
        {
            ConfigFilePersister.SaveConfigFile(this, filePath);
            // This is the local time of the save, not the file's write time read back from disk.
            UpdateDtTm = DateTime.Now;
        }
        
        /// <summary>
        /// Loads config file from file.
        /// </summary>
        /// <param name="filePath">File path of config file.</param>
        /// <param name="createIfMissing">True to create empty config file.</param>
        /// <returns>Created config file, if file not found and <paramref name="createIfMissing"/> is set to false then it would be null</returns>
        public static ConfigFile Load(string filePath, IFileContext fileContext, bool createIfMissing)
        {
            return ConfigFilePersister.LoadConfigFile(filePath, fileContext, createIfMissing);
        }

        /// <summary>
        /// Loads the config file from a <see cref="Stream"/> .
        /// If the configuration is encrypted, it decrypts it automatically.
        /// </summary>
        /// <param name="stream"><see cref="Stream"/> to use for loading the configuration.</param>
        public static ConfigFile Load(Stream stream)
        {
            return ConfigFilePersister.LoadConfigFile(stream);
        }
        
        /// <summary>
        /// Creates a new empty config file.
        /// </summary>
        /// <param name="filePath">File path for the config file.</param>
        public static void Create(string filePath)
        {
            ConfigFilePersister.CreateConfigFile(filePath);
        }

        /// <summary>
        /// An explicit path takes priority over the archive's config file. A missing file at that
        /// path gives null; it does not fall back to the archive.
        /// </summary>
        public static ConfigFile Load(
            string configFilePath = null,
            TraceWriter traceWriter = null,
            IProjectContext archive = null,
            IFileContext fileContext = null)
        {
            var configFile = !string.IsNullOrEmpty(configFilePath)
                ? Load(configFilePath, fileContext, false)
                : archive?.ConfigFile;

            if (configFile == null)
            {
                return null;
            }

            // A config file with a path was loaded from disk, so the trace names it. If a path was
            // asked for but the result has none, a warning is traced.
            if (!string.IsNullOrWhiteSpace(configFile.ConfigFilePath))
            {
                traceWriter?.WriteTraceWithFilePath(
                    TraceEvent.EvalString,
                    Messages.ExternalConfigFileLoaded.Text,
                    configFile.ConfigFilePath);
            }
            else if (!string.IsNullOrWhiteSpace(configFilePath))
            {
                traceWriter?.WriteJobTrace(
                    Messages.ExternalConfigFileWasNotLoaded.Text,
                    TraceSeverity.Warning,
                    TraceEvent.EvalString);
            }

            return configFile;
        }
        
        /// <summary>
        /// Gets last write time of config file.
        /// </summary>
        /// <param name="filePath">File path of config file.</param>
        /// <returns>Last write time (<see cref="DateTime"/>) of config file.</returns>
        public static DateTime GetLastWriteTime(string filePath)
        {
            return ConfigFilePersister.GetLastWriteTime(filePath);
        }

        /// <summary>
        /// Internal config file persistence mechanism helper.
        /// </summary>
        private static class ConfigFilePersister
        {            
            #region Constants
            
            private const string STR_Configuration = "configuration";
            private const string STR_Parameter = "parameter";
            private const string STR_Name = "name";
            private const string STR_Value = "value";
            
            #endregion

            private static readonly ConfigFileCache _cache = new();
            
            /// <summary>
            /// Gets config file from SharedAction.
            /// </summary>
            /// <param name="action">SharedAction to get ConfigFile from.</param>
            public static ConfigFile GetFromSharedAction(
                SharedAction action)
            {
                var configFile = new ConfigFile();
                // The cast throws if the action's item data is not a parameter set. Each
                // parameter's current value is stored as a string.
                var itemData = (DataflowItemDataParameter)action.ItemData;

                foreach (ParameterInfoBase parameterInfo in itemData.Parameters)
                {
                    var parameter = new ConfigFileParameter
                    {
                        Name = parameterInfo.Name,
                        Value = parameterInfo.CurrentValueStr
                    };

                    configFile.configuration.parameters.Add(parameter);
                }

                return configFile;
            }

            /// <summary>
            /// Get SharedAction from config file.
            /// </summary>
            /// <param name="file">ConfigFile to create SharedAction from.</param>
            public static SharedAction GetSharedAction(ConfigFile file)
            {
                var sharedAction = new SharedAction();

                var paramAction = new FlowDocumentItemAction("Parameters",
                    Strings.Variables);

                // The action built just above is expected to carry parameter item data.
                var itemData = (DataflowItemDataParameter)paramAction.ItemData;

                // A null file gives a shared action with an empty parameter list.
                if (file != null)
                {
                    itemData.Parameters.AddRange(file.configuration.parameters.Select(parameter => new ParameterInfoSingleValue
                    {
                        Name = parameter.Name, CurrentValueStr = parameter.Value
                    }));
                }

                sharedAction.Actions.Add(paramAction);

                return sharedAction;
            }

            /// <summary>
            /// Loads config file from file.
            /// </summary>
            /// <param name="filePath">File path of config file.</param>
            /// <returns>Loaded config file.</returns>
            public static ConfigFile LoadConfigFile(string filePath, IFileContext fileContext, bool createIfMissing)
            {
                // When createIfMissing is true, an empty file is written first so the read below
                // always finds a root element.
                if (!FilePath.FileExists(filePath, fileContext))
                {
                    if (!createIfMissing)
                    {
                        return null;
                    }

                    // CreateConfigFile takes no file context, so the file is written through the
                    // plain path.
                    CreateConfigFile(filePath);
                }

                using (var stream = CPFileStream.CreateRead(filePath, fileContext))
                {
                    var configFile = LoadConfigFile(stream);
                    // The path is set only on loads from a path, so stream loads leave
                    // ConfigFilePath null.
                    configFile.ConfigFilePath = filePath;

                    return configFile;
                }
            }
            
            /// <inheritdoc cref="Load(Stream)"/>>
            public static ConfigFile LoadConfigFile(Stream stream)
            {
                // The plain XML form is tried first, and a parse failure is taken to mean the
                // content is encrypted.
                try
                {
                    return LoadDecryptedConfigFile(stream);
                }
                catch (XmlException)
                {
                    // The stream is handed on after a failed parse without being rewound. This
                    // relies on Encrypt.DecryptStream handling the stream's position.
                    using (var decryptedStream = Encrypt.DecryptStream(stream))
                    {
                        return LoadDecryptedConfigFile(decryptedStream);
                    }
                }
            }

            private static ConfigFile LoadDecryptedConfigFile(Stream stream)
            {
                var configFile = new ConfigFile();
                
                // Only local files get a write time; streams from cloud paths and non-file streams
                // leave UpdateDtTm at default.
                if (stream is FileStream fileStream && !CloudPath.IsCloudPath(fileStream.Name))
                {
                    var info = new FileInfo(fileStream.Name);

                    configFile.UpdateDtTm = info.LastWriteTime;
                }

                var xmlDocument = new XmlDocument();
                xmlDocument.Load(stream);

                // Only parameter elements directly under the root configuration element are read.
                // Any other structure gives an empty config.
                var parameterNodes = xmlDocument.SelectNodes($"/{STR_Configuration}/{STR_Parameter}");

                if (parameterNodes == null)
                {
                    return configFile;
                }

                foreach (var parameter in parameterNodes.Cast<XmlNode>().Select(node => CreateParameter(node)))
                {
                    configFile.configuration.parameters.Add(parameter);
                }

                return configFile;
            }

            private static ConfigFileParameter CreateParameter(XmlNode node)
            {
                // A missing name or value child gives null, which replaces the default empty name.
                return new ConfigFileParameter
                {
                    Name = node[STR_Name]?.InnerText,
                    Value = node[STR_Value]?.InnerText
                };
            }

            /// <summary>
            /// Creates empty config file.
            /// </summary>
            /// <param name="filePath">File path of config file.</param>
            public static void CreateConfigFile(string filePath)
            {
                // The file gets just an empty configuration root, which is enough for
                // LoadDecryptedConfigFile to parse. An existing file at this path is overwritten.
                using var stream = FilePath.OpenWrite(filePath);
                using var writer = XmlWriter.Create(stream);
                
                writer.WriteStartElement(STR_Configuration);
                writer.WriteEndElement();
            }

            /// <summary>
            /// Saves config file to file.
            /// </summary>
            /// <param name="file">Config file to save.</param>
            /// <param name="filePath">File path to save.</param>
            public static void SaveConfigFile(ConfigFile file, string filePath)
            {
                // This existence check and create use no file context, unlike LoadConfigFile.
                if (!FilePath.FileExists(filePath))
                {
                    CreateConfigFile(filePath);
                }

                // The file is always written as plain, indented XML and never encrypted.
                var xmlWriterSettings = new XmlWriterSettings
                {
                    Indent = true,
                    NewLineOnAttributes = true
                };

                using var stream = CPFileStream.CreateWrite(filePath);
                using var writer = XmlWriter.Create(stream, xmlWriterSettings);
                
                writer.WriteStartElement(STR_Configuration);

                // Parameters are written in list order, duplicates included, so a save and reload
                // round-trips the list unchanged.
                foreach (ConfigFileParameter parameter in file.configuration.parameters)
                {
                    writer.WriteStartElement(STR_Parameter);

                    writer.WriteElementString(STR_Name, parameter.Name);
                    writer.WriteElementString(STR_Value, parameter.Value);
                    
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();

                // Invalidate cache after writing to file
                _cache.InvalidateCache(filePath);
            }

            /// <summary>
            /// Gets last write time of config file.
            /// </summary>
            /// <param name="filePath">File path of config file.</param>
            /// <returns>Last write time (<see cref="DateTime"/>) of config file.</returns>
            public static DateTime GetLastWriteTime(string filePath)
            {
                // The write time comes from the shared cache, which SaveConfigFile invalidates for
                // its path.
                return _cache.GetLastWriteTime(filePath);
            }
        }

#endregion
    }
}
