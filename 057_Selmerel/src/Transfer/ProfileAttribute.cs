/*
 * Holds the profiling data for one column of a profiled table, linking its layout field and owning
 * entity with per-table matching-field information, key counts and incoming relationships. Field
 * and Entity are excluded from XML serialization, so after deserialization they stay null until
 * ProfileEntity.SetEntity reattaches them.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    public class ProfileAttribute : NamedBase
    {
        public MatchingFieldInfoByTable MatchingFieldInfosByTable { get; set; } = new MatchingFieldInfoByTable();

        public KeyCounts Counts { get; set; } = KeyCounts.Empty;

        public List<DbRelationship> IncomingRelationships { get; set; } = new List<DbRelationship>();

        /// <summary>
        /// The public parameterless constructor lets XmlSerializer create instances.
        /// </summary>
        public ProfileAttribute()
        {

        }

        public ProfileAttribute(ProfileEntity entity, DbLayoutField field)
        {
            Entity = entity;
            Field = field;
            Name = field.Name;
        }

        [XmlIgnore]
        public DbLayoutField Field { get; set; }

        /// <summary>
        /// Reads through Field, so it fails while Field is unset, e.g. after deserialization.
        /// </summary>
        public string ColumnName => Field.ColumnName;

        [XmlIgnore]
        public ProfileEntity Entity { get; set; }

        /// <summary>
        /// Reads through Entity, so Entity must be set first.
        /// </summary>
        public TableInfo TableInfo => Entity.ItemData.TableInfo;

        public bool IsCandidateForPrimaryKey { get; set; }

        public DataType DataType { get; set; }

        public bool IsPrimaryMarked { get; set; } = false;
    }

    public class MatchingFieldInfoList : NamedObjectList<MatchingFieldInfo>, INamed
    {
        public string Name { get; set; }
    }

    public class MatchingFieldInfoByTable : NamedObjectList<MatchingFieldInfoList>
    {
        /// <summary>
        /// Creates the list for a table on its first use, so callers can add without checking
        /// whether the table exists.
        /// </summary>
        public void Add(string tableName, MatchingFieldInfo info)
        {
            if (!Contains(tableName))
                Add(new MatchingFieldInfoList {Name = tableName});

            this[tableName].Add(info);

        }
    }

    public class ProfileAttributeList : NamedObjectList<ProfileAttribute>
    {

    }

}
