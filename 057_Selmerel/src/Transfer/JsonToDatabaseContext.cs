/*
 * Holds the settings for copying JSON API data into a database described by a data model. These
 * are the file paths for the recorded responses and the mapping, the target connection, and the
 * parsed mapping configs that the copy processor fills in. Initialize requires a data model path,
 * loads the model and takes its database info, so the path must be set before initialization.
 * GetEntitiesByOrder orders tables so that those whose mapping needs no input parameters come
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class JsonToDatabaseContext : DataModelOperationsContextBase
    {
        [ParameterizeFilePath(39, FileTypesAllowed = new[] {FileType.Json},
            ParameterLabel = "Capi JSON File Path", Description = "Path to the Capi JSON file containing API responses.")]
        private FilePath _capiFilePath;
        private FilePath _mappingFilePath;
        /// <summary>
        /// Left out of XML serialization. The processor rebuilds this list from the mapping file
        /// when it is constructed.
        /// </summary>
        [XmlIgnore]
        public List<MappingConfig> MappingConfigs { get; set; } = new();
        /// <summary>
        /// The processor replaces this with the config of the table whose dataflow is being built.
        /// </summary>
        [XmlIgnore]
        public MappingConfig CurrentConfig { get; set; } = new();

        [Parameterize(8, ValueType = ParameterValueType.DatabaseConnectionString,
        Required = true,
        Description = ParameterDescription.DatabaseCopy.SourceDatabaseConnection,
        ParameterLabel = "Target Database Connection")]
        public override string DatabaseConnectionName { get; set; } = string.Empty;

        protected override bool RequiresDataModelFilePath => true;

        protected override bool RequiresDatabaseConnectionName => false;
        [ParameterizeFilePath(22, FileTypesAllowed = [FileType.ASD],
            ParameterLabel = "Destination Data Model Path",
            Description = ParameterDescription.DatabaseCopy.SourceDataModelFilePath)]
        public override FilePath DataModelFilePath
        {
            get => _dataModelFilePath;
            set => SetDataModelPath(value);
        }

        [ParameterizeFilePath(30, FileTypesAllowed = new[] { FileType.Json }, 
            ParameterLabel = "Mapping JSON File Path", 
            Description = ParameterDescription.DatabaseCopy.SourceDataModelFilePath)]
        public FilePath CapiFilePath
        {
            get => _capiFilePath;
            set => _capiFilePath = value;
        }

        public FilePath MappingFilePath
        {
            get => _mappingFilePath;
            set => _mappingFilePath = value;
        }

        public override void Initialize(IFlowRuntimeContext context)
        {
            base.Initialize(context);

            // A null path object and an empty UNC path fail the same way, before any load is
            // tried.
            if (DataModelFilePath == null || string.IsNullOrEmpty(DataModelFilePath.UncPath))
            {
                throw new CPException("Please provide the data model path");
            }

            DataModel = LoadDataModel(DataModelFilePath.UncPath, context);

            if (DataModel == null)
            {
                throw new CPException("Error while loading the data model");
            }

            // The processor uses this one database info as both its source and its target.
            DbInfo = DataModel.DbInfo;
        }
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Only the mapping file path is checked here.
            if (_mappingFilePath == null || string.IsNullOrEmpty(_mappingFilePath.UncPath))
            {
                verifier.AddError(name, "JSON file is not specified.");
            }
        }
        /// <summary>
        /// Names are filtered case-insensitively against the mapping configs, and the configs'
        /// order is kept inside each group. Names with no config are dropped, and a table with two
        /// configs appears twice. Example: configs A (no parameters), B (parameters), C (no
        /// parameters) give A, C, B.
        /// </summary>
        public override IEnumerable<string> GetEntitiesByOrder(IEnumerable<string> entityNames, bool isInsertOrder = true)
        {
            var validEntityNames = new HashSet<string>(entityNames, StringComparer.OrdinalIgnoreCase);

            var orderedEntities = new List<string>();

            orderedEntities.AddRange(
                MappingConfigs
                    .Where(c => !c.InputParameters.Any() && validEntityNames.Contains(c.TableName))
                    .Select(c => c.TableName)
            );
            orderedEntities.AddRange(
                MappingConfigs
                    .Where(c => c.InputParameters.Any() && validEntityNames.Contains(c.TableName))
                    .Select(c => c.TableName)
            );

            // The non-insert order is the exact reverse, e.g. B, C, A, so tables that need input
            // parameters come first.
            if (!isInsertOrder)
                orderedEntities.Reverse();

            return orderedEntities;
        }

        /// <summary>
        /// Returns the table name of the first config whose Endpoint equals the given endpoint,
        /// ignoring case. Throws InvalidOperationException when no config matches.
        /// </summary>
        private string ExtractParentTableName(string sourceEndpoint)
        {
            var mapping = MappingConfigs.FirstOrDefault(c =>
                c.Endpoint.Equals(sourceEndpoint, StringComparison.OrdinalIgnoreCase));

            var parentTable = mapping?.TableName ?? throw new InvalidOperationException("Parent table not found for endpoint: " + sourceEndpoint);

            return parentTable;
        }
    }

}
