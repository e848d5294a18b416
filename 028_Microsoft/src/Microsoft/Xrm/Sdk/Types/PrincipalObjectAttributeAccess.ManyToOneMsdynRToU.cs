/*
 * Adds navigation properties to the partial PrincipalObjectAttributeAccess entity class, one for
 * each of 35 many-to-one relationships from an msdyn_ entity type to this record. Each getter asks
 * the Entity base class for the related record stored under the relationship schema name. Each
 * setter stores the value under that same name, between an OnPropertyChanging call and an
 * OnPropertyChanged call. Every property is tagged with the same objectid attribute, so only the
 * relationship schema name tells them apart. No property keeps a field of its own: all state lives
 * in the base entity's related-entity collection, which other code can also read and write.
 */
using System.ComponentModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

#region Entities

#region PrincipalObjectAttributeAccess

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class PrincipalObjectAttributeAccess : Entity, INotifyPropertyChanging, INotifyPropertyChanged
	{
        		
        /// <summary>
        /// Reads and writes the msdyn_resourcepaytype on the other end of its relationship. The
        /// same literal is the relationship key in the attribute, the getter, the setter and both
        /// notifications. If one copy is changed alone, a value set here is no longer the one read
        /// back.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourcepaytype_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype msdyn_resourcepaytype_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Passing null as the role means no primary entity role is attached to the key.
				// That is how a relationship between two different entity types is addressed; a
				// self-referencing relationship would need a role to pick its end.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The changing notice is raised before SetRelatedEntity and the changed notice
				// after it, so the write always sits between the two calls.
				OnPropertyChanging("msdyn_resourcepaytype_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_resourcepaytype_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Like every navigation property here, this one is tagged with objectid, so the attribute
        /// does not tell them apart. The relationship schema name does, and it selects which
        /// related-entity entry is used.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourcerequest_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest msdyn_resourcerequest_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The type argument sets the type the stored record comes back as. It must match
				// both the property type and the type argument in the setter.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_resourcerequest_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_resourcerequest_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Example: assigning a msdyn_resourcerequirement here stores it under
        /// msdyn_resourcerequirement_PrincipalObjectAttributeAccesses. Reading
        /// msdyn_resourcerequest_PrincipalObjectAttributeAccesses afterwards looks under a
        /// different key and does not return it.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourcerequirement_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_resourcerequirement_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_resourcerequirement_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Getter and setter both forward to the Entity base class, so the value lives in the base
        /// entity's related-entity collection. It is shared with any code that reaches that
        /// collection directly.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourcerequirementdetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The name handed to both notifications is the relationship schema name, which
				// here is also the C# property name. Listeners that match on the property name
				// therefore see this property.
				OnPropertyChanging("msdyn_resourcerequirementdetail_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_resourcerequirementdetail_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Holds the msdyn_resourceterritory side of its relationship. Nothing is checked before
        /// the write: the value goes straight to SetRelatedEntity, so the base class decides what a
        /// null or an unsaved record does.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourceterritory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_resourceterritory_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_resourceterritory_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Returns the msdyn_rma related through msdyn_rma_PrincipalObjectAttributeAccesses. The
        /// getter raises no notifications; only the setter does, so reading never signals a change.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rma_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rma_PrincipalObjectAttributeAccesses");
				// The key and type argument here must stay in step with the attribute on this
				// property. A rename of the relationship has to change the attribute, the getter
				// string and the three setter strings together.
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rma_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Points at a msdyn_rmaproduct. Because these properties share objectid, more than one of
        /// them may be set on the same instance, and each keeps its own entry keyed by its
        /// relationship name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rmaproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rmaproduct_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rmaproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation to msdyn_rmareceipt. A read returns what the base entity holds for this key
        /// at that moment: the record last set here, or one loaded into the related-entity
        /// collection by other code.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rmareceipt_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rmareceipt_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rmareceipt_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Reads and writes msdyn_rmareceiptproduct. If SetRelatedEntity throws, OnPropertyChanged
        /// is never reached, so listeners receive the changing notice without a matching changed
        /// notice.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rmareceiptproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rmareceiptproduct_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rmareceiptproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_rmasubstatus navigation. The setter does not compare the new value with the stored
        /// one, so assigning the same record twice runs both notifications and the write each time.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rmasubstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rmasubstatus_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rmasubstatus_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation to msdyn_rolecompetencyrequirement. The relationship is addressed only by the
        /// string passed to GetRelatedEntity and SetRelatedEntity. The type argument only fixes the
        /// type of the returned object.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rolecompetencyrequirement_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rolecompetencyrequirement_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rolecompetencyrequirement_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_roleutilization. Because the property has a specific class type, callers
        /// get a typed record back rather than a plain Entity.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_roleutilization_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_roleutilization msdyn_roleutilization_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_roleutilization_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_roleutilization_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation to msdyn_rtv. The role argument stays null in both accessors. If only one
        /// side were given a role, get and set would build different keys and miss each other.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rtv_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rtv_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rtv_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_rtvproduct navigation. The setter accepts only this type, so the compiler rejects
        /// assigning a record of another msdyn_ type to this relationship.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rtvproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rtvproduct_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rtvproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_rtvsubstatus. Adding a navigation for another related type means copying
        /// this block, then changing the type in three places and the relationship string in five.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_rtvsubstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_rtvsubstatus_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_rtvsubstatus_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Reads and writes the msdyn_scheduleboardsetting related through objectid. Setting this
        /// property changes only the in-memory related-entity collection of this entity object.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_scheduleboardsetting_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting msdyn_scheduleboardsetting_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_scheduleboardsetting_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_scheduleboardsetting_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation to msdyn_schedulingparameter. Each read goes through the base class, so two
        /// reads with no set in between can differ if other code changed the collection meanwhile.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_schedulingparameter_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter msdyn_schedulingparameter_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_schedulingparameter_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_schedulingparameter_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_servicetasktype navigation. The getter only calls GetRelatedEntity and returns its
        /// result unchanged, with no conversion or default of its own.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_servicetasktype_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype msdyn_servicetasktype_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_servicetasktype_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_servicetasktype_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_shipvia. SDK code such as the LINQ query provider reads these attributes
        /// to map the property to its lookup attribute and relationship, so the strings have to
        /// match the schema names on the server.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_shipvia_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_shipvia_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_shipvia_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation to msdyn_systemuserschedulersetting. A new assignment replaces whatever was
        /// stored under this key instead of adding a second record, which fits a many-to-one
        /// relationship.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_systemuserschedulersetting_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_systemuserschedulersetting_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_systemuserschedulersetting_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_taxcode navigation. Because the getter reads the base collection each time, this
        /// class holds no cached copy that could fall out of step with it.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_taxcode_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcode msdyn_taxcode_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_taxcode_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_taxcode_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_taxcodedetail. The relationship string is not checked against the type
        /// argument, so pairing this type with another entity's relationship name would still
        /// compile.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_taxcodedetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail msdyn_taxcodedetail_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_taxcodedetail_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_taxcodedetail_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation to msdyn_timeentry. Nothing here loads the related record on demand: if it
        /// was not retrieved with this entity or set by code, there is no entry to return.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_timeentry_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeentry msdyn_timeentry_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timeentry_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_timeentry_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_timegroup. Assigning null goes through the same path as any other value,
        /// so both notifications fire for it as well.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_timegroup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timegroup_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_timegroup_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Example: reading this property right after assigning record R returns the record stored
        /// under msdyn_timegroupdetail_PrincipalObjectAttributeAccesses. That is R, unless other
        /// code replaced that entry in between.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_timegroupdetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timegroupdetail_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_timegroupdetail_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_timeoffcalendar. The setter returns nothing, so callers learn of a change
        /// only through the notifications or by reading the property back.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_timeoffcalendar_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timeoffcalendar_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_timeoffcalendar_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_timeoffrequest navigation. Both accessors pass the same relationship string and
        /// the same null role, and that pairing is what lets a set value be found on the next read.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_timeoffrequest_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timeoffrequest_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_timeoffrequest_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_transactioncategory navigation. The value is neither converted nor defaulted in
        /// this class; whatever the base class returns is passed through.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactioncategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategory_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactioncategory_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Reads and writes msdyn_transactioncategoryclassification. This long relationship string
        /// is repeated word for word five times in the block, including both notification calls.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactioncategoryclassification_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategoryclassification_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactioncategoryclassification_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_transactioncategoryhierarchyelement navigation. Setting a value here leaves the
        /// other objectid-mapped properties untouched, because each one writes only under its own
        /// key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactioncategoryhierarchyelement_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategoryhierarchyelement_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactioncategoryhierarchyelement_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Example: set this to record A, then to record B. Each assignment raises both
        /// notifications, and a later read returns B because the second write replaced the first
        /// under the same key.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactioncategorypricelevel_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategorypricelevel_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactioncategorypricelevel_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_transactionconnection navigation, addressed by
        /// msdyn_transactionconnection_PrincipalObjectAttributeAccesses with no role.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactionconnection_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactionconnection_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactionconnection_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Related msdyn_transactionorigin. Reads raise nothing, so bound code learns of updates
        /// only from the setter's notices or by reading again.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactionorigin_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactionorigin_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactionorigin_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// msdyn_transactiontype navigation. The notifications carry the relationship string, not
        /// the objectid attribute name, so listeners keyed on attribute names will not match it.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_transactiontype_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactiontype_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_transactiontype_PrincipalObjectAttributeAccesses");
			}
		}
		
        		
        /// <summary>
        /// Navigation for msdyn_uniquenumber. It uses the same key, null role and notification
        /// order as the other properties, and a new property added after it should copy that shape.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_uniquenumber_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber msdyn_uniquenumber_PrincipalObjectAttributeAccesses
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>("msdyn_uniquenumber_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				OnPropertyChanging("msdyn_uniquenumber_PrincipalObjectAttributeAccesses");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>("msdyn_uniquenumber_PrincipalObjectAttributeAccesses", null, value);
				OnPropertyChanged("msdyn_uniquenumber_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
#endregion



#endregion
