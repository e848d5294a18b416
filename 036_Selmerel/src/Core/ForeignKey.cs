/*
 * Describes a foreign key as a child Table, a ReferencedTable and a list of column pairs, and
 * turns it into schema commands. IsDifferent checks the pairs against another key, and IsValid
 * checks them against real tables. Drop and Create wrap drop and create statements in
 * SqlSchemaCommand objects, each with a localized progress message. Name reads and writes
 * ConstraintName.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core;

[Serializable]
public class ForeignKey : SchemaItem
{
    private TableInfo _table;

    public ForeignKeyColumnList Columns { get; } = new ForeignKeyColumnList();

    public ForeignKey()
    {
    }

    public ForeignKey(TableInfo table, TableInfo referencedTable)
    {
        Table = table;
        ReferencedTable = referencedTable;
    }

    public bool IsCaseSensitive { get; set; }
    public TableInfo ReferencedTable { get; set; }

    public TableInfo Table
    {
        get { return _table; }
        set
        {
            // A Table passed in is stored as a new TableInfo built from it; any other TableInfo is
            // stored as given.
            if (value is Table)
            {
                _table = new TableInfo(value);
            }
            else
            {
                _table = value;
            }
        }
    }

    [XmlIgnore]
    [IgnoreDataMember]
    public object Tag { get; set; }

    [IgnoreDataMember]
    [XmlAttribute]
    public string ConstraintName { get; set; }

    [XmlAttribute]
    public string ParentAlias { get; set; }

    [XmlAttribute]
    public string ChildAlias { get; set; }

    public override string Name
    {
        get => ConstraintName;
        set => ConstraintName = value;
    }

    /// <summary>
    /// Pair order is ignored, and constraint names and tables are not compared. When the counts are
    /// equal, each pair here only needs some match in other, so (A,B),(A,B) against (A,B),(C,D)
    /// counts as the same.
    /// </summary>
    public bool IsDifferent(ForeignKey other, bool isCaseSensitive = false)
    {
        var comparer = isCaseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase;

        if (this.Columns.Count != other.Columns.Count)
        {
            return true;
        }

        return this.Columns.All(col =>
            other.Columns.Any(item =>
                comparer.Compare(item.PrimaryColumn, col.PrimaryColumn) == 0 &&
                comparer.Compare(item.ForeignColumn, col.ForeignColumn) == 0
            )
        ) == false;
    }

    public SqlSchemaCommand Drop()
    {
        return new SqlSchemaCommand(
            this,
            new SqlDropForeignKey(this),
            Selmerel.Localization.Localizable.Strings.DroppingForeignKeyP0_ChildTableP1,
            ConstraintName, Table.FullName
        );
    }

    public SqlSchemaCommand Create(IDbProvider provider)
    {
        // Table and ReferencedTable must be non-null here. The create statement receives a clone
        // of this key whose two tables have Database set to null.
        ForeignKey GetFkCopyWithoutDatabase()
        {
            var fk = this.CloneObject();
            fk.Table.Database = null;
            fk.ReferencedTable.Database = null;
            return fk;
        }

        return new SqlSchemaCommand(this, new SqlCreateForeignKey(GetFkCopyWithoutDatabase()),
            Selmerel.Localization.Localizable.Strings.CreatingForeignKeyP0, ConstraintName);
    }

    public bool IsValid(Table parentTable, Table childTable)
    {
        // A key with no pairs is never valid.
        return Columns.Count != 0 && Columns.All(column =>
            parentTable.Columns.Contains(column.PrimaryColumn) && childTable.Columns.Contains(column.ForeignColumn)
        );
    }

    public string GetConstraintFullName(string tableName)
    {
       return $"[{tableName}].[{ConstraintName}]";
    }
}
