/*
 * Exposes read-only navigation properties on a duplicate-detection record entity, each returning
 * one record from a detected pair as a typed entity. The properties come in pairs per target type.
 * The ...DuplicateBaseRecord form is tagged with the baserecordid lookup column, and the
 * ...DuplicateMatchingRecord form is tagged with duplicaterecordid. Each getter passes its
 * relationship schema name to the inherited Entity.GetRelatedEntity. That method reads the
 * RelatedEntities collection already held by this object, not the service. A caller must therefore
 * attach or load the relationship before reading, or the getter returns null. This part keeps no
 * state of its own beyond what the base Entity stores.
 */
using System.ComponentModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'DuplicateRecord'.<br />
	/// Stores information about a record that might be duplicate to another record.
	/// </summary>
	public partial class DuplicateRecord : Entity, INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, 'msdyn_incidenttype_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_incidenttype_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_DuplicateBaseRecord
		{
			// Returns the incident type on the baserecordid side of the pair. The sibling below
			// reads the duplicaterecordid side under a different relationship name, so the two
			// never return each other's record.
			get
			{
				// The string must equal the RelationshipSchemaName on the property, because
				// GetRelatedEntity keys its RelatedEntities lookup by this name. A mismatch
				// produces null rather than an error. Passing null as the role leaves the name as
				// the whole key.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttype_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_incidenttype_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_DuplicateMatchingRecord
		{
			// Same target type as the property above, but tagged with duplicaterecordid. It yields
			// the record that lookup refers to, not the one behind baserecordid.
			get
			{
				// Worked case: if only msdyn_incidenttype_DuplicateBaseRecord was attached to this
				// object, this call finds no entry under its own name. It returns null while the
				// base property returns the record.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_incidenttypecharacteristic_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_DuplicateBaseRecord
		{
			// Every ...DuplicateBaseRecord property here is tagged with baserecordid, so several
			// properties describe the same column. Which one returns a value depends only on which
			// relationship was attached.
			get
			{
				// The generic argument fixes the returned type, so the caller gets an
				// msdyn_incidenttypecharacteristic with typed properties and needs no cast.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_incidenttypecharacteristic_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_DuplicateMatchingRecord
		{
			// Matching-side counterpart for characteristics. Reading it sends no request, so its
			// result reflects only what was attached when this object was built or last loaded.
			get
			{
				// An N:1 relationship gives at most one record per key. GetRelatedEntity hands
				// back that single entity, or null when the key is absent from RelatedEntities.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_incidenttypeproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_DuplicateBaseRecord
		{
			// A caller who does not know the target type behind baserecordid may have to try
			// several of these getters. A getter whose relationship was not attached returns null
			// rather than throwing.
			get
			{
				// The role argument is null in every getter of this class. The distinct base and
				// matching schema names already separate the two ends of each pair, so a role is
				// not needed to tell them apart.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_incidenttypeproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_DuplicateMatchingRecord
		{
			// Counterpart tagged with duplicaterecordid for incident type products. The attribute
			// names the lookup column this navigation follows, and the relationship name picks the
			// entry actually read.
			get
			{
				// Worked case: a record whose matching relationship to an incident type product
				// was attached returns that product here. It returns null from
				// msdyn_incidenttypeservice_DuplicateMatchingRecord, since that key was never
				// added.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_incidenttypeservice_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_DuplicateBaseRecord
		{
			// Incident type service on the base side. The property has only a getter, so it offers
			// no way to change which record is linked.
			get
			{
				// The getter re-reads RelatedEntities on every access. An entry added to that
				// collection after construction therefore shows up on the next read.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_incidenttypeservice_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_DuplicateMatchingRecord
		{
			// Matching side for incident type services. None of these getters raise the
			// PropertyChanging or PropertyChanged events the class declares, because they change
			// nothing.
			get
			{
				// Same lookup path as the base getter above. The schema name string is the only
				// difference and the only thing that selects the relationship entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservicetask_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_incidenttypeservicetask_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_DuplicateBaseRecord
		{
			// Service task on the base side. A non-null result means this relationship was
			// attached for the record behind baserecordid.
			get
			{
				// The key here is msdyn_incidenttypeservicetask_DuplicateBaseRecord. Renaming
				// either this string or the attribute above without the other breaks the link
				// between them.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservicetask_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_incidenttypeservicetask_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_DuplicateMatchingRecord
		{
			// Service task on the matching side, following duplicaterecordid.
			get
			{
				// Null can mean the relationship was never loaded, or that it was loaded with
				// nothing under it. The getter cannot tell these two apart.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_inventoryadjustment_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_DuplicateBaseRecord
		{
			// Inventory adjustment on the base side. The value comes from this object's own
			// collection, so two instances for the same row can disagree if only one was loaded
			// with the relationship.
			get
			{
				// Callers should null-check the result before reading fields of the returned
				// adjustment, since an absent key yields null.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_inventoryadjustment_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_DuplicateMatchingRecord
		{
			// Inventory adjustment on the matching side, tagged with duplicaterecordid.
			get
			{
				// Worked case: with both adjustment relationships attached, the base property and
				// this one return two different records, one per lookup column.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_inventoryadjustmentproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_DuplicateBaseRecord
		{
			// Inventory adjustment product, base side. It shares baserecordid with every other
			// base property in the class.
			get
			{
				// Converts the stored entity to msdyn_inventoryadjustmentproduct, so the caller
				// can use the product's own typed members directly.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_inventoryadjustmentproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_DuplicateMatchingRecord
		{
			// Inventory adjustment product, matching side.
			get
			{
				// Only the schema name differs from the base getter above. Swapping the two
				// strings would silently exchange which side each property returns.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_inventoryjournal_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_DuplicateBaseRecord
		{
			// Inventory journal on the base side.
			get
			{
				// Returns null unless a relationship keyed
				// msdyn_inventoryjournal_DuplicateBaseRecord is present in RelatedEntities.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_inventoryjournal_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_DuplicateMatchingRecord
		{
			// Inventory journal on the matching side, following duplicaterecordid.
			get
			{
				// Reading this does not load anything. To see a value, the relationship must
				// already be in this object's collection.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_inventorytransfer_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_DuplicateBaseRecord
		{
			// Inventory transfer, base side.
			get
			{
				// The generic type must match the related record's entity type. Each getter here
				// names a distinct msdyn_ type so the result is typed for that target.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_inventorytransfer_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_DuplicateMatchingRecord
		{
			// Inventory transfer, matching side.
			get
			{
				// Worked case: if a transfer sits behind both lookups and both relationships were
				// attached, the base and matching getters return two transfer objects, one for
				// each side.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicefrequency_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_invoicefrequency_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_DuplicateBaseRecord
		{
			// Invoice frequency on the base side.
			get
			{
				// The key is the relationship name alone, with no role. This matches how the base
				// and matching names already differ.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicefrequency_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_invoicefrequency_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_DuplicateMatchingRecord
		{
			// Invoice frequency on the matching side.
			get
			{
				// Null here while the base getter is non-null means only the base relationship for
				// this type was attached.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicefrequencydetail_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_invoicefrequencydetail_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_DuplicateBaseRecord
		{
			// Invoice frequency detail, base side, tagged with baserecordid.
			get
			{
				// Returns the detail record stored under this relationship name, or null when none
				// is stored.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicefrequencydetail_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_invoicefrequencydetail_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_DuplicateMatchingRecord
		{
			// Invoice frequency detail, matching side, tagged with duplicaterecordid.
			get
			{
				// Independent of the base getter above. Each property reads only its own
				// relationship entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicelinetransaction_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_invoicelinetransaction_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction msdyn_invoicelinetransaction_DuplicateBaseRecord
		{
			// Invoice line transaction, base side.
			get
			{
				// The result is converted to msdyn_invoicelinetransaction before it is returned.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicelinetransaction_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_invoicelinetransaction_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction msdyn_invoicelinetransaction_DuplicateMatchingRecord
		{
			// Invoice line transaction, matching side.
			get
			{
				// As with every getter here, repeated reads return whatever the collection holds
				// at that moment. No value is cached in this class.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_iotdevice_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_iotdevice_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevice msdyn_iotdevice_DuplicateBaseRecord
		{
			// IoT device, base side.
			get
			{
				// Follows baserecordid. A non-null value requires the
				// msdyn_iotdevice_DuplicateBaseRecord relationship to have been attached.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevice_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_iotdevice_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevice msdyn_iotdevice_DuplicateMatchingRecord
		{
			// IoT device, matching side.
			get
			{
				// Same method and arguments as the base getter except for the name. That name
				// alone decides which attached record comes back.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevicecategory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_iotdevicecategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory msdyn_iotdevicecategory_DuplicateBaseRecord
		{
			// IoT device category, base side.
			get
			{
				// Returns null rather than throwing when the key is missing, so a missing load
				// shows up only as an empty result.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevicecategory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_iotdevicecategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory msdyn_iotdevicecategory_DuplicateMatchingRecord
		{
			// IoT device category, matching side, following duplicaterecordid.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevicecommand_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_iotdevicecommand_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand msdyn_iotdevicecommand_DuplicateBaseRecord
		{
			// IoT device command, base side.
			get
			{
				// Typed as msdyn_iotdevicecommand. Callers get that type's members without casting
				// from Entity.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevicecommand_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_iotdevicecommand_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand msdyn_iotdevicecommand_DuplicateMatchingRecord
		{
			// IoT device command, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdeviceregistrationhistory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_DuplicateBaseRecord
		{
			// IoT device registration history, base side.
			get
			{
				// Keyed by the full relationship name. The class relies on each such name being
				// distinct per type and side.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdeviceregistrationhistory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_DuplicateMatchingRecord
		{
			// IoT device registration history, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_journal_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_journal_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journal msdyn_journal_DuplicateBaseRecord
		{
			// Journal, base side.
			get
			{
				// Worked case: with baserecordid pointing at a journal and this relationship
				// attached, this returns the journal, while msdyn_journalline_DuplicateBaseRecord
				// returns null.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_journal_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_journal_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journal msdyn_journal_DuplicateMatchingRecord
		{
			// Journal, matching side, following duplicaterecordid.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_journalline_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_journalline_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journalline msdyn_journalline_DuplicateBaseRecord
		{
			// Journal line, base side.
			get
			{
				// A separate key from the journal getters above, even though both follow the same
				// baserecordid column.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_journalline_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_journalline_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journalline msdyn_journalline_DuplicateMatchingRecord
		{
			// Journal line, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylineresourcecategory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_opportunitylineresourcecategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_DuplicateBaseRecord
		{
			// Opportunity line resource category, base side.
			get
			{
				// Returns the attached category, converted to its typed class, or null when the
				// relationship is absent.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylineresourcecategory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_opportunitylineresourcecategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_DuplicateMatchingRecord
		{
			// Opportunity line resource category, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransaction_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_opportunitylinetransaction_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_DuplicateBaseRecord
		{
			// Opportunity line transaction, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransaction_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_opportunitylinetransaction_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_DuplicateMatchingRecord
		{
			// Opportunity line transaction, matching side.
			get
			{
				// Like its siblings, this does not touch the lookup column value itself. It reads
				// only the relationship entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactioncategory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_DuplicateBaseRecord
		{
			// Opportunity line transaction category, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactioncategory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_DuplicateMatchingRecord
		{
			// Opportunity line transaction category, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactionclassificatio_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_DuplicateBaseRecord
		{
			// Base side for the type named msdyn_opportunitylinetransactionclassificatio. The
			// string, the attribute and the type must all keep that exact spelling for the lookup
			// to match.
			get
			{
				// The schema name passed here is spelled the same as on the attribute above.
				// Changing one without the other makes the getter return null.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactionclassificatio_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_DuplicateMatchingRecord
		{
			// Matching side for the same truncated-name type, following duplicaterecordid.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitypricelist_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_opportunitypricelist_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist msdyn_opportunitypricelist_DuplicateBaseRecord
		{
			// Opportunity price list, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitypricelist_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_opportunitypricelist_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist msdyn_opportunitypricelist_DuplicateMatchingRecord
		{
			// Opportunity price list, matching side.
			get
			{
				// Null unless the matching relationship for opportunity price lists was attached
				// to this object.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingdate_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderinvoicingdate_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate msdyn_orderinvoicingdate_DuplicateBaseRecord
		{
			// Order invoicing date, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingdate_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderinvoicingdate_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate msdyn_orderinvoicingdate_DuplicateMatchingRecord
		{
			// Order invoicing date, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingproduct_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderinvoicingproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_DuplicateBaseRecord
		{
			// Order invoicing product, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingproduct_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderinvoicingproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_DuplicateMatchingRecord
		{
			// Order invoicing product, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderinvoicingsetup_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderinvoicingsetup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_DuplicateBaseRecord
		{
			// Order invoicing setup, base side.
			get
			{
				// Distinct from the ...setupdate relationship below. The names share a prefix but
				// are separate keys, so each getter finds only its own entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingsetup_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderinvoicingsetup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_DuplicateMatchingRecord
		{
			// Order invoicing setup, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingsetupdate_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderinvoicingsetupdate_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_DuplicateBaseRecord
		{
			// Order invoicing setup date, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingsetupdate_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderinvoicingsetupdate_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_DuplicateMatchingRecord
		{
			// Order invoicing setup date, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlineresourcecategory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderlineresourcecategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_DuplicateBaseRecord
		{
			// Order line resource category, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlineresourcecategory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderlineresourcecategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_DuplicateMatchingRecord
		{
			// Order line resource category, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransaction_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderlinetransaction_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction msdyn_orderlinetransaction_DuplicateBaseRecord
		{
			// Order line transaction, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransaction_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderlinetransaction_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction msdyn_orderlinetransaction_DuplicateMatchingRecord
		{
			// Order line transaction, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactioncategory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderlinetransactioncategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_DuplicateBaseRecord
		{
			// Order line transaction category, base side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactioncategory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderlinetransactioncategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_DuplicateMatchingRecord
		{
			// Order line transaction category, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactionclassification_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderlinetransactionclassification_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_DuplicateBaseRecord
		{
			// Order line transaction classification, base side. Unlike the opportunity variant
			// above, this name is spelled in full.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactionclassification_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderlinetransactionclassification_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_DuplicateMatchingRecord
		{
			// Order line transaction classification, matching side.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_DuplicateMatchingRecord", null);
			}
		}

		/// <summary>
		/// N:1, 'msdyn_orderpricelist_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_orderpricelist_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist msdyn_orderpricelist_DuplicateBaseRecord
		{
			// Order price list, base side.
			get
			{
				// Returns the price list attached under this key, or null. No service call is
				// made.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderpricelist_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_orderpricelist_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist msdyn_orderpricelist_DuplicateMatchingRecord
		{
			// Order price list, matching side, following duplicaterecordid.
			get
			{
				// Last of the pairs. Like each getter above, it differs from its base sibling only
				// in the relationship name it passes.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_DuplicateMatchingRecord", null);
			}
		}
	}
}
