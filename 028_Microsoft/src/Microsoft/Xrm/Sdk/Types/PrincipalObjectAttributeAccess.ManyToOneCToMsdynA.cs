/*
 * Exposes, on the principal object attribute access entity, typed many-to-one navigation
 * properties that read and write related records through the base Entity's related-entity
 * collection, each under its own relationship schema name. All but one of the properties map the
 * objectid lookup attribute, so several record types share that one lookup column and are told
 * apart only by the relationship name. The organizationid relationship is the exception: it has a
 * getter only. Every setter follows one fixed order: raise the changing notification, store the
 * record, then raise the changed notification, so property-change listeners see both the old and
 * the new value.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, customeraddress_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("customeraddress_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.CustomerAddress customeraddress_principalobjectattributeaccess
		{
			// The getter does not read the objectid attribute value; it asks the base Entity for
			// the record attached in its related-entity collection under this relationship schema
			// name.
			get
			{
				// The null second argument supplies no entity role, which only matters when a
				// relationship links an entity type to itself; when no CustomerAddress has been
				// attached under this name, the call yields null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerAddress>("customeraddress_principalobjectattributeaccess", null);
			}
			set
			{
				// This is raised before the write, so a handler can still read the previous
				// CustomerAddress through the getter. The string equals the property name, which
				// is the name that name-based data binding compares against.
				this.OnPropertyChanging("customeraddress_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerAddress>("customeraddress_principalobjectattributeaccess", null, value);
				// This is raised only after SetRelatedEntity returns. If that call throws,
				// listeners will have received the changing notification without a matching
				// changed one.
				this.OnPropertyChanged("customeraddress_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, customeropportunityrole_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("customeropportunityrole_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole customeropportunityrole_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Worked trace: assign role r, and the setter stores r under
				// customeropportunityrole_PrincipalObjectAttributeAccesses with a null role. This
				// getter then asks for the same name with the same null role and finds r. A
				// different role or spelling would miss it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole>("customeropportunityrole_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The getter, this line, the two lines below and the
				// RelationshipSchemaNameAttribute all carry the same string. Renaming only one of
				// them would make reads look under a key that writes never fill.
				this.OnPropertyChanging("customeropportunityrole_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole>("customeropportunityrole_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("customeropportunityrole_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, discount_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("discount_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.Discount discount_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Only the relationship schema name tells the objectid-mapped properties apart in
				// the related-entity collection. Storing a Discount here leaves any record
				// attached under another relationship, such as the DiscountType one below, where
				// it was.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Discount>("discount_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The notification name, the property name and the relationship name coincide
				// here, so one rename has to touch all three places at once to keep binding and
				// storage in step.
				this.OnPropertyChanging("discount_PrincipalObjectAttributeAccesses");
				// The Discount is handed to the base Entity together with the relationship schema
				// name and the null role. That pair is the key the getter above uses to find the
				// record again.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Discount>("discount_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("discount_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, discounttype_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("discounttype_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.DiscountType discounttype_PrincipalObjectAttributeAccesses
		{
			get
			{
				// This returns whatever DiscountType was last attached under
				// discounttype_PrincipalObjectAttributeAccesses. Nothing here consults the server,
				// so a record that was never attached on this object reads as null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("discounttype_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The setter gives no early return for an unchanged value. Assigning the same
				// DiscountType twice still raises both notifications each time.
				this.OnPropertyChanging("discounttype_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("discounttype_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("discounttype_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, dynamicproperty_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("dynamicproperty_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.DynamicProperty dynamicproperty_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The generic argument fixes the static type handed back to callers as
				// DynamicProperty. The relationship string decides which attached record is looked
				// up.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// DynamicProperty assignments follow the changing, store, changed order that every
				// setter in this class uses. A caller that only listens for the changed event sees
				// the new value in place when it fires.
				this.OnPropertyChanging("dynamicproperty_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("dynamicproperty_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, dynamicpropertyassociation_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("dynamicpropertyassociation_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation dynamicpropertyassociation_PrincipalObjectAttributeAccesses
		{
			get
			{
				// DynamicPropertyAssociation is read under its own relationship key. The shared
				// objectid column mapping on this property does not make this getter return
				// records attached through other relationships.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyassociation_PrincipalObjectAttributeAccesses");
				// The value is passed through unchanged with the null role. Whether a null value
				// clears an existing attachment is decided inside the base Entity, not here.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("dynamicpropertyassociation_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, dynamicpropertyinstance_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("dynamicpropertyinstance_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance dynamicpropertyinstance_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reading is side-effect free: no notification is raised and nothing is stored, so
				// the getter can be called from change handlers without re-entering the setter.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Because this is raised before SetRelatedEntity, a handler that reads
				// dynamicpropertyinstance_PrincipalObjectAttributeAccesses at this point still
				// gets the old DynamicPropertyInstance.
				this.OnPropertyChanging("dynamicpropertyinstance_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("dynamicpropertyinstance_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The relationship name here uses the plural PrincipalObjectAttributeAccesses
				// form, while several others in this class end in the lowercase singular
				// principalobjectattributeaccess. Each string must be kept exactly as written,
				// since it is the lookup key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// DynamicPropertyOptionSetItem assignments announce the change under the property
				// name before the record is stored, so a changing handler cannot yet see the new
				// option set item through the getter.
				this.OnPropertyChanging("dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("dynamicpropertyoptionsetitem_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, email_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("email_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Email email_principalobjectattributeaccess
		{
			get
			{
				// This one uses the lowercase singular form email_principalobjectattributeaccess.
				// Spelling it in the plural PrincipalObjectAttributeAccesses form would look up a
				// different key and return nothing.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("email_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("email_principalobjectattributeaccess");
				// Worked trace: set an Email e, and changing fires for
				// email_principalobjectattributeaccess, e is stored under that name with a null
				// role, and changed fires. A later read with GetRelatedEntity<Email> and the same
				// key returns it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("email_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("email_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, entitlement_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlement_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The Entitlement comes only from this object's related-entity collection. Whether
				// that collection was filled by a query or by an earlier assignment makes no
				// difference to this line.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The changing and changed calls bracket the store, so a listener implementing
				// INotifyPropertyChanging and INotifyPropertyChanged can compare the old and new
				// Entitlement.
				this.OnPropertyChanging("entitlement_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlement_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, entitlementchannel_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlementchannel_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.EntitlementChannel entitlementchannel_PrincipalObjectAttributeAccesses
		{
			get
			{
				// EntitlementChannel is keyed by
				// entitlementchannel_PrincipalObjectAttributeAccesses plus a null role. A record
				// attached with a non-null role under the same name would not be found by this
				// read.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementchannel_PrincipalObjectAttributeAccesses");
				// Swapping the order of this store and the notification above would let changing
				// handlers see the new EntitlementChannel already in place, breaking the
				// before/after contract that listeners rely on.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlementchannel_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, entitlementcontacts_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlementcontacts_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.EntitlementContacts entitlementcontacts_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The type is EntitlementContacts, plural, matching the relationship prefix
				// entitlementcontacts. Both the type argument and the string must change together
				// if either is renamed.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementContacts>("entitlementcontacts_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementcontacts_PrincipalObjectAttributeAccesses");
				// Storing an EntitlementContacts record here touches only this relationship entry.
				// Every other navigation property in the class keeps whatever it held.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementContacts>("entitlementcontacts_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlementcontacts_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, entitlementproducts_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlementproducts_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.EntitlementProducts entitlementproducts_PrincipalObjectAttributeAccesses
		{
			get
			{
				// EntitlementProducts is fetched by relationship name, not by the objectid
				// attribute declared in the AttributeLogicalNameAttribute above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementProducts>("entitlementproducts_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementproducts_PrincipalObjectAttributeAccesses");
				// The same relationship string is used for notification and storage, so a binding
				// on entitlementproducts_PrincipalObjectAttributeAccesses refreshes exactly when
				// this entry changes.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementProducts>("entitlementproducts_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlementproducts_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplate_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlementtemplate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_PrincipalObjectAttributeAccesses
		{
			get
			{
				// EntitlementTemplate reads return null until a template has been attached under
				// this relationship on this instance.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The order of the three setter calls matters: the changing notification first,
				// the store second, the changed notification last.
				this.OnPropertyChanging("entitlementtemplate_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlementtemplate_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplatechannel_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlementtemplatechannel_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel entitlementtemplatechannel_PrincipalObjectAttributeAccesses
		{
			get
			{
				// EntitlementTemplateChannel is looked up under its own schema name. Sharing the
				// objectid column with the other template relationships does not merge their
				// entries.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplatechannel_PrincipalObjectAttributeAccesses");
				// The EntitlementTemplateChannel goes to the base Entity with a null role, the
				// same role the getter uses, so the pair round-trips.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlementtemplatechannel_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplateproducts_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("entitlementtemplateproducts_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts entitlementtemplateproducts_PrincipalObjectAttributeAccesses
		{
			get
			{
				// EntitlementTemplateProducts and EntitlementProducts are separate relationship
				// keys, so each getter sees only records attached through its own property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts>("entitlementtemplateproducts_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplateproducts_PrincipalObjectAttributeAccesses");
				// A listener that throws from the changing notification above stops this store
				// from running, since the calls are sequential with no exception handling.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateProducts>("entitlementtemplateproducts_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("entitlementtemplateproducts_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, equipment_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("equipment_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Equipment equipment_principalobjectattributeaccess
		{
			get
			{
				// Equipment is returned from the attached related records under
				// equipment_principalobjectattributeaccess. No query is issued here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("equipment_principalobjectattributeaccess", null);
			}
			set
			{
				// The Equipment setter uses the same changing, store, changed order as every other
				// setter in this class.
				this.OnPropertyChanging("equipment_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("equipment_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("equipment_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, fax_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("fax_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Fax fax_principalobjectattributeaccess
		{
			get
			{
				// Fax uses the lowercase singular relationship form, like Email and Equipment. The
				// exact casing and plurality of the string are part of the key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Fax>("fax_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("fax_principalobjectattributeaccess");
				// The Fax passes through unmodified. Any validation of its logical name happens
				// inside SetRelatedEntity, not in this property.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Fax>("fax_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("fax_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, feedback_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("feedback_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Feedback feedback_principalobjectattributeaccess
		{
			get
			{
				// A Feedback attached under feedback_principalobjectattributeaccess is what this
				// yields. A Feedback attached under any other relationship name is invisible here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Feedback>("feedback_principalobjectattributeaccess", null);
			}
			set
			{
				// The name passed to the notification is the property name itself, so
				// property-name-based listeners can react to Feedback changes without a separate
				// mapping.
				this.OnPropertyChanging("feedback_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Feedback>("feedback_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("feedback_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, goal_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("goal_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Goal goal_principalobjectattributeaccess
		{
			get
			{
				// Goal is read with the null role, matching how the setter stores it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Goal>("goal_principalobjectattributeaccess", null);
			}
			set
			{
				// Goal changes are announced before the store. The matching changed notification
				// fires only when the store completes.
				this.OnPropertyChanging("goal_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Goal>("goal_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("goal_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, incident_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("incident_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Incident incident_principalobjectattributeaccess
		{
			get
			{
				// Incident and IncidentResolution, further down, use different schema names and
				// casing forms. Each getter resolves only its own key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("incident_principalobjectattributeaccess", null);
			}
			set
			{
				// Assigning an Incident raises two notifications named
				// incident_principalobjectattributeaccess around the store, even if the same
				// instance was already attached.
				this.OnPropertyChanging("incident_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("incident_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("incident_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, incidentknowledgebaserecord_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("incidentknowledgebaserecord_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord incidentknowledgebaserecord_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The relationship string for IncidentKnowledgeBaseRecord must not be shortened to
				// match the type name, because it is the lookup key and not a display label.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("incidentknowledgebaserecord_PrincipalObjectAttributeAccesses");
				// Worked trace: set k, changing fires, k is filed under
				// incidentknowledgebaserecord_PrincipalObjectAttributeAccesses with a null role,
				// changed fires, and the getter above then returns k.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("incidentknowledgebaserecord_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, incidentresolution_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("incidentresolution_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.IncidentResolution incidentresolution_PrincipalObjectAttributeAccesses
		{
			get
			{
				// IncidentResolution uses the plural PrincipalObjectAttributeAccesses form.
				// Copying the singular form from the Incident property would silently miss the
				// stored record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentResolution>("incidentresolution_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("incidentresolution_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentResolution>("incidentresolution_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("incidentresolution_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, invoice_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("invoice_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Invoice invoice_principalobjectattributeaccess
		{
			get
			{
				// Invoice records are read from the in-memory related-entity collection, keyed by
				// invoice_principalobjectattributeaccess.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("invoice_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("invoice_principalobjectattributeaccess");
				// Invoice and InvoiceDetail are stored under separate keys, so setting one leaves
				// the other unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("invoice_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("invoice_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, invoicedetail_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("invoicedetail_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.InvoiceDetail invoicedetail_principalobjectattributeaccess
		{
			get
			{
				// InvoiceDetail resolves through invoicedetail_principalobjectattributeaccess with
				// no role, so a line item attached under the Invoice relationship is not returned
				// here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("invoicedetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("invoicedetail_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("invoicedetail_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("invoicedetail_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, kbarticle_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("kbarticle_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.KbArticle kbarticle_principalobjectattributeaccess
		{
			get
			{
				// KbArticle and KnowledgeArticle are distinct types with distinct relationship
				// strings, and each property reads only its own entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("kbarticle_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("kbarticle_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("kbarticle_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("kbarticle_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticle_PrincipalObjectAttributeAccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("knowledgearticle_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle knowledgearticle_PrincipalObjectAttributeAccess
		{
			get
			{
				// This name ends in the singular PrincipalObjectAttributeAccess with capitals,
				// unlike both the plural and the lowercase forms used elsewhere, and must be kept
				// exactly as written.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				// The notification name carries the same capitalised singular suffix, so bindings
				// must use this exact spelling.
				this.OnPropertyChanging("knowledgearticle_PrincipalObjectAttributeAccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("knowledgearticle_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticleincident_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("knowledgearticleincident_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident knowledgearticleincident_principalobjectattributeaccess
		{
			get
			{
				// KnowledgeArticleIncident is read only from attachments made under
				// knowledgearticleincident_principalobjectattributeaccess on this object.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticleincident_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("knowledgearticleincident_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("knowledgearticleincident_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticleview_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("knowledgearticleview_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleViews knowledgearticleview_principalobjectattributeaccess
		{
			get
			{
				// The property type is KnowledgeArticleViews while the relationship string says
				// knowledgearticleview. The generic argument follows the type and the string
				// follows the relationship, and neither should be aligned to the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleViews>("knowledgearticleview_principalobjectattributeaccess", null);
			}
			set
			{
				// The notification uses the property name
				// knowledgearticleview_principalobjectattributeaccess, not the type name
				// KnowledgeArticleViews.
				this.OnPropertyChanging("knowledgearticleview_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleViews>("knowledgearticleview_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("knowledgearticleview_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, KnowledgeBaseRecord_PrincipalObjectAttributeAccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("KnowledgeBaseRecord_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_PrincipalObjectAttributeAccess
		{
			get
			{
				// The relationship name here starts with an uppercase KnowledgeBaseRecord. Any
				// lowercase rewrite in only the getter or only the setter would split reads from
				// writes.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_PrincipalObjectAttributeAccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, lead_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("lead_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Lead lead_principalobjectattributeaccess
		{
			get
			{
				// A Lead is read under lead_principalobjectattributeaccess. The lead-related
				// relationships that follow use other strings and do not overlap with it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("lead_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("lead_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("lead_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("lead_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, leadaddress_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("leadaddress_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.LeadAddress leadaddress_PrincipalObjectAttributeAccesses
		{
			get
			{
				// LeadAddress resolves under leadaddress_PrincipalObjectAttributeAccesses, a
				// plural form distinct from the Lead relationship's singular one.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadAddress>("leadaddress_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("leadaddress_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadAddress>("leadaddress_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("leadaddress_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, leadcompetitors_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("leadcompetitors_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.LeadCompetitors leadcompetitors_PrincipalObjectAttributeAccesses
		{
			get
			{
				// LeadCompetitors reads return null until something has been attached under this
				// relationship on this entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadCompetitors>("leadcompetitors_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("leadcompetitors_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadCompetitors>("leadcompetitors_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("leadcompetitors_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, leadproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("leadproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.LeadProduct leadproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				// LeadProduct is keyed by its own relationship string, so attaching a Lead above
				// does not populate this property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadProduct>("leadproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("leadproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadProduct>("leadproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("leadproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The long relationship string for LeadToOpportunitySalesProcess is matched as a
				// whole. A truncated copy would return nothing.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("leadtoopportunitysalesprocess_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, letter_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("letter_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Letter letter_principalobjectattributeaccess
		{
			get
			{
				// Letter shares the lowercase singular naming with Email and Fax. Its entry is
				// independent of theirs.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Letter>("letter_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("letter_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Letter>("letter_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("letter_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, list_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("list_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.List list_principalobjectattributeaccess
		{
			get
			{
				// The List type here is this namespace's entity class, named explicitly as
				// Microsoft.Xrm.Sdk.Types.List, and not a collection type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("list_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("list_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("list_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("list_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, listmember_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("listmember_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ListMember listmember_PrincipalObjectAttributeAccesses
		{
			get
			{
				// ListMember uses the plural form, unlike List above, so the two relationship
				// strings differ in more than their prefix.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ListMember>("listmember_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("listmember_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ListMember>("listmember_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("listmember_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, lk_principalobjectattributeaccess_organizationid
		/// </summary>
		[AttributeLogicalNameAttribute("organizationid")]
		[RelationshipSchemaNameAttribute("lk_principalobjectattributeaccess_organizationid")]
		public Microsoft.Xrm.Sdk.Types.Organization lk_principalobjectattributeaccess_organizationid
		{
			// Unlike the other properties, this one maps organizationid rather than objectid, and
			// it has no setter, so callers can read the attached Organization but cannot assign
			// one through this property.
			get
			{
				// The Organization is read with a null role from the related-entity collection.
				// Without a setter, the entry can only be filled through the base Entity directly.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("lk_principalobjectattributeaccess_organizationid", null);
			}
		}
		
		/// <summary>
		/// N:1, mailmergetemplate_principalobjectattributeaccess
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("mailmergetemplate_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.MailMergeTemplate mailmergetemplate_principalobjectattributeaccess
		{
			get
			{
				// MailMergeTemplate goes back to the objectid mapping after the organizationid
				// exception above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("mailmergetemplate_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("mailmergetemplate_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("mailmergetemplate_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("mailmergetemplate_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_accountpricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_accountpricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist msdyn_accountpricelist_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The msdyn_ types are lowercase class names, and the generic argument must use
				// them exactly as declared.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// msdyn_accountpricelist changes are announced under the full property name,
				// including the msdyn_ prefix.
				this.OnPropertyChanging("msdyn_accountpricelist_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_accountpricelist_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_actual_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_actual_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_PrincipalObjectAttributeAccesses
		{
			get
			{
				// msdyn_actual is read under msdyn_actual_PrincipalObjectAttributeAccesses with a
				// null role, the same pair the setter below writes.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_actual_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_PrincipalObjectAttributeAccesses", null, value);
				// As in every setter here, this changed notification follows the store, so the
				// getter already returns the new msdyn_actual when listeners run.
				this.OnPropertyChanged("msdyn_actual_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
