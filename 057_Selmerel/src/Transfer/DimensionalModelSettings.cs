/*
 * Groups the settings for a dimensional model: common control fields, the default way to identify
 * current rows in dimension lookups, database info, and option objects for BI export flows,
 * indexes and schema generation. The option objects are created together with the settings. DbInfo
 * is the only reference member that starts null.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DimensionalModelSettings
    {
        /// <summary>
        /// Readonly and empty at construction; nothing here fills it from
        /// CommonDimensionTableField.GetFieldListForUi.
        /// </summary>
        public readonly CommonDimensionTableFieldList CommonFields = new CommonDimensionTableFieldList();

        public bool AddCommonFieldsToDimensionEntities { get; set; }

        public DimLookupCurrentRowIdentification DefaultCurrentRowIdentificationType { get; set; }

        public DatabaseInfo DbInfo { get; set; }

        public BiExportFlowOptions BiExportFlowBuilderOptions = new BiExportFlowOptions();

        public DataModelIndexOptions IndexOptions = new DataModelIndexOptions();

        public DataModelSchemaGenerationOptions SchemaGenerationOptions = new DataModelSchemaGenerationOptions();
    }

    public class DataModelIndexOptions
    {
        public bool AddDateToDimensionFKIndexesInFactTables { get; set; } = true;

        /// <summary>
        /// Current default behavior is <c>true</c>. This option is meant for future use.
        /// </summary>
        public bool AutomaticallyCreateIndexes { get; set; } = true;

        public bool CreateClusteredIndexOnTransactionDateInFactTables { get; set; }
    }

    public class DataModelFlowBuilderOptions
    {
        public string ActionName;
    }

    public class BiExportFlowOptions : DataModelFlowBuilderOptions
    {
        public bool OmitScdControlFields;
        /// <summary>
        /// Snowflake traversal is on by default, while omitting SCD control fields is off and
        /// ActionName, inherited from the base class, starts null.
        /// </summary>
        public bool TraverseSnowflakes = true;
        public string FactTableWhereClause;
    }

    public class DataModelSchemaGenerationOptions
    {
        /// <summary>
        /// Foreign keys, dimension primary keys and sequences are generated by default. Fact-table
        /// primary keys, table drops and transactions are off by default. Statements end with ";"
        /// unless this is changed.
        /// </summary>
        public bool GenerateForeignKeys = true;
        public bool GenerateForeignKeysWithNoCheck = true;
        public bool GeneratePrimaryKeysForDimensionTables = true;
        public bool GeneratePrimaryKeysForFactTables;
        public bool GenerateSequencesForSystemGeneratedKeyIfRequired = true;
        public bool GenerateTableDrops;
        public string ScriptOutputFile;
        public string StatementTerminator = ";";
        public string TargetSchema;
        public bool UseTransaction;
    }
}
