/*
 * Surrogate key and compression choices, plus BackgroundTaskNames, a set of string identifiers for
 * background tasks.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer.Workflow
{
    public enum SurrogateKeyType
    {
        /// <summary>
        /// Integer is the zero default.
        /// </summary>
        Integer, Guid
    }

    public enum CompressionAction
    {
        Compress, Decompress
    }

    /// <summary>
    /// Several values differ from their constant names: PrimaryKeyDetector is
    /// "DataModelPrimaryKeyDetector", ExportFromDatabaseToFiles is "ExportDataToFiles" and
    /// CheckDatabaseReferentialIntegrity is "CheckReferentialIntegrity". Renaming a constant keeps
    /// its value, but editing a value changes the identifier that every user of the constant
    /// receives.
    /// </summary>
    public static class BackgroundTaskNames
    {
        public const string PrimaryKeyDetector = "DataModelPrimaryKeyDetector";
        
        public const string ForeignKeyDetector = "DataModelForeignKeyDetector";
        
        public const string DataModelConsolidation = "DataModelConsolidation";

        public const string DataModelUnion = "DataModelUnion";

        public const string TruncateDatabaseTables = "TruncateDatabaseTables";

        public const string CopyDatabase = "CopyDatabase";

        public const string DatabaseMigrationWithKeyMapping = "DatabaseMigrationWithKeyMapping";
        public const string DatabaseToDatabaseCopy = "DatabaseToDatabaseCopy";
        public const string DataModelToDatabaseCopy = "DataModelToDatabaseCopy";
        public const string DataModelToDataModelCopy = "DataModelToDataModelCopy";
        public const string ImportIntoDatabaseFromFiles = "ImportIntoDatabaseFromFiles";
        public const string ExportFromDatabaseToFiles = "ExportDataToFiles";
        
        public const string Synchronizer = "DataModelSynchronizer";

        public const string ErwinConverter = "DataModelErwinConverter";
        public const string ForwardEngineer = "DataModelForwardEngineer";
        public const string PurgeJobHistory = "PurgeJobHistory";
        public const string DataModelDeployment = "DataModelDeployment";
        public const string CheckDatabaseReferentialIntegrity = "CheckReferentialIntegrity";
        
        public const string VerifyDataModel = "VerifyDataModel";
    }
}
