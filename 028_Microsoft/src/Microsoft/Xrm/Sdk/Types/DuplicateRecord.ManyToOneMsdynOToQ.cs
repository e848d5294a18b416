/*
 * Gives a duplicate-detection record typed, read-only access to the related record on each side of
 * a match, for a range of msdyn entity types. Properties come in pairs per target type. One is
 * bound to the baserecordid column and the other to duplicaterecordid, and each pair member has
 * its own relationship schema name. Every getter passes that name, with no role, to the inherited
 * GetRelatedEntity. That call searches the entity's RelatedEntities collection instead of calling
 * the service, so a value appears only after a record has been stored there under the exact key.
 */
using System.ComponentModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region DuplicateRecord

	public partial class DuplicateRecord : Entity, INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// 1:N, 'msdyn_organizationalunit_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_organizationalunit_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit msdyn_organizationalunit_DuplicateBaseRecord
		{
			// There is no setter, so this property cannot assign the link and raises no
			// PropertyChanging or PropertyChanged event despite the interfaces the class
			// implements.
			get
			{
                // GetRelatedEntity forms a relationship key from this name and a null role and
                // looks it up in RelatedEntities. It converts the stored entity to
                // msdyn_organizationalunit, and returns null when nothing is stored under the key.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_organizationalunit_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_organizationalunit_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit msdyn_organizationalunit_DuplicateMatchingRecord
		{
			// Paired with the property above: same target type, but bound to duplicaterecordid
			// under its own relationship name, so the two can hold different organizational units
			// or be null independently.
			get
			{
                // This string must stay identical to the RelationshipSchemaName attribute above;
                // renaming only one makes the getter read a key other than the one the attribute
                // declares.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_payment_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_payment_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_DuplicateBaseRecord
		{
			get
			{
                // Example: if RelatedEntities holds a payment only under
                // msdyn_payment_DuplicateBaseRecord, this returns that payment while the
                // matching-side payment property below stays null, because each reads just its own
                // key.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_payment_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_payment_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_DuplicateMatchingRecord
		{
			// Unlike the base-side payment property, bound to baserecordid, this one is tied to
			// duplicaterecordid, the other lookup column of the same duplicate record.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_paymentdetail_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_paymentdetail_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_DuplicateBaseRecord
		{
			get
			{
                // Nothing is fetched from the service here: Entity holds no connection, so the
                // result reflects only what was placed in RelatedEntities before the read.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_paymentdetail_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_paymentdetail_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_DuplicateMatchingRecord
		{
			// Returns a single msdyn_paymentdetail rather than a collection: from this record's
			// side the link resolves to at most one related record through duplicaterecordid.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_paymentmethod_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_paymentmethod_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_DuplicateBaseRecord
		{
			get
			{
                // The null second argument leaves the primary entity role unset; a role is needed
                // for self-referential relationships, and this one joins DuplicateRecord to a
                // different entity type.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_paymentmethod_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_paymentmethod_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_DuplicateMatchingRecord
		{
			// Each read repeats the lookup; no result is kept in a field, so any change to
			// RelatedEntities shows up on the next read.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_paymentterm_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_paymentterm_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_DuplicateBaseRecord
		{
			get
			{
                // Null here means only that no msdyn_paymentterm was stored under this key; it
                // says nothing about whether the baserecordid column itself holds a value in
                // Attributes.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_paymentterm_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_paymentterm_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_DuplicateMatchingRecord
		{
			// Separate key from the base-side payment term property; filling one does not fill the
			// other, even when both would refer to the same term record.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_postalbum_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_postalbum_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_DuplicateBaseRecord
		{
			get
			{
                // The key uses the lowercase relationship name from the attribute while the
                // requested type is msdyn_PostAlbum; the string, not the type's spelling, decides
                // which entry is found.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_postalbum_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_postalbum_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_DuplicateMatchingRecord
		{
			// Matching-side album link on duplicaterecordid; the property keeps the lowercase
			// relationship spelling while its return type keeps the class's mixed case.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_postalcode_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_postalcode_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_DuplicateBaseRecord
		{
			get
			{
                // Conversion to msdyn_postalcode happens inside GetRelatedEntity, so callers
                // receive the typed class rather than a plain Entity.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_postalcode_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_postalcode_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_DuplicateMatchingRecord
		{
			// Read-only like every property shown here; the attribute pair tells early-bound
			// tooling that duplicaterecordid is the lookup column behind this link.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_priority_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_priority_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_priority msdyn_priority_DuplicateBaseRecord
		{
			get
			{
                // Example: a DuplicateRecord with an empty RelatedEntities collection makes this
                // return null rather than throw, since the key lookup simply finds nothing.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_priority_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_priority_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_priority msdyn_priority_DuplicateMatchingRecord
		{
			// Only the lookup column and key suffix differ from the base-side priority property;
			// type, getter shape and null behaviour are the same.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_processnotes_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_processnotes_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_DuplicateBaseRecord
		{
			get
			{
                // The relationship key is compared on name and role together, so an entry stored
                // under this name with a role set would not match this null-role lookup.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_processnotes_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_processnotes_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_DuplicateMatchingRecord
		{
			// Matching-side process notes; like its base-side twin it exposes no setter, and its
			// value comes solely from the entry under this key.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_productinventory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_productinventory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_DuplicateBaseRecord
		{
			get
			{
                // The type argument decides the class of the result and the key decides which
                // stored record is read, so the two must be changed together.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_productinventory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_productinventory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_DuplicateMatchingRecord
		{
			// Second lookup column for product inventory is duplicaterecordid, so this and the
			// base-side property may resolve to two different inventory records or to the same
			// one.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_project_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_project_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_project_DuplicateBaseRecord
		{
			get
			{
                // Each access searches RelatedEntities again, so code that reads this property
                // repeatedly in a loop can hold the result in a local instead.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_project_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_project_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_project_DuplicateMatchingRecord
		{
			// Matching-side project link; its schema name differs from the base-side one only in
			// the suffix, which is enough for RelatedEntities to keep the two entries apart.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectapproval_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projectapproval_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectapproval msdyn_projectapproval_DuplicateBaseRecord
		{
			get
			{
                // Every target type here has its own key, so a record stored under the project
                // approval key is invisible to every other getter in this class.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectapproval_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projectapproval_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectapproval msdyn_projectapproval_DuplicateMatchingRecord
		{
			// The AttributeLogicalName names the column holding the related id. This getter does
			// not read that column, so it returns null even when the column is set but no entity
			// was stored.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectparameter_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projectparameter_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameter msdyn_projectparameter_DuplicateBaseRecord
		{
			get
			{
                // Same lookup as the other base-side getters, typed as msdyn_projectparameter; the
                // role stays null because the relationship joins two distinct entity types.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectparameter_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projectparameter_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameter msdyn_projectparameter_DuplicateMatchingRecord
		{
			// Matching-side project parameter; code that fills RelatedEntities must use exactly
			// this schema name for the record to appear here.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectparameterpricelist_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projectparameterpricelist_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist msdyn_projectparameterpricelist_DuplicateBaseRecord
		{
			get
			{
                // Example: a record stored under msdyn_projectpricelist_DuplicateBaseRecord does
                // not surface here, since this getter reads the longer
                // msdyn_projectparameterpricelist key.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectparameterpricelist_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projectparameterpricelist_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist msdyn_projectparameterpricelist_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the parameter price list link; like its base-side twin,
			// returns null until an entity is stored under its exact key.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectpricelist_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projectpricelist_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist msdyn_projectpricelist_DuplicateBaseRecord
		{
			get
			{
                // The project price list keys share a prefix with the parameter price list keys,
                // but the whole name is compared, so the two never collide.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectpricelist_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projectpricelist_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist msdyn_projectpricelist_DuplicateMatchingRecord
		{
			// No backing field: the value lives only in RelatedEntities, which is the one place
			// that determines what this property returns.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttask_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projecttask_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttask msdyn_projecttask_DuplicateBaseRecord
		{
			get
			{
                // The result is always typed as msdyn_projecttask, because the conversion is
                // applied on every read.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttask_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projecttask_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttask msdyn_projecttask_DuplicateMatchingRecord
		{
			// Matching-side project task tied to duplicaterecordid; it and the base-side task
			// property read separate keys and never affect each other.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttaskdependency_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projecttaskdependency_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency msdyn_projecttaskdependency_DuplicateBaseRecord
		{
			get
			{
                // A misspelled key here raises no compile-time or runtime error; the lookup simply
                // finds nothing and the getter returns null.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttaskdependency_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projecttaskdependency_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency msdyn_projecttaskdependency_DuplicateMatchingRecord
		{
			// Duplicaterecordid side, with the same null-when-absent rule, so check for null
			// before reading members of the returned dependency.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttaskstatususer_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projecttaskstatususer_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer msdyn_projecttaskstatususer_DuplicateBaseRecord
		{
			get
			{
                // The getter neither validates nor filters the stored record; it returns whatever
                // was placed under this key, converted to msdyn_projecttaskstatususer.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttaskstatususer_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projecttaskstatususer_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer msdyn_projecttaskstatususer_DuplicateMatchingRecord
		{
			// Matching-side twin of the status user property; its key differs only in the
			// DuplicateMatchingRecord suffix.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectteam_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projectteam_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_DuplicateBaseRecord
		{
			get
			{
                // Example: if RelatedEntities holds a project team only under
                // msdyn_projectteam_DuplicateMatchingRecord, this base-side getter returns null
                // while the one below returns the team.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectteam_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projectteam_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_DuplicateMatchingRecord
		{
			// Bound to duplicaterecordid; the key string in the call and the
			// RelationshipSchemaName attribute must stay in step.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectteammembersignup_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projectteammembersignup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup msdyn_projectteammembersignup_DuplicateBaseRecord
		{
			get
			{
                // One of the longer keys, copied verbatim from the attribute above, so any edit to
                // the name must be made in both places.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projectteammembersignup_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projectteammembersignup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup msdyn_projectteammembersignup_DuplicateMatchingRecord
		{
			// Matching-side sign-up property; exposes at most one related record, never a list.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttransactioncategory_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_projecttransactioncategory_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory msdyn_projecttransactioncategory_DuplicateBaseRecord
		{
			get
			{
                // Typed lookup through the inherited helper with no role, returning null when
                // nothing is stored under the transaction category key.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_projecttransactioncategory_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_projecttransactioncategory_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory msdyn_projecttransactioncategory_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the transaction category link, independent of the
			// base-side property above.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorder_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_purchaseorder_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_DuplicateBaseRecord
		{
			get
			{
                // The keys for purchase order, bill, receipt, receipt product and substatus all
                // start with msdyn_purchaseorder, but each getter matches on the full name.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorder_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_purchaseorder_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_DuplicateMatchingRecord
		{
			// Matching-side purchase order; null unless an entity was stored under exactly
			// msdyn_purchaseorder_DuplicateMatchingRecord.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorderbill_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_purchaseorderbill_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_DuplicateBaseRecord
		{
			get
			{
                // Read-only, and its value is derived solely from RelatedEntities at the moment of
                // the read.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorderbill_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_purchaseorderbill_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the bill link; a bill stored only under the base-side key
			// leaves this null.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorderreceipt_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_purchaseorderreceipt_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_DuplicateBaseRecord
		{
			get
			{
                // Typed as msdyn_purchaseorderreceipt by the generic argument, with the key
                // choosing which stored entry is converted.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorderreceipt_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_purchaseorderreceipt_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_DuplicateMatchingRecord
		{
			// Matching-side receipt; independent of the base-side receipt property, so each can be
			// null on its own.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorderreceiptproduct_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_DuplicateBaseRecord
		{
			get
			{
                // Example: a receipt product stored under
                // msdyn_purchaseorderreceipt_DuplicateBaseRecord is not found here, because this
                // key adds the product segment.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseorderreceiptproduct_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the receipt product link, read from its own key.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseordersubstatus_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_purchaseordersubstatus_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_DuplicateBaseRecord
		{
			get
			{
                // Substatus lookup on the base side, returning null when RelatedEntities has no
                // entry for this exact name and a null role.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_purchaseordersubstatus_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_purchaseordersubstatus_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_DuplicateMatchingRecord
		{
			// Matching-side substatus; the same conversion and null rules as its base-side twin.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingincident_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quotebookingincident_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_DuplicateBaseRecord
		{
			get
			{
                // Typed as msdyn_quotebookingincident by the generic argument, while the key
                // selects which stored record is read.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingincident_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quotebookingincident_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_DuplicateMatchingRecord
		{
			// Matching-side twin bound to duplicaterecordid; returns null independently of the
			// base-side property.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingproduct_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quotebookingproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_DuplicateBaseRecord
		{
			get
			{
                // Example: a quote booking product stored under
                // msdyn_quotebookingproduct_DuplicateBaseRecord is returned here, but the same
                // record stored under the quote booking service key is not.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingproduct_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quotebookingproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the quote booking product link.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingservice_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quotebookingservice_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_DuplicateBaseRecord
		{
			get
			{
                // Base-side quote booking service, resolved from RelatedEntities on each read with
                // no caching.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingservice_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quotebookingservice_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_DuplicateMatchingRecord
		{
			// Matching-side quote booking service; its key differs from the base-side one only in
			// the suffix.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingservicetask_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quotebookingservicetask_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_DuplicateBaseRecord
		{
			get
			{
                // The service task key extends the service key with a task segment, and because
                // whole names are compared, the two lookups stay separate.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingservicetask_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quotebookingservicetask_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the service task link; null until an entry is stored under
			// this key.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingsetup_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quotebookingsetup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup msdyn_quotebookingsetup_DuplicateBaseRecord
		{
			get
			{
                // Base-side quote booking setup; read-only, with no change notification.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotebookingsetup_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quotebookingsetup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup msdyn_quotebookingsetup_DuplicateMatchingRecord
		{
			// Matching-side setup; the key string must match the RelationshipSchemaName attribute
			// above exactly.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quoteinvoicingproduct_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quoteinvoicingproduct_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_DuplicateBaseRecord
		{
			get
			{
                // Converted to msdyn_quoteinvoicingproduct on read; null when no entity sits under
                // this key.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quoteinvoicingproduct_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quoteinvoicingproduct_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_DuplicateMatchingRecord
		{
			// Duplicaterecordid side of the invoicing product link, independent of its base-side
			// twin.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quoteinvoicingsetup_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quoteinvoicingsetup_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_DuplicateBaseRecord
		{
			get
			{
                // Base-side invoicing setup, with the role argument null because the link is not
                // self-referential.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quoteinvoicingsetup_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quoteinvoicingsetup_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_DuplicateMatchingRecord
		{
			// Matching-side invoicing setup; returns a single record or null.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_DuplicateMatchingRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotelineanalyticsbreakdown_DuplicateBaseRecord'
		/// </summary>
		[AttributeLogicalName("baserecordid"), RelationshipSchemaName("msdyn_quotelineanalyticsbreakdown_DuplicateBaseRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_DuplicateBaseRecord
		{
			get
			{
                // Base-side analytics breakdown; like every getter here it only reads
                // RelatedEntities and never contacts the service.
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_DuplicateBaseRecord", null);
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_quotelineanalyticsbreakdown_DuplicateMatchingRecord'
		/// </summary>
		[AttributeLogicalName("duplicaterecordid"), RelationshipSchemaName("msdyn_quotelineanalyticsbreakdown_DuplicateMatchingRecord")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_DuplicateMatchingRecord
		{
			// Last matching-side property: bound to duplicaterecordid and resolved from its own
			// key, so it is null whenever that key is absent from RelatedEntities.
			get
			{
                return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_DuplicateMatchingRecord", null);
			}
		}
	}

	#endregion
	#endregion

}
#pragma warning restore CS1591
