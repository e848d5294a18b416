/*
 * Wraps one record with the 'principalobjectattributeaccess' logical name in typed properties, so
 * callers read and write its fields without string keys. Each scalar property reads through
 * GetAttributeValue and writes through SetAttributeValue, and every setter raises PropertyChanging
 * before the write and PropertyChanged after it, under the property's own name. The record key is
 * held twice, in the 'principalobjectattributeaccessid' attribute and in the base Id, and the
 * setters of both members go through one path so that writes through either one keep the two
 * equal. Relationship properties do not touch attributes; they read and write the base class's
 * related-entities store, keyed by relationship schema name with a null entity role. Many N:1
 * properties, each for a different record type, all carry the same 'objectid' logical name tag.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region PrincipalObjectAttributeAccess

	/// <summary>
	/// 'PrincipalObjectAttributeAccess'.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute, System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146"), Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("principalobjectattributeaccess")]
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public PrincipalObjectAttributeAccess() : 
				base(EntityLogicalName)
		{
		}
		
		/// <summary>
		/// Passed to the base constructor, so each instance starts out with this logical name. The
		/// same text appears in the class's EntityLogicalNameAttribute, and the two must stay
		/// identical.
		/// </summary>
		public const string EntityLogicalName = "principalobjectattributeaccess";

		public const int EntityTypeCode = 44;

		#region Attributes

		/// <summary>
		/// Raised after a new value has been stored. The argument is the property name, not the
		/// attribute logical name: for example 'AttributeId', not 'attributeid'.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the stored value changes, so a handler that reads the property still sees
		/// the old value.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Called by every setter in this class as the after-write notification. It does nothing
		/// when no handler is attached.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			// The null check lets a setter run on an instance with no subscribers without throwing
			// a NullReferenceException.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Counterpart of OnPropertyChanged for the before-write notification. Each setter calls
		/// this first, then writes, then calls OnPropertyChanged.
		/// </summary>
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				// The sender passed is this instance, so one handler can serve many records and
				// tell them apart by sender.
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Unique identifier of the field on which the user or team permission is given.
		/// </summary>
		[AttributeLogicalName("attributeid")]
		public System.Nullable<System.Guid> AttributeId
		{
			// Yields null when 'attributeid' is absent from the attribute collection, because
			// GetAttributeValue returns the default of the requested type, and the default of a
			// nullable Guid is null.
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("attributeid");
			}
			set
			{
				// This runs before the write. If a handler throws here, the value is never stored
				// and PropertyChanged is not raised.
				this.OnPropertyChanging("AttributeId");
				// Stores the value under 'attributeid', the same key the getter reads, so a
				// following get returns what was just assigned.
				this.SetAttributeValue("attributeid", value);
				this.OnPropertyChanged("AttributeId");
			}
		}

		/// <summary>
		/// Unique identifier of the row on which the user or team has permissions.
		/// </summary>
		[AttributeLogicalName("objectid")]
		public EntityReference ObjectId
		{
			// Reads the lookup as an EntityReference, which carries the target record's logical
			// name and id together.
			get
			{
				return this.GetAttributeValue<EntityReference>("objectid");
			}
			set
			{
				this.OnPropertyChanging("ObjectId");
				// Writes only the 'objectid' attribute. None of the N:1 relationship properties
				// below is updated by this setter, although each of them is tagged with the same
				// logical name.
				this.SetAttributeValue("objectid", value);
				this.OnPropertyChanged("ObjectId");
			}
		}

		/// <summary>
		/// Unique identifier of the organization to which the record belongs.
		/// </summary>
		[AttributeLogicalName("organizationid")]
		public EntityReference OrganizationId
		{
			// Has no setter, so nothing in this class changes it and it never raises change
			// notifications. Its value is whatever the attribute collection already holds under
			// 'organizationid'.
			get
			{
				return this.GetAttributeValue<EntityReference>("organizationid");
			}
		}

		/// <summary>
		/// Unique identifier of the user or team.
		/// </summary>
		[AttributeLogicalName("principalid")]
		public EntityReference PrincipalId
		{
			get
			{
				// Returns null when 'principalid' is absent. When present, the reference's logical
				// name tells which kind of record it points to.
				return this.GetAttributeValue<EntityReference>("principalid");
			}
			// Follows the same order as the other setters: PropertyChanging with 'PrincipalId',
			// then the write, then PropertyChanged.
			set
			{
				this.OnPropertyChanging("PrincipalId");
				this.SetAttributeValue("principalid", value);
				this.OnPropertyChanged("PrincipalId");
			}
		}

		/// <summary>
		/// Unique identifier for entity instances
		/// </summary>
		[AttributeLogicalName("principalobjectattributeaccessid")]
		public System.Nullable<System.Guid> PrincipalObjectAttributeAccessId
		{
			get
			{
				// Reads the key from the attribute collection, not from base Id. The two agree
				// when the key was last written through this property or through the Id override.
				return this.GetAttributeValue<System.Nullable<System.Guid>>("principalobjectattributeaccessid");
			}
			set
			{
				this.OnPropertyChanging("PrincipalObjectAttributeAccessId");
				// The attribute is written before base Id, so both hold the new key by the time
				// PropertyChanged is raised below.
				this.SetAttributeValue("principalobjectattributeaccessid", value);
				// Example: assigning a Guid g stores g in the attribute and sets Id to g.
				// Assigning null stores null in the attribute and sets Id to Guid.Empty.
				if (value.HasValue)
				{
					// Writes base.Id rather than Id because the Id setter below calls back into
					// this property. Going through Id here would recurse without end.
					base.Id = value.Value;
				}
				else
				{
					// The non-nullable base Id cannot hold null, so it is set to Guid.Empty here
					// while the attribute itself keeps null.
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("PrincipalObjectAttributeAccessId");
			}
		}

        /// <summary>
        /// Uses the same logical name, 'principalobjectattributeaccessid', as
        /// PrincipalObjectAttributeAccessId, so both members map to the one key attribute.
        /// </summary>
        [AttributeLogicalName("principalobjectattributeaccessid")]
        public override System.Guid Id
        {
			get
			{
				// Returns base Id directly; the PrincipalObjectAttributeAccessId setter keeps it
				// in step.
				return base.Id;
			}
			set
			{
				// Routing through the typed key property means setting Id also stores the
				// 'principalobjectattributeaccessid' attribute. Both notifications use the name
				// 'PrincipalObjectAttributeAccessId', not 'Id'. The Guid converts to a nullable
				// that has a value, so from here the HasValue branch is always taken.
				this.PrincipalObjectAttributeAccessId = value;
			}
		}

		/// <summary>
		/// Information about whether to allow read access.
		/// </summary>
		[AttributeLogicalName("readaccess")]
		public System.Nullable<bool> ReadAccess
		{
			get
			{
				// Three-state read: true, false, or null when 'readaccess' has not been set, so
				// null is distinct from an explicit false.
				return this.GetAttributeValue<System.Nullable<bool>>("readaccess");
			}
			// Assigning null stores null under 'readaccess' rather than false, which keeps "unset"
			// and "false" apart on this object.
			set
			{
				this.OnPropertyChanging("ReadAccess");
				this.SetAttributeValue("readaccess", value);
				this.OnPropertyChanged("ReadAccess");
			}
		}

		/// <summary>
		/// Information about whether to allow update access.
		/// </summary>
		[AttributeLogicalName("updateaccess")]
		public System.Nullable<bool> UpdateAccess
		{
			get
			{
				// Same three-state read as ReadAccess, but for 'updateaccess': true, false, or
				// null when the key is absent.
				return this.GetAttributeValue<System.Nullable<bool>>("updateaccess");
			}
			// Handlers get 'UpdateAccess' twice: the changing notification while the old value is
			// still readable, and the changed notification once the new one is stored.
			set
			{
				this.OnPropertyChanging("UpdateAccess");
				this.SetAttributeValue("updateaccess", value);
				this.OnPropertyChanged("UpdateAccess");
			}
		}

		/// <summary>
		/// Version number of the record.
		/// </summary>
		[AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				// Read-only with no setter, so the long value comes only from what the attribute
				// collection already holds under 'versionnumber'. It is null when the key is
				// absent.
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		#endregion
		
		#region Relationships

		/// <summary>
		/// 1:N, 'userentityinstancedata_principalobjectattributeaccess'
		/// </summary>
		[RelationshipSchemaName("userentityinstancedata_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_principalobjectattributeaccess
		{
			get
			{
				// Returns the related UserEntityInstanceData records as a sequence taken from the
				// related-entities store, not from any attribute. The null argument passes no
				// entity role.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_principalobjectattributeaccess", null);
			}
			// Replaces the whole related set for this relationship in one assignment. Both
			// notifications use the relationship name itself as the property name.
			set
			{
				this.OnPropertyChanging("userentityinstancedata_principalobjectattributeaccess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("userentityinstancedata_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'account_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("account_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Account account_principalobjectattributeaccess
		{
			get
			{
				// Looks up the related Account by relationship schema name in the related-entities
				// store. It does not read the 'objectid' attribute named in the tag above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("account_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("account_principalobjectattributeaccess");
				// Stores the related Account in the related-entities store and leaves ObjectId as
				// it was. Callers who want both to point at the same record must set both.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("account_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("account_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'accountleads_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("accountleads_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.AccountLeads accountleads_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The string passed here is the same text as the RelationshipSchemaName tag above.
				// Changing one without the other makes the property read a different store entry
				// from the one its tag names.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.AccountLeads>("accountleads_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("accountleads_PrincipalObjectAttributeAccesses");
				// The notification names here equal the relationship schema name, capital letters
				// included, because the property is named after it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.AccountLeads>("accountleads_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("accountleads_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'appointment_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("appointment_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Appointment appointment_principalobjectattributeaccess
		{
			get
			{
				// The generic type argument decides which typed wrapper comes back: here
				// Appointment.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Appointment>("appointment_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("appointment_principalobjectattributeaccess");
				// The null passed between the name and the value is the entity role, as in every
				// relationship accessor in this class.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Appointment>("appointment_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("appointment_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresource_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresource_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResource bookableresource_PrincipalObjectAttributeAccess
		{
			get
			{
				// The schema name ends in 'PrincipalObjectAttributeAccess' with capitals, unlike
				// the lowercase suffix on the Account and Appointment relationships. The key must
				// be copied exactly as shown.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresource_PrincipalObjectAttributeAccess");
				// Runs the same changing, write, changed sequence as the scalar setters, but the
				// write goes through SetRelatedEntity instead of SetAttributeValue.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresource_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebooking_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcebooking_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_PrincipalObjectAttributeAccess
		{
			get
			{
				// Reads the BookableResourceBooking entry for this relationship from the
				// related-entities store.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_PrincipalObjectAttributeAccess");
				// Handlers see 'bookableresourcebooking_PrincipalObjectAttributeAccess' as the
				// property name, lowercase prefix and all.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcebooking_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses
		{
			get
			{
				// This relationship name uses the plural 'PrincipalObjectAttributeAccesses'
				// ending, so it is a separate key from any singular-ending name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses");
				// Stores a BookableResourceBookingExchangeSyncIdMapping under the plural-ending
				// key used by the getter above.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("bookableresourcebookingexchangesyncidmapping_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingheader_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcebookingheader_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_PrincipalObjectAttributeAccess
		{
			get
			{
				// Returns the BookableResourceBookingHeader entry keyed by this schema name; the
				// 'objectid' tag on the property plays no part in this read.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_PrincipalObjectAttributeAccess");
				// Changes only the related-entities store; the 'objectid' attribute read by
				// ObjectId is not written.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcecategory_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcecategory_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategory bookableresourcecategory_PrincipalObjectAttributeAccess
		{
			get
			{
				// Typed read of the BookableResourceCategory relationship entry, with a null
				// entity role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("bookableresourcecategory_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategory_PrincipalObjectAttributeAccess");
				// The name used for the write matches the name used by the getter, so a get after
				// this set reads back the same relationship entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("bookableresourcecategory_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcecategory_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcecategoryassn_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcecategoryassn_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn bookableresourcecategoryassn_PrincipalObjectAttributeAccess
		{
			get
			{
				// Reads the BookableResourceCategoryAssn entry; the schema name ends in the
				// singular 'PrincipalObjectAttributeAccess'.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("bookableresourcecategoryassn_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategoryassn_PrincipalObjectAttributeAccess");
				// If a PropertyChanging handler throws, SetRelatedEntity is never reached and the
				// store keeps its previous entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("bookableresourcecategoryassn_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcecategoryassn_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcecharacteristic_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcecharacteristic_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic bookableresourcecharacteristic_PrincipalObjectAttributeAccess
		{
			get
			{
				// Returns the related BookableResourceCharacteristic stored under this schema
				// name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("bookableresourcecharacteristic_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecharacteristic_PrincipalObjectAttributeAccess");
				// Notifications are raised even when the assigned record is the one already
				// stored, since nothing here compares old and new.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("bookableresourcecharacteristic_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcecharacteristic_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcegroup_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookableresourcegroup_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceGroup bookableresourcegroup_PrincipalObjectAttributeAccess
		{
			get
			{
				// Reads the BookableResourceGroup entry for this relationship from the
				// related-entities store.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("bookableresourcegroup_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcegroup_PrincipalObjectAttributeAccess");
				// The write goes into the related-entities store; no attribute in the attribute
				// collection changes.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("bookableresourcegroup_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookableresourcegroup_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bookingstatus_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bookingstatus_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.BookingStatus bookingstatus_PrincipalObjectAttributeAccess
		{
			get
			{
				// Returns the related BookingStatus under a singular-ending schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("bookingstatus_PrincipalObjectAttributeAccess");
				// Stores the BookingStatus record under the same key the getter reads.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("bookingstatus_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'bulkoperation_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bulkoperation_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation bulkoperation_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The BulkOperation relationship uses the plural
				// 'PrincipalObjectAttributeAccesses' ending.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("bulkoperation_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("bulkoperation_PrincipalObjectAttributeAccesses");
				// Writes the BulkOperation record into the related-entities store under the
				// plural-ending key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("bulkoperation_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("bulkoperation_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'bulkoperationlog_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("bulkoperationlog_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.BulkOperationLog bulkoperationlog_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the BulkOperationLog entry, again keyed by a plural-ending schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperationLog>("bulkoperationlog_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("bulkoperationlog_PrincipalObjectAttributeAccesses");
				// The change notifications for this property carry
				// 'bulkoperationlog_PrincipalObjectAttributeAccesses'.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperationLog>("bulkoperationlog_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("bulkoperationlog_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'businessunit_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("businessunit_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit businessunit_principalobjectattributeaccess
		{
			get
			{
				// Returns the related BusinessUnit; this schema name ends in the all-lowercase
				// 'principalobjectattributeaccess'.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("businessunit_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("businessunit_principalobjectattributeaccess");
				// Stores the BusinessUnit record; ObjectId is not touched.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("businessunit_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("businessunit_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'campaign_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("campaign_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Campaign campaign_principalobjectattributeaccess
		{
			get
			{
				// Reads the related Campaign under a lowercase-suffix schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("campaign_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("campaign_principalobjectattributeaccess");
				// Writes the Campaign record under the same lowercase-suffix key the getter above
				// uses.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("campaign_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("campaign_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'campaignactivity_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("campaignactivity_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity campaignactivity_principalobjectattributeaccess
		{
			get
			{
				// Returns the CampaignActivity entry for this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("campaignactivity_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("campaignactivity_principalobjectattributeaccess");
				// The entity role passed is null, matching the getter, so both address the same
				// store entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("campaignactivity_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("campaignactivity_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'campaignactivityitem_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("campaignactivityitem_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivityItem campaignactivityitem_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the CampaignActivityItem entry under a plural-ending schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivityItem>("campaignactivityitem_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("campaignactivityitem_PrincipalObjectAttributeAccesses");
				// Notifications name the relationship,
				// 'campaignactivityitem_PrincipalObjectAttributeAccesses', as the changed
				// property.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivityItem>("campaignactivityitem_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("campaignactivityitem_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'campaignitem_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("campaignitem_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.CampaignItem campaignitem_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the related CampaignItem stored under this plural-ending key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignItem>("campaignitem_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("campaignitem_PrincipalObjectAttributeAccesses");
				// Stores the CampaignItem record in the related-entities store, leaving the
				// attribute collection unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignItem>("campaignitem_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("campaignitem_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'campaignresponse_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("campaignresponse_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.CampaignResponse campaignresponse_principalobjectattributeaccess
		{
			get
			{
				// Reads the CampaignResponse entry under the lowercase suffix
				// 'principalobjectattributeaccess'.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignResponse>("campaignresponse_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("campaignresponse_principalobjectattributeaccess");
				// Writes the CampaignResponse record under the same key the getter reads.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignResponse>("campaignresponse_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("campaignresponse_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'channelaccessprofile_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("channelaccessprofile_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.ChannelAccessProfile channelaccessprofile_PrincipalObjectAttributeAccess
		{
			get
			{
				// Returns the ChannelAccessProfile entry; the schema name ends in the singular
				// capitalized form.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("channelaccessprofile_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("channelaccessprofile_PrincipalObjectAttributeAccess");
				// Replaces the stored ChannelAccessProfile for this relationship and raises both
				// notifications around the write.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("channelaccessprofile_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("channelaccessprofile_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'characteristic_PrincipalObjectAttributeAccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("characteristic_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.Characteristic characteristic_PrincipalObjectAttributeAccess
		{
			get
			{
				// Reads the related Characteristic under its own schema name, separate from the
				// BookableResourceCharacteristic relationship above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Characteristic>("characteristic_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("characteristic_PrincipalObjectAttributeAccess");
				// Stores the Characteristic record; the BookableResourceCharacteristic entry is a
				// separate key and is not affected.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Characteristic>("characteristic_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("characteristic_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// N:1, 'commitment_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("commitment_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.Commitment commitment_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the Commitment entry under a plural-ending schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Commitment>("commitment_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("commitment_PrincipalObjectAttributeAccesses");
				// Writes the Commitment record into the related-entities store.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Commitment>("commitment_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("commitment_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'competitor_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("competitor_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Competitor competitor_principalobjectattributeaccess
		{
			get
			{
				// Reads the related Competitor under the lowercase-suffix schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Competitor>("competitor_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("competitor_principalobjectattributeaccess");
				// Stores the Competitor record; its key is separate from those used by the
				// CompetitorProduct and CompetitorSalesLiterature properties below.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Competitor>("competitor_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("competitor_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'competitorproduct_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("competitorproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.CompetitorProduct competitorproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the CompetitorProduct entry under a plural-ending key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorProduct>("competitorproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("competitorproduct_PrincipalObjectAttributeAccesses");
				// Notifications carry 'competitorproduct_PrincipalObjectAttributeAccesses' as the
				// property name.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorProduct>("competitorproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("competitorproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'competitorsalesliterature_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("competitorsalesliterature_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.CompetitorSalesLiterature competitorsalesliterature_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the CompetitorSalesLiterature entry for this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorSalesLiterature>("competitorsalesliterature_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("competitorsalesliterature_PrincipalObjectAttributeAccesses");
				// Writes the CompetitorSalesLiterature record under the same key the getter above
				// uses.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorSalesLiterature>("competitorsalesliterature_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("competitorsalesliterature_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'connection_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("connection_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Connection connection_principalobjectattributeaccess
		{
			get
			{
				// Returns the related Connection, keyed by a lowercase-suffix schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Connection>("connection_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("connection_principalobjectattributeaccess");
				// Stores the Connection record; the 'objectid' attribute stays as it was.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Connection>("connection_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("connection_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'constraintbasedgroup_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("constraintbasedgroup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup constraintbasedgroup_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the ConstraintBasedGroup entry under a plural-ending schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("constraintbasedgroup_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("constraintbasedgroup_PrincipalObjectAttributeAccesses");
				// Replaces the ConstraintBasedGroup entry, with notifications on either side of
				// the write.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("constraintbasedgroup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("constraintbasedgroup_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'contact_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contact_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Contact contact_principalobjectattributeaccess
		{
			get
			{
				// Returns the related Contact under the lowercase-suffix schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("contact_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("contact_principalobjectattributeaccess");
				// Stores the Contact record. Its key is separate from those of the
				// ContactInvoices, ContactLeads, ContactOrders and ContactQuotes relationships
				// below.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("contact_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("contact_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'contactinvoices_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contactinvoices_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ContactInvoices contactinvoices_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the ContactInvoices entry under a plural-ending key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactInvoices>("contactinvoices_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("contactinvoices_PrincipalObjectAttributeAccesses");
				// Writes the ContactInvoices record into the related-entities store.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactInvoices>("contactinvoices_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("contactinvoices_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'contactleads_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contactleads_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ContactLeads contactleads_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the ContactLeads entry; it is a different key from the AccountLeads
				// relationship near the top of this region.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactLeads>("contactleads_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("contactleads_PrincipalObjectAttributeAccesses");
				// Stores the ContactLeads record under the key the getter reads.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactLeads>("contactleads_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("contactleads_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'contactorders_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contactorders_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ContactOrders contactorders_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the ContactOrders entry under a plural-ending schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactOrders>("contactorders_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("contactorders_PrincipalObjectAttributeAccesses");
				// Notifications use 'contactorders_PrincipalObjectAttributeAccesses' as the
				// property name.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactOrders>("contactorders_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("contactorders_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'contactquotes_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contactquotes_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ContactQuotes contactquotes_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the ContactQuotes entry for this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactQuotes>("contactquotes_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("contactquotes_PrincipalObjectAttributeAccesses");
				// Writes the ContactQuotes record; no attribute changes.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactQuotes>("contactquotes_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("contactquotes_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, 'contract_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contract_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Contract contract_principalobjectattributeaccess
		{
			get
			{
				// Reads the related Contract under the lowercase-suffix schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("contract_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("contract_principalobjectattributeaccess");
				// Stores the Contract record; its key is separate from those of the ContractDetail
				// and ContractTemplate relationships that follow.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("contract_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("contract_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'contractdetail_principalobjectattributeaccess'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contractdetail_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.ContractDetail contractdetail_principalobjectattributeaccess
		{
			get
			{
				// Returns the ContractDetail entry, again with a lowercase suffix and a null
				// entity role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractDetail>("contractdetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("contractdetail_principalobjectattributeaccess");
				// Writes the ContractDetail record under the same key the getter uses.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractDetail>("contractdetail_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("contractdetail_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// N:1, 'contracttemplate_PrincipalObjectAttributeAccesses'
		/// </summary>
		[AttributeLogicalName("objectid")]
		[RelationshipSchemaName("contracttemplate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ContractTemplate contracttemplate_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the ContractTemplate entry under a plural-ending schema name; this is the
				// last N:1 accessor in the class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractTemplate>("contracttemplate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("contracttemplate_PrincipalObjectAttributeAccesses");
				// Stores the ContractTemplate record in the related-entities store, bracketed by
				// the usual pair of notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractTemplate>("contracttemplate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("contracttemplate_PrincipalObjectAttributeAccesses");
			}
		}
		
		#endregion
	}

	#endregion

	#endregion

}
