using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.DataModel.Schema
{
    /// <summary>
    /// Contains information about the difference of two schemas.
    /// Source and Target denote source values and target values, respectively.
    /// </summary>
    public class DbSchemaDiff
    {
        /// <summary>
        /// Holds all schema items found in the scripts.
        /// </summary>
        public readonly HashSet<string> SchemasUsed = new(StringComparer.OrdinalIgnoreCase);

        public NamedObjectList<TableDiff> Tables { get; set; } = new();

        public DbSchemaDiff(SchemaInfo source, SchemaInfo target, ForwardEngineerContext context)
        {
            Source = source;
            Target = target;
            Options = context;
        }

        public ForwardEngineerContext Options { get; }
        public SchemaInfo Source { get; }
        public SchemaInfo Target { get; }
    }

    /// <summary>
    /// Base for one compared item, with Source and Target holding the two sides; either may be null
    /// when the item was added or deleted.
    /// </summary>
    public abstract class SchemaItemDiff<T> : NamedBase
        where T : class, ISchemaItem
    {
        [XmlIgnore]
        public T Source { get; set; } = null;
        [XmlIgnore]
        public T Target { get; set; } = null;
        public IEnumerable<string> ChangeDetails
        {
            get
            {
                // Modified items list their detailed changes; other states produce a single
                // "TypeName Name state" line, e.g. "Table dbo.Orders added".
                if (DiffType == CompareDiffType.Modified)
                {
                    return GetChangeDetails();
                }

                string decision = DiffType switch
                {
                    CompareDiffType.NoChanges => Localizable.Strings.unchanged,
                    CompareDiffType.Added => Localizable.Strings.added,
                    CompareDiffType.Deleted => Localizable.Strings.deleted,
                    _ => null
                };

                // An unrecognised DiffType yields no lines rather than a line with a null state.
                return decision != null ? new[] { $"{TypeName} {Name} {decision}" } : Array.Empty<string>();
            }
        }

        protected abstract string TypeName { get; }

        public CompareDiffType DiffType { get; set; }

        public bool Renamed { get; set; }

        public abstract bool IsModified { get; }

        protected virtual IEnumerable<string> GetChangeDetails()
        {
            yield break;
        }
    }

    public class IndexDiff : SchemaItemDiff<Selmerel.Core.Index>
    {
        /// <summary>
        /// Dereferences Source, so it must only be read when Source is set.
        /// </summary>
        public override bool IsModified => Source.IsDifferent(Target);

        /// <summary>
        /// Will be false if the index does not have an underlying column in the db.
        /// </summary>
        public bool IsValid { get; set; }

        protected override string TypeName => "Index";

        /// <summary>
        /// Returns nothing when either side is missing, since property differences need both
        /// indexes.
        /// </summary>
        protected override IEnumerable<string> GetChangeDetails()
        {
            if (Source == null || Target == null)
            {
                return Enumerable.Empty<string>();
            }

            return Source.GetPropertyDifferences(Target);
        }
    }

    public class ForeignKeyDiff : SchemaItemDiff<ForeignKey>
    {
        /// <summary>
        /// Passes false as the second argument to IsDifferent, unlike the index and column
        /// comparisons.
        /// </summary>
        public override bool IsModified => Source.IsDifferent(Target, false);

        /// <summary>
        /// Will be false if the key does not have an underlying column in the db.
        /// </summary>
        public bool IsValid { get; set; }
        protected override string TypeName => "Foreign Key";

        protected override IEnumerable<string> GetChangeDetails()
        {
            yield return $"{TypeName} {Name} modified";
        }
    }

    public class TableDiff : SchemaItemDiff<Table>
    {
        public TableInfo TemporaryTableInfo { get; set; }
        public TableInfo DeletedTableInfo { get; set; }

        public bool ModifiedByVirtual { get; set; }

        public NamedObjectList<ColumnDiff> Columns { get; } = new();
        public NamedObjectList<IndexDiff> Indexes { get; } = new();
        public NamedObjectList<ForeignKeyDiff> ForeignKeys { get; } = new();

        /// <summary>
        /// Contains a collection of (source, target) pairs which may include dependent tables, so that data copying
        /// from these tables to target can be done via transforms and mappings.
        /// </summary>
        public readonly List<SourceTargetPair> InsertToTempPairs = new();
        public NamedObjectList<ForeignKeyDiff> ReferencedForeignKeys { get; } = new();

        /// <summary>
        /// ReferencedForeignKeys counts as a modification but is not listed in GetChangeDetails.
        /// </summary>
        public override bool IsModified => Columns.Count > 0 || Indexes.Count > 0 ||
                                           ForeignKeys.Count > 0 || ReferencedForeignKeys.Count > 0;

        /// <summary>
        /// Any column change requires staging the data through a temporary table.
        /// </summary>
        public bool NeedsStaging => Columns.Count > 0;
        public bool CanUseAlterTable => false;

        protected override string TypeName => "Table";

        protected override IEnumerable<string> GetChangeDetails()
        {
            var sb = new List<string>() { $"{TypeName} {Name} modified" };

            // Details appear in the order columns, then foreign keys, then indexes, after the
            // table header line.
            Columns.Select(item => item.ChangeDetails).ForEach(item => sb.AddRange(item));
            ForeignKeys.Select(item => item.ChangeDetails).ForEach(item => sb.AddRange(item));
            Indexes.Select(item => item.ChangeDetails).ForEach(item => sb.AddRange(item));

            return sb;
        }
    }

    public class ColumnDiff : SchemaItemDiff<IColumn>
    {
        /// <summary>
        /// Needs both Source and Target set.
        /// </summary>
        public override bool IsModified => Source.IsDifferent(Target);

        public string[] ModifiedProperties { get; set; } = Array.Empty<string>();
        protected override string TypeName => "Column";
        protected override IEnumerable<string> GetChangeDetails()
        {
            // ModifiedProperties defaults to an empty array, so a column with no recorded
            // properties still produces a line.
            yield return string.Format(Localizable.Strings.ColumnP0Modified_PropertiesModifiedP1, Name, ModifiedProperties.ToDelimitedPath());
        }

        /// <summary>
        /// Determines if source data can be exported to target table without any issues.
        /// </summary>
        public bool CanCopyDataToTarget { get; set; }

        /// <summary>
        /// This should hold an error message in case data can't be copied
        /// </summary>
        public string CanCopyDataToTargetMessage { get; set; }
    }
}
