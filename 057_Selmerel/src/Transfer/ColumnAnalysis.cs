using Selmerel.Core;
using System.Linq;
using System.Xml.Serialization;
using Table = Selmerel.Core.Table;

namespace Selmerel.Transfer
{
    [System.Diagnostics.DebuggerDisplay("{GetType().Name} {Name}, PkScore={PkScore},MeetsDistinct={MeetsDistinctThreshold}")]
    public class ColumnAnalysis : NamedBase
    {
        /// <summary>
        /// Set when a primary-key constraint exists on the table or a unique index covers only this
        /// column.
        /// </summary>
        public readonly bool HasUniqueIndex; //this might mean unique constraint or NK

        [XmlIgnore]
        public TableColumn Column;

        public int DistinctCount;

        public int MaxLength;
        public object MaxValue;
        public bool MeetsDistinctThreshold;
        public object MinValue;
        public int NullCount;
        public readonly PotentialForeignKeyList PotentialForeignKeys = new PotentialForeignKeyList();
        public string TableName;
        public int TotalCount;
        private int _PkScore;
        [XmlIgnore]
        public StringKeyCollection CompatiblePk = new StringKeyCollection();

        public ColumnAnalysis()
        {
        }

        public ColumnAnalysis(string name, Table table, TableColumn column)
        {
            TableName = name;
            // This "Table.Column" form is the key GetColumn splits and looks up.
            Name = name + "." + column.Name;
            Column = column;
            HasUniqueIndex = (table.Indexes.Any(item => item.IsUnique && (item.IsPrimaryKeyConstraint
                    || (item.Columns.Count == 1 && item.Columns[0].Name == column.Name))));
        }

        public bool IsPkCandidate => Column.IsPrimaryKey || MeetsDistinctThreshold;

        public int PkScore
        {
            get
            {
                // A non-key column scores the percentage of distinct values, for example 99/100
                // gives 99. The getter overwrites any value stored through the setter.
                return _PkScore =
                    Column.IsPrimaryKey ? 100
                    : TotalCount == 0 || Status != ColumnAnalysisPrimaryKeyStatus.Active ? 0
                    : (int)(DistinctCount * 100L / TotalCount);
            }
            set => _PkScore = value;
        }

        /// <summary>
        /// column is part of primary key at db level
        /// </summary>
        public bool IsPkInDatabase => Column.IsPrimaryKey;

        /// <summary>
        /// The status says why the column has been eliminated as a primary key candidate
        /// </summary>
        public ColumnAnalysisPrimaryKeyStatus Status { get; set; }
    }

    public class ColumnAnalysisList : NamedObjectList<ColumnAnalysis>
    {
    }
}
