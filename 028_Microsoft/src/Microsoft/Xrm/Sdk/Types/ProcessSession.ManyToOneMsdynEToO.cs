#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
    /// <summary>
    ///  
    /// 'ProcessSession'.<br />
    /// Process session
    /// </summary>
    public partial class ProcessSession : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// 1:N, 'msdyn_expense_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expense_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_ProcessSession
        {
            get
            {
                // Builds the lookup key from the schema name "msdyn_expense_ProcessSession" and a
                // null primary entity role, then reads the matching entry in the in-memory
                // related-entities collection. No server request happens here, so the result
                // reflects only what was loaded or assigned earlier.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_ProcessSession", null);
            }
            set
            {
                // Runs while the previous expense record is still stored, so a listener that
                // reacts to the changing notification can still read the old value through the
                // getter.
                this.OnPropertyChanging("msdyn_expense_ProcessSession");
                // This schema name must stay identical to the one in the getter and in the
                // RelationshipSchemaName attribute above. If they drift apart, a value written
                // here is stored under a key the getter never looks up.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_ProcessSession", null, value);
                // Runs only after SetRelatedEntity returns, so listeners that read the property
                // see the new value. If the store throws, this line is skipped and the changing
                // notification gets no matching changed notification.
                this.OnPropertyChanged("msdyn_expense_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_expensecategory_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensecategory_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_ProcessSession
        {
            get
            {
                // The type argument sets the type of the returned record. It must match the
                // declared property type msdyn_expensecategory, or the return statement does not
                // compile.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_ProcessSession", null);
            }
            set
            {
                // Passes the property name, which here is the same text as the relationship schema
                // name. Binding code matches change events to properties by this name.
                this.OnPropertyChanging("msdyn_expensecategory_ProcessSession");
                // A null assignment is passed straight to SetRelatedEntity, so what happens to the
                // stored entry in that case is decided there, not in this setter.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_expensecategory_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_expensereceipt_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensereceipt_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt msdyn_expensereceipt_ProcessSession
        {
            get
            {
                // All the properties in this part of the class share the column name
                // regardingobjectid, so only the schema name passed here separates the receipt
                // relationship from the others.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_expensereceipt_ProcessSession");
                // Contacts no server; the assignment changes only this entity object in memory.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_expensereceipt_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_fact_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fact_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_ProcessSession
        {
            get
            {
                // The null second argument is the primary entity role. A role only tells apart the
                // two sides of a relationship that links an entity to itself, so a null role keys
                // the entry by schema name alone.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_ProcessSession", null);
            }
            set
            {
                // The three calls run in a fixed order: notify changing, store, notify changed.
                // Putting the changed call before the store would tell listeners the value had
                // changed while the getter still returned the previous msdyn_fact record.
                this.OnPropertyChanging("msdyn_fact_ProcessSession");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_fact_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_fieldcomputation_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldcomputation_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_ProcessSession
        {
            get
            {
                // Example: the key looked up is ("msdyn_fieldcomputation_ProcessSession", null
                // role). An entry stored under the same schema name with a Referencing or
                // Referenced role is a different key and is not returned here.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_fieldcomputation_ProcessSession");
                // Stores the assigned record under the same key the getter reads, so a later get
                // on this object finds an entry there without any retrieve.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_fieldcomputation_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_fieldservicepricelistitem_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicepricelistitem_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_ProcessSession
        {
            get
            {
                // The property is single-valued: it yields at most one
                // msdyn_fieldservicepricelistitem, the one record this session refers to through
                // this relationship.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_ProcessSession", null);
            }
            set
            {
                // The literal is the property name as binding code sees it. If the property is
                // renamed without updating this literal and the one on the changed call, listeners
                // watch a name that never fires.
                this.OnPropertyChanging("msdyn_fieldservicepricelistitem_ProcessSession");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_fieldservicepricelistitem_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_fieldservicesetting_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_ProcessSession
        {
            get
            {
                // Returns something only if the related-entities collection already holds an entry
                // for this key, placed either by this setter or by whatever filled the entity
                // beforehand.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_fieldservicesetting_ProcessSession");
                // Builds the key the same way the getter does, from schema name
                // msdyn_fieldservicesetting_ProcessSession and a null role, so set and get stay
                // paired.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_fieldservicesetting_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_fieldservicesystemjob_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicesystemjob_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob msdyn_fieldservicesystemjob_ProcessSession
        {
            get
            {
                // Each access repeats the lookup instead of caching a field, so a change made
                // directly to the base RelatedEntities collection under this key shows here at
                // once.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_fieldservicesystemjob_ProcessSession");
                // If SetRelatedEntity throws here, the changing notification from the line above
                // has already gone out with no changed notification to follow.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_fieldservicesystemjob_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_findworkevent_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_findworkevent_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_ProcessSession
        {
            get
            {
                // The compiler does not check the schema-name string. A typo would still build and
                // would look up a key that nothing stores under.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_findworkevent_ProcessSession");
                // Passes this property's schema name unchanged, so the write lands on the
                // relationship the mapping attribute names for msdyn_findworkevent.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_findworkevent_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_incidenttype_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttype_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_ProcessSession
        {
            get
            {
                // Reads only its own key, so the incident type entry is independent of the entries
                // behind the expense, journal or other regarding properties on the same session.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_incidenttype_ProcessSession");
                // Writes only under the msdyn_incidenttype_ProcessSession key; no other
                // relationship key on the session is named in this call.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_incidenttype_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_incidenttypecharacteristic_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypecharacteristic_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_ProcessSession
        {
            get
            {
                // Same pattern as its siblings. The generic argument
                // msdyn_incidenttypecharacteristic types the result, and the string picks the
                // entry.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_incidenttypecharacteristic_ProcessSession");
                // The property name and the relationship schema name are the same text here, so
                // both notification calls and the store share one literal spelling.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_incidenttypecharacteristic_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_incidenttypeproduct_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_ProcessSession
        {
            get
            {
                // Null role plus schema name msdyn_incidenttypeproduct_ProcessSession form the
                // key. Changing either part here without changing the setter makes get and set
                // address different entries.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_incidenttypeproduct_ProcessSession");
                // Stores the product record under that same key. Persisting it still needs the
                // entity to be passed to a service call elsewhere.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_incidenttypeproduct_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_incidenttypeservice_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypeservice_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_ProcessSession
        {
            get
            {
                // The returned record is typed as msdyn_incidenttypeservice, so callers need no
                // cast to reach its typed members.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_incidenttypeservice_ProcessSession");
                // Bracketed by the two notifications above and below, like every setter here.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_incidenttypeservice_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_incidenttypeservicetask_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypeservicetask_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_ProcessSession
        {
            get
            {
                // Depends only on the related-entities collection of this instance. Two
                // ProcessSession objects for the same row do not share entries.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_incidenttypeservicetask_ProcessSession");
                // Only this instance is affected by the store; other objects representing the same
                // session keep their own related entries.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_incidenttypeservicetask_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_integrationjob_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_integrationjob_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_integrationjob msdyn_integrationjob_ProcessSession
        {
            get
            {
                // The lookup uses the exact schema name msdyn_integrationjob_ProcessSession, which
                // must also match the relationship name the attribute above reports to the LINQ
                // mapping.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_integrationjob_ProcessSession");
                // Setting a job here updates the navigation entry only; nothing in this setter
                // writes the regardingobjectid column value.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_integrationjob_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_integrationjobdetail_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_integrationjobdetail_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail msdyn_integrationjobdetail_ProcessSession
        {
            get
            {
                // Reads the detail-level relationship. It is a separate key from
                // msdyn_integrationjob_ProcessSession even though the names share a prefix.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_integrationjobdetail_ProcessSession");
                // Writes under the detail key alone; assigning this property leaves the
                // integration job entry as it was.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_integrationjobdetail_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_inventoryadjustment_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_ProcessSession
        {
            get
            {
                // Result comes from memory only, so reading it twice with no assignment in between
                // yields the entry stored under the same key both times.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_inventoryadjustment_ProcessSession");
                // The changing notification above and the changed notification below name the same
                // property as the relationship used in this store.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_inventoryadjustment_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_inventoryadjustmentproduct_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_ProcessSession
        {
            get
            {
                // Keyed by msdyn_inventoryadjustmentproduct_ProcessSession, which is distinct from
                // the msdyn_inventoryadjustment_ProcessSession key read by the previous property.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_ProcessSession");
                // Same three-step order as the other setters; the store sits between the two
                // notifications so listeners see the old value first and the new value after.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_inventoryjournal_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventoryjournal_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_ProcessSession
        {
            get
            {
                // Null role again: none of these regarding relationships is distinguished by a
                // role, so each getter and setter pair passes null.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_inventoryjournal_ProcessSession");
                // If the journal value is replaced, only listeners subscribed through the
                // notification interfaces learn of it; the getter itself keeps no history.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_inventoryjournal_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_inventorytransfer_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventorytransfer_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_ProcessSession
        {
            get
            {
                // Typed lookup for msdyn_inventorytransfer; the string and the type argument must
                // describe the same relationship for the result to make sense.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_inventorytransfer_ProcessSession");
                // Keep this literal in step with the RelationshipSchemaName attribute, the getter,
                // and both notification names.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_inventorytransfer_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_invoicefrequency_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_invoicefrequency_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_ProcessSession
        {
            get
            {
                // Returns the related invoice frequency record, if any, held under this
                // relationship's key.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_invoicefrequency_ProcessSession");
                // Changes only the msdyn_invoicefrequency_ProcessSession entry, not the
                // msdyn_invoicefrequencydetail one read further down.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_invoicefrequency_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_invoicefrequencydetail_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_invoicefrequencydetail_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_ProcessSession
        {
            get
            {
                // A separate key from the frequency property above, even though both relationships
                // use the regardingobjectid column.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_invoicefrequencydetail_ProcessSession");
                // Stores the detail record between the changing and changed notifications for this
                // property.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_invoicefrequencydetail_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_invoicelinetransaction_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_invoicelinetransaction_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction msdyn_invoicelinetransaction_ProcessSession
        {
            get
            {
                // Read-only access to memory: calling it has no side effects on the entity or its
                // related entries.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_invoicelinetransaction_ProcessSession");
                // The property name passed to the notifications equals this schema name, so one
                // literal spelling serves all three calls.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_invoicelinetransaction_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_iotalert_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_iotalert_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotalert msdyn_iotalert_ProcessSession
        {
            get
            {
                // Looks up msdyn_iotalert_ProcessSession with a null role; the entry holds at most
                // the one alert this property returns.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_iotalert_ProcessSession");
                // Write path for the alert, placed between the two notifications.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_iotalert_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_iotdevice_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_iotdevice_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdevice msdyn_iotdevice_ProcessSession
        {
            get
            {
                // The device and device category relationships are separate keys; this getter
                // reads only the device one.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_iotdevice_ProcessSession");
                // Stores the device record under the same key the getter above reads.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_iotdevice_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_iotdevicecategory_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_iotdevicecategory_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory msdyn_iotdevicecategory_ProcessSession
        {
            get
            {
                // Reads the category relationship. Its key differs from
                // msdyn_iotdevice_ProcessSession only by the schema-name text.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_iotdevicecategory_ProcessSession");
                // Setter for the category relationship; its notifications carry the category
                // property's own name.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_iotdevicecategory_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_iotdevicecommand_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_iotdevicecommand_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand msdyn_iotdevicecommand_ProcessSession
        {
            get
            {
                // Typed as msdyn_iotdevicecommand; the string names the relationship whose entry
                // is read.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_iotdevicecommand_ProcessSession");
                // Writes the command record without contacting the server.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_iotdevicecommand_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_iotdeviceregistrationhistory_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_iotdeviceregistrationhistory_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_ProcessSession
        {
            get
            {
                // The longest IoT schema name here; it must match the attribute and the
                // notification strings exactly, character for character.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_iotdeviceregistrationhistory_ProcessSession");
                // Same key as the getter; renaming only one of the two literals would split reads
                // from writes.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_iotdeviceregistrationhistory_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_journal_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_journal_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_journal msdyn_journal_ProcessSession
        {
            get
            {
                // Journal relationship, kept separate from the journal line relationship that
                // follows.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_journal_ProcessSession");
                // Stores the journal between the usual changing and changed notifications.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_journal_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_journalline_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_journalline_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_journalline msdyn_journalline_ProcessSession
        {
            get
            {
                // Reads the journal line entry, not the journal entry above.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_journalline_ProcessSession");
                // Write for the journal line key, in the same three-step order.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_journalline_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_mlresultcache_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_mlresultcache_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache msdyn_mlresultcache_ProcessSession
        {
            get
            {
                // Returns the related msdyn_mlresultcache record from memory under this
                // relationship's key.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_mlresultcache_ProcessSession");
                // Stores the cache record; other relationship entries on the session are not named
                // here.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_mlresultcache_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_opportunitylineresourcecategory_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylineresourcecategory_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_ProcessSession
        {
            get
            {
                // The opportunity-line relationships below each use their own schema name as key,
                // and this one reads the resource category entry.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_opportunitylineresourcecategory_ProcessSession");
                // The resource category write sits between the two notifications with the matching
                // property name.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_opportunitylineresourcecategory_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_opportunitylinetransaction_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylinetransaction_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_ProcessSession
        {
            get
            {
                // Reads the transaction entry, which is distinct from the category and
                // msdyn_opportunitylinetransactionclassificatio entries that follow.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_opportunitylinetransaction_ProcessSession");
                // Stores under msdyn_opportunitylinetransaction_ProcessSession only.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_opportunitylinetransaction_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_opportunitylinetransactioncategory_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylinetransactioncategory_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_ProcessSession
        {
            get
            {
                // Key is the category variant of the transaction relationship; it shares no entry
                // with the previous property.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_opportunitylinetransactioncategory_ProcessSession");
                // Same pattern as the other setters: notify, store, notify.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_opportunitylinetransactioncategory_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_opportunitylinetransactionclassificatio_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylinetransactionclassificatio_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_ProcessSession
        {
            get
            {
                // The schema name is used exactly as written; it must match the type name, the
                // attribute and the setter strings spelled the same way.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_opportunitylinetransactionclassificatio_ProcessSession");
                // Any change to this spelling has to be made in all five literals and in the
                // attribute, or get and set stop meeting.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_opportunitylinetransactionclassificatio_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_opportunitypricelist_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitypricelist_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist msdyn_opportunitypricelist_ProcessSession
        {
            get
            {
                // Reads the price list entry for this relationship from memory.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_opportunitypricelist_ProcessSession");
                // Stores the price list record between the two notifications.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_opportunitypricelist_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_orderinvoicingdate_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingdate_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate msdyn_orderinvoicingdate_ProcessSession
        {
            get
            {
                // The four order-invoicing relationships that close the class each have their own
                // key; this getter reads the date one.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_orderinvoicingdate_ProcessSession");
                // Writes only the date relationship entry.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_orderinvoicingdate_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_orderinvoicingproduct_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingproduct_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_ProcessSession
        {
            get
            {
                // Reads the product entry among the order-invoicing relationships.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_orderinvoicingproduct_ProcessSession");
                // Stores the product record under its own key.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_orderinvoicingproduct_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_orderinvoicingsetup_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingsetup_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_ProcessSession
        {
            get
            {
                // Reads the setup entry, which is distinct from
                // msdyn_orderinvoicingsetupdate_ProcessSession below.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_ProcessSession", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_orderinvoicingsetup_ProcessSession");
                // Writes the setup record, in the same order as every other setter here.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_orderinvoicingsetup_ProcessSession");
            }
        }
        
        /// <summary>
        /// 1:N, 'msdyn_orderinvoicingsetupdate_ProcessSession'
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingsetupdate_ProcessSession")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_ProcessSession
        {
            get
            {
                // Last property of this part of the class. It reads the setup-date relationship
                // under its own schema name with a null role.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_ProcessSession", null);
            }
            set
            {
                // Notifications bracket the final store exactly as in every setter above.
                this.OnPropertyChanging("msdyn_orderinvoicingsetupdate_ProcessSession");
                // Stores the setup-date record under the key the getter above reads.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_ProcessSession", null, value);
                this.OnPropertyChanged("msdyn_orderinvoicingsetupdate_ProcessSession");
            }
        }
    }
}
#pragma warning restore CS1591
