using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
	/// <summary>
	/// Provides information on a table.
	/// </summary>
	[Serializable, DebuggerDisplay("{FullName}")]
	public class TableInfo : SchemaItem, IComparable
	{
		public const string DragDropName = "Selmerel.Core.DatabaseTableInfoList";

        /// <summary>
        /// Name of table(s) for a DVDataReader.
        /// </summary>
        [Parameterize(Name = "Name", Direction = System.Data.ParameterDirection.Output)]
		public override string Name
		{
			get { return base.Name; }
			set { base.Name = value;}
		}

		/// <summary>
		/// Owning schema of the table, if available.
		/// New instances default this to an empty string until an owner has been resolved.
		/// </summary>
		[Parameterize(Name = "Owner", Direction = System.Data.ParameterDirection.Output, Group = 5)]
		public string Schema { get; set;} = string.Empty;

		/// <summary>
		/// Database containing the table, if available.
		/// </summary>
		public string Database;

		/// <summary>
		/// Identifier of the table.
		/// </summary>
		public string Id;

		/// <summary>
		/// Server hosting the table, if available.
		/// </summary>
		public string Server;

		/// <summary>
		/// Type of database object this table is, e.g., user table or view.
		/// New instances default this to <see cref="TableObjectTypes.Table"/>.
		/// </summary>
		public TableObjectTypes TableType { get; set; } = TableObjectTypes.Table;

		/// <summary>
		/// For columnar databases, type of table, e.g., fact or dimension. New instances start as <see cref="ColumnarTableTypes.None"/>
		/// </summary>
		public ColumnarTableTypes ColumnarTableType;

		/// <summary>
		/// Flag indicating whether table is queryable i.e. can be used in an SQL select query.
		/// </summary>
		public bool IsQueryable { get; set; } = true;

		/// <summary>
		/// Flag indicating whether table is updatable i.e. can be used in an SQL update/insert and other statements.
		/// </summary>
		public bool IsUpdateable { get; set; } = true;

        /// <summary>
		/// Default constructor.
		/// </summary>
		public TableInfo() {	}

        /// <summary>
        /// Copies naming, type and classification fields from another instance; Database, Server,
        /// Id and IsCdcEnabled are not copied. A null source leaves every default in place.
        /// </summary>
        public TableInfo(TableInfo other)
        {
            if (other == null)
                return;

            this.Name = other.Name;
            this.Schema = other.Schema;
            this.TableType = other.TableType;
            this.ColumnarTableType = other.ColumnarTableType;
            this.IsQueryable = other.IsQueryable;
            this.IsUpdateable = other.IsUpdateable;
            // Descriptor is shared by reference rather than duplicated, so both instances see
            // changes made to it.
            this.Descriptor = other.Descriptor;
            this.ActionName = other.ActionName;

            this.DataModelEntityType = other.DataModelEntityType;
            this.DimensionType = other.DimensionType;
        }

		public TableInfo(string name)
		{
			Name = name;
		}

        public TableInfo(string name, string schema)
        {
            Name = name;
            this.Schema = schema;
        }

        public TableInfo(string name, string schema, string database)
        {
            Name = name;
            this.Schema = schema;
            Database = database;
        }

        public TableInfo(string name, string schema, string database, string server)
        {
            Name = name;
            this.Schema = schema;
            Database = database;
            Server = server;
        }

        private string _actionName = string.Empty;

	    /// <summary>
	    /// Falls back to Name while no action name has been set, so an empty or null value behaves
	    /// as unset.
	    /// </summary>
	    public string ActionName
	    {
	        get
	        {
                if (string.IsNullOrEmpty(_actionName))
	                return Name;
	            return _actionName;
	        }
	        set { _actionName = value; }
	    }


		/// <summary>
		/// Gets or sets the data model entity type for the instance.
		/// Used to classify a Data Model table as Dimension or Fact
		/// </summary>
		public DataModelEntityType DataModelEntityType { get; set; }

		/// <summary>
		/// Gets or set the dimension type to classify the Data Model table as Dimension – SCD or Fixed
		/// </summary>
		public DimensionType DimensionType { get; set; }

		/// <summary>
		/// Returns full name of table i.e. dbName.schemaName.tableName if all available else returns whatever is available from the latter.
		/// </summary>
		[IgnoreDataMember]
		public string FullName
		{
			get
			{
				// An empty Schema returns the bare name even when Database is set, because a
				// database prefix without a schema would be ambiguous. Example: Name "Orders",
				// Schema "dbo", Database "Sales" gives "Sales.dbo.Orders".
				if (string.IsNullOrEmpty(Schema))
					return Name;

				if (string.IsNullOrWhiteSpace(Database))
					return Schema + "." + Name;

				return Database + "." + Schema + "." + Name;
			}
		}

		public bool IsEmpty
		{
			get
			{
                // A name made only of whitespace counts as empty.
                return string.IsNullOrWhiteSpace(Name);		
			}
		}

		/// <summary>
		/// Returns table name including schema if any i.e. schemaName.tableName.
		/// </summary>
		[IgnoreDataMember]
		public string SchemaTableName
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(Schema))
					return Schema + "." + Name;

				return Name;
			}
		}

		/// <summary>
		/// Comparisons by CompareTo ignore case, but Equals and GetHashCode use FullName with
		/// ordinal case, so "dbo.A" and "DBO.a" compare as 0 yet are not equal.
		/// </summary>
		private static readonly StringComparer stringComparer = JaldaLinContext.Comparers.CaseInsensitiveComparer;

		/// <summary>
		/// Descriptor associated with table (for use with TableDefinitions).
		/// </summary>
		public TableDescriptor Descriptor { get; set; }

		/// <summary>
		/// Flag indication whether table is cdc enabled (i.e. column 'SYS_CHANGE_VERSION' exists).
		/// </summary>
		public bool IsCdcEnabled { get; set; }

	    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public bool ExistsInModel { get; set; }

        public bool IsIntersect { get; set; } //#18770

        /// <summary>
        /// The ShouldSerialize methods below make the serializer write a member only when it
        /// differs from its default, keeping output small. IsQueryable and IsUpdateable default to
        /// true, so they are written only when false.
        /// </summary>
        public bool ShouldSerializeIsIntersect()
        {
            return IsIntersect;
        }
        public bool ShouldSerializeIsQueryable()
        {
            return  !IsQueryable;
        }
        public bool ShouldSerializeIsUpdateable()
        {
            return !IsUpdateable;
        }
 
        public bool ShouldSerializeIsCdcEnabled()
        {
            return IsCdcEnabled;
        }

        public bool ShouldSerializeDimensionType()
        {
             return DimensionType != DimensionType.None;
        }

        public bool ShouldSerializeDataModelEntityType()
        {
            return DataModelEntityType != DataModelEntityType.General;
        }

        public bool ShouldSerializeDescriptor()
        {
            return Descriptor != null;
        }

        public bool ShouldSerializeColumnarTableType()
        {
            return ColumnarTableType != ColumnarTableTypes.None;
        }

        public bool ShouldSerializeServer()
        {
            return !string.IsNullOrWhiteSpace(Server);
        }

        public bool ShouldSerializeDatabase()
        {
            return !string.IsNullOrWhiteSpace(Database);
        }

        public bool ShouldSerializeSchema()
        {
            return !string.IsNullOrWhiteSpace(Schema);
        }

        /// <summary>
        /// Constructs a MetaObject to be used as a Parameter to a TableInfo Type.
        /// </summary>
        /// <param name="name">Name to give to the returned MetaObject.</param>
        /// <returns>MetaObject that represents a TableInfo Parameter.</returns>
        public static MetaObject BuildTableInfoParamMetaObject(string name)
        {
            MetaObject metaObj = new MetaObject(name);
            MetaElement metaElementName = new MetaElement("Name", DataType.String);
            MetaElement metaElementOwner = new MetaElement("Schema", DataType.String);
            metaObj.Elements.Add(metaElementName);
            metaObj.Elements.Add(metaElementOwner);
            return metaObj;
        }

		/// <summary>
		/// Create a new table info instance from a dot-qualified table name.  If any part of the name is missing
		/// a default is applied.  This method always generates as valid instance, e.g., no exception is thrown
		/// if the full name is not valid.
		/// </summary>
		/// <param name="fullName"></param>
		/// <param name="defaultSchema"></param>
		/// <param name="defaultDatabase"></param>
		/// <returns></returns>
		public static TableInfo CreateFromFullName(string fullName, string defaultSchema = null, string defaultDatabase = null)
        {
            // Returns null for null or blank input, even though the summary says an instance is
            // always produced.
            if (string.IsNullOrWhiteSpace(fullName))
                return null;

            // Splits on every dot, so quoted names that contain dots are split as well. Example:
            // "Sales.dbo.Orders" gives Database "Sales", Schema "dbo" and Name "Orders". Four or
            // more parts keep the whole string as Name, with no schema or database.
            var fullNameParts = fullName.Split('.');

            switch (fullNameParts.Length)
            {
                case 1: return new TableInfo(fullNameParts[0], defaultSchema, defaultDatabase);
                case 2: return new TableInfo(fullNameParts[1], fullNameParts[0], defaultDatabase);
                case 3: return new TableInfo(fullNameParts[2], fullNameParts[1], fullNameParts[0]);
                default: return new TableInfo(fullName);
            }
        }

		public override string ToString()
		{
			return FullName;
		}

		/// <summary>
		/// Ordering goes by Name first, then by Schema only when both schemas are set, then by
		/// Database. Anything that is not a TableInfo, including null, sorts first with -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			var myInfo = obj as TableInfo;

			if (myInfo == null)
				return -1;

			var result = stringComparer.Compare(Name, myInfo.Name);

			if (result != 0)
				return result;

		    if (!string.IsNullOrWhiteSpace(Schema) && !string.IsNullOrWhiteSpace(myInfo.Schema))
		        result = stringComparer.Compare(Schema, myInfo.Schema);

		    if (result != 0)
				return result;

            // Databases are treated as equal when both are blank. When only one is blank, the
            // comparer decides.
            if (string.IsNullOrWhiteSpace(Database) && string.IsNullOrWhiteSpace(myInfo.Database))
				return 0;

			return stringComparer.Compare(Database, myInfo.Database);
		}

		public override bool Equals(object obj)
		{
			if (obj is TableInfo myInfo)
			{
				// FullName is empty only when Name is empty and Schema is empty, so the CompareTo
				// fallback applies only to nameless tables.
				if (!string.IsNullOrWhiteSpace(FullName))
					return FullName.Equals(myInfo.FullName);

				return CompareTo(obj) == 0;
			}
			
			return false;
		}

		/// <summary>
		/// A missing schema is resolved to that side's connection user before comparing. Names and
		/// schemas are compared here with ordinal case.
		/// </summary>
		public bool IsSame(DatabaseInfo myInfo, DatabaseInfo otherInfo, TableInfo otherTable)
		{
			var mySchema = string.IsNullOrEmpty(Schema) ? myInfo.User : Schema;
			var otherSchema = string.IsNullOrEmpty(otherTable.Schema) ? otherInfo.User : otherTable.Schema;

			return mySchema == otherSchema && Name == otherTable.Name;
		}

		/// <summary>
		/// This must stay consistent with Equals, which compares FullName.
		/// </summary>
		public override int GetHashCode()
		{
			if (!string.IsNullOrWhiteSpace(FullName))
				return FullName.GetHashCode();

			return base.GetHashCode();
		}
	}

    /// <summary>
    /// Global class to provide parameterized table name and schema of the source table (see #17646)
    /// </summary>
    public class TableInfoParameterHelper
    {
        /// <summary>
        /// Name and Schema below read and write straight through to this DatabaseInfo, so setting
        /// them changes the shared source info.
        /// </summary>
        DatabaseInfo _lastDatabaseSourceInfo = null;

        public TableInfoParameterHelper(DatabaseInfo dbInfo)
        {
            _lastDatabaseSourceInfo = dbInfo;
        }

        /// <summary>
        /// Name of the source table in the database where Name and Schema are configured.
        /// </summary>
        [Parameterize(Name = "Name", Direction = System.Data.ParameterDirection.Input, Group = 5)]
        public string Name
        {
            get { return _lastDatabaseSourceInfo.TableName; }
            set { _lastDatabaseSourceInfo.TableName = value; }
        }

        /// <summary>
        /// Schema of the source table in the database where Name and Schema are configured.
        /// </summary>
        [Parameterize(Name = "Schema", Direction = System.Data.ParameterDirection.Input, Group = 5)]
        public string Schema
        {
            get { return _lastDatabaseSourceInfo.TableSchema; }
            set { _lastDatabaseSourceInfo.TableSchema = value; }
        }
    }

    public static class TableInfoExtensionMethods
    {
        /// <summary>
        /// Loads the schema for the specified table.
        /// </summary>
        /// <param name="tableInfo">Information about the table to load schema for.</param>
        /// <param name="dbInfo">Information about the database which has the table.</param>
        /// <returns>A Table object, or an exception if schema could not be loaded.</returns>
        public static Table LoadTableSchema(this TableInfo tableInfo, DatabaseInfo dbInfo, Action<string, bool, TraceSeverity> progressReporter = null)
        {
            try
            {
                var provider = dbInfo.GetProvider();

                progressReporter?.Invoke(string.Format(Strings.LoadingSchemaForTableP0, tableInfo.Name), false, TraceSeverity.Info);

			    // Only tables and views are loaded. Any other object type returns null rather than
			    // throwing.
			    switch (tableInfo.TableType)
                {
                    case TableObjectTypes.Table:
                    case TableObjectTypes.View:
                        var table = provider.GetTableSchema(tableInfo, dbInfo);
                        // Fills in the connection's database when the provider leaves it unset.
                        if (table.Database == null)
                            table.Database = dbInfo.Database;
                        return table;
                    default:
                        return null;
                }
            }
            catch (DbProviderException e)
            {
                throw new CPException(string.Format(Messages.ErrorWhileLoadingSchemaForTableP0_P1.Text,
                    tableInfo.FullName, e.Message), e);
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether table schema needs a sequence.  Sequences are needed if the provider
        /// supports sequences and does not provide identity columns as well.
        /// </summary>
        /// <param name="table"></param>
        /// <param name="dbInfo"></param>
        /// <returns></returns>
        public static bool NeedsSequence(this Table table, DatabaseInfo dbInfo)
        {
            var provider = dbInfo.GetProvider();

            // Providers with system-generated keys never need a sequence, even when they also
            // support sequence objects.
            if (provider.SupportsSystemGeneratedKeys)
                return false;

            return provider.SupportsSequenceObjects && table.ContainsIdentityColumn;
        }

        public static SqlSchemaCommand CreateSequence(this Table table)
        {
            // First throws if no column is system generated, so callers should check NeedsSequence
            // first.
            var systemGeneratedColumn = table.Columns.First(item => item.IsSystemGenerated);
            // When the column has no sequence name, one is built as Table_Column_Seq. Example:
            // table "Orders" and column "Id" give "Orders_Id_Seq". The SchemaSequence and the
            // message still use the column's own SequenceObjectName, which may be null.
            var sequenceName = new SqlObject(systemGeneratedColumn.SequenceObjectName ?? (table.Name + "_" + systemGeneratedColumn.Name + "_Seq"), table.Schema, table.Database);
            var createSequenceStatement = new SqlCreateSequence()
            {
                Name = sequenceName,
                StartWith = 1,
            };

            return new SqlSchemaCommand(new SchemaSequence { Name = systemGeneratedColumn.SequenceObjectName, StartAt = 1 }, createSequenceStatement,
                "Creating sequence {0}", systemGeneratedColumn.SequenceObjectName);
        }

        public static SqlSchemaCommand DropSequence(this Table table)
        {
            var systemGeneratedColumn = table.Columns.First(item => item.IsSystemGenerated);
            var sequenceName = new SqlObject(systemGeneratedColumn.SequenceObjectName ?? (table.Name + "_" + systemGeneratedColumn.Name + "_Seq"), table.Schema, table.Database);
            var dropSequenceStatement = new SqlDropSequence()
            {
                Name = sequenceName, CheckIfExists = true
            };

            return new SqlSchemaCommand(new SchemaSequence { Name = systemGeneratedColumn.SequenceObjectName, StartAt = 1 }, dropSequenceStatement,"Dropping Sequence {0}", systemGeneratedColumn.SequenceObjectName);
        }

        /// <summary>
        /// Generates drop command for a specified table item.
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static SqlSchemaCommand Drop(this TableInfo tableInfo, IDbProvider provider)
        {
            var sql = provider.GetDropTableScript(tableInfo);
            return new SqlSchemaCommand(tableInfo, new SqlSnippet(sql), "Dropping table '{0}'.", tableInfo.FullName);
        }

        /// <summary>
        /// Generates a SQL statement to rename the current table, with the new name specified in the parameters.
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <param name="newName"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static SqlSchemaCommand Rename(this TableInfo tableInfo, string newName, IDbProvider provider)
        {
            var sql = provider.GetRenameTableScript(tableInfo, newName);
            return new SqlSchemaCommand(tableInfo, new SqlSnippet(sql), "Renaming table {0} to '{1}'.", tableInfo.FullName, newName);
        }


		public static SqlSchemaCommand Drop(this SchemaItem item, IDbProvider provider)
		{
			switch (item)
			{
				// Order matters only for matching. Any other SchemaItem type throws.
				case Table table:
					return table.Drop(provider);
				case Index index:
					return index.Drop();
				case ForeignKey key:
					return key.Drop();
			}

			throw new CPException(string.Format("Unknown schema item '{0}'", item.Name));
		}

		public static IEnumerable<SqlSchemaCommand> Create(this Table table, IDbProvider provider, bool generatePrimaryKey = true, bool generateDrop = false)
		{
			var commands = new List<SqlSchemaCommand>();

		    // The drop goes first so that a create with generateDrop replaces an existing table.
		    if (generateDrop)
		    {
		        commands.Add(table.Drop(provider));
		    }

		    commands.AddRange(provider.GetCreateTableScript(table, false, false)
		                              .Select(command => new SqlSchemaCommand(table, new SqlSnippet(command), "Creating table '{0}'", table.SchemaTableName))
		                              .ToList());

			if (generatePrimaryKey)
			{
                // The constraint name is written onto the table before scripting, because the
                // provider reads it from the table when it builds the script.
                var primaryKeyIndex = table.Indexes.FirstOrDefault(o => o.IsPrimaryKeyConstraint);
				table.PrimaryKeyConstraintName = primaryKeyIndex == null ? null : primaryKeyIndex.Name;
				// Unlike CreatePrimaryKey, this adds the command even when the provider returns an
				// empty script.
				commands.Add(new SqlSchemaCommand(table, new SqlSnippet(provider.GetCreatePrimaryKeyScript(table)), "Creating primary key index for table '{0}'", table.FullName));
			}

			return commands;
		}

	    public static void CopyColumnDefaultConstraintNames(this Table table, Table source)
	    {
	        foreach (var column in table.Columns)
	        {
	            // Only columns that exist in both tables, matched by name, take the source's
	            // default constraint name.
	            if(source.Columns.Contains(column.Name))
	                column.DefaultConstraintName = source.Columns[column.Name].DefaultConstraintName;
	        }
	    }

		/// <summary>
		/// This is an iterator, so an unknown item throws only when the sequence is enumerated, not
		/// at the call.
		/// </summary>
		public static IEnumerable<SqlSchemaCommand> Create(this SchemaItem item, IDbProvider provider)
		{
			switch (item)
			{
				case Table table:
					// Uses the table overload's defaults, which include the primary key and no
					// drop.
					foreach (var command in table.Create(provider))
						yield return command;
					yield break;
				case Index index:
					yield return index.Create(provider);
					yield break;
				case ForeignKey key:
					yield return key.Create(provider);
					yield break;
			}

			throw new CPException(string.Format("Unknown schema item '{0}'", item.Name));
		}

        public static SqlSchemaCommand CreatePrimaryKey(this Table table, IDbProvider provider)
        {
            var sql = provider.GetCreatePrimaryKeyScript(table);
            // Returns null when the provider produces no script, so callers must skip null
            // commands.
            if (!string.IsNullOrWhiteSpace(sql))
            {
                return new SqlSchemaCommand(table, new SqlSnippet(sql), string.Format("Creating primary key constraint '{0}' on '{1}'", table.PrimaryKeyConstraintName, table.FullName));
            }

            return null;
        }
    }
}
