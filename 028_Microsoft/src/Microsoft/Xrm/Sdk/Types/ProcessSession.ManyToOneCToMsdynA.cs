/*
 * Gives a process session record typed navigation properties for its many-to-one links, and each
 * one is a thin wrapper over the base Entity's related-entity storage. Each getter calls
 * GetRelatedEntity with a relationship schema name and a role, and returns the related record
 * typed as the target class. Where a setter exists, it raises the changing notification, stores
 * the value with SetRelatedEntity under the same name and role, and then raises the changed
 * notification, in that order. Many properties point at the same regardingobjectid column but are
 * stored under different relationship names, so each one is read and written separately. Several
 * user links have getters only, so callers can read them but cannot assign them through this
 * class.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class ProcessSession : Entity, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The logical name attribute gives the lookup column and the schema name attribute gives
		/// the relationship. The same relationship string appears three more times in the body. All
		/// four must match exactly, because the getter and setter find the entry by that string. If
		/// the getter's literal differed from the setter's, a value written here would not come
		/// back on the next read.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConstraintBasedGroup_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup ConstraintBasedGroup_ProcessSessions
		{
			// Hands back whatever record is held under this relationship name with no role. A null
			// role is enough here because the target type is not ProcessSession, so only one side
			// of the relationship can apply.
			get
			{
				// The generic argument fixes the type returned to callers. The lookup key is the
				// name and role pair, not the regardingobjectid column, so reading this property
				// does not look at which record type the column currently points to.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("ConstraintBasedGroup_ProcessSessions", null);
			}
			set
			{
				// The changing notification fires before the store, so a handler that reads the
				// property at this point still sees the previous group. If the order were swapped,
				// handlers would see the new value and lose the old one.
				this.OnPropertyChanging("ConstraintBasedGroup_ProcessSessions");
				// Only the related-entity entry is written here. The setter never calls an
				// attribute setter, so regardingobjectid in the attribute collection is not
				// changed by this line.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("ConstraintBasedGroup_ProcessSessions", null, value);
				// The changed notification comes after the store, so a handler that reads the
				// property gets the value just assigned. The string passed is the C# property
				// name, which in this property matches the relationship name.
				this.OnPropertyChanged("ConstraintBasedGroup_ProcessSessions");
			}
		}
		
		/// <summary>
		/// Same pattern as the group link, but for a contact. The entry key is the relationship
		/// name, so assigning a contact here leaves untouched any record stored under another
		/// relationship on the same regardingobjectid column, such as the group or contract links.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contact_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Contact Contact_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Contact_ProcessSessions");
				// Example: assigning a Contact stores it under Contact_ProcessSessions with a null
				// role. A later read of this property returns that Contact, while
				// Email_ProcessSessions still returns whatever was stored under its own name, or
				// nothing if no entry was ever stored for it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_ProcessSessions", null, value);
				this.OnPropertyChanged("Contact_ProcessSessions");
			}
		}
		
		/// <summary>
		/// Points at a contract through regardingobjectid. Setting both this and the contact
		/// property keeps two separate related entries. The code does not choose between them or
		/// clear one when the other is set.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contract_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Contract Contract_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Contract_ProcessSessions");
				// The value is passed straight through with no type check beyond the Contract
				// parameter type, so any Contract instance the caller has, including null, reaches
				// SetRelatedEntity unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_ProcessSessions", null, value);
				this.OnPropertyChanged("Contract_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The contract line link differs from the contract link only in target type and
		/// relationship name. Both are stored under their own names, so they do not overwrite each
		/// other.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractDetail_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ContractDetail ContractDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractDetail>("ContractDetail_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ContractDetail_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractDetail>("ContractDetail_ProcessSessions", null, value);
				this.OnPropertyChanged("ContractDetail_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The contract template link follows the same three-step setter. Keep the schema name
		/// attribute and the three literals identical if the name ever changes.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractTemplate_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ContractTemplate ContractTemplate_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractTemplate>("ContractTemplate_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ContractTemplate_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractTemplate>("ContractTemplate_ProcessSessions", null, value);
				this.OnPropertyChanged("ContractTemplate_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The conversion rule link uses the shared regarding column. As with its neighbours, the
		/// getter depends only on what was stored under this relationship name.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConvertRule_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ConvertRule ConvertRule_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConvertRule>("ConvertRule_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ConvertRule_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConvertRule>("ConvertRule_ProcessSessions", null, value);
				this.OnPropertyChanged("ConvertRule_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The customer address link. The lookup key is the name with a null role, so a second
		/// related entry with the same name but a set role would be a different key and would not
		/// be returned here.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerAddress_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.CustomerAddress CustomerAddress_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerAddress>("CustomerAddress_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("CustomerAddress_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerAddress>("CustomerAddress_ProcessSessions", null, value);
				this.OnPropertyChanged("CustomerAddress_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The customer opportunity role link. The relationship string appears in the attribute,
		/// the getter, both notifications and the store, and all of these must change together.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerOpportunityRole_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole CustomerOpportunityRole_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole>("CustomerOpportunityRole_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("CustomerOpportunityRole_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole>("CustomerOpportunityRole_ProcessSessions", null, value);
				this.OnPropertyChanged("CustomerOpportunityRole_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The customer relationship link. A null role means the entry is stored without a side,
		/// which matches how the getter looks it up.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerRelationship_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.CustomerRelationship CustomerRelationship_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerRelationship>("CustomerRelationship_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("CustomerRelationship_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerRelationship>("CustomerRelationship_ProcessSessions", null, value);
				this.OnPropertyChanged("CustomerRelationship_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The discount link. The same regardingobjectid column backs this property and the
		/// discount type property below, but their values are kept apart by relationship name.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Discount_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Discount Discount_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Discount>("Discount_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Discount_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Discount>("Discount_ProcessSessions", null, value);
				this.OnPropertyChanged("Discount_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The discount type link. Reading it before anything is stored returns whatever
		/// GetRelatedEntity gives when no entry exists for the name. This property adds no default
		/// of its own.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DiscountType_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.DiscountType DiscountType_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("DiscountType_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("DiscountType_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("DiscountType_ProcessSessions", null, value);
				this.OnPropertyChanged("DiscountType_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The email link. Email and the other activity-like targets here still use a null role,
		/// because none of them is the same type as the session.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Email_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Email Email_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("Email_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Email_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("Email_ProcessSessions", null, value);
				this.OnPropertyChanged("Email_ProcessSessions");
			}
		}
		
		/// <summary>
		/// Unlike most of the properties above, this relationship name is lower-case and singular.
		/// The literals copy the schema name attribute exactly, and a more regular spelling would
		/// point at a different entry.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlement_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("entitlement_ProcessSession");
				// Stores the Entitlement under the singular name. The changing and changed calls
				// around it use the same singular string, because the property is declared with
				// that exact name.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_ProcessSession", null, value);
				this.OnPropertyChanged("entitlement_ProcessSession");
			}
		}
		
		/// <summary>
		/// The entitlement channel link, also singular and lower-case. Keep the property name and
		/// the relationship literals in step, because the notifications pass the property name.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementchannel_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.EntitlementChannel entitlementchannel_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementchannel_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_ProcessSession", null, value);
				this.OnPropertyChanged("entitlementchannel_ProcessSession");
			}
		}
		
		/// <summary>
		/// The entitlement template link follows the singular naming of the other entitlement
		/// properties and the usual get, notify, store, notify shape.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementtemplate_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_ProcessSession", null, value);
				this.OnPropertyChanged("entitlementtemplate_ProcessSession");
			}
		}
		
		/// <summary>
		/// The equipment link, back to the plural, capitalised name form. Only the name and target
		/// type differ from the earlier regarding links.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Equipment_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Equipment Equipment_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("Equipment_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Equipment_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("Equipment_ProcessSessions", null, value);
				this.OnPropertyChanged("Equipment_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The expired process link. Its setter works like the others and stores the instance under
		/// the relationship name without checking any process state.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ExpiredProcess_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ExpiredProcess ExpiredProcess_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("ExpiredProcess_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ExpiredProcess_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("ExpiredProcess_ProcessSessions", null, value);
				this.OnPropertyChanged("ExpiredProcess_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The external party link uses the lower-case singular form. Its entry is separate from
		/// the external party item link below.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("externalparty_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.ExternalParty externalparty_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalParty>("externalparty_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("externalparty_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalParty>("externalparty_ProcessSession", null, value);
				this.OnPropertyChanged("externalparty_ProcessSession");
			}
		}
		
		/// <summary>
		/// The external party item link. The target type and relationship name are the only things
		/// that separate it from the external party property.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("externalpartyitem_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.ExternalPartyItem externalpartyitem_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalPartyItem>("externalpartyitem_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("externalpartyitem_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalPartyItem>("externalpartyitem_ProcessSession", null, value);
				this.OnPropertyChanged("externalpartyitem_ProcessSession");
			}
		}
		
		/// <summary>
		/// The fax link. As with email and letter, the setter only records the related instance and
		/// does not write the regarding column.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Fax_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Fax Fax_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Fax>("Fax_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Fax>("Fax_ProcessSessions", null, value);
				this.OnPropertyChanged("Fax_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The goal link. The goal rollup query link below has a different relationship name, so
		/// assigning one does not affect the other.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Goal_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Goal Goal_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Goal>("Goal_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Goal_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Goal>("Goal_ProcessSessions", null, value);
				this.OnPropertyChanged("Goal_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The goal rollup query link. The relationship name starts with a lower-case prefix, and
		/// the property name copies it exactly.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("goalrollupquery_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.GoalRollupQuery goalrollupquery_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.GoalRollupQuery>("goalrollupquery_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("goalrollupquery_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.GoalRollupQuery>("goalrollupquery_ProcessSessions", null, value);
				this.OnPropertyChanged("goalrollupquery_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The incident link. Like every regarding link here, it carries the regardingobjectid
		/// logical name attribute, so metadata-driven tooling sees the same column for each of
		/// these properties.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Incident_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Incident Incident_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Incident_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_ProcessSessions", null, value);
				this.OnPropertyChanged("Incident_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The invoice link. The invoice line link has its own name and entry, so an invoice and
		/// one of its lines can both be held at the same time.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Invoice_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Invoice Invoice_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Invoice_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_ProcessSessions", null, value);
				this.OnPropertyChanged("Invoice_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The invoice line link, stored separately from the invoice link above.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("InvoiceDetail_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.InvoiceDetail InvoiceDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("InvoiceDetail_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("InvoiceDetail_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("InvoiceDetail_ProcessSessions", null, value);
				this.OnPropertyChanged("InvoiceDetail_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The knowledge base article link. Three similarly named article properties follow, and
		/// each uses its own relationship string.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticle_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.KbArticle KbArticle_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("KbArticle_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("KbArticle_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("KbArticle_ProcessSessions", null, value);
				this.OnPropertyChanged("KbArticle_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The article comment link. A maintainer copying this block should change all four
		/// occurrences of the name, or reads and writes will point at different entries.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleComment_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.KbArticleComment KbArticleComment_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticleComment>("KbArticleComment_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("KbArticleComment_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticleComment>("KbArticleComment_ProcessSessions", null, value);
				this.OnPropertyChanged("KbArticleComment_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The article template link, with the same setter order as the rest: notify changing,
		/// store, notify changed.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleTemplate_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.KbArticleTemplate KbArticleTemplate_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticleTemplate>("KbArticleTemplate_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("KbArticleTemplate_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticleTemplate>("KbArticleTemplate_ProcessSessions", null, value);
				this.OnPropertyChanged("KbArticleTemplate_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The knowledge article link uses the lower-case singular form. Do not confuse it with the
		/// capitalised KbArticle property, which is a separate relationship and type.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgearticle_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle knowledgearticle_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticle_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_ProcessSession", null, value);
				this.OnPropertyChanged("knowledgearticle_ProcessSession");
			}
		}
		
		/// <summary>
		/// The knowledge article incident link, singular in form. Its value is held apart from the
		/// plain incident link even though both touch the regarding column.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgearticleincident_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident knowledgearticleincident_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticleincident_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_ProcessSession", null, value);
				this.OnPropertyChanged("knowledgearticleincident_ProcessSession");
			}
		}
		
		/// <summary>
		/// The knowledge base record link. This name mixes a capitalised entity part with a
		/// singular suffix, and the literals reproduce that exactly.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_ProcessSession", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_ProcessSession");
			}
		}
		
		/// <summary>
		/// The lead link. Its entry is kept apart from the lead-to-opportunity process link below.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Lead_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_ProcessSessions", null, value);
				this.OnPropertyChanged("Lead_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The lead-to-opportunity sales process link. The long lower-case name appears in the
		/// attribute and in every call inside the accessors.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("leadtoopportunitysalesprocess_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess leadtoopportunitysalesprocess_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("leadtoopportunitysalesprocess_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_ProcessSession", null, value);
				this.OnPropertyChanged("leadtoopportunitysalesprocess_ProcessSession");
			}
		}
		
		/// <summary>
		/// The letter link. It has the same shape as the fax and email links, with only the target
		/// type and name changed.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Letter_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Letter Letter_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Letter>("Letter_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Letter_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Letter>("Letter_ProcessSessions", null, value);
				this.OnPropertyChanged("Letter_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The marketing list link. The target type is the generated List class in this namespace,
		/// not a collection type.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("List_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.List List_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("List_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("List_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("List_ProcessSessions", null, value);
				this.OnPropertyChanged("List_ProcessSessions");
			}
		}
		
		/// <summary>
		/// Has a getter only, so the canceledby link can be read but not assigned through this
		/// class. The logical name is canceledby, not regardingobjectid, so this link is separate
		/// from all the regarding properties above.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("canceledby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_canceledby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsession_canceledby
		{
			get
			{
				// Several read-only links below point to SystemUser. Each is kept apart by
				// relationship name, and a null role is enough because SystemUser is not the
				// session type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_canceledby", null);
			}
		}
		
		/// <summary>
		/// Also read-only, this time through the completedby column. It has the same SystemUser
		/// type as the canceled-by link but uses a different relationship name.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("completedby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_completedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsession_completedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_completedby", null);
			}
		}
		
		/// <summary>
		/// A read-only creator link. With no setter, there is no property-change notification for
		/// it.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsession_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_createdby", null);
			}
		}
		
		/// <summary>
		/// Unlike the neighbouring user links, the executedby link has a setter, so callers can
		/// assign the executing user through this property.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("executedby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_executedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsession_executedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_executedby", null);
			}
			set
			{
				// Fires with the relationship name as the property name. The changing event comes
				// before the store, so handlers can still read the previous SystemUser.
				this.OnPropertyChanging("lk_processsession_executedby");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_executedby", null, value);
				this.OnPropertyChanged("lk_processsession_executedby");
			}
		}
		
		/// <summary>
		/// A read-only modifier link through the modifiedby column.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsession_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_nextlinkedsessionid
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("nextlinkedsessionid")]
		public Microsoft.Xrm.Sdk.Types.ProcessSession Referencinglk_processsession_nextlinkedsessionid
		{
			// The Referencing role is needed because this relationship joins ProcessSession to
			// itself. It picks the side where this record holds nextlinkedsessionid, so the getter
			// returns the session this one points to, not sessions that point here.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				// The notification uses the property name with its Referencing prefix, not the
				// bare relationship name passed to SetRelatedEntity. Listeners that match on
				// property names therefore see the real member name.
				this.OnPropertyChanging("Referencinglk_processsession_nextlinkedsessionid");
				// Stores under the relationship name plus the Referencing role. A read with a null
				// role would use a different key and would not find this entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
				this.OnPropertyChanged("Referencinglk_processsession_nextlinkedsessionid");
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_originatingsessionid
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("originatingsessionid")]
		public Microsoft.Xrm.Sdk.Types.ProcessSession Referencinglk_processsession_originatingsessionid
		{
			get
			{
				// The originating session is also a self-link, so the role again selects the side
				// of this record's originatingsessionid lookup rather than the reverse list.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				// As with the next-session link, the property name passed here carries the
				// Referencing prefix, while the relationship literal in the store call does not.
				this.OnPropertyChanging("Referencinglk_processsession_originatingsessionid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
				this.OnPropertyChanged("Referencinglk_processsession_originatingsessionid");
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_previouslinkedsessionid
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("previouslinkedsessionid")]
		public Microsoft.Xrm.Sdk.Types.ProcessSession Referencinglk_processsession_previouslinkedsessionid
		{
			get
			{
				// The previous-session link, read with the Referencing role so the result is the
				// session named in this record's previouslinkedsessionid.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				this.OnPropertyChanging("Referencinglk_processsession_previouslinkedsessionid");
				// Example: assigning session A here stores it under the previous-linked name with
				// the Referencing role. Reading
				// Referencinglk_processsession_previouslinkedsessionid then returns A, while the
				// next and originating links stay unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
				this.OnPropertyChanged("Referencinglk_processsession_previouslinkedsessionid");
			}
		}
		
		/// <summary>
		/// Links the session to its process definition through processid. The target class is
		/// Workflow, and unlike most user links this one has a setter.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_processid")]
		public Microsoft.Xrm.Sdk.Types.Workflow lk_processsession_processid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Workflow>("lk_processsession_processid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_processsession_processid");
				// The role stays null, because Workflow differs from ProcessSession, so the
				// relationship has only one side that can apply.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Workflow>("lk_processsession_processid", null, value);
				this.OnPropertyChanged("lk_processsession_processid");
			}
		}
		
		/// <summary>
		/// A read-only link through the startedby column to a SystemUser.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("startedby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_startedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsession_startedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsession_startedby", null);
			}
		}
		
		/// <summary>
		/// A read-only link through createdonbehalfby. Its relationship name uses the
		/// processsessionbase form rather than processsession, and the literal must keep that exact
		/// form.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsessionbase_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsessionbase_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsessionbase_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// A read-only link through modifiedonbehalfby, with the same processsessionbase naming as
		/// the created-on-behalf-of link.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsessionbase_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_processsessionbase_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_processsessionbase_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// The mailbox link goes back to the regardingobjectid column and uses an all lower-case
		/// plural name, which the property name matches.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("mailbox_processsessions")]
		public Microsoft.Xrm.Sdk.Types.Mailbox mailbox_processsessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("mailbox_processsessions", null);
			}
			set
			{
				this.OnPropertyChanging("mailbox_processsessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("mailbox_processsessions", null, value);
				this.OnPropertyChanged("mailbox_processsessions");
			}
		}
		
		/// <summary>
		/// The mail merge template link. It uses the shared regarding column, and its setter
		/// follows the same notify, store, notify sequence.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("MailMergeTemplate_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.MailMergeTemplate MailMergeTemplate_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("MailMergeTemplate_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("MailMergeTemplate_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("MailMergeTemplate_ProcessSessions", null, value);
				this.OnPropertyChanged("MailMergeTemplate_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The metric link. It has a lower-case relationship name and a plural suffix, and the
		/// setter copies that name into all three calls.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("metric_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Metric metric_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Metric>("metric_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("metric_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Metric>("metric_ProcessSessions", null, value);
				this.OnPropertyChanged("metric_ProcessSessions");
			}
		}
		
		/// <summary>
		/// The account price list link. The target class name keeps its prefixed lower-case form,
		/// and so does the relationship name.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_accountpricelist_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist msdyn_accountpricelist_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_accountpricelist_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_accountpricelist_ProcessSession");
			}
		}
		
		/// <summary>
		/// The actual link, with the same prefixed naming. Assigning it stores only this related
		/// entry and leaves every other regarding link as it was.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_actual_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_actual_ProcessSession");
				// The changing and changed calls around this store pass the same prefixed name, so
				// listeners see it exactly as the property is declared.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_actual_ProcessSession");
			}
		}
	}
}
