/*
 * Gives a UserEntityInstanceData record one strongly typed navigation property per relationship.
 * Each property reads or writes a single related record in the related-entity collection that the
 * Entity base class keeps on the in-memory object. Every getter calls GetRelatedEntity with a
 * relationship schema name and a null entity role. Every setter calls OnPropertyChanging, then
 * SetRelatedEntity, then OnPropertyChanged, and passes the same name to all three. No request goes
 * to a server here: an assignment only changes this object. A value is read back through the same
 * property because both accessors build the same name-and-role key. The owning-team property is
 * the only member with no setter.
 */
namespace Microsoft.Xrm.Sdk.Types
{
    public partial class UserEntityInstanceData : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// RelationshipSchemaName must stay identical to the string literal used in the getter and
        /// setter bodies below, or early-bound handling and the accessors will disagree about which
        /// relationship this is. AttributeLogicalName names the lookup column on this record; every
        /// property in this class except the owning-team one names objectid.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_uniquenumber_UserEntityInstanceDatas")]
        public msdyn_uniquenumber msdyn_uniquenumber_UserEntityInstanceDatas
        {
            // Reads only what is already attached to this object, so after a plain retrieve
            // without related records this is expected to yield nothing rather than trigger a
            // fetch.
            get
            {
                // The null second argument leaves the relationship key without a primary-entity
                // role; the setter passes null too, so both address the same entry.
                return this.GetRelatedEntity<msdyn_uniquenumber>("msdyn_uniquenumber_UserEntityInstanceDatas", null);
            }
            set
            {
                // Comes before the store so that handlers following the INotifyPropertyChanging
                // contract run while the previous related record is still the one held.
                this.OnPropertyChanging("msdyn_uniquenumber_UserEntityInstanceDatas");
                // Writes under the same schema name and null role the getter reads. For example,
                // assigning a record r and then reading this property yields r, because both calls
                // build their key from msdyn_uniquenumber_UserEntityInstanceDatas with no role.
                this.SetRelatedEntity<msdyn_uniquenumber>("msdyn_uniquenumber_UserEntityInstanceDatas", null, value);
                // Runs only after SetRelatedEntity returns; if the store throws, handlers will
                // have seen a changing notification without a matching changed one.
                this.OnPropertyChanged("msdyn_uniquenumber_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Same pattern as the properties above, typed to msdyn_userworkhistory. Renaming the
        /// relationship means editing the attribute and all four string literals of this property
        /// together.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_userworkhistory_UserEntityInstanceDatas")]
        public msdyn_userworkhistory msdyn_userworkhistory_UserEntityInstanceDatas
        {
            get
            {
                // Supplies msdyn_userworkhistory as the generic argument, so callers get the typed
                // class rather than a bare Entity.
                return this.GetRelatedEntity<msdyn_userworkhistory>("msdyn_userworkhistory_UserEntityInstanceDatas", null);
            }
            set
            {
                // The name passed here is the property name, which also serves as the relationship
                // name, so property-change subscribers and the relationship key use one string.
                this.OnPropertyChanging("msdyn_userworkhistory_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_userworkhistory>("msdyn_userworkhistory_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_userworkhistory_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_wallsavedquery through the shared objectid lookup; the getter and
        /// setter agree on name and null role, as in every member here.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_wallsavedquery_UserEntityInstanceDatas")]
        public msdyn_wallsavedquery msdyn_wallsavedquery_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_wallsavedquery>("msdyn_wallsavedquery_UserEntityInstanceDatas", null);
            }
            set
            {
                // The notification order, changing then store then changed, matches every other
                // setter in this class, so handlers can rely on one sequence for any relationship
                // property.
                this.OnPropertyChanging("msdyn_wallsavedquery_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_wallsavedquery>("msdyn_wallsavedquery_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_wallsavedquery_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_wallsavedqueryusersettings; both accessors pass the literal
        /// msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas, which must stay in step with
        /// this attribute.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas")]
        public msdyn_wallsavedqueryusersettings msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas
        {
            get
            {
                // Returns the msdyn_wallsavedqueryusersettings record stored under this
                // relationship, or nothing when the object holds none.
                return this.GetRelatedEntity<msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_wallsavedqueryusersettings_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_warehouse; like its neighbours it changes only the in-memory object
        /// until the record is sent to the service by code elsewhere.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_warehouse_UserEntityInstanceDatas")]
        public msdyn_warehouse msdyn_warehouse_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_warehouse>("msdyn_warehouse_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_warehouse_UserEntityInstanceDatas");
                // Replaces whatever related warehouse was held under this key; earlier entries
                // under other relationship names are left alone.
                this.SetRelatedEntity<msdyn_warehouse>("msdyn_warehouse_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_warehouse_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_workhourtemplate. Because several properties declare the same objectid
        /// lookup, the relationship name, not the column name, is what tells them apart.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workhourtemplate_UserEntityInstanceDatas")]
        public msdyn_workhourtemplate msdyn_workhourtemplate_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workhourtemplate>("msdyn_workhourtemplate_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workhourtemplate_UserEntityInstanceDatas");
                // The setter cannot tell a new assignment from a repeat of the same value; both
                // notifications fire on every call.
                this.SetRelatedEntity<msdyn_workhourtemplate>("msdyn_workhourtemplate_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workhourtemplate_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_workorder; getter and setter share the key
        /// msdyn_workorder_UserEntityInstanceDatas with a null role.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorder_UserEntityInstanceDatas")]
        public msdyn_workorder msdyn_workorder_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorder>("msdyn_workorder_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorder_UserEntityInstanceDatas");
                // Stores the work order under this relationship only; it does not touch the
                // objectid attribute value held in the record's attribute collection.
                this.SetRelatedEntity<msdyn_workorder>("msdyn_workorder_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorder_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_workordercharacteristic; same accessor shape and notification order as
        /// the members above.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workordercharacteristic_UserEntityInstanceDatas")]
        public msdyn_workordercharacteristic msdyn_workordercharacteristic_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workordercharacteristic>("msdyn_workordercharacteristic_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workordercharacteristic_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workordercharacteristic>("msdyn_workordercharacteristic_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workordercharacteristic_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_workorderdetailsgenerationqueue through objectid; its relationship
        /// name is the longest literal here, so a typo in any one of its four copies would silently
        /// split getter and setter onto different entries.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorderdetailsgenerationqueue_UserEntityInstanceDatas")]
        public msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderdetailsgenerationqueue_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorderdetailsgenerationqueue_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_workorderincident; reads and writes one entry of the related-entity
        /// collection keyed by this name with no role.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorderincident_UserEntityInstanceDatas")]
        public msdyn_workorderincident msdyn_workorderincident_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorderincident>("msdyn_workorderincident_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderincident_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workorderincident>("msdyn_workorderincident_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorderincident_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_workorderproduct; the generic argument in both accessors must match
        /// the declared property type for the getter to return the right class.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorderproduct_UserEntityInstanceDatas")]
        public msdyn_workorderproduct msdyn_workorderproduct_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorderproduct>("msdyn_workorderproduct_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderproduct_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workorderproduct>("msdyn_workorderproduct_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorderproduct_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_workorderresourcerestriction; same three-step setter, so subscribers see
        /// the changing and changed notifications around the single store.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorderresourcerestriction_UserEntityInstanceDatas")]
        public msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderresourcerestriction_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorderresourcerestriction_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_workorderservice; assignment affects only this object until it is
        /// persisted elsewhere.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorderservice_UserEntityInstanceDatas")]
        public msdyn_workorderservice msdyn_workorderservice_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorderservice>("msdyn_workorderservice_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderservice_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workorderservice>("msdyn_workorderservice_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorderservice_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_workorderservicetask; the null role in both accessors keeps them on one
        /// shared entry.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workorderservicetask_UserEntityInstanceDatas")]
        public msdyn_workorderservicetask msdyn_workorderservicetask_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workorderservicetask>("msdyn_workorderservicetask_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workorderservicetask_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workorderservicetask>("msdyn_workorderservicetask_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workorderservicetask_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to msdyn_workordersubstatus via the objectid lookup, keyed by
        /// msdyn_workordersubstatus_UserEntityInstanceDatas.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workordersubstatus_UserEntityInstanceDatas")]
        public msdyn_workordersubstatus msdyn_workordersubstatus_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workordersubstatus>("msdyn_workordersubstatus_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workordersubstatus_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workordersubstatus>("msdyn_workordersubstatus_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workordersubstatus_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to msdyn_workordertype; like every read-write member here, its name appears once
        /// in the attribute and three times in the accessors, and all four copies must change
        /// together.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_workordertype_UserEntityInstanceDatas")]
        public msdyn_workordertype msdyn_workordertype_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<msdyn_workordertype>("msdyn_workordertype_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("msdyn_workordertype_UserEntityInstanceDatas");
                this.SetRelatedEntity<msdyn_workordertype>("msdyn_workordertype_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("msdyn_workordertype_UserEntityInstanceDatas");
            }
        }

        /// <summary>
        /// The relationship name is lower case while the type is OpportunityCompetitors; the
        /// accessors use the literal exactly as the attribute gives it, so keep the casing
        /// unchanged when editing.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("opportunitycompetitors_UserEntityInstanceDatas")]
        public OpportunityCompetitors opportunitycompetitors_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<OpportunityCompetitors>("opportunitycompetitors_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("opportunitycompetitors_UserEntityInstanceDatas");
                this.SetRelatedEntity<OpportunityCompetitors>("opportunitycompetitors_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("opportunitycompetitors_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to OpportunitySalesProcess through objectid, with the same get and set
        /// pattern.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("opportunitysalesprocess_UserEntityInstanceDatas")]
        public OpportunitySalesProcess opportunitysalesprocess_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<OpportunitySalesProcess>("opportunitysalesprocess_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("opportunitysalesprocess_UserEntityInstanceDatas");
                this.SetRelatedEntity<OpportunitySalesProcess>("opportunitysalesprocess_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("opportunitysalesprocess_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to PhoneToCaseProcess; the property name, key and notification name are all
        /// phonetocaseprocess_UserEntityInstanceDatas.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("phonetocaseprocess_UserEntityInstanceDatas")]
        public PhoneToCaseProcess phonetocaseprocess_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<PhoneToCaseProcess>("phonetocaseprocess_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("phonetocaseprocess_UserEntityInstanceDatas");
                this.SetRelatedEntity<PhoneToCaseProcess>("phonetocaseprocess_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("phonetocaseprocess_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to ProductSalesLiterature; reading yields the record stored under this key on
        /// this object, if any.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("productsalesliterature_UserEntityInstanceDatas")]
        public ProductSalesLiterature productsalesliterature_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<ProductSalesLiterature>("productsalesliterature_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("productsalesliterature_UserEntityInstanceDatas");
                this.SetRelatedEntity<ProductSalesLiterature>("productsalesliterature_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("productsalesliterature_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to ProductSubstitute; the setter notifies before and after the store, in that
        /// order.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("productsubstitute_UserEntityInstanceDatas")]
        public ProductSubstitute productsubstitute_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<ProductSubstitute>("productsubstitute_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("productsubstitute_UserEntityInstanceDatas");
                this.SetRelatedEntity<ProductSubstitute>("productsubstitute_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("productsubstitute_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// The property and relationship are named profilerule while the type is
        /// ChannelAccessProfileRule; the generic argument, not the name, decides the returned
        /// class.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("profilerule_UserEntityInstanceDatas")]
        public ChannelAccessProfileRule profilerule_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<ChannelAccessProfileRule>("profilerule_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("profilerule_UserEntityInstanceDatas");
                this.SetRelatedEntity<ChannelAccessProfileRule>("profilerule_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("profilerule_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to RatingModel through objectid; the getter and setter share one key with a
        /// null role.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("ratingmodel_UserEntityInstanceDatas")]
        public RatingModel ratingmodel_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<RatingModel>("ratingmodel_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("ratingmodel_UserEntityInstanceDatas");
                this.SetRelatedEntity<RatingModel>("ratingmodel_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("ratingmodel_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to RatingValue; same three-step setter as the other read-write members.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("ratingvalue_UserEntityInstanceDatas")]
        public RatingValue ratingvalue_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<RatingValue>("ratingvalue_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("ratingvalue_UserEntityInstanceDatas");
                this.SetRelatedEntity<RatingValue>("ratingvalue_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("ratingvalue_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Unlike most names here, this relationship name is entirely lower case,
        /// userentityinstancedatas included; the accessors repeat it in that exact form.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("routingrule_userentityinstancedatas")]
        public RoutingRule routingrule_userentityinstancedatas
        {
            get
            {
                return this.GetRelatedEntity<RoutingRule>("routingrule_userentityinstancedatas", null);
            }
            set
            {
                this.OnPropertyChanging("routingrule_userentityinstancedatas");
                this.SetRelatedEntity<RoutingRule>("routingrule_userentityinstancedatas", null, value);
                this.OnPropertyChanged("routingrule_userentityinstancedatas");
            }
        }
        
        /// <summary>
        /// Typed to RoutingRuleItem and, like the routing-rule property above, uses an
        /// all-lower-case name in every copy.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("routingruleitem_userentityinstancedatas")]
        public RoutingRuleItem routingruleitem_userentityinstancedatas
        {
            get
            {
                return this.GetRelatedEntity<RoutingRuleItem>("routingruleitem_userentityinstancedatas", null);
            }
            set
            {
                this.OnPropertyChanging("routingruleitem_userentityinstancedatas");
                this.SetRelatedEntity<RoutingRuleItem>("routingruleitem_userentityinstancedatas", null, value);
                this.OnPropertyChanged("routingruleitem_userentityinstancedatas");
            }
        }
        
        /// <summary>
        /// Navigation to ServiceContractContacts via objectid; the key is
        /// servicecontractcontacts_UserEntityInstanceDatas.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("servicecontractcontacts_UserEntityInstanceDatas")]
        public ServiceContractContacts servicecontractcontacts_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<ServiceContractContacts>("servicecontractcontacts_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("servicecontractcontacts_UserEntityInstanceDatas");
                this.SetRelatedEntity<ServiceContractContacts>("servicecontractcontacts_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("servicecontractcontacts_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// The property and relationship are named slabase while the type is SLA; the name string
        /// is all lower case and is used as it stands in both accessors.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("slabase_userentityinstancedatas")]
        public SLA slabase_userentityinstancedatas
        {
            get
            {
                return this.GetRelatedEntity<SLA>("slabase_userentityinstancedatas", null);
            }
            set
            {
                this.OnPropertyChanging("slabase_userentityinstancedatas");
                this.SetRelatedEntity<SLA>("slabase_userentityinstancedatas", null, value);
                this.OnPropertyChanged("slabase_userentityinstancedatas");
            }
        }
        
        /// <summary>
        /// The only navigation here mapped to owningteam rather than objectid, and it has no
        /// setter: the owning team can be read from an attached related record but not assigned
        /// through this property.
        /// </summary>
        [AttributeLogicalName("owningteam"), RelationshipSchemaName("team_userentityinstancedata")]
        public Team team_userentityinstancedata
        {
            get
            {
                // Like the other getters it returns only what is already attached under
                // team_userentityinstancedata with no role; because there is no setter, anything
                // read here was put there by other code.
                return this.GetRelatedEntity<Team>("team_userentityinstancedata", null);
            }
        }
        
        /// <summary>
        /// Navigation to Theme through objectid, with the usual read-write pattern.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("theme_UserEntityInstanceDatas")]
        public Theme theme_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<Theme>("theme_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("theme_UserEntityInstanceDatas");
                // Replaces the Theme held under this key; the notifications around it carry the
                // same name as the key.
                this.SetRelatedEntity<Theme>("theme_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("theme_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to Topic; the next three properties also deal with topic-related types, each with
        /// its own relationship name.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("topic_UserEntityInstanceDatas")]
        public Topic topic_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<Topic>("topic_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("topic_UserEntityInstanceDatas");
                this.SetRelatedEntity<Topic>("topic_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("topic_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to TopicHistory, keyed by topichistory_UserEntityInstanceDatas with a null
        /// role.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("topichistory_UserEntityInstanceDatas")]
        public TopicHistory topichistory_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<TopicHistory>("topichistory_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("topichistory_UserEntityInstanceDatas");
                this.SetRelatedEntity<TopicHistory>("topichistory_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("topichistory_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to TopicModel; getter and setter must keep the same literal and role to see each
        /// other's value.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("topicmodel_UserEntityInstanceDatas")]
        public TopicModel topicmodel_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<TopicModel>("topicmodel_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("topicmodel_UserEntityInstanceDatas");
                this.SetRelatedEntity<TopicModel>("topicmodel_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("topicmodel_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Navigation to TopicModelConfiguration through objectid; the setter notifies before and
        /// after the store, like its neighbours.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("topicmodelconfiguration_UserEntityInstanceDatas")]
        public TopicModelConfiguration topicmodelconfiguration_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<TopicModelConfiguration>("topicmodelconfiguration_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("topicmodelconfiguration_UserEntityInstanceDatas");
                this.SetRelatedEntity<TopicModelConfiguration>("topicmodelconfiguration_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("topicmodelconfiguration_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// Typed to TopicModelExecutionHistory; same accessor shape as the other read-write
        /// members.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("topicmodelexecutionhistory_UserEntityInstanceDatas")]
        public TopicModelExecutionHistory topicmodelexecutionhistory_UserEntityInstanceDatas
        {
            get
            {
                return this.GetRelatedEntity<TopicModelExecutionHistory>("topicmodelexecutionhistory_UserEntityInstanceDatas", null);
            }
            set
            {
                this.OnPropertyChanging("topicmodelexecutionhistory_UserEntityInstanceDatas");
                this.SetRelatedEntity<TopicModelExecutionHistory>("topicmodelexecutionhistory_UserEntityInstanceDatas", null, value);
                this.OnPropertyChanged("topicmodelexecutionhistory_UserEntityInstanceDatas");
            }
        }
        
        /// <summary>
        /// From here the relationship names put userentityinstancedata first, as in
        /// userentityinstancedata_account; the accessors use each name exactly as the attribute
        /// gives it.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_account")]
        public Account userentityinstancedata_account
        {
            get
            {
                // Returns the Account attached under userentityinstancedata_account on this
                // object, typed as Account.
                return this.GetRelatedEntity<Account>("userentityinstancedata_account", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_account");
                this.SetRelatedEntity<Account>("userentityinstancedata_account", null, value);
                this.OnPropertyChanged("userentityinstancedata_account");
            }
        }
        
        /// <summary>
        /// Navigation to ActivityMimeAttachment via objectid; an assignment replaces only this
        /// relationship's entry.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_activitymimeattachment")]
        public ActivityMimeAttachment userentityinstancedata_activitymimeattachment
        {
            get
            {
                return this.GetRelatedEntity<ActivityMimeAttachment>("userentityinstancedata_activitymimeattachment", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_activitymimeattachment");
                this.SetRelatedEntity<ActivityMimeAttachment>("userentityinstancedata_activitymimeattachment", null, value);
                this.OnPropertyChanged("userentityinstancedata_activitymimeattachment");
            }
        }
        
        /// <summary>
        /// Typed to ActivityParty; the name in the attribute, both accessors and both notifications
        /// is userentityinstancedata_activityparty.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_activityparty")]
        public ActivityParty userentityinstancedata_activityparty
        {
            get
            {
                return this.GetRelatedEntity<ActivityParty>("userentityinstancedata_activityparty", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_activityparty");
                this.SetRelatedEntity<ActivityParty>("userentityinstancedata_activityparty", null, value);
                this.OnPropertyChanged("userentityinstancedata_activityparty");
            }
        }
        
        /// <summary>
        /// Navigation to Annotation through objectid; reading returns what is attached to this
        /// object under this key, with no server request.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_annotation")]
        public Annotation userentityinstancedata_annotation
        {
            get
            {
                return this.GetRelatedEntity<Annotation>("userentityinstancedata_annotation", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_annotation");
                this.SetRelatedEntity<Annotation>("userentityinstancedata_annotation", null, value);
                this.OnPropertyChanged("userentityinstancedata_annotation");
            }
        }
        
        /// <summary>
        /// Typed to Appointment; the setter brackets the store with changing and changed
        /// notifications, in that order.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_appointment")]
        public Appointment userentityinstancedata_appointment
        {
            get
            {
                return this.GetRelatedEntity<Appointment>("userentityinstancedata_appointment", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_appointment");
                this.SetRelatedEntity<Appointment>("userentityinstancedata_appointment", null, value);
                this.OnPropertyChanged("userentityinstancedata_appointment");
            }
        }
        
        /// <summary>
        /// Navigation to AsyncOperation; getter and setter both use a null role so they share one
        /// entry.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_asyncoperation")]
        public AsyncOperation userentityinstancedata_asyncoperation
        {
            get
            {
                return this.GetRelatedEntity<AsyncOperation>("userentityinstancedata_asyncoperation", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_asyncoperation");
                this.SetRelatedEntity<AsyncOperation>("userentityinstancedata_asyncoperation", null, value);
                this.OnPropertyChanged("userentityinstancedata_asyncoperation");
            }
        }
        
        /// <summary>
        /// Typed to AttributeMap; same get and set pattern as every read-write member in this
        /// class.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_attributemap")]
        public AttributeMap userentityinstancedata_attributemap
        {
            get
            {
                return this.GetRelatedEntity<AttributeMap>("userentityinstancedata_attributemap", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_attributemap");
                this.SetRelatedEntity<AttributeMap>("userentityinstancedata_attributemap", null, value);
                this.OnPropertyChanged("userentityinstancedata_attributemap");
            }
        }
        
        /// <summary>
        /// Navigation to Audit through the objectid lookup, the last property in the class; as with
        /// the others, the attribute name and the four literals must change together.
        /// </summary>
        [AttributeLogicalName("objectid"), RelationshipSchemaName("userentityinstancedata_audit")]
        public Audit userentityinstancedata_audit
        {
            get
            {
                return this.GetRelatedEntity<Audit>("userentityinstancedata_audit", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_audit");
                this.SetRelatedEntity<Audit>("userentityinstancedata_audit", null, value);
                this.OnPropertyChanged("userentityinstancedata_audit");
            }
        }
    }
}
