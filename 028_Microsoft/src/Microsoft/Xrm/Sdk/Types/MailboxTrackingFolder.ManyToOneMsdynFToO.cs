/*
 * Exposes a mailbox tracking folder record's many-to-one links to a range of msdyn record types as
 * typed properties. Every property maps onto the same regardingobjectid lookup attribute and is
 * told apart only by its relationship schema name. Each getter reads the related record held on
 * the entity under a key made from that name and a null role. Each setter raises a
 * property-changing notification, stores the value under the same key, then raises
 * property-changed. Within a property the getter, the setter and both notifications use one
 * identical string, which also equals the property name.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'mailboxtrackingfolder'.
	/// </summary>
	public partial class MailboxTrackingFolder : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, 'msdyn_fieldservicesystemjob_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_fieldservicesystemjob_MailboxTrackingFolders")]
		public msdyn_fieldservicesystemjob msdyn_fieldservicesystemjob_MailboxTrackingFolders
		{
			// The getter raises no change notification, so bindings and listeners can read it as
			// often as they like without setting off events.
			get
			{
				return this.GetRelatedEntity<msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesystemjob_MailboxTrackingFolders");
				// Stores the value under the key built from this schema name and a null role. The
				// getter above reads that same key, so the next get of
				// msdyn_fieldservicesystemjob_MailboxTrackingFolders returns the record stored
				// here.
				this.SetRelatedEntity<msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesystemjob_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_findworkevent_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_findworkevent_MailboxTrackingFolders")]
		public msdyn_findworkevent msdyn_findworkevent_MailboxTrackingFolders
		{
			get
			{
				// The generic argument msdyn_findworkevent only fixes the type handed back. The
				// schema name string, not the type, selects which stored related record is read.
				return this.GetRelatedEntity<msdyn_findworkevent>("msdyn_findworkevent_MailboxTrackingFolders", null);
			}
			set
			{
				// Raised before the store, so a PropertyChanging listener can still read the old
				// msdyn_findworkevent through the getter. Moving this below SetRelatedEntity would
				// show listeners the new value instead.
				this.OnPropertyChanging("msdyn_findworkevent_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_findworkevent>("msdyn_findworkevent_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_findworkevent_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_incidenttype_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_incidenttype_MailboxTrackingFolders")]
		public msdyn_incidenttype msdyn_incidenttype_MailboxTrackingFolders
		{
			get
			{
				// The null second argument is the entity role. It matters only for a relationship
				// from an entity to itself, where it tells the two sides apart; here the two ends
				// are different entity types.
				return this.GetRelatedEntity<msdyn_incidenttype>("msdyn_incidenttype_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttype_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_incidenttype>("msdyn_incidenttype_MailboxTrackingFolders", null, value);
				// Raised only after SetRelatedEntity returns, so a handler that reads the property
				// sees the new msdyn_incidenttype. If the store throws, this line is skipped and
				// listeners get a Changing notification with no matching Changed.
				this.OnPropertyChanged("msdyn_incidenttype_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_incidenttypecharacteristic_MailboxTrackingFolders")]
		public msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_MailboxTrackingFolders
		{
			get
			{
				// Shares the regardingobjectid attribute with every sibling property, but its
				// value is kept under its own relationship key. It therefore never returns a
				// record that was assigned through msdyn_incidenttype_MailboxTrackingFolders or
				// any other sibling.
				return this.GetRelatedEntity<msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_MailboxTrackingFolders", null);
			}
			// There is no comparison with the current value. Assigning the same
			// msdyn_incidenttypecharacteristic again still raises both notifications and stores it
			// again.
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_incidenttypeproduct_MailboxTrackingFolders")]
		public msdyn_incidenttypeproduct msdyn_incidenttypeproduct_MailboxTrackingFolders
		{
			get
			{
				// This string literal must stay identical to the one in the setter below. If they
				// differed, values assigned through the setter would be stored under a key this
				// getter never reads.
				return this.GetRelatedEntity<msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_MailboxTrackingFolders");
				// Takes the same schema name and null role as the getter, plus the value. Changing
				// either of the first two arguments here alone would break the round trip from set
				// to get for msdyn_incidenttypeproduct.
				this.SetRelatedEntity<msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_incidenttypeservice_MailboxTrackingFolders")]
		public msdyn_incidenttypeservice msdyn_incidenttypeservice_MailboxTrackingFolders
		{
			get
			{
				// The attribute on this property names regardingobjectid, as on its siblings, so
				// the N:1 link sits on that one lookup column. The schema name picks which target
				// type, msdyn_incidenttypeservice, this property handles.
				return this.GetRelatedEntity<msdyn_incidenttypeservice>("msdyn_incidenttypeservice_MailboxTrackingFolders", null);
			}
			set
			{
				// Passes the property's own name, which matches the relationship schema name. A
				// listener that filters PropertyChanging by property name therefore gets the right
				// event for this property.
				this.OnPropertyChanging("msdyn_incidenttypeservice_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_incidenttypeservice>("msdyn_incidenttypeservice_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_incidenttypeservicetask_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_incidenttypeservicetask_MailboxTrackingFolders")]
		public msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_MailboxTrackingFolders
		{
			get
			{
				// For example, once a record is assigned through
				// msdyn_incidenttypeservicetask_MailboxTrackingFolders, this call looks up the key
				// built from that name and a null role. It returns the record stored there, typed
				// as msdyn_incidenttypeservicetask.
				return this.GetRelatedEntity<msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservicetask_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_MailboxTrackingFolders", null, value);
				// The closing event of the pair for this property. Since the class declares
				// INotifyPropertyChanged, these setters are what deliver that event to
				// subscribers.
				this.OnPropertyChanged("msdyn_incidenttypeservicetask_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_integrationjob_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_integrationjob_MailboxTrackingFolders")]
		public msdyn_integrationjob msdyn_integrationjob_MailboxTrackingFolders
		{
			// The N:1 marking means one msdyn_integrationjob at most sits on the other end. That
			// is why the property is a single record read with GetRelatedEntity rather than a
			// collection.
			get
			{
				return this.GetRelatedEntity<msdyn_integrationjob>("msdyn_integrationjob_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_integrationjob_MailboxTrackingFolders");
				// The setter writes no attribute directly. It only stores the related entry, while
				// the regardingobjectid mapping comes from the attribute declared on the property.
				this.SetRelatedEntity<msdyn_integrationjob>("msdyn_integrationjob_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_integrationjob_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_integrationjobdetail_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_integrationjobdetail_MailboxTrackingFolders")]
		public msdyn_integrationjobdetail msdyn_integrationjobdetail_MailboxTrackingFolders
		{
			get
			{
				// The RelationshipSchemaName attribute on this property and the string passed here
				// must change together. Both name the same relationship, and tooling that reads
				// the attribute would otherwise disagree with what the getter actually reads.
				return this.GetRelatedEntity<msdyn_integrationjobdetail>("msdyn_integrationjobdetail_MailboxTrackingFolders", null);
			}
			set
			{
				// Each of the four strings in this property, the attribute, getter, store and both
				// notifications, names msdyn_integrationjobdetail_MailboxTrackingFolders. When
				// copying this block for a new relationship, replace every one and the generic
				// type too.
				this.OnPropertyChanging("msdyn_integrationjobdetail_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_integrationjobdetail>("msdyn_integrationjobdetail_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_integrationjobdetail_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_inventoryadjustment_MailboxTrackingFolders")]
		public msdyn_inventoryadjustment msdyn_inventoryadjustment_MailboxTrackingFolders
		{
			get
			{
				// Reads only what is held on this entity object under the relationship key. The
				// getter itself makes no other call.
				return this.GetRelatedEntity<msdyn_inventoryadjustment>("msdyn_inventoryadjustment_MailboxTrackingFolders", null);
			}
			set
			{
				// Changing comes first in every setter here. Listeners such as change trackers
				// rely on seeing the notification while the previous msdyn_inventoryadjustment is
				// still in place.
				this.OnPropertyChanging("msdyn_inventoryadjustment_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_inventoryadjustment>("msdyn_inventoryadjustment_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_inventoryadjustmentproduct_MailboxTrackingFolders")]
		public msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_MailboxTrackingFolders
		{
			get
			{
				// Two properties with the same type but different schema names would still read
				// separate entries. The key is built from the name, not from
				// msdyn_inventoryadjustmentproduct.
				return this.GetRelatedEntity<msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_MailboxTrackingFolders");
				// Any exception from this store propagates out of the setter, and the Changed
				// notification after it is not raised for this assignment.
				this.SetRelatedEntity<msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_inventoryjournal_MailboxTrackingFolders")]
		public msdyn_inventoryjournal msdyn_inventoryjournal_MailboxTrackingFolders
		{
			get
			{
				// Same lookup pattern as every sibling: the schema name literal plus a null role
				// form the key, and the generic argument types the result as
				// msdyn_inventoryjournal.
				return this.GetRelatedEntity<msdyn_inventoryjournal>("msdyn_inventoryjournal_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_inventoryjournal>("msdyn_inventoryjournal_MailboxTrackingFolders", null, value);
				// The name passed here equals the property name exactly, so data binding that
				// refreshes by property name picks up the new msdyn_inventoryjournal value.
				this.OnPropertyChanged("msdyn_inventoryjournal_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_inventorytransfer_MailboxTrackingFolders")]
		public msdyn_inventorytransfer msdyn_inventorytransfer_MailboxTrackingFolders
		{
			get
			{
				// Keep the literal in step with the one used in the setter below. The getter and
				// setter share no constant, so only the matching text ties them together.
				return this.GetRelatedEntity<msdyn_inventorytransfer>("msdyn_inventorytransfer_MailboxTrackingFolders", null);
			}
			set
			{
				// The argument is the property name rather than the target type name. Listeners
				// keyed on msdyn_inventorytransfer_MailboxTrackingFolders are notified, not
				// listeners keyed on the type.
				this.OnPropertyChanging("msdyn_inventorytransfer_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_inventorytransfer>("msdyn_inventorytransfer_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_invoicefrequency_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_invoicefrequency_MailboxTrackingFolders")]
		public msdyn_invoicefrequency msdyn_invoicefrequency_MailboxTrackingFolders
		{
			get
			{
				// The role stays null here, as in every property of this class, because none of
				// these relationships points from a mailbox tracking folder back to another
				// mailbox tracking folder.
				return this.GetRelatedEntity<msdyn_invoicefrequency>("msdyn_invoicefrequency_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicefrequency_MailboxTrackingFolders");
				// The value assigned by the caller goes straight into the store with no checks.
				// Whatever msdyn_invoicefrequency instance is given is what the getter will hand
				// back.
				this.SetRelatedEntity<msdyn_invoicefrequency>("msdyn_invoicefrequency_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_invoicefrequency_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_invoicefrequencydetail_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_invoicefrequencydetail_MailboxTrackingFolders")]
		public msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_MailboxTrackingFolders
		{
			get
			{
				// A read after a write yields the record stored for
				// msdyn_invoicefrequencydetail_MailboxTrackingFolders. Reads of other properties
				// in this class do not see it.
				return this.GetRelatedEntity<msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicefrequencydetail_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_MailboxTrackingFolders", null, value);
				// Both notifications sit around the store, so a listener sees a complete Changing
				// then Changed pair for each successful assignment of
				// msdyn_invoicefrequencydetail.
				this.OnPropertyChanged("msdyn_invoicefrequencydetail_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_invoicelinetransaction_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_invoicelinetransaction_MailboxTrackingFolders")]
		public msdyn_invoicelinetransaction msdyn_invoicelinetransaction_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_MailboxTrackingFolders", null);
			}
			// Setting this property does not clear the entries held by sibling properties, even
			// though all of them map to regardingobjectid. Each keeps its own related entry.
			set
			{
				this.OnPropertyChanging("msdyn_invoicelinetransaction_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_invoicelinetransaction_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_iotalert_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_iotalert_MailboxTrackingFolders")]
		public msdyn_iotalert msdyn_iotalert_MailboxTrackingFolders
		{
			get
			{
				// Typed access to the msdyn_iotalert on the many-to-one side. The generic call
				// casts nothing by hand; the type comes from the type argument.
				return this.GetRelatedEntity<msdyn_iotalert>("msdyn_iotalert_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotalert_MailboxTrackingFolders");
				// The schema name here must match the one in the getter and in the attribute on
				// the property, otherwise a set msdyn_iotalert would not be read back.
				this.SetRelatedEntity<msdyn_iotalert>("msdyn_iotalert_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_iotalert_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_iotdevice_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_iotdevice_MailboxTrackingFolders")]
		public msdyn_iotdevice msdyn_iotdevice_MailboxTrackingFolders
		{
			get
			{
				// Returns the entry for msdyn_iotdevice_MailboxTrackingFolders only. A device
				// assigned through msdyn_iotdevicecategory_MailboxTrackingFolders just below lives
				// under a different key.
				return this.GetRelatedEntity<msdyn_iotdevice>("msdyn_iotdevice_MailboxTrackingFolders", null);
			}
			set
			{
				// Raised even when the new msdyn_iotdevice is the same as the old one, because no
				// equality check runs before it.
				this.OnPropertyChanging("msdyn_iotdevice_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_iotdevice>("msdyn_iotdevice_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_iotdevice_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_iotdevicecategory_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_iotdevicecategory_MailboxTrackingFolders")]
		public msdyn_iotdevicecategory msdyn_iotdevicecategory_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_iotdevicecategory>("msdyn_iotdevicecategory_MailboxTrackingFolders", null);
			}
			set
			{
				// As with each sibling, the notification name and the relationship name are the
				// same string. Renaming the property without changing this literal would send
				// events under the old name.
				this.OnPropertyChanging("msdyn_iotdevicecategory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_iotdevicecategory>("msdyn_iotdevicecategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_iotdevicecategory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_iotdevicecommand_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_iotdevicecommand_MailboxTrackingFolders")]
		public msdyn_iotdevicecommand msdyn_iotdevicecommand_MailboxTrackingFolders
		{
			get
			{
				// The null passed with the name must match the null in the setter. A role supplied
				// on one side only would produce two different keys for msdyn_iotdevicecommand.
				return this.GetRelatedEntity<msdyn_iotdevicecommand>("msdyn_iotdevicecommand_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdevicecommand_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_iotdevicecommand>("msdyn_iotdevicecommand_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_iotdevicecommand_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders")]
		public msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders", null);
			}
			set
			{
				// Runs before the store so the current msdyn_iotdeviceregistrationhistory is still
				// observable to PropertyChanging handlers.
				this.OnPropertyChanging("msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_iotdeviceregistrationhistory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_journal_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_journal_MailboxTrackingFolders")]
		public msdyn_journal msdyn_journal_MailboxTrackingFolders
		{
			get
			{
				// Reads the related msdyn_journal. The journal line property just below uses a
				// separate key, so the two never share a value.
				return this.GetRelatedEntity<msdyn_journal>("msdyn_journal_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_journal_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_journal>("msdyn_journal_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_journal_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_journalline_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_journalline_MailboxTrackingFolders")]
		public msdyn_journalline msdyn_journalline_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_journalline>("msdyn_journalline_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_journalline_MailboxTrackingFolders");
				// Assignment follows the fixed sequence used across this class: notify changing,
				// store under the schema name with a null role, notify changed.
				this.SetRelatedEntity<msdyn_journalline>("msdyn_journalline_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_journalline_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_mlresultcache_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_mlresultcache_MailboxTrackingFolders")]
		public msdyn_mlresultcache msdyn_mlresultcache_MailboxTrackingFolders
		{
			get
			{
				// Returns the msdyn_mlresultcache stored under this relationship's key, typed by
				// the generic argument.
				return this.GetRelatedEntity<msdyn_mlresultcache>("msdyn_mlresultcache_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_mlresultcache_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_mlresultcache>("msdyn_mlresultcache_MailboxTrackingFolders", null, value);
				// Without this call, listeners bound through INotifyPropertyChanged would not
				// learn that msdyn_mlresultcache_MailboxTrackingFolders now holds a new record.
				this.OnPropertyChanged("msdyn_mlresultcache_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_opportunitylineresourcecategory_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_opportunitylineresourcecategory_MailboxTrackingFolders")]
		public msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_MailboxTrackingFolders
		{
			get
			{
				// The long type name msdyn_opportunitylineresourcecategory appears both as the
				// generic argument and as the property type; the two must stay the same type.
				return this.GetRelatedEntity<msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylineresourcecategory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_opportunitylineresourcecategory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransaction_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_opportunitylinetransaction_MailboxTrackingFolders")]
		public msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransaction_MailboxTrackingFolders");
				// Stores under msdyn_opportunitylinetransaction_MailboxTrackingFolders. This
				// differs from the category and classificatio relationships that follow, so each
				// keeps its own entry.
				this.SetRelatedEntity<msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransaction_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders")]
		public msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders
		{
			get
			{
				// One of three opportunity line transaction relationships in a row. Only the exact
				// schema name literal decides which entry is read.
				return this.GetRelatedEntity<msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransactioncategory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders")]
		public msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders
		{
			get
			{
				// The schema name and type use the spelling
				// msdyn_opportunitylinetransactionclassificatio as declared. Keep that spelling in
				// every string of this block so the key lines up.
				return this.GetRelatedEntity<msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransactionclassificatio_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_opportunitypricelist_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_opportunitypricelist_MailboxTrackingFolders")]
		public msdyn_opportunitypricelist msdyn_opportunitypricelist_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_opportunitypricelist>("msdyn_opportunitypricelist_MailboxTrackingFolders", null);
			}
			set
			{
				// Changing is raised here so handlers can record the previous
				// msdyn_opportunitypricelist before it is replaced.
				this.OnPropertyChanging("msdyn_opportunitypricelist_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_opportunitypricelist>("msdyn_opportunitypricelist_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_opportunitypricelist_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderinvoicingdate_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderinvoicingdate_MailboxTrackingFolders")]
		public msdyn_orderinvoicingdate msdyn_orderinvoicingdate_MailboxTrackingFolders
		{
			get
			{
				// Reads the msdyn_orderinvoicingdate entry. The other order invoicing properties
				// below each read their own key.
				return this.GetRelatedEntity<msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingdate_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingdate_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderinvoicingproduct_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderinvoicingproduct_MailboxTrackingFolders")]
		public msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingproduct_MailboxTrackingFolders");
				// If this store fails, the setter exits before raising Changed for
				// msdyn_orderinvoicingproduct_MailboxTrackingFolders.
				this.SetRelatedEntity<msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingproduct_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderinvoicingsetup_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderinvoicingsetup_MailboxTrackingFolders")]
		public msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_MailboxTrackingFolders
		{
			get
			{
				// Returns the msdyn_orderinvoicingsetup entry. The similarly named setupdate
				// property below uses a different schema name, so the two values never cross.
				return this.GetRelatedEntity<msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingsetup_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingsetup_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderinvoicingsetupdate_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderinvoicingsetupdate_MailboxTrackingFolders")]
		public msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingsetupdate_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_MailboxTrackingFolders", null, value);
				// Completes the notify, store, notify sequence for msdyn_orderinvoicingsetupdate.
				// Subscribers see the new value when they read the property in their handler.
				this.OnPropertyChanged("msdyn_orderinvoicingsetupdate_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderlineresourcecategory_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderlineresourcecategory_MailboxTrackingFolders")]
		public msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_MailboxTrackingFolders
		{
			get
			{
				// Typed read of the msdyn_orderlineresourcecategory entry held on this entity
				// under its relationship key with a null role.
				return this.GetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlineresourcecategory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_orderlineresourcecategory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderlinetransaction_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderlinetransaction_MailboxTrackingFolders")]
		public msdyn_orderlinetransaction msdyn_orderlinetransaction_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlinetransaction_MailboxTrackingFolders");
				// Stores the msdyn_orderlinetransaction under the same name and null role that the
				// getter above reads back.
				this.SetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransaction_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderlinetransactioncategory_MailboxTrackingFolders'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid"), Microsoft.Xrm.Sdk.RelationshipSchemaName("msdyn_orderlinetransactioncategory_MailboxTrackingFolders")]
		public msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlinetransactioncategory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_MailboxTrackingFolders", null, value);
				// The last relationship in this class. Like the others it raises Changed only
				// after the msdyn_orderlinetransactioncategory has been stored successfully.
				this.OnPropertyChanged("msdyn_orderlinetransactioncategory_MailboxTrackingFolders");
			}
		}
	}
}
