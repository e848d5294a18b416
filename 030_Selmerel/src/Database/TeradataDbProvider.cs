/*
 * Supplies the Teradata dialect to the shared provider base. The constructor marks the provider as
 * unreleased and not writable, with upper-case field names and no spaces allowed in names. Schema
 * reading goes through the driver's GetSchema collections: Indexes, then IndexColumns for each
 * index, and ForeignKeys grouped by constraint name. PopulatePrimaryKeys builds on the index
 * reading, so a table's primary key comes from index rows flagged PRIMARY. Names are never quoted,
 * the CREATE TABLE text inlines the primary key clause as a single statement, and generated keys
 * are read with @@identity on the caller's connection and transaction.
 */
namespace Selmerel.Database
{
	using System;
	using System.Collections.Specialized;
	using System.Data;
	using System.Data.OleDb;
	using System.Data.Common;
	using System.Text;

	using Selmerel.Core;
	using static Selmerel.Localization.Localizable;

	using Index = Selmerel.Core.Index;

	/// <summary>
	/// Summary description for TeradataProvider.
	/// </summary>
	public class TeradataDbProvider : DbProviderBase
	{
		/// <summary>
		/// CanWrite is false and IsNotReleased is true, while bulk insert and parallel writes stay
		/// enabled; array insert, synchronization and reverse engineering are switched off.
		/// </summary>
		public TeradataDbProvider( IDbProviderDriver driver )
			: base( driver )
		{
			this.IsNotReleased= true;
			this._ProviderType = DataProviderType.Teradata;
			this.Name =  "Teradata";
			this.CanRead = true;
			this.CanWrite = false;
			this.SupportsDatabaseList = true;
			this.CurrentDateSql = "SELECT getdate() ";
			this.CurrentDateFunction ="getdate()";
			this.SupportsSynchronization = false;
			this.SupportsBulkInsert = true;
			this.SupportsArrayInsert = false;
			this.AllowsSpacesInNames = false;
			this.AllowsCaseSensitiveFieldNames = false;
			this.NeedsDatabaseForConnection = false;
			this.SupportsParallelWrites = true;
			this.SupportsReverseEngineering = false;
			this.UseUpperCaseFieldNames = true;
		}

		/// <summary>
		/// Collection and column names used to identify databases; FillDatabaseList reads
		/// database_name and falls back to SCHEMA_NAME when the returned table lacks that column.
		/// </summary>
		protected override string DatabaseCollectionName
		{
			get{ return "Schemata"; }
		}

		protected override string DatabaseColumnName
		{
			get{ return "database_name"; }
		}

		protected override string DataTypeColumnName => "COLUMN_TYPE";

		public override bool SupportsSystemGeneratedKeys => true;

		public override bool SupportsSequenceObjects => false;

		/// <summary>
		/// Parameter names keep the @ prefix, while GetParameterMarker always writes a positional ?
		/// into the SQL text.
		/// </summary>
		public override string ParameterPrefix
		{
			get{ return "@"; }
		}
		public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Teradata);

		public override int MaxColumnNameLength => 64;

		#region Capabilities

		public override int MaxTableNameLength => 64;

		public string LicenseCode => "Teradata";

		#endregion

		/// <summary>
		/// Puts TOP in front of the Limit value, so a Limit of 100 gives "TOP 100".
		/// </summary>
		public override string GetTopLimit()
		{
			return "TOP " + Limit;
		}
		private const string SqlObtainSystemGeneratedKeyStatement = "select @@identity";

		public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null )
		{
			var key = 0L;
			try
			{
				//----- Obtain system identity generated key
				using (IDbCommand command = this.CreateCommand(SqlObtainSystemGeneratedKeyStatement, connection, transaction))
				{
					key = Convert.ToInt64(this.ExecuteScalar(command));
				}
			}
			catch(DbException ex)
			{
				throw new DbProviderException(Messages.ErrorWhileObtainingSystemDefinedKey.Text + ex.Message, ex);
			}
			catch(FormatException fex)
			{
				throw new DbProviderException(Messages.ErrorWhileConvertingKeyToInt64.Text, fex);
			}

			return key;
		}


		/// <summary>
		/// Fills the localized Strings templates with server, database and user; with
		/// includeDatabase false, a template without the database is used.
		/// </summary>
		public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
		{
			return includeDatabase
				? string.Format(Strings.TeradataP0_DBP1UserP2, info.Server, info.Database, info.User)
				: string.Format(Strings.TeradataP0_UserP1, info.Server, info.User);
		}
		#region Parameter name handling
		/// <summary>
		/// Every parameter becomes a positional ? whatever its name, so parameters must be supplied
		/// in the order their markers appear.
		/// </summary>
		public override string GetParameterMarker(string name)
		{
			return "?";
		}
		#endregion

		#region Verification
		/// <summary>
		/// A database name is required only when CheckForDatabase is true, and only after the base
		/// checks have passed.
		/// </summary>
		public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
		{
			base.VerifyDatabaseInfo (info, CheckForDatabase);
			if(CheckForDatabase && string.IsNullOrEmpty(info.Database))
				throw new DbProviderException(string.Format(Messages.DatabaseNameMustBeProvided.Text));
		}
		#endregion

		#region Query/Command Generation
		/// <summary>
		/// Columns are written as "name  type" and joined by " , ". NOT NULL is added only for
		/// non-nullable columns and AUTO_INCREMENT for system-generated ones. Column names are not
		/// quoted.
		/// </summary>
		public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
		{

			StringBuilder sb = new StringBuilder();

			// append each column definition
			bool first = true;
			foreach(TableColumn col in table.Columns)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					sb.Append(" , ");
				}

				sb.AppendFormat("{0}  {1} ", col.Name, GetColumnTypeString(col));

				if( !col.AllowsNull)
				{
					sb.Append("NOT NULL ");
				}
				if (col.IsSystemGenerated)
				{
					sb.Append("AUTO_INCREMENT ");
				}

				sb.Append("\n");
			}

			// Create Table script
			string query= string.Empty;
			// Temporary tables get CREATE TEMPORARY TABLE with the bare name and never a primary
			// key clause.
			if(isTemp)
			{
				query = $"CREATE TEMPORARY TABLE {table.Name}\n ({sb})\n";
			}
			else
			{
				// The key clause is inlined after a leading comma, so a key on ID yields "...
				// ,PRIMARY KEY (ID) )". Because of this the method always returns exactly one
				// statement.
				string primaryKeyScript = string.Empty;
				if (generatePrimaryKey)
				{
					primaryKeyScript = GetCreatePrimaryKeyScript(table);
					if(!string.IsNullOrEmpty(primaryKeyScript))
						primaryKeyScript = "," + primaryKeyScript;
				}

				query = $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} ( {sb} {primaryKeyScript} )\n\n";
			}

			return new string[]{query};
		}

		#region Create Primary Key script
		/// <summary>
		/// Returns a bare PRIMARY KEY (a, b) clause rather than a full statement, listing
		/// PrimaryKeyColumns in order. It is empty when the table has no key columns, and
		/// GetCreateTableScript then leaves it out.
		/// </summary>
		public override string GetCreatePrimaryKeyScript(Table table)
		{
			if(table.PrimaryKeyColumns.Length == 0)
				return string.Empty;
			string query = "PRIMARY KEY (";

			for(int i=0; i<table.PrimaryKeyColumns.Length; i++)
			{
				TableColumn col = table.PrimaryKeyColumns[i];
				if(i > 0)
					query += ", ";
				query += col.Name;
			}

			query += ")";
			return query;

		}
		#endregion

		#region populate table
		/// <summary>
		/// Fills an empty Schema with the database name and does nothing more, so the restriction
		/// arrays built later from table.Schema carry the database.
		/// </summary>
		protected override void PopulateTableProperties(DatabaseInfo dbInfo, Table table)
		{
			if(string.IsNullOrEmpty(table.Schema))
				table.Schema = dbInfo.Database;
		}
		#endregion

		#region Populate Primary keys
		/// <summary>
		/// Takes the key from index metadata. Each index flagged IsPrimaryKeyConstraint supplies
		/// the constraint name, and its columns get PrimaryKeySequence 0, 1, 2 in index column
		/// order. If several indexes are flagged, the last one's name remains and each one restarts
		/// numbering at 0.
		/// </summary>
		public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			foreach(Index index in GetIndexes(table, dbInfo))
			{
				if(index.IsPrimaryKeyConstraint)
				{
					table.PrimaryKeyConstraintName = index.Name;
					int keyNumber = 0;
					foreach (IndexColumn indexCol in index.Columns)
					{
						table.Columns[indexCol.Name].IsPrimaryKey = true;
						table.Columns[indexCol.Name].PrimaryKeySequence = keyNumber++;
					}
				}
			}
		}
		#endregion
		#region Table Name Handling
		/// <summary>
		/// Names are never quoted, and null becomes an empty string. With schema db1 and table T,
		/// the two-argument form gives db1.T.
		/// </summary>
		public override string BuildTableName(string tableName)
		{
			return tableName ?? "";
		}

		public override string BuildTableName(string schema, string tableName)
		{
			return string.IsNullOrEmpty(schema) ? tableName ?? "" : schema + "." + tableName;
		}

		#endregion
		#region Column Name Handling
		/// <summary>
		/// Both column builders join with a dot and no quoting; BuildFullColumnName ignores dbInfo
		/// and schema and gives only table.column.
		/// </summary>
		public override string BuildColumnName(string columnName)
		{
			return columnName ?? "";
		}

		public override string BuildColumnName(string tableName, string columnName)
		{
			return tableName + "." + columnName;
		}

		public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
		{
			return tableName + "." + columnName;
		}
		#endregion
		#region Drop table object query generation
		/// <summary>
		/// Drop scripts use ALTER TABLE ... DROP PRIMARY KEY or DROP FOREIGN KEY, and the foreign
		/// key name goes through the single-argument BuildTableName.
		/// </summary>
		public override string GetDropPrimaryKeyScript(Table table)
		{
			return "ALTER TABLE " + BuildTableName(table) + " DROP PRIMARY KEY\n";
		}

		public override string GetDropForeignKeyScript(ForeignKey foreignKey)
		{
			return $"ALTER TABLE {BuildTableName(foreignKey.Table)} DROP FOREIGN KEY {BuildTableName(foreignKey.Name)}\n";
		}

		/// <summary>
		/// A null index name is replaced on the index object itself before use. Primary-key and
		/// unique constraints are dropped through ALTER TABLE on the owning table; any other index
		/// is dropped with DROP INDEX schema.name.
		/// </summary>
		public override string GetDropIndexScript(Index index)
		{
			if(index.Name == null)
				index.Name = string.Empty;

			if(index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
				return "ALTER TABLE " + BuildTableName(index.TableSchema, index.TableName) + " DROP INDEX " + BuildTableName(index.Name);

			return "DROP INDEX " + BuildTableName(index.TableSchema, index.Name) + " ";
		}
		#endregion
		#endregion

		#region Reading schema
		/// <summary>
		/// Fills a three-slot restriction array. Slot 0 gets the database when one is set, slot 1
		/// gets the table name only when tableInfo has one, and slot 2 stays null. A null tableInfo
		/// restricts by database alone.
		/// </summary>
		public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
		{
			string[] restrictions = new string[3];

			if(tableInfo != null)
			{
				if(string.IsNullOrEmpty(info.Database))
					restrictions [0] = null;
				else
					restrictions[0] = info.Database;
				if(!string.IsNullOrEmpty(tableInfo.Name))
					restrictions[1] = tableInfo.Name;
			}
			else
			{
				if(!string.IsNullOrEmpty(info.Database))
					restrictions[0] = info.Database;
			}

			return restrictions;
		}

		/// <summary>
		/// Restriction array for the column query: schema, then table name, then null so that every
		/// column matches.
		/// </summary>
		public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
		{
			return new string[]{tableInfo.Schema, tableInfo.Name, null};
		}

		/// <summary>
		/// After the base builds the column, a LABEL value equal to auto_increment in any letter
		/// case marks it as system-generated. A DBNull label is read as empty and leaves the flag
		/// untouched.
		/// </summary>
		protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
		{
			TableColumn column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);
			string ident = row["LABEL"] is DBNull ? string.Empty : Convert.ToString(row["LABEL"]);
			if(ident.ToLower() == "auto_increment")
				column.IsSystemGenerated = true;

			return column;
		}

		/// <summary>
		/// Maps TABLE_TYPE onto TableObjectTypes regardless of letter case; any other type returns
		/// null, so that row produces no TableInfo.
		/// </summary>
		protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
		{
			string tableName = Convert.ToString(row["TABLE_NAME"]);
			string schema = Convert.ToString(row["TABLE_SCHEMA"]);
			string tableType = Convert.ToString(row["TABLE_TYPE"]);

			TableInfo info = new TableInfo(tableName, schema);
			switch(tableType.ToUpper())
			{
				case "TABLE":
					info.TableType = TableObjectTypes.Table;
					break;
				case "VIEW":
					info.TableType = TableObjectTypes.View;
					break;
				case "SYSTEM TABLE":
					info.TableType = TableObjectTypes.SystemTable;
					break;
				case "SYSTEM VIEW":
					info.TableType = TableObjectTypes.SystemView;
					break;
				default:
					return null;
			}
			return info;
		}

		/// <summary>
		/// Reads each row's database name from DatabaseColumnName, otherwise from SCHEMA_NAME,
		/// otherwise throws. An empty table returns an empty list without any column check. Every
		/// exception, including the one thrown here, is rewrapped as DbProviderException with its
		/// message kept.
		/// </summary>
		protected override StringCollection FillDatabaseList(DataTable table)
		{
			try
			{
				StringCollection dbList = new StringCollection();
				foreach (DataRow row in table.Rows)
				{
					string dbName = string.Empty;
					if(table.Columns.Contains(DatabaseColumnName))
						dbName = Convert.ToString(row[DatabaseColumnName]);
					else if(table.Columns.Contains("SCHEMA_NAME"))
						dbName = Convert.ToString(row["SCHEMA_NAME"]);
					else
						throw new DbProviderException(Messages.ServerDidNotReturnAListOfDatabases_ThisMayBeAnUsupportedDatabaseVersion.Text);
					dbList.Add(dbName);
				}
				return dbList;
			}
			catch(Exception ex)
			{
				throw new DbProviderException(ex.Message,ex);
			}
		}
		#region Read Indexes
		/// <summary>
		/// Restricts the Indexes collection by database, schema and table, and wraps driver errors
		/// with the table's full name. It then builds the list from the rows that come back.
		/// </summary>
		protected override IndexList GetIndexes(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo)
		{
			string[] indexRestrictions = new string[3];
			indexRestrictions[0] = tableInfo.Database;
			indexRestrictions[1] = tableInfo.Schema;
			indexRestrictions[2] = tableInfo.Name;

			DataTable schemaTable = null;
			try
			{
				schemaTable = GetSchema(connection, "Indexes", indexRestrictions);
			}
			catch(DbException oex)
			{
				throw new DbProviderException(string.Format(Messages.ErrorObtainingIndexesForTableP0_P1.Text, tableInfo.FullName, oex.Message), oex);
			}

			IndexList indexes = GetIndexesFromDataTable((DbConnection)connection, dbInfo, schemaTable);

			return indexes;

		}

		/// <summary>
		/// Each row becomes one Index whose TableSchema copies INDEX_SCHEMA, with UNIQUE and
		/// PRIMARY converted to booleans. Columns are fetched per index, so a table with n indexes
		/// costs n further schema queries.
		/// </summary>
		private IndexList GetIndexesFromDataTable(DbConnection connection, DatabaseInfo dbInfo, DataTable table)
		{
			IndexList list = new IndexList();
			foreach (DataRow row in table.Rows)
			{
				Index index = new Index()
				{
					Schema = Convert.ToString(row["INDEX_SCHEMA"])
				};
				index.Name = Convert.ToString(row["INDEX_NAME"]);
				index.TableSchema = index.Schema;
				index.TableName = Convert.ToString(row["TABLE_NAME"]);
				index.IsUnique = Convert.ToBoolean(row["UNIQUE"]);
				index.IsPrimaryKeyConstraint = Convert.ToBoolean(row["PRIMARY"]);
				GetIndexColumns(connection, dbInfo, index);
				list.Add(index);
			}
			return list;
		}
		/// <summary>
		/// Queries IndexColumns restricted by schema and table, leaving slots 0, 3 and 4 null. Only
		/// rows whose INDEX_NAME exactly equals this index's name are kept, and columns are added
		/// in row order, which PopulatePrimaryKeys uses as the key sequence.
		/// </summary>
		private void GetIndexColumns(DbConnection connection, DatabaseInfo dbInfo, Index index)
		{
			string[] columnRestrictions = new string [5];
			columnRestrictions[1] = index.Schema;
			columnRestrictions[2] = index.TableName;
			try
			{
				DataTable indexesTable = GetSchema(connection, "IndexColumns", columnRestrictions);
				foreach (DataRow row in indexesTable.Rows)
				{
					if(index.Name == Convert.ToString(row["INDEX_NAME"]))
					{
						IndexColumn icol = new IndexColumn()
						{
							Name = Convert.ToString(row["COLUMN_NAME"])
						};
						index.Columns.Add(icol);
					}
				}
			}
			catch(DbException ex)
			{
				throw new DbProviderException(string.Format(Messages.ErrorObtainingIndexesForIndexP0_P1_P2.Text, index.Schema,index.Name, ex.Message), ex);
			}
		}

		#endregion

		#region read foreign keys
		/// <summary>
		/// Groups rows by INDEX_NAME in arrival order. A name that differs from the previous row
		/// starts a new ForeignKey (referenced table from PK_TABLE_*, referencing table from
		/// FK_TABLE_*), which is added to the table; an equal name appends one more column pair.
		/// This relies on each constraint's rows being adjacent. pktable and fktable hold the row's
		/// PK and FK column names.
		/// </summary>
		protected override void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			try
			{
				string[] restrictions = new string[3];
				restrictions[0]= dbInfo.Database;
				restrictions[1]= table.Schema;
				restrictions[2]= table.Name;
				DataTable fkschema = this.GetSchema(connection, "ForeignKeys", restrictions);

				ForeignKey key=null;
				string strConstraintName = string.Empty;
				foreach(DataRow row in fkschema.Rows)
				{
					string constraintName = Convert.ToString(row["INDEX_NAME"]);
					string pktable = Convert.ToString(row["PK_COLUMN_NAME"]);
					string fktable = Convert.ToString(row["FK_COLUMN_NAME"]);
					if( constraintName != strConstraintName)
					{
						strConstraintName = constraintName;
						ForeignKey foreignKey= new ForeignKey(new TableInfo(Convert.ToString(row["PK_TABLE_NAME"]), Convert.ToString(row["PK_TABLE_SCHEMA"])), new TableInfo(Convert.ToString(row["FK_TABLE_NAME"]), Convert.ToString(row["FK_TABLE_SCHEMA"]))) {Name = strConstraintName};
						key = foreignKey;
						table.ForeignKeys.Add(key);
						key.Columns.Add( new ForeignKeyColumn(pktable, fktable) );
					}
					else
					{
						key?.Columns.Add( new ForeignKeyColumn(pktable, fktable) );
					}
				}
			}
			catch(DbException ex)
			{
				throw new DbProviderException(string.Format(Messages.ErrorObtainingForeignKeys_P0.Text, ex.Message));
			}
			catch(InvalidOperationException ioex)
			{
				throw new DbProviderException(string.Format(Messages.ErrorObtainingForeignKeysForTableP0_P1.Text, table.Name, ioex.Message), ioex);
			}
		}

		#endregion
		#endregion

		#region rename object query generation
		/// <summary>
		/// Rename scripts qualify the old name through BuildTableName but pass the new name bare.
		/// Index and view renames use the schema-qualified old name.
		/// </summary>
		public override string GetRenameTableScript(TableInfo info, string newName)
		{
			return "RENAME TABLE " + BuildTableName(info) + " TO " + newName ;
		}

		public override string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
		{
			return $"ALTER TABLE {BuildTableName(info)} RENAME COLUMN {columnName} TO {newColumnName}\n" ;
		}

		public override string GetRenameIndexScript(string schema, string IndexName, string newName)
		{
			return $"RENAME INDEX {BuildTableName(schema, IndexName)} TO {newName}\n" ;
		}

		public override string GetRenameViewScript(string schema, string name, string newName)
		{
			return $"RENAME VIEW {BuildTableName(schema, name)} TO {newName}\n" ;
		}
		public override string GetRenamePrimaryKeyScript(string schema, string name, string newName)
		{
			return string.Empty; //Not Supported by Teradata
		}
		public override string GetRenameConstraintScript(string schema, string name, string newName)
		{
			return string.Empty; //Not Supported by Teradata
		}
		#endregion rename object query generation
	}
}
