/*
 * Adds collection navigation properties to the BusinessUnit entity class, one for each related
 * entity type, so callers can read or assign the business unit's related records as typed
 * sequences. Each property has the same shape: a RelationshipSchemaNameAttribute names the
 * relationship, the getter asks the base Entity's GetRelatedEntities for records stored under that
 * name with a null role, and the setter calls OnPropertyChanging, then SetRelatedEntities, then
 * OnPropertyChanged. The only state these properties touch is the related-entity storage inherited
 * from Entity, which a property's getter and setter share through the relationship name string.
 * That string appears five times in each property and also equals the property name, so all copies
 * must stay identical or a value written under one name will not be found under another.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region BusinessUnit

	/// <summary>
	/// 'BusinessUnit'.<br />
	/// Business unit for an organization.
	/// </summary>
	public partial class BusinessUnit : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// The attribute records which relationship schema name this property stands for, so code
		/// that inspects the attribute can link the property to the relationship. Its text matches
		/// the literal that both accessors below pass to the base class.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_asyncoperation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> business_unit_asyncoperation
		{
			// DebuggerNonUserCode marks the accessor as non-user code, so a debugger with Just My
			// Code enabled steps over it instead of stopping inside.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Passing null as the role argument gives no primary entity role, so the lookup is
				// keyed on the relationship name alone. The type argument makes the returned items
				// AsyncOperation records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("business_unit_asyncoperation", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// OnPropertyChanging is called first, while the previous collection is still
				// stored, so a handler that reads this property at that moment still sees the old
				// records.
				this.OnPropertyChanging("business_unit_asyncoperation");
				// SetRelatedEntities writes the sequence under the relationship name and null
				// role, the same pair the getter reads with, so a later get looks in the slot
				// written here.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("business_unit_asyncoperation", null, value);
				// This call is reached only if the store above did not throw, so it runs after the
				// new records are in place.
				this.OnPropertyChanged("business_unit_asyncoperation");
			}
		}
		
		/// <summary>
		/// The getter and setter both go through the name "business_unit_bookableresource", so
		/// records assigned here are read back by the getter under that same key.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresource")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResource> business_unit_bookableresource
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResource>("business_unit_bookableresource", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The string handed to the notification methods is identical to the property name;
				// renaming the property without updating these literals would leave the
				// notifications carrying a name that no longer matches any property.
				this.OnPropertyChanging("business_unit_bookableresource");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResource>("business_unit_bookableresource", null, value);
				this.OnPropertyChanged("business_unit_bookableresource");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcebooking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceBooking> business_unit_bookableresourcebooking
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("business_unit_bookableresourcebooking", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Assigning a two-element array of BookableResourceBooking runs three calls in
				// order: OnPropertyChanging with this property's name, SetRelatedEntities storing
				// the two records under the relationship name with a null role, then
				// OnPropertyChanged.
				this.OnPropertyChanging("business_unit_bookableresourcebooking");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("business_unit_bookableresourcebooking", null, value);
				this.OnPropertyChanged("business_unit_bookableresourcebooking");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcebookingexchangesyncidmapping")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping> business_unit_bookableresourcebookingexchangesyncidmapping
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("business_unit_bookableresourcebookingexchangesyncidmapping", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookableresourcebookingexchangesyncidmapping");
				// The setter accepts any IEnumerable of the mapped type, such as a list or an
				// array. The getter's IEnumerable type offers no add method, so adding a record
				// means assigning a new sequence through this setter.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("business_unit_bookableresourcebookingexchangesyncidmapping", null, value);
				this.OnPropertyChanged("business_unit_bookableresourcebookingexchangesyncidmapping");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcebookingheader")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader> business_unit_bookableresourcebookingheader
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Changing the generic type argument in one accessor but not the other would make
				// the getter and setter disagree on the record type kept under the same
				// relationship name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("business_unit_bookableresourcebookingheader", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookableresourcebookingheader");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("business_unit_bookableresourcebookingheader", null, value);
				this.OnPropertyChanged("business_unit_bookableresourcebookingheader");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcecategory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceCategory> business_unit_bookableresourcecategory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("business_unit_bookableresourcecategory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookableresourcecategory");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("business_unit_bookableresourcecategory", null, value);
				// OnPropertyChanged is called only after SetRelatedEntities returns, so a handler
				// reacting to it reads the new records; if SetRelatedEntities throws, this line is
				// never reached.
				this.OnPropertyChanged("business_unit_bookableresourcecategory");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcecategoryassn")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn> business_unit_bookableresourcecategoryassn
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Both accessors pass the same null role, which keeps the key that the setter
				// writes identical to the one this getter reads.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("business_unit_bookableresourcecategoryassn", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookableresourcecategoryassn");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("business_unit_bookableresourcecategoryassn", null, value);
				this.OnPropertyChanged("business_unit_bookableresourcecategoryassn");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcecharacteristic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic> business_unit_bookableresourcecharacteristic
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reading the property changes nothing, so the getter calls no notification
				// method; only the setter does.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("business_unit_bookableresourcecharacteristic", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookableresourcecharacteristic");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("business_unit_bookableresourcecharacteristic", null, value);
				this.OnPropertyChanged("business_unit_bookableresourcecharacteristic");
			}
		}
		
		/// <summary>
		/// Schema name for the relationship between this business unit and BookableResourceGroup
		/// records. It is kept equal to the property name and to every literal in the accessors.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookableresourcegroup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceGroup> business_unit_bookableresourcegroup
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("business_unit_bookableresourcegroup", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookableresourcegroup");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("business_unit_bookableresourcegroup", null, value);
				this.OnPropertyChanged("business_unit_bookableresourcegroup");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_bookingstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookingStatus> business_unit_bookingstatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookingStatus>("business_unit_bookingstatus", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_bookingstatus");
				// Assigning an empty sequence still calls both notifications and this store,
				// because the setter checks neither the value's contents nor whether it differs
				// from the current one.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookingStatus>("business_unit_bookingstatus", null, value);
				this.OnPropertyChanged("business_unit_bookingstatus");
			}
		}
		
		/// <summary>
		/// This schema name mixes upper and lower case. The attribute, the property name and all
		/// four literals use the same casing, and any edit has to keep them identical character for
		/// character.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_BulkOperation_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkOperation> business_unit_BulkOperation_activities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkOperation>("business_unit_BulkOperation_activities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_BulkOperation_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkOperation>("business_unit_BulkOperation_activities", null, value);
				this.OnPropertyChanged("business_unit_BulkOperation_activities");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_calendars")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Calendar> business_unit_calendars
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The getter's only work is this GetRelatedEntities call; it does not filter, sort
				// or wrap what that call returns.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Calendar>("business_unit_calendars", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_calendars");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Calendar>("business_unit_calendars", null, value);
				this.OnPropertyChanged("business_unit_calendars");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_campaignactivity_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignActivity> business_unit_campaignactivity_activities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("business_unit_campaignactivity_activities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The three setter lines run in a fixed order. Moving SetRelatedEntities before
				// OnPropertyChanging would let a changing handler observe the new records instead
				// of the old ones.
				this.OnPropertyChanging("business_unit_campaignactivity_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("business_unit_campaignactivity_activities", null, value);
				this.OnPropertyChanged("business_unit_campaignactivity_activities");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_campaignresponse_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> business_unit_campaignresponse_activities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("business_unit_campaignresponse_activities", null);
			}
			// Each accessor carries its own DebuggerNonUserCode marker, so this one covers the
			// setter alone and the getter above is marked separately.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_campaignresponse_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("business_unit_campaignresponse_activities", null, value);
				this.OnPropertyChanged("business_unit_campaignresponse_activities");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_category")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Category> business_unit_category
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The generic call returns the records already typed as Category, so callers need
				// no cast from the base Entity type.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Category>("business_unit_category", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_category");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Category>("business_unit_category", null, value);
				this.OnPropertyChanged("business_unit_category");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_channelaccessprofile")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile> business_unit_channelaccessprofile
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("business_unit_channelaccessprofile", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Setting this property to a list of three ChannelAccessProfile records calls
				// OnPropertyChanging("business_unit_channelaccessprofile"), stores the three under
				// the relationship name, then calls OnPropertyChanged with the same name.
				this.OnPropertyChanging("business_unit_channelaccessprofile");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("business_unit_channelaccessprofile", null, value);
				this.OnPropertyChanged("business_unit_channelaccessprofile");
			}
		}
		
		/// <summary>
		/// The relationship name is both the storage key and the notified property name, so this
		/// one literal ties the attribute, the storage slot and the change notifications together.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_characteristic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Characteristic> business_unit_characteristic
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Characteristic>("business_unit_characteristic", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_characteristic");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Characteristic>("business_unit_characteristic", null, value);
				this.OnPropertyChanged("business_unit_characteristic");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_connections")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> business_unit_connections
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns the Connection records held on this instance under
				// business_unit_connections. With a null role, no referencing or referenced side
				// is specified for this entity.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("business_unit_connections", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_connections");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("business_unit_connections", null, value);
				this.OnPropertyChanged("business_unit_connections");
			}
		}
		
		/// <summary>
		/// The property name, the attribute text and the literals are the same string, underscores
		/// included. If the property were renamed, the notification literals would have to follow
		/// the new name while the attribute and storage literals keep the schema name.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_constraint_based_groups")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup> business_unit_constraint_based_groups
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("business_unit_constraint_based_groups", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_constraint_based_groups");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConstraintBasedGroup>("business_unit_constraint_based_groups", null, value);
				this.OnPropertyChanged("business_unit_constraint_based_groups");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_contacts")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Contact> business_unit_contacts
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Contact>("business_unit_contacts", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// If OnPropertyChanging throws, the new Contact records are never stored, because
				// SetRelatedEntities comes after it in this setter.
				this.OnPropertyChanging("business_unit_contacts");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Contact>("business_unit_contacts", null, value);
				this.OnPropertyChanged("business_unit_contacts");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_convertrule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ConvertRule> business_unit_convertrule
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The property has no backing field. Each read calls GetRelatedEntities again
				// instead of caching a result.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConvertRule>("business_unit_convertrule", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_convertrule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ConvertRule>("business_unit_convertrule", null, value);
				this.OnPropertyChanged("business_unit_convertrule");
			}
		}
		
		/// <summary>
		/// Names the relationship linking this business unit to CustomerRelationship records. With
		/// no backing field, this relationship name is the only link between the property and its
		/// data.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_customer_relationship")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CustomerRelationship> business_unit_customer_relationship
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomerRelationship>("business_unit_customer_relationship", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_customer_relationship");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CustomerRelationship>("business_unit_customer_relationship", null, value);
				this.OnPropertyChanged("business_unit_customer_relationship");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_dynamicproperyinstance")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance> business_unit_dynamicproperyinstance
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The element type name and the relationship name differ in wording. Only the
				// relationship string is the storage key; the type argument just sets the type of
				// the returned records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("business_unit_dynamicproperyinstance", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_dynamicproperyinstance");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("business_unit_dynamicproperyinstance", null, value);
				this.OnPropertyChanged("business_unit_dynamicproperyinstance");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_email_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Email> business_unit_email_activities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("business_unit_email_activities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_email_activities");
				// The value goes to SetRelatedEntities as received, with no null check or copy in
				// this setter, so that method alone decides what happens with null or with the
				// given sequence.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("business_unit_email_activities", null, value);
				this.OnPropertyChanged("business_unit_email_activities");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_emailserverprofile")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.EmailServerProfile> business_unit_emailserverprofile
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns EmailServerProfile records held under business_unit_emailserverprofile
				// with no role, with no logic beyond that call.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("business_unit_emailserverprofile", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_emailserverprofile");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("business_unit_emailserverprofile", null, value);
				this.OnPropertyChanged("business_unit_emailserverprofile");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_emailsignatures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.EmailSignature> business_unit_emailsignatures
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.EmailSignature>("business_unit_emailsignatures", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Both notification calls carry this property's name, one before the store and one
				// after it, so each assignment produces a matched pair.
				this.OnPropertyChanging("business_unit_emailsignatures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.EmailSignature>("business_unit_emailsignatures", null, value);
				this.OnPropertyChanged("business_unit_emailsignatures");
			}
		}
		
		/// <summary>
		/// The attribute value must equal the relationship name passed to GetRelatedEntities and
		/// SetRelatedEntities. Otherwise, code reading the attribute would point at a different
		/// relationship than the one the accessors use.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_entitlement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Entitlement> business_unit_entitlement
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Entitlement>("business_unit_entitlement", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_entitlement");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Entitlement>("business_unit_entitlement", null, value);
				this.OnPropertyChanged("business_unit_entitlement");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_equipment")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Equipment> business_unit_equipment
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Equipment>("business_unit_equipment", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Assigning an array with one Equipment record: OnPropertyChanging runs while the
				// old records are still stored, this call puts the one record under
				// business_unit_equipment, and OnPropertyChanged runs after it.
				this.OnPropertyChanging("business_unit_equipment");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Equipment>("business_unit_equipment", null, value);
				this.OnPropertyChanged("business_unit_equipment");
			}
		}
		
		/// <summary>
		/// This name is also the tail of the longer
		/// business_unit_bookableresourcebookingexchangesyncidmapping. The two strings differ in
		/// length, so they are separate keys, and this property only uses the shorter one.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_exchangesyncidmapping")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ExchangeSyncIdMapping> business_unit_exchangesyncidmapping
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExchangeSyncIdMapping>("business_unit_exchangesyncidmapping", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_exchangesyncidmapping");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExchangeSyncIdMapping>("business_unit_exchangesyncidmapping", null, value);
				this.OnPropertyChanged("business_unit_exchangesyncidmapping");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_externalparty")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ExternalParty> business_unit_externalparty
		{
			// Marked as non-user code, so stepping into a read of this property does not stop
			// inside the accessor.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExternalParty>("business_unit_externalparty", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_externalparty");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExternalParty>("business_unit_externalparty", null, value);
				this.OnPropertyChanged("business_unit_externalparty");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_fax_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Fax> business_unit_fax_activities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("business_unit_fax_activities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The order is changing, store, changed, which keeps the before-notification ahead
				// of any change to the stored Fax records and the after-notification behind it.
				this.OnPropertyChanging("business_unit_fax_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("business_unit_fax_activities", null, value);
				this.OnPropertyChanged("business_unit_fax_activities");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_feedback")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Feedback> business_unit_feedback
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The type argument Feedback sets the type of the returned items, and the
				// relationship name sets which stored records are returned.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Feedback>("business_unit_feedback", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_feedback");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Feedback>("business_unit_feedback", null, value);
				this.OnPropertyChanged("business_unit_feedback");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_goal")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Goal> business_unit_goal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Goal>("business_unit_goal", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_goal");
				// A get right after this set reads the same relationship name with the same null
				// role, so it looks in the slot this call just wrote.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Goal>("business_unit_goal", null, value);
				this.OnPropertyChanged("business_unit_goal");
			}
		}
		
		/// <summary>
		/// Ties the property to the business_unit_goalrollupquery relationship. The accessors do
		/// not read this attribute; they pass the name as their own literal.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_goalrollupquery")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.GoalRollupQuery> business_unit_goalrollupquery
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.GoalRollupQuery>("business_unit_goalrollupquery", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_goalrollupquery");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.GoalRollupQuery>("business_unit_goalrollupquery", null, value);
				this.OnPropertyChanged("business_unit_goalrollupquery");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_incident_resolution_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.IncidentResolution> business_unit_incident_resolution_activities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.IncidentResolution>("business_unit_incident_resolution_activities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_incident_resolution_activities");
				// The setter does not inspect the IncidentResolution records it receives, whether
				// for duplicates or for their current links; it forwards the sequence as given.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.IncidentResolution>("business_unit_incident_resolution_activities", null, value);
				this.OnPropertyChanged("business_unit_incident_resolution_activities");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_incidents")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Incident> business_unit_incidents
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The element type is Incident while the relationship name is plural. The
				// attribute and literals fix this pairing; neither is derived from the other.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Incident>("business_unit_incidents", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_incidents");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Incident>("business_unit_incidents", null, value);
				this.OnPropertyChanged("business_unit_incidents");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_interactionforemail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.InteractionForEmail> business_unit_interactionforemail
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.InteractionForEmail>("business_unit_interactionforemail", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Because this call comes before the store, a changing handler that needs the old
				// InteractionForEmail records can still read them through this property.
				this.OnPropertyChanging("business_unit_interactionforemail");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.InteractionForEmail>("business_unit_interactionforemail", null, value);
				this.OnPropertyChanged("business_unit_interactionforemail");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_invoices")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Invoice> business_unit_invoices
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Invoice>("business_unit_invoices", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// An assignment makes three calls and a read makes one. Nothing here is cached or
				// counted, so every repeated assignment repeats all three calls.
				this.OnPropertyChanging("business_unit_invoices");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Invoice>("business_unit_invoices", null, value);
				this.OnPropertyChanged("business_unit_invoices");
			}
		}
		
		/// <summary>
		/// The relationship schema name used by both accessors. Keeping the attribute, the literals
		/// and the property name equal is the one rule every property in this class follows.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_knowledgearticle")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.KnowledgeArticle> business_unit_knowledgearticle
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("business_unit_knowledgearticle", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_knowledgearticle");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("business_unit_knowledgearticle", null, value);
				this.OnPropertyChanged("business_unit_knowledgearticle");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_leads")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Lead> business_unit_leads
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Lead>("business_unit_leads", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Setting an empty list of Lead calls OnPropertyChanging("business_unit_leads"),
				// then SetRelatedEntities with zero records under that name, then
				// OnPropertyChanged. No path skips the notifications for an empty value.
				this.OnPropertyChanging("business_unit_leads");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Lead>("business_unit_leads", null, value);
				this.OnPropertyChanged("business_unit_leads");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_letter_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Letter> business_unit_letter_activities
		{
			// The debugger attribute sits on each accessor rather than on the property. Removing
			// it from one accessor leaves the other still marked.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("business_unit_letter_activities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_letter_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("business_unit_letter_activities", null, value);
				this.OnPropertyChanged("business_unit_letter_activities");
			}
		}
		
		/// <summary>
		/// The element type is written as the full name Microsoft.Xrm.Sdk.Types.List, so it
		/// resolves to the type in that namespace and not to System.Collections.Generic.List.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_list")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.List> business_unit_list
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.List>("business_unit_list", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_list");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.List>("business_unit_list", null, value);
				this.OnPropertyChanged("business_unit_list");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_mailbox")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Mailbox> business_unit_mailbox
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Mailbox>("business_unit_mailbox", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_mailbox");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Mailbox>("business_unit_mailbox", null, value);
				// The notified name, the stored relationship name and the property name are one
				// string, so a handler keyed on business_unit_mailbox can read this property and
				// find the records stored under that same name.
				this.OnPropertyChanged("business_unit_mailbox");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_mailmergetemplates")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MailMergeTemplate> business_unit_mailmergetemplates
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns MailMergeTemplate records under business_unit_mailmergetemplates, and
				// nothing here alters or filters the sequence before it reaches the caller.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("business_unit_mailmergetemplates", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_mailmergetemplates");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("business_unit_mailmergetemplates", null, value);
				this.OnPropertyChanged("business_unit_mailmergetemplates");
			}
		}
		
		/// <summary>
		/// The element type keeps the lowercase schema-style name msdyn_accountpricelist. The
		/// generic calls refer to it by the full name in Microsoft.Xrm.Sdk.Types.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_accountpricelist")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist> business_unit_msdyn_accountpricelist
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("business_unit_msdyn_accountpricelist", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_accountpricelist");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("business_unit_msdyn_accountpricelist", null, value);
				this.OnPropertyChanged("business_unit_msdyn_accountpricelist");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_actual")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_actual> business_unit_msdyn_actual
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_actual>("business_unit_msdyn_actual", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Every assignment, including one of null, goes through the same three calls,
				// because the setter has no branch.
				this.OnPropertyChanging("business_unit_msdyn_actual");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_actual>("business_unit_msdyn_actual", null, value);
				this.OnPropertyChanged("business_unit_msdyn_actual");
			}
		}
		
		/// <summary>
		/// Marks the property with the business_unit_msdyn_agreement relationship. The
		/// msdyn_agreementbooking properties that follow each have a name of their own and
		/// therefore a separate storage key.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreement> business_unit_msdyn_agreement
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("business_unit_msdyn_agreement", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_agreement");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("business_unit_msdyn_agreement", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreement");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementbookingdate")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate> business_unit_msdyn_agreementbookingdate
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads records of type msdyn_agreementbookingdate stored under the matching
				// relationship name with a null role.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("business_unit_msdyn_agreementbookingdate", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_agreementbookingdate");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("business_unit_msdyn_agreementbookingdate", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementbookingdate");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementbookingincident")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident> business_unit_msdyn_agreementbookingincident
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("business_unit_msdyn_agreementbookingincident", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Assigning two records calls OnPropertyChanging, stores both under
				// business_unit_msdyn_agreementbookingincident, and then calls OnPropertyChanged.
				// A following get reads that same name.
				this.OnPropertyChanging("business_unit_msdyn_agreementbookingincident");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("business_unit_msdyn_agreementbookingincident", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementbookingincident");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementbookingproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct> business_unit_msdyn_agreementbookingproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The literal in this getter must stay the same as the setter's. If only one were
				// changed, reads would miss what the setter stored.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("business_unit_msdyn_agreementbookingproduct", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_agreementbookingproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("business_unit_msdyn_agreementbookingproduct", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementbookingproduct");
			}
		}
		
		/// <summary>
		/// This name is a prefix of the next property's relationship name. The two strings differ
		/// in length, so the accessors keep the two relationships under separate keys.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementbookingservice")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice> business_unit_msdyn_agreementbookingservice
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("business_unit_msdyn_agreementbookingservice", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_agreementbookingservice");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("business_unit_msdyn_agreementbookingservice", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementbookingservice");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementbookingservicetask")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask> business_unit_msdyn_agreementbookingservicetask
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("business_unit_msdyn_agreementbookingservicetask", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_agreementbookingservicetask");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("business_unit_msdyn_agreementbookingservicetask", null, value);
				// OnPropertyChanged is the last call in the setter and comes after the
				// msdyn_agreementbookingservicetask records are stored, so the assignment is
				// complete by the time it runs.
				this.OnPropertyChanged("business_unit_msdyn_agreementbookingservicetask");
			}
		}
	}
	#endregion
}
#endregion
