/*
 * Holds two persisted lists used for ODBC setup: sample connection strings, loaded from an XML
 * file in the system folder, and driver attributes, loaded from an XML resource embedded in the
 * assembly. Each list is filled by its ObjectPersister subclass. Lookups match entries either by
 * provider name wrapped in braces or by driver name. A CPObjectPersistenceException during loading
 * is swallowed, leaving the caller with the list of an unloaded instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Database
{
    public class OdbcSampleConnectionStrings : PersistableBase
    {
        [Obfuscation(ApplyToMembers = false)]
        public List<OdbcSampleConnectionString> SampleConnectionStrings;

        /// <summary>
        /// When the file is absent or cannot be parsed, the list of a freshly constructed instance
        /// is returned instead of an exception.
        /// </summary>
        public static List<OdbcSampleConnectionString> GetDatabaseTypes()
        {
            OdbcSampleConnectionStrings items = new OdbcSampleConnectionStrings();

            OdbcSampleConnectionStringsPersister persister = new OdbcSampleConnectionStringsPersister();
            if (FilePath.FileExists(Path.Combine(JaldaLinContext.Paths.SystemFilePath, "OdbcSampleConnectionStrings.xml")))
            {
                try
                {
                    items = persister.LoadXmlFromFile(Path.Combine(JaldaLinContext.Paths.SystemFilePath, "OdbcSampleConnectionStrings.xml"));
                    return items.SampleConnectionStrings;
                }
                catch (CPObjectPersistenceException)
                {
                }
            }

            return items.SampleConnectionStrings;
        }

        /// <summary>
        /// Matches when the driver name is the provider name in braces: ProviderName X matches {X}.
        /// The comparison is exact and case-sensitive, and the first match wins.
        /// </summary>
        public OdbcSampleConnectionString GetOdbcSampleConnectionString(string driverName)
        {
            if (SampleConnectionStrings == null)
                return null;

            foreach (OdbcSampleConnectionString cs in SampleConnectionStrings)
            {
                if ("{" + cs.ProviderName + "}" == driverName)
                {
                    return cs;
                }
            }

            return null;
        }
    }

    public class OdbcSampleConnectionString
    {
        [Obfuscation(ApplyToMembers = false)]
        public string ProviderName { get; set; }
        [Obfuscation(ApplyToMembers = false)]
        public string SampleConnectionString { get; set; }
    }

    public class OdbcDriverAttributesColl : PersistableBase
    {
        [Obfuscation(ApplyToMembers = false)]
        public List<OdbcDriverAttributes> DriverAttributesColl;

        /// <summary>
        /// Reads and parses the embedded XML on every call. A CPObjectPersistenceException leaves
        /// the unloaded instance's list as the result.
        /// </summary>
        public static List<OdbcDriverAttributes> GetDatabaseTypes()
        {
            OdbcDriverAttributesColl items = new OdbcDriverAttributesColl();

            OdbcDriverAttributesCollPersister persister = new OdbcDriverAttributesCollPersister();
            try
            {
                string xml = GetDriverAttributeXMLFromAssembly();
                items = persister.LoadXml(xml);
                return items.DriverAttributesColl;
            }
            catch (CPObjectPersistenceException)
            {
            }

            return items.DriverAttributesColl;
        }
        
        /// <summary>
        /// Looks up the resource by its full manifest name, so moving or renaming the file or the
        /// root namespace changes the name it must match.
        /// </summary>
        public static string GetDriverAttributeXMLFromAssembly()
        {
            var resourceName = "Selmerel.Database.Odbc.OdbcDriverAttributes.xml";
            var assembly = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

            var reader = CPStreamReader.Create(assembly);
            return reader.ReadToEnd();
        }

        public OdbcDriverAttributes GetOdbcDriverAttributes(string providerName)
        {
            if (DriverAttributesColl == null)
                return null;

            foreach (OdbcDriverAttributes attr in DriverAttributesColl)
            {
                if ("{" + attr.ProviderName + "}" == providerName)
                {
                    return attr;
                }
            }

            return null;
        }

        /// <summary>
        /// Uppercases both sides before comparing, so matching ignores case; the first match wins.
        /// </summary>
        public OdbcDriverAttributes GetOdbcDriverAttributesByDriverName(string driverName)
        {
            if (DriverAttributesColl == null)
                return null;

            foreach (var attr in DriverAttributesColl)
            {
                if (attr.DriverName.ToUpper() == driverName.ToUpper())
                {
                    return attr;
                }
            }

            return null;
        }
    }

    public class OdbcDriverAttributesCollPersister : ObjectPersister<OdbcDriverAttributesColl>
    {
        public OdbcDriverAttributesCollPersister() : base("OdbcDriverAttributesColl", "OdbcDriverAttributesColl")
        {
        }

        /// <summary>
        /// Supplies the empty instance that the persister fills from XML.
        /// </summary>
        protected override OdbcDriverAttributesColl CreateObject(CPTopObject cpo)
        {
            return new OdbcDriverAttributesColl();
        }
    }

    public class OdbcSampleConnectionStringsPersister : ObjectPersister<OdbcSampleConnectionStrings>
    {
        public OdbcSampleConnectionStringsPersister() : base("OdbcSampleConnectionStrings", "OdbcSampleConnectionStrings")
        {
        }

        protected override OdbcSampleConnectionStrings CreateObject(CPTopObject cpo)
        {
            return new OdbcSampleConnectionStrings();
        }
    }
}
