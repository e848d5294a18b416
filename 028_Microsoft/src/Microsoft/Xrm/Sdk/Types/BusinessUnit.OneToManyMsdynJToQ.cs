/*
 * Exposes a business unit's links to many msdyn record types as typed, read-write collection
 * properties on the partial BusinessUnit entity class. Each property is a thin wrapper over the
 * base Entity. Its getter asks GetRelatedEntities for the records stored under one relationship
 * schema name with a null entity role, and its setter hands a new sequence to SetRelatedEntities
 * under that same name and role. Every write sits between OnPropertyChanging and OnPropertyChanged
 * calls that carry the property's own name, matching the change-notification interfaces the class
 * declares. The only state the properties share is the base entity's related-entity store, where
 * each relationship name is its own key.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	
	
	public partial class BusinessUnit : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
        
        /// <summary>
        /// The schema name in this attribute appears four more times below: in the read, the write
        /// and both notification calls. All five copies must stay identical, or the attribute would
        /// name a relationship that the accessors never read or write.
        /// </summary>
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_journal")]
        public System.Collections.Generic.IEnumerable<msdyn_journal> business_unit_msdyn_journal
        {
            	// Reads only what the base entity already holds under this relationship name. The
            	// getter adds no caching, filtering, ordering or notification of its own.
            	get
            	{
                	// A null role keys the lookup by the schema name alone. The setter writes with
                	// that same name and role pair, so a later read asks for exactly what an
                	// earlier assignment stored.
                	return this.GetRelatedEntities<msdyn_journal>("business_unit_msdyn_journal", null);
            	}
            	set
            	{
                	// Called before the store, so a listener can still observe the old related set
                	// when this notification arrives.
                	this.OnPropertyChanging("business_unit_msdyn_journal");
                	// The caller's sequence goes straight to the base entity. No null, empty or
                	// duplicate check is made here, so whatever those cases mean is decided inside
                	// SetRelatedEntities.
                	this.SetRelatedEntities<msdyn_journal>("business_unit_msdyn_journal", null, value);
                	// Reached only after the store returns. If SetRelatedEntities throws, this
                	// line never runs, and listeners get a changing call with no matching changed
                	// call.
                	this.OnPropertyChanged("business_unit_msdyn_journal");
            	}
        }

        /// <summary>
        /// Worked example: assigning two msdyn_journalline records calls
        /// OnPropertyChanging("business_unit_msdyn_journalline"), stores both under that name with
        /// a null role, then calls OnPropertyChanged with the same name. Reading the property
        /// afterwards requests that same name and role.
        /// </summary>
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_journalline")]
        public System.Collections.Generic.IEnumerable<msdyn_journalline> business_unit_msdyn_journalline
        {
            	get
            	{
                	return this.GetRelatedEntities<msdyn_journalline>("business_unit_msdyn_journalline", null);
            	}
            	set
            	{
                	// Nothing compares the new value with the current one, so assigning the same
                	// sequence again still produces both notification calls.
                	this.OnPropertyChanging("business_unit_msdyn_journalline");
                	this.SetRelatedEntities<msdyn_journalline>("business_unit_msdyn_journalline", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_journalline");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_opportunitylineresourcecategory")]
        public System.Collections.Generic.IEnumerable<msdyn_opportunitylineresourcecategory> business_unit_msdyn_opportunitylineresourcecategory
        {
            	get
            	{
                	// The type argument here and the one in the setter must stay the same. If only
                	// one were changed, the getter would request a different record type from the
                	// one the setter stored.
                	return this.GetRelatedEntities<msdyn_opportunitylineresourcecategory>("business_unit_msdyn_opportunitylineresourcecategory", null);
            	}
            	set
            	{
                	// The notification name equals the property name, which is what
                	// property-change listeners match against. Renaming the property without
                	// updating this string would break that match.
                	this.OnPropertyChanging("business_unit_msdyn_opportunitylineresourcecategory");
                	this.SetRelatedEntities<msdyn_opportunitylineresourcecategory>("business_unit_msdyn_opportunitylineresourcecategory", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_opportunitylineresourcecategory");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_opportunitylinetransaction")]
        public System.Collections.Generic.IEnumerable<msdyn_opportunitylinetransaction> business_unit_msdyn_opportunitylinetransaction
        {
            	get
            	{
                	// Because the property name and the relationship name are the same text, one
                	// replacement of this literal covers the attribute, the read, the write and
                	// both notifications.
                	return this.GetRelatedEntities<msdyn_opportunitylinetransaction>("business_unit_msdyn_opportunitylinetransaction", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_opportunitylinetransaction");
                	// The three setter steps run in a fixed order: notify that a change is coming,
                	// store, then notify that it is done. Moving the store outside the two calls
                	// would send listeners a notification that does not match the data.
                	this.SetRelatedEntities<msdyn_opportunitylinetransaction>("business_unit_msdyn_opportunitylinetransaction", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_opportunitylinetransaction");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_opportunitylinetransactioncategory")]
        public System.Collections.Generic.IEnumerable<msdyn_opportunitylinetransactioncategory> business_unit_msdyn_opportunitylinetransactioncategory
        {
            	get
            	{
                	// The getter returns whatever GetRelatedEntities yields, without wrapping it.
                	// Callers should be ready for an empty or a null result before they enumerate
                	// it.
                	return this.GetRelatedEntities<msdyn_opportunitylinetransactioncategory>("business_unit_msdyn_opportunitylinetransactioncategory", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_opportunitylinetransactioncategory");
                	this.SetRelatedEntities<msdyn_opportunitylinetransactioncategory>("business_unit_msdyn_opportunitylinetransactioncategory", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_opportunitylinetransactioncategory");
            	}
        }

        /// <summary>
        /// The schema string, the property name and the type name all end in classificatio and are
        /// used as written. For the lookup to find its entry, the string must equal the
        /// relationship name exactly.
        /// </summary>
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_opportunitylinetransactionclassificatio")]
        public System.Collections.Generic.IEnumerable<msdyn_opportunitylinetransactionclassificatio> business_unit_msdyn_opportunitylinetransactionclassificatio
        {
            	get
            	{
                	return this.GetRelatedEntities<msdyn_opportunitylinetransactionclassificatio>("business_unit_msdyn_opportunitylinetransactionclassificatio", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_opportunitylinetransactionclassificatio");
                	// This key is separate from the one for the order-line relationship whose name
                	// ends in classification. The two properties read and write different entries.
                	this.SetRelatedEntities<msdyn_opportunitylinetransactionclassificatio>("business_unit_msdyn_opportunitylinetransactionclassificatio", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_opportunitylinetransactionclassificatio");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_opportunitypricelist")]
        public System.Collections.Generic.IEnumerable<msdyn_opportunitypricelist> business_unit_msdyn_opportunitypricelist
        {
            	get
            	{
                	// The return type is IEnumerable, so callers get no count, index or add method
                	// from this property. To change the set, assign a whole new sequence through
                	// the setter.
                	return this.GetRelatedEntities<msdyn_opportunitypricelist>("business_unit_msdyn_opportunitypricelist", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_opportunitypricelist");
                	// This setter never enumerates the value itself. Side effects of a lazily
                	// built sequence are therefore not triggered by this line's own code.
                	this.SetRelatedEntities<msdyn_opportunitypricelist>("business_unit_msdyn_opportunitypricelist", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_opportunitypricelist");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderinvoicingdate")]
        public System.Collections.Generic.IEnumerable<msdyn_orderinvoicingdate> business_unit_msdyn_orderinvoicingdate
        {
            	get
            	{
                	// For example, reading this property on a BusinessUnit whose store has nothing
                	// under business_unit_msdyn_orderinvoicingdate returns whatever
                	// GetRelatedEntities yields for a missing key. The wrapper adds no default of
                	// its own.
                	return this.GetRelatedEntities<msdyn_orderinvoicingdate>("business_unit_msdyn_orderinvoicingdate", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_orderinvoicingdate");
                	// The same value object that reached the setter is what gets passed on. The
                	// setter makes no conversion or copy of its own before the store.
                	this.SetRelatedEntities<msdyn_orderinvoicingdate>("business_unit_msdyn_orderinvoicingdate", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderinvoicingdate");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderinvoicingproduct")]
        public System.Collections.Generic.IEnumerable<msdyn_orderinvoicingproduct> business_unit_msdyn_orderinvoicingproduct
        {
            	get
            	{
                	// Reading triggers no notification. Only the setter raises change events, so
                	// observers learn about assignments, not about reads.
                	return this.GetRelatedEntities<msdyn_orderinvoicingproduct>("business_unit_msdyn_orderinvoicingproduct", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_orderinvoicingproduct");
                	this.SetRelatedEntities<msdyn_orderinvoicingproduct>("business_unit_msdyn_orderinvoicingproduct", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderinvoicingproduct");
            	}
        }

        /// <summary>
        /// The key is the full schema string. This relationship and the one ending in
        /// orderinvoicingsetupdate share a prefix, but each property keeps its own entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderinvoicingsetup")]
        public System.Collections.Generic.IEnumerable<msdyn_orderinvoicingsetup> business_unit_msdyn_orderinvoicingsetup
        {
            	get
            	{
                	return this.GetRelatedEntities<msdyn_orderinvoicingsetup>("business_unit_msdyn_orderinvoicingsetup", null);
            	}
            	set
            	{
                	// The notification name differs from the orderinvoicingsetupdate property's
                	// name only by its suffix. A listener that matches names by prefix would see
                	// both properties fire.
                	this.OnPropertyChanging("business_unit_msdyn_orderinvoicingsetup");
                	this.SetRelatedEntities<msdyn_orderinvoicingsetup>("business_unit_msdyn_orderinvoicingsetup", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderinvoicingsetup");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderinvoicingsetupdate")]
        public System.Collections.Generic.IEnumerable<msdyn_orderinvoicingsetupdate> business_unit_msdyn_orderinvoicingsetupdate
        {
            	get
            	{
                	// The read uses the same string as the attribute above, so code that finds
                	// this property through the attribute and code that reads it directly reach
                	// the same related set.
                	return this.GetRelatedEntities<msdyn_orderinvoicingsetupdate>("business_unit_msdyn_orderinvoicingsetupdate", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_orderinvoicingsetupdate");
                	// Passing null as the role here, and again in the getter, is what keeps the
                	// write and the read on one key. A non-null role on only one side would split
                	// them.
                	this.SetRelatedEntities<msdyn_orderinvoicingsetupdate>("business_unit_msdyn_orderinvoicingsetupdate", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderinvoicingsetupdate");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderlineresourcecategory")]
        public System.Collections.Generic.IEnumerable<msdyn_orderlineresourcecategory> business_unit_msdyn_orderlineresourcecategory
        {
            	get
            	{
                	// Worked example: if SetRelatedEntities has stored three
                	// msdyn_orderlineresourcecategory records under this name with a null role,
                	// this call asks for that same key. It does not look under any other
                	// relationship name.
                	return this.GetRelatedEntities<msdyn_orderlineresourcecategory>("business_unit_msdyn_orderlineresourcecategory", null);
            	}
            	set
            	{
                	// If no listener is attached, the setter still runs all three steps in order.
                	// The notifications add no condition to the store.
                	this.OnPropertyChanging("business_unit_msdyn_orderlineresourcecategory");
                	this.SetRelatedEntities<msdyn_orderlineresourcecategory>("business_unit_msdyn_orderlineresourcecategory", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderlineresourcecategory");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderlinetransaction")]
        public System.Collections.Generic.IEnumerable<msdyn_orderlinetransaction> business_unit_msdyn_orderlinetransaction
        {
            	get
            	{
                	// The getter takes no parameters and has no side effects in this code. Reading
                	// it twice gives whatever the base entity holds at each moment.
                	return this.GetRelatedEntities<msdyn_orderlinetransaction>("business_unit_msdyn_orderlinetransaction", null);
            	}
            	set
            	{
                	// Assignment always runs the full changing-store-changed sequence, including
                	// when the value is null. Setting null therefore still notifies listeners.
                	this.OnPropertyChanging("business_unit_msdyn_orderlinetransaction");
                	this.SetRelatedEntities<msdyn_orderlinetransaction>("business_unit_msdyn_orderlinetransaction", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderlinetransaction");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderlinetransactioncategory")]
        public System.Collections.Generic.IEnumerable<msdyn_orderlinetransactioncategory> business_unit_msdyn_orderlinetransactioncategory
        {
            	get
            	{
                	// The generic argument decides which record type the read is typed as. The
                	// relationship string alone selects which stored set is read.
                	return this.GetRelatedEntities<msdyn_orderlinetransactioncategory>("business_unit_msdyn_orderlinetransactioncategory", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_orderlinetransactioncategory");
                	this.SetRelatedEntities<msdyn_orderlinetransactioncategory>("business_unit_msdyn_orderlinetransactioncategory", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderlinetransactioncategory");
            	}
        }

        /// <summary>
        /// This schema name is distinct from the opportunity-line relationship that ends in
        /// classificatio. Each string keys its own entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderlinetransactionclassification")]
        public System.Collections.Generic.IEnumerable<msdyn_orderlinetransactionclassification> business_unit_msdyn_orderlinetransactionclassification
        {
            	get
            	{
                	return this.GetRelatedEntities<msdyn_orderlinetransactionclassification>("business_unit_msdyn_orderlinetransactionclassification", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_orderlinetransactionclassification");
                	// The type here is msdyn_orderlinetransactionclassification, which matches the
                	// full name in the key. Changing only the type, or only the string, would pair
                	// one relationship with a mismatched record type.
                	this.SetRelatedEntities<msdyn_orderlinetransactionclassification>("business_unit_msdyn_orderlinetransactionclassification", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderlinetransactionclassification");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_orderpricelist")]
        public System.Collections.Generic.IEnumerable<msdyn_orderpricelist> business_unit_msdyn_orderpricelist
        {
            	get
            	{
                	// The result is typed by msdyn_orderpricelist, so callers can use that type's
                	// members on each item without a cast at the call site.
                	return this.GetRelatedEntities<msdyn_orderpricelist>("business_unit_msdyn_orderpricelist", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_orderpricelist");
                	// The setter does not check whether the value holds records from other
                	// business units. Whatever the sequence contains is passed on as given.
                	this.SetRelatedEntities<msdyn_orderpricelist>("business_unit_msdyn_orderpricelist", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_orderpricelist");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_payment")]
        public System.Collections.Generic.IEnumerable<msdyn_payment> business_unit_msdyn_payment
        {
            	get
            	{
                	// Reads go to the entity's in-memory related-entity store through
                	// GetRelatedEntities. Nothing in this getter issues a request of its own.
                	return this.GetRelatedEntities<msdyn_payment>("business_unit_msdyn_payment", null);
            	}
            	set
            	{
                	// The changing notification names the property before any state moves. A
                	// listener that reads the property inside its handler still gets the previous
                	// related set.
                	this.OnPropertyChanging("business_unit_msdyn_payment");
                	this.SetRelatedEntities<msdyn_payment>("business_unit_msdyn_payment", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_payment");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_paymentdetail")]
        public System.Collections.Generic.IEnumerable<msdyn_paymentdetail> business_unit_msdyn_paymentdetail
        {
            	get
            	{
                	// Worked example: after the setter stores one msdyn_paymentdetail record under
                	// business_unit_msdyn_paymentdetail, this line asks for that name with a null
                	// role, which is the same key the setter wrote.
                	return this.GetRelatedEntities<msdyn_paymentdetail>("business_unit_msdyn_paymentdetail", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_paymentdetail");
                	this.SetRelatedEntities<msdyn_paymentdetail>("business_unit_msdyn_paymentdetail", null, value);
                	// The changed notification follows the store, so a handler that reads the
                	// property here sees the newly stored set.
                	this.OnPropertyChanged("business_unit_msdyn_paymentdetail");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_paymentmethod")]
        public System.Collections.Generic.IEnumerable<msdyn_paymentmethod> business_unit_msdyn_paymentmethod
        {
            	get
            	{
                	// The getter is a single expression with no branching. Every case, whether the
                	// key is present or absent and the set is empty or not, is handled by
                	// GetRelatedEntities.
                	return this.GetRelatedEntities<msdyn_paymentmethod>("business_unit_msdyn_paymentmethod", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_paymentmethod");
                	// The value is declared as IEnumerable of msdyn_paymentmethod, so the compiler
                	// allows only sequences of that type or a derived type to be assigned.
                	this.SetRelatedEntities<msdyn_paymentmethod>("business_unit_msdyn_paymentmethod", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_paymentmethod");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_paymentterm")]
        public System.Collections.Generic.IEnumerable<msdyn_paymentterm> business_unit_msdyn_paymentterm
        {
            	get
            	{
                	// Both accessors use the literal business_unit_msdyn_paymentterm. If a shared
                	// constant were introduced, it would have to replace all five occurrences at
                	// once.
                	return this.GetRelatedEntities<msdyn_paymentterm>("business_unit_msdyn_paymentterm", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_paymentterm");
                	this.SetRelatedEntities<msdyn_paymentterm>("business_unit_msdyn_paymentterm", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_paymentterm");
            	}
        }

        /// <summary>
        /// The generic type is spelled msdyn_PostAlbum while the schema string is all lower case.
        /// Only the string is passed as the key in these calls, so the two need not match in case.
        /// </summary>
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_postalbum")]
        public System.Collections.Generic.IEnumerable<msdyn_PostAlbum> business_unit_msdyn_postalbum
        {
            	get
            	{
                	return this.GetRelatedEntities<msdyn_PostAlbum>("business_unit_msdyn_postalbum", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_postalbum");
                	// Here the type argument is msdyn_PostAlbum, the same as in the getter. Keep
                	// the two in step if either is edited.
                	this.SetRelatedEntities<msdyn_PostAlbum>("business_unit_msdyn_postalbum", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_postalbum");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_postalcode")]
        public System.Collections.Generic.IEnumerable<msdyn_postalcode> business_unit_msdyn_postalcode
        {
            	get
            	{
                	// Reading has no effect on the store, so the property can be read any number
                	// of times before or after assignments.
                	return this.GetRelatedEntities<msdyn_postalcode>("business_unit_msdyn_postalcode", null);
            	}
            	set
            	{
                	// The three calls do not lock or synchronize. Concurrent assignments from
                	// several threads can interleave their notifications and stores.
                	this.OnPropertyChanging("business_unit_msdyn_postalcode");
                	this.SetRelatedEntities<msdyn_postalcode>("business_unit_msdyn_postalcode", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_postalcode");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_priority")]
        public System.Collections.Generic.IEnumerable<msdyn_priority> business_unit_msdyn_priority
        {
            	get
            	{
                	// Worked example: if no msdyn_priority records have ever been stored under
                	// this name, the result is whatever GetRelatedEntities returns for an absent
                	// key, passed through unchanged.
                	return this.GetRelatedEntities<msdyn_priority>("business_unit_msdyn_priority", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_priority");
                	// The store is the only step that changes state. The calls before and after it
                	// only carry the property name.
                	this.SetRelatedEntities<msdyn_priority>("business_unit_msdyn_priority", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_priority");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_project")]
        public System.Collections.Generic.IEnumerable<msdyn_project> business_unit_msdyn_project
        {
            	get
            	{
                	// For a BusinessUnit holding, say, four msdyn_project records under this name,
                	// the getter yields the same set in whatever order the base entity returns it.
                	// No sorting is added here.
                	return this.GetRelatedEntities<msdyn_project>("business_unit_msdyn_project", null);
            	}
            	set
            	{
                	// Each assignment sends exactly one changing call and, on success, one changed
                	// call, regardless of how many records the value holds.
                	this.OnPropertyChanging("business_unit_msdyn_project");
                	this.SetRelatedEntities<msdyn_project>("business_unit_msdyn_project", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_project");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projectapproval")]
        public System.Collections.Generic.IEnumerable<msdyn_projectapproval> business_unit_msdyn_projectapproval
        {
            	get
            	{
                	// The record type named in the type argument must be the same one used by the
                	// setter below, or reads and writes would disagree on the element type.
                	return this.GetRelatedEntities<msdyn_projectapproval>("business_unit_msdyn_projectapproval", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_projectapproval");
                	// Assigning an empty sequence follows the same path as assigning a full one.
                	// The setter passes it on, and both notifications still run.
                	this.SetRelatedEntities<msdyn_projectapproval>("business_unit_msdyn_projectapproval", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projectapproval");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projectpricelist")]
        public System.Collections.Generic.IEnumerable<msdyn_projectpricelist> business_unit_msdyn_projectpricelist
        {
            	get
            	{
                	// Although the name resembles the opportunity and order price-list
                	// relationships, this string is a key of its own, and those properties read
                	// other entries.
                	return this.GetRelatedEntities<msdyn_projectpricelist>("business_unit_msdyn_projectpricelist", null);
            	}
            	set
            	{
                	// The notification string must stay equal to the property name. Listeners
                	// compare that text, not the relationship attribute.
                	this.OnPropertyChanging("business_unit_msdyn_projectpricelist");
                	this.SetRelatedEntities<msdyn_projectpricelist>("business_unit_msdyn_projectpricelist", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projectpricelist");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projecttask")]
        public System.Collections.Generic.IEnumerable<msdyn_projecttask> business_unit_msdyn_projecttask
        {
            	get
            	{
                	// Worked example: setting two msdyn_projecttask records and then reading gives
                	// a sequence requested by this same schema name and null role, the pair used
                	// at the write.
                	return this.GetRelatedEntities<msdyn_projecttask>("business_unit_msdyn_projecttask", null);
            	}
            	set
            	{
                	// The setter body has three statements and no early return. Every assignment
                	// reaches the store unless the first notification throws.
                	this.OnPropertyChanging("business_unit_msdyn_projecttask");
                	this.SetRelatedEntities<msdyn_projecttask>("business_unit_msdyn_projecttask", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projecttask");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projecttaskdependency")]
        public System.Collections.Generic.IEnumerable<msdyn_projecttaskdependency> business_unit_msdyn_projecttaskdependency
        {
            	get
            	{
                	// The getter applies no filter by dependency kind or by record state. It
                	// returns the whole set stored under this one name.
                	return this.GetRelatedEntities<msdyn_projecttaskdependency>("business_unit_msdyn_projecttaskdependency", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_projecttaskdependency");
                	// The value is passed with a null role, the same as the read. Self-referencing
                	// roles are not used by any property in this class.
                	this.SetRelatedEntities<msdyn_projecttaskdependency>("business_unit_msdyn_projecttaskdependency", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projecttaskdependency");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projecttaskstatususer")]
        public System.Collections.Generic.IEnumerable<msdyn_projecttaskstatususer> business_unit_msdyn_projecttaskstatususer
        {
            	get
            	{
                	// Like every property here, this read names its relationship with a string
                	// literal. A mistyped literal would compile and then silently refer to a
                	// different key.
                	return this.GetRelatedEntities<msdyn_projecttaskstatususer>("business_unit_msdyn_projecttaskstatususer", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_projecttaskstatususer");
                	// The type argument msdyn_projecttaskstatususer ties the stored sequence to
                	// that record type at compile time. Mixed record types cannot be assigned
                	// here.
                	this.SetRelatedEntities<msdyn_projecttaskstatususer>("business_unit_msdyn_projecttaskstatususer", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projecttaskstatususer");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projectteam")]
        public System.Collections.Generic.IEnumerable<msdyn_projectteam> business_unit_msdyn_projectteam
        {
            	get
            	{
                	// For example, reading after an assignment of three msdyn_projectteam records
                	// asks for business_unit_msdyn_projectteam with a null role, the same key the
                	// setter used.
                	return this.GetRelatedEntities<msdyn_projectteam>("business_unit_msdyn_projectteam", null);
            	}
            	set
            	{
                	// If a changing handler throws, the store and the changed call below are both
                	// skipped, and the related set stays as it was.
                	this.OnPropertyChanging("business_unit_msdyn_projectteam");
                	this.SetRelatedEntities<msdyn_projectteam>("business_unit_msdyn_projectteam", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projectteam");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_projecttransactioncategory")]
        public System.Collections.Generic.IEnumerable<msdyn_projecttransactioncategory> business_unit_msdyn_projecttransactioncategory
        {
            	get
            	{
                	// The getter has no error handling of its own, so any exception from
                	// GetRelatedEntities reaches the caller unchanged.
                	return this.GetRelatedEntities<msdyn_projecttransactioncategory>("business_unit_msdyn_projecttransactioncategory", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_projecttransactioncategory");
                	// The setter stores under the category relationship name only. Transaction
                	// records themselves are reached through other properties with their own
                	// names.
                	this.SetRelatedEntities<msdyn_projecttransactioncategory>("business_unit_msdyn_projecttransactioncategory", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_projecttransactioncategory");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_purchaseorder")]
        public System.Collections.Generic.IEnumerable<msdyn_purchaseorder> business_unit_msdyn_purchaseorder
        {
            	get
            	{
                	// Reads for purchase orders use this name alone. Bills, products, receipts and
                	// sub-statuses each have their own relationship key further down.
                	return this.GetRelatedEntities<msdyn_purchaseorder>("business_unit_msdyn_purchaseorder", null);
            	}
            	set
            	{
                	// Worked example: assigning a list of five msdyn_purchaseorder records raises
                	// one changing call named business_unit_msdyn_purchaseorder, stores all five
                	// under that key, then raises one changed call.
                	this.OnPropertyChanging("business_unit_msdyn_purchaseorder");
                	this.SetRelatedEntities<msdyn_purchaseorder>("business_unit_msdyn_purchaseorder", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_purchaseorder");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_purchaseorderbill")]
        public System.Collections.Generic.IEnumerable<msdyn_purchaseorderbill> business_unit_msdyn_purchaseorderbill
        {
            	get
            	{
                	// This name shares the purchaseorder prefix with the property above, but the
                	// lookup uses the whole string, so the bill set is kept apart.
                	return this.GetRelatedEntities<msdyn_purchaseorderbill>("business_unit_msdyn_purchaseorderbill", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_purchaseorderbill");
                	// The setter does not merge the new value with what was stored before. It
                	// passes only the given sequence to SetRelatedEntities.
                	this.SetRelatedEntities<msdyn_purchaseorderbill>("business_unit_msdyn_purchaseorderbill", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_purchaseorderbill");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_purchaseorderproduct")]
        public System.Collections.Generic.IEnumerable<msdyn_purchaseorderproduct> business_unit_msdyn_purchaseorderproduct
        {
            	get
            	{
                	// The same read shape repeats in every property: a literal name, a null role
                	// and a typed result. Only the name and type vary.
                	return this.GetRelatedEntities<msdyn_purchaseorderproduct>("business_unit_msdyn_purchaseorderproduct", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_purchaseorderproduct");
                	// Passing a sequence that contains null items is not checked here. Any
                	// handling of such items is left to SetRelatedEntities.
                	this.SetRelatedEntities<msdyn_purchaseorderproduct>("business_unit_msdyn_purchaseorderproduct", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_purchaseorderproduct");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_purchaseorderreceipt")]
        public System.Collections.Generic.IEnumerable<msdyn_purchaseorderreceipt> business_unit_msdyn_purchaseorderreceipt
        {
            	get
            	{
                	// Receipt records are read by this name, which is distinct from the
                	// receiptproduct relationship that follows, even though one name begins with
                	// the other.
                	return this.GetRelatedEntities<msdyn_purchaseorderreceipt>("business_unit_msdyn_purchaseorderreceipt", null);
            	}
            	set
            	{
                	// This name is also a prefix of
                	// business_unit_msdyn_purchaseorderreceiptproduct. Listeners should compare
                	// whole property names.
                	this.OnPropertyChanging("business_unit_msdyn_purchaseorderreceipt");
                	this.SetRelatedEntities<msdyn_purchaseorderreceipt>("business_unit_msdyn_purchaseorderreceipt", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_purchaseorderreceipt");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_purchaseorderreceiptproduct")]
        public System.Collections.Generic.IEnumerable<msdyn_purchaseorderreceiptproduct> business_unit_msdyn_purchaseorderreceiptproduct
        {
            	get
            	{
                	// Worked example: if two msdyn_purchaseorderreceiptproduct records were stored
                	// earlier by this property's setter, this call requests the same name and null
                	// role and so targets that stored set.
                	return this.GetRelatedEntities<msdyn_purchaseorderreceiptproduct>("business_unit_msdyn_purchaseorderreceiptproduct", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_purchaseorderreceiptproduct");
                	// The sequence type and the key name both refer to receipt products. Keep them
                	// consistent when editing either.
                	this.SetRelatedEntities<msdyn_purchaseorderreceiptproduct>("business_unit_msdyn_purchaseorderreceiptproduct", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_purchaseorderreceiptproduct");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_purchaseordersubstatus")]
        public System.Collections.Generic.IEnumerable<msdyn_purchaseordersubstatus> business_unit_msdyn_purchaseordersubstatus
        {
            	get
            	{
                	// The getter's result depends only on the base entity's current store. No
                	// other property in this class writes under this name.
                	return this.GetRelatedEntities<msdyn_purchaseordersubstatus>("business_unit_msdyn_purchaseordersubstatus", null);
            	}
            	set
            	{
                	// Change notifications for sub-status records carry this exact string,
                	// separate from the purchase-order notification above.
                	this.OnPropertyChanging("business_unit_msdyn_purchaseordersubstatus");
                	this.SetRelatedEntities<msdyn_purchaseordersubstatus>("business_unit_msdyn_purchaseordersubstatus", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_purchaseordersubstatus");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotebookingincident")]
        public System.Collections.Generic.IEnumerable<msdyn_quotebookingincident> business_unit_msdyn_quotebookingincident
        {
            	get
            	{
                	// For a business unit with no stored incidents under this name, the getter
                	// returns GetRelatedEntities' result for an absent key, with no substitution
                	// here.
                	return this.GetRelatedEntities<msdyn_quotebookingincident>("business_unit_msdyn_quotebookingincident", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_quotebookingincident");
                	// The store happens between the two notifications. Code that observes only the
                	// changed event can rely on the new value already being stored.
                	this.SetRelatedEntities<msdyn_quotebookingincident>("business_unit_msdyn_quotebookingincident", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_quotebookingincident");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotebookingproduct")]
        public System.Collections.Generic.IEnumerable<msdyn_quotebookingproduct> business_unit_msdyn_quotebookingproduct
        {
            	get
            	{
                	// Quote-booking products are read under their own name, apart from the
                	// quote-invoicing products handled by the last property.
                	return this.GetRelatedEntities<msdyn_quotebookingproduct>("business_unit_msdyn_quotebookingproduct", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_quotebookingproduct");
                	// The setter accepts any IEnumerable of msdyn_quotebookingproduct, including
                	// arrays and lists, and passes it on as given.
                	this.SetRelatedEntities<msdyn_quotebookingproduct>("business_unit_msdyn_quotebookingproduct", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_quotebookingproduct");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotebookingservice")]
        public System.Collections.Generic.IEnumerable<msdyn_quotebookingservice> business_unit_msdyn_quotebookingservice
        {
            	get
            	{
                	// The service and servicetask relationships share a prefix, but each getter
                	// passes its full literal, so the two sets stay separate.
                	return this.GetRelatedEntities<msdyn_quotebookingservice>("business_unit_msdyn_quotebookingservice", null);
            	}
            	set
            	{
                	// This notification name is a prefix of the servicetask property's name. Exact
                	// string comparison keeps the two apart for listeners.
                	this.OnPropertyChanging("business_unit_msdyn_quotebookingservice");
                	this.SetRelatedEntities<msdyn_quotebookingservice>("business_unit_msdyn_quotebookingservice", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_quotebookingservice");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotebookingservicetask")]
        public System.Collections.Generic.IEnumerable<msdyn_quotebookingservicetask> business_unit_msdyn_quotebookingservicetask
        {
            	get
            	{
                	// Worked example: after setting one msdyn_quotebookingservicetask record,
                	// reading requests business_unit_msdyn_quotebookingservicetask with a null
                	// role, the key used at the write.
                	return this.GetRelatedEntities<msdyn_quotebookingservicetask>("business_unit_msdyn_quotebookingservicetask", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_quotebookingservicetask");
                	// The value goes to the base entity with the same type argument the getter
                	// uses, keeping reads and writes typed alike.
                	this.SetRelatedEntities<msdyn_quotebookingservicetask>("business_unit_msdyn_quotebookingservicetask", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_quotebookingservicetask");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotebookingsetup")]
        public System.Collections.Generic.IEnumerable<msdyn_quotebookingsetup> business_unit_msdyn_quotebookingsetup
        {
            	get
            	{
                	// The read involves only this relationship name. Setup records are not
                	// combined with the other quote-booking sets.
                	return this.GetRelatedEntities<msdyn_quotebookingsetup>("business_unit_msdyn_quotebookingsetup", null);
            	}
            	set
            	{
                	// The changing call precedes the store, as in every setter of this class, so
                	// handlers always run before the data moves.
                	this.OnPropertyChanging("business_unit_msdyn_quotebookingsetup");
                	this.SetRelatedEntities<msdyn_quotebookingsetup>("business_unit_msdyn_quotebookingsetup", null, value);
                	this.OnPropertyChanged("business_unit_msdyn_quotebookingsetup");
            	}
        }

        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quoteinvoicingproduct")]
        public System.Collections.Generic.IEnumerable<msdyn_quoteinvoicingproduct> business_unit_msdyn_quoteinvoicingproduct
        {
            	get
            	{
                	// This is the final relationship in the class. It follows the same pattern of
                	// literal name, null role and typed result as all the properties above.
                	return this.GetRelatedEntities<msdyn_quoteinvoicingproduct>("business_unit_msdyn_quoteinvoicingproduct", null);
            	}
            	set
            	{
                	this.OnPropertyChanging("business_unit_msdyn_quoteinvoicingproduct");
                	// The store uses business_unit_msdyn_quoteinvoicingproduct and a null role,
                	// the pair the getter above reads back.
                	this.SetRelatedEntities<msdyn_quoteinvoicingproduct>("business_unit_msdyn_quoteinvoicingproduct", null, value);
                	// The changed call closes the assignment, matching the changing call two lines
                	// earlier with the same property name.
                	this.OnPropertyChanged("business_unit_msdyn_quoteinvoicingproduct");
            	}
        }
    }
}
