/*
 * Describes the tables and indexes of a match database in memory, then issues their create
 * statements through the database's provider. Create builds the settings, two record, fields,
 * q-gram, alternates and q-gram master table definitions, and CreateIndexes builds the index
 * definitions. Both only append to the Tables and Indexes lists, which RunCreateScripts then
 * executes, tables first and indexes after, so both build steps must run before it. Each table
 * passes through SetDbTypes to receive a provider type name and a fallback length. CreateDb
 * creates a new SQLite file, and CreateMatchesFoundTableIfNeeded adds the matches-found table only
 * when it is absent.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer.Match
{
    internal class MatchDbCreator
    {
	    /// <summary>
	    /// Table and column names used by the definitions below; several serve more than one table,
	    /// e.g. RecordID in the record, fields and alternates tables and Value in four tables.
	    /// </summary>
	    internal const string STR_Record = "Record";
	    internal const string STR_RecordID = "RecordID";
	    internal const string STR_RecordID1 = "RecordID1";
	    internal const string STR_RecordID2 = "RecordID2";
	    internal const string STR_FieldIndex = "FieldIndex";
	    internal const string STR_ID = "ID";
	    internal const string STR_Settings = "Settings";
	    internal const string STR_Value = "Value";
	    internal const string STR_Length = "Length";
	    internal const string STR_QgramMaster = "QgramMaster";
	    internal const string STR_QgramMasterID = "QgramMasterID";
	    internal const string STR_Fields = "Fields";
	    internal const string STR_Qgram = "Qgram";
	    internal const string STR_QgramPos = "QgramPos";
	    internal const string STR_Alternates = "Alternates";
	    internal const string STR_Alternate = "Alternate";
	    internal const string STR_InputValues = "InputValues";
	    internal const string STR_InputTable = "InputTable";
	    internal const string STR_MatchType = "MatchType";
	    internal const string STR_QgramCount = "QgramCount";
	    internal const string STR_MatchesFound = "MatchesFound";
	    internal const string STR_MatchPassIndex = "MatchPassIndex";
	    internal const string STR_Score = "Score";
	    internal const string STR_R1Value = "R1Value";
	    internal const string STR_R2Value = "R2Value";

	    private readonly DatabaseInfo DbInfo;
		private readonly IDbProvider Provider;
		/// <summary>
		/// Sizes the Value column of the Qgram table.
		/// </summary>
		private readonly int QgramLength;
		private readonly MatchSettings Settings;

		/// <summary>
		/// Each call to CreateIndexes appends again; nothing here clears this list.
		/// </summary>
		private readonly List<Index> Indexes = new List<Index>();
		/// <summary>
		/// CreateMatchesFoundTable appends here too, so a RunCreateScripts call after it also
		/// creates that table.
		/// </summary>
		private readonly List<Table> Tables = new List<Table>();

		public MatchDbCreator(DatabaseInfo dbInfo, MatchSettings settings)
		{
			DbInfo = dbInfo;
			Provider = dbInfo.GetProvider();
			Settings = settings;
			QgramLength = Settings.QgramSize;
		}

		internal Index[] GetIndexes => Indexes.ToArray();

		/// <summary>
		/// The call order here is the order in which RunCreateScripts creates the tables.
		/// </summary>
		public void Create()
		{
			CreateSettingsTable();
			CreateRecordTable1();
			CreateRecordTable2();
			CreateFieldsTable();
			CreateQGramTable();
			CreateAlternatesTable();
			CreateQgramMasterTable();
		}

		/// <summary>
		/// Tables are created before indexes because each index names an existing table.
		/// </summary>
		public void RunCreateScripts()
		{
			foreach (var table in Tables)
			{
				ExecuteCreateScript(table);
			}

			foreach (var index in Indexes)
			{
				var createIndexScript = Provider.GetCreateIndexScript(index);

				Provider.ExecuteNonQuery(createIndexScript, DbInfo);
			}
		}

		/// <summary>
		/// Runs each statement the provider returns for the table, in order, on DbInfo.
		/// </summary>
		internal void ExecuteCreateScript(Table table)
		{
			var dropTableScript = Provider.GetDropTableScript(table);
			var createTableScript = Provider.GetCreateTableScript(table, false, true);

			foreach (var query in createTableScript)
			{
				Provider.ExecuteNonQuery(query, DbInfo);
			}
		}

		internal Table CreateRecordTable1()
		{
			return CreateRecordTable("_1");
		}

		internal Table CreateRecordTable2()
		{
			return CreateRecordTable("_2");
		}

		/// <summary>
		/// Produces RecordID (primary key), InputValues (binary, 1024), QgramCount, then one
		/// nullable 128-character string column per match field; match fields "Email" and "Phone"
		/// give Record_1 columns RecordID, InputValues, QgramCount, Email and Phone.
		/// </summary>
		private Table CreateRecordTable(string suffix)
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_Record + suffix,
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_RecordID,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_InputValues,
				DataType = DataType.Binary,
				Length = 1024
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_QgramCount,
				DataType = DataType.Integer,
			});

			foreach (var matchField in Settings.MatchFields)
			{
				var column = new TableColumn
				{
					Name = matchField.Name,
					DataType = DataType.String,
					AllowsNull = true,
					Length = 128
				};

				result.Columns.Add(column);
			}

			// Runs after all columns are added so each one, including the match field columns,
			// gets a database type name.
			SetDbTypes(result);

			Tables.Add(result);

			return result;
		}

		/// <summary>
		/// The type spec is looked up before the Length fallback, so a column with Length 0 is
		/// typed with its original length and only afterwards gets 100.
		/// </summary>
		private void SetDbTypes(Table table)
		{
			foreach (TableColumn column in table.Columns)
			{
				var dbTypeSpec = Provider.DbTypeProcessor.GetDefaultDbTypeSpec(column);

				column.DbDataTypeName = dbTypeSpec.DatabaseTypeName;

				if (column.Length == 0)
					column.Length = 100;
			}
		}

		internal Table CreateAlternatesTable()
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_Alternates,
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_RecordID,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_FieldIndex,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_Alternate,
				DataType = DataType.String,
				Length = 50
			});

			// Added before SetDbTypes here, unlike the record tables; the order does not matter
			// because the list holds the same object that SetDbTypes changes.
			Tables.Add(result);

			SetDbTypes(result);

			return result;
		}

		/// <summary>
		/// The primary key spans master id, q-gram text and position; Value is as long as
		/// QgramSize, e.g. 3 characters for q-grams of three.
		/// </summary>
		internal Table CreateQGramTable()
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_Qgram,
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_QgramMasterID,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_Value,
				DataType = DataType.String,
				Length = QgramLength,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_QgramPos,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			Tables.Add(result);

			SetDbTypes(result);

			return result;
		}

		/// <summary>
		/// Only builds definitions in Indexes; nothing runs until RunCreateScripts.
		/// </summary>
		internal void CreateIndexes()
		{
			CreateQgramIndex();
			CreateFieldIndexes();
			CreateQgramMasterIndex();
		}

		private void CreateFieldIndexes()
		{
			// The name STR_FieldIndex is both this index's name and a column name on the Fields
			// table.
			var index1 = new Index
			{
				Name = STR_FieldIndex,
				Schema = DbInfo.Schema,
				TableName = STR_Fields
			};
			index1.AddColumn(STR_RecordID, false);
			index1.AddColumn(STR_FieldIndex, false);
			Indexes.Add(index1);

			var index2 = new Index
			{
				Name = "FieldIndex2",
				Schema = DbInfo.Schema,
				TableName = STR_Fields
			};
			index2.AddColumn(STR_QgramMasterID, false);
			index2.AddColumn(STR_FieldIndex, false);
			Indexes.Add(index2);
		}

		/// <summary>
		/// These indexes name only the QgramMasterID, Value and QgramPos columns of the Qgram table
		/// defined here.
		/// </summary>
		private void CreateQgramIndex()
		{
			// Both indexes cover the same three columns, one led by Value and the other by
			// QgramPos.
			var index = new Index
			{
				Name = "QgramIndex",
				Schema = DbInfo.Schema,
				TableName = STR_Qgram
			};
			index.AddColumn(STR_Value, false);
			index.AddColumn(STR_QgramPos, false);
			index.AddColumn(STR_QgramMasterID, false);
			Indexes.Add(index);

			var index2 = new Index
			{
				Name = "QgramIndex2",
				Schema = DbInfo.Schema,
				TableName = STR_Qgram
			};
			index2.AddColumn(STR_QgramPos, false);
			index2.AddColumn(STR_QgramMasterID, false);
			index2.AddColumn(STR_Value, false);
			Indexes.Add(index2);
		}

		/// <summary>
		/// The single binary column has no length set, so SetDbTypes gives it 100.
		/// </summary>
		internal Table CreateSettingsTable()
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_Settings
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_Value,
				DataType = DataType.Binary
			});

			Tables.Add(result);

			SetDbTypes(result);

			return result;
		}

		/// <summary>
		/// No column is marked as primary key; lookups by QgramMasterID rely on
		/// CreateQgramMasterIndex.
		/// </summary>
		internal Table CreateQgramMasterTable()
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_QgramMaster,
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_QgramMasterID,
				DataType = DataType.Integer,
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_Value,
				DataType = DataType.String,
				Length = 100,
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_QgramCount,
				DataType = DataType.Integer,
			});

			Tables.Add(result);

			SetDbTypes(result);

			return result;
		}

		private void CreateQgramMasterIndex()
		{
			var index = new Index
			{
				Name = "QgramMasterIndex",
				Schema = DbInfo.Schema,
				TableName = STR_QgramMaster
			};

			index.AddColumn(STR_QgramMasterID, false);

			Indexes.Add(index);
		}

		internal Table CreateFieldsTable()
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_Fields
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_RecordID,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_FieldIndex,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_QgramMasterID,
				DataType = DataType.String,
				Length = 20,
				IsPrimaryKey = true
			});

			Tables.Add(result);

			SetDbTypes(result);

			return result;
		}

		/// <summary>
		/// Create does not call this; it is reached through CreateMatchesFoundTableIfNeeded, and
		/// each pair of record ids can appear only once.
		/// </summary>
		internal Table CreateMatchesFoundTable()
		{
			var result = new Table
			{
				Schema = DbInfo.Schema,
				Name = STR_MatchesFound
			};

			result.Columns.Add(new TableColumn
			{
				Name = STR_RecordID1,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_RecordID2,
				DataType = DataType.Integer,
				IsPrimaryKey = true
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_MatchPassIndex,
				DataType = DataType.Integer
			});

			result.Columns.Add(new TableColumn
			{
				Name = STR_Score,
				DataType = DataType.Integer
			});

			Tables.Add(result);

			SetDbTypes(result);

			return result;
		}

		public void CreateMatchesFoundTableIfNeeded()
		{
			// Builds and registers the definition on every call, even when the table already
			// exists and nothing is created.
			var matchesFoundTable = CreateMatchesFoundTable();

			if (Provider.DoesTableExist(DbInfo, matchesFoundTable))
				return;

			ExecuteCreateScript(matchesFoundTable);
		}

		internal void CreateDb()
		{
			// Any other case, including a provider other than SQLite, throws the file-exists
			// message.
			if (Provider is SqliteDbProvider sqliteProvider && !FilePath.FileExists(DbInfo.Database))
			{
				sqliteProvider.CreateDatabase(DbInfo.Database, null, true);

				using var conn = DbInfo.CreateAndOpenConnection();
				// Set straight after the file is created and before any table exists, as SQLite
				// applies a new page size only to a database with no content yet.
				Provider.ExecuteNonQuery("pragma page_size=32768", conn);
			}
			else
			{
				throw new CPException(
					string.Format(Localizable.Messages.CannotCreateMatchDatabase_FileP0AlreadyExists.Text,
						DbInfo.Database));
			}
		}
	}
}
