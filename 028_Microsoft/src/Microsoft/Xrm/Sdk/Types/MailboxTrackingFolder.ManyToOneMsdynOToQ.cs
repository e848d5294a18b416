/*
 * Gives the early-bound MailboxTrackingFolder entity one typed many-to-one navigation property for
 * each of a series of msdyn_ record types, and all of them are mapped by AttributeLogicalName to
 * the same regardingobjectid lookup. Each getter reads the related record from the entity's
 * in-memory related-entity store, keyed by its relationship schema name. Each setter writes to
 * that store between an OnPropertyChanging call and an OnPropertyChanged call. Each accessor
 * repeats its relationship name as a string literal, which must match the RelationshipSchemaName
 * attribute and the property name, because nothing here keeps those three in sync.
 */
using System.ServiceModel;
using System.Xml.Serialization;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;


namespace Microsoft.Xrm.Sdk.Types
{
	public partial class MailboxTrackingFolder : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactionclassification_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_orderlinetransactionclassification_MailboxTrackingFolders")]
		public msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_MailboxTrackingFolders
		{
			// Reads only the RelatedEntities collection of this instance and makes no service
			// call, so the result is whatever was retrieved with or attached to this entity,
			// returned typed as msdyn_orderlinetransactionclassification.
			get { return GetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_MailboxTrackingFolders", null); }
			set
			{
				// Runs while the previous related record is still stored, so anything
				// OnPropertyChanging does sees the old state.
				this.OnPropertyChanging("msdyn_orderlinetransactionclassification_MailboxTrackingFolders");
				// The null EntityRole means the relationship key carries no role, and none is
				// needed because this relationship links two different entity types rather than a
				// type to itself.
				this.SetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_MailboxTrackingFolders", null, value);
				// Runs only after SetRelatedEntity has returned, so listeners see the new record
				// already in place.
				this.OnPropertyChanged("msdyn_orderlinetransactionclassification_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_orderpricelist_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_orderpricelist_MailboxTrackingFolders")]
		public msdyn_orderpricelist msdyn_orderpricelist_MailboxTrackingFolders
		{
			// The lookup key is the literal relationship name plus a null role. A record stored by
			// this property's setter under the same pair is the one returned here.
			get { return GetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_orderpricelist_MailboxTrackingFolders");
				// If SetRelatedEntity throws, control leaves the setter before OnPropertyChanged,
				// so a changing notification can occur with no matching changed notification.
				this.SetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_orderpricelist_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_organizationalunit_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_organizationalunit_MailboxTrackingFolders")]
		public msdyn_organizationalunit msdyn_organizationalunit_MailboxTrackingFolders
		{
			// Shares the regardingobjectid attribute with every other property in this file, and
			// only the relationship name string tells them apart in the related-entity store.
			get { return GetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_organizationalunit_MailboxTrackingFolders");
				// Writes only under the msdyn_organizationalunit_MailboxTrackingFolders key.
				// Entries held under the other relationship names of this file are not cleared by
				// this setter.
				this.SetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_organizationalunit_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_payment_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_payment_MailboxTrackingFolders")]
		public msdyn_payment msdyn_payment_MailboxTrackingFolders
		{
			// Example: after the setter stores a msdyn_payment under
			// msdyn_payment_MailboxTrackingFolders with a null role, this call looks up that same
			// key and hands that record back as msdyn_payment.
			get { return GetRelatedEntity<msdyn_payment>("msdyn_payment_MailboxTrackingFolders", null); }
			set
			{
				// The notification name equals the property name, so a listener that filters on
				// property names matches this setter and no other.
				this.OnPropertyChanging("msdyn_payment_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_payment>("msdyn_payment_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_payment_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_paymentdetail_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentdetail_MailboxTrackingFolders")]
		public msdyn_paymentdetail msdyn_paymentdetail_MailboxTrackingFolders
		{
			// Changing the relationship literal here without changing the setter's literal would
			// make the getter look under a key the setter never writes.
			get { return GetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_paymentdetail_MailboxTrackingFolders");
				// The generic argument fixes the static type the setter accepts to
				// msdyn_paymentdetail, and the record is stored under the relationship key beside
				// it.
				this.SetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_paymentmethod_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentmethod_MailboxTrackingFolders")]
		public msdyn_paymentmethod msdyn_paymentmethod_MailboxTrackingFolders
		{
			// Reads from memory only, so after a plain retrieve that did not load this
			// relationship the store has nothing under this key for the getter to find.
			get { return GetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_MailboxTrackingFolders");
				// The second argument must stay null to match the getter, because the role is part
				// of the key and a different role would store under a separate entry.
				this.SetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_paymentterm_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentterm_MailboxTrackingFolders")]
		public msdyn_paymentterm msdyn_paymentterm_MailboxTrackingFolders
		{
			// Uses the same string as the RelationshipSchemaName attribute above it, which keeps
			// the reflected metadata and the runtime key naming one relationship.
			get { return GetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_MailboxTrackingFolders", null); }
			set
			{
				// Called first so the notification precedes the write; swapping it with the next
				// line would report the change after the store already holds the new record.
				this.OnPropertyChanging("msdyn_paymentterm_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_postalbum_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postalbum_MailboxTrackingFolders")]
		public msdyn_PostAlbum msdyn_postalbum_MailboxTrackingFolders
		{
			// The C# type is msdyn_PostAlbum while the relationship string keeps the lowercase
			// msdyn_postalbum prefix. The string, not the type name, identifies the relationship.
			get { return GetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_MailboxTrackingFolders");
				// Renaming the msdyn_PostAlbum type would not alter this key, and changing the
				// literal here would break the pairing with the getter above.
				this.SetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_postalbum_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_postalcode_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postalcode_MailboxTrackingFolders")]
		public msdyn_postalcode msdyn_postalcode_MailboxTrackingFolders
		{
			// Reads the record stored under msdyn_postalcode_MailboxTrackingFolders, and no other
			// property in this file reads that key.
			get { return GetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_MailboxTrackingFolders");
				// Assigning a new msdyn_postalcode replaces what this key held before; earlier
				// assignments through this property are not kept alongside it.
				this.SetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_postalcode_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_postconfig_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postconfig_MailboxTrackingFolders")]
		public msdyn_PostConfig msdyn_postconfig_MailboxTrackingFolders
		{
			// As with PostAlbum, the type name msdyn_PostConfig differs in case from the lowercase
			// relationship literal, and only the literal is used as the lookup key.
			get { return GetRelatedEntity<msdyn_PostConfig>("msdyn_postconfig_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_postconfig_MailboxTrackingFolders");
				// Stores under the lowercase relationship name even though the C# type name has
				// mixed case, so code that builds the key by hand must use this spelling.
				this.SetRelatedEntity<msdyn_PostConfig>("msdyn_postconfig_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_postconfig_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_postruleconfig_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postruleconfig_MailboxTrackingFolders")]
		public msdyn_PostRuleConfig msdyn_postruleconfig_MailboxTrackingFolders
		{
			// The type msdyn_PostRuleConfig is mixed case while its relationship literal is
			// lowercase, matching the attribute above rather than the type.
			get { return GetRelatedEntity<msdyn_PostRuleConfig>("msdyn_postruleconfig_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_postruleconfig_MailboxTrackingFolders");
				// Both notification calls around this line pass the same literal as the property
				// name, so a listener sees one name for both events.
				this.SetRelatedEntity<msdyn_PostRuleConfig>("msdyn_postruleconfig_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_postruleconfig_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_priority_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_priority_MailboxTrackingFolders")]
		public msdyn_priority msdyn_priority_MailboxTrackingFolders
		{
			// Reads only the msdyn_priority_MailboxTrackingFolders entry; a priority record linked
			// through regardingobjectid but not loaded into this store is not visible here.
			get { return GetRelatedEntity<msdyn_priority>("msdyn_priority_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_priority_MailboxTrackingFolders");
				// Sits between the two notifications, and this ordering is the same in every
				// setter of this file.
				this.SetRelatedEntity<msdyn_priority>("msdyn_priority_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_priority_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_processnotes_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_processnotes_MailboxTrackingFolders")]
		public msdyn_processnotes msdyn_processnotes_MailboxTrackingFolders
		{
			// Returns the record typed as msdyn_processnotes from the in-memory store, with no
			// query issued.
			get { return GetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_MailboxTrackingFolders");
				// Writes the same shape of key as every other setter here: relationship schema
				// name plus null role.
				this.SetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_processnotes_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_productinventory_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_productinventory_MailboxTrackingFolders")]
		public msdyn_productinventory msdyn_productinventory_MailboxTrackingFolders
		{
			// The getter and setter of this property use identical literals, which keeps reads and
			// writes on one key.
			get { return GetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_MailboxTrackingFolders");
				// Exceptions from SetRelatedEntity propagate out of the setter unchanged; nothing
				// here catches them.
				this.SetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_productinventory_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_project_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_project_MailboxTrackingFolders")]
		public msdyn_project msdyn_project_MailboxTrackingFolders
		{
			// Example: reading this property on an entity whose store holds only a msdyn_payment
			// entry finds nothing under msdyn_project_MailboxTrackingFolders, because keys are
			// compared by relationship name.
			get { return GetRelatedEntity<msdyn_project>("msdyn_project_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_project_MailboxTrackingFolders");
				// Assigning through this property affects only the project entry; the
				// regardingobjectid attribute value itself is not set by this line in the shown
				// code.
				this.SetRelatedEntity<msdyn_project>("msdyn_project_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_project_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projectapproval_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectapproval_MailboxTrackingFolders")]
		public msdyn_projectapproval msdyn_projectapproval_MailboxTrackingFolders
		{
			// Shares the regardingobjectid mapping with its siblings but has its own relationship
			// literal for the store lookup.
			get { return GetRelatedEntity<msdyn_projectapproval>("msdyn_projectapproval_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projectapproval_MailboxTrackingFolders");
				// The literal passed here must equal the one in the getter above it, or the stored
				// approval would not be found when read back.
				this.SetRelatedEntity<msdyn_projectapproval>("msdyn_projectapproval_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projectapproval_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projectparameter_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectparameter_MailboxTrackingFolders")]
		public msdyn_projectparameter msdyn_projectparameter_MailboxTrackingFolders
		{
			// Reads the entry keyed by msdyn_projectparameter_MailboxTrackingFolders, distinct
			// from the msdyn_projectparameterpricelist key of the next property even though one
			// name is a prefix of the other.
			get { return GetRelatedEntity<msdyn_projectparameter>("msdyn_projectparameter_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projectparameter_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_projectparameter>("msdyn_projectparameter_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projectparameter_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projectparameterpricelist_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectparameterpricelist_MailboxTrackingFolders")]
		public msdyn_projectparameterpricelist msdyn_projectparameterpricelist_MailboxTrackingFolders
		{
			// The full relationship name is the key, so this entry and the msdyn_projectparameter
			// entry above never collide despite the shared prefix.
			get { return GetRelatedEntity<msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projectparameterpricelist_MailboxTrackingFolders");
				// Stores the price-list record under its own key, leaving the
				// msdyn_projectparameter entry untouched.
				this.SetRelatedEntity<msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projectparameterpricelist_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projectpricelist_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectpricelist_MailboxTrackingFolders")]
		public msdyn_projectpricelist msdyn_projectpricelist_MailboxTrackingFolders
		{
			// Returns the record typed as msdyn_projectpricelist, read from the key written by the
			// setter below.
			get { return GetRelatedEntity<msdyn_projectpricelist>("msdyn_projectpricelist_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projectpricelist_MailboxTrackingFolders");
				// Writes under msdyn_projectpricelist_MailboxTrackingFolders with a null role,
				// matching the getter's lookup pair.
				this.SetRelatedEntity<msdyn_projectpricelist>("msdyn_projectpricelist_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projectpricelist_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projecttask_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projecttask_MailboxTrackingFolders")]
		public msdyn_projecttask msdyn_projecttask_MailboxTrackingFolders
		{
			// Reads the project-task entry, and its key differs from the dependency and
			// status-user keys of the next two properties.
			get { return GetRelatedEntity<msdyn_projecttask>("msdyn_projecttask_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projecttask_MailboxTrackingFolders");
				// Notifications and store use one shared literal, so any rename must change all
				// four occurrences in this property together with the attribute.
				this.SetRelatedEntity<msdyn_projecttask>("msdyn_projecttask_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projecttask_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projecttaskdependency_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projecttaskdependency_MailboxTrackingFolders")]
		public msdyn_projecttaskdependency msdyn_projecttaskdependency_MailboxTrackingFolders
		{
			// Shares the msdyn_projecttask prefix with the property above but reads a separate key
			// because the full literal differs.
			get { return GetRelatedEntity<msdyn_projecttaskdependency>("msdyn_projecttaskdependency_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projecttaskdependency_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_projecttaskdependency>("msdyn_projecttaskdependency_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projecttaskdependency_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projecttaskstatususer_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projecttaskstatususer_MailboxTrackingFolders")]
		public msdyn_projecttaskstatususer msdyn_projecttaskstatususer_MailboxTrackingFolders
		{
			// Reads the msdyn_projecttaskstatususer entry; as elsewhere, it only sees records
			// already held in memory.
			get { return GetRelatedEntity<msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projecttaskstatususer_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projecttaskstatususer_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projectteam_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectteam_MailboxTrackingFolders")]
		public msdyn_projectteam msdyn_projectteam_MailboxTrackingFolders
		{
			// Looks up the project-team entry by its relationship name and a null role.
			get { return GetRelatedEntity<msdyn_projectteam>("msdyn_projectteam_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_MailboxTrackingFolders");
				// Replaces any project-team record previously stored under this key on this
				// instance.
				this.SetRelatedEntity<msdyn_projectteam>("msdyn_projectteam_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projectteam_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projectteammembersignup_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectteammembersignup_MailboxTrackingFolders")]
		public msdyn_projectteammembersignup msdyn_projectteammembersignup_MailboxTrackingFolders
		{
			// The literal here and in the setter must stay identical so that a team-member sign-up
			// written through the setter reads back here.
			get { return GetRelatedEntity<msdyn_projectteammembersignup>("msdyn_projectteammembersignup_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projectteammembersignup_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_projectteammembersignup>("msdyn_projectteammembersignup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projectteammembersignup_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_projecttransactioncategory_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projecttransactioncategory_MailboxTrackingFolders")]
		public msdyn_projecttransactioncategory msdyn_projecttransactioncategory_MailboxTrackingFolders
		{
			// Returns the record typed as msdyn_projecttransactioncategory, with no service call
			// involved.
			get { return GetRelatedEntity<msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_projecttransactioncategory_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_projecttransactioncategory_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_purchaseorder_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorder_MailboxTrackingFolders")]
		public msdyn_purchaseorder msdyn_purchaseorder_MailboxTrackingFolders
		{
			// Reads the purchase-order entry, and each of the following purchase-order properties
			// reads its own separately named key.
			get { return GetRelatedEntity<msdyn_purchaseorder>("msdyn_purchaseorder_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_MailboxTrackingFolders");
				// Writes only the purchase-order key; the bill, product, receipt and substatus
				// entries below are separate keys.
				this.SetRelatedEntity<msdyn_purchaseorder>("msdyn_purchaseorder_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_purchaseorderbill_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderbill_MailboxTrackingFolders")]
		public msdyn_purchaseorderbill msdyn_purchaseorderbill_MailboxTrackingFolders
		{
			// Reads the msdyn_purchaseorderbill entry, which has its own key separate from the
			// plain purchase-order entry.
			get { return GetRelatedEntity<msdyn_purchaseorderbill>("msdyn_purchaseorderbill_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_purchaseorderbill>("msdyn_purchaseorderbill_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_purchaseorderproduct_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderproduct_MailboxTrackingFolders")]
		public msdyn_purchaseorderproduct msdyn_purchaseorderproduct_MailboxTrackingFolders
		{
			// Reads the purchase-order product entry by its full relationship name.
			get { return GetRelatedEntity<msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceipt_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderreceipt_MailboxTrackingFolders")]
		public msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_MailboxTrackingFolders
		{
			// Reads the receipt entry; the receipt-product entry of the next property uses a
			// longer, separate literal.
			get { return GetRelatedEntity<msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders")]
		public msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders
		{
			// Example: storing a receipt product through the setter below and then reading the
			// receipt property above returns nothing from this write, because the two keys differ.
			get { return GetRelatedEntity<msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_purchaseordersubstatus_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseordersubstatus_MailboxTrackingFolders")]
		public msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_MailboxTrackingFolders
		{
			// Reads the substatus entry keyed by
			// msdyn_purchaseordersubstatus_MailboxTrackingFolders with a null role.
			get { return GetRelatedEntity<msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quotebookingincident_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingincident_MailboxTrackingFolders")]
		public msdyn_quotebookingincident msdyn_quotebookingincident_MailboxTrackingFolders
		{
			// Reads the quote booking incident entry, one of several quote booking keys that
			// differ only after the shared prefix.
			get { return GetRelatedEntity<msdyn_quotebookingincident>("msdyn_quotebookingincident_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quotebookingincident>("msdyn_quotebookingincident_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quotebookingproduct_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingproduct_MailboxTrackingFolders")]
		public msdyn_quotebookingproduct msdyn_quotebookingproduct_MailboxTrackingFolders
		{
			// Reads the quote booking product entry by its own literal, so it does not overlap the
			// incident or service entries.
			get { return GetRelatedEntity<msdyn_quotebookingproduct>("msdyn_quotebookingproduct_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quotebookingproduct>("msdyn_quotebookingproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quotebookingservice_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingservice_MailboxTrackingFolders")]
		public msdyn_quotebookingservice msdyn_quotebookingservice_MailboxTrackingFolders
		{
			// Reads the quote booking service entry; the service task entry of the next property
			// has a separate, longer key.
			get { return GetRelatedEntity<msdyn_quotebookingservice>("msdyn_quotebookingservice_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quotebookingservice>("msdyn_quotebookingservice_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quotebookingservicetask_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingservicetask_MailboxTrackingFolders")]
		public msdyn_quotebookingservicetask msdyn_quotebookingservicetask_MailboxTrackingFolders
		{
			// Reads the service task entry, distinct from the plain quote booking service key.
			get { return GetRelatedEntity<msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quotebookingsetup_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingsetup_MailboxTrackingFolders")]
		public msdyn_quotebookingsetup msdyn_quotebookingsetup_MailboxTrackingFolders
		{
			// Reads the quote booking setup entry from the in-memory store.
			get { return GetRelatedEntity<msdyn_quotebookingsetup>("msdyn_quotebookingsetup_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingsetup_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quotebookingsetup>("msdyn_quotebookingsetup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotebookingsetup_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quoteinvoicingproduct_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quoteinvoicingproduct_MailboxTrackingFolders")]
		public msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_MailboxTrackingFolders
		{
			// Reads the quote invoicing product entry, separate from the invoicing setup key
			// below.
			get { return GetRelatedEntity<msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingproduct_MailboxTrackingFolders");
			}
		}
		/// <summary>
		/// N:1, 'msdyn_quoteinvoicingsetup_MailboxTrackingFolders'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quoteinvoicingsetup_MailboxTrackingFolders")]
		public msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_MailboxTrackingFolders
		{
			// Reads the quote invoicing setup entry, the last of the relationship keys in this
			// file.
			get { return GetRelatedEntity<msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_MailboxTrackingFolders", null); }
			set
			{
				// Raised before the store changes, the same as in every other setter here.
				this.OnPropertyChanging("msdyn_quoteinvoicingsetup_MailboxTrackingFolders");
				this.SetRelatedEntity<msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_MailboxTrackingFolders", null, value);
				// Raised after SetRelatedEntity has returned, so listeners observe the new
				// invoicing setup already stored.
				this.OnPropertyChanged("msdyn_quoteinvoicingsetup_MailboxTrackingFolders");
			}
		}
	}
}
