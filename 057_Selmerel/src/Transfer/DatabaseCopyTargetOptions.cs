using Selmerel.Core;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Target-side settings for a database copy; setting CreateTableAction and UseAuditFieldCdc
    /// changes Upsert, so the order in which these are assigned during deserialization matters.
    /// </summary>
    public class DatabaseCopyTargetOptions
    {
        /// <summary>
        /// Connection for the database in which data will be copied
        /// </summary>
        [Parameterize(
             ParameterLabel = "Target Database Connection",
             Description = "Select the existing database connection where you want to copy the data.",
             ValueType = ParameterValueType.DatabaseConnection,
             Required = false)]
        public string TargetDatabaseConnectionName { get; set; } = string.Empty;

        [ParameterizeFilePath(
             ParameterLabel = "Target Data Model Path",
             Description = "Specify the location of a data model file that defines the structure of your destination data.",
             FileTypesAllowed = new[] { FileType.DataModelFormat }
        )]
        public FilePath TargetDataModelFilePath { get; set; } = new FilePath();

        [Parameterize(
             ParameterLabel = "Target Entity Names",
             Description = "Select the target entities to be processed. When a target data model is provided, the iteration is driven by target entities.",
             ValueType = ParameterValueType.SelectedEntities)]
        public string TargetEntityNames { get; set; } = string.Empty;

        [ParameterizeFilePath(
            ParameterLabel = "Mapping File Path",
            FileTypesAllowed = new[] { FileType.MappingFormat, FileType.MFDFormat },
            Description = "Specify the file path for the mapping that defines the mapping between the source and target data models.",
            Required = false)]
        public FilePath MappingFilePath { get; set; } = new FilePath();

        private TableCreateAction _createTableAction = TableCreateAction.Never;

        /// <summary>
        /// <see cref="TableCreateAction"/>
        /// <para>Default is TableCreateAction.Never</para>
        /// </summary>
        [Parameterize(
             ParameterLabel = "Create Table",
             Description = "This option determines how the creation of tables is handled in the destination table: \nAlways: The script will always create a new table in the target database, even if it already exists (existing data will be overwritten). All constraints other than the primary key will be deleted. \nNever: The script will not create a new table. It requires the table to already exist in the target database. If the table is not present in the destination database, it will be skipped. \nIf Not Exists: The script will only create a new table if it does not already exist in the target database."
        )]
        public TableCreateAction CreateTableAction
        {
            get => _createTableAction;
            set
            {
                // Always recreates the table, so upsert and audit-field CDC are switched off for
                // it; other values keep their current settings.
                _createTableAction = value;

                Upsert = value != TableCreateAction.Always && Upsert;
                UseAuditFieldCdc = value != TableCreateAction.Always && UseAuditFieldCdc;
            }
        }

        /// <summary>
        /// Sets <see cref="DbWriteStrategyType.Synchronize"/> as write strategy when enabled
        /// </summary>
        [Parameterize(
            Description = "This functionality allows you to update existing rows in the destination table if they already exist or insert rows if the rows do not exist by using the primary key to compare records. "
            )]
        public bool Upsert { get; set; } = true;

        private bool _useAuditFieldCdc;
        /// <summary>
        /// When enabled, uses CDC Audit fields in the db entities to do a differential sync
        /// <para>Default is false</para>
        /// </summary>
        [Parameterize(
             Description = "This advanced option is only applicable when you provide a data model file for both source and destination with CDC audit fields configured in the entities. it enables you to take advantage of incremental loading based on the CDC audit field configured in source and destination.")]
        public bool UseAuditFieldCdc
        {
            get => _useAuditFieldCdc;

            set
            {
                _useAuditFieldCdc = value;
                // Turning CDC on also turns on Upsert, but turning it off leaves Upsert as it is.
                // Assigning CreateTableAction Always after this clears both again.
                Upsert = value || Upsert;
            }
        }

        /// <summary>
        /// This value is copied to both sets of writer options on the destination.
        /// </summary>
        [Parameterize(
             Description = "Choose whether to maintain the existing IDs from the source data (if any) or use the destination database's default mechanism for generating new IDs."
             )]
        public bool PreserveSystemGeneratedIds { get; set; }

        /// <summary>
        /// Whether <see cref="Upsert"/> has been changed from upsert to insert because
        /// no non pks were found in an Entity.
        /// </summary>
        public bool UpsertChangedToInsert { get; set; }

        /// <summary>
        /// For Database to Database copy task.
        /// Converting multiple entities to one denormalized entity.
        /// </summary>
        [Parameterize(
             Description = "Choose whether to use single or multiple entities of the source database to populate a single target (DeNormalized) entity. DataModelQuery will be used to achieve this.")]
        public bool UseMultipleSourceEntities { get; set; }

        /// <summary>
        /// When set to true, the schema name of the source tables is kept in the target;
        /// otherwise the default schema of the target database is used.
        /// </summary>
        [Parameterize(
             Description = "Select this option if you want to maintain the schema name of the tables from the source database in the destination. Deselecting it will use the default schema of the target database.",
             ParameterLabel = "Keep Source Schema")]
        public bool KeepSourceSchemaName { get; set; }

        /// <summary>
        /// Gets or sets the number of records to be loaded in one batch of Bulk Load.
        /// Default value is 100,000
        /// </summary>
        [Parameterize(
            Description = "This enables optimization of data transfer performance by specifying the number of records per batch for bulk loading.")]
        public int BulkLoadBatchSize { get; set; } = 100000;
    }
}
