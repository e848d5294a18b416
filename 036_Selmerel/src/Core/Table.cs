using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Summary description for Table.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{FullName}")]
    public class Table : TableInfo, IEntityNamed, INamed
    {
        public ColumnList Columns { get; } = new ColumnList();

        public TableComplexMemberList ComplexMembers { get; set; } = new TableComplexMemberList();

        public ForeignKeyList ForeignKeys { get; } = new ForeignKeyList();

        public ForeignKeyList ReferencingForeignKeys { get; } = new ForeignKeyList();

        public IndexList Indexes = new IndexList();

        /// <summary>
        /// Gets or Sets an external object reference.
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember][XmlIgnore]
        public object Tag;

        /// <summary>
        /// Gets whether this table contains a column bound to a sequence object.
        /// </summary>
        [IgnoreDataMember]
        public bool ContainsSequenceColumn => Columns.Any(column => !string.IsNullOrWhiteSpace(column.SequenceObjectName));

        /// <summary>
        /// Property which indicates whether default values on the column level should be ignored.
        /// This is required when the data will be written out to a new file and mapping will take it into
        /// account.
        /// </summary>
        [IgnoreDataMember]
        public bool IgnoreDefaults { get; set; }

        /// <summary>
        /// Gets whether this table contains a system generated column.
        /// </summary>
        [IgnoreDataMember]
        public bool ContainsIdentityColumn => Columns.Any(column => column.IsSystemGenerated);

        /// <summary>
        /// Gets whether this table contains a primary key column.
        /// </summary>
        [IgnoreDataMember]
        public bool ContainsPrimaryKey => Columns.Any(column => column.IsPrimaryKey);

        /// <summary>
        /// Gets whether this table contains a distribution key column.
        /// </summary>
        [IgnoreDataMember]
        public bool ContainsDistributionKey => Columns.Any(column => column.IsDistributionKey);

        /// <summary>
        /// Gets whether the table has secondary index defined.
        /// </summary>
        [IgnoreDataMember]
        public bool ContainsSecondaryIndex => Indexes.Any(index => index.IsSecondaryIndex);

        /// <summary>
        /// Name of the primary key constraint in the data table, if it exists.
        /// </summary>
        public string PrimaryKeyConstraintName { get; set; }

        /// <summary>
        /// Gets or sets name of the entity to be  generated.
        /// </summary>
        /// <value>The name of the entity.</value>
        public string EntityName { get; set; }

        public TableColumn AddColumn(string name, DataType dataType)
        {
            return Columns.Add(name, dataType);
        }

        /// <summary>
        /// A positive length sets Length. A zero or negative length on a string column switches it
        /// to Text, giving an unbounded column; on other types the length is ignored.
        /// </summary>
        public TableColumn AddColumn(string name, DataType dataType, int length, bool allowNull = false)
        {
            var column = AddColumn(name, dataType);
            if (length > 0)
            {
                column.Length = length;
            }
            else
            {
                if (column.DataType == DataType.String)
                {
                    column.CoreDbType = CoreDbType.Text;
                }
            }

            // This overload sets nullability explicitly and defaults to not nullable, unlike the
            // two-argument overload, which leaves the column default.
            column.AllowsNull = allowNull;
            return column;
        }

        public DataTable CreateDataTable()
        {
            var dt = new DataTable(Name);
            Columns.ForEach(item => dt.Columns.Add(item.Name, item.Type));
            return dt;
        }

        #region Complex Members

        public static Table CreatePersistenceTable(TableInfo tableInfo)
        {
            var table = new Table { Schema = tableInfo.Schema, Name = tableInfo.Name };
            AddPersistenceColumns(table);
            return table;
        }

        /// <summary>
        /// The Id column is the system generated primary key and is bound to a sequence named by
        /// GetSequenceObjectName, so ContainsSequenceColumn becomes true. XmlData passes length 0
        /// to become a Text column.
        /// </summary>
        public static void AddPersistenceColumns(Table table)
        {
            var id = table.AddColumn("Id", DataType.Integer);
            id.IsPrimaryKey = true;
            id.IsSystemGenerated = true;
            id.SequenceObjectName = table.GetSequenceObjectName(id);

            table.AddColumn("Name", DataType.String, 128, false);
            table.AddColumn("Description", DataType.String, 512, true);
            table.AddColumn("XmlData", DataType.String, 0, false);
            table.AddColumn("IsActive", DataType.Boolean);
            table.AddColumn("CreateDtTm", DataType.Date);
            table.AddColumn("CreatedBy", DataType.String,64, false);
            table.AddColumn("UpdateDtTm", DataType.Date);
            table.AddColumn("UpdatedBy", DataType.String, 64, false);
        }

        public string GetSequenceObjectName(TableColumn col)
        {
            // For example, table Orders with column Id gives Orders_Id_seq. The schema is not
            // included.
            return Name + "_" + col.Name + "_seq";
        }

        #endregion

        /// <summary>
        /// Differs on schema, column count or column names. Each column is then checked with the
        /// other table's column as the receiver, and the table name is not compared.
        /// </summary>
        public bool IsDifferent(Table other)
        {
            if (this.Schema != other.Schema)
                return true;

            if (this.Columns.Count != other.Columns.Count)
                return true;

            if (this.Columns.Any(dbc => !other.Columns.Contains(dbc.Name)) ||
                other.Columns.Any(mc => !this.Columns.Contains(mc.Name)))
            {
                return true;
            }

            foreach (var mc in other.Columns)
            {
                // Every name is known to exist on both sides here, because the membership checks
                // above passed.
                var dbc = this.Columns[mc.Name];
                if (mc.IsDifferent(dbc))
                    return true;
            }

            return false;
        }

        [IgnoreDataMember]
        public string ObjectName { get; set; }

        /// <summary>
        /// Returns the number of primary key columns in this table.
        /// </summary>
        [IgnoreDataMember]
        public int PrimaryKeyCount => Columns.Cast<IColumn>().Count(column => column.IsPrimaryKey);

        [IgnoreDataMember]
        public string SortKey { get; set; }

        /// <summary>
        /// An array of columns contained in this table which define
        /// this table's primary key.
        /// </summary>
        [IgnoreDataMember]
        public TableColumn[] PrimaryKeyColumns
        {
            get
            {
                // Sorted by PrimaryKeySequence so composite keys keep their declared order;
                // List.Sort is not stable, so columns with equal sequence values may come back in
                // any order.
                var columns = Columns.Where(column => column.IsPrimaryKey).ToList();
                columns.Sort(new PrimaryKeySequenceComparer());
                return columns.ToArray();
            }
        }

        private class PrimaryKeySequenceComparer : IComparer<TableColumn>
        {
            public int Compare(TableColumn x, TableColumn y)
            {
                return Comparer<int>.Default.Compare(x.PrimaryKeySequence, y.PrimaryKeySequence);
            }
        }

        /// <summary>
        /// An array of columns contained in this table which define
        /// this table's distribution key.
        /// </summary>
        [IgnoreDataMember]
        public TableColumn[] DistributionKeyColumns => Columns.Where(column => column.IsDistributionKey).ToArray();

        public bool IsValid => Columns.Count > 0;

        /// <summary>
        /// Changes the case of the table's name, column names and index names based on the case of the provider passed.
        /// </summary>
        /// <param name="provider"> Provider whose case will be used to convert object names in the table. </param>
        public void ChangeProvider(IDbProvider provider)
        {
            // Throws when Name is null, before the length check would dereference it.
            ArgumentNullException.ThrowIfNull(Name, nameof(Name));

            // Truncation runs first, so MakeValidName works on a name that already fits the
            // provider limit.
            if (Name.Length > provider.MaxTableNameLength)
            {
                Name = Name.Substring(0, provider.MaxTableNameLength);
            }

            if (!provider.IsTableNameValid(Name))
            {
                Name = Common.MakeValidName(Name, provider.MaxTableNameLength);
            }

            // Column and index handling for the provider happens here, after the table name has
            // been fixed.
            provider.ChangeProvider(Columns, this);
        }

        public override bool Equals(object obj)
        {
            // Only an object of exactly the same runtime type can be equal; subclasses never
            // compare equal to a Table.
            if (obj is null || obj.GetType() != GetType())
                return false;

            var other = (TableInfo)obj;

            // Equality uses Schema and Name, while the hash comes from the base class; equal
            // tables can therefore have unequal hashes unless the base hash uses the same fields.
            return this.Schema == other.Schema && Name == other.Name;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
