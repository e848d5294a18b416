/*
 * Gives a record-data entity typed access to many-to-one relationships that all map to the same
 * "objectid" lookup, one property per relationship. Each property stores and reads its related
 * record through the base entity's related-entity store, keyed by the relationship schema name and
 * no role. Every setter runs in the same order: the changing notification, then the store, then
 * the changed notification. These properties keep no fields of their own, so the only state they
 * share is the base store, where each relationship name is a separate entry.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	
	
	public partial class UserEntityInstanceData : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{

		/// <summary>
		/// N:1, entitlementtemplatechannel_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("entitlementtemplatechannel_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel entitlementtemplatechannel_UserEntityInstanceDatas
		{
			// Reads whatever the related-entity store holds under this schema name; nothing is
			// fetched here, so a record only appears after it has been attached by the setter or
			// filled in by a query that included this relationship.
			get
			{
				// The null argument is the entity role; it is only needed to tell apart the two
				// ends of a relationship that joins an entity to itself, which these relationships
				// do not do.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_UserEntityInstanceDatas", null);
			}
			set
			{
				// The changing notification comes before the store, so a listener handling it
				// still reads the old related record from the getter.
				OnPropertyChanging("entitlementtemplatechannel_UserEntityInstanceDatas");
				// The literal here must match the one in the getter exactly, because together with
				// the null role it forms the key; if only one side were edited, the setter would
				// write under a key the getter never reads.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_UserEntityInstanceDatas", null, value);
				// Raised only after the store has been updated, so a handler that reads the
				// property back sees the new value.
				OnPropertyChanged("entitlementtemplatechannel_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplateproducts_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("entitlementtemplateproducts_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts entitlementtemplateproducts_UserEntityInstanceDatas
		{
			// Worked example: assigning product record P to this property and then reading it back
			// returns P, because both accessors use the same key,
			// "entitlementtemplateproducts_UserEntityInstanceDatas" with no role.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts>("entitlementtemplateproducts_UserEntityInstanceDatas", null);
			}
			set
			{
				// The same "objectid" attribute name is shared with every other relationship
				// property in this type, but their store entries are separate; setting this one
				// leaves the channel entry above unchanged.
				OnPropertyChanging("entitlementtemplateproducts_UserEntityInstanceDatas");
				// The value is handed to the base store without a null check, so assigning null is
				// passed through and the store decides how to record that the relation is empty.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts>("entitlementtemplateproducts_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("entitlementtemplateproducts_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, externalparty_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("externalparty_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.ExternalParty externalparty_UserEntityInstanceDatas
		{
			get
			{
				// The type argument only decides which typed entity class the stored record is
				// returned as; the key is still the relationship name alone.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalParty>("externalparty_UserEntityInstanceDatas", null);
			}
			set
			{
				// Because the setter raises its notifications without first comparing against the
				// current value, assigning the same external party twice produces two
				// changing/changed pairs.
				OnPropertyChanging("externalparty_UserEntityInstanceDatas");
				// Only the related-entity store changes here; the "objectid" attribute value
				// itself is not written by this property.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalParty>("externalparty_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("externalparty_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, incidentknowledgebaserecord_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("incidentknowledgebaserecord_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord incidentknowledgebaserecord_UserEntityInstanceDatas
		{
			get
			{
				// Read through the relationship named for the incident–knowledge-base link,
				// separate from the plain knowledge base record property further down, which uses
				// its own key.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("incidentknowledgebaserecord_UserEntityInstanceDatas");
				// The setter has no validation of its own, so any incident knowledge base record
				// instance, including one with no id, is stored as given.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("incidentknowledgebaserecord_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticle_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("knowledgearticle_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle knowledgearticle_UserEntityInstanceDatas
		{
			get
			{
				// Gives back the knowledge article last placed under this key, or no record if
				// nothing has been stored there.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("knowledgearticle_UserEntityInstanceDatas");
				// Stored under "knowledgearticle_UserEntityInstanceDatas"; the knowledge article
				// incident property just below uses a different key, so the two never overwrite
				// each other.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("knowledgearticle_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticleincident_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("knowledgearticleincident_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident knowledgearticleincident_UserEntityInstanceDatas
		{
			get
			{
				// Reads the entry for the article-to-incident link, not the entry for the article
				// itself.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("knowledgearticleincident_UserEntityInstanceDatas");
				// Stored with a null role, matching the getter, which reads with a null role too;
				// passing a role in only one of the two calls would split them onto different
				// keys.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("knowledgearticleincident_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, KnowledgeBaseRecord_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("KnowledgeBaseRecord_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_UserEntityInstanceDatas
		{
			get
			{
				// The schema name starts with a capital letter here, unlike most of its
				// neighbours, and is used exactly as written in both accessors and in the
				// attribute.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("KnowledgeBaseRecord_UserEntityInstanceDatas");
				// Any change to the capitalisation of this literal has to be made in the getter,
				// in the setter and in the RelationshipSchemaName attribute together.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("KnowledgeBaseRecord_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, leadcompetitors_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("leadcompetitors_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.LeadCompetitors leadcompetitors_UserEntityInstanceDatas
		{
			get
			{
				// Returns the lead competitor record attached under this relationship; leaving it
				// unset has no effect on any other property of this record.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadCompetitors>("leadcompetitors_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("leadcompetitors_UserEntityInstanceDatas");
				// Follows the same bracketing order as every setter in this type, so listeners can
				// rely on getting changing before changed for every relationship.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadCompetitors>("leadcompetitors_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("leadcompetitors_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, leadproduct_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("leadproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.LeadProduct leadproduct_UserEntityInstanceDatas
		{
			get
			{
				// Lead product is read through its own key, separate from lead competitors even
				// though both map to "objectid".
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadProduct>("leadproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("leadproduct_UserEntityInstanceDatas");
				// The assigned record is stored as it is given; this accessor does not check its
				// logical name or its id.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadProduct>("leadproduct_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("leadproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, leadtoopportunitysalesprocess_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("leadtoopportunitysalesprocess_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess leadtoopportunitysalesprocess_UserEntityInstanceDatas
		{
			get
			{
				// Reads the entry kept for the lead-to-opportunity sales process relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("leadtoopportunitysalesprocess_UserEntityInstanceDatas");
				// Worked example: setting process record S here and then reading
				// leadproduct_UserEntityInstanceDatas still returns the lead product stored
				// earlier, because the two keys differ.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("leadtoopportunitysalesprocess_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, mailbox_userentityinstancedatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("mailbox_userentityinstancedatas")]
		public Microsoft.Xrm.Sdk.Types.Mailbox mailbox_userentityinstancedatas
		{
			get
			{
				// This schema name is all lower case, unlike the others, and both accessors and
				// the attribute use it exactly as written.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("mailbox_userentityinstancedatas", null);
			}
			set
			{
				// The string passed to the notifications is the property name, which here matches
				// the relationship name, so bindings keyed on the property name receive it.
				OnPropertyChanging("mailbox_userentityinstancedatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("mailbox_userentityinstancedatas", null, value);
				OnPropertyChanged("mailbox_userentityinstancedatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_accountpricelist_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_accountpricelist_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist msdyn_accountpricelist_UserEntityInstanceDatas
		{
			get
			{
				// Reads the account price list relationship entry; like every getter in this type,
				// it takes no role.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_accountpricelist_UserEntityInstanceDatas");
				// Replaces whatever account price list was stored under this key before; the
				// previous record is no longer returned by the getter.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_accountpricelist_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_actual_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_actual_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_UserEntityInstanceDatas
		{
			get
			{
				// Returns the actual record stored for this relationship, typed as msdyn_actual.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_actual_UserEntityInstanceDatas");
				// Storing here does not touch the agreement entries that follow, although all of
				// them share the same lookup attribute name.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_actual_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreement_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreement_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_UserEntityInstanceDatas
		{
			get
			{
				// Reads the agreement stored directly under this relationship; the agreement
				// booking and invoice entries below are separate keys.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreement_UserEntityInstanceDatas");
				// Notification order matters for change tracking: the changing call precedes this
				// store and the changed call follows it.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreement_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingdate_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementbookingdate_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_UserEntityInstanceDatas
		{
			get
			{
				// Reads the agreement booking date entry by its own schema name.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementbookingdate_UserEntityInstanceDatas");
				// The generic argument fixes the stored type for this key, so the getter expects
				// msdyn_agreementbookingdate when it reads it back.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementbookingdate_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingincident_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementbookingincident_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_UserEntityInstanceDatas
		{
			get
			{
				// Returns the agreement booking incident, if one was attached under this
				// relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementbookingincident_UserEntityInstanceDatas");
				// Assigning null here is passed straight to the base store along with the null
				// role.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementbookingincident_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingproduct_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementbookingproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_UserEntityInstanceDatas
		{
			get
			{
				// Reads the entry for the agreement booking product relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementbookingproduct_UserEntityInstanceDatas");
				// Keyed on the booking product relationship name; the booking service property
				// below uses a different key.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementbookingproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservice_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementbookingservice_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_UserEntityInstanceDatas
		{
			get
			{
				// Reads the agreement booking service entry; the service task entry just below is
				// kept separately.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementbookingservice_UserEntityInstanceDatas");
				// Both the type argument and the schema name must stay paired with the getter for
				// a stored value to be read back.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementbookingservice_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservicetask_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementbookingservicetask_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_UserEntityInstanceDatas
		{
			get
			{
				// Returns the booking service task stored under this key.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementbookingservicetask_UserEntityInstanceDatas");
				// The changing notification above has already run by this point, so a handler that
				// throws there stops this store from running.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementbookingservicetask_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingsetup_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementbookingsetup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_UserEntityInstanceDatas
		{
			get
			{
				// Reads the agreement booking setup relationship entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementbookingsetup_UserEntityInstanceDatas");
				// Stores the setup record as given; the invoice setup property below has its own
				// key and is not affected.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementbookingsetup_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicedate_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementinvoicedate_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_UserEntityInstanceDatas
		{
			get
			{
				// Reads the agreement invoice date entry by name with no role.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementinvoicedate_UserEntityInstanceDatas");
				// Overwrites any invoice date stored earlier under this relationship.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementinvoicedate_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoiceproduct_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementinvoiceproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_UserEntityInstanceDatas
		{
			get
			{
				// Returns the agreement invoice product stored for this relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementinvoiceproduct_UserEntityInstanceDatas");
				// Same bracketing as the other setters: the store sits between the changing and
				// changed notifications.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementinvoiceproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicesetup_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementinvoicesetup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_UserEntityInstanceDatas
		{
			get
			{
				// Reads the agreement invoice setup entry, separate from the booking setup entry
				// above.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementinvoicesetup_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementinvoicesetup_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementsubstatus_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_agreementsubstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_UserEntityInstanceDatas
		{
			get
			{
				// Returns the agreement sub-status record kept under this key.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_agreementsubstatus_UserEntityInstanceDatas");
				// Stored with the same null role as the getter uses, so a later read finds the
				// same entry.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_agreementsubstatus_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_approval_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_UserEntityInstanceDatas
		{
			get
			{
				// Reads the approval relationship entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_approval_UserEntityInstanceDatas");
				// Replacing the approval here raises both notifications even when the new value is
				// the same instance.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_approval_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_batchjob_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_batchjob_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_UserEntityInstanceDatas
		{
			get
			{
				// Returns the batch job stored under this relationship name.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_batchjob_UserEntityInstanceDatas");
				// Only this relationship's entry in the base store changes; other related records
				// stay as they were.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_batchjob_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalert_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingalert_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_UserEntityInstanceDatas
		{
			get
			{
				// Reads the booking alert entry; the booking alert status entry below is a
				// separate key.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingalert_UserEntityInstanceDatas");
				// Keyed on "msdyn_bookingalert_UserEntityInstanceDatas" exactly as written in the
				// getter.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingalert_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalertstatus_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingalertstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_UserEntityInstanceDatas
		{
			get
			{
				// Returns the booking alert status stored for this relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingalertstatus_UserEntityInstanceDatas");
				// The store replaces any previous status record under this key.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingalertstatus_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingchange_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingchange_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingchange msdyn_bookingchange_UserEntityInstanceDatas
		{
			get
			{
				// Reads the booking change entry by its schema name.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingchange_UserEntityInstanceDatas");
				// Notifications on both sides of this call use the property name string, so they
				// must be kept in step with the property if it is ever renamed.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingchange_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingjournal_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingjournal_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal msdyn_bookingjournal_UserEntityInstanceDatas
		{
			get
			{
				// Returns the booking journal attached under this relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingjournal_UserEntityInstanceDatas");
				// Stores the journal record with no role, as the getter expects.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingjournal_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingrule_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingrule_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_UserEntityInstanceDatas
		{
			get
			{
				// Reads the booking rule entry from the base store.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingrule_UserEntityInstanceDatas");
				// Replaces any booking rule stored earlier under this key.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingrule_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingsetupmetadata_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingsetupmetadata_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_bookingsetupmetadata_UserEntityInstanceDatas
		{
			get
			{
				// Returns the booking setup metadata stored for this relationship.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingsetupmetadata_UserEntityInstanceDatas");
				// The setup metadata entry is independent of the agreement booking setup entry,
				// which has a different schema name.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingsetupmetadata_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingtimestamp_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bookingtimestamp_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_UserEntityInstanceDatas
		{
			get
			{
				// Reads the booking timestamp entry by its own key.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bookingtimestamp_UserEntityInstanceDatas");
				// Stored with the same type argument the getter reads with, keeping the read and
				// write paired.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bookingtimestamp_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas
		{
			get
			{
				// The relationship and type names contain a long suffix that is used as it stands;
				// the getter, setter, notifications and attribute all repeat it character for
				// character.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas");
				// Because the suffix is long, a typo in only one of these literals would send the
				// value to a key the getter never reads.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas
		{
			get
			{
				// Reads the entry for this suffixed relationship; it is separate from the other
				// suffixed entries around it.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas");
				// Stored under a key that differs from its neighbours only in the suffix, so the
				// full literal matters.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82 msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas
		{
			get
			{
				// Returns the record stored for this suffixed relationship, or no record if
				// nothing has been stored there.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas", null);
			}
			set
			{
				OnPropertyChanging("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas");
				// Like every setter here, the store happens between the changing and changed
				// notifications, with no role and no value check.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_UserEntityInstanceDatas");
			}
		}
	}
}
