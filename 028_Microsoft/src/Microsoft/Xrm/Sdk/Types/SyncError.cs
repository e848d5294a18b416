/*
 * Presents a sync error record as a typed entity layered over the SDK's attribute bag. Each scalar
 * property reads through GetAttributeValue and writes through SetAttributeValue under the
 * lowercase name in its AttributeLogicalName, so the typed view and the base Entity's Attributes
 * remain a single store. Setters raise PropertyChanging before storing and PropertyChanged after,
 * so handlers see the old value and then the new one. The record key is held both in the
 * syncerrorid attribute and in base.Id, and the SyncErrorId and Id setters keep the two in step.
 * The remaining members navigate relationships: one self-referencing collection and many N:1
 * links, most of which read the shared regardingobjectid lookup.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'SyncError'.<br />
	/// Stores the synchronous server-side or asynchronous system job errors.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("syncerror")]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class SyncError : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public SyncError() : 
				base(EntityLogicalName)
		{
		}
		
		/// <summary>
		/// The default constructor passes this string to the base, so each instance it creates
		/// carries this logical name from the start. The EntityLogicalNameAttribute on the class
		/// holds the same text, and the two have to stay equal.
		/// </summary>
		public const string EntityLogicalName = "syncerror";

		/// <summary>
		/// Exposed as a public constant only; no member of this class reads it.
		/// </summary>
		public const int EntityTypeCode = 9869;

		/// <summary>
		/// Raised after a new value is stored, either directly by a setter or, for Id, through
		/// SyncErrorId. The field stays null until a handler subscribes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the store, while the property getter still returns the previous value.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Raises the event that a property value has changed.
		/// </summary>
		/// <param name="propertyName">The name of the property whose value changed.</param>

		private void OnPropertyChanged(string propertyName)
		{
			// With no subscriber the delegate is null, and the call is skipped. Invoking it
			// without this guard would throw NullReferenceException on every assignment.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Raises the event that a property value is changing.
		/// </summary>
		/// <param name="propertyName">The name of the property whose value is changing.</param>

		private void OnPropertyChanging(string propertyName)
		{
			// Uses the same guard as OnPropertyChanged. The event args carry only the property
			// name, so a handler that wants the old value reads it back through the property
			// during this event.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}

		/// <summary>
		/// 'Action'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("action")]
		public string Action
		{
			get
			{
				// GetAttributeValue yields null both when the attribute is absent and when it was
				// stored as null, so the two cases read the same here.
				return this.GetAttributeValue<string>("action");
			}
			set
			{
				// The order is Changing, then store, then Changed. If it were reordered, a
				// PropertyChanging handler would already see the new text.
				this.OnPropertyChanging("Action");
				this.SetAttributeValue("action", value);
				this.OnPropertyChanged("Action");
			}
		}

		/// <summary>
		/// 'ActionData'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("actiondata")]
		public string ActionData
		{
			get
			{
				// Returned exactly as stored. Nothing in this class parses or checks the contents.
				return this.GetAttributeValue<string>("actiondata");
			}
			set
			{
				this.OnPropertyChanging("ActionData");
				// Assigning null stores a null value, and both change events are still raised.
				this.SetAttributeValue("actiondata", value);
				this.OnPropertyChanged("ActionData");
			}
		}

		/// <summary>
		/// Unique identifier of the user who created the record.
		/// </summary>
		[AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				// Only a getter is exposed, so this class never writes createdby. On a freshly
				// constructed instance the attribute is absent and the getter returns null.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}

		/// <summary>
		/// 'CreatedOn'.<br />
		/// Shows the date and time when the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalName("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				// Nullable so that a missing attribute reads as null rather than
				// DateTime.MinValue, since GetAttributeValue returns default(DateTime?).
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}

		/// <summary>
		/// Unique identifier of the delegate user who created the record.
		/// </summary>
		[AttributeLogicalName("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				// Read-only, like CreatedBy. It is null whenever the loaded record carries no
				// createdonbehalfby value.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}

		/// <summary>
		/// 'Description'.<br />
		/// Description of the SyncError.
		/// </summary>
		[AttributeLogicalName("description")]
		public string Description
		{
			get
			{
				return this.GetAttributeValue<string>("description");
			}
			set
			{
				this.OnPropertyChanging("Description");
				// Plain string storage with no length or content check in this class.
				this.SetAttributeValue("description", value);
				this.OnPropertyChanged("Description");
			}
		}

		/// <summary>
		/// 'ErrorCode'.<br />
		/// The error code associated with sync error.
		/// </summary>
		[AttributeLogicalName("errorcode")]
		public string ErrorCode
		{
			get
			{
				// Held and returned as text, not as a number, so two codes are compared by their
				// characters.
				return this.GetAttributeValue<string>("errorcode");
			}
			set
			{
				this.OnPropertyChanging("ErrorCode");
				this.SetAttributeValue("errorcode", value);
				this.OnPropertyChanged("ErrorCode");
			}
		}

		/// <summary>
		/// 'ErrorDetail'.<br />
		/// Additional details for a sync error
		/// </summary>
		[AttributeLogicalName("errordetail")]
		public string ErrorDetail
		{
			get
			{
				// Like ErrorMessage, it is returned unchanged and is null when not loaded or never
				// set.
				return this.GetAttributeValue<string>("errordetail");
			}
			set
			{
				this.OnPropertyChanging("ErrorDetail");
				this.SetAttributeValue("errordetail", value);
				this.OnPropertyChanged("ErrorDetail");
			}
		}

		/// <summary>
		/// 'ErrorMessage'.<br />
		/// The detailed error message associated with sync error.
		/// </summary>
		[AttributeLogicalName("errormessage")]
		public string ErrorMessage
		{
			get
			{
				return this.GetAttributeValue<string>("errormessage");
			}
			set
			{
				this.OnPropertyChanging("ErrorMessage");
				// Only this one attribute is touched, so setting ErrorMessage leaves ErrorDetail
				// and ErrorCode as they were.
				this.SetAttributeValue("errormessage", value);
				this.OnPropertyChanged("ErrorMessage");
			}
		}

		/// <summary>
		/// 'ErrorTime'.<br />
		/// Time of error occurrence.
		/// </summary>
		[AttributeLogicalName("errortime")]
		public System.Nullable<System.DateTime> ErrorTime
		{
			get
			{
				// An unset time reads as null. Assigning a DateTime stores it as given, and no
				// time-zone conversion happens in this class.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("errortime");
			}
			set
			{
				this.OnPropertyChanging("ErrorTime");
				this.SetAttributeValue("errortime", value);
				this.OnPropertyChanged("ErrorTime");
			}
		}

		/// <summary>
		/// 'ErrorType'.<br />
		/// Type of the sync error
		/// </summary>
		[AttributeLogicalName("errortype")]
		public Microsoft.Xrm.Sdk.OptionSetValue ErrorType
		{
			get
			{
				// Returned as a raw OptionSetValue, unlike StateCode, which is mapped to an enum.
				// Callers compare its Value integer themselves, and null means no type is present.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("errortype");
			}
			set
			{
				this.OnPropertyChanging("ErrorType");
				this.SetAttributeValue("errortype", value);
				this.OnPropertyChanged("ErrorType");
			}
		}

		/// <summary>
		/// Unique identifier of the user who modified the record.
		/// </summary>
		[AttributeLogicalName("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				// Getter only. The value comes from whatever record data the instance holds.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}

		/// <summary>
		/// 'ModifiedOn'.<br />
		/// Shows the date and time when the record was last modified. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalName("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}

		/// <summary>
		/// Unique identifier of the delegate user who modified the record.
		/// </summary>
		[AttributeLogicalName("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				// Read-only delegate lookup. It is null when the record carries no
				// modifiedonbehalfby attribute.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}

		/// <summary>
		/// 'Name'.<br />
		/// Name of the SyncError.
		/// </summary>
		[AttributeLogicalName("name")]
		public string Name
		{
			get
			{
				// Absent and null both read as null here.
				return this.GetAttributeValue<string>("name");
			}
			set
			{
				this.OnPropertyChanging("Name");
				this.SetAttributeValue("name", value);
				this.OnPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Owner Id
		/// </summary>
		[AttributeLogicalName("ownerid")]
		public Microsoft.Xrm.Sdk.EntityReference OwnerId
		{
			get
			{
				// Writable, unlike the OwningUser, OwningTeam and OwningBusinessUnit lookups that
				// follow, which expose getters only.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
			}
			set
			{
				this.OnPropertyChanging("OwnerId");
				this.SetAttributeValue("ownerid", value);
				this.OnPropertyChanged("OwnerId");
			}
		}

		
		/// <summary>
		/// Read-only lookup on owningbusinessunit. BusinessUnit_SyncError further down reads the
		/// same column as a related BusinessUnit entity instead of an EntityReference.
		/// </summary>
		[AttributeLogicalName("owningbusinessunit")]
		public Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}

		/// <summary>
		/// Unique identifier for the owning Team.
		/// </summary>
		[AttributeLogicalName("owningteam")]
		public Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				// Getter only. The EntityReference holds the team's id and logical name when
				// present.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}

		/// <summary>
		/// Unique identifier for the owning User.
		/// </summary>
		[AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				// Getter only, reading owninguser separately from the writable OwnerId.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}

		/// <summary>
		/// 'RegardingObjectID'.<br />
		/// Unique identifier of the object associated with the sync error.
		/// </summary>
		[AttributeLogicalName("regardingobjectid")]
		public Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
		{
			get
			{
				// A single lookup column that the N:1 navigation properties below all name in
				// their AttributeLogicalName. The EntityReference's LogicalName tells which entity
				// type the stored id belongs to.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid");
			}
			set
			{
				this.OnPropertyChanging("RegardingObjectId");
				// This setter writes the regardingobjectid attribute itself. The N:1 navigation
				// setters go through SetRelatedEntity under a relationship name instead.
				this.SetAttributeValue("regardingobjectid", value);
				this.OnPropertyChanged("RegardingObjectId");
			}
		}

		/// <summary>
		/// 'RequestData'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("requestdata")]
		public string RequestData
		{
			get
			{
				// Returned unchanged; no parsing takes place here.
				return this.GetAttributeValue<string>("requestdata");
			}
			set
			{
				this.OnPropertyChanging("RequestData");
				this.SetAttributeValue("requestdata", value);
				this.OnPropertyChanged("RequestData");
			}
		}

		/// <summary>
		/// 'StateCode'.<br />
		/// Shows whether the SyncError is active or inactive.
		/// </summary>
		[AttributeLogicalName("statecode")]
		public SyncErrorState? StateCode
		{
			get
			{
				// Reads the stored OptionSetValue and keeps only its integer. A missing attribute
				// returns null rather than default(SyncErrorState).
				Microsoft.Xrm.Sdk.OptionSetValue value = this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				// Enum.ToObject does not require the integer to name a defined member. An unknown
				// code therefore comes back as an unnamed SyncErrorState value instead of
				// throwing. For example, OptionSetValue(1) becomes (SyncErrorState)1.
				return ((value == null) ? null : ((SyncErrorState)(System.Enum.ToObject(typeof(SyncErrorState), value.Value))));
			}
			set
			{
				this.OnPropertyChanging("StateCode");
				// A null enum stores a null attribute value, which the getter then reads back as
				// null.
				if ((value == null))
				{
					this.SetAttributeValue("statecode", null);
				}
				else
				{
					// Casting to int and wrapping it in OptionSetValue reverses the getter, so
					// (SyncErrorState)1 is stored as OptionSetValue(1) and reads back unchanged.
					this.SetAttributeValue("statecode", new Microsoft.Xrm.Sdk.OptionSetValue((int)value));
				}
				this.OnPropertyChanged("StateCode");
			}
		}

		/// <summary>
		/// 'StatusCode'.<br />
		/// Reason for the status of the SyncError
		/// </summary>
		[AttributeLogicalName("statuscode")]
		public Microsoft.Xrm.Sdk.OptionSetValue StatusCode
		{
			get
			{
				// Kept as a raw OptionSetValue with no link to StateCode in this class. Nothing
				// here checks that a status reason belongs to the current state.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statuscode");
			}
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}

		/// <summary>
		/// 'SyncErrorId'.<br />
		/// Unique identifier for entity instances
		/// </summary>
		[AttributeLogicalName("syncerrorid")]
		public System.Nullable<System.Guid> SyncErrorId
		{
			get
			{
				// Reads the syncerrorid attribute, not base.Id. The two agree whenever the key was
				// assigned through SyncErrorId or Id on this class.
				return this.GetAttributeValue<System.Nullable<System.Guid>>("syncerrorid");
			}
			set
			{
				this.OnPropertyChanging("SyncErrorId");
				this.SetAttributeValue("syncerrorid", value);
				// Mirrors the key into base.Id so the entity's Id and the attribute match. A null
				// key maps to Guid.Empty because base.Id is a non-nullable Guid.
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				// Raised only after both the attribute and base.Id are updated, so a handler sees
				// a consistent key.
				this.OnPropertyChanged("SyncErrorId");
			}
		}

		/// <summary>
		/// Overrides Entity.Id and carries the same syncerrorid logical name as SyncErrorId, so
		/// both members map to one column.
		/// </summary>
		[AttributeLogicalName("syncerrorid")]
		public override System.Guid Id
		{
			get
			{
				// Returns base.Id directly without consulting the syncerrorid attribute.
				return base.Id;
			}
			set
			{
				// Routes through SyncErrorId so the attribute and base.Id are written together.
				// The change events therefore name SyncErrorId rather than Id. The Guid converts
				// implicitly to Guid?, so this path always stores a value, never null.
				this.SyncErrorId = value;
			}
		}

		/// <summary>
		/// 'VersionNumber'.<br />
		/// Version Number
		/// </summary>
		[AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				// Read-only. It is null until the instance holds record data that includes
				// versionnumber.
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		/// <summary>
		/// 1:N, 'SyncError_SyncErrors'
		/// </summary>
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> ReferencedSyncError_SyncErrors
		{
			get
			{
				// SyncError_SyncErrors links sync errors to other sync errors, so the relationship
				// name alone does not say which side is meant. EntityRole.Referenced selects the
				// side where this record is the one referenced, giving the records that point at
				// it.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("SyncError_SyncErrors", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.OnPropertyChanging("ReferencedSyncError_SyncErrors");
				// Uses the same name and role as the getter, because the pair forms the key the
				// collection is stored under. With a different role the assigned collection would
				// not be read back.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("SyncError_SyncErrors", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
				this.OnPropertyChanged("ReferencedSyncError_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Account_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Account_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Account Account_SyncErrors
		{
			get
			{
				// The role is null because this relationship joins two different entity types; a
				// role is needed only for self-referencing relationships such as
				// SyncError_SyncErrors.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Account_SyncErrors");
				// Stores the Account in the entity's related-entity collection under the
				// relationship name. It does not itself assign the regardingobjectid attribute.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_SyncErrors", null, value);
				this.OnPropertyChanged("Account_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ActivityMimeAttachment_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ActivityMimeAttachment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ActivityMimeAttachment ActivityMimeAttachment_SyncErrors
		{
			get
			{
				// Returns null unless an entity was attached under this relationship name, for
				// example by an earlier SetRelatedEntity call.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityMimeAttachment>("ActivityMimeAttachment_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ActivityMimeAttachment_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityMimeAttachment>("ActivityMimeAttachment_SyncErrors", null, value);
				this.OnPropertyChanged("ActivityMimeAttachment_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ActivityParty_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ActivityParty_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ActivityParty ActivityParty_SyncErrors
		{
			get
			{
				// The generic type and the relationship name travel together. Asking for
				// ActivityParty under this name returns the attached entity as that class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityParty>("ActivityParty_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ActivityParty_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityParty>("ActivityParty_SyncErrors", null, value);
				this.OnPropertyChanged("ActivityParty_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Annotation_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Annotation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Annotation Annotation_SyncErrors
		{
			get
			{
				// Same shared regardingobjectid lookup, read here as an Annotation target.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Annotation>("Annotation_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Annotation_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Annotation>("Annotation_SyncErrors", null, value);
				this.OnPropertyChanged("Annotation_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Appointment_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Appointment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Appointment Appointment_SyncErrors
		{
			get
			{
				// Follows the same pattern, with Appointment as the target type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Appointment>("Appointment_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Appointment_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Appointment>("Appointment_SyncErrors", null, value);
				this.OnPropertyChanged("Appointment_SyncErrors");
			}
		}
		
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResource_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResource BookableResource_SyncErrors
		{
			get
			{
				// The getter passes a null role, as every N:1 navigation in this class does.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("BookableResource_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResource_SyncErrors");
				// Raises change events under the property name BookableResource_SyncErrors, so
				// binding code listens for that exact string.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("BookableResource_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResource_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'BookableResourceBooking_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResourceBooking_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking BookableResourceBooking_SyncErrors
		{
			get
			{
				// BookableResourceBooking is another target type of the shared regarding lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("BookableResourceBooking_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceBooking_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("BookableResourceBooking_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceBooking_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingexchangesyncidmapping_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bookableresourcebookingexchangesyncidmapping_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping bookableresourcebookingexchangesyncidmapping_SyncErrors
		{
			get
			{
				// The lowercase property name copies the relationship's schema name exactly, and
				// the same string goes to the change events, so handlers must match this casing.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingexchangesyncidmapping_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_SyncErrors", null, value);
				this.OnPropertyChanged("bookableresourcebookingexchangesyncidmapping_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'BookableResourceBookingHeader_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResourceBookingHeader_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader BookableResourceBookingHeader_SyncErrors
		{
			get
			{
				// Reads the attached entity for BookableResourceBookingHeader_SyncErrors; it is
				// null when none is attached.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("BookableResourceBookingHeader_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceBookingHeader_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("BookableResourceBookingHeader_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceBookingHeader_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'BookableResourceCategory_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResourceCategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategory BookableResourceCategory_SyncErrors
		{
			get
			{
				// Same regarding-lookup pattern for BookableResourceCategory.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("BookableResourceCategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceCategory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("BookableResourceCategory_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceCategory_SyncErrors");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResourceCategoryAssn_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn BookableResourceCategoryAssn_SyncErrors
		{
			get
			{
				// The name differs from BookableResourceCategory_SyncErrors only by its Assn
				// suffix, and each resolves its own relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("BookableResourceCategoryAssn_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceCategoryAssn_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("BookableResourceCategoryAssn_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceCategoryAssn_SyncErrors");
			}
		}
		
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResourceCharacteristic_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic BookableResourceCharacteristic_SyncErrors
		{
			get
			{
				// Characteristic-type target for a bookable resource, again under
				// regardingobjectid.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("BookableResourceCharacteristic_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceCharacteristic_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("BookableResourceCharacteristic_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceCharacteristic_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'BookableResourceGroup_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookableResourceGroup_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceGroup BookableResourceGroup_SyncErrors
		{
			get
			{
				// BookableResourceGroup target, with a null role like the others.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("BookableResourceGroup_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookableResourceGroup_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("BookableResourceGroup_SyncErrors", null, value);
				this.OnPropertyChanged("BookableResourceGroup_SyncErrors");
			}
		}
		
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BookingStatus_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BookingStatus BookingStatus_SyncErrors
		{
			get
			{
				// BookingStatus target. Setting it alters only the related-entity collection, not
				// RegardingObjectId.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("BookingStatus_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BookingStatus_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("BookingStatus_SyncErrors", null, value);
				this.OnPropertyChanged("BookingStatus_SyncErrors");
			}
		}
		
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BulkOperation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation BulkOperation_SyncErrors
		{
			get
			{
				// BulkOperation target of the regarding lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BulkOperation_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_SyncErrors", null, value);
				this.OnPropertyChanged("BulkOperation_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'bulkoperationlog_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bulkoperationlog_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BulkOperationLog bulkoperationlog_SyncErrors
		{
			get
			{
				// Lowercase schema name again; the event names below repeat it verbatim.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperationLog>("bulkoperationlog_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("bulkoperationlog_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperationLog>("bulkoperationlog_SyncErrors", null, value);
				this.OnPropertyChanged("bulkoperationlog_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'BusinessUnit_SyncError'
		/// </summary>
		[AttributeLogicalName("owningbusinessunit"), RelationshipSchemaName("BusinessUnit_SyncError")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit BusinessUnit_SyncError
		{
			get
			{
				// Unlike BusinessUnit_SyncErrors just below, this reads the owningbusinessunit
				// relationship and has no setter, matching the read-only OwningBusinessUnit
				// column.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("BusinessUnit_SyncError", null);
			}
		}
		
		/// <summary>
		/// N:1, 'BusinessUnit_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("BusinessUnit_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit BusinessUnit_SyncErrors
		{
			get
			{
				// Same BusinessUnit type but a different column: this one follows
				// regardingobjectid, so the two properties can return different business units for
				// one record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("BusinessUnit_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("BusinessUnit_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("BusinessUnit_SyncErrors", null, value);
				this.OnPropertyChanged("BusinessUnit_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Campaign_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Campaign_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Campaign Campaign_SyncErrors
		{
			get
			{
				// Campaign target of the regarding lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Campaign_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_SyncErrors", null, value);
				this.OnPropertyChanged("Campaign_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'CampaignActivity_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("CampaignActivity_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity CampaignActivity_SyncErrors
		{
			get
			{
				// CampaignActivity target, resolved by its own relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignActivity_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_SyncErrors", null, value);
				this.OnPropertyChanged("CampaignActivity_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'CampaignResponse_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("CampaignResponse_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.CampaignResponse CampaignResponse_SyncErrors
		{
			get
			{
				// CampaignResponse target; null when nothing is attached under this name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignResponse_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_SyncErrors", null, value);
				this.OnPropertyChanged("CampaignResponse_SyncErrors");
			}
		}
		
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Category_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Category Category_SyncErrors
		{
			get
			{
				// Category target of the shared lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Category>("Category_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Category_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Category>("Category_SyncErrors", null, value);
				this.OnPropertyChanged("Category_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ChannelAccessProfile_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ChannelAccessProfile_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ChannelAccessProfile ChannelAccessProfile_SyncErrors
		{
			get
			{
				// ChannelAccessProfile target.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("ChannelAccessProfile_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ChannelAccessProfile_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("ChannelAccessProfile_SyncErrors", null, value);
				this.OnPropertyChanged("ChannelAccessProfile_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ChannelAccessProfileRule_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ChannelAccessProfileRule_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule ChannelAccessProfileRule_SyncErrors
		{
			get
			{
				// ChannelAccessProfileRule target. Its relationship name differs from the
				// profile's and the item's.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule>("ChannelAccessProfileRule_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ChannelAccessProfileRule_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule>("ChannelAccessProfileRule_SyncErrors", null, value);
				this.OnPropertyChanged("ChannelAccessProfileRule_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ChannelAccessProfileRuleItem_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ChannelAccessProfileRuleItem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRuleItem ChannelAccessProfileRuleItem_SyncErrors
		{
			get
			{
				// ChannelAccessProfileRuleItem target, with a null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRuleItem>("ChannelAccessProfileRuleItem_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ChannelAccessProfileRuleItem_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRuleItem>("ChannelAccessProfileRuleItem_SyncErrors", null, value);
				this.OnPropertyChanged("ChannelAccessProfileRuleItem_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Characteristic_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Characteristic_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Characteristic Characteristic_SyncErrors
		{
			get
			{
				// Characteristic target, distinct from BookableResourceCharacteristic above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Characteristic>("Characteristic_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Characteristic_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Characteristic>("Characteristic_SyncErrors", null, value);
				this.OnPropertyChanged("Characteristic_SyncErrors");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("commitment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Commitment commitment_SyncErrors
		{
			get
			{
				// The lowercase relationship name is used as it stands for the Commitment target.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Commitment>("commitment_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("commitment_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Commitment>("commitment_SyncErrors", null, value);
				this.OnPropertyChanged("commitment_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Competitor_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Competitor_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Competitor Competitor_SyncErrors
		{
			get
			{
				// Competitor target of the regarding lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Competitor>("Competitor_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Competitor_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Competitor>("Competitor_SyncErrors", null, value);
				this.OnPropertyChanged("Competitor_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Connection_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Connection_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Connection Connection_SyncErrors
		{
			get
			{
				// Connection target. ConnectionRole below uses a separate relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Connection>("Connection_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Connection_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Connection>("Connection_SyncErrors", null, value);
				this.OnPropertyChanged("Connection_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ConnectionRole_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ConnectionRole_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ConnectionRole ConnectionRole_SyncErrors
		{
			get
			{
				// ConnectionRole target, with a null role like every N:1 link here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConnectionRole>("ConnectionRole_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ConnectionRole_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConnectionRole>("ConnectionRole_SyncErrors", null, value);
				this.OnPropertyChanged("ConnectionRole_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'constraintbasedgroup_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("constraintbasedgroup_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup constraintbasedgroup_SyncErrors
		{
			get
			{
				// Lowercase schema name again, repeated exactly in both change events.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("constraintbasedgroup_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("constraintbasedgroup_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("constraintbasedgroup_SyncErrors", null, value);
				this.OnPropertyChanged("constraintbasedgroup_SyncErrors");
			}
		}

		/// <summary>
		/// N:1, 'Contact_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Contact_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Contact Contact_SyncErrors
		{
			get
			{
				// Contact target of the regarding lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Contact_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_SyncErrors", null, value);
				this.OnPropertyChanged("Contact_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'Contract_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Contract_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Contract Contract_SyncErrors
		{
			get
			{
				// Contract target; ContractDetail follows with its own relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Contract_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_SyncErrors", null, value);
				this.OnPropertyChanged("Contract_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'ContractDetail_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ContractDetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ContractDetail ContractDetail_SyncErrors
		{
			get
			{
				// ContractDetail target, read through GetRelatedEntity with a null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractDetail>("ContractDetail_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ContractDetail_SyncErrors");
				// Like every navigation setter, this wraps SetRelatedEntity between the Changing
				// and Changed events under the same property name.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractDetail>("ContractDetail_SyncErrors", null, value);
				this.OnPropertyChanged("ContractDetail_SyncErrors");
			}
		}
	}
}
