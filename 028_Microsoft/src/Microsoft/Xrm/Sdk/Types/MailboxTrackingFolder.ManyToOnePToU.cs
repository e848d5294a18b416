/*
 * Exposes a mailbox tracking folder's many-to-one links as typed properties. Each property reads
 * and writes one related entity held on the base Entity through GetRelatedEntity and
 * SetRelatedEntity, keyed by the relationship schema name in its attribute. Every property except
 * the owning-team one sits on the same regardingobjectid lookup column. So one column is reachable
 * through many relationships, yet each relationship keeps its own separate entry. Each setter
 * sends a change notice by name before and after the store, which binds the stored key, the
 * notified name and the property name to one string. The owning-team property has only a getter,
 * so it cannot be assigned through this property.
 */
namespace Microsoft.Xrm.Sdk.Types
{
    public partial class MailboxTrackingFolder : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Price-level link. AttributeLogicalName names the lookup column this relationship travels
        /// on, and RelationshipSchemaName gives the key. The literal in both accessors must stay
        /// identical to that key, or reads and writes would use an entry the attribute does not
        /// describe.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("productpricelevel_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ProductPriceLevel productpricelevel_MailboxTrackingFolders
        {
            get
            {
                // The null second argument supplies no primary entity role, so the key is the
                // schema name alone. Entity holds no service connection, so this reads only what
                // is already in this object's related entities.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("productpricelevel_MailboxTrackingFolders", null);
            }
            set
            {
                // The notice comes before the store, so anything it triggers that reads this
                // property still sees the old price level. Moving it below SetRelatedEntity would
                // expose the new one too early.
                this.OnPropertyChanging("productpricelevel_MailboxTrackingFolders");
                // value is passed through unchanged, including null, so whatever null means for
                // the entry is decided by SetRelatedEntity, not here.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("productpricelevel_MailboxTrackingFolders", null, value);
                // Sent only after the store, so anything reading the property at this point gets
                // the new entity.
                this.OnPropertyChanged("productpricelevel_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Shares the regardingobjectid column with the price-level property above but uses its own
        /// relationship key. Setting one leaves the other's stored entity as it was.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("productsalesliterature_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ProductSalesLiterature productsalesliterature_MailboxTrackingFolders
        {
            get
            {
                // Example: if only productpricelevel_MailboxTrackingFolders was assigned, this
                // lookup still uses productsalesliterature_MailboxTrackingFolders. It therefore
                // never returns that price level.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSalesLiterature>("productsalesliterature_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("productsalesliterature_MailboxTrackingFolders");
                // Nothing in this setter assigns the regardingobjectid attribute itself. Only the
                // relationship entry is written, so the lookup column value is not moved by this
                // code.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSalesLiterature>("productsalesliterature_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("productsalesliterature_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// All three setter calls share one literal. A typo in any one of them would separate the
        /// notified name from the stored key while still compiling.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("productsubstitute_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ProductSubstitute productsubstitute_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("productsubstitute_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("productsubstitute_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("productsubstitute_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("productsubstitute_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Unlike most of its neighbours, this schema name is capitalised and singular. Any edit
        /// should keep the attribute, the getter and all three setter calls spelled the same,
        /// including case.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Quote_MailboxTrackingFolder")]
        public Microsoft.Xrm.Sdk.Types.Quote Quote_MailboxTrackingFolder
        {
            get
            {
                // The type argument matches the property type, so callers get a Quote without
                // casting. The string key, not the type, chooses which entry is read.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_MailboxTrackingFolder", null);
            }
            set
            {
                this.OnPropertyChanging("Quote_MailboxTrackingFolder");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_MailboxTrackingFolder", null, value);
                this.OnPropertyChanged("Quote_MailboxTrackingFolder");
            }
        }

        /// <summary>
        /// Quote close link. Like the others it keeps no field of its own, so its state lives
        /// entirely in the base Entity's related entities.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("quoteclose_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.QuoteClose quoteclose_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteClose>("quoteclose_MailboxTrackingFolders", null);
            }
            set
            {
                // If the changing notice throws, the store and the changed notice never run, so
                // the previously held entity stays in place.
                this.OnPropertyChanging("quoteclose_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteClose>("quoteclose_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("quoteclose_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// The regardingobjectid lookup holds a single reference, but the in-memory entries here
        /// are independent. For example, after setting both quoteclose_MailboxTrackingFolders and
        /// quotedetail_MailboxTrackingFolders, each getter returns its own entity. Nothing in this
        /// file reconciles them.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("quotedetail_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.QuoteDetail quotedetail_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>("quotedetail_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("quotedetail_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>("quotedetail_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("quotedetail_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Rating model link. Because state sits in the base Entity's related entities, code that
        /// edits that collection directly changes what this getter returns.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ratingmodel_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.RatingModel ratingmodel_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("ratingmodel_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("ratingmodel_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Rating value link, stored under ratingvalue_MailboxTrackingFolders. It is separate from
        /// the rating model entry above even though both name the same lookup column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ratingvalue_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.RatingValue ratingvalue_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("ratingvalue_MailboxTrackingFolders");
                // Writes only this key. Setting a rating value does not clear a rating model held
                // under the neighbouring key.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("ratingvalue_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Resource link. The getter is typed as Resource, but the lookup is keyed by string, so a
        /// changed type argument alone would not change which entry is read.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("resource_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.Resource resource_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Resource>("resource_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("resource_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Resource>("resource_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("resource_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Resource group link. The getter and setter go through one key, so the value read next
        /// comes from the entry this setter wrote, unless the collection is changed elsewhere.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("resourcegroup_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ResourceGroup resourcegroup_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceGroup>("resourcegroup_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("resourcegroup_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceGroup>("resourcegroup_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("resourcegroup_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Resource specification link on the shared regardingobjectid column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("resourcespec_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ResourceSpec resourcespec_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceSpec>("resourcespec_MailboxTrackingFolders", null);
            }
            set
            {
                // The notice carries the property name, which here equals the relationship key.
                // One string therefore serves both listeners and storage.
                this.OnPropertyChanging("resourcespec_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ResourceSpec>("resourcespec_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("resourcespec_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Sales literature link. The sales literature item property below shares the lookup column
        /// but not the key, so neither reads the other's entity.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesliterature_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.SalesLiterature salesliterature_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("salesliterature_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("salesliterature_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("salesliterature_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("salesliterature_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Sales literature item link, keyed by salesliteratureitem_MailboxTrackingFolders.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesliteratureitem_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.SalesLiteratureItem salesliteratureitem_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiteratureItem>("salesliteratureitem_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("salesliteratureitem_MailboxTrackingFolders");
                // Stores value only under this key. The sales literature entry above is untouched.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiteratureItem>("salesliteratureitem_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("salesliteratureitem_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Sales order link with a capitalised, singular schema name, like the Quote property. A
        /// lowercase or plural spelling would be a different key string.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrder_MailboxTrackingFolder")]
        public Microsoft.Xrm.Sdk.Types.SalesOrder SalesOrder_MailboxTrackingFolder
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_MailboxTrackingFolder", null);
            }
            set
            {
                this.OnPropertyChanging("SalesOrder_MailboxTrackingFolder");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_MailboxTrackingFolder", null, value);
                this.OnPropertyChanged("SalesOrder_MailboxTrackingFolder");
            }
        }

        /// <summary>
        /// Sales order detail link. It is separate from the sales order entry above even though
        /// both describe the regarding column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesorderdetail_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.SalesOrderDetail salesorderdetail_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrderDetail>("salesorderdetail_MailboxTrackingFolders", null);
            }
            set
            {
                // Changing comes first so a listener can still read the old detail before it is
                // replaced.
                this.OnPropertyChanging("salesorderdetail_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrderDetail>("salesorderdetail_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("salesorderdetail_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Service link. The setter does no equality check, so assigning the entity already held
        /// still sends both notices and rewrites the entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("service_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.Service service_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("service_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("service_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Service appointment link on the regardingobjectid column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("serviceappointment_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ServiceAppointment serviceappointment_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("serviceappointment_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("serviceappointment_MailboxTrackingFolders");
                // The entry under this key is replaced with value. This code does not merge the
                // old and new entities.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("serviceappointment_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("serviceappointment_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// The type and property names end in a plural, but the getter returns a single
        /// ServiceContractContacts entity, as every getter in this file returns one entity.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("servicecontractcontacts_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.ServiceContractContacts servicecontractcontacts_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceContractContacts>("servicecontractcontacts_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("servicecontractcontacts_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceContractContacts>("servicecontractcontacts_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("servicecontractcontacts_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Site link. Setting it leaves every other relationship entry as it was, though all of
        /// them describe the one regardingobjectid column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("site_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.Site site_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("site_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("site_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// N:1, team_mailboxtrackingfolder
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_mailboxtrackingfolder")]
        public Microsoft.Xrm.Sdk.Types.Team team_mailboxtrackingfolder
        {
            // Getter only, on the owningteam column rather than regardingobjectid. This
            // relationship can be read here but not assigned through this property, and no change
            // notices exist for it.
            get
            {
                // Keyed by team_mailboxtrackingfolder with no role. The key's lowercase singular
                // form differs from the regarding-link keys around it.
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_mailboxtrackingfolder", null);
            }
        }

        /// <summary>
        /// Territory link on the regardingobjectid column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("territory_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.Territory territory_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("territory_MailboxTrackingFolders", null);
            }
            set
            {
                // The order used in every setter here is changing notice, store, then changed
                // notice. Listeners that compare old and new values depend on it.
                this.OnPropertyChanging("territory_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("territory_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("territory_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Topic link. The topic history, model, configuration and execution history properties
        /// below each use their own key on the same column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topic_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.Topic topic_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Topic>("topic_MailboxTrackingFolders", null);
            }
            set
            {
                // The property name is the notified name, so renaming the property without
                // changing this literal would notify under the old name.
                this.OnPropertyChanging("topic_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Topic>("topic_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("topic_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Topic history link, independent of the topic entry above.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topichistory_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.TopicHistory topichistory_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicHistory>("topichistory_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("topichistory_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicHistory>("topichistory_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("topichistory_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Topic model link, keyed by topicmodel_MailboxTrackingFolders.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topicmodel_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.TopicModel topicmodel_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModel>("topicmodel_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("topicmodel_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModel>("topicmodel_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("topicmodel_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Topic model configuration link. Its key differs from the topic model key above only by a
        /// suffix, so a copy-paste slip here would write to the wrong entry.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topicmodelconfiguration_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.TopicModelConfiguration topicmodelconfiguration_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration>("topicmodelconfiguration_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("topicmodelconfiguration_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration>("topicmodelconfiguration_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("topicmodelconfiguration_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Topic model execution history link on the shared regarding column.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("topicmodelexecutionhistory_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory topicmodelexecutionhistory_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory>("topicmodelexecutionhistory_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("topicmodelexecutionhistory_MailboxTrackingFolders");
                // Stores value under the execution history key only. The topic model and
                // configuration entries keep their own values.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory>("topicmodelexecutionhistory_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("topicmodelexecutionhistory_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// UoM is used as the type name as it stands. The key string is lowercase
        /// uom_MailboxTrackingFolders and must match in the attribute and all accessors.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("uom_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.UoM uom_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoM>("uom_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("uom_MailboxTrackingFolders");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoM>("uom_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("uom_MailboxTrackingFolders");
            }
        }

        /// <summary>
        /// Last of the regardingobjectid links. A new link follows this same shape, with one new
        /// string used in the attribute, the getter and all three setter calls.
        /// </summary>
        [Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
        [Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("uomschedule_MailboxTrackingFolders")]
        public Microsoft.Xrm.Sdk.Types.UoMSchedule uomschedule_MailboxTrackingFolders
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoMSchedule>("uomschedule_MailboxTrackingFolders", null);
            }
            set
            {
                this.OnPropertyChanging("uomschedule_MailboxTrackingFolders");
                // Writes under the schedule key, separate from the uom entry above even though
                // both names share a prefix.
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UoMSchedule>("uomschedule_MailboxTrackingFolders", null, value);
                this.OnPropertyChanged("uomschedule_MailboxTrackingFolders");
            }
        }

        #endregion 
    }
}
