/*
 * Collects what loading a fact table needs to know about one dimension: its database entity and
 * the relationship to it, the dimension kind, the fact table's surrogate key column, business key
 * maps, active and inactive values, and layout flags. DimensionLookupInfoList keeps these entries
 * by name and filters them by Date, Time or General dimension type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    class DimensionLookupInfo : NamedBase
    {
        public IDbMetaObject Entity;

        public IDbRelationship Relationship { get; set; }
        
        public DimensionType DimensionType { get; set; }

        public string SurrogateKeyInFactTable { get; set; }

        /// <summary>
        /// This is the parent side of the relationship; reading it throws a NullReferenceException
        /// if Relationship is unset.
        /// </summary>
        public string EntityName => Relationship.ParentObjectName;

        public bool HasEffectiveOrExpiryDate
        {
            // True when any column of the entity is marked as an SCD effective date or expiration
            // date. Every element must be an IColumn, or the cast throws.
            get { return Entity.Elements.Cast<IColumn>().Any(item => (EffectiveExpiryDatesTypes).Contains(item.ScdFieldType)); }
        }

        /// <summary>
        /// A new TableInfo is built on each read from the entity's current table name and schema.
        /// </summary>
        public TableInfo TableInfo => new TableInfo(Entity.TableName, Entity.TableSchema);

        public List<FlowDocumentItemMap> BusinessKeyMaps { get; } = new FlowDocumentMapList();

        public object ActiveValue { get; set; }

        public object InactiveValue { get; set; }

        public DbLayout DimLayout { get; set; }

        public bool HasPlaceholder { get; set; }

        public bool HasSurrogateKey { get; set; }

        static readonly ScdFieldType[] EffectiveExpiryDatesTypes = new[]
        {
            ScdFieldType.EffectiveDate,
            ScdFieldType.ExpirationDate,
        };
    }

    class DimensionLookupInfoList : NamedObjectList<DimensionLookupInfo>
    {
        public IEnumerable<DimensionLookupInfo> DateDimensions
        {
            // These are deferred LINQ filters, so each enumeration reads the list's contents at
            // that moment.
            get { return this.Where(item => item.DimensionType == DimensionType.Date); }
        }

        public IEnumerable<DimensionLookupInfo> TimeDimensions
        {
            get { return this.Where(item => item.DimensionType == DimensionType.Time); }
        }

        public IEnumerable<DimensionLookupInfo> GeneralDimensions
        {
            get { return this.Where(item => item.DimensionType == DimensionType.General); }
        }
    }
}
