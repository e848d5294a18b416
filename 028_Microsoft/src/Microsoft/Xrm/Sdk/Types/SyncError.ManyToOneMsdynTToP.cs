/*
 * Adds typed navigation properties to the SyncError entity class. Each property exposes the one
 * record on the single-valued side of a named relationship, and all of them are tagged with the
 * same regardingobjectid column. Each getter reads that record from the entity's in-memory
 * related-entity collection through GetRelatedEntity, keyed by the relationship name with a null
 * role. Each setter writes through SetRelatedEntity under the same key. Setters call
 * OnPropertyChanging before the write and OnPropertyChanged after it, both with the property's own
 * name. The properties share no state apart from that collection, and each one uses its own key.
 */
namespace Microsoft.Xrm.Sdk.Types
{
    public partial class SyncError : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Every property below carries the same regardingobjectid column name. The relationship
        /// name, not the column, is what keeps them apart, so this property only sees a record
        /// stored under msdyn_timeentry_SyncErrors.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeentry_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timeentry msdyn_timeentry_SyncErrors
        {
            // Reading makes no server call. It returns whatever the related-entity collection
            // holds for this key, and null when nothing was stored or loaded under it.
            get
            {
                // The null second argument means the key carries no entity role. A record stored
                // under the same name but with a role set sits under a different key and is not
                // found here.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_SyncErrors", null);
            }
            set
            {
                // Called before the write, so a handler can still read the old time entry through
                // the getter at this point.
                this.OnPropertyChanging("msdyn_timeentry_SyncErrors");
                // This must use the same literal and null role as the getter. If either differed,
                // an assigned value would be stored where the getter never looks.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_SyncErrors", null, value);
                // Called only after the write succeeds. If SetRelatedEntity throws, this line is
                // skipped, so listeners see a change announced that never completes.
                this.OnPropertyChanged("msdyn_timeentry_SyncErrors");
            }
        }

        /// <summary>
        /// Same column as the property above, but a different relationship key. For example, after
        /// assigning msdyn_timeentry_SyncErrors, reading this property still yields null because
        /// the two keys differ.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timegroup_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_SyncErrors
        {
            get
            {
                // The type argument makes the result come back as msdyn_timegroup, so callers get
                // the typed record straight from the accessor.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_SyncErrors", null);
            }
            set
            {
                // No equality check comes first. Assigning the value already held still calls both
                // notification methods and rewrites the entry under this key.
                this.OnPropertyChanging("msdyn_timegroup_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_timegroup_SyncErrors");
            }
        }

        /// <summary>
        /// The string in RelationshipSchemaNameAttribute must stay equal to the literal used in the
        /// accessor below. If only one is renamed, code that reads the attribute and this accessor
        /// address different keys.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timegroupdetail_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_SyncErrors", null);
            }
            set
            {
                // The name passed to the notification methods is the property name, which is what
                // INotifyPropertyChanged listeners match on. Here it happens to equal the
                // relationship name, so renaming the property means changing this literal too.
                this.OnPropertyChanging("msdyn_timegroupdetail_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_timegroupdetail_SyncErrors");
            }
        }

        /// <summary>
        /// Because each relationship has its own key, several of these properties can hold records
        /// at once on one SyncError. Nothing in this class clears the others when one is set.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeoffcalendar_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_timeoffcalendar_SyncErrors");
                // Assigning null takes this same path, so clearing the relationship also calls
                // both notification methods around the write.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_timeoffcalendar_SyncErrors");
            }
        }

        /// <summary>
        /// The setter and getter here act as a pair on one key. Assigning a time-off request and
        /// then reading returns the record stored under msdyn_timeoffrequest_SyncErrors with a null
        /// role.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeoffrequest_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_SyncErrors", null);
            }
            set
            {
                // The name handed to OnPropertyChanging is msdyn_timeoffrequest_SyncErrors. A
                // listener filtering on regardingobjectid would not match, because the column name
                // is never passed to either notification method.
                this.OnPropertyChanging("msdyn_timeoffrequest_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_timeoffrequest_SyncErrors");
            }
        }

        /// <summary>
        /// Like its neighbours, this property keeps no field of its own in this class. All of its
        /// state lives in the base entity's related-entity collection.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategory_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_SyncErrors
        {
            get
            {
                // Every read goes back to the collection, so a record placed under this key by any
                // other route on the same entity shows up here on the next read.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_transactioncategory_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactioncategory_SyncErrors");
            }
        }

        /// <summary>
        /// Shares the regardingobjectid column with every other property here. On the client, only
        /// this property's relationship key separates its value from the rest.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategoryclassification_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_SyncErrors", null);
            }
            set
            {
                // The order of calling Changing, then writing, then calling Changed matters to
                // handlers that compare old and new values. Moving the write above this line would
                // hide the old value from them.
                this.OnPropertyChanging("msdyn_transactioncategoryclassification_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactioncategoryclassification_SyncErrors");
            }
        }

        /// <summary>
        /// The relationship name on this property is the longest so far, but it is passed as a
        /// plain literal, so its length has no effect on lookup or storage.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategoryhierarchyelement_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_SyncErrors
        {
            get
            {
                // A null result does not tell why it is null. This getter cannot distinguish a key
                // that was never filled from one that was assigned null.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_transactioncategoryhierarchyelement_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactioncategoryhierarchyelement_SyncErrors");
            }
        }

        /// <summary>
        /// Read and write both use the relationship-name key with a null role, so the value set
        /// here comes back unchanged from the getter on the same instance.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategorypricelevel_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_transactioncategorypricelevel_SyncErrors");
                // The typed msdyn_transactioncategorypricelevel argument means only that type can
                // be assigned through this property. A plain Entity would have to be converted to
                // it first.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactioncategorypricelevel_SyncErrors");
            }
        }

        /// <summary>
        /// The property name, the relationship attribute and the three literals in the accessor are
        /// all the same string. Keeping them equal is what ties notifications, reads and writes to
        /// one relationship.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactionconnection_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_SyncErrors
        {
            get
            {
                // Reads are side-effect free: calling the getter twice without a set in between
                // returns the same stored record both times.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_transactionconnection_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactionconnection_SyncErrors");
            }
        }

        /// <summary>
        /// As with the other navigation properties, the column attribute only records which lookup
        /// this relationship uses. The accessor itself never touches the regardingobjectid
        /// attribute value.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactionorigin_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_SyncErrors", null);
            }
            set
            {
                // Setting this property does not call the notification methods for any other
                // property, even though they all share the regardingobjectid column.
                this.OnPropertyChanging("msdyn_transactionorigin_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactionorigin_SyncErrors");
            }
        }

        /// <summary>
        /// Example trace: assign a msdyn_transactiontype record r, and SetRelatedEntity stores r
        /// under msdyn_transactiontype_SyncErrors with a null role. The getter then reads that same
        /// key back and returns r.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactiontype_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_SyncErrors", null);
            }
            set
            {
                // The notification pair brackets exactly one write. No other state on the entity
                // changes between the two calls.
                this.OnPropertyChanging("msdyn_transactiontype_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_transactiontype_SyncErrors");
            }
        }

        /// <summary>
        /// This property mirrors the others line for line. A change to how one of them stores or
        /// notifies has to be repeated in each to keep them consistent.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_uniquenumber_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber msdyn_uniquenumber_SyncErrors
        {
            get
            {
                // The getter never writes to the collection, so reading an empty relationship adds
                // no entry and leaves the entity unchanged.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>("msdyn_uniquenumber_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_uniquenumber_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>("msdyn_uniquenumber_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_uniquenumber_SyncErrors");
            }
        }

        /// <summary>
        /// Each property gives typed access to one relationship. Which related type a given error
        /// actually points to is recorded in regardingobjectid, not in this class.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_userworkhistory_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory msdyn_userworkhistory_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_SyncErrors", null);
            }
            set
            {
                // The changing call comes first so that a handler which cancels nothing but logs
                // the old user work history record still sees it.
                this.OnPropertyChanging("msdyn_userworkhistory_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_userworkhistory_SyncErrors");
            }
        }

        /// <summary>
        /// The relationship key is case sensitive as a string. The literal must keep the exact
        /// casing used in the attribute above for reads and writes to match.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_wallsavedquery_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery msdyn_wallsavedquery_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>("msdyn_wallsavedquery_SyncErrors", null);
            }
            set
            {
                // Raised even when value is null, so clearing the saved query link is visible to
                // listeners in the same way as setting one.
                this.OnPropertyChanging("msdyn_wallsavedquery_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>("msdyn_wallsavedquery_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_wallsavedquery_SyncErrors");
            }
        }

        /// <summary>
        /// The attribute pair declares the column and the relationship for this accessor. The
        /// accessor relies only on the relationship string, passed again as a literal.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_wallsavedqueryusersettings_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings msdyn_wallsavedqueryusersettings_SyncErrors
        {
            get
            {
                // No caching or conversion logic lives here; the SDK method does the lookup and
                // returns the typed result, or null when nothing is stored.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_wallsavedqueryusersettings_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_wallsavedqueryusersettings_SyncErrors");
            }
        }

        /// <summary>
        /// Warehouse records reach this SyncError through the shared regardingobjectid column. On
        /// the client, this property reads and writes only its own relationship entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_warehouse_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_warehouse_SyncErrors");
                // The value is stored as given, with no null or type check in this setter. Any
                // validation happens inside SetRelatedEntity.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_warehouse_SyncErrors");
            }
        }

        /// <summary>
        /// Setting this and then setting msdyn_workorder_SyncErrors leaves both entries present.
        /// Each getter returns only its own, so a reader must know which relationship to ask.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workhourtemplate_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate msdyn_workhourtemplate_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_SyncErrors", null);
            }
            set
            {
                // Both notification calls use the identical literal. A mismatch between them would
                // make listeners see a change start for one name and end for another.
                this.OnPropertyChanging("msdyn_workhourtemplate_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workhourtemplate_SyncErrors");
            }
        }

        /// <summary>
        /// Work order is one of several related types in this class that share the same column.
        /// Each is a separate property because each relationship has its own name.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorder_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_SyncErrors
        {
            get
            {
                // Returns null until something sets or loads this relationship on the instance, so
                // callers should check for null before using the record.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorder_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorder_SyncErrors");
            }
        }

        /// <summary>
        /// Same pattern as the work order property just above, but under a separate key.
        /// Characteristic and work order links never overwrite each other.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workordercharacteristic_SyncErrors");
                // The write replaces whatever was under this key. Assigning a second
                // characteristic drops the first one from this relationship entry.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workordercharacteristic_SyncErrors");
            }
        }

        /// <summary>
        /// The property name is long, but it is the exact relationship name the accessor passes.
        /// Shortening it would require changing all five occurrences together.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderdetailsgenerationqueue_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_SyncErrors", null);
            }
            set
            {
                // The changing call runs even if the setter is about to fail, since nothing is
                // checked before it.
                this.OnPropertyChanging("msdyn_workorderdetailsgenerationqueue_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorderdetailsgenerationqueue_SyncErrors");
            }
        }

        /// <summary>
        /// Like every property in this class, this one has a getter and a setter and no other
        /// members, so the whole contract is the key string and the notification order.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderincident_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_SyncErrors
        {
            get
            {
                // Reads the incident record by relationship name and null role. A value stored
                // under the same name with a role set would not be returned here.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderincident_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorderincident_SyncErrors");
            }
        }

        /// <summary>
        /// Reading this property is independent of the work order property: a SyncError can hold a
        /// work order product link without any work order link being set.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderproduct_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderproduct_SyncErrors");
                // The generic argument restricts assigned values to msdyn_workorderproduct,
                // checked at compile time rather than at run time.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorderproduct_SyncErrors");
            }
        }

        /// <summary>
        /// The relationship key and the property name match exactly, which lets a maintainer find
        /// the relationship from a notification name without a lookup table.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_SyncErrors", null);
            }
            set
            {
                // Notification order is the same as in every other setter here. Handlers written
                // for one property behave the same for this one.
                this.OnPropertyChanging("msdyn_workorderresourcerestriction_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorderresourcerestriction_SyncErrors");
            }
        }

        /// <summary>
        /// As with its neighbours, the column attribute is declarative only. Setting this property
        /// does not write a regardingobjectid attribute value in the code shown.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderservice_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderservice_SyncErrors");
                // After this call, reading the getter returns value, as long as nothing else on
                // the entity changed the entry in between.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorderservice_SyncErrors");
            }
        }

        /// <summary>
        /// Service task and service records are kept under separate keys, so setting one leaves the
        /// other's getter result as it was.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workorderservicetask_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_SyncErrors", null);
            }
            set
            {
                // Raised with the property name. Listeners subscribed for all properties get this
                // name and can switch on it.
                this.OnPropertyChanging("msdyn_workorderservicetask_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workorderservicetask_SyncErrors");
            }
        }

        /// <summary>
        /// The type argument in both accessors must stay msdyn_workordersubstatus. Changing only
        /// one would let the getter and setter disagree on the stored type.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workordersubstatus_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus msdyn_workordersubstatus_SyncErrors
        {
            get
            {
                // The lookup is by string at run time. A typo in this literal would compile but
                // always read an empty entry.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workordersubstatus_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workordersubstatus_SyncErrors");
            }
        }

        /// <summary>
        /// A work order type link stored here does not make the work order property non-null; each
        /// relationship is filled only through its own key.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_workordertype_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workordertype msdyn_workordertype_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_SyncErrors", null);
            }
            set
            {
                // Nothing between this call and the write can fail except SetRelatedEntity itself,
                // so Changed is skipped only when that call throws.
                this.OnPropertyChanging("msdyn_workordertype_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_SyncErrors", null, value);
                this.OnPropertyChanged("msdyn_workordertype_SyncErrors");
            }
        }

        /// <summary>
        /// Unlike the prefixed names above, this relationship name has no prefix, but it is handled
        /// the same way: the name string is the key.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("NewProcess_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.NewProcess NewProcess_SyncErrors
        {
            get
            {
                // The returned NewProcess is whatever is stored under NewProcess_SyncErrors, or
                // null if nothing is there.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.NewProcess>("NewProcess_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("NewProcess_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.NewProcess>("NewProcess_SyncErrors", null, value);
                this.OnPropertyChanged("NewProcess_SyncErrors");
            }
        }

        /// <summary>
        /// The offline command definition link uses the same column and accessor pattern; only the
        /// key and the type argument differ from the properties around it.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OfflineCommandDefinition_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.OfflineCommandDefinition OfflineCommandDefinition_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OfflineCommandDefinition>("OfflineCommandDefinition_SyncErrors", null);
            }
            set
            {
                // The Changing call comes before the write, so a handler reading
                // OfflineCommandDefinition_SyncErrors here sees the previous value.
                this.OnPropertyChanging("OfflineCommandDefinition_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OfflineCommandDefinition>("OfflineCommandDefinition_SyncErrors", null, value);
                this.OnPropertyChanged("OfflineCommandDefinition_SyncErrors");
            }
        }

        /// <summary>
        /// Opportunity, its close activity, product and sales process each have their own property
        /// below. Each reads and writes only its own relationship entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Opportunity_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_SyncErrors", null);
            }
            set
            {
                // Setting an opportunity here does not fill OpportunityClose_SyncErrors or
                // OpportunityProduct_SyncErrors; those keys stay as they were.
                this.OnPropertyChanging("Opportunity_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_SyncErrors", null, value);
                this.OnPropertyChanged("Opportunity_SyncErrors");
            }
        }

        /// <summary>
        /// Follows the opportunity property, but stores under OpportunityClose_SyncErrors. The two
        /// links never share an entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunityClose_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.OpportunityClose OpportunityClose_SyncErrors
        {
            get
            {
                // Read through the typed generic call, so the result is an OpportunityClose or
                // null.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityClose>("OpportunityClose_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("OpportunityClose_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityClose>("OpportunityClose_SyncErrors", null, value);
                this.OnPropertyChanged("OpportunityClose_SyncErrors");
            }
        }

        /// <summary>
        /// Example: assigning product p and then reading Opportunity_SyncErrors still returns
        /// whatever that key held before, because p went to OpportunityProduct_SyncErrors.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunityProduct_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.OpportunityProduct OpportunityProduct_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityProduct>("OpportunityProduct_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("OpportunityProduct_SyncErrors");
                // Uses the same null role as the getter above, which is what lets the stored
                // product be read back.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityProduct>("OpportunityProduct_SyncErrors", null, value);
                this.OnPropertyChanged("OpportunityProduct_SyncErrors");
            }
        }

        /// <summary>
        /// The sales process link sits under its own key. Process-related records elsewhere in this
        /// class, such as ProcessStage_SyncErrors, are separate entries.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunitySalesProcess_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess OpportunitySalesProcess_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("OpportunitySalesProcess_SyncErrors", null);
            }
            set
            {
                // Both notification calls fire for every assignment here, including repeats of the
                // same record.
                this.OnPropertyChanging("OpportunitySalesProcess_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("OpportunitySalesProcess_SyncErrors", null, value);
                this.OnPropertyChanged("OpportunitySalesProcess_SyncErrors");
            }
        }

        /// <summary>
        /// Order close is kept separate from the opportunity close property above; the relationship
        /// names differ, so the entries differ.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OrderClose_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.OrderClose OrderClose_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OrderClose>("OrderClose_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("OrderClose_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OrderClose>("OrderClose_SyncErrors", null, value);
                this.OnPropertyChanged("OrderClose_SyncErrors");
            }
        }

        /// <summary>
        /// The organization link works like the others: one relationship name, a null role, and a
        /// typed read and write.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Organization_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.Organization Organization_SyncErrors
        {
            get
            {
                // Returns null when no organization is stored under this key on the instance.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("Organization_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("Organization_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("Organization_SyncErrors", null, value);
                this.OnPropertyChanged("Organization_SyncErrors");
            }
        }

        /// <summary>
        /// Setting a phone call here does not touch PhoneToCaseProcess_SyncErrors just below, even
        /// though the names share a prefix.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PhoneCall_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.PhoneCall PhoneCall_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>("PhoneCall_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("PhoneCall_SyncErrors");
                // The write is keyed on the full string PhoneCall_SyncErrors. Prefix overlap with
                // other names has no effect on lookup.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>("PhoneCall_SyncErrors", null, value);
                this.OnPropertyChanged("PhoneCall_SyncErrors");
            }
        }

        /// <summary>
        /// The relationship name keeps its mixed casing. The same casing is required in every
        /// literal so that the getter finds what the setter stored.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PhoneToCaseProcess_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess PhoneToCaseProcess_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("PhoneToCaseProcess_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("PhoneToCaseProcess_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("PhoneToCaseProcess_SyncErrors", null, value);
                this.OnPropertyChanged("PhoneToCaseProcess_SyncErrors");
            }
        }

        /// <summary>
        /// Position records are linked through their own relationship entry, which has the same
        /// shape as every other property in this class.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Position_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.Position Position_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Position>("Position_SyncErrors", null);
            }
            set
            {
                // The notification name matches the property name exactly, which is what binding
                // listeners compare against.
                this.OnPropertyChanging("Position_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Position>("Position_SyncErrors", null, value);
                this.OnPropertyChanged("Position_SyncErrors");
            }
        }

        /// <summary>
        /// PostFollow uses the same shared column. The relationship string alone routes the value
        /// to its entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PostFollow_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.PostFollow PostFollow_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PostFollow>("PostFollow_SyncErrors", null);
            }
            set
            {
                // Raised before the write, so the changing handler sees the current PostFollow
                // record, if any.
                this.OnPropertyChanging("PostFollow_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PostFollow>("PostFollow_SyncErrors", null, value);
                this.OnPropertyChanged("PostFollow_SyncErrors");
            }
        }

        /// <summary>
        /// Price level links are independent of the transaction category price level property
        /// earlier in this class; the keys and types differ.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PriceLevel_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.PriceLevel PriceLevel_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PriceLevel>("PriceLevel_SyncErrors", null);
            }
            set
            {
                // The setter does nothing beyond the notification pair and the keyed write, so its
                // cost is one collection update plus whatever the handlers do.
                this.OnPropertyChanging("PriceLevel_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PriceLevel>("PriceLevel_SyncErrors", null, value);
                this.OnPropertyChanged("PriceLevel_SyncErrors");
            }
        }

        /// <summary>
        /// Process session, stage and trigger each get their own property. Setting one never
        /// changes the others' getter results.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProcessSession_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.ProcessSession ProcessSession_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("ProcessSession_SyncErrors", null);
            }
            set
            {
                // The Changing call is raised even if value is null.
                this.OnPropertyChanging("ProcessSession_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessSession>("ProcessSession_SyncErrors", null, value);
                this.OnPropertyChanged("ProcessSession_SyncErrors");
            }
        }

        /// <summary>
        /// Stage records are read and written only under ProcessStage_SyncErrors with a null role.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProcessStage_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.ProcessStage ProcessStage_SyncErrors
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("ProcessStage_SyncErrors", null);
            }
            set
            {
                // As in every setter in this class, Changing, the write and Changed run in that
                // order.
                this.OnPropertyChanging("ProcessStage_SyncErrors");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("ProcessStage_SyncErrors", null, value);
                this.OnPropertyChanged("ProcessStage_SyncErrors");
            }
        }

        /// <summary>
        /// The last navigation property follows the same shape as all the others: the shared column
        /// attribute, its own relationship name, and a typed get and set on that key.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProcessTrigger_SyncErrors")]
        public Microsoft.Xrm.Sdk.Types.ProcessTrigger ProcessTrigger_SyncErrors
        {
            get
            {
                // Reads the trigger record from the related-entity collection, and returns null
                // when this key holds nothing.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessTrigger>("ProcessTrigger_SyncErrors", null);
            }
            set
            {
                this.OnPropertyChanging("ProcessTrigger_SyncErrors");
                // Stores the trigger under ProcessTrigger_SyncErrors with a null role, so the
                // getter above returns it on the next read.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessTrigger>("ProcessTrigger_SyncErrors", null, value);
                // Called last, once the new trigger is in place. Handlers reading the property
                // here get the value just assigned.
                this.OnPropertyChanged("ProcessTrigger_SyncErrors");
            }
        }
    }
}
