/*
 * Holds the metadata an OData service works from: a data model alongside its EDM model.
 * ODataMetadata built from database info and tables indexes the tables by full name, and it
 * reverse-engineers a DbDataModel with its references set. That constructor leaves EdmModel unset.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataModel;
using Microsoft.OData.Edm;

namespace Selmerel.OData
{    
    public class ODataMetadataBase
    {
        public ODataMetadataBase()
        {
        }

        public ODataMetadataBase(IDataModel model, IEdmModel edmModel)
        {
            DataModel = model;
            EdmModel = edmModel;
        }

        public IDataModel DataModel { get; set; }

        /// <summary>
        /// This is null when the data model does not implement IQueryMetaProvider.
        /// </summary>
        public IQueryMetaProvider QueryMetaProvider => DataModel as IQueryMetaProvider;

        public IEdmModel EdmModel { get; set; }
    }

    public class ODataMetadata : ODataMetadataBase
    {
        public ODataMetadata()
        {
        }

        public ODataMetadata(DatabaseInfo dbInfo, Table[] tables)
        {
            // Two tables with the same FullName make ToDictionary throw ArgumentException.
            Tables = tables.ToDictionary(item => item.FullName, item => item);

            var modelReverseEngineer = new ModelReverseEngineer(null, dbInfo);

            DbDataModel dataModel = modelReverseEngineer.Build(dbInfo, tables);

            // References are set before the model is published on DataModel.
            dataModel.SetReferences();

            this.DataModel = dataModel;
        }

        public Dictionary<string, Table> Tables { get; internal set; } = new Dictionary<string, Table>();

		/// <summary>
		/// This flag is excluded from XML serialization, so it never persists with the metadata.
		/// </summary>
		[XmlIgnore]
		public bool MetadataChanged { get; set; }
    }
}
