/*
 * Gives the organization entity one typed collection property for each related record type, each
 * reading and writing the records linked to the organization through one named relationship. A
 * read passes the relationship name and a null role to GetRelatedEntities and returns the
 * resulting sequence unchanged. A write calls OnPropertyChanging with that name, then
 * SetRelatedEntities with the same name, the null role and the assigned sequence, then
 * OnPropertyChanged. No property has a field of its own: all data lives in the related-entity
 * storage of the Entity base class, addressed by relationship name.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Types;

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class Organization : Entity, INotifyPropertyChanging, INotifyPropertyChanged
	{
        /// <summary>
        /// The schema name here is repeated as a literal in the getter, in the setter and in both
        /// notification calls. Renaming the relationship means changing all of them together, or
        /// the property would read and write an entry other than the one the attribute names.
        /// </summary>
        [RelationshipSchemaName("organization_delveactionhub")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.DelveActionHub> organization_delveactionhub
		{
			get
			{
				// The null role addresses the relationship by its name alone. A role only matters
				// when a relationship links an entity type to itself and one of its two sides has
				// to be picked out.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DelveActionHub>("organization_delveactionhub", null);
			}
			set
			{
            	// Changing is raised ahead of the store and Changed after it. A handler run from
            	// the first call still reads the previous related set through the getter, and one
            	// run from the second reads the new set.
            	OnPropertyChanging("organization_delveactionhub");
                // The same name and null role as the getter are used, so this write and later
                // reads address one and the same relationship entry.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DelveActionHub>("organization_delveactionhub", null, value);
				OnPropertyChanged("organization_delveactionhub");
			}
		}
        
        /// <summary>
        /// The relationship name is plural while the element type DiscountType is singular. The
        /// string is the lookup key and must match the relationship exactly; the type only decides
        /// how each returned record is typed.
        /// </summary>
        [RelationshipSchemaName("organization_discount_types")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.DiscountType> organization_discount_types
		{
			get
			{
				// No field backs this property, so each read calls GetRelatedEntities afresh and
				// nothing is cached between reads.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DiscountType>("organization_discount_types", null);
			}
			set
			{
            	// The name passed to the notification calls matches the property name, which is
            	// what listeners keyed on property names compare against. Here it is also the
            	// relationship name, but if the two ever diverge, these calls follow the property
            	// and the Get and Set calls follow the attribute.
            	OnPropertyChanging("organization_discount_types");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DiscountType>("organization_discount_types", null, value);
				OnPropertyChanged("organization_discount_types");
			}
		}
        
        [RelationshipSchemaName("organization_emailserverprofile")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.EmailServerProfile> organization_emailserverprofile
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("organization_emailserverprofile", null);
			}
			set
			{
            	// The setter does not compare the new sequence with the current one. Assigning the
            	// same sequence again still raises both notifications and stores it again.
            	OnPropertyChanging("organization_emailserverprofile");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("organization_emailserverprofile", null, value);
				OnPropertyChanged("organization_emailserverprofile");
			}
		}
        
        [RelationshipSchemaName("organization_entitydataprovider")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.EntityDataProvider> organization_entitydataprovider
		{
			get
			{
				// The type argument has to be the property's own element type, because the getter
				// returns the sequence from GetRelatedEntities as it is, with no further
				// conversion here.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntityDataProvider>("organization_entitydataprovider", null);
			}
			set
			{
            	OnPropertyChanging("organization_entitydataprovider");
                // No null check is made here. An assigned null goes straight to
                // SetRelatedEntities, and that method's handling of it decides the outcome.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntityDataProvider>("organization_entitydataprovider", null, value);
				OnPropertyChanged("organization_entitydataprovider");
			}
		}
        
        /// <summary>
        /// The attribute exposes the relationship name through reflection, so code that inspects
        /// the properties can map this one to its relationship without calling the getter.
        /// </summary>
        [RelationshipSchemaName("organization_entitydatasource")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.EntityDataSource> organization_entitydatasource
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntityDataSource>("organization_entitydatasource", null);
			}
			set
			{
            	OnPropertyChanging("organization_entitydatasource");
                // If SetRelatedEntities throws, the changing notification has already been called
                // and the changed one never follows, because nothing here catches the exception or
                // rolls it back.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntityDataSource>("organization_entitydatasource", null, value);
				OnPropertyChanged("organization_entitydatasource");
			}
		}
        
        /// <summary>
        /// Each property uses its own distinct schema name, so writing this one addresses a
        /// different entry from every other property in the class.
        /// </summary>
        [RelationshipSchemaName("organization_entitymap")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.EntityMap> organization_entitymap
		{
			get
			{
				// The getter neither filters nor orders the sequence, so any order comes from
				// GetRelatedEntities and the stored data.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntityMap>("organization_entitymap", null);
			}
			set
			{
            	OnPropertyChanging("organization_entitymap");
                // The assigned sequence is handed over whole. Callers supply all related EntityMap
                // records in one assignment rather than adding them one by one through this
                // property.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EntityMap>("organization_entitymap", null, value);
				OnPropertyChanged("organization_entitymap");
			}
		}
        
        /// <summary>
        /// The text "organization_equipment" appears in the attribute and in all three accessor
        /// calls. A typo in any one of them would split reads, writes and notifications across
        /// different names without a compile error, since all are plain strings.
        /// </summary>
        [RelationshipSchemaName("organization_equipment")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.Equipment> organization_equipment
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Equipment>("organization_equipment", null);
			}
			set
			{
            	OnPropertyChanging("organization_equipment");
                // The Equipment store sits between the two notifications. Moving
                // SetRelatedEntities outside that pair would let a handler on the changed
                // notification read the old Equipment set.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Equipment>("organization_equipment", null, value);
				OnPropertyChanged("organization_equipment");
			}
		}
        
        [RelationshipSchemaName("organization_expanderevent")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.ExpanderEvent> organization_expanderevent
		{
			get
			{
				// ExpanderEvent is only the element type here. The key stays
				// "organization_expanderevent" no matter how that class is named.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExpanderEvent>("organization_expanderevent", null);
			}
			set
			{
            	OnPropertyChanging("organization_expanderevent");
                // The assigned ExpanderEvent sequence is stored as given. This property neither
                // validates the records nor checks that they belong to this organization.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExpanderEvent>("organization_expanderevent", null, value);
				OnPropertyChanged("organization_expanderevent");
			}
		}
        
        [RelationshipSchemaName("organization_expiredprocess")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.ExpiredProcess> organization_expiredprocess
		{
			get
			{
				// The role value used here must match the setter's, since the two calls address
				// the entry by name and role together.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("organization_expiredprocess", null);
			}
			set
			{
            	OnPropertyChanging("organization_expiredprocess");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("organization_expiredprocess", null, value);
				OnPropertyChanged("organization_expiredprocess");
			}
		}
        
        [RelationshipSchemaName("organization_hierarchyrules")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.HierarchyRule> organization_hierarchyrules
		{
			get
			{
				// Like the key, the property name is plural while HierarchyRule is singular. One
				// key yields many HierarchyRule records.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.HierarchyRule>("organization_hierarchyrules", null);
			}
			set
			{
            	OnPropertyChanging("organization_hierarchyrules");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.HierarchyRule>("organization_hierarchyrules", null, value);
				OnPropertyChanged("organization_hierarchyrules");
			}
		}
        
        [RelationshipSchemaName("organization_importjob")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.ImportJob> organization_importjob
		{
			get
			{
				// The result is already typed as ImportJob, so callers can enumerate the records
				// without casting.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ImportJob>("organization_importjob", null);
			}
			set
			{
            	OnPropertyChanging("organization_importjob");
                // Because value is typed IEnumerable<ImportJob>, the compiler rejects sequences of
                // other record types at the assignment.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ImportJob>("organization_importjob", null, value);
				OnPropertyChanged("organization_importjob");
			}
		}
        
        [RelationshipSchemaName("organization_isvconfigs")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.IsvConfig> organization_isvconfigs
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.IsvConfig>("organization_isvconfigs", null);
			}
			set
			{
            	// The changing notification names the property before any data moves. A listener
            	// that needs the prior IsvConfig set can still read it through the getter at that
            	// point.
            	OnPropertyChanging("organization_isvconfigs");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.IsvConfig>("organization_isvconfigs", null, value);
				OnPropertyChanged("organization_isvconfigs");
			}
		}
        
        /// <summary>
        /// The underscores inside "organization_kb_article_templates" are part of one name, and
        /// every place that repeats it uses it verbatim.
        /// </summary>
        [RelationshipSchemaName("organization_kb_article_templates")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.KbArticleTemplate> organization_kb_article_templates
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.KbArticleTemplate>("organization_kb_article_templates", null);
			}
			set
			{
            	OnPropertyChanging("organization_kb_article_templates");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.KbArticleTemplate>("organization_kb_article_templates", null, value);
				OnPropertyChanged("organization_kb_article_templates");
			}
		}
        
        [RelationshipSchemaName("organization_kb_articles")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.KbArticle> organization_kb_articles
		{
			get
			{
				// The property hands back what GetRelatedEntities returned and keeps no reference
				// to it, so the returned sequence is the caller's alone.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.KbArticle>("organization_kb_articles", null);
			}
			set
			{
            	OnPropertyChanging("organization_kb_articles");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.KbArticle>("organization_kb_articles", null, value);
				OnPropertyChanged("organization_kb_articles");
			}
		}
        
        /// <summary>
        /// The capitals in "organization_KnowledgeBaseRecord" belong to the key. The attribute, the
        /// accessors and the notification names all spell it with the same capitals, and they have
        /// to stay that way.
        /// </summary>
        [RelationshipSchemaName("organization_KnowledgeBaseRecord")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord> organization_KnowledgeBaseRecord
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("organization_KnowledgeBaseRecord", null);
			}
			set
			{
            	OnPropertyChanging("organization_KnowledgeBaseRecord");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("organization_KnowledgeBaseRecord", null, value);
				OnPropertyChanged("organization_KnowledgeBaseRecord");
			}
		}
        
        [RelationshipSchemaName("organization_knowledgesearchmodel")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.KnowledgeSearchModel> organization_knowledgesearchmodel
		{
			get
			{
				// Two reads in a row make two GetRelatedEntities calls. If the stored related data
				// changes between them, the second read reflects the change.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeSearchModel>("organization_knowledgesearchmodel", null);
			}
			set
			{
            	OnPropertyChanging("organization_knowledgesearchmodel");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeSearchModel>("organization_knowledgesearchmodel", null, value);
				OnPropertyChanged("organization_knowledgesearchmodel");
			}
		}
        
        [RelationshipSchemaName("organization_leadtoopportunitysalesprocess")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess> organization_leadtoopportunitysalesprocess
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("organization_leadtoopportunitysalesprocess", null);
			}
			set
			{
            	OnPropertyChanging("organization_leadtoopportunitysalesprocess");
                // The key written here matches the getter's character for character, which keeps
                // this long relationship name on a single entry.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("organization_leadtoopportunitysalesprocess", null, value);
				OnPropertyChanged("organization_leadtoopportunitysalesprocess");
			}
		}
        
        /// <summary>
        /// The property name, the attribute text and the key all say "licenses", while the element
        /// type License is singular. That difference is expected and is not a mismatch.
        /// </summary>
        [RelationshipSchemaName("organization_licenses")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.License> organization_licenses
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.License>("organization_licenses", null);
			}
			set
			{
            	OnPropertyChanging("organization_licenses");
                // An exception from this call leaves the License change announced but not
                // completed, since OnPropertyChanged is reached only after SetRelatedEntities
                // returns.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.License>("organization_licenses", null, value);
				OnPropertyChanged("organization_licenses");
			}
		}
        
        [RelationshipSchemaName("organization_mailbox")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.Mailbox> organization_mailbox
		{
			get
			{
				// Mailbox records come back as the sequence GetRelatedEntities produced, with no
				// extra step in this property.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Mailbox>("organization_mailbox", null);
			}
			set
			{
            	OnPropertyChanging("organization_mailbox");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Mailbox>("organization_mailbox", null, value);
				OnPropertyChanged("organization_mailbox");
			}
		}
        
        [RelationshipSchemaName("organization_mailboxstatistics")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.MailboxStatistics> organization_mailboxstatistics
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxStatistics>("organization_mailboxstatistics", null);
			}
			set
			{
            	OnPropertyChanging("organization_mailboxstatistics");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxStatistics>("organization_mailboxstatistics", null, value);
				OnPropertyChanged("organization_mailboxstatistics");
			}
		}
        
        /// <summary>
        /// Unlike most names here, this one starts with a capital O in the attribute, the property,
        /// the key and the notifications alike. The capital is part of the name and should not be
        /// lowered to match the others.
        /// </summary>
        [RelationshipSchemaName("Organization_MailboxTrackingFolder")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder> Organization_MailboxTrackingFolder
		{
			get
			{
				// The key passed here carries the same leading capital as the attribute, so reads
				// address the relationship the attribute names.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("Organization_MailboxTrackingFolder", null);
			}
			set
			{
            	OnPropertyChanging("Organization_MailboxTrackingFolder");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("Organization_MailboxTrackingFolder", null, value);
				OnPropertyChanged("Organization_MailboxTrackingFolder");
			}
		}
        
        [RelationshipSchemaName("organization_metric")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.Metric> organization_metric
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Metric>("organization_metric", null);
			}
			set
			{
            	OnPropertyChanging("organization_metric");
                // The Metric set is stored even when it equals the current one, and both
                // notifications fire every time the setter runs.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Metric>("organization_metric", null, value);
				OnPropertyChanged("organization_metric");
			}
		}
        
        /// <summary>
        /// Names with the msdyn_ prefix are used as they stand, both in the type and in the key
        /// after "organization_".
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_batchjob")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_batchjob> organization_msdyn_batchjob
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("organization_msdyn_batchjob", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_batchjob");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("organization_msdyn_batchjob", null, value);
				OnPropertyChanged("organization_msdyn_batchjob");
			}
		}
        
        /// <summary>
        /// The long suffix is part of both the relationship name and the type name. Each place it
        /// appears must be copied character for character, since the key is passed as text.
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799> organization_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799
		{
			get
			{
				// This read uses the full suffixed key with a null role, in the same way as the
				// shorter names.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("organization_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("organization_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799", null, value);
				OnPropertyChanged("organization_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b> organization_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("organization_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b");
                // The setter repeats the full suffixed name three times. All three must stay
                // identical to the attribute for the notifications and the storage to refer to one
                // relationship.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("organization_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b", null, value);
				OnPropertyChanged("organization_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_bpf_665e73aa18c247d886bfc50499c73b82")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82> organization_msdyn_bpf_665e73aa18c247d886bfc50499c73b82
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("organization_msdyn_bpf_665e73aa18c247d886bfc50499c73b82", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_665e73aa18c247d886bfc50499c73b82");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("organization_msdyn_bpf_665e73aa18c247d886bfc50499c73b82", null, value);
				OnPropertyChanged("organization_msdyn_bpf_665e73aa18c247d886bfc50499c73b82");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_bpf_989e9b1857e24af18787d5143b67523b")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b> organization_msdyn_bpf_989e9b1857e24af18787d5143b67523b
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("organization_msdyn_bpf_989e9b1857e24af18787d5143b67523b", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_989e9b1857e24af18787d5143b67523b");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("organization_msdyn_bpf_989e9b1857e24af18787d5143b67523b", null, value);
				OnPropertyChanged("organization_msdyn_bpf_989e9b1857e24af18787d5143b67523b");
			}
		}
        
        /// <summary>
        /// These relationship names differ only in their suffix. Each property still reads and
        /// writes only under its own suffixed key.
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3> organization_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("organization_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("organization_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3", null, value);
				OnPropertyChanged("organization_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39> organization_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("organization_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("organization_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39", null, value);
				OnPropertyChanged("organization_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d> organization_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d
		{
			get
			{
				// The type argument and the key here share one suffix. That pairing is what ties
				// each suffixed record class to its own relationship.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("organization_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("organization_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d", null, value);
				OnPropertyChanged("organization_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_contractlineinvoiceschedule")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule> organization_msdyn_contractlineinvoiceschedule
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("organization_msdyn_contractlineinvoiceschedule", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_contractlineinvoiceschedule");
                // The contract line invoice schedule set is replaced through one call, between the
                // two notifications that carry its name.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("organization_msdyn_contractlineinvoiceschedule", null, value);
				OnPropertyChanged("organization_msdyn_contractlineinvoiceschedule");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_expensecategory")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory> organization_msdyn_expensecategory
		{
			get
			{
				// Each read of expense categories goes back to GetRelatedEntities, so no stale
				// copy is kept on the organization object.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("organization_msdyn_expensecategory", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_expensecategory");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("organization_msdyn_expensecategory", null, value);
				OnPropertyChanged("organization_msdyn_expensecategory");
			}
		}
        
        /// <summary>
        /// The attribute text and the property name are the same string here, which keeps
        /// reflection-based lookups and change notifications on one name.
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_fieldservicepricelistitem")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem> organization_msdyn_fieldservicepricelistitem
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("organization_msdyn_fieldservicepricelistitem", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_fieldservicepricelistitem");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("organization_msdyn_fieldservicepricelistitem", null, value);
				OnPropertyChanged("organization_msdyn_fieldservicepricelistitem");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_fieldservicesystemjob")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob> organization_msdyn_fieldservicesystemjob
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("organization_msdyn_fieldservicesystemjob", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_fieldservicesystemjob");
                // The notifications carry the property name only, not the records, so listeners
                // that need the new set read it back through the getter.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("organization_msdyn_fieldservicesystemjob", null, value);
				OnPropertyChanged("organization_msdyn_fieldservicesystemjob");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_invoicefrequency")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency> organization_msdyn_invoicefrequency
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("organization_msdyn_invoicefrequency", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_invoicefrequency");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("organization_msdyn_invoicefrequency", null, value);
				OnPropertyChanged("organization_msdyn_invoicefrequency");
			}
		}
        
        /// <summary>
        /// This key starts with the invoice-frequency key above but is a distinct, longer string.
        /// The two relationships do not share an entry.
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_invoicefrequencydetail")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail> organization_msdyn_invoicefrequencydetail
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("organization_msdyn_invoicefrequencydetail", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_invoicefrequencydetail");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("organization_msdyn_invoicefrequencydetail", null, value);
				OnPropertyChanged("organization_msdyn_invoicefrequencydetail");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_mlresultcache")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache> organization_msdyn_mlresultcache
		{
			get
			{
				// No conversion or filtering happens between GetRelatedEntities and the caller for
				// these cached result records.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("organization_msdyn_mlresultcache", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_mlresultcache");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("organization_msdyn_mlresultcache", null, value);
				OnPropertyChanged("organization_msdyn_mlresultcache");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_organizationalunit")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit> organization_msdyn_organizationalunit
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("organization_msdyn_organizationalunit", null);
			}
			set
			{
            	// Ordering the store between the notifications keeps the organizational unit set
            	// consistent with what each notification implies to its listeners.
            	OnPropertyChanging("organization_msdyn_organizationalunit");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("organization_msdyn_organizationalunit", null, value);
				OnPropertyChanged("organization_msdyn_organizationalunit");
			}
		}
        
        /// <summary>
        /// The relationship key is all lowercase, while the element type is msdyn_PostConfig with
        /// capitals. The key and the class name are independent, so the key must not be changed to
        /// follow the type's casing.
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_postconfig")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig> organization_msdyn_postconfig
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("organization_msdyn_postconfig", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_postconfig");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("organization_msdyn_postconfig", null, value);
				OnPropertyChanged("organization_msdyn_postconfig");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_postruleconfig")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig> organization_msdyn_postruleconfig
		{
			get
			{
				// As with the post configuration above, the lowercase key and the mixed-case type
				// msdyn_PostRuleConfig are separate names, and each keeps its own spelling.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("organization_msdyn_postruleconfig", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_postruleconfig");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("organization_msdyn_postruleconfig", null, value);
				OnPropertyChanged("organization_msdyn_postruleconfig");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_processnotes")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_processnotes> organization_msdyn_processnotes
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("organization_msdyn_processnotes", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_processnotes");
                // The process notes set is passed along exactly as assigned; any checks on its
                // records happen outside this property.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("organization_msdyn_processnotes", null, value);
				OnPropertyChanged("organization_msdyn_processnotes");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_productinventory")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_productinventory> organization_msdyn_productinventory
		{
			get
			{
				// The product inventory read carries no role, matching the setter, so both work on
				// the same relationship entry.
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("organization_msdyn_productinventory", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_productinventory");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("organization_msdyn_productinventory", null, value);
				OnPropertyChanged("organization_msdyn_productinventory");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_projectparameter")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter> organization_msdyn_projectparameter
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("organization_msdyn_projectparameter", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_projectparameter");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("organization_msdyn_projectparameter", null, value);
				OnPropertyChanged("organization_msdyn_projectparameter");
			}
		}
        
        /// <summary>
        /// This key begins with the project-parameter key above but goes on to "pricelist". It is a
        /// separate relationship with its own entry.
        /// </summary>
        [RelationshipSchemaName("organization_msdyn_projectparameterpricelist")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist> organization_msdyn_projectparameterpricelist
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("organization_msdyn_projectparameterpricelist", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_projectparameterpricelist");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("organization_msdyn_projectparameterpricelist", null, value);
				OnPropertyChanged("organization_msdyn_projectparameterpricelist");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_projectteammembersignup")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup> organization_msdyn_projectteammembersignup
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("organization_msdyn_projectteammembersignup", null);
			}
			set
			{
            	// The changing notification for team member sign-ups is raised before the store,
            	// so a handler running at that point still sees the earlier set.
            	OnPropertyChanging("organization_msdyn_projectteammembersignup");
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("organization_msdyn_projectteammembersignup", null, value);
				OnPropertyChanged("organization_msdyn_projectteammembersignup");
			}
		}
        
        [RelationshipSchemaName("organization_msdyn_quotelineinvoiceschedule")]
		public IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule> organization_msdyn_quotelineinvoiceschedule
		{
			get
			{
				return GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("organization_msdyn_quotelineinvoiceschedule", null);
			}
			set
			{
            	OnPropertyChanging("organization_msdyn_quotelineinvoiceschedule");
                // As in every setter here, the quote line invoice schedule records reach
                // SetRelatedEntities with the same name and null role that the getter reads with.
                SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("organization_msdyn_quotelineinvoiceschedule", null, value);
				OnPropertyChanged("organization_msdyn_quotelineinvoiceschedule");
			}
		}
    }
}
