/*
 * Wraps a knowledgebaserecord row in a typed class over the SDK's Entity attribute bag, so callers
 * read and write its fields through properties instead of string keys. Each scalar property maps
 * one attribute logical name to GetAttributeValue and, where a setter exists, to
 * SetAttributeValue. Relationship properties map a relationship schema name to GetRelatedEntities,
 * GetRelatedEntity or the matching setter. Every setter brackets its write with OnPropertyChanging
 * and OnPropertyChanged, so listeners hear both before and after the change. The record's key
 * lives in two places, the knowledgebaserecordid attribute and the base Id, and the
 * KnowledgeBaseRecordId setter is the one path here that updates both.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// The logical name given in this attribute must match the EntityLogicalName constant that the
	/// constructor passes to the base, since both name the same table; changing one without the
	/// other leaves the type mapping and the instance's own LogicalName disagreeing.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(), 
	 Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("knowledgebaserecord"), 
	 System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class KnowledgeBaseRecord : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Raised by OnPropertyChanged after a setter has stored its new value, so a handler that
		/// reads the property sees the updated value.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
		
		/// <summary>
		/// Raised by OnPropertyChanging before a setter touches the attribute bag, so a handler
		/// that reads the property still sees the old value at that point.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler? PropertyChanging;
		
		/// <summary>
		/// Invoked at the end of every setter in this class with the property's own name, which
		/// binding code uses to decide which property to refresh; with no subscribers the null
		/// check makes this a no-op.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Invoked as the first step of every setter, ahead of the write; when no one has
		/// subscribed, nothing is raised and the setter simply goes on to store the value.
		/// </summary>
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Hands the table's logical name to the Entity base, so a new instance is already tagged
		/// as a knowledgebaserecord before any attribute is set; its Id starts out as Guid.Empty
		/// until a key is assigned.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public KnowledgeBaseRecord() : 
				base(EntityLogicalName)
		{
		}
		
		/// <summary>
		/// The single source for the table name used by the constructor; it repeats the string in
		/// the class-level EntityLogicalNameAttribute, and the two must stay equal.
		/// </summary>
		public const string EntityLogicalName = "knowledgebaserecord";

		/// <summary>
		/// Compile-time constant carried alongside the logical name; nothing in this class reads
		/// it.
		/// </summary>
		public const int EntityTypeCode = 9930;

		/// <summary>
		/// Read-only lookup: the class offers no setter, so code in this type only reads the
		/// creator reference; the SDK's GetAttributeValue returns null when the attribute is absent
		/// from the bag, for example when a query did not select it.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference? CreatedBy
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference?>("createdby");
			}
		}
		
		/// <summary>
		/// Nullable so that a record whose createdon column was not loaded reads as null rather
		/// than as DateTime.MinValue.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.DateTime? CreatedOn
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.DateTime?>("createdon");
			}
		}
		
		/// <summary>
		/// Read-only here, like the other audit lookups; the related SystemUser entity, when it was
		/// loaded, is reached through lk_KnowledgeBaseRecord_createdonbehalfby further down.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference? CreatedOnBehalfBy
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference?>("createdonbehalfby");
			}
		}
		
		/// <summary>
		/// Read-only decimal; null means the attribute is not present in this instance's attribute
		/// collection, which is distinct from a rate of zero.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("exchangerate")]
		public decimal? ExchangeRate
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<decimal?>("exchangerate");
			}
		}
		
		/// <summary>
		/// The typed key property; it and the Id override below both read and write the same
		/// knowledgebaserecordid attribute and must stay in step.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("knowledgebaserecordid")]
		public System.Guid? KnowledgeBaseRecordId
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.Guid?>("knowledgebaserecordid");
			}
			// The setter keeps the attribute value and the base Id synchronised, so code that
			// reads either one afterwards gets the same key.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised first so that listeners can still observe the previous key before it is
				// replaced.
				this.OnPropertyChanging("KnowledgeBaseRecordId");
				// Stores the nullable value as given, so assigning null places a null into the
				// knowledgebaserecordid attribute rather than removing the key from the
				// collection.
				this.SetAttributeValue("knowledgebaserecordid", value);
				// The base Id is a non-nullable Guid, so a null key has to be mapped to something
				// concrete; the else branch below handles that case.
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					// Example: setting KnowledgeBaseRecordId = null leaves the attribute holding
					// null and the base Id at Guid.Empty, which is the same state a freshly
					// constructed instance has.
					base.Id = System.Guid.Empty;
				}
				// Listeners are told the change under the name KnowledgeBaseRecordId even when the
				// assignment came in through Id, so a binding that watches only Id hears nothing.
				this.OnPropertyChanged("KnowledgeBaseRecordId");
			}
		}
		
		/// <summary>
		/// Overrides the base Id so that every write to it is routed through the typed key
		/// property; both carry the same attribute logical name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("knowledgebaserecordid")]
		public override System.Guid Id
		{
			// Returns the base field directly; it reflects the attribute only because every write
			// path in this class goes through the KnowledgeBaseRecordId setter.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return base.Id;
			}
			// Example: setting Id = g wraps g in a Guid?, which the KnowledgeBaseRecordId setter
			// then stores in the attribute, copies back to base.Id, and announces with change
			// events; a direct base.Id assignment here would skip the attribute and the events.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The implicit conversion from Guid to Guid? always produces a value, so the null
				// branch of the called setter is never taken from this path.
				this.KnowledgeBaseRecordId = value;
			}
		}
		
		/// <summary>
		/// Read-only lookup with no setter in this class; the matching SystemUser navigation is
		/// lk_KnowledgeBaseRecord_modifiedby.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference? ModifiedBy
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference?>("modifiedby");
			}
		}
		
		/// <summary>
		/// Nullable for the same reason as CreatedOn: an unloaded column yields null instead of a
		/// default date.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.DateTime? ModifiedOn
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<System.DateTime?>("modifiedon");
			}
		}
		
		/// <summary>
		/// Read-only; pairs with lk_KnowledgeBaseRecord_modifiedonbehalfby, which uses the same
		/// modifiedonbehalfby attribute name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference? ModifiedOnBehalfBy
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference?>("modifiedonbehalfby");
			}
		}
		
		/// <summary>
		/// Unique identifier of the organization with which the entity is associated.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("organizationid")]
		public Microsoft.Xrm.Sdk.EntityReference? OrganizationId
		{
			// No setter is offered, so the owning organization can only be read through this type;
			// organization_KnowledgeBaseRecord gives the related entity when it was loaded.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference?>("organizationid");
			}
		}
		
		/// <summary>
		/// Settable string column; a null value is written into the attribute bag as null and reads
		/// back as null.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("privateurl")]
		public string? PrivateUrl
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string?>("privateurl");
			}
			// Same three-step pattern as every other setter here: announce the change, write the
			// attribute by logical name, then announce completion; keeping this order is what lets
			// PropertyChanging handlers see the old value.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The string passed is the C# property name, not the attribute logical name; for
				// this property they differ only in case, so copying the attribute name here would
				// send the wrong name to binding listeners.
				this.OnPropertyChanging("PrivateUrl");
				this.SetAttributeValue("privateurl", value);
				this.OnPropertyChanged("PrivateUrl");
			}
		}
		
		/// <summary>
		/// Mirrors PrivateUrl exactly, writing the publicurl attribute instead; the two values are
		/// stored independently and nothing here keeps them related.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("publicurl")]
		public string? PublicUrl
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string?>("publicurl");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("PublicUrl");
				this.SetAttributeValue("publicurl", value);
				this.OnPropertyChanged("PublicUrl");
			}
		}
		
		/// <summary>
		/// Settable int; null and zero are different states, since null means no value was read or
		/// stored while zero is an actual stored number.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("timezoneruleversionnumber")]
		public int? TimeZoneRuleVersionNumber
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<int?>("timezoneruleversionnumber");
			}
			// Writes through SetAttributeValue with the boxed nullable, so assigning null stores a
			// null rather than zero.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("TimeZoneRuleVersionNumber");
				this.SetAttributeValue("timezoneruleversionnumber", value);
				this.OnPropertyChanged("TimeZoneRuleVersionNumber");
			}
		}
		
		/// <summary>
		/// Plain settable text column following the same announce, write, announce pattern; an
		/// empty string is stored as given and is not turned into null.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("title")]
		public string? Title
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string?>("title");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("Title");
				this.SetAttributeValue("title", value);
				this.OnPropertyChanged("Title");
			}
		}
		
		/// <summary>
		/// Settable lookup to a currency record; it shares the transactioncurrencyid attribute name
		/// with the TransactionCurrency_KnowledgeBaseRecord navigation at the end of the class.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.EntityReference? TransactionCurrencyId
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference?>("transactioncurrencyid");
			}
			// Replaces only the reference held in the attribute; any TransactionCurrency entity
			// attached through the navigation property is a separate entry and is not touched
			// here.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("TransactionCurrencyId");
				this.SetAttributeValue("transactioncurrencyid", value);
				this.OnPropertyChanged("TransactionCurrencyId");
			}
		}
		
		/// <summary>
		/// Settable string column stored under uniqueid; it is separate from the Guid key held in
		/// knowledgebaserecordid and Id.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("uniqueid")]
		public string? UniqueId
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<string?>("uniqueid");
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("UniqueId");
				this.SetAttributeValue("uniqueid", value);
				this.OnPropertyChanged("UniqueId");
			}
		}
		
		/// <summary>
		/// Read-only long; this class offers no way to set it, and a missing value reads as null.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("versionnumber")]
		public long? VersionNumber
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetAttributeValue<long?>("versionnumber");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_ActivityPointers'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_ActivityPointers")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityPointer> KnowledgeBaseRecord_ActivityPointers
		{
			// One-to-many navigation: the getter asks the base for related ActivityPointer
			// entities filed under this schema name; a null role argument means no primary entity
			// role is specified.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The schema name string here must be identical to the one in the
				// RelationshipSchemaNameAttribute above and in the setter below, because it is the
				// key the related entities are stored and looked up by.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityPointer>("KnowledgeBaseRecord_ActivityPointers", null);
			}
			// Replaces the whole related collection under this relationship name rather than
			// appending to it; the value passed is handed to SetRelatedEntities as given.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// As with scalar setters, the changing event uses the property name, which for
				// these navigations equals the relationship schema name.
				this.OnPropertyChanging("KnowledgeBaseRecord_ActivityPointers");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityPointer>("KnowledgeBaseRecord_ActivityPointers", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_ActivityPointers");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_Annotations'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Annotations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> KnowledgeBaseRecord_Annotations
		{
			// Same shape as the activity-pointer navigation, typed to Annotation; each collection
			// property owns one schema name, and the names are what keep the collections apart.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("KnowledgeBaseRecord_Annotations", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Annotations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("KnowledgeBaseRecord_Annotations", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Annotations");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_Appointments'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Appointments")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Appointment> KnowledgeBaseRecord_Appointments
		{
			// Typed to Appointment; RecurringAppointmentMasters and ServiceAppointments below are
			// separate relationships with their own names and their own stored collections.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("KnowledgeBaseRecord_Appointments", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Appointments");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("KnowledgeBaseRecord_Appointments", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Appointments");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_AsyncOperations'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> KnowledgeBaseRecord_AsyncOperations
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("KnowledgeBaseRecord_AsyncOperations", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("KnowledgeBaseRecord_AsyncOperations", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_AsyncOperations");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_BulkDeleteFailures'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> KnowledgeBaseRecord_BulkDeleteFailures
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("KnowledgeBaseRecord_BulkDeleteFailures", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("KnowledgeBaseRecord_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_BulkDeleteFailures");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_BulkOperations'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_BulkOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkOperation> knowledgebaserecord_BulkOperations
		{
			// The property name begins in lower case because it copies the schema name exactly;
			// renaming it to match its neighbours would be safe only if the three strings inside
			// were left unchanged.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkOperation>("knowledgebaserecord_BulkOperations", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_BulkOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkOperation>("knowledgebaserecord_BulkOperations", null, value);
				this.OnPropertyChanged("knowledgebaserecord_BulkOperations");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_CampaignActivities'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_CampaignActivities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignActivity> knowledgebaserecord_CampaignActivities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("knowledgebaserecord_CampaignActivities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_CampaignActivities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("knowledgebaserecord_CampaignActivities", null, value);
				this.OnPropertyChanged("knowledgebaserecord_CampaignActivities");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_CampaignResponses'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_CampaignResponses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> knowledgebaserecord_CampaignResponses
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("knowledgebaserecord_CampaignResponses", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_CampaignResponses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("knowledgebaserecord_CampaignResponses", null, value);
				this.OnPropertyChanged("knowledgebaserecord_CampaignResponses");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_connections1'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_connections1")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> KnowledgeBaseRecord_connections1
		{
			// Two navigations, connections1 and connections2, both return Connection entities;
			// they are told apart only by their schema names, since both pass a null role.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("KnowledgeBaseRecord_connections1", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_connections1");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("KnowledgeBaseRecord_connections1", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_connections1");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_connections2'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_connections2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> KnowledgeBaseRecord_connections2
		{
			// Second Connection collection; entities set here are stored under connections2 and do
			// not appear when reading KnowledgeBaseRecord_connections1.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("KnowledgeBaseRecord_connections2", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_connections2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("KnowledgeBaseRecord_connections2", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_connections2");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_DuplicateBaseRecord'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> KnowledgeBaseRecord_DuplicateBaseRecord
		{
			// Both this property and DuplicateMatchingRecord hold DuplicateRecord entities; the
			// schema name decides which of the two stored lists a read or write touches.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("KnowledgeBaseRecord_DuplicateBaseRecord", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("KnowledgeBaseRecord_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_DuplicateBaseRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_DuplicateMatchingRecord'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> KnowledgeBaseRecord_DuplicateMatchingRecord
		{
			// Companion to the DuplicateBaseRecord navigation with the same element type; swapping
			// the two strings would silently read and write the other list.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("KnowledgeBaseRecord_DuplicateMatchingRecord", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("KnowledgeBaseRecord_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_DuplicateMatchingRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_Emails'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Emails")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Email> KnowledgeBaseRecord_Emails
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("KnowledgeBaseRecord_Emails", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Emails");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("KnowledgeBaseRecord_Emails", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Emails");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_Faxes'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Faxes")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Fax> KnowledgeBaseRecord_Faxes
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("KnowledgeBaseRecord_Faxes", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Faxes");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("KnowledgeBaseRecord_Faxes", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Faxes");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_IncidentResolutions'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_IncidentResolutions")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.IncidentResolution> knowledgebaserecord_IncidentResolutions
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.IncidentResolution>("knowledgebaserecord_IncidentResolutions", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_IncidentResolutions");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.IncidentResolution>("knowledgebaserecord_IncidentResolutions", null, value);
				this.OnPropertyChanged("knowledgebaserecord_IncidentResolutions");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_Letters'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Letters")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Letter> KnowledgeBaseRecord_Letters
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("KnowledgeBaseRecord_Letters", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Letters");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("KnowledgeBaseRecord_Letters", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Letters");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_msdyn_approvals'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_msdyn_approvals")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_approval> knowledgebaserecord_msdyn_approvals
		{
			// Typed to msdyn_approval; the element type name is used exactly as declared elsewhere
			// in this namespace.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_approval>("knowledgebaserecord_msdyn_approvals", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_msdyn_approvals");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_approval>("knowledgebaserecord_msdyn_approvals", null, value);
				this.OnPropertyChanged("knowledgebaserecord_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_msdyn_bookingalerts'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_msdyn_bookingalerts")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert> knowledgebaserecord_msdyn_bookingalerts
		{
			// Typed to msdyn_bookingalert and keyed by its lower-case schema name, following the
			// same get and set pattern as the other one-to-many navigations.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("knowledgebaserecord_msdyn_bookingalerts", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_msdyn_bookingalerts");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("knowledgebaserecord_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("knowledgebaserecord_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_OpportunityCloses'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_OpportunityCloses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OpportunityClose> knowledgebaserecord_OpportunityCloses
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunityClose>("knowledgebaserecord_OpportunityCloses", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_OpportunityCloses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunityClose>("knowledgebaserecord_OpportunityCloses", null, value);
				this.OnPropertyChanged("knowledgebaserecord_OpportunityCloses");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_OrderCloses'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_OrderCloses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrderClose> knowledgebaserecord_OrderCloses
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrderClose>("knowledgebaserecord_OrderCloses", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_OrderCloses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrderClose>("knowledgebaserecord_OrderCloses", null, value);
				this.OnPropertyChanged("knowledgebaserecord_OrderCloses");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_PhoneCalls'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_PhoneCalls")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneCall> KnowledgeBaseRecord_PhoneCalls
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("KnowledgeBaseRecord_PhoneCalls", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_PhoneCalls");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("KnowledgeBaseRecord_PhoneCalls", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_PhoneCalls");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_PrincipalObjectAttributeAccess'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_PrincipalObjectAttributeAccess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> KnowledgeBaseRecord_PrincipalObjectAttributeAccess
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("KnowledgeBaseRecord_PrincipalObjectAttributeAccess", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_PrincipalObjectAttributeAccess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("KnowledgeBaseRecord_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_ProcessSession")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> KnowledgeBaseRecord_ProcessSession
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("KnowledgeBaseRecord_ProcessSession", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_ProcessSession");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("KnowledgeBaseRecord_ProcessSession", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_ProcessSession");
			}
		}
		
		/// <summary>
		/// 1:N, 'knowledgebaserecord_QuoteCloses'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("knowledgebaserecord_QuoteCloses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QuoteClose> knowledgebaserecord_QuoteCloses
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QuoteClose>("knowledgebaserecord_QuoteCloses", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_QuoteCloses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QuoteClose>("knowledgebaserecord_QuoteCloses", null, value);
				this.OnPropertyChanged("knowledgebaserecord_QuoteCloses");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_RecurringAppointmentMasters'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_RecurringAppointmentMasters")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster> KnowledgeBaseRecord_RecurringAppointmentMasters
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("KnowledgeBaseRecord_RecurringAppointmentMasters", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_RecurringAppointmentMasters");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("KnowledgeBaseRecord_RecurringAppointmentMasters", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_RecurringAppointmentMasters");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_ServiceAppointments'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_ServiceAppointments")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ServiceAppointment> KnowledgeBaseRecord_ServiceAppointments
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("KnowledgeBaseRecord_ServiceAppointments", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_ServiceAppointments");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("KnowledgeBaseRecord_ServiceAppointments", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_ServiceAppointments");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_SocialActivities'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_SocialActivities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SocialActivity> KnowledgeBaseRecord_SocialActivities
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialActivity>("KnowledgeBaseRecord_SocialActivities", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_SocialActivities");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialActivity>("KnowledgeBaseRecord_SocialActivities", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_SocialActivities");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_SyncErrors'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> KnowledgeBaseRecord_SyncErrors
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("KnowledgeBaseRecord_SyncErrors", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("KnowledgeBaseRecord_SyncErrors", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_SyncErrors");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_Tasks'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Tasks")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Task> KnowledgeBaseRecord_Tasks
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("KnowledgeBaseRecord_Tasks", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Tasks");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("KnowledgeBaseRecord_Tasks", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Tasks");
			}
		}
		
		/// <summary>
		/// 1:N, 'KnowledgeBaseRecord_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> KnowledgeBaseRecord_UserEntityInstanceDatas
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("KnowledgeBaseRecord_UserEntityInstanceDatas", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_UserEntityInstanceDatas");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("KnowledgeBaseRecord_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// Unlike the neighbouring navigations this one has no summary comment, but it follows the
		/// same pattern: Incident entities keyed by the KnowledgeBaseRecord_Incident schema name
		/// with a null role.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Incident")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Incident> KnowledgeBaseRecord_Incident
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Incident>("KnowledgeBaseRecord_Incident", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Incident");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Incident>("KnowledgeBaseRecord_Incident", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Incident");
			}
		}
		
		/// <summary>
		/// N:1, 'lk_KnowledgeBaseRecord_createdby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_KnowledgeBaseRecord_createdby"), 
		 Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser? lk_KnowledgeBaseRecord_createdby
		{
			// Many-to-one navigation returning at most one SystemUser; the extra
			// AttributeLogicalNameAttribute ties it to the createdby lookup that the CreatedBy
			// property reads.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns the related entity only if one was attached under this schema name; the
				// CreatedBy reference itself can hold a value while this returns null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_KnowledgeBaseRecord_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_KnowledgeBaseRecord_createdonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_KnowledgeBaseRecord_createdonbehalfby"), 
		 Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser? lk_KnowledgeBaseRecord_createdonbehalfby
		{
			// Read-only navigation linked to the createdonbehalfby attribute; like the other audit
			// navigations it offers no setter.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_KnowledgeBaseRecord_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_KnowledgeBaseRecord_modifiedby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_KnowledgeBaseRecord_modifiedby"), 
		 Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser? lk_KnowledgeBaseRecord_modifiedby
		{
			// Read-only SystemUser navigation for the modifiedby lookup; ModifiedBy gives only the
			// reference, while this gives the full entity when it was loaded.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_KnowledgeBaseRecord_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_KnowledgeBaseRecord_modifiedonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_KnowledgeBaseRecord_modifiedonbehalfby"), 
		 Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser? lk_KnowledgeBaseRecord_modifiedonbehalfby
		{
			// Read-only SystemUser navigation for the modifiedonbehalfby lookup, keyed by its own
			// schema name.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_KnowledgeBaseRecord_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'organization_KnowledgeBaseRecord'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_KnowledgeBaseRecord"), 
		 Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("organizationid")]
		public Microsoft.Xrm.Sdk.Types.Organization? organization_KnowledgeBaseRecord
		{
			// Read-only Organization navigation tied to the organizationid attribute that the
			// OrganizationId property reads.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("organization_KnowledgeBaseRecord", null);
			}
		}
		
		/// <summary>
		/// N:1, 'TransactionCurrency_KnowledgeBaseRecord'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("TransactionCurrency_KnowledgeBaseRecord"), 
		 Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency? TransactionCurrency_KnowledgeBaseRecord
		{
			// The one many-to-one navigation here with a setter; it shares the
			// transactioncurrencyid attribute name with TransactionCurrencyId.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_KnowledgeBaseRecord", null);
			}
			// Follows the collection setters' pattern but stores a single entity, under the
			// relationship name with a null role.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("TransactionCurrency_KnowledgeBaseRecord");
				// Attaches the related entity under this relationship name; this class does not
				// copy that entity's key into the transactioncurrencyid attribute, so set
				// TransactionCurrencyId as well if the lookup field should match.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_KnowledgeBaseRecord", null, value);
				this.OnPropertyChanged("TransactionCurrency_KnowledgeBaseRecord");
			}
		}
	}
}
#pragma warning restore CS1591
