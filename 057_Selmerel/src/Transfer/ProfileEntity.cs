/*
 * Holds the profile of one table: one ProfileAttribute per layout field, candidate primary keys
 * and relationships. Table data is reached through the private flow item, so that item must be
 * set, by the constructor or SetEntity, before ItemData, DbLayout or TableInfo are read.
 */
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    public class ProfileEntity : NamedBase
    {
        public ProfileAttributeList ProfileAttributes { get; set; } = new ProfileAttributeList();

        public List<CandidatePrimaryKey> CandidatePrimaryKeys { get; set; } = new List<CandidatePrimaryKey>();

        public List<DbRelationship> Relationships { get; set; } = new List<DbRelationship>();

        public ProfileEntity()
        {
        }

        public ProfileEntity(FlowDocumentItemAction entity, bool addPrimaryKey = true)
        {
            // Must precede the attribute build below, since ItemData reads through Entity.
            Entity = entity;
            Name = entity.Name;

            ProfileAttributes.AddRange(
                ItemData.DbLayout.DbFields
                    .Select(f => new ProfileAttribute(this, f)));

            // Seeds candidates from the fields the layout already flags as primary key; passing
            // false leaves the list empty.
            if (addPrimaryKey)
            {
                CandidatePrimaryKeys.AddRange(
                    ProfileAttributes
                        .Where(a => a.Field.IsPrimaryKey)
                        .Select(item => new CandidatePrimaryKey(item)));
            }
        }

        /// <summary>
        /// Rebinds a deserialized entity: both back-references are XML-ignored on ProfileAttribute,
        /// so each attribute gets this entity again and its field looked up by name in the new
        /// item's layout.
        /// </summary>
        public void SetEntity(FlowDocumentItemAction entity)
        {
            Entity    = entity;
            Name      = entity.Name;
			ProfileAttributes.ForEach(item => item.Entity = this);
            ProfileAttributes.ForEach(item => item.Field = (DbLayoutField)ItemData.DbLayout.Fields[item.Name, true]);
        }

        /// <summary>
        /// Being private, it is not written by XmlSerializer, which only handles public members;
        /// SetEntity restores it.
        /// </summary>
        private FlowDocumentItemAction Entity { get;set; }

        /// <summary>
        /// The as-cast gives null when the item data is of another type, and then DbLayout and
        /// TableInfo fail.
        /// </summary>
        public DataModelItemDataEntityTable ItemData => Entity.ItemData as DataModelItemDataEntityTable;

        public DbLayout DbLayout => ItemData.DbLayout;
		public TableInfo TableInfo => ItemData.TableInfo;

		public bool SamplingDisabledDueToLowSize { get; set; }

		public bool EntityHasNoData { get; set; }

		public bool SkipPrimaryKeySelection { get; set; }

		public bool IsProfileEntityModified { get; set; }
	}
}
