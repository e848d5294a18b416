/*
 * Gives the ProcessSession entity one typed navigation property per relationship whose schema name
 * ends in _ProcessSession, each holding a single related record of its own early-bound type. Every
 * getter looks the record up in the base Entity's related-entities store by relationship schema
 * name with no entity role, and every setter stores it under that same key between a changing and
 * a changed notification that carry the property's name. All of these properties are tagged with
 * the same regardingobjectid attribute name, so they are alternative typed views of one lookup
 * column rather than separate columns. No property keeps a field of its own, so all state lives in
 * the base Entity.
 */
namespace Microsoft.Xrm.Sdk.Types
{
    #region Entities

    #region ProcessSession

    public partial class ProcessSession : global::Microsoft.Xrm.Sdk.Entity, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Metadata-driven code reads both attributes. The logical name ties the property to the
        /// regardingobjectid lookup column on ProcessSession, and the relationship schema name is
        /// the same key that the accessors below pass to the base Entity. The attribute sits on the
        /// ProcessSession side and the property holds one record, so ProcessSession is the
        /// referencing end of a many-to-one link and msdyn_quotelineanalyticsbreakdown is the
        /// referenced end.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineanalyticsbreakdown_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // Reads only what the entity's related-entities collection already holds under
                // this relationship key, and nothing is fetched from the service here. If no entry
                // exists for the key, the result is null. A newly constructed ProcessSession
                // therefore returns null from this property until a retrieve fills the key or the
                // setter assigns a value.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // Runs before the write so that a handler of the changing notification can still
                // read the old related record through the getter. Moving this call below
                // SetRelatedEntity would give such handlers the new value instead.
                this.OnPropertyChanging("msdyn_quotelineanalyticsbreakdown_ProcessSession");
                // Stores the value in the base Entity's related-entities collection, keyed by this
                // relationship schema name and a null primary entity role, which is the key the
                // getter uses. The regardingobjectid entry in the entity's attributes is not
                // written, so reading that column afterwards does not reflect this assignment.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_ProcessSession", null, value);
                // Runs only after the store completes, so a handler that calls the getter sees the
                // newly assigned record. If SetRelatedEntity throws, this line is never reached,
                // and listeners get a changing notification with no matching changed one.
                this.OnPropertyChanged("msdyn_quotelineanalyticsbreakdown_ProcessSession");
            }
        }

        /// <summary>
        /// The schema name literal appears five times in each property: in this attribute, in the
        /// getter, and three times in the setter. The getter and setter find the stored record by
        /// this string alone. If their copies differed, they would read and write different
        /// entries, and the property would seem to lose what was assigned to it.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineinvoiceschedule_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // The type argument is msdyn_quotelineinvoiceschedule, which matches the declared
                // property type. That is why the stored record comes back already typed and the
                // caller needs no cast.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // The notification names the property, not the column regardingobjectid.
                // Data-binding listeners match change notifications by property name. If the
                // property were renamed without renaming this string, bound views would miss the
                // change.
                this.OnPropertyChanging("msdyn_quotelineinvoiceschedule_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotelineinvoiceschedule_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineresourcecategory_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_ProcessSession
        {
            // DebuggerNonUserCode lets a debugger running with Just My Code step over this
            // accessor instead of into it. To stop on reads of this relationship, breakpoints have
            // to be set with Just My Code turned off.
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // Nothing compares the incoming value with the one already stored. Assigning the
                // same msdyn_quotelineresourcecategory instance twice therefore raises both
                // notifications twice, and a notification does not prove that the value changed.
                this.OnPropertyChanging("msdyn_quotelineresourcecategory_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotelineresourcecategory_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinescheduleofvalue_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // Each property reads a different relationship key. For example, after only
                // msdyn_quotelineinvoiceschedule_ProcessSession has been assigned, this getter
                // still returns null. Only an assignment to
                // msdyn_quotelinescheduleofvalue_ProcessSession, or an entry loaded under this
                // key, fills it.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_quotelinescheduleofvalue_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotelinescheduleofvalue_ProcessSession");
            }
        }

        /// <summary>
        /// Like its neighbours, this property is mapped to regardingobjectid, yet its setter writes
        /// only its own relationship key. Nothing in these accessors clears the other navigation
        /// properties when one is set, so several can hold records on the same ProcessSession at
        /// once.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransaction_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction msdyn_quotelinetransaction_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_quotelinetransaction_ProcessSession");
                // Assigning again replaces the entry held under this key instead of adding to it.
                // The getter returns at most one msdyn_quotelinetransaction, even though the store
                // keeps a collection for each relationship.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotelinetransaction_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransactioncategory_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // The null second argument means no primary entity role. The role is part of the
                // key the record is stored under, so the getter and setter must pass the same
                // role. A role matters only for a relationship from an entity to itself, where it
                // tells the two ends apart.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // If an exception escapes a handler of this changing notification, the store on
                // the next line does not run, and the previously held
                // msdyn_quotelinetransactioncategory stays in place.
                this.OnPropertyChanging("msdyn_quotelinetransactioncategory_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotelinetransactioncategory_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransactionclassification_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_ProcessSession", null);
            }
            // Tracing an assignment of a record x: listeners get a changing notification for
            // msdyn_quotelinetransactionclassification_ProcessSession, x is stored under that
            // relationship key, and listeners then get the changed notification. A later read
            // returns x typed as msdyn_quotelinetransactionclassification. Exactly two
            // notifications are raised per assignment.
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_quotelinetransactionclassification_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotelinetransactionclassification_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotepricelist_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist msdyn_quotepricelist_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // Reading raises no notifications and leaves the stored entry as it is. The getter
                // can therefore be called from inside the changing and changed handlers of this or
                // any other property without starting further events.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // Assigning null still raises the changing notification here and the changed one
                // two lines below, both with this property's name. What happens to the stored
                // entry for a null record is decided inside SetRelatedEntity, not in this
                // property.
                this.OnPropertyChanging("msdyn_quotepricelist_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_quotepricelist_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementcharacteristic_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic msdyn_requirementcharacteristic_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // If something places a collection with several records directly in the
                // related-entities store under this key, the getter returns only the first one as
                // msdyn_requirementcharacteristic. The others stay reachable only through the
                // store itself.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_requirementcharacteristic_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_requirementcharacteristic_ProcessSession");
            }
        }

        /// <summary>
        /// The schema name follows the form used throughout this class: the related entity's
        /// logical name first, then _ProcessSession. The same string names the relationship, keys
        /// the stored record and doubles as the property and notification name.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementorganizationunit_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit msdyn_requirementorganizationunit_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // Listeners that watch for regardingobjectid never hear from this setter, because
                // the notifications carry the navigation property's name. A handler that needs to
                // react to any change of the regarding record has to subscribe to all of these
                // property names.
                this.OnPropertyChanging("msdyn_requirementorganizationunit_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_requirementorganizationunit_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementresourcecategory_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory msdyn_requirementresourcecategory_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // Entries reach this key only from outside this accessor, through the setter below
                // or through a retrieve that returns related records for this relationship. Until
                // one of these happens, the getter yields null.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_requirementresourcecategory_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_requirementresourcecategory_ProcessSession");
            }
        }

        /// <summary>
        /// All state for this property lives in the base Entity's related-entities collection.
        /// Clearing that collection empties this navigation property and every other one in the
        /// class at once, and it raises none of their notifications.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementresourcepreference_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference msdyn_requirementresourcepreference_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_requirementresourcepreference_ProcessSession");
                // The write goes to the entity's in-memory related-entities store only. Assigning
                // a msdyn_requirementresourcepreference here sends nothing to the service by
                // itself.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_requirementresourcepreference_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementstatus_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus msdyn_requirementstatus_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // A read between the changing and changed notifications of this same property
                // returns the old msdyn_requirementstatus, because the store happens between them.
                // A read after the changed notification returns the new one.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_requirementstatus_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_requirementstatus_ProcessSession");
            }
        }

        /// <summary>
        /// Another regardingobjectid-mapped view. If code sets both this property and
        /// msdyn_resourceassignmentdetail_ProcessSession, each keeps its own record, and neither
        /// setter overwrites the other's key.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceassignment_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment msdyn_resourceassignment_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourceassignment_ProcessSession");
                // The type argument and the declared type are both msdyn_resourceassignment.
                // Changing one without the other would mismatch what the getter returns and what
                // the setter accepts.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourceassignment_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceassignmentdetail_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // If SetRelatedEntity throws here, listeners have already seen the changing
                // notification for msdyn_resourceassignmentdetail_ProcessSession but will get no
                // changed notification. Handlers that hold state between the two calls should
                // tolerate that.
                this.OnPropertyChanging("msdyn_resourceassignmentdetail_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourceassignmentdetail_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcecategorypricelevel_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // A record added to the store under this key is returned converted to
                // msdyn_resourcecategorypricelevel. A caller reading the property always gets the
                // early-bound type, not the base Entity.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourcecategorypricelevel_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourcecategorypricelevel_ProcessSession");
            }
        }

        /// <summary>
        /// Both attributes hold constant strings, so metadata readers see the same column and
        /// relationship regardless of the value held. Changing the relationship schema name here
        /// without changing the five literals below would make metadata and storage disagree.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcepaytype_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype msdyn_resourcepaytype_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourcepaytype_ProcessSession");
                // The same setter sequence as every other property here, with
                // msdyn_resourcepaytype as the stored type. A record of an unrelated type cannot
                // be assigned, because the property and the generic argument both fix the type at
                // compile time.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourcepaytype_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequest_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest msdyn_resourcerequest_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // Returns null both when nothing was ever stored for this relationship and when
                // the stored collection holds no records. A null result cannot tell those two
                // cases apart.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourcerequest_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourcerequest_ProcessSession");
            }
        }

        /// <summary>
        /// The relationship schema name ends in _ProcessSession like all the others, so it is the
        /// text before that suffix, here msdyn_resourcerequirement, that tells the relationships
        /// apart. Two properties sharing that part would collide on one key.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequirement_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourcerequirement_ProcessSession");
                // Assigning a msdyn_resourcerequirement with a handler attached: the changing
                // handler reads the old record, this call replaces the entry, and the changed
                // handler reads the new record. With no handlers attached, the same store still
                // happens.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourcerequirement_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequirementdetail_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // Reading msdyn_resourcerequirementdetail_ProcessSession after assigning only
                // msdyn_resourcerequirement_ProcessSession returns null. The two names share a
                // prefix, but they are distinct keys, and the lookup uses the whole string.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourcerequirementdetail_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourcerequirementdetail_ProcessSession");
            }
        }

        /// <summary>
        /// The regardingobjectid mapping here means the same column as on all the other properties.
        /// Only the relationship schema name, and with it the stored entry, separates this property
        /// from its neighbours.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceterritory_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_resourceterritory_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_resourceterritory_ProcessSession");
            }
        }

        /// <summary>
        /// msdyn_rma, msdyn_rmaproduct, msdyn_rmareceipt, msdyn_rmareceiptproduct and
        /// msdyn_rmasubstatus are separate relationships with separate keys. Filling one of these
        /// five properties leaves the other four unchanged.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rma_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rma_ProcessSession");
                // The stored entry is keyed by the relationship alone, not by the record's id.
                // Assigning a different msdyn_rma replaces the one held, even if both records
                // exist on the service.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rma_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmaproduct_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rmaproduct_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rmaproduct_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmareceipt_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // The getter does not check that the returned msdyn_rmareceipt still exists on the
                // service. It reports whatever was last stored or loaded under this key on this
                // in-memory entity.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rmareceipt_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rmareceipt_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmareceiptproduct_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // Because the changing notification is raised unconditionally, a listener that
                // counts changes of msdyn_rmareceiptproduct_ProcessSession sees one per
                // assignment, including assignments of the value already held.
                this.OnPropertyChanging("msdyn_rmareceiptproduct_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rmareceiptproduct_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmasubstatus_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rmasubstatus_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rmasubstatus_ProcessSession");
            }
        }

        /// <summary>
        /// The notification string, the relationship schema name and the property name are the same
        /// text here. If the property is ever renamed, the notification strings must follow the new
        /// property name, while the relationship schema name must keep its value.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rolecompetencyrequirement_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rolecompetencyrequirement_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rolecompetencyrequirement_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_roleutilization_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_roleutilization msdyn_roleutilization_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // The getter takes no lock and reads the shared related-entities store directly.
                // Concurrent assignments from other threads to this entity decide which
                // msdyn_roleutilization a read observes.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_roleutilization_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_roleutilization_ProcessSession");
            }
        }

        /// <summary>
        /// msdyn_rtv, msdyn_rtvproduct and msdyn_rtvsubstatus follow the same pattern as the rma
        /// group above. Each keeps one record under its own relationship key on the shared
        /// regardingobjectid mapping.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtv_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rtv_ProcessSession");
                // Between the two notification calls, this line is the only place where the value
                // passes into the base Entity. Any extra handling of a msdyn_rtv assignment has to
                // happen in the notification handlers or around this call.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rtv_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtvproduct_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rtvproduct_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rtvproduct_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtvsubstatus_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // With nothing stored under msdyn_rtvsubstatus_ProcessSession, this returns null,
                // even if msdyn_rtv_ProcessSession or msdyn_rtvproduct_ProcessSession holds a
                // record.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_rtvsubstatus_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_rtvsubstatus_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_scheduleboardsetting_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting msdyn_scheduleboardsetting_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // The read goes through the generic GetRelatedEntity with
                // msdyn_scheduleboardsetting, so no separate conversion code is needed here.
                // Adding a similar property only needs a new type argument and schema name.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_scheduleboardsetting_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_scheduleboardsetting_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_schedulingparameter_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter msdyn_schedulingparameter_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_schedulingparameter_ProcessSession");
                // The second argument stays null, matching the getter above. Passing an entity
                // role on one side only would store and look up under different keys.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_schedulingparameter_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_servicetasktype_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype msdyn_servicetasktype_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // This getter is independent of the setter's notifications. A value loaded into
                // the store under this key by a retrieve is returned here even though no changing
                // or changed notification was raised for it.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_servicetasktype_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_servicetasktype_ProcessSession");
            }
        }

        /// <summary>
        /// The schema name msdyn_shipvia_ProcessSession is used unchanged as the key and as the
        /// property name. All five copies in this property must be kept identical.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_shipvia_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_shipvia_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_shipvia_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_systemuserschedulersetting_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_systemuserschedulersetting_ProcessSession");
                // Assigning a msdyn_systemuserschedulersetting only updates this relationship's
                // entry. Other navigation properties and the entity's attribute values remain as
                // they were.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_systemuserschedulersetting_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_taxcode_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_taxcode msdyn_taxcode_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // msdyn_taxcode_ProcessSession and msdyn_taxcodedetail_ProcessSession are separate
                // keys. Reading this property returns only a record stored for the taxcode
                // relationship.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_taxcode_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_taxcode_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_taxcodedetail_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail msdyn_taxcodedetail_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // The changing notification names msdyn_taxcodedetail_ProcessSession. A listener
                // subscribed only to msdyn_taxcode_ProcessSession does not hear about assignments
                // to this property.
                this.OnPropertyChanging("msdyn_taxcodedetail_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_taxcodedetail_ProcessSession");
            }
        }

        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeentry_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_timeentry msdyn_timeentry_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                // The record returned here is the msdyn_timeentry held under this key at the time
                // of the call. Later assignments through the setter replace the entry, so a caller
                // that keeps an earlier result holds the previous record, not the current one.
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_timeentry_ProcessSession");
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_timeentry_ProcessSession");
            }
        }

        /// <summary>
        /// To add another relationship of this kind, copy one property whole. Then change the type
        /// in the declaration and in both generic arguments, and change all five copies of the
        /// schema name together. A stale copy would make the getter, setter or notifications refer
        /// to another relationship.
        /// </summary>
        [global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"), global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timegroup_ProcessSession")]
        public global::Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_ProcessSession
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_ProcessSession", null);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                this.OnPropertyChanging("msdyn_timegroup_ProcessSession");
                // This is the setter of the last property in the class, and it uses the same
                // sequence as all the others: notify changing, store under the relationship key
                // with no role, notify changed.
                this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_timegroup_ProcessSession");
            }
        }
    }

    #endregion

    #endregion
}
