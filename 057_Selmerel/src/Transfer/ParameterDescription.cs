/*
 * Parameter help texts are grouped by operation, each group a nested static class of string
 * constants, along with an array of the generic names that DataModelBase uses. Because these are
 * const strings, attribute arguments can use them directly, as the Description values in
 * JsonToDatabaseContext do. Const values are copied into the code that uses them at compile time,
 * so changing one takes effect only after that code is recompiled.
 */
namespace Selmerel.Transfer
{
	/// <summary>
	/// Contains static descriptions used for parameterization across all project items, documents, and transformations.  
	/// These descriptions are specifically designed to help users understand what each parameter represents during parameterization.
	/// </summary>
	public static class ParameterDescription
	{
		/// <summary>
		/// The five entries equal the DataModelBase values other than NoDescription. Being static
		/// readonly rather than const, the array cannot appear in an attribute argument, and
		/// readonly fixes only the array reference, not its elements.
		/// </summary>
		public static readonly string[] BaseNames = new string[]
		{
			"BaseDataModelPathDescription",
			"BaseDatabaseDescription",
			"BaseDataModelViewDescription",
			"BaseTableNameDescription",
			"BaseEntityNameDescription",

		};
		/// <summary>
		/// Short labels for the API connection fields: base URL, user name and password.
		/// </summary>
		public static class APIToDatabaseCopy
		{
			public const string BaseURL = "Base URL for the provided API";
			public const string UserName = "Username for authentication";
			public const string Password = "Password for authentication";
		}

		/// <summary>
		/// Apart from NoDescription, these values are identifiers rather than prose, and they match
		/// BaseNames entry for entry, so a new one belongs in both places.
		/// </summary>
		public static class DataModelBase
		{
			public const string SourceDataModelFilePath = "BaseDataModelPathDescription";
			public const string SourceDatabaseConnection = "BaseDatabaseDescription";
			public const string DataModelViewName = "BaseDataModelViewDescription";
			public const string TableNames = "BaseTableNameDescription";
			public const string EntityNames = "BaseEntityNameDescription";
			/// <summary>
			/// Unlike the other members, this is a literal phrase and is not listed in BaseNames.
			/// </summary>
			public const string NoDescription = "(No Description)";

		}
		/// <summary>
		/// Full prose texts for the database copy operation. JsonToDatabaseContext takes the
		/// descriptions for its connection, data model path and mapping file path parameters from
		/// here.
		/// </summary>
		public static class DatabaseCopy
		{
			public const string SourceDataModelFilePath = "Define your source data's structure using a data model file. This is helpful for complex data relationships, required for using Change Data Capture (CDC) functionality, and enables dependency calculation. Leave it blank if your data has a straightforward structure and dependency calculation is not needed.";
			public const string SourceDatabaseConnection = "This field allows you to select the existing database connection that contains the source data you want to copy.";
			public const string DataModelViewName = "Specify the data model view.";
			public const string TableNames = "Choose the specific tables you want to copy from the source database. Leaving this field empty will copy all tables.";
			public const string EntityNames = "Select the specific entities to include in this operation. Leave this field empty to process all entities. Only enabled if data model is provided.";
			public const string BulkLoadBatchSize = "This enables optimization of data transfer performance by specifying the number of records per batch for bulk loading.";
			public const string KeepSourceSchemaName = "Select this option if you want to maintain the schema name of the tables from the source database in the destination. Deselecting it will use the default schema of the target database.";
			public const string Upsert = "This functionality allows you to update existing rows in the destination table if they already exist or insert rows if the rows do not exist by using the primary key to compare records. ";
			public const string UseAuditFieldCDC = "This advanced option is only applicable when you provide a data model file for both source and destination with CDC audit fields configured in the entities. it enables you to take advantage of incremental loading based on the CDC audit field configured in source and destination.";
			public const string UseMultipleSourceEntities = "Choose whether to use single or multiple entities of the source database to populate a single target (DeNormalized) entity. DataModelQuery will be used to achieve this.";
			public const string PreserveSystemGeneratedIDs = "Choose whether to maintain the existing IDs from the source data (if any) or use the destination database's default mechanism for generating new IDs.";
			/// <summary>
			/// Each of the three modes follows a "\n", so the modes appear on separate lines
			/// wherever the text is printed unchanged.
			/// </summary>
			public const string CreateTable = "This option determines how the creation of tables is handled in the destination table: \nAlways: The script will always create a new table in the target database, even if it already exists (existing data will be overwritten). All constraints other than the primary key will be deleted. \nNever: The script will not create a new table. It requires the table to already exist in the target database. If the table is not present in the destination database, it will be skipped. \nIf Not Exists: The script will only create a new table if it does not already exist in the target database.";
			public const string TargetDatabaseConnectionName = "Select the existing database connection where you want to copy the data.";
			public const string TargetDataModelFilePath = "Specify the location of a data model file that defines the structure of your destination data.";
			public const string MappingFilePath = "Specify the file path for the mapping that defines the mapping between the source and target data models.";
		}
		/// <summary>
		/// Texts for the deletion operation. Unlike its siblings, DataModelViewName here holds the
		/// generic identifier from BaseNames instead of its own sentence.
		/// </summary>
		public static class DatabaseDelete
		{
			public const string SourceDataModelFilePath = "This field specifies the location of the data model file you want to use for the deletion process.";
			public const string SourceDatabaseConnection = "Select the existing database connection to be used. This connection should be defined in the project's shared connections.";
			public const string DataModelViewName = "BaseDataModelViewDescription";
			public const string TableNames = "Select the specific tables to include in this operation. Leave this field empty to process all tables.";
			public const string EntityNames = "Select the specific entities to include in this operation. Leave this field empty to process all entities. Only enabled if data model is provided.";
			/// <summary>
			/// The two action types are separated by "\n" in the same way as the copy group's
			/// CreateTable text.
			/// </summary>
			public const string ActionType = "This option determines how the deletion script is handled. You can choose between: \nExecuteScript: This option directly executes the generated deletion script on the database. \nWriteScriptToFile: This option generates the deletion script as a file, allowing you to review and potentially modify it before execution. ";
			public const string UseTransaction = "Enabling this option ensures the entire deletion process is treated as a single unit. If any errors occur during deletion, the entire operation is rolled back, preventing partial data loss.";
			public const string DropTables = "Selecting this option permanently removes the tables along with their data, indexes, primary key constraints, and foreign key constraints. ";
			public const string DropIndexes = "This option specifically deletes indexes from the selected tables. This can be helpful for optimizing queries if the indexes are no longer needed. ";
			public const string TruncateTable = "This option removes all data from the tables while preserving the table structure itself.  ";
			public const string DropPrimaryKey = "Selecting this option removes the primary key constraint from the selected tables. ";
			public const string DropForeignKey = "This option removes the foreign key relationships between the tables. ";
		}
		/// <summary>
		/// Texts for the text conversion operation: the input and output locations, and the option
		/// groups for speech, document and Excel sources.
		/// </summary>
		public static class TextConvertor
        {
			public const string SourceFilePath = "Specify the file path of the input data source.";
			public const string OutputDirectory = "Specify the file path where the extracted text will be saved.";
			public const string SpeechConverterOptions = "Configuration options to convert speech data into text.";
			public const string TextConverterOptions = "Configuration options to extract text from various documents.";
			public const string ExcelConverterOptions = "Configuration options to extract text from Excel files.";
		}
	}
}
