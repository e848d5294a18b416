/*
 * Supplies the Sybase dialect to the shared provider base. The constructor sets the capability
 * flags, and the overrides emit SQL text with bracket-quoted names, IDENTITY columns, sp_rename
 * calls and SET IDENTITY_INSERT toggles. Table creation returns the CREATE TABLE and a separate
 * ALTER TABLE primary-key statement, which must run in that order. Generated keys are read back
 * with @@identity on the caller's own connection and transaction, so the read has to follow the
 * insert in that same session. Name checks enforce a 32-character limit and a fixed set of allowed
 * first characters.
 */
namespace Selmerel.Database{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Data.Common;
	using System.Text;

	using Selmerel.Core;
	using static Selmerel.Localization.Localizable;


	/// <summary>
	/// Summary description for SybaseProvider.
	/// </summary>
	public class SybaseDbProviderDDTek : DbProviderBase
    {
		/// <summary>
		/// Sets the provider type, the display name and the capability flags, including both bulk
		/// and array insert support and GETDATE() as the current-date expression.
		/// </summary>
		public SybaseDbProviderDDTek( IDbProviderDriver driver )
			: base( driver )
		{
			this._ProviderType = DataProviderType.Sybase;
			this.Name =  "Sybase";
			this.CanRead = true;
			this.CanWrite = true;
			this.SupportsBulkInsert = true;
			this.SupportsArrayInsert = true;
			this.SupportsDatabaseList = true;
			this.CurrentDateSql = "SELECT GETDATE()";
			this.CurrentDateFunction ="GETDATE()";
			this.NeedsDatabaseForConnection = false;
		}

		public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Sybase);

		public override bool SupportsSequenceObjects => false;

		public override bool SupportsSystemGeneratedKeys => true;

		public string LicenseCode => "Sybase";

		/// <summary>
		/// Runs the base checks first, then rejects any DatabaseInfo whose Database is null or
		/// empty, so Sybase always requires a database name.
		/// </summary>
		public override void VerifyDatabaseInfo(DatabaseInfo info)
		{
			base.VerifyDatabaseInfo (info);
			if (string.IsNullOrEmpty(info.Database))
				throw new DbProviderException(string.Format(Messages.DatabaseNameMustBeProvided1.Text));
		}

		/// <summary>
		/// With UseCurrentDatabase the method returns early and ignores every other field. Example:
		/// Server srv1, Database sales, User bob, without Windows authentication, gives "Sybase -
		/// Legacy: srv1; DB: sales; User: bob.". With includeDatabase false the server is left out
		/// as well, giving "Sybase - Legacy: User: bob.".
		/// </summary>
		public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
		{
			string detail="Sybase - Legacy: ";
			if (info.UseCurrentDatabase)
			{
				detail += "Use Current Working Database";
				return detail;
			}
			if (includeDatabase)
				detail= detail + info.Server + "; " + "DB: " + info.Database + "; " ;

			if (info.UseWindowsAuthentication)
				detail += "Trusted Connection";
			else
				detail= detail + "User: " + info.User +".";

			return detail;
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
				throw new DbProviderException(Messages.ErrorWhileObtainingSystemDefinedKey1.Text+ex.Message, ex);
			}
			catch(FormatException fex)
			{
				throw new DbProviderException(Messages.ErrorWhileConvertingKeyToInt641.Text, fex);
			}

			return key;
		}

		protected override void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			base.PopulateForeignKeys(dbInfo, connection, table);
		}

		/// <summary>
		/// Restriction array for the column schema query: schema and table name go in the first two
		/// slots, and the third is left null so that every column matches.
		/// </summary>
		public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
		{
			return new string[]{tableInfo.Schema, tableInfo.Name, null};
		}

		/// <summary>
		/// Emitted before explicit values are written into an IDENTITY column;
		/// GetEnableIdentityGenerationScript turns it OFF again. Both end with a newline so they
		/// can be concatenated into one script.
		/// </summary>
		public override string GetDisableIdentityGenerationScript(TableInfo tableInfo)
		{
			return "SET IDENTITY_INSERT " + BuildTableName(tableInfo) + " ON\n";
		}

		public override string GetEnableIdentityGenerationScript(TableInfo tableInfo)
		{
			return "SET IDENTITY_INSERT " + BuildTableName(tableInfo) + " OFF\n";
		}

		/// <summary>
		/// Each column becomes "[name] type", with IDENTITY added for system-generated columns.
		/// Those columns are forced to NOT NULL even when AllowsNull is set. Definitions are joined
		/// by ",\n".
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
					sb.Append(",\n");
				}
				sb.Append($"[{col.Name}] {GetColumnTypeString(col)} ");

				if (col.IsSystemGenerated)
				{
					sb.Append("IDENTITY ");
				}
				if( col.AllowsNull && !col.IsSystemGenerated)
				{
					sb.Append("NULL");
				}
				else
				{
					sb.Append("NOT NULL");
				}
				sb.Append("\n");
			}


			string query = string.Empty;
			// Temporary tables keep their raw name, so a leading # is not bracketed, and they get
			// no primary key statement.
			if(isTemp)
			{
				query = $"CREATE TABLE {table.Name} \n( {sb} )\n\n";

				return new string[]{query};
			}

			query = $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} \n( {sb} )\n\n";

			if (!generatePrimaryKey)
				return new string[]{query};

			// The key is a separate ALTER TABLE statement returned as the second element; for a
			// table without key columns that element is an empty string.
			string primaryKey = GetCreatePrimaryKeyScript(table);

			return new string[]{query, primaryKey};

		}

		/// <summary>
		/// Names the constraint PK_ followed by the full table name with its dots turned into
		/// underscores, so dbo.Orders becomes PK_dbo_Orders. The key columns are listed bracketed,
		/// one per line, in PrimaryKeyColumns order.
		/// </summary>
		public override string GetCreatePrimaryKeyScript(Table table)
		{
			TableColumn[] pkcols = table.PrimaryKeyColumns;

			if ( pkcols.Length == 0 )
			{
				return string.Empty;
			}

			string query = string.Empty;
			string pkName = FullTableName(table).Replace('.', '_');
			query += $"ALTER TABLE {BuildTableName(table.Schema, table.Name)} ADD CONSTRAINT [PK_{pkName}] PRIMARY KEY  NONCLUSTERED ( \n";
			for( int i=0; i < pkcols.Length; i++)
			{
				if(i != 0)
				{
					query += ",\n";
				}
				query += $"[{pkcols[i].Name}]";
			}
			query += "\n)\n";

			return query;
		}

        /// <summary>
        /// Adds the schema and a dot only when a schema is given; the name stays unbracketed
        /// because sp_rename receives it inside a quoted string.
        /// </summary>
        private string FullNameForSP(string schema, string name)
        {
            string preSchema = string.IsNullOrEmpty(schema) ? string.Empty : schema + ".";
            return  preSchema + name;
        }
		/// <summary>
		/// Every rename script calls sp_rename. Column and index renames add the 'COLUMN' or
		/// 'INDEX' type argument, and a column is qualified as table.column. The new name is always
		/// passed unqualified.
		/// </summary>
		public override string GetRenameTableScript(TableInfo info, string newName)
		{
			return $"sp_rename '{FullNameForSP(info.Schema, info.Name)}', '{newName}'";
		}

		public override string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
		{
			return $"sp_rename '{FullNameForSP(info.Schema, info.Name)}.{columnName}', '{newColumnName}', 'COLUMN'";
		}


		public override string GetRenameIndexScript(string schema, string indexName, string newName)
		{
			return $"sp_rename '{FullNameForSP(schema, indexName)}', '{newName}', 'INDEX'";
		}

		public override string GetRenameViewScript(string schema, string name, string newName)
		{
			return  $"sp_rename '{FullNameForSP( schema, name)}', '{newName}'";
		}
		public override string GetRenamePrimaryKeyScript(string schema, string name, string newName)
		{
			return $"sp_rename '{FullNameForSP(schema, name)}', '{newName}'";
		}

		public override string GetRenameConstraintScript(string schema, string name, string newName)
		{
			return $"sp_rename '{FullNameForSP(schema, name)}', '{newName}'";
		}

		/// <summary>
		/// Temporary table names start with #, which BuildTableName leaves unbracketed when no
		/// schema is given.
		/// </summary>
		public override string TempTablePrefix => "#";

		public override int MaxTableNameLength => 32;

		public override int MaxColumnNameLength => 32;

		/// <summary>
		/// Adds a VerificationError to the context instead of throwing, so one verification pass
		/// can collect every invalid name.
		/// </summary>
		protected override void VerifyObjectName(VerificationContext context, string name, string objectType)
		{
			if( ! IsNameValid( name ))
			{
				string message = string.Format("{0} name <{1}> is invalid. Sybase name must be less than 32 characters and must begin with a letter, digit, #, $, or '_'.", objectType, name);
				context.Messages.Add(new VerificationError(message, objectType));
			}

		}
		/// <summary>
		/// Brackets each part, so schema dbo and table Orders give [dbo].[Orders]. Without a
		/// schema, a name starting with # is returned as is and any other name becomes [Orders].
		/// With a schema, a # name is still bracketed.
		/// </summary>
		public override string BuildTableName(string schema, string tableName)
		{
			if(string.IsNullOrEmpty(schema))
			{
				if(string.IsNullOrEmpty(tableName) || tableName[0] != '#')
					return "[" + tableName + "]";
				else
					return tableName;
			}
			else
				return $"[{schema}].[{tableName}]";
		}
		/// <summary>
		/// A valid name is non-empty, at most MaxTableNameLength (32) characters long, and starts
		/// with a letter or one of _ $ #. For example, "$tmp" passes and "-x" fails on its first
		/// character.
		/// </summary>
		protected override bool IsNameValid(string name)
		{
			string startLettersValid = "_$#";

			if(string.IsNullOrEmpty(name))
				return false;

			if(name.Length > MaxTableNameLength)
				return false;
			if(!char.IsLetter (name [0]) && startLettersValid.IndexOf(name [0]) < 0)
				return false;

			return true;
		}
	}
}
