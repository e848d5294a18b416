/*
 * Exposes one typed navigation property per many-to-one relationship from this entity to a parent
 * record. Each property reads or writes that parent through the base Entity's related-entity
 * store, keyed by a relationship schema name. Getters call GetRelatedEntity with that name and a
 * null role. Setters raise a changing notification, store the value with SetRelatedEntity, then
 * raise a changed notification, so listeners see the old value first and the new one after. Every
 * lookup except the business-unit one is tied to the regardingobjectid attribute; that one is tied
 * to owningbusinessunit and has only a getter.
 */
#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class ProcessSession : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// N:1, 'msdyn_timegroupdetail_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timegroupdetail_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_ProcessSession
		{
			// The getter reads only what this object already holds under the key
			// "msdyn_timegroupdetail_ProcessSession" and sends no request. It returns null unless
			// a query that included this relationship, or an earlier set, filled that entry.
			get
			{
				// The null second argument is the primary-entity role; with no role the entry is
				// keyed by the schema name alone, and the setter below uses the same pair so reads
				// and writes meet.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>( "msdyn_timegroupdetail_ProcessSession", null);
			}
			set
			{
				// Raised before the stored value changes, so a handler that reads the property at
				// this point still sees the previous record.
				this.OnPropertyChanging("msdyn_timegroupdetail_ProcessSession");
				// SetRelatedEntity writes into this object's RelatedEntities collection, not into
				// its attribute values, so this setter by itself writes no regardingobjectid
				// attribute.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>( "msdyn_timegroupdetail_ProcessSession", null, value);
				// Raised after the store is updated; the name passed equals the property name,
				// which is what binding code compares against to refresh this member.
				this.OnPropertyChanged("msdyn_timegroupdetail_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timeoffcalendar_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeoffcalendar_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_ProcessSession
		{
			// Every regardingobjectid lookup in this class has its own relationship key, so the
			// record kept here is held apart from the records stored for the other lookups on that
			// same attribute.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>( "msdyn_timeoffcalendar_ProcessSession", null);
			}
			set
			{
				// Changing, store, changed must stay in this order; putting the store after the
				// changed notification would tell listeners about a new value they could not yet
				// read.
				this.OnPropertyChanging("msdyn_timeoffcalendar_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>( "msdyn_timeoffcalendar_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_timeoffcalendar_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timeoffrequest_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeoffrequest_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_ProcessSession
		{
			get
			{
				// The type argument only sets the static type of the result; the schema-name
				// string is what picks the stored entry, so it is kept identical to the
				// RelationshipSchemaName attribute above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>( "msdyn_timeoffrequest_ProcessSession", null);
			}
			set
			{
				// OnPropertyChanging is passed only the name, not the old or new value, so a
				// handler that needs the old time-off request has to read the getter during this
				// call.
				this.OnPropertyChanging("msdyn_timeoffrequest_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>( "msdyn_timeoffrequest_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactionorigin_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactionorigin_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>( "msdyn_transactionorigin_ProcessSession", null);
			}
			set
			{
				// The literal "msdyn_transactionorigin_ProcessSession" appears in the attribute,
				// the getter, the store call and both notifications; renaming the relationship
				// means changing all five together so the keys and notification names stay in
				// step.
				this.OnPropertyChanging("msdyn_transactionorigin_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>( "msdyn_transactionorigin_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactionorigin_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_uniquenumber_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_uniquenumber_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber msdyn_uniquenumber_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>( "msdyn_uniquenumber_ProcessSession", null);
			}
			set
			{
				// For example, setting this property to a record u raises changing with
				// "msdyn_uniquenumber_ProcessSession", stores u under that key and raises changed;
				// a later get then finds that entry and returns the stored record.
				this.OnPropertyChanging("msdyn_uniquenumber_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>( "msdyn_uniquenumber_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_uniquenumber_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_wallsavedquery_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_wallsavedquery_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery msdyn_wallsavedquery_ProcessSession
		{
			get
			{
				// Reading this property when nothing has been set or loaded for this key gives
				// null rather than an exception, so callers check for null before using the saved
				// query.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>( "msdyn_wallsavedquery_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_wallsavedquery_ProcessSession");
				// The value goes straight to SetRelatedEntity with no check here; any handling of
				// null or of an unexpected record is left to the base class.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>( "msdyn_wallsavedquery_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_wallsavedquery_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_wallsavedqueryusersettings_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_wallsavedqueryusersettings_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings msdyn_wallsavedqueryusersettings_ProcessSession
		{
			get
			{
				// This literal ends in "_ProcessSession" while some others end in
				// "_ProcessSessions"; each is copied as written from its relationship rather than
				// built from a pattern, so a new lookup takes its own name verbatim.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>( "msdyn_wallsavedqueryusersettings_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_wallsavedqueryusersettings_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>( "msdyn_wallsavedqueryusersettings_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_wallsavedqueryusersettings_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workordertype_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workordertype_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordertype msdyn_workordertype_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>( "msdyn_workordertype_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordertype_ProcessSession");
				// Setting a different work order type replaces the entry kept under this key, so
				// this lookup holds at most one parent at a time.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>( "msdyn_workordertype_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workordertype_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'NewProcess_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("NewProcess_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.NewProcess NewProcess_ProcessSessions
		{
			get
			{
				// Property name, relationship name and notification name are the same string here,
				// so one rename touches the property declaration as well as every literal inside
				// it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.NewProcess>( "NewProcess_ProcessSessions", null);
			}
			set
			{
				// Listeners attached through INotifyPropertyChanging get
				// "NewProcess_ProcessSessions" before the store changes and INotifyPropertyChanged
				// listeners get it after, which lets a tracker record the old and new parent
				// process for one assignment.
				this.OnPropertyChanging("NewProcess_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.NewProcess>( "NewProcess_ProcessSessions", null, value);
				this.OnPropertyChanged("NewProcess_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Opportunity_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Opportunity_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_ProcessSessions
		{
			get
			{
				// Returns the opportunity stored under this relationship key, or null when the
				// object was loaded without that relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>( "Opportunity_ProcessSessions", null);
			}
			set
			{
				// Assigning the same opportunity again still raises both notifications, because
				// nothing compares the new value with the current one before these calls.
				this.OnPropertyChanging("Opportunity_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>( "Opportunity_ProcessSessions", null, value);
				this.OnPropertyChanged("Opportunity_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'OpportunityProduct_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunityProduct_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.OpportunityProduct OpportunityProduct_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityProduct>( "OpportunityProduct_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("OpportunityProduct_ProcessSessions");
				// The entry written here is the one the getter above reads; if the key strings in
				// the two accessors ever differ, a set would appear lost on the next read.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityProduct>( "OpportunityProduct_ProcessSessions", null, value);
				this.OnPropertyChanged("OpportunityProduct_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'opportunitysalesprocess_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("opportunitysalesprocess_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess opportunitysalesprocess_ProcessSession
		{
			get
			{
				// The relationship literal begins in lowercase, unlike the type name
				// OpportunitySalesProcess; it is spelled exactly as the attribute spells it and is
				// copied as is.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>( "opportunitysalesprocess_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("opportunitysalesprocess_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>( "opportunitysalesprocess_ProcessSession", null, value);
				this.OnPropertyChanged("opportunitysalesprocess_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'Owning_businessunit_processsessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Owning_businessunit_processsessions")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit Owning_businessunit_processsessions
		{
			// Only a getter exists, so this business-unit lookup can be read from whatever was
			// loaded but not assigned through this property, and it raises no change
			// notifications.
			get
			{
				// Although bound to the owningbusinessunit attribute instead of regardingobjectid,
				// it is read the same way: by schema name with a null role from the
				// RelatedEntities collection.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>( "Owning_businessunit_processsessions", null);
			}
		}
		
		/// <summary>
		/// N:1, 'PhoneCall_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PhoneCall_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.PhoneCall PhoneCall_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>( "PhoneCall_ProcessSessions", null);
			}
			set
			{
				// If a changing handler throws, the store and the changed notification below never
				// run, so the previous phone call stays in place.
				this.OnPropertyChanging("PhoneCall_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>( "PhoneCall_ProcessSessions", null, value);
				this.OnPropertyChanged("PhoneCall_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'phonetocaseprocess_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("phonetocaseprocess_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess phonetocaseprocess_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>( "phonetocaseprocess_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("phonetocaseprocess_ProcessSession");
				// The property is typed PhoneToCaseProcess, so only that type or one derived from
				// it can be assigned here, and the generic argument keeps the stored and returned
				// types the same.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>( "phonetocaseprocess_ProcessSession", null, value);
				this.OnPropertyChanged("phonetocaseprocess_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'position_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("position_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.Position position_ProcessSession
		{
			get
			{
				// Reading position_ProcessSession has no side effects: nothing is raised and
				// nothing is stored, so it can be called from inside notification handlers.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Position>( "position_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("position_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Position>( "position_ProcessSession", null, value);
				this.OnPropertyChanged("position_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'PriceLevel_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PriceLevel_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.PriceLevel PriceLevel_ProcessSessions
		{
			get
			{
				// A null result does not show that no price list is related on the server; it only
				// means none is held on this object under this key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PriceLevel>( "PriceLevel_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("PriceLevel_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PriceLevel>( "PriceLevel_ProcessSessions", null, value);
				this.OnPropertyChanged("PriceLevel_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Product_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Product_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Product Product_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>( "Product_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Product_ProcessSessions");
				// The new product is stored under "Product_ProcessSessions" only and is not copied
				// into any other lookup, even though the others share the regardingobjectid
				// attribute.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>( "Product_ProcessSessions", null, value);
				this.OnPropertyChanged("Product_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'ProductAssociation_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductAssociation_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ProductAssociation ProductAssociation_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductAssociation>( "ProductAssociation_ProcessSessions", null);
			}
			set
			{
				// With two assignments in a row, a1 then a2, listeners see two changing and two
				// changed notifications, and the getter ends up returning a2, because each store
				// replaces the previous entry.
				this.OnPropertyChanging("ProductAssociation_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductAssociation>( "ProductAssociation_ProcessSessions", null, value);
				this.OnPropertyChanged("ProductAssociation_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'ProductPriceLevel_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductPriceLevel_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ProductPriceLevel ProductPriceLevel_ProcessSessions
		{
			get
			{
				// ProductPriceLevel_ProcessSessions and PriceLevel_ProcessSessions are separate
				// keys, so a price list item and a price list can both be present, and reading one
				// never returns the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>( "ProductPriceLevel_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ProductPriceLevel_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>( "ProductPriceLevel_ProcessSessions", null, value);
				this.OnPropertyChanged("ProductPriceLevel_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'ProductSubstitute_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductSubstitute_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.ProductSubstitute ProductSubstitute_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>( "ProductSubstitute_ProcessSession", null);
			}
			set
			{
				// Both notifications carry this property's own name, so a handler filtering on
				// PropertyName for substitutes ignores changes to the other product lookups.
				this.OnPropertyChanging("ProductSubstitute_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>( "ProductSubstitute_ProcessSession", null, value);
				this.OnPropertyChanged("ProductSubstitute_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'profilerule_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("profilerule_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule profilerule_ProcessSession
		{
			get
			{
				// The property and key are named profilerule, but the returned and stored type is
				// ChannelAccessProfileRule; the type argument, not the name, decides what the
				// getter returns.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule>( "profilerule_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("profilerule_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule>( "profilerule_ProcessSession", null, value);
				this.OnPropertyChanged("profilerule_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'Queue_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Queue_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Queue Queue_ProcessSessions
		{
			get
			{
				// Returns the queue held for this relationship. Like the other getters it runs no
				// query, so getting the parent onto this object is up to the code that retrieved
				// it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>( "Queue_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Queue_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>( "Queue_ProcessSessions", null, value);
				this.OnPropertyChanged("Queue_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'QueueItem_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.QueueItem QueueItem_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QueueItem>( "QueueItem_ProcessSessions", null);
			}
			set
			{
				// QueueItem_ProcessSessions differs from Queue_ProcessSessions only by the Item
				// part, so copying a neighbouring accessor pair needs every literal changed, not
				// just the type argument.
				this.OnPropertyChanging("QueueItem_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QueueItem>( "QueueItem_ProcessSessions", null, value);
				this.OnPropertyChanged("QueueItem_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Quote_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Quote_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_ProcessSessions
		{
			get
			{
				// After Quote_ProcessSessions is set to a quote q and QuoteDetail_ProcessSessions
				// to a detail d, this getter returns q and the detail getter returns d, since each
				// reads its own key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>( "Quote_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Quote_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>( "Quote_ProcessSessions", null, value);
				this.OnPropertyChanged("Quote_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'QuoteDetail_ProcessSessions'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuoteDetail_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.QuoteDetail QuoteDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>( "QuoteDetail_ProcessSessions", null);
			}
			set
			{
				// Changing notification first, store second, changed notification third; a handler
				// on the changed event therefore reads the new quote detail from the getter.
				this.OnPropertyChanging("QuoteDetail_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>( "QuoteDetail_ProcessSessions", null, value);
				this.OnPropertyChanged("QuoteDetail_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactioncategory_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategory_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>( "msdyn_transactioncategory_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategory_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>( "msdyn_transactioncategory_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactioncategory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactioncategoryclassification_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategoryclassification_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_ProcessSession
		{
			get
			{
				// The key "msdyn_transactioncategoryclassification_ProcessSession" begins with the
				// category name but is compared as a whole string, so it never matches the
				// category lookup's entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>( "msdyn_transactioncategoryclassification_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategoryclassification_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>( "msdyn_transactioncategoryclassification_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactioncategoryclassification_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactioncategoryhierarchyelement_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategoryhierarchyelement_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_ProcessSession
		{
			get
			{
				// Reads the hierarchy element from the local RelatedEntities collection, so
				// changes a caller makes to the returned object are not sent anywhere by this
				// getter.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>( "msdyn_transactioncategoryhierarchyelement_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategoryhierarchyelement_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>( "msdyn_transactioncategoryhierarchyelement_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactioncategoryhierarchyelement_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactioncategorypricelevel_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategorypricelevel_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_ProcessSession
		{
			get
			{
				// Returns null when no transaction category price level is held under this key; it
				// does not fall back to PriceLevel_ProcessSessions or any other lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>( "msdyn_transactioncategorypricelevel_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategorypricelevel_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>( "msdyn_transactioncategorypricelevel_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactioncategorypricelevel_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactionconnection_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactionconnection_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>( "msdyn_transactionconnection_ProcessSession", null);
			}
			set
			{
				// OnPropertyChanging gets the relationship name, which here doubles as the
				// property name, so a handler that maps names to properties finds
				// msdyn_transactionconnection_ProcessSession directly.
				this.OnPropertyChanging("msdyn_transactionconnection_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>( "msdyn_transactionconnection_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactionconnection_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_transactiontype_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactiontype_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_ProcessSession
		{
			get
			{
				// The type argument here and in the setter matches the property type, so the
				// getter returns the same kind of record the setter stored.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>( "msdyn_transactiontype_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactiontype_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>( "msdyn_transactiontype_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_transactiontype_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_userworkhistory_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_userworkhistory_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory msdyn_userworkhistory_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>( "msdyn_userworkhistory_ProcessSession", null);
			}
			set
			{
				// If SetRelatedEntity throws, the changing notification has already gone out but
				// the changed one never does, so listeners may see a change start without
				// finishing.
				this.OnPropertyChanging("msdyn_userworkhistory_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>( "msdyn_userworkhistory_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_userworkhistory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_warehouse_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_warehouse_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_ProcessSession
		{
			get
			{
				// The warehouse is read from this object only; refreshing it from the server is
				// left to code outside this property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>( "msdyn_warehouse_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>( "msdyn_warehouse_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_warehouse_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workhourtemplate_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workhourtemplate_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate msdyn_workhourtemplate_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>( "msdyn_workhourtemplate_ProcessSession", null);
			}
			set
			{
				// Setting the template to t and then to null raises changing and changed twice,
				// once per assignment, because each call goes through all three steps.
				this.OnPropertyChanging("msdyn_workhourtemplate_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>( "msdyn_workhourtemplate_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workhourtemplate_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorder_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorder_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_ProcessSession
		{
			get
			{
				// The work-order lookups that follow each have their own key, so reading
				// msdyn_workorder_ProcessSession never returns a work order product, service or
				// incident stored under theirs.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>( "msdyn_workorder_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>( "msdyn_workorder_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorder_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workordercharacteristic_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>( "msdyn_workordercharacteristic_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_ProcessSession");
				// This entry is written under a key that differs from
				// msdyn_workorder_ProcessSession, so assigning a characteristic leaves any stored
				// work order untouched.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>( "msdyn_workordercharacteristic_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderdetailsgenerationqueue_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderdetailsgenerationqueue_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_ProcessSession
		{
			get
			{
				// The key is matched as a whole, so a truncated or retyped literal here would read
				// an absent entry and return null without any error.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>( "msdyn_workorderdetailsgenerationqueue_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderdetailsgenerationqueue_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>( "msdyn_workorderdetailsgenerationqueue_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorderdetailsgenerationqueue_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderincident_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderincident_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>( "msdyn_workorderincident_ProcessSession", null);
			}
			set
			{
				// A handler on the changing event can still read the incident that is about to be
				// replaced by calling this getter, because the store has not yet run.
				this.OnPropertyChanging("msdyn_workorderincident_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>( "msdyn_workorderincident_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderproduct_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>( "msdyn_workorderproduct_ProcessSession", null);
			}
			set
			{
				// For a product p, the sequence is changing with
				// "msdyn_workorderproduct_ProcessSession", store p, then changed with the same
				// name, so a reader in the changed handler gets p back.
				this.OnPropertyChanging("msdyn_workorderproduct_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>( "msdyn_workorderproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderresourcerestriction_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_ProcessSession
		{
			get
			{
				// Returns the resource restriction stored for this relationship, or null when the
				// object's attributes were loaded but this relationship was not.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>( "msdyn_workorderresourcerestriction_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>( "msdyn_workorderresourcerestriction_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderservice_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderservice_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>( "msdyn_workorderservice_ProcessSession", null);
			}
			set
			{
				// A changed handler that assigns this property again re-enters the setter and
				// raises another pair of notifications before the outer call returns.
				this.OnPropertyChanging("msdyn_workorderservice_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>( "msdyn_workorderservice_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderservicetask_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderservicetask_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_ProcessSession
		{
			get
			{
				// Returns the service task held under its own key, which stays separate from
				// msdyn_workorderservice_ProcessSession even though one name contains the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>( "msdyn_workorderservicetask_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>( "msdyn_workorderservicetask_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workordersubstatus_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workordersubstatus_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus msdyn_workordersubstatus_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>( "msdyn_workordersubstatus_ProcessSession", null);
			}
			set
			{
				// The same three-step setter as above: notify changing, store under the
				// relationship key with a null role, notify changed. Any lookup added after this
				// one keeps that order.
				this.OnPropertyChanging("msdyn_workordersubstatus_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>( "msdyn_workordersubstatus_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_workordersubstatus_ProcessSession");
			}
		}
	}
}
#pragma warning restore CS1591
