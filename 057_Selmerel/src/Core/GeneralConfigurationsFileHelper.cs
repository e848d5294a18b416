using System;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// Static helper for loading and saving GeneralConfigurations.
    /// </summary>
    public static class GeneralConfigurationsFileHelper
    {
        private static readonly string DefaultConfigFilePath = FilePath.Combine(Common.GetInitDirectory(), "GeneralConfig.xml");

        /// <summary>
        /// Loads the GeneralConfigurations from the default file path or creates a new instance with default values if file doesn't exist.
        /// </summary>
        /// <returns>GeneralConfigurations instance loaded from file or with default values.</returns>
        public static GeneralConfigurations Load()
        {
            return Load(DefaultConfigFilePath);
        }

        /// <summary>
        /// Loads the GeneralConfigurations from the specified file path or creates a new instance if file doesn't exist.
        /// </summary>
        /// <param name="filePath">The file path to load from.</param>
        /// <returns>GeneralConfigurations instance loaded from file or with default values.</returns>
        public static GeneralConfigurations Load(string filePath)
        {
            // A missing file is created at once with defaults, so the first Load also writes to
            // disk and can throw a ServerException from Save.
            if (!FilePath.FileExists(filePath))
            {
                // Create new instance with default values and save it
                var newConfig = GeneralConfigurations.CreateDefaultConfiguration();
                Save(newConfig, filePath);
                return newConfig;
            }

            try
            {
                var serializer = new XmlSerializer(typeof(GeneralConfigurations));
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The timestamp is set to the load time, not the time the file was written, so
                    // the stored value is never seen by callers.
                    var deserializedConfig = (GeneralConfigurations)serializer.Deserialize(fileStream);
                    
                    // Update LastModifiedDate to reflect current load time
                    if (deserializedConfig != null)
                    {
                        deserializedConfig.LastModifiedDate = DateTime.Now;
                        return deserializedConfig;
                    }
                }
            }
            catch (Exception)
            {
                // If deserialization fails, return new instance with default values
            }

            // Also reached when Deserialize returns null.
            return GeneralConfigurations.CreateDefaultConfiguration();
        }

        /// <summary>
        /// Saves the GeneralConfigurations to the default file path.
        /// </summary>
        /// <param name="config">The GeneralConfigurations instance to save.</param>
        public static void Save(GeneralConfigurations config)
        {
            Save(config, DefaultConfigFilePath);
        }

        /// <summary>
        /// Saves the GeneralConfigurations to the specified file path.
        /// </summary>
        /// <param name="config">The GeneralConfigurations instance to save.</param>
        /// <param name="filePath">The file path to save to.</param>
        public static void Save(GeneralConfigurations config, string filePath)
        {
            // Every failure, including a null config, is wrapped in a ServerException that names
            // the target path.
            try
            {
                // Update LastModifiedDate before saving
                config.LastModifiedDate = DateTime.Now;
                
                // Ensure directory exists
                var directory = FilePath.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory) && !FilePath.DirectoryExists(directory))
                {
                    FilePath.CreateDirectory(directory);
                }

                // Save the configuration using the generic XML converter
                XmlConverter.ClassObjectToXmlFile(config, filePath);
            }
            catch (Exception ex)
            {
                throw new ServerException($"Failed to save general configuration to {filePath}", ex);
            }
        }
    }
}
