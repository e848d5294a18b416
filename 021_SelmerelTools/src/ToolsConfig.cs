/*
 * Loads the reference data paths used by the address, zip code and name components from an XML
 * file named Tools.config next to the executing assembly. The first read of Instance loads the
 * file under a lock and caches the result for the process. A missing or unreadable file yields
 * default paths in the assembly's directory instead of an exception.
 */
using Selmerel.Core;
using System;
using System.Reflection;

namespace Selmerel.Tools
{
    public class ToolsConfig
    {
        public string ZipCodeFilePath { get; set; }
        public string AddressFilePath { get; set; }
        public string NameFilePath { get; set; }
        public string GenderFilePath { get; set; }

        static ToolsConfig _Instance = null;
        static object _Locker = new object();
        /// <summary>
        /// Takes the lock on every read, so concurrent first use loads the configuration only once.
        /// </summary>
        public static ToolsConfig Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_Instance == null)
                    {
                        _Instance = Load();
                    }

                    return _Instance;
                }
            }
        }

        static ToolsConfig Load()
        {
            return Load(GetConfigFilePath());
        }

        private static string GetConfigFilePath()
        {
            string dllPath = Assembly.GetExecutingAssembly().CodeBase;

            // CodeBase returns file in format similar to: "file:///E:/bin/Debug/Selmerel.Tools.dll"
            // We need to ignore "file:///" from beginning to achieve proper file path

            if (dllPath.StartsWith("file://"))
            {
                dllPath = dllPath.Substring(8);
            }

            string dllDir = FilePath.GetDirectoryName(dllPath, true);
            return FilePath.Combine(dllDir, "Tools.config");
        }

        /// <summary>
        /// Any exception while reading or deserializing falls back to the defaults, so a bad file
        /// is replaced without an error being reported.
        /// </summary>
        static ToolsConfig Load(string filePath)
        {
            try
            {
                if (FilePath.FileExists(filePath, null))
                {
                    return (ToolsConfig)XmlConverter.XmlFileToClassObject(filePath, typeof(ToolsConfig));
                }

                return CreateEmptyConfig(filePath);
            }
            catch (Exception)
            {
                return CreateEmptyConfig(filePath);
            }
        }

        /// <summary>
        /// Zip code data is located by directory, while the other three entries are full file paths
        /// in that same directory.
        /// </summary>
        private static ToolsConfig CreateEmptyConfig(string filePath)
        {
            var instance = new ToolsConfig();

            var dir = FilePath.GetDirectoryName(filePath, true);
            instance.ZipCodeFilePath = dir;
            instance.AddressFilePath = FilePath.Combine(dir, "NetAddress.ref");
            instance.NameFilePath = FilePath.Combine(dir, "NetGender.ref");
            instance.GenderFilePath = FilePath.Combine(dir, "NetGender.gnd");
            return instance;
        }
    }
}
