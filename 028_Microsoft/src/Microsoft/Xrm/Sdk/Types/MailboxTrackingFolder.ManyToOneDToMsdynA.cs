/*
 * Exposes the many-to-one links of a tracking-folder record as typed properties, each a thin
 * wrapper over the related-entity store inherited from the SDK Entity base class. Each getter
 * looks up one relationship by its schema name and returns the attached record as the requested
 * type, and each setter stores a record under that same name. Most links share the
 * regardingobjectid lookup, so they differ only by relationship name and target type. The creator
 * and modifier links are read-only, and the mailbox link uses mailboxid. Setters wrap the store
 * between the changing and changed notification calls.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Allows you to view and manage your tracking folders.
	/// </summary>
	public partial class MailboxTrackingFolder : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, discounttype_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("discounttype_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.DiscountType discounttype_MailboxTrackingFolders
		{
			// The getter reads only the related entities already held by this object, keyed by the
			// relationship schema name, and makes no service call. A value appears only after the
			// record was retrieved together with this relationship or assigned through the setter.
			get
			{
				// The null second argument is the entity role, which a link between two different
				// entity types leaves unset. The key string must equal the
				// RelationshipSchemaNameAttribute value above, or the getter looks in a different
				// slot than the one the platform fills.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("discounttype_MailboxTrackingFolders", null);
			}
			// Assigning a DiscountType stores it under this relationship only. The other regarding
			// properties keep their own slots, even though every one of them names the same
			// regardingobjectid attribute.
			set
			{
				// Called before the store changes, so a listener on the changing notification
				// still reads the previous related record through the getter.
				this.OnPropertyChanging("discounttype_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("discounttype_MailboxTrackingFolders", null, value);
				// Reached only after SetRelatedEntity returns. If that call throws, listeners have
				// seen the changing notification without a matching changed one.
				this.OnPropertyChanged("discounttype_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, dynamicproperty_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicproperty_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.DynamicProperty dynamicproperty_MailboxTrackingFolders
		{
			// Same lookup as the discount-type link: the entry keyed by
			// dynamicproperty_MailboxTrackingFolders is returned typed as DynamicProperty, or
			// nothing if no such entry has been attached.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_MailboxTrackingFolders", null);
			}
			// The three steps run in a fixed order. Setting this property and then another
			// regarding property therefore yields two separate changing/changed pairs, one per
			// relationship name.
			set
			{
				this.OnPropertyChanging("dynamicproperty_MailboxTrackingFolders");
				// The generic argument fixes the target type. The literal must stay identical to
				// the one in the getter, so a later read finds what this call stored.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("dynamicproperty_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, dynamicpropertyassociation_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyassociation_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation dynamicpropertyassociation_MailboxTrackingFolders
		{
			// Two reads with no assignment in between come from the same stored entry, since the
			// getter only reads the collection and keeps no copy of its own.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_MailboxTrackingFolders", null);
			}
			set
			{
				// The name passed to the notification is spelled exactly like the property.
				// Binding code keyed on property names depends on this match.
				this.OnPropertyChanging("dynamicpropertyassociation_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("dynamicpropertyassociation_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, dynamicpropertyinstance_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyinstance_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance dynamicpropertyinstance_MailboxTrackingFolders
		{
			get
			{
				// Returns the entry stored for dynamicpropertyinstance_MailboxTrackingFolders as
				// DynamicPropertyInstance. A record attached under a different relationship name
				// is never returned here, even if its type matches.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_MailboxTrackingFolders", null);
			}
			set
			{
				// Notifications for this link carry its own property name, so listeners can tell
				// it apart from the other links that write the same regardingobjectid attribute.
				this.OnPropertyChanging("dynamicpropertyinstance_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("dynamicpropertyinstance_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, dynamicpropertyoptionsetitem_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyoptionsetitem_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem dynamicpropertyoptionsetitem_MailboxTrackingFolders
		{
			get
			{
				// Reads the option-set-item link. The property name, attribute string and key
				// literal are all the same text, and keeping the three identical is what ties them
				// together.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_MailboxTrackingFolders", null);
			}
			set
			{
				// The setter of each link here follows the same changing, store, changed order.
				// Moving the store ahead of this call would let listeners see the new value during
				// the changing notification.
				this.OnPropertyChanging("dynamicpropertyoptionsetitem_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("dynamicpropertyoptionsetitem_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Entitlement_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Entitlement_MailboxTrackingFolder")]
		public Microsoft.Xrm.Sdk.Types.Entitlement Entitlement_MailboxTrackingFolder
		{
			// This relationship name uses the singular MailboxTrackingFolder with a leading
			// capital. The literal is passed exactly as written, so it has to be edited together
			// with the attribute above.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("Entitlement_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Entitlement_MailboxTrackingFolder");
				// Stores an Entitlement under Entitlement_MailboxTrackingFolder. The null role
				// matches the getter's, so both refer to the same relationship key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("Entitlement_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Entitlement_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, entitlementchannel_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementchannel_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.EntitlementChannel entitlementchannel_MailboxTrackingFolders
		{
			get
			{
				// Looks up the entitlement-channel link in the local related-entity collection,
				// returning the stored record as EntitlementChannel.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementchannel_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_MailboxTrackingFolders", null, value);
				// The changed notification names the property only. Listeners that need the new
				// record read it back through the getter.
				this.OnPropertyChanged("entitlementchannel_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, entitlementcontacts_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementcontacts_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.EntitlementContacts entitlementcontacts_MailboxTrackingFolders
		{
			get
			{
				// Returns the entitlementcontacts link as EntitlementContacts, or nothing when the
				// record was retrieved without this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementContacts>("entitlementcontacts_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementcontacts_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementContacts>("entitlementcontacts_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("entitlementcontacts_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, entitlementproducts_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementproducts_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.EntitlementProducts entitlementproducts_MailboxTrackingFolders
		{
			get
			{
				// Same read pattern for the entitlement-products link. This getter never consults
				// the regardingobjectid attribute value itself, only the relationship entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementProducts>("entitlementproducts_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementproducts_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementProducts>("entitlementproducts_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("entitlementproducts_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, EntitlementTemplate_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("EntitlementTemplate_MailboxTrackingFolder")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate EntitlementTemplate_MailboxTrackingFolder
		{
			// The template link, like the entitlement link, uses a singular name with a leading
			// capital. The getter and setter literals below repeat that spelling.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("EntitlementTemplate_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("EntitlementTemplate_MailboxTrackingFolder");
				// Stores an EntitlementTemplate under its relationship name, replacing nothing
				// held by the other regarding properties.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("EntitlementTemplate_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("EntitlementTemplate_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplatechannel_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementtemplatechannel_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel entitlementtemplatechannel_MailboxTrackingFolders
		{
			get
			{
				// Reads the entitlement-template-channel link. The key includes the full lowercase
				// prefix shown in the attribute, character for character.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplatechannel_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("entitlementtemplatechannel_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplateproducts_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementtemplateproducts_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts entitlementtemplateproducts_MailboxTrackingFolders
		{
			get
			{
				// Returns the entitlement-template-products link typed as
				// EntitlementTemplateProducts.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts>("entitlementtemplateproducts_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplateproducts_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts>("entitlementtemplateproducts_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("entitlementtemplateproducts_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, equipment_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("equipment_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.Equipment equipment_MailboxTrackingFolders
		{
			get
			{
				// Reads the equipment link. As with the other regarding links, the getter has no
				// knowledge of which of them the regardingobjectid value actually points at.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("equipment_MailboxTrackingFolders", null);
			}
			set
			{
				// The changing call is made even when the new value equals the current one,
				// because the setter does no comparison first.
				this.OnPropertyChanging("equipment_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("equipment_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("equipment_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Incident_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Incident_MailboxTrackingFolder")]
		public Microsoft.Xrm.Sdk.Types.Incident Incident_MailboxTrackingFolder
		{
			get
			{
				// Reads the Incident link, whose relationship name again uses the singular,
				// capitalised form.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_MailboxTrackingFolder", null);
			}
			set
			{
				// Notifies before the store, so a handler can still read the previously attached
				// Incident.
				this.OnPropertyChanging("Incident_MailboxTrackingFolder");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Incident_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, incidentknowledgebaserecord_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("incidentknowledgebaserecord_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord incidentknowledgebaserecord_MailboxTrackingFolders
		{
			get
			{
				// Returns the knowledge-base-record link typed as IncidentKnowledgeBaseRecord.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("incidentknowledgebaserecord_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("incidentknowledgebaserecord_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, incidentresolution_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("incidentresolution_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.IncidentResolution incidentresolution_MailboxTrackingFolders
		{
			get
			{
				// Reads the incident-resolution link from the related-entity collection.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentResolution>("incidentresolution_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("incidentresolution_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentResolution>("incidentresolution_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("incidentresolution_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Invoice_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Invoice_MailboxTrackingFolder")]
		public Microsoft.Xrm.Sdk.Types.Invoice Invoice_MailboxTrackingFolder
		{
			get
			{
				// Reads the Invoice link, using the singular, capitalised relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Invoice_MailboxTrackingFolder");
				// Stores an Invoice under Invoice_MailboxTrackingFolder. The literal here must
				// match the getter's above it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Invoice_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, invoicedetail_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("invoicedetail_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.InvoiceDetail invoicedetail_MailboxTrackingFolders
		{
			get
			{
				// Returns the invoice-detail link typed as InvoiceDetail.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("invoicedetail_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("invoicedetail_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("invoicedetail_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("invoicedetail_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticleincident_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgearticleincident_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident knowledgearticleincident_MailboxTrackingFolders
		{
			get
			{
				// Reads the knowledge-article-incident link. Its key has no role, like every call
				// in this class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticleincident_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("knowledgearticleincident_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Lead_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Lead_MailboxTrackingFolder")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_MailboxTrackingFolder
		{
			get
			{
				// Reads the Lead link. Its relationship name also uses the singular, capitalised
				// form.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_MailboxTrackingFolder");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Lead_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, leadaddress_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("leadaddress_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.LeadAddress leadaddress_MailboxTrackingFolders
		{
			get
			{
				// Returns the lead-address link typed as LeadAddress.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadAddress>("leadaddress_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("leadaddress_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadAddress>("leadaddress_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("leadaddress_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, leadcompetitors_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("leadcompetitors_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.LeadCompetitors leadcompetitors_MailboxTrackingFolders
		{
			get
			{
				// Reads the lead-competitors link from the locally held related entities.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadCompetitors>("leadcompetitors_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("leadcompetitors_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadCompetitors>("leadcompetitors_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("leadcompetitors_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, leadproduct_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("leadproduct_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.LeadProduct leadproduct_MailboxTrackingFolders
		{
			get
			{
				// Returns the lead-product link typed as LeadProduct.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadProduct>("leadproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("leadproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadProduct>("leadproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("leadproduct_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, leadtoopportunitysalesprocess_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("leadtoopportunitysalesprocess_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess leadtoopportunitysalesprocess_MailboxTrackingFolders
		{
			get
			{
				// Reads the lead-to-opportunity sales-process link. Only its relationship name
				// distinguishes it from the other regarding links.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("leadtoopportunitysalesprocess_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("leadtoopportunitysalesprocess_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, list_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("list_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.List list_MailboxTrackingFolders
		{
			get
			{
				// Returns the list link, typed as the List entity class declared in this
				// namespace.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("list_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("list_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("list_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("list_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, listmember_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("listmember_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.ListMember listmember_MailboxTrackingFolders
		{
			get
			{
				// Returns the list-member link typed as ListMember.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ListMember>("listmember_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("listmember_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ListMember>("listmember_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("listmember_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, lk_mailboxtrackingfolder_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_mailboxtrackingfolder_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_mailboxtrackingfolder_createdby
		{
			// Only a getter exists for the createdby link, so this class offers no way to assign
			// it. The record is visible only if it was retrieved with this relationship.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_mailboxtrackingfolder_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_mailboxtrackingfolder_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_mailboxtrackingfolder_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_mailboxtrackingfolder_createdonbehalfby
		{
			get
			{
				// Read-only like the createdby link. It targets the createdonbehalfby attribute
				// and returns a SystemUser.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_mailboxtrackingfolder_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_mailboxtrackingfolder_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_mailboxtrackingfolder_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_mailboxtrackingfolder_modifiedby
		{
			get
			{
				// Read-only modifier link on the modifiedby attribute. With no setter, it raises
				// no change notifications.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_mailboxtrackingfolder_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_mailboxtrackingfolder_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_mailboxtrackingfolder_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_mailboxtrackingfolder_modifiedonbehalfby
		{
			get
			{
				// Read-only link on modifiedonbehalfby, returning a SystemUser from the
				// related-entity store.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_mailboxtrackingfolder_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, Mailbox_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("mailboxid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Mailbox_MailboxTrackingFolder")]
		public Microsoft.Xrm.Sdk.Types.Mailbox Mailbox_MailboxTrackingFolder
		{
			get
			{
				// This link sits on mailboxid rather than regardingobjectid, so it is independent
				// of every regarding link in this class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("Mailbox_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Mailbox_MailboxTrackingFolder");
				// Stores a Mailbox under Mailbox_MailboxTrackingFolder. Like the other setters, it
				// does not check which entity type the value carries beyond the generic
				// constraint.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("Mailbox_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Mailbox_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_accountpricelist_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_accountpricelist_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist msdyn_accountpricelist_MailboxTrackingFolders
		{
			get
			{
				// Reads the account-price-list link, typed as msdyn_accountpricelist.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_accountpricelist_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_accountpricelist_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_actual_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_actual_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_MailboxTrackingFolders
		{
			get
			{
				// Returns the link typed as msdyn_actual, or nothing if no record is held under
				// this relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_actual_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_actual_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreement_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreement_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_MailboxTrackingFolders
		{
			get
			{
				// Reads the agreement link. The agreement-booking and agreement-invoice links
				// below follow the identical pattern with their own keys.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreement_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingdate_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_MailboxTrackingFolders
		{
			get
			{
				// Returns the agreement-booking-date link typed as msdyn_agreementbookingdate.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingincident_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_MailboxTrackingFolders
		{
			get
			{
				// Reads the agreement-booking-incident link from the local collection.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingproduct_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_MailboxTrackingFolders
		{
			get
			{
				// Returns the agreement-booking-product link.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservice_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_MailboxTrackingFolders
		{
			get
			{
				// Reads the agreement-booking-service link.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservicetask_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_MailboxTrackingFolders
		{
			get
			{
				// Returns the agreement-booking-service-task link typed as
				// msdyn_agreementbookingservicetask.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingsetup_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_MailboxTrackingFolders
		{
			get
			{
				// Reads the agreement-booking-setup link by its relationship schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicedate_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_MailboxTrackingFolders
		{
			get
			{
				// Returns the agreement-invoice-date link typed as msdyn_agreementinvoicedate.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoiceproduct_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_MailboxTrackingFolders
		{
			get
			{
				// Reads the agreement-invoice-product link.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicesetup_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_MailboxTrackingFolders
		{
			get
			{
				// Returns the agreement-invoice-setup link typed as msdyn_agreementinvoicesetup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_MailboxTrackingFolders", null);
			}
			set
			{
				// The last setter keeps the same changing, store, changed sequence as every other
				// setter in this class.
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_MailboxTrackingFolders");
			}
		}
	}
}
#pragma warning restore CS1591
