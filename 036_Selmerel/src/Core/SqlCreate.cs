/*
 * Models schema statements as tree nodes: creating, altering, renaming and dropping tables,
 * creating and dropping foreign keys and indexes, column definitions and transaction control.
 * Constructors copy metadata from Table, TableColumn, ForeignKey, Index and TableInfo objects into
 * public fields. Most nodes' Accept passes the node to a matching SqlVisitorBase method, and that
 * is how a visitor walks the tree. GetCreateColumn in SqlCreate is the shared column mapping used
 * by SqlAlterTable, while SqlCreateTable's constructor and CreateColumn build column definitions
 * their own way.
 */
namespace Selmerel.Core;

[Serializable]
public abstract class SqlCreate : SqlDdl
{
	public bool OrReplace;

	/// <summary>
	/// Maps one TableColumn to a full column definition and carries over its default value, default
	/// constraint name, previous name and tag. Identity comes from IsSystemGenerated, and NOT NULL
	/// is the inverse of AllowsNull. RequiresLength is true when the column either requires or
	/// merely allows a length, so a column with only IsLengthAllowed still gets RequiresLength.
	/// Length is cast to int.
	/// </summary>
	protected SqlCreateColumn GetCreateColumn(TableColumn column)
	{
		return new SqlCreateColumn
		{
			Name             = column.Name,
			PreviousName     = column.PreviousColumnName,
			Tag              = column.Tag,
			ColumnType       = new SqlCreateColumnType
			{
				DataType        = column.DataType,
				CoreDbType      = column.CoreDbType,
				TypeName        = column.DbDataTypeName,
				Length          = (int)column.Length,
				Precision       = column.DecimalLength,
				RequiresLength  = column.IsLengthRequired || column.IsLengthAllowed,
				AllowsPrecision = column.IsDecimalAllowed
			},
			IsIdentity       = column.IsSystemGenerated,
			IsNotNull        = !column.AllowsNull,
			DBDefaultValue   = column.DBDefaultValue,
			DefaultConstraintName = column.DefaultConstraintName,
			IsPrimaryKey     = column.IsPrimaryKey
		};
	}
}

[Serializable]
public abstract class SqlCreateIndexBase : SqlCreate
{
	/// <summary>
	/// Keywords collected by the subclass constructors, such as UNIQUE, CLUSTERED, NONCLUSTERED or
	/// COLUMNSTORE, kept in the order they were added.
	/// </summary>
	public readonly List<string> Attributes = [];

	public readonly List<SqlIndexColumn> Columns = [];

	public bool DropIfExists;

	/// <summary>
	/// The parameterless constructors leave IndexName and TableName null; the Index-based
	/// constructors fill both.
	/// </summary>
	public SqlObject? IndexName;

	public bool IsClustered;

	public bool IsPrimaryConstraint;

	public bool IsUniqueConstraint;

	public SqlObject? TableName;
}

[Serializable]
public class SqlCreateTable : SqlCreate
{
	public SqlCreateTable() {
	}

	/// <summary>
	/// Copies each table column in order, but more narrowly than GetCreateColumn: CoreDbType,
	/// DataType, the default value, default constraint name, previous name and tag are left unset.
	/// </summary>
	public SqlCreateTable(Table table)
	{
		Name   = table.Name;
		Schema = table.Schema;

		foreach (var c in table.Columns)
		{
			var column = new SqlCreateColumn
			{
				Name = c.Name,
				ColumnType = new SqlCreateColumnType
				{
					TypeName        = c.DbDataTypeName,
					Length          = (int)c.Length,
					Precision       = c.DecimalLength,
					RequiresLength  = c.IsLengthRequired || c.IsLengthAllowed,
					AllowsPrecision = c.IsDecimalAllowed,
				},
				IsIdentity = c.IsSystemGenerated,
				IsNotNull  = !c.AllowsNull,
				IsPrimaryKey = c.IsPrimaryKey
			};

			Columns.Add(column);
		}
	}


	public string Name;
	public string Schema;

	/// <summary>
	/// The Table constructor fills this in table order; AddColumn appends to the end.
	/// </summary>
	public List<SqlCreateColumn> Columns = [];
	/// <summary>
	/// Starts as an empty SqlCreateIndex; neither constructor here fills it.
	/// </summary>
	public SqlCreateIndex PrimaryIndex = new ();

	/// <summary>
	/// Builds a column definition without adding it to Columns; AddColumn is the appending form.
	/// Zero means no length or precision: a length of 10 with no decimals gives AllowsLength true
	/// and AllowsPrecision false, while RequiresLength, TypeName and DataType stay unset.
	/// </summary>
	public SqlCreateColumn CreateColumn(
		string name,
		CoreDbType type,
		int length   = 0,
		int @decimal = 0)
	{
		var c = new SqlCreateColumn
		{
			Name       = name,
			ColumnType = new SqlCreateColumnType
			{
				CoreDbType      = type,
				Length          = length,
				Precision       = @decimal,
				AllowsLength    = length != 0,
				AllowsPrecision = @decimal != 0
			}
		};

		return c;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CreateTable(this);
	}

	public void AddColumn(string name, CoreDbType type, int length = 0, int @decimal = 0)
	{
		Columns.Add(CreateColumn(name, type, length, @decimal));
	}
}

/// <summary>
/// Gets its column list from the SqlCreateTable(Table) constructor and adds DropIfExists and an
/// optional Query.
/// </summary>
public class SqlCreateTemporaryTable(Table table) : SqlCreateTable(table)
{
	public bool DropIfExists;
	
	public SqlQuery Query { get; set; }
	
	internal override void Accept(SqlVisitorBase visitor)
	{
		// Routes to the same CreateTable visitor method as its base, so DropIfExists and Query
		// reach the visitor only through this object.
		visitor.CreateTable(this);
	}
}

[Serializable]
public class SqlRenameTable : SqlDdl
{
	public SqlObject Name;
	/// <summary>
	/// The old name is a qualified SqlObject, while the new name is a bare string.
	/// </summary>
	public string NewName;
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.RenameTable(this);
	}
}

[Serializable]
public class SqlCreateForeignKey : SqlCreate
{
	/// <summary>
	/// Stays false unless the two-argument constructor sets it.
	/// </summary>
	public bool CheckIfColumnExist;

	public string ConstraintName;

	public readonly List<SqlForeignKeyColumn> Columns = new ();

	public string Name;

	public SqlObject References;

	public SqlObject Table;

	public SqlCreateForeignKey()
	{
	}

	/// <summary>
	/// Wraps the key's table and referenced table in SqlObject nodes and copies its column pairs in
	/// order; an empty column list yields a key with no columns.
	/// </summary>
	public SqlCreateForeignKey(ForeignKey key)
	{
		Name           = key.Name;
		ConstraintName = key.ConstraintName;

		Table      = new SqlObject(key.Table);
		References = new SqlObject(key.ReferencedTable);

		foreach (var c in key.Columns)
		{
			Columns.Add(new SqlForeignKeyColumn
			{
				ForeignColumn = c.ForeignColumn,
				PrimaryColumn = c.PrimaryColumn
			});
		}
	}

	/// <summary>
	/// Runs the ForeignKey constructor first, then sets the flag.
	/// </summary>
	public SqlCreateForeignKey(ForeignKey key, bool checkIfColumnExist):this(key)
	{
		CheckIfColumnExist = checkIfColumnExist;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CreateForeignKey(this);
	}

}

[Serializable]
public class SqlForeignKeyColumn : SqlBase
{
	public string ForeignColumn;
	public string PrimaryColumn;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.ForeignKeyColumn(this);
	}
}

[Serializable]
public class SqlDropForeignKey : SqlBase
{
	public SqlDropForeignKey()
	{
	}

	/// <summary>
	/// Copies only the key's name and table; its columns and constraint name are not copied.
	/// </summary>
	public SqlDropForeignKey(ForeignKey key)
	{
		Name  = new SqlObject(key.Name);
		Table = new SqlObject(key.Table);
	}

	public SqlObject Name;
	public SqlObject Table;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.DropForeignKey(this);
	}
}

[Serializable]
public class SqlCreateColumn : SqlBase
{
	public string DBDefaultValue;
	
	public string DefaultConstraintName;

	public List<string> Attributes = [];

	public SqlCreateColumnType ColumnType { get; set; }

	public bool IsIdentity;
	public bool IsNotNull;
	public bool IsPrimaryKey;
	public string Name;
	public string PreviousName;
	/// <summary>
	/// GetCreateColumn carries this over from TableColumn.Tag; nothing here reads it.
	/// </summary>
	public object? Tag;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CreateColumn(this);
	}
}

[Serializable]
public class SqlCreateColumnType : SqlBase
{
	/// <summary>
	/// AllowsLength and RequiresLength come from different builders. CreateColumn sets AllowsLength
	/// from a non-zero length, while GetCreateColumn and the SqlCreateTable(Table) constructor set
	/// RequiresLength instead and leave AllowsLength false.
	/// </summary>
	public bool AllowsLength;
	public bool AllowsPrecision;
	public CoreDbType CoreDbType;
	public DataType DataType;
	public int Length;
	public int Precision;
	public bool RequiresLength;

	public string TypeName;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CreateColumnType(this);
	}
}

[Serializable]
public class SqlDropTable : SqlDdl
{
	public SqlDropTable()
	{
	}

	public SqlDropTable(TableInfo tableInfo)
	{
		// Copies database, schema and name; Server stays null.
		Name = new SqlObject(tableInfo);
	}

	public SqlObject Name;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.DropTable(this);
	}
}

public class SqlSetTransactionIsolationLevel : SqlBase
{
	public SqlSetTransactionIsolationLevel(System.Data.IsolationLevel isolationLevel)
	{
		IsolationLevel = isolationLevel;
	}
	
	public System.Data.IsolationLevel IsolationLevel { get; set; }
	
	internal override void Accept(SqlVisitorBase visitor)
	{
		throw new NotSupportedException();
	}
}

/// <summary>
/// The begin, commit and rollback nodes each carry only an optional Name and each dispatch to their
/// own visitor method.
/// </summary>
public class SqlBeginTransaction : SqlBase
{
	public string? Name { get; set; }

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.BeginTransaction(this);
	}
}

public class SqlCommitTransaction : SqlBase 
{
	public string? Name { get; set; }
	
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CommitTransaction(this);
	}
}

public class SqlRollbackTransaction : SqlBase
{
	public string? Name { get; set; }
	
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.RollbackTransaction(this);
	}
}

[Serializable]
public class SqlIndexColumn : SqlBase
{
	public bool IsDescending;
	public string Name;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.IndexColumn(this);
	}
}

[Serializable]
public class SqlCreateIndex : SqlCreateIndexBase
{
	/// <summary>
	/// Separate from the inherited IsPrimaryConstraint: the Index constructor below fills only this
	/// flag, while SqlDropIndex fills the inherited one.
	/// </summary>
	public bool IsPrimaryKeyConstraint;
	public readonly List<string> IncludeColumns = new ();

	public SqlCreateIndex()
	{
	}

	/// <summary>
	/// Runs the Index constructor, then sets DropIfExists.
	/// </summary>
	public SqlCreateIndex(Index index, bool dropIfExists)
		:this(index)
	{
		DropIfExists = dropIfExists;
	}

	public SqlCreateIndex(Index index)
	{
		IndexName = new SqlObject
		{
			Name = index.Name,
		};

		TableName = new SqlObject
		{
			Name     = index.TableName,
			Schema   = index.TableSchema,
			Database = index.TableDatabase,
		};

		foreach (var c in index.Columns)
		{
			Columns.Add(new SqlIndexColumn
			{
				Name         = c.Name,
				IsDescending = c.IsDescending
			});
		}

		// List.AddRange throws ArgumentNullException if index.IncludeColumns is null.
		IncludeColumns.AddRange(index.IncludeColumns);

		// A unique clustered index yields Attributes [UNIQUE, CLUSTERED]. A non-unique
		// nonclustered one yields a single empty-string entry, because the clustered check always
		// adds one item.
		if (index.IsUnique)
			Attributes.Add("UNIQUE");
		Attributes.Add(index.IsClustered ? "CLUSTERED" : string.Empty);
		IsClustered = index.IsClustered;
		IsUniqueConstraint = index.IsUniqueConstraint;
		IsPrimaryKeyConstraint = index.IsPrimaryKeyConstraint;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.CreateIndex(this);
	}
}

[Serializable]
public class SqlCreateColumnStoreIndex : SqlCreateIndexBase
{
	public bool IsColumnStore;

	public SqlCreateColumnStoreIndex()
	{
	}

	public SqlCreateColumnStoreIndex(Index index, bool dropIfExists)
		:this(index)
	{
		DropIfExists = dropIfExists;
	}

	/// <summary>
	/// Unlike SqlCreateIndex, takes no UNIQUE keyword and no include columns from the index;
	/// Attributes ends as [CLUSTERED or NONCLUSTERED, COLUMNSTORE] and IsColumnStore is set.
	/// </summary>
	public SqlCreateColumnStoreIndex(Index index)
	{
		IndexName = new SqlObject
		{
			Name = index.Name,
		};

		TableName = new SqlObject
		{
			Name     = index.TableName,
			Schema   = index.TableSchema,
			Database = index.TableDatabase,
		};
		
		foreach (var c in index.Columns)
		{
			Columns.Add(new SqlIndexColumn
			{
				Name         = c.Name,
				IsDescending = c.IsDescending
			});
		}
		
		Attributes.Add(index.IsClustered ? "CLUSTERED" : "NONCLUSTERED");
		Attributes.Add("COLUMNSTORE");
		IsClustered = index.IsClustered;
		IsColumnStore = true;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		// Uses the same CreateIndex visitor method as SqlCreateIndex.
		visitor.CreateIndex(this);
	}
}

[Serializable]
public class SqlDropIndex : SqlCreateIndexBase 
{
	public SqlDropIndex()
	{
	}

	/// <summary>
	/// Copies names and flags but no columns. A null TableSchema falls back to the index's own
	/// Schema, so an index with TableSchema null and Schema sales targets sales.
	/// </summary>
	public SqlDropIndex(Index index)
	{
		IndexName = new SqlObject
		{
			Name = index.Name,
		};

		TableName = new SqlObject
		{
			Name     = index.TableName,
			Schema   = index.TableSchema ?? index.Schema,
			Database = index.TableDatabase,
		};
		
		IsUniqueConstraint = index.IsUniqueConstraint;
		IsClustered        = index.IsClustered;
		
		// The chained assignment gives IsPrimaryConstraint and IsPkIndex the same value.
		IsPrimaryConstraint = IsPkIndex = index.IsPrimaryKeyConstraint;
	}

	public bool IsPkIndex;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.DropIndex(this);
	}
}

[Serializable]
public class SqlAlterTable : SqlCreate
{
	public readonly List<SqlAlterTableColumn> Columns = [];

	public Table Table;

	/// <summary>
	/// Turns each given column into a SqlAlterTableColumn through GetCreateColumn, in list order
	/// and all with the same action; the Table reference is kept, not copied.
	/// </summary>
	public SqlAlterTable(Table table, List<TableColumn> columns, AlterTableItemAction action)
	{
		Table = table;

		foreach (var c in columns)
		{
			var ac = new SqlAlterTableColumn
			{
				Create      = GetCreateColumn(c),
				AlterAction = action
			};
			Columns.Add(ac);
		}
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.AlterTable(this);
	}
}

[Serializable]
public abstract class SqlAlterTableItemBase : SqlDml
{
    public AlterTableItemAction AlterAction { get; set; }
}

[Serializable]
public class SqlAlterTableColumn : SqlAlterTableItemBase
{
    public SqlCreateColumn Create { get; set; }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.AlterColumn(this);
    }
}

public class AlterTable2 : SqlBase
{
    internal override void Accept(SqlVisitorBase visitor)
    {
	    throw new NotSupportedException();
    }
}

public abstract class AlterTableCommand : SqlBase
{
}

public class AlterTableDropColumn : AlterTableCommand
{
    public string ColumnName { get; set; }

    internal override void Accept(SqlVisitorBase visitor)
    {
	    throw new NotSupportedException();
    }
}

public class AlterTableAddColumn : AlterTableCommand
{
    public SqlCreateColumnType ColumnType { get; set; } = new ();

    internal override void Accept(SqlVisitorBase visitor)
    {
	    throw new NotSupportedException();
    }
}

public class AlterTableModifyColumn : AlterTableCommand
{
    public SqlCreateColumnType ColumnType { get; set; } = new ();

    internal override void Accept(SqlVisitorBase visitor)
    {
	    throw new NotSupportedException();
    }
}

public class AlterTableAddForeignKeyConstraint : AlterTableCommand
{
    ForeignKey foreignKey { get; set; }

    internal override void Accept(SqlVisitorBase visitor)
    {
	    throw new NotSupportedException();
    }
}

public class AlterTableDropForeignKeyConstraint : AlterTableCommand
{
    public ForeignKey ForeignKey { get; set; }

    internal override void Accept(SqlVisitorBase visitor)
    {
	    throw new NotSupportedException();
    }
}
