#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	public partial class BusinessUnit : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// The schema name in this attribute must match the string passed to GetRelatedEntities and
		/// SetRelatedEntities below. If they drift apart, code that finds the relationship through
		/// the attribute and code that reads the store would use different keys.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_wallsavedqueryusersettings")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings> business_unit_msdyn_wallsavedqueryusersettings
		{
			get
			{
				// A null role is enough here because business unit and
				// msdyn_wallsavedqueryusersettings are different entity types, so the relationship
				// has only one possible side for this entity.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("business_unit_msdyn_wallsavedqueryusersettings", null);
			}
			set
			{
				// Raised before the store changes, so a PropertyChanging handler can still read
				// the old collection through the getter.
				this.OnPropertyChanging("business_unit_msdyn_wallsavedqueryusersettings");
				// The assigned collection takes the place of whatever was stored under this key;
				// it is not merged with earlier members.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("business_unit_msdyn_wallsavedqueryusersettings", null, value);
				// Raised only after SetRelatedEntities returns. If that call throws, listeners get
				// the changing notice but never the changed notice.
				this.OnPropertyChanged("business_unit_msdyn_wallsavedqueryusersettings");
			}
		}
		
		/// <summary>
		/// The type argument msdyn_warehouse in both the getter and the setter must agree with the
		/// property type, since the base class turns stored records into that type when reading.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_warehouse")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_warehouse> business_unit_msdyn_warehouse
		{
			get
			{
				// The getter reads only what the entity's related-entity store already holds and
				// issues no query itself. An entity obtained without this relationship filled in
				// has nothing stored here to return.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("business_unit_msdyn_warehouse", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_warehouse");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("business_unit_msdyn_warehouse", null, value);
				this.OnPropertyChanged("business_unit_msdyn_warehouse");
			}
		}
		
		/// <summary>
		/// A plain relationship: its key business_unit_msdyn_workhourtemplate carries no role, and
		/// the change notifications use the same string because the property name and schema name
		/// coincide.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workhourtemplate")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate> business_unit_msdyn_workhourtemplate
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("business_unit_msdyn_workhourtemplate", null);
			}
			set
			{
				// If a PropertyChanging handler throws, SetRelatedEntities never runs and the
				// stored collection for this relationship stays as it was.
				this.OnPropertyChanging("business_unit_msdyn_workhourtemplate");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("business_unit_msdyn_workhourtemplate", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workhourtemplate");
			}
		}
		
		/// <summary>
		/// Assigning business_unit_msdyn_workorder changes only the store entry under its own
		/// schema name. The other work-order relationship collections that follow are separate keys
		/// and stay untouched.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workorder")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorder> business_unit_msdyn_workorder
		{
			get
			{
				// Each read goes through GetRelatedEntities again; this property keeps no cached
				// copy of its own.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("business_unit_msdyn_workorder", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workorder");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("business_unit_msdyn_workorder", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workorder");
			}
		}
		
		/// <summary>
		/// The literal business_unit_msdyn_workordercharacteristic appears five times in this
		/// property: attribute, getter, setter call and both notifications. Renaming the
		/// relationship means changing every one, since no constant or nameof ties them together.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workordercharacteristic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic> business_unit_msdyn_workordercharacteristic
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("business_unit_msdyn_workordercharacteristic", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workordercharacteristic");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("business_unit_msdyn_workordercharacteristic", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workordercharacteristic");
			}
		}
		
		/// <summary>
		/// Like every relationship property here except the parent business unit one, this property
		/// uses a null role, and its notification strings equal the schema name.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workorderincident")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident> business_unit_msdyn_workorderincident
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("business_unit_msdyn_workorderincident", null);
			}
			set
			{
				// The setter runs no checks on value: null, empty or duplicate-containing
				// collections go straight to SetRelatedEntities. How they are stored is decided by
				// that base method.
				this.OnPropertyChanging("business_unit_msdyn_workorderincident");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("business_unit_msdyn_workorderincident", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workorderincident");
			}
		}
		
		/// <summary>
		/// The element type msdyn_workorderproduct is fixed by the generic argument. Records stored
		/// under this key by other code are read back as this type.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workorderproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct> business_unit_msdyn_workorderproduct
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("business_unit_msdyn_workorderproduct", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workorderproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("business_unit_msdyn_workorderproduct", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workorderproduct");
			}
		}
		
		/// <summary>
		/// The key is business_unit_msdyn_workorderresourcerestriction with no role; the getter and
		/// setter must keep passing the same pair or they would address different store entries.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workorderresourcerestriction")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction> business_unit_msdyn_workorderresourcerestriction
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("business_unit_msdyn_workorderresourcerestriction", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workorderresourcerestriction");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("business_unit_msdyn_workorderresourcerestriction", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workorderresourcerestriction");
			}
		}
		
		/// <summary>
		/// Same read and write pattern as the other properties: this one reads and assigns the
		/// msdyn_workorderservice collection stored under its schema name.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workorderservice")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice> business_unit_msdyn_workorderservice
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("business_unit_msdyn_workorderservice", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workorderservice");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("business_unit_msdyn_workorderservice", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workorderservice");
			}
		}
		
		/// <summary>
		/// Listeners bound to business_unit_msdyn_workorderservicetask receive that exact string in
		/// both notifications, so a property rename without updating the strings would leave
		/// bindings watching a name that no longer exists.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workorderservicetask")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask> business_unit_msdyn_workorderservicetask
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("business_unit_msdyn_workorderservicetask", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workorderservicetask");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("business_unit_msdyn_workorderservicetask", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workorderservicetask");
			}
		}
		
		/// <summary>
		/// Stores msdyn_workordersubstatus records under their own key; assigning here does not
		/// affect business_unit_msdyn_workorder even though both names share a prefix.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workordersubstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus> business_unit_msdyn_workordersubstatus
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("business_unit_msdyn_workordersubstatus", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workordersubstatus");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("business_unit_msdyn_workordersubstatus", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workordersubstatus");
			}
		}
		
		/// <summary>
		/// The getter's type argument msdyn_workordertype must be the generated type for the
		/// related entity, because the stored records are turned into it on each read.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_workordertype")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workordertype> business_unit_msdyn_workordertype
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("business_unit_msdyn_workordertype", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_workordertype");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("business_unit_msdyn_workordertype", null, value);
				this.OnPropertyChanged("business_unit_msdyn_workordertype");
			}
		}
		
		/// <summary>
		/// Holds Opportunity records. The next property,
		/// business_unit_opportunity_close_activities, is a separate relationship with a separate
		/// key and element type.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_opportunities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Opportunity> business_unit_opportunities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Opportunity>("business_unit_opportunities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_opportunities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Opportunity>("business_unit_opportunities", null, value);
				this.OnPropertyChanged("business_unit_opportunities");
			}
		}
		
		/// <summary>
		/// OpportunityClose, not Opportunity, is the element type here; swapping the two type
		/// arguments would make the base class produce the wrong typed records from this entry.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_opportunity_close_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OpportunityClose> business_unit_opportunity_close_activities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunityClose>("business_unit_opportunity_close_activities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_opportunity_close_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunityClose>("business_unit_opportunity_close_activities", null, value);
				this.OnPropertyChanged("business_unit_opportunity_close_activities");
			}
		}
		
		/// <summary>
		/// Order-close records live under business_unit_order_close_activities, distinct from the
		/// SalesOrder collection stored under business_unit_orders.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_order_close_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrderClose> business_unit_order_close_activities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrderClose>("business_unit_order_close_activities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_order_close_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrderClose>("business_unit_order_close_activities", null, value);
				this.OnPropertyChanged("business_unit_order_close_activities");
			}
		}
		
		/// <summary>
		/// The property name business_unit_orders and the element type SalesOrder do not share a
		/// word, so the type argument has to be read from the code rather than inferred from the
		/// name.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_orders")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SalesOrder> business_unit_orders
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesOrder>("business_unit_orders", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_orders");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesOrder>("business_unit_orders", null, value);
				this.OnPropertyChanged("business_unit_orders");
			}
		}
		
		/// <summary>
		/// The only relationship here that links BusinessUnit to itself. EntityRole.Referenced
		/// selects the side where this unit is the one pointed to, so the collection holds units
		/// whose parent link on this relationship names this unit.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_parent_business_unit", Microsoft.Xrm.Sdk.EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BusinessUnit> Referencedbusiness_unit_parent_business_unit
		{
			get
			{
				// For a self-referencing relationship the schema name alone does not pick a side.
				// The getter and setter must both pass Referenced to reach the same store entry.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_parent_business_unit", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				// Unlike the other setters, the notification strings carry the Referenced prefix
				// and match the property name rather than the schema name, so listeners keyed on
				// the property still see the change.
				this.OnPropertyChanging("Referencedbusiness_unit_parent_business_unit");
				// The store key here is the schema name together with the Referenced role. A
				// caller filling the other side of the same relationship uses a different key and
				// does not disturb this collection.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_parent_business_unit", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
				this.OnPropertyChanged("Referencedbusiness_unit_parent_business_unit");
			}
		}
		
		/// <summary>
		/// PersonalDocumentTemplate records are stored under
		/// business_unit_personaldocumenttemplates with no role.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_personaldocumenttemplates")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PersonalDocumentTemplate> business_unit_personaldocumenttemplates
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PersonalDocumentTemplate>("business_unit_personaldocumenttemplates", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_personaldocumenttemplates");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PersonalDocumentTemplate>("business_unit_personaldocumenttemplates", null, value);
				this.OnPropertyChanged("business_unit_personaldocumenttemplates");
			}
		}
		
		/// <summary>
		/// Holds PhoneCall records for this unit under business_unit_phone_call_activities.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_phone_call_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneCall> business_unit_phone_call_activities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("business_unit_phone_call_activities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_phone_call_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("business_unit_phone_call_activities", null, value);
				this.OnPropertyChanged("business_unit_phone_call_activities");
			}
		}
		
		/// <summary>
		/// PostFollow collection under business_unit_postfollows; assigning it raises the usual
		/// pair of notifications around the store update.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_postfollows")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PostFollow> business_unit_postfollows
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PostFollow>("business_unit_postfollows", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_postfollows");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PostFollow>("business_unit_postfollows", null, value);
				this.OnPropertyChanged("business_unit_postfollows");
			}
		}
		
		/// <summary>
		/// The element type ChannelAccessProfileRule shares no word with the schema name
		/// business_unit_profilerule, so a change to either must be checked against the other by
		/// hand.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_profilerule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule> business_unit_profilerule
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule>("business_unit_profilerule", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_profilerule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ChannelAccessProfileRule>("business_unit_profilerule", null, value);
				this.OnPropertyChanged("business_unit_profilerule");
			}
		}
		
		/// <summary>
		/// The first of two relationships to Queue; its entry is keyed business_unit_queues.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_queues")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Queue> business_unit_queues
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Queue>("business_unit_queues", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_queues");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Queue>("business_unit_queues", null, value);
				this.OnPropertyChanged("business_unit_queues");
			}
		}
		
		/// <summary>
		/// A second relationship to Queue with its own key. Its collection is kept apart from
		/// business_unit_queues, so a Queue record placed in one does not show up in the other.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_queues2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Queue> business_unit_queues2
		{
			get
			{
				// Reading business_unit_queues2 never returns what was assigned to
				// business_unit_queues, because the two calls pass different schema names.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Queue>("business_unit_queues2", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_queues2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Queue>("business_unit_queues2", null, value);
				this.OnPropertyChanged("business_unit_queues2");
			}
		}
		
		/// <summary>
		/// QuoteClose records live under business_unit_quote_close_activities, apart from the Quote
		/// collection that follows.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_quote_close_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QuoteClose> business_unit_quote_close_activities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QuoteClose>("business_unit_quote_close_activities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_quote_close_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QuoteClose>("business_unit_quote_close_activities", null, value);
				this.OnPropertyChanged("business_unit_quote_close_activities");
			}
		}
		
		/// <summary>
		/// Example: assigning a list of two Quote records raises PropertyChanging with
		/// "business_unit_quotes", stores both under that key with a null role, then raises
		/// PropertyChanged. A later read returns those two records typed as Quote.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_quotes")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Quote> business_unit_quotes
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Quote>("business_unit_quotes", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_quotes");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Quote>("business_unit_quotes", null, value);
				this.OnPropertyChanged("business_unit_quotes");
			}
		}
		
		/// <summary>
		/// RatingModel collection keyed business_unit_ratingmodel, read and written the same way as
		/// its neighbours.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_ratingmodel")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RatingModel> business_unit_ratingmodel
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RatingModel>("business_unit_ratingmodel", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_ratingmodel");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RatingModel>("business_unit_ratingmodel", null, value);
				this.OnPropertyChanged("business_unit_ratingmodel");
			}
		}
		
		/// <summary>
		/// RatingValue records are kept under business_unit_ratingvalue, separate from the
		/// rating-model entry above.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_ratingvalue")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RatingValue> business_unit_ratingvalue
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RatingValue>("business_unit_ratingvalue", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_ratingvalue");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RatingValue>("business_unit_ratingvalue", null, value);
				this.OnPropertyChanged("business_unit_ratingvalue");
			}
		}
		
		/// <summary>
		/// RecurrenceRule collection under business_unit_recurrencerule with no role.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_recurrencerule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecurrenceRule> business_unit_recurrencerule
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurrenceRule>("business_unit_recurrencerule", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_recurrencerule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurrenceRule>("business_unit_recurrencerule", null, value);
				this.OnPropertyChanged("business_unit_recurrencerule");
			}
		}
		
		/// <summary>
		/// RecurringAppointmentMaster records for this unit are stored under
		/// business_unit_recurringappointmentmaster_activities.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_recurringappointmentmaster_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster> business_unit_recurringappointmentmaster_activities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("business_unit_recurringappointmentmaster_activities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_recurringappointmentmaster_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("business_unit_recurringappointmentmaster_activities", null, value);
				this.OnPropertyChanged("business_unit_recurringappointmentmaster_activities");
			}
		}
		
		/// <summary>
		/// Report collection keyed business_unit_reports; the type argument Report must match in
		/// the getter and setter.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_reports")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Report> business_unit_reports
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Report>("business_unit_reports", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_reports");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Report>("business_unit_reports", null, value);
				this.OnPropertyChanged("business_unit_reports");
			}
		}
		
		/// <summary>
		/// ResourceGroup records under business_unit_resource_groups, a different key from the
		/// ResourceSpec and Resource collections that follow.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_resource_groups")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ResourceGroup> business_unit_resource_groups
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ResourceGroup>("business_unit_resource_groups", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_resource_groups");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ResourceGroup>("business_unit_resource_groups", null, value);
				this.OnPropertyChanged("business_unit_resource_groups");
			}
		}
		
		/// <summary>
		/// ResourceSpec collection under business_unit_resource_specs.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_resource_specs")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ResourceSpec> business_unit_resource_specs
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ResourceSpec>("business_unit_resource_specs", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_resource_specs");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ResourceSpec>("business_unit_resource_specs", null, value);
				this.OnPropertyChanged("business_unit_resource_specs");
			}
		}
		
		/// <summary>
		/// Resource collection under business_unit_resources; assigning it leaves the
		/// resource-group and resource-spec entries unchanged.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_resources")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Resource> business_unit_resources
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Resource>("business_unit_resources", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_resources");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Resource>("business_unit_resources", null, value);
				this.OnPropertyChanged("business_unit_resources");
			}
		}
		
		/// <summary>
		/// Role records for this unit live under business_unit_roles.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_roles")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Role> business_unit_roles
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Role>("business_unit_roles", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_roles");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Role>("business_unit_roles", null, value);
				this.OnPropertyChanged("business_unit_roles");
			}
		}
		
		/// <summary>
		/// RoutingRule collection under business_unit_routingrule with no role.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_routingrule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RoutingRule> business_unit_routingrule
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RoutingRule>("business_unit_routingrule", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_routingrule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RoutingRule>("business_unit_routingrule", null, value);
				this.OnPropertyChanged("business_unit_routingrule");
			}
		}
		
		/// <summary>
		/// ServiceAppointment records under business_unit_service_appointments.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_service_appointments")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ServiceAppointment> business_unit_service_appointments
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("business_unit_service_appointments", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_service_appointments");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("business_unit_service_appointments", null, value);
				this.OnPropertyChanged("business_unit_service_appointments");
			}
		}
		
		/// <summary>
		/// The element type is Contract even though the schema name says service_contracts, so code
		/// that adds to this collection must supply Contract records.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_service_contracts")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Contract> business_unit_service_contracts
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Contract>("business_unit_service_contracts", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_service_contracts");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Contract>("business_unit_service_contracts", null, value);
				this.OnPropertyChanged("business_unit_service_contracts");
			}
		}
		
		/// <summary>
		/// The first of two relationships to SharePointDocument, keyed
		/// business_unit_sharepointdocument.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_sharepointdocument")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SharePointDocument> business_unit_sharepointdocument
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocument>("business_unit_sharepointdocument", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_sharepointdocument");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocument>("business_unit_sharepointdocument", null, value);
				this.OnPropertyChanged("business_unit_sharepointdocument");
			}
		}
		
		/// <summary>
		/// A second relationship to SharePointDocument with its own key. Its collection is
		/// independent of business_unit_sharepointdocument, so the two can hold different records.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_sharepointdocument2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SharePointDocument> business_unit_sharepointdocument2
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocument>("business_unit_sharepointdocument2", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_sharepointdocument2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocument>("business_unit_sharepointdocument2", null, value);
				this.OnPropertyChanged("business_unit_sharepointdocument2");
			}
		}
		
		/// <summary>
		/// SharePointDocumentLocation records under business_unit_sharepointdocumentlocation,
		/// separate from both SharePointDocument entries above.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_sharepointdocumentlocation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation> business_unit_sharepointdocumentlocation
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("business_unit_sharepointdocumentlocation", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_sharepointdocumentlocation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("business_unit_sharepointdocumentlocation", null, value);
				this.OnPropertyChanged("business_unit_sharepointdocumentlocation");
			}
		}
		
		/// <summary>
		/// SharePointSite collection under business_unit_sharepointsites.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_sharepointsites")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SharePointSite> business_unit_sharepointsites
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointSite>("business_unit_sharepointsites", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_sharepointsites");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointSite>("business_unit_sharepointsites", null, value);
				this.OnPropertyChanged("business_unit_sharepointsites");
			}
		}
		
		/// <summary>
		/// The element type SLA pairs with the schema name business_unit_slabase; both strings and
		/// the type must stay in step.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_slabase")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SLA> business_unit_slabase
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLA>("business_unit_slabase", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_slabase");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLA>("business_unit_slabase", null, value);
				this.OnPropertyChanged("business_unit_slabase");
			}
		}
		
		/// <summary>
		/// SLAKPIInstance records under business_unit_slakpiinstance, a different key from the SLA
		/// collection above.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_slakpiinstance")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SLAKPIInstance> business_unit_slakpiinstance
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("business_unit_slakpiinstance", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_slakpiinstance");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("business_unit_slakpiinstance", null, value);
				this.OnPropertyChanged("business_unit_slakpiinstance");
			}
		}
		
		/// <summary>
		/// SocialActivity collection under business_unit_socialactivity with no role.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_socialactivity")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SocialActivity> business_unit_socialactivity
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialActivity>("business_unit_socialactivity", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_socialactivity");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialActivity>("business_unit_socialactivity", null, value);
				this.OnPropertyChanged("business_unit_socialactivity");
			}
		}
		
		/// <summary>
		/// SocialProfile records under business_unit_socialprofiles.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_socialprofiles")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SocialProfile> business_unit_socialprofiles
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialProfile>("business_unit_socialprofiles", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_socialprofiles");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialProfile>("business_unit_socialprofiles", null, value);
				this.OnPropertyChanged("business_unit_socialprofiles");
			}
		}
		
		/// <summary>
		/// SystemUser records for this unit are stored under business_unit_system_users; assigning
		/// here replaces that entry as a whole.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_system_users")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SystemUser> business_unit_system_users
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemUser>("business_unit_system_users", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_system_users");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemUser>("business_unit_system_users", null, value);
				this.OnPropertyChanged("business_unit_system_users");
			}
		}
		
		/// <summary>
		/// The element type is the generated Task entity type from this namespace, not
		/// System.Threading.Tasks.Task; the fully qualified name keeps the two apart.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_task_activities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Task> business_unit_task_activities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("business_unit_task_activities", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_task_activities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("business_unit_task_activities", null, value);
				this.OnPropertyChanged("business_unit_task_activities");
			}
		}
		
		/// <summary>
		/// Team collection under business_unit_teams.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_teams")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Team> business_unit_teams
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Team>("business_unit_teams", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_teams");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Team>("business_unit_teams", null, value);
				this.OnPropertyChanged("business_unit_teams");
			}
		}
		
		/// <summary>
		/// Template records under business_unit_templates with no role.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_templates")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Template> business_unit_templates
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Template>("business_unit_templates", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_templates");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Template>("business_unit_templates", null, value);
				this.OnPropertyChanged("business_unit_templates");
			}
		}
		
		/// <summary>
		/// UserSettings collection keyed business_unit_user_settings; note the underscore between
		/// user and settings, unlike the other user-prefixed keys that follow.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_user_settings")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserSettings> business_unit_user_settings
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserSettings>("business_unit_user_settings", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_user_settings");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserSettings>("business_unit_user_settings", null, value);
				this.OnPropertyChanged("business_unit_user_settings");
			}
		}
		
		/// <summary>
		/// UserForm records under business_unit_userform.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_userform")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserForm> business_unit_userform
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserForm>("business_unit_userform", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_userform");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserForm>("business_unit_userform", null, value);
				this.OnPropertyChanged("business_unit_userform");
			}
		}
		
		/// <summary>
		/// UserQuery collection under business_unit_userquery, separate from the visualization
		/// entry below.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_userquery")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserQuery> business_unit_userquery
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserQuery>("business_unit_userquery", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_userquery");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserQuery>("business_unit_userquery", null, value);
				this.OnPropertyChanged("business_unit_userquery");
			}
		}
		
		/// <summary>
		/// UserQueryVisualization records under business_unit_userqueryvisualizations. As with
		/// every property here, the schema name in the attribute, getter and setter must match
		/// exactly, or reads and writes address different store entries.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_userqueryvisualizations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserQueryVisualization> business_unit_userqueryvisualizations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserQueryVisualization>("business_unit_userqueryvisualizations", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_userqueryvisualizations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserQueryVisualization>("business_unit_userqueryvisualizations", null, value);
				this.OnPropertyChanged("business_unit_userqueryvisualizations");
			}
		}
	}
}
#pragma warning restore CS1591
