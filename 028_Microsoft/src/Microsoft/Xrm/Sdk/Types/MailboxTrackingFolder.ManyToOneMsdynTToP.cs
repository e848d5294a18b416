/*
 * Gives the MailboxTrackingFolder entity typed navigation properties for its many-to-one
 * relationships, each keyed by a relationship schema name string. Every getter reads the matching
 * entry from the entity's related-entity collection through GetRelatedEntity with a null role.
 * Every setter writes that entry through SetRelatedEntity, placed between an OnPropertyChanging
 * and an OnPropertyChanged call that carry the property's name. All properties with setters
 * declare regardingobjectid as their attribute, so they are alternative targets of one lookup; the
 * organization relationship maps to organizationid and has no setter. Each property touches only
 * its own relationship entry.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region MailboxTrackingFolder

	public partial class MailboxTrackingFolder : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, msdyn_taxcodedetail_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_taxcodedetail_MailboxTrackingFolders")]
		public msdyn_taxcodedetail msdyn_taxcodedetail_MailboxTrackingFolders
		{
			// Reads only what this instance already holds under the relationship name; no query
			// runs here, so the value appears only if it was loaded with the record or assigned
			// earlier.
			get
			{
				// The null second argument supplies no entity role; a role is only needed to tell
				// apart the two ends of a relationship from an entity to itself, and here the two
				// ends are different entity types.
				return GetRelatedEntity<msdyn_taxcodedetail>("msdyn_taxcodedetail_MailboxTrackingFolders", null);
			}
			// The write sits between the two notification calls, so a listener sees the changing
			// call while the old value is still stored and the changed call once the new one is in
			// place.
			set
			{
				// The string passed is the property's own name, so code that looks the property up
				// by this name after a notification finds this member.
				OnPropertyChanging("msdyn_taxcodedetail_MailboxTrackingFolders");
				// Only this relationship's entry is written; a regarding target set earlier
				// through another property, such as the time entry one, stays in the collection
				// next to it.
				SetRelatedEntity<msdyn_taxcodedetail>("msdyn_taxcodedetail_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_taxcodedetail_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_timeentry_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timeentry_MailboxTrackingFolders")]
		public msdyn_timeentry msdyn_timeentry_MailboxTrackingFolders
		{
			// The relationship string here must match the setter's string and the
			// RelationshipSchemaName attribute exactly, or a value assigned through this property
			// would be stored under one key and looked for under another.
			get
			{
				return GetRelatedEntity<msdyn_timeentry>("msdyn_timeentry_MailboxTrackingFolders", null);
			}
			// The setter follows the same three-step order as every other writable property in
			// this class, so any change to the notification pattern must be made in all of them
			// alike.
			set
			{
				OnPropertyChanging("msdyn_timeentry_MailboxTrackingFolders");
				// The generic type argument fixes the entity type kept for this relationship, and
				// it matches the property type returned by the getter.
				SetRelatedEntity<msdyn_timeentry>("msdyn_timeentry_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_timeentry_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_timegroup_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timegroup_MailboxTrackingFolders")]
		public msdyn_timegroup msdyn_timegroup_MailboxTrackingFolders
		{
			// Returns the time group entry from the instance's related-entity collection, looked
			// up by the exact schema name shown in the attribute.
			get
			{
				return GetRelatedEntity<msdyn_timegroup>("msdyn_timegroup_MailboxTrackingFolders", null);
			}
			set
			{
				// Called before the collection changes, so handlers of the changing notification
				// can still read the previous related entity through the getter.
				OnPropertyChanging("msdyn_timegroup_MailboxTrackingFolders");
				SetRelatedEntity<msdyn_timegroup>("msdyn_timegroup_MailboxTrackingFolders", null, value);
				// Called only after SetRelatedEntity returns; if that call throws, the changed
				// notification is skipped while the changing one has already gone out.
				OnPropertyChanged("msdyn_timegroup_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_timegroupdetail_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timegroupdetail_MailboxTrackingFolders")]
		public msdyn_timegroupdetail msdyn_timegroupdetail_MailboxTrackingFolders
		{
			get
			{
				// All the regarding properties share the regardingobjectid attribute, yet each
				// getter reads a separate collection entry, so reading one of them says nothing
				// about what the others hold.
				return GetRelatedEntity<msdyn_timegroupdetail>("msdyn_timegroupdetail_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timegroupdetail_MailboxTrackingFolders");
				// Writes under the time group detail relationship name; the regardingobjectid
				// column itself is not touched by this line.
				SetRelatedEntity<msdyn_timegroupdetail>("msdyn_timegroupdetail_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_timegroupdetail_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_timeoffcalendar_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timeoffcalendar_MailboxTrackingFolders")]
		public msdyn_timeoffcalendar msdyn_timeoffcalendar_MailboxTrackingFolders
		{
			get
			{
				// Same null role as the other getters; the time-off calendar relationship is found
				// by schema name alone.
				return GetRelatedEntity<msdyn_timeoffcalendar>("msdyn_timeoffcalendar_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timeoffcalendar_MailboxTrackingFolders");
				// Writes the value under this relationship name with no role, mirroring the
				// getter's lookup so the same entry is read back.
				SetRelatedEntity<msdyn_timeoffcalendar>("msdyn_timeoffcalendar_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_timeoffcalendar_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_timeoffrequest_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timeoffrequest_MailboxTrackingFolders")]
		public msdyn_timeoffrequest msdyn_timeoffrequest_MailboxTrackingFolders
		{
			get
			{
				// Reading returns whatever was last stored under this name on this instance,
				// whether it came from a retrieve or from the setter below.
				return GetRelatedEntity<msdyn_timeoffrequest>("msdyn_timeoffrequest_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_timeoffrequest_MailboxTrackingFolders");
				// Example: set the time-off request property to request R, then read the work
				// order property; the work order getter is unaffected because R is stored only
				// under the time-off request key.
				SetRelatedEntity<msdyn_timeoffrequest>("msdyn_timeoffrequest_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_timeoffrequest_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactioncategory_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactioncategory_MailboxTrackingFolders")]
		public msdyn_transactioncategory msdyn_transactioncategory_MailboxTrackingFolders
		{
			get
			{
				// Looks up the transaction category entry; the generic argument fixes the returned
				// type as msdyn_transactioncategory.
				return GetRelatedEntity<msdyn_transactioncategory>("msdyn_transactioncategory_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategory_MailboxTrackingFolders");
				// Both the notification calls and this write use the same literal, which keeps the
				// notified name and the stored relationship key in step.
				SetRelatedEntity<msdyn_transactioncategory>("msdyn_transactioncategory_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactioncategory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactioncategoryclassification_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactioncategoryclassification_MailboxTrackingFolders")]
		public msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_MailboxTrackingFolders
		{
			get
			{
				// This relationship name is among the longest in the file; when editing, keep the
				// string here identical to the attribute and setter strings.
				return GetRelatedEntity<msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategoryclassification_MailboxTrackingFolders");
				// Writes the classification entry only; other transaction category relationships
				// declared in this class keep their own separate entries.
				SetRelatedEntity<msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactioncategoryclassification_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders")]
		public msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders
		{
			get
			{
				// Reads the hierarchy element entry by its full schema name and no role.
				return GetRelatedEntity<msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders");
				// Stores the value under the hierarchy element relationship name so the getter
				// above retrieves it unchanged.
				SetRelatedEntity<msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactioncategoryhierarchyelement_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactioncategorypricelevel_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactioncategorypricelevel_MailboxTrackingFolders")]
		public msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_MailboxTrackingFolders
		{
			get
			{
				// Returns the price-level entry for the transaction category relationship, which
				// is a different key from the pricelevel relationship further down.
				return GetRelatedEntity<msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactioncategorypricelevel_MailboxTrackingFolders");
				// Keyed by the transaction category price level schema name, so it does not
				// overwrite the entry behind the PriceLevel-typed property.
				SetRelatedEntity<msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactioncategorypricelevel_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactionconnection_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactionconnection_MailboxTrackingFolders")]
		public msdyn_transactionconnection msdyn_transactionconnection_MailboxTrackingFolders
		{
			get
			{
				// Reads the transaction connection entry held on this instance under that exact
				// name.
				return GetRelatedEntity<msdyn_transactionconnection>("msdyn_transactionconnection_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactionconnection_MailboxTrackingFolders");
				// The changing and changed calls on either side carry this same name, so the
				// notified name matches the key written here.
				SetRelatedEntity<msdyn_transactionconnection>("msdyn_transactionconnection_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactionconnection_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactionorigin_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactionorigin_MailboxTrackingFolders")]
		public msdyn_transactionorigin msdyn_transactionorigin_MailboxTrackingFolders
		{
			get
			{
				// Transaction origin entry, read with a null role like every getter in this class.
				return GetRelatedEntity<msdyn_transactionorigin>("msdyn_transactionorigin_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactionorigin_MailboxTrackingFolders");
				// Writes the transaction origin entry; the shared regardingobjectid attribute does
				// not make this write clear the other regarding entries.
				SetRelatedEntity<msdyn_transactionorigin>("msdyn_transactionorigin_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactionorigin_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_transactiontype_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_transactiontype_MailboxTrackingFolders")]
		public msdyn_transactiontype msdyn_transactiontype_MailboxTrackingFolders
		{
			get
			{
				// Returns the transaction type entry by schema name; its type argument matches the
				// declared property type.
				return GetRelatedEntity<msdyn_transactiontype>("msdyn_transactiontype_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_transactiontype_MailboxTrackingFolders");
				// Stores the transaction type entry between the two notifications, following the
				// class-wide order.
				SetRelatedEntity<msdyn_transactiontype>("msdyn_transactiontype_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_transactiontype_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_uniquenumber_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_uniquenumber_MailboxTrackingFolders")]
		public msdyn_uniquenumber msdyn_uniquenumber_MailboxTrackingFolders
		{
			get
			{
				// Unique number entry, looked up by its schema name on this instance only.
				return GetRelatedEntity<msdyn_uniquenumber>("msdyn_uniquenumber_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_uniquenumber_MailboxTrackingFolders");
				// Writes under the unique number relationship key, separate from every other key
				// in this class.
				SetRelatedEntity<msdyn_uniquenumber>("msdyn_uniquenumber_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_uniquenumber_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_userworkhistory_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_userworkhistory_MailboxTrackingFolders")]
		public msdyn_userworkhistory msdyn_userworkhistory_MailboxTrackingFolders
		{
			get
			{
				// Reads the user work history entry; the result reflects only what this instance
				// holds under that name.
				return GetRelatedEntity<msdyn_userworkhistory>("msdyn_userworkhistory_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_userworkhistory_MailboxTrackingFolders");
				// The key written here is the same string the getter uses, so the assigned value
				// is read back through this property.
				SetRelatedEntity<msdyn_userworkhistory>("msdyn_userworkhistory_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_userworkhistory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_wallsavedquery_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_wallsavedquery_MailboxTrackingFolders")]
		public msdyn_wallsavedquery msdyn_wallsavedquery_MailboxTrackingFolders
		{
			get
			{
				// Saved query entry; the similarly named user settings relationship below has its
				// own key, so the two are never confused.
				return GetRelatedEntity<msdyn_wallsavedquery>("msdyn_wallsavedquery_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_wallsavedquery_MailboxTrackingFolders");
				// Writes only the wall saved query key, leaving the user settings entry as it was.
				SetRelatedEntity<msdyn_wallsavedquery>("msdyn_wallsavedquery_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_wallsavedquery_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_wallsavedqueryusersettings_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_wallsavedqueryusersettings_MailboxTrackingFolders")]
		public msdyn_wallsavedqueryusersettings msdyn_wallsavedqueryusersettings_MailboxTrackingFolders
		{
			get
			{
				// Reads the wall saved query user settings entry under its exact, longer schema
				// name.
				return GetRelatedEntity<msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_wallsavedqueryusersettings_MailboxTrackingFolders");
				// Stores under the user settings relationship name, distinct from the saved query
				// key above.
				SetRelatedEntity<msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_wallsavedqueryusersettings_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_warehouse_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_warehouse_MailboxTrackingFolders")]
		public msdyn_warehouse msdyn_warehouse_MailboxTrackingFolders
		{
			get
			{
				// Warehouse entry, read by relationship name with no role.
				return GetRelatedEntity<msdyn_warehouse>("msdyn_warehouse_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_warehouse_MailboxTrackingFolders");
				// Writes the warehouse entry between the changing and changed calls, keeping the
				// shared notification order.
				SetRelatedEntity<msdyn_warehouse>("msdyn_warehouse_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_warehouse_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workhourtemplate_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workhourtemplate_MailboxTrackingFolders")]
		public msdyn_workhourtemplate msdyn_workhourtemplate_MailboxTrackingFolders
		{
			get
			{
				// Reads the work hour template entry held on this instance.
				return GetRelatedEntity<msdyn_workhourtemplate>("msdyn_workhourtemplate_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workhourtemplate_MailboxTrackingFolders");
				// Stores the template entry under its own key; the regardingobjectid column is not
				// assigned here.
				SetRelatedEntity<msdyn_workhourtemplate>("msdyn_workhourtemplate_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workhourtemplate_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorder_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorder_MailboxTrackingFolders")]
		public msdyn_workorder msdyn_workorder_MailboxTrackingFolders
		{
			get
			{
				// Returns the work order entry; the work order child relationships below are
				// separate keys and are not reached through this one.
				return GetRelatedEntity<msdyn_workorder>("msdyn_workorder_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorder_MailboxTrackingFolders");
				// Example: with the work order entry set to W and the work order product entry set
				// to P, this write replaces only W; P stays stored.
				SetRelatedEntity<msdyn_workorder>("msdyn_workorder_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorder_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workordercharacteristic_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workordercharacteristic_MailboxTrackingFolders")]
		public msdyn_workordercharacteristic msdyn_workordercharacteristic_MailboxTrackingFolders
		{
			get
			{
				// Reads the work order characteristic entry by its exact schema name.
				return GetRelatedEntity<msdyn_workordercharacteristic>("msdyn_workordercharacteristic_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workordercharacteristic_MailboxTrackingFolders");
				// Writes the characteristic entry only, between the two notification calls.
				SetRelatedEntity<msdyn_workordercharacteristic>("msdyn_workordercharacteristic_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workordercharacteristic_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders")]
		public msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders
		{
			get
			{
				// Reads the details generation queue entry; keep this long literal identical in
				// the attribute, getter and setter.
				return GetRelatedEntity<msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders");
				// Stores the queue entry under its full schema name, matching the getter's lookup.
				SetRelatedEntity<msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorderdetailsgenerationqueue_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorderincident_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderincident_MailboxTrackingFolders")]
		public msdyn_workorderincident msdyn_workorderincident_MailboxTrackingFolders
		{
			get
			{
				// Work order incident entry, read with a null role.
				return GetRelatedEntity<msdyn_workorderincident>("msdyn_workorderincident_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorderincident_MailboxTrackingFolders");
				// Writes the incident entry; the parent work order entry is left untouched.
				SetRelatedEntity<msdyn_workorderincident>("msdyn_workorderincident_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorderincident_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorderproduct_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderproduct_MailboxTrackingFolders")]
		public msdyn_workorderproduct msdyn_workorderproduct_MailboxTrackingFolders
		{
			get
			{
				// Reads the work order product entry, a different key from the plain product
				// relationship further down.
				return GetRelatedEntity<msdyn_workorderproduct>("msdyn_workorderproduct_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorderproduct_MailboxTrackingFolders");
				// Writes under the work order product name, so the Product-typed property's entry
				// is not affected.
				SetRelatedEntity<msdyn_workorderproduct>("msdyn_workorderproduct_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorderproduct_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorderresourcerestriction_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderresourcerestriction_MailboxTrackingFolders")]
		public msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_MailboxTrackingFolders
		{
			get
			{
				// Reads the resource restriction entry by its schema name.
				return GetRelatedEntity<msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorderresourcerestriction_MailboxTrackingFolders");
				// Stores the restriction entry, following the same order of notification, write
				// and notification.
				SetRelatedEntity<msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorderresourcerestriction_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorderservice_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderservice_MailboxTrackingFolders")]
		public msdyn_workorderservice msdyn_workorderservice_MailboxTrackingFolders
		{
			get
			{
				// Reads the work order service entry; the service task relationship below has its
				// own key.
				return GetRelatedEntity<msdyn_workorderservice>("msdyn_workorderservice_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorderservice_MailboxTrackingFolders");
				// Writes only the work order service key.
				SetRelatedEntity<msdyn_workorderservice>("msdyn_workorderservice_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorderservice_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workorderservicetask_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderservicetask_MailboxTrackingFolders")]
		public msdyn_workorderservicetask msdyn_workorderservicetask_MailboxTrackingFolders
		{
			get
			{
				// Service task entry, looked up by its full schema name.
				return GetRelatedEntity<msdyn_workorderservicetask>("msdyn_workorderservicetask_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workorderservicetask_MailboxTrackingFolders");
				// Writes the service task entry without touching the work order service entry
				// above.
				SetRelatedEntity<msdyn_workorderservicetask>("msdyn_workorderservicetask_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workorderservicetask_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workordersubstatus_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workordersubstatus_MailboxTrackingFolders")]
		public msdyn_workordersubstatus msdyn_workordersubstatus_MailboxTrackingFolders
		{
			get
			{
				// Reads the work order substatus entry held on this instance.
				return GetRelatedEntity<msdyn_workordersubstatus>("msdyn_workordersubstatus_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workordersubstatus_MailboxTrackingFolders");
				// Stores the substatus entry between the two notifications.
				SetRelatedEntity<msdyn_workordersubstatus>("msdyn_workordersubstatus_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workordersubstatus_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, msdyn_workordertype_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workordertype_MailboxTrackingFolders")]
		public msdyn_workordertype msdyn_workordertype_MailboxTrackingFolders
		{
			get
			{
				// Reads the work order type entry by schema name and no role.
				return GetRelatedEntity<msdyn_workordertype>("msdyn_workordertype_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("msdyn_workordertype_MailboxTrackingFolders");
				// Writes the work order type entry; the literal must stay equal to the attribute's
				// schema name.
				SetRelatedEntity<msdyn_workordertype>("msdyn_workordertype_MailboxTrackingFolders", null, value);
				OnPropertyChanged("msdyn_workordertype_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, Opportunity_MailboxTrackingFolder
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Opportunity_MailboxTrackingFolder")]
		public Opportunity Opportunity_MailboxTrackingFolder
		{
			get
			{
				// This relationship name is capitalised and singular, unlike most others here; the
				// getter, setter and attribute must all keep this exact spelling.
				return GetRelatedEntity<Opportunity>("Opportunity_MailboxTrackingFolder", null);
			}
			set
			{
				OnPropertyChanging("Opportunity_MailboxTrackingFolder");
				// Writes the opportunity entry under the capitalised key, which is a different
				// string from the lowercase opportunity-prefixed relationships below.
				SetRelatedEntity<Opportunity>("Opportunity_MailboxTrackingFolder", null, value);
				OnPropertyChanged("Opportunity_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, opportunityclose_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("opportunityclose_MailboxTrackingFolders")]
		public OpportunityClose opportunityclose_MailboxTrackingFolders
		{
			get
			{
				// Reads the opportunity close entry, stored separately from the opportunity entry
				// above.
				return GetRelatedEntity<OpportunityClose>("opportunityclose_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("opportunityclose_MailboxTrackingFolders");
				// Stores the close entry under its lowercase schema name.
				SetRelatedEntity<OpportunityClose>("opportunityclose_MailboxTrackingFolders", null, value);
				OnPropertyChanged("opportunityclose_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, opportunitycompetitors_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("opportunitycompetitors_MailboxTrackingFolders")]
		public OpportunityCompetitors opportunitycompetitors_MailboxTrackingFolders
		{
			get
			{
				// Reads the opportunity competitors entry by its schema name.
				return GetRelatedEntity<OpportunityCompetitors>("opportunitycompetitors_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("opportunitycompetitors_MailboxTrackingFolders");
				// Writes the competitors entry only; the opportunity entry keeps whatever it held.
				SetRelatedEntity<OpportunityCompetitors>("opportunitycompetitors_MailboxTrackingFolders", null, value);
				OnPropertyChanged("opportunitycompetitors_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, opportunityproduct_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("opportunityproduct_MailboxTrackingFolders")]
		public OpportunityProduct opportunityproduct_MailboxTrackingFolders
		{
			get
			{
				// Reads the opportunity product entry, distinct from both the product and the work
				// order product keys.
				return GetRelatedEntity<OpportunityProduct>("opportunityproduct_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("opportunityproduct_MailboxTrackingFolders");
				// Stores the opportunity product entry between the changing and changed calls.
				SetRelatedEntity<OpportunityProduct>("opportunityproduct_MailboxTrackingFolders", null, value);
				OnPropertyChanged("opportunityproduct_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, opportunitysalesprocess_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("opportunitysalesprocess_MailboxTrackingFolders")]
		public OpportunitySalesProcess opportunitysalesprocess_MailboxTrackingFolders
		{
			get
			{
				// Reads the sales process entry held under its schema name.
				return GetRelatedEntity<OpportunitySalesProcess>("opportunitysalesprocess_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("opportunitysalesprocess_MailboxTrackingFolders");
				// Writes the sales process entry with the same role-less key as the getter.
				SetRelatedEntity<OpportunitySalesProcess>("opportunitysalesprocess_MailboxTrackingFolders", null, value);
				OnPropertyChanged("opportunitysalesprocess_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, orderclose_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("orderclose_MailboxTrackingFolders")]
		public OrderClose orderclose_MailboxTrackingFolders
		{
			get
			{
				// Reads the order close entry by relationship name.
				return GetRelatedEntity<OrderClose>("orderclose_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("orderclose_MailboxTrackingFolders");
				// Writes the order close entry only.
				SetRelatedEntity<OrderClose>("orderclose_MailboxTrackingFolders", null, value);
				OnPropertyChanged("orderclose_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Organization_MailboxTrackingFolder
		/// </summary>
		[AttributeLogicalName("organizationid"), RelationshipSchemaName("Organization_MailboxTrackingFolder")]
		public Organization Organization_MailboxTrackingFolder
		{
			// This is the only property here with no setter, and its attribute is organizationid
			// rather than regardingobjectid; this entry reaches the instance only by some route
			// other than this class, such as a retrieve or a direct write to the collection.
			get
			{
				// Uses the same role-less lookup as the regarding getters, so it returns a value
				// only when the organization entry is present on this instance.
				return GetRelatedEntity<Organization>("Organization_MailboxTrackingFolder", null);
			}
		}
		
		/// <summary>
		/// N:1, phonetocaseprocess_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("phonetocaseprocess_MailboxTrackingFolders")]
		public PhoneToCaseProcess phonetocaseprocess_MailboxTrackingFolders
		{
			get
			{
				// Reads the phone-to-case process entry under its schema name.
				return GetRelatedEntity<PhoneToCaseProcess>("phonetocaseprocess_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("phonetocaseprocess_MailboxTrackingFolders");
				// Stores the process entry between the two notifications, like the other writable
				// properties.
				SetRelatedEntity<PhoneToCaseProcess>("phonetocaseprocess_MailboxTrackingFolders", null, value);
				OnPropertyChanged("phonetocaseprocess_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, pricelevel_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("pricelevel_MailboxTrackingFolders")]
		public PriceLevel pricelevel_MailboxTrackingFolders
		{
			get
			{
				// Reads the pricelevel entry, separate from the transaction category price level
				// relationship above.
				return GetRelatedEntity<PriceLevel>("pricelevel_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("pricelevel_MailboxTrackingFolders");
				// Writes under the pricelevel key, leaving the transaction category price level
				// entry unchanged.
				SetRelatedEntity<PriceLevel>("pricelevel_MailboxTrackingFolders", null, value);
				OnPropertyChanged("pricelevel_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, product_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("product_MailboxTrackingFolders")]
		public Product product_MailboxTrackingFolders
		{
			get
			{
				// Reads the product entry; the product association relationship below uses a
				// different key.
				return GetRelatedEntity<Product>("product_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("product_MailboxTrackingFolders");
				// Stores the product entry only, keyed by its lowercase schema name.
				SetRelatedEntity<Product>("product_MailboxTrackingFolders", null, value);
				OnPropertyChanged("product_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, productassociation_MailboxTrackingFolders
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("productassociation_MailboxTrackingFolders")]
		public ProductAssociation productassociation_MailboxTrackingFolders
		{
			get
			{
				// Reads the product association entry held on this instance.
				return GetRelatedEntity<ProductAssociation>("productassociation_MailboxTrackingFolders", null);
			}
			set
			{
				OnPropertyChanging("productassociation_MailboxTrackingFolders");
				// Writes the product association entry, the last regarding target in this class,
				// following the same order of notification, write and notification.
				SetRelatedEntity<ProductAssociation>("productassociation_MailboxTrackingFolders", null, value);
				OnPropertyChanged("productassociation_MailboxTrackingFolders");
			}
		}
		
	}

	#endregion

	#endregion

}
