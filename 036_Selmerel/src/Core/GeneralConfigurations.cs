/*
 * Holds the application-wide general configuration row, which includes LLM configurations, API
 * config, Python.NET environments and a master prompt template, all stored as XML columns. Clone
 * makes a deep copy by XML round trip. IsModified finds changes by comparing the serialized XML of
 * two instances. CreateDefaultConfiguration builds a new instance and seeds its LLM list from the
 * loaded default LLM configurations.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "GeneralConfigurations")]
    public class GeneralConfigurations
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Name { get; set; } = "General Settings";

        public string Description { get; set; } = "General configuration settings for the application";

        /// <summary>
        /// Both dates default to the local time at construction.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreatedDate { get; set; } = DateTime.Now;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime LastModifiedDate { get; set; } = DateTime.Now;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public LlmConfigurationList LlmConfigurations { get; set; } = new();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ApiConfig ApiConfig { get; set; } = new();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public PythonNetEnvironmentList PythonNetEnvironments { get; set; } = new();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public string GlobalMasterPromptTemplate { get; set; }

        /// <summary>
        /// The copy is made through XML serialization, so only members that XML serialization
        /// writes are carried over.
        /// </summary>
        public GeneralConfigurations Clone()
        {
            return XmlConverter.CloneWithXmlSerialization(this);
        }

        public string GetXml()
        {
            return XmlConverter.ClassObjectToXml(this);
        }

        /// <summary>
        /// A null original counts as modified. Otherwise any difference in the serialized XML
        /// counts, including CreatedDate and LastModifiedDate.
        /// </summary>
        public bool IsModified(GeneralConfigurations original)
        {
            if (original == null)
            {
                return true;
            }
            return GetXml() != original.GetXml();
        }

        /// <summary>
        /// Loads the default LLM configurations and passes them to InitializeSystemLlms on the new,
        /// empty list.
        /// </summary>
        public static GeneralConfigurations CreateDefaultConfiguration()
        {
            var generalConfigurations = new GeneralConfigurations { CreatedDate = DateTime.Now, LastModifiedDate = DateTime.Now };

            var defaultLlmConfigurations = new LLMConfigurations().Load();
            generalConfigurations.LlmConfigurations.InitializeSystemLlms(defaultLlmConfigurations);

            return generalConfigurations;
        }
    }
}
