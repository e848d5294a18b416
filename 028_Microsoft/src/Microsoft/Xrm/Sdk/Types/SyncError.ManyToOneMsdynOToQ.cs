/*
 * Gives the SyncError entity one typed navigation property for each target type its
 * regardingobjectid lookup can point at, from order invoicing setup through quote booking setup.
 * Each property follows one pattern. The getter asks the SDK Entity base for the related entity
 * stored under a relationship schema name. The setter stores a value under that same name, between
 * a property-changing and a property-changed notification. The properties share the single
 * regardingobjectid column and differ only in relationship name and target type, so an entity set
 * through one property sits under its own relationship key and is not seen through any other.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

namespace Microsoft.Xrm.Sdk.Types {
	public partial class SyncError : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
		
		/// <summary>
		/// The first attribute names the lookup column the relationship runs through and the second
		/// names the relationship itself. The SDK LINQ provider reads these attributes when it
		/// translates uses of this property in queries made through an OrganizationServiceContext.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderinvoicingsetup_SyncErrors")]
		public msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_SyncErrors {
			get {
				// Reads from the entity's in-memory RelatedEntities collection, keyed by
				// relationship name and role. It returns only what was placed there earlier, for
				// example by a query result or by the setter below, and it does not send a request
				// to the service.
				return this.GetRelatedEntity<msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_SyncErrors", null);
			}
			set {
				// Raised before the value changes, so PropertyChanging subscribers can still read
				// the old related entity through the getter. The string has to equal the property
				// name, because INotifyPropertyChanged consumers match on that name.
				this.OnPropertyChanging("msdyn_orderinvoicingsetup_SyncErrors");
				// The null argument means no primary entity role is given. A role only tells apart
				// the two ends of a self-referential relationship, and this relationship links two
				// different entity types.
				this.SetRelatedEntity<msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_SyncErrors", null, value);
				// Raised only after SetRelatedEntity returns, so a handler that reads this
				// property sees the new value. If SetRelatedEntity throws, this notification is
				// skipped even though the changing notification was already raised.
				this.OnPropertyChanged("msdyn_orderinvoicingsetup_SyncErrors");
			}
		}

		/// <summary>
		/// Shares regardingobjectid with the property above. The column is one lookup that can
		/// refer to rows of several entity types, and each type gets its own navigation property,
		/// here msdyn_orderinvoicingsetupdate.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderinvoicingsetupdate_SyncErrors")]
		public msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_orderinvoicingsetupdate_SyncErrors");
				// Stores the value under msdyn_orderinvoicingsetupdate_SyncErrors only. An entity
				// stored earlier through msdyn_orderinvoicingsetup_SyncErrors stays in
				// RelatedEntities, because the two calls use different relationship keys.
				this.SetRelatedEntity<msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingsetupdate_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderlineresourcecategory_SyncErrors")]
		public msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_orderlineresourcecategory_SyncErrors");
				// Only the RelatedEntities collection is written here. The regardingobjectid value
				// in the Attributes collection is left as it was, so reading that attribute
				// afterwards does not reflect an entity assigned through this property.
				this.SetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderlineresourcecategory_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderlinetransaction_SyncErrors")]
		public msdyn_orderlinetransaction msdyn_orderlinetransaction_SyncErrors {
			get {
				// The type argument matches the property type, and getter and setter pass the same
				// relationship string. A setter and getter that disagreed on either would write
				// and read different entries.
				return this.GetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_orderlinetransaction_SyncErrors");
				this.SetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransaction_SyncErrors");
			}
		}

		/// <summary>
		/// Assigning a category c here runs three steps in order: PropertyChanging with
		/// "msdyn_orderlinetransactioncategory_SyncErrors", then SetRelatedEntity storing c under
		/// that relationship with no role, then PropertyChanged with the same name.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderlinetransactioncategory_SyncErrors")]
		public msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_orderlinetransactioncategory_SyncErrors");
				this.SetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransactioncategory_SyncErrors");
			}
		}

		/// <summary>
		/// The relationship name appears five times for this property: in this attribute, in the
		/// getter, in both notifications and in the setter call. Renaming it means changing all
		/// five together.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderlinetransactionclassification_SyncErrors")]
		public msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_orderlinetransactionclassification_SyncErrors");
				this.SetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransactionclassification_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_orderpricelist_SyncErrors")]
		public msdyn_orderpricelist msdyn_orderpricelist_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_SyncErrors", null);
			}
			set {
				// The setter has no equality check, so assigning the entity already stored still
				// raises both notifications and rewrites the entry.
				this.OnPropertyChanging("msdyn_orderpricelist_SyncErrors");
				this.SetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderpricelist_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_organizationalunit_SyncErrors")]
		public msdyn_organizationalunit msdyn_organizationalunit_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_organizationalunit_SyncErrors");
				// The value goes to SetRelatedEntity unchanged, including null. This setter does
				// no checking of its own, so any rejection of a value comes from the SDK base
				// class.
				this.SetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_organizationalunit_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_payment_SyncErrors")]
		public msdyn_payment msdyn_payment_SyncErrors {
			get {
				// The result is declared as msdyn_payment, the class that also appears as the type
				// argument, so callers get the typed target without a cast of their own.
				return this.GetRelatedEntity<msdyn_payment>("msdyn_payment_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_payment_SyncErrors");
				this.SetRelatedEntity<msdyn_payment>("msdyn_payment_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_payment_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentdetail_SyncErrors")]
		public msdyn_paymentdetail msdyn_paymentdetail_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_paymentdetail_SyncErrors");
				this.SetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentmethod_SyncErrors")]
		public msdyn_paymentmethod msdyn_paymentmethod_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_paymentmethod_SyncErrors");
				// Like the other setters in this file, this one changes only this object's
				// in-memory state. Nothing reaches the service until the entity is sent in a
				// create or update request.
				this.SetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentterm_SyncErrors")]
		public msdyn_paymentterm msdyn_paymentterm_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_paymentterm_SyncErrors");
				this.SetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_SyncErrors");
			}
		}

		/// <summary>
		/// The relationship schema name is also the key used by the LINQ provider when it joins
		/// SyncError to the target type through regardingobjectid.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalbum_SyncErrors")]
		public msdyn_PostAlbum msdyn_postalbum_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_postalbum_SyncErrors");
				this.SetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_postalbum_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalcode_SyncErrors")]
		public msdyn_postalcode msdyn_postalcode_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_postalcode_SyncErrors");
				this.SetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_postalcode_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postconfig_SyncErrors")]
		public msdyn_PostConfig msdyn_postconfig_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_PostConfig>("msdyn_postconfig_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_postconfig_SyncErrors");
				this.SetRelatedEntity<msdyn_PostConfig>("msdyn_postconfig_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_postconfig_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postruleconfig_SyncErrors")]
		public msdyn_PostRuleConfig msdyn_postruleconfig_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_PostRuleConfig>("msdyn_postruleconfig_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_postruleconfig_SyncErrors");
				this.SetRelatedEntity<msdyn_PostRuleConfig>("msdyn_postruleconfig_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_postruleconfig_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_priority_SyncErrors")]
		public msdyn_priority msdyn_priority_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_priority>("msdyn_priority_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_priority_SyncErrors");
				// With the null role, the entry is keyed by the relationship name alone. Assigning
				// msdyn_priority p stores p under "msdyn_priority_SyncErrors", and a later get
				// returns that stored entry.
				this.SetRelatedEntity<msdyn_priority>("msdyn_priority_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_priority_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_processnotes_SyncErrors")]
		public msdyn_processnotes msdyn_processnotes_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_processnotes_SyncErrors");
				this.SetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_processnotes_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_productinventory_SyncErrors")]
		public msdyn_productinventory msdyn_productinventory_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_productinventory_SyncErrors");
				this.SetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_productinventory_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_project_SyncErrors")]
		public msdyn_project msdyn_project_SyncErrors {
			get {
				// Returns whatever was last stored under this relationship key on this object. If
				// nothing was loaded or assigned, the getter has nothing to return from the
				// collection.
				return this.GetRelatedEntity<msdyn_project>("msdyn_project_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_project_SyncErrors");
				this.SetRelatedEntity<msdyn_project>("msdyn_project_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_project_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectapproval_SyncErrors")]
		public msdyn_projectapproval msdyn_projectapproval_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projectapproval>("msdyn_projectapproval_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projectapproval_SyncErrors");
				this.SetRelatedEntity<msdyn_projectapproval>("msdyn_projectapproval_SyncErrors", null, value);
				// Changed uses the same name as Changing two lines above. A listener pairing the
				// two events by property name relies on both strings being identical.
				this.OnPropertyChanged("msdyn_projectapproval_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectparameter_SyncErrors")]
		public msdyn_projectparameter msdyn_projectparameter_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projectparameter>("msdyn_projectparameter_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projectparameter_SyncErrors");
				this.SetRelatedEntity<msdyn_projectparameter>("msdyn_projectparameter_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projectparameter_SyncErrors");
			}
		}

		/// <summary>
		/// One of several project-related targets. Each has its own relationship key, so
		/// msdyn_projectparameterpricelist and msdyn_projectpricelist entries do not overlap even
		/// though both are price lists.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectparameterpricelist_SyncErrors")]
		public msdyn_projectparameterpricelist msdyn_projectparameterpricelist_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projectparameterpricelist_SyncErrors");
				this.SetRelatedEntity<msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projectparameterpricelist_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectpricelist_SyncErrors")]
		public msdyn_projectpricelist msdyn_projectpricelist_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projectpricelist>("msdyn_projectpricelist_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projectpricelist_SyncErrors");
				this.SetRelatedEntity<msdyn_projectpricelist>("msdyn_projectpricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projectpricelist_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projecttask_SyncErrors")]
		public msdyn_projecttask msdyn_projecttask_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projecttask>("msdyn_projecttask_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projecttask_SyncErrors");
				this.SetRelatedEntity<msdyn_projecttask>("msdyn_projecttask_SyncErrors", null, value);
				// Notification order matters for data binding: a bound view refreshes on
				// PropertyChanged, so it must come after SetRelatedEntity, or the view would read
				// the old entity.
				this.OnPropertyChanged("msdyn_projecttask_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projecttaskdependency_SyncErrors")]
		public msdyn_projecttaskdependency msdyn_projecttaskdependency_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projecttaskdependency>("msdyn_projecttaskdependency_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projecttaskdependency_SyncErrors");
				// Writes the dependency under its own key. Assigning it leaves an entity held
				// through msdyn_projecttask_SyncErrors in place, since regardingobjectid is shared
				// only at the column level.
				this.SetRelatedEntity<msdyn_projecttaskdependency>("msdyn_projecttaskdependency_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projecttaskdependency_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projecttaskstatususer_SyncErrors")]
		public msdyn_projecttaskstatususer msdyn_projecttaskstatususer_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projecttaskstatususer_SyncErrors");
				this.SetRelatedEntity<msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projecttaskstatususer_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectteam_SyncErrors")]
		public msdyn_projectteam msdyn_projectteam_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projectteam>("msdyn_projectteam_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projectteam_SyncErrors");
				this.SetRelatedEntity<msdyn_projectteam>("msdyn_projectteam_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projectteam_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectteammembersignup_SyncErrors")]
		public msdyn_projectteammembersignup msdyn_projectteammembersignup_SyncErrors {
			get {
				// The type argument msdyn_projectteammembersignup must match the class the entry
				// was stored as. The setter below passes the same type, so a value set here is
				// read back through it.
				return this.GetRelatedEntity<msdyn_projectteammembersignup>("msdyn_projectteammembersignup_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projectteammembersignup_SyncErrors");
				this.SetRelatedEntity<msdyn_projectteammembersignup>("msdyn_projectteammembersignup_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projectteammembersignup_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projecttransactioncategory_SyncErrors")]
		public msdyn_projecttransactioncategory msdyn_projecttransactioncategory_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_projecttransactioncategory_SyncErrors");
				this.SetRelatedEntity<msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_projecttransactioncategory_SyncErrors");
			}
		}

		/// <summary>
		/// Begins the purchase order group of targets. Each property in the group is declared with
		/// the same two attributes, naming regardingobjectid and its own relationship.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorder_SyncErrors")]
		public msdyn_purchaseorder msdyn_purchaseorder_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_purchaseorder>("msdyn_purchaseorder_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_purchaseorder_SyncErrors");
				this.SetRelatedEntity<msdyn_purchaseorder>("msdyn_purchaseorder_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderbill_SyncErrors")]
		public msdyn_purchaseorderbill msdyn_purchaseorderbill_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_purchaseorderbill>("msdyn_purchaseorderbill_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_purchaseorderbill_SyncErrors");
				this.SetRelatedEntity<msdyn_purchaseorderbill>("msdyn_purchaseorderbill_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_SyncErrors")]
		public msdyn_purchaseorderproduct msdyn_purchaseorderproduct_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_purchaseorderproduct_SyncErrors");
				// Stores under msdyn_purchaseorderproduct_SyncErrors. That key differs from
				// msdyn_purchaseorderreceiptproduct_SyncErrors, so the two product lines never
				// share an entry.
				this.SetRelatedEntity<msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_SyncErrors")]
		public msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_SyncErrors");
				this.SetRelatedEntity<msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceiptproduct_SyncErrors")]
		public msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_SyncErrors");
				this.SetRelatedEntity<msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseordersubstatus_SyncErrors")]
		public msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_SyncErrors {
			// Reads through the msdyn_purchaseordersubstatus_SyncErrors relationship. The null
			// role keeps lookup keyed by name, as in the setter.
			get {
				return this.GetRelatedEntity<msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_SyncErrors");
				this.SetRelatedEntity<msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingincident_SyncErrors")]
		public msdyn_quotebookingincident msdyn_quotebookingincident_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_quotebookingincident>("msdyn_quotebookingincident_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_quotebookingincident_SyncErrors");
				this.SetRelatedEntity<msdyn_quotebookingincident>("msdyn_quotebookingincident_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_SyncErrors");
			}
		}

		/// <summary>
		/// The quote booking targets follow the same pattern. Only the type, the relationship
		/// string and the property name change from one property to the next.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingproduct_SyncErrors")]
		public msdyn_quotebookingproduct msdyn_quotebookingproduct_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_quotebookingproduct>("msdyn_quotebookingproduct_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_quotebookingproduct_SyncErrors");
				this.SetRelatedEntity<msdyn_quotebookingproduct>("msdyn_quotebookingproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservice_SyncErrors")]
		public msdyn_quotebookingservice msdyn_quotebookingservice_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_quotebookingservice>("msdyn_quotebookingservice_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_quotebookingservice_SyncErrors");
				this.SetRelatedEntity<msdyn_quotebookingservice>("msdyn_quotebookingservice_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_SyncErrors");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservicetask_SyncErrors")]
		public msdyn_quotebookingservicetask msdyn_quotebookingservicetask_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_quotebookingservicetask_SyncErrors");
				// If SetRelatedEntity throws, the changing event has already fired and the changed
				// event never does. Listeners that count on the pair should allow for that case.
				this.SetRelatedEntity<msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_SyncErrors");
			}
		}

		/// <summary>
		/// The last regarding target here. Adding another follows this shape: copy a block, then
		/// change the type in three places and the relationship name in all five places.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingsetup_SyncErrors")]
		public msdyn_quotebookingsetup msdyn_quotebookingsetup_SyncErrors {
			get {
				return this.GetRelatedEntity<msdyn_quotebookingsetup>("msdyn_quotebookingsetup_SyncErrors", null);
			}
			set {
				this.OnPropertyChanging("msdyn_quotebookingsetup_SyncErrors");
				this.SetRelatedEntity<msdyn_quotebookingsetup>("msdyn_quotebookingsetup_SyncErrors", null, value);
				// Raised with the property name msdyn_quotebookingsetup_SyncErrors, which is also
				// the relationship schema name. That identity holds for every property in this
				// file.
				this.OnPropertyChanged("msdyn_quotebookingsetup_SyncErrors");
			}
		}
	}
}
