#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("processsession")]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class ProcessSession : Entity, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public ProcessSession() : 
				base(EntityLogicalName)
		{
		}

		/// <summary>
		/// Handed to the base constructor, so a new instance is tagged as a processsession entity
		/// before any attribute is set. It must match the logical name in the class attribute
		/// above, or reads and writes would target a different entity type.
		/// </summary>
		public const string EntityLogicalName = "processsession";

		public const int EntityTypeCode = 4710;

		/// <summary>
		/// OnPropertyChanged
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null and the call is skipped, so a setter on
			// an unobserved instance only writes the attribute.
			if ((this.PropertyChanged != null))
			{
				// The event carries only the property name, not the old or new value. A handler
				// must read the property again to get the current value.
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// OnPropertyChanging
		/// </summary>
		private void OnPropertyChanging(string propertyName)
		{
			// Raised before each store, so a listener can still read the value that is about to be
			// replaced.
			if ((this.PropertyChanging != null))
			{
				// Handlers receive the CLR property name, for example CanceledOn, not the
				// attribute key canceledon. Data binding matches on that name.
				this.PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}

		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityname")]
		public string ActivityName
		{
			get
			{
				// GetAttributeValue returns the type's default when the key is missing, so an
				// unset activityname reads as null instead of throwing.
				return this.GetAttributeValue<string>("activityname");
			}
			set
			{
				// Each writable property keeps this order: changing event, then store, then
				// changed event. If the store moved first, PropertyChanging listeners would
				// already see the new value.
				this.OnPropertyChanging("ActivityName");
				// Assigning null stores the key with a null value, which differs from the key
				// being absent from the attribute collection.
				this.SetAttributeValue("activityname", value);
				this.OnPropertyChanged("ActivityName");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("canceledby")]
		public global::Microsoft.Xrm.Sdk.EntityReference CanceledBy
		{
			// There is no setter, so canceledby can only be read here. Its value reaches the
			// attribute collection some other way, for example from a retrieved record.
			get
			{
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("canceledby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("canceledon")]
		public System.Nullable<System.DateTime> CanceledOn
		{
			get
			{
				// Nullable DateTime keeps a missing canceledon distinct from DateTime.MinValue: an
				// absent key yields null, not a date.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("canceledon");
			}
			set
			{
				// Unlike CanceledBy, this timestamp is writable, so the two are set independently
				// and nothing here makes them agree.
				this.OnPropertyChanging("CanceledOn");
				this.SetAttributeValue("canceledon", value);
				this.OnPropertyChanged("CanceledOn");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("comments")]
		public string Comments
		{
			get
			{
				// Plain text, stored and returned as given. Null means the comments key is missing
				// or holds null.
				return this.GetAttributeValue<string>("comments");
			}
			set
			{
				this.OnPropertyChanging("Comments");
				this.SetAttributeValue("comments", value);
				this.OnPropertyChanged("Comments");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("completedby")]
		public global::Microsoft.Xrm.Sdk.EntityReference CompletedBy
		{
			get
			{
				// Read-only like CanceledBy. It exposes the completing reference only if the
				// attribute collection already holds it.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("completedby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("completedon")]
		public System.Nullable<System.DateTime> CompletedOn
		{
			get
			{
				// A missing completedon reads as null. Writing it does not touch CompletedBy.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("completedon");
			}
			set
			{
				this.OnPropertyChanging("CompletedOn");
				this.SetAttributeValue("completedon", value);
				this.OnPropertyChanged("CompletedOn");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public global::Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				// Read-only reference. The getter is the only path to createdby in this class.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				// Read-only timestamp. Unlike CompletedOn and CanceledOn, there is no setter, so
				// createdon cannot be written through this type.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public global::Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				// Read-only reference, kept apart from CreatedBy under its own key
				// createdonbehalfby.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("errorcode")]
		public System.Nullable<int> ErrorCode
		{
			get
			{
				// Nullable int, so a missing errorcode reads as null and not as 0. That keeps a
				// stored zero distinguishable from no code at all.
				return this.GetAttributeValue<System.Nullable<int>>("errorcode");
			}
			set
			{
				this.OnPropertyChanging("ErrorCode");
				this.SetAttributeValue("errorcode", value);
				this.OnPropertyChanged("ErrorCode");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("executedby")]
		public global::Microsoft.Xrm.Sdk.EntityReference ExecutedBy
		{
			get
			{
				// An EntityReference holds the target's logical name and id, not the record
				// itself, so only the reference is stored here.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("executedby");
			}
			set
			{
				this.OnPropertyChanging("ExecutedBy");
				this.SetAttributeValue("executedby", value);
				this.OnPropertyChanged("ExecutedBy");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("executedon")]
		public System.Nullable<System.DateTime> ExecutedOn
		{
			get
			{
				// Read-only, although ExecutedBy next to it is writable. The time and the executor
				// therefore come from different sources.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("executedon");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("inputarguments")]
		public string InputArguments
		{
			get
			{
				// Stored and returned as an opaque string. Nothing in this class parses or checks
				// its contents.
				return this.GetAttributeValue<string>("inputarguments");
			}
			set
			{
				this.OnPropertyChanging("InputArguments");
				this.SetAttributeValue("inputarguments", value);
				this.OnPropertyChanged("InputArguments");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public global::Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				// Read-only reference under modifiedby. There is no setter to keep it in step with
				// edits made through this class.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				// Read-only timestamp. Setters here never update it, so it still shows whatever
				// value was last loaded.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public global::Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				// Read-only, separate from ModifiedBy under the key modifiedonbehalfby.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("name")]
		public string Name
		{
			get
			{
				// Writable display text under the attribute key name. A missing key reads as null.
				return this.GetAttributeValue<string>("name");
			}
			set
			{
				this.OnPropertyChanging("Name");
				this.SetAttributeValue("name", value);
				this.OnPropertyChanged("Name");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("nextlinkedsessionid")]
		public global::Microsoft.Xrm.Sdk.EntityReference NextLinkedSessionId
		{
			get
			{
				// Points at another session record. Setting it writes only this entity's
				// attribute; the other record's previouslinkedsessionid is not updated.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("nextlinkedsessionid");
			}
			set
			{
				this.OnPropertyChanging("NextLinkedSessionId");
				this.SetAttributeValue("nextlinkedsessionid", value);
				this.OnPropertyChanged("NextLinkedSessionId");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("originatingsessionid")]
		public global::Microsoft.Xrm.Sdk.EntityReference OriginatingSessionId
		{
			get
			{
				// A reference to another process session. Together with the next and previous
				// links it lets sessions point at each other, but only this record's attribute is
				// written.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("originatingsessionid");
			}
			set
			{
				this.OnPropertyChanging("OriginatingSessionId");
				this.SetAttributeValue("originatingsessionid", value);
				this.OnPropertyChanged("OriginatingSessionId");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
		public global::Microsoft.Xrm.Sdk.EntityReference OwnerId
		{
			get
			{
				// Writable owner reference. OwningUser, OwningTeam and OwningBusinessUnit below
				// are separate read-only attributes.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("ownerid");
			}
			set
			{
				// Writing ownerid does not refresh OwningUser, OwningTeam or OwningBusinessUnit on
				// this instance, so they can disagree until the record is read again.
				this.OnPropertyChanging("OwnerId");
				this.SetAttributeValue("ownerid", value);
				this.OnPropertyChanged("OwnerId");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public global::Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				// Read-only. It holds whatever owningbusinessunit value the attribute collection
				// already has.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public global::Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				// Read-only team reference under owningteam. It is independent of OwnerId on this
				// instance.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public global::Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				// Read-only user reference under owninguser. It is independent of OwnerId on this
				// instance.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("previouslinkedsessionid")]
		public global::Microsoft.Xrm.Sdk.EntityReference PreviousLinkedSessionId
		{
			get
			{
				// The counterpart of NextLinkedSessionId under its own key. Writing one link does
				// not write the other.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("previouslinkedsessionid");
			}
			set
			{
				this.OnPropertyChanging("PreviousLinkedSessionId");
				this.SetAttributeValue("previouslinkedsessionid", value);
				this.OnPropertyChanged("PreviousLinkedSessionId");
			}
		}
		
		/// <summary>
		/// 1:N, 'lk_processsession_nextlinkedsessionid'
		/// </summary>
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.ProcessSession> Referencedlk_processsession_nextlinkedsessionid
		{
			get
			{
				// EntityRole.Referenced is required because this relationship joins processsession
				// to itself, so the role picks the side. This one is the one side, meaning the
				// sessions whose nextlinkedsessionid points here.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_nextlinkedsessionid", global::Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.OnPropertyChanging("Referencedlk_processsession_nextlinkedsessionid");
				// Replaces the set stored under this relationship name and role in the
				// related-entity collection; it does not add to it.
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_nextlinkedsessionid", global::Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
				this.OnPropertyChanged("Referencedlk_processsession_nextlinkedsessionid");
			}
		}
		
		/// <summary>
		/// 1:N, 'lk_processsession_originatingsessionid'
		/// </summary>
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.ProcessSession> Referencedlk_processsession_originatingsessionid
		{
			get
			{
				// Self-referential like the one above, with the same Referenced role. This returns
				// the sessions whose originatingsessionid points at this record.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_originatingsessionid", global::Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.OnPropertyChanging("Referencedlk_processsession_originatingsessionid");
				// The change events name the navigation property, not an attribute, since only the
				// related-entity collection changes here.
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_originatingsessionid", global::Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
				this.OnPropertyChanged("Referencedlk_processsession_originatingsessionid");
			}
		}
		
		/// <summary>
		/// 1:N, 'lk_processsession_previouslinkedsessionid'
		/// </summary>
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.ProcessSession> Referencedlk_processsession_previouslinkedsessionid
		{
			get
			{
				// The third self-referential set. The Referenced role gives the sessions whose
				// previouslinkedsessionid names this one.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_previouslinkedsessionid", global::Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.OnPropertyChanging("Referencedlk_processsession_previouslinkedsessionid");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.ProcessSession>("lk_processsession_previouslinkedsessionid", global::Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
				this.OnPropertyChanged("Referencedlk_processsession_previouslinkedsessionid");
			}
		}
		
		/// <summary>
		/// 1:N, 'lk_workflowlog_processsession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_workflowlog_processsession")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.WorkflowLog> lk_workflowlog_processsession
		{
			get
			{
				// A null role is enough because workflow log and process session are different
				// entity types, so the relationship name alone identifies the side.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.WorkflowLog>("lk_workflowlog_processsession", null);
			}
			set
			{
				this.OnPropertyChanging("lk_workflowlog_processsession");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.WorkflowLog>("lk_workflowlog_processsession", null, value);
				this.OnPropertyChanged("lk_workflowlog_processsession");
			}
		}
		
		/// <summary>
		/// 1:N, 'lk_workflowlog_processsession_childworkflow'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_workflowlog_processsession_childworkflow")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.WorkflowLog> lk_workflowlog_processsession_childworkflow
		{
			get
			{
				// A second relationship to the same WorkflowLog type. Distinct schema names keep
				// the two sets apart in the related-entity collection.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.WorkflowLog>("lk_workflowlog_processsession_childworkflow", null);
			}
			set
			{
				this.OnPropertyChanging("lk_workflowlog_processsession_childworkflow");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.WorkflowLog>("lk_workflowlog_processsession_childworkflow", null, value);
				this.OnPropertyChanged("lk_workflowlog_processsession_childworkflow");
			}
		}
		
		/// <summary>
		/// 1:N, 'processsession_connections1'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_connections1")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.Connection> processsession_connections1
		{
			get
			{
				// The first of two relationships to Connection. The getter reads only records
				// stored under processsession_connections1.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.Connection>("processsession_connections1", null);
			}
			set
			{
				this.OnPropertyChanging("processsession_connections1");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.Connection>("processsession_connections1", null, value);
				this.OnPropertyChanged("processsession_connections1");
			}
		}
		
		/// <summary>
		/// 1:N, 'processsession_connections2'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_connections2")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.Connection> processsession_connections2
		{
			get
			{
				// Sibling of processsession_connections1. The sets are stored and replaced
				// separately, so assigning one leaves the other unchanged.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.Connection>("processsession_connections2", null);
			}
			set
			{
				this.OnPropertyChanging("processsession_connections2");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.Connection>("processsession_connections2", null, value);
				this.OnPropertyChanged("processsession_connections2");
			}
		}
		
		/// <summary>
		/// 1:N, 'processsession_PostFollows'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_PostFollows")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.PostFollow> processsession_PostFollows
		{
			get
			{
				// Typed as PostFollow. A null role works because the related type differs from
				// ProcessSession.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.PostFollow>("processsession_PostFollows", null);
			}
			set
			{
				this.OnPropertyChanging("processsession_PostFollows");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.PostFollow>("processsession_PostFollows", null, value);
				this.OnPropertyChanged("processsession_PostFollows");
			}
		}
		
		/// <summary>
		/// 1:N, 'ProcessSession_SyncErrors'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProcessSession_SyncErrors")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.SyncError> ProcessSession_SyncErrors
		{
			get
			{
				// The schema name starts with an upper-case letter. Lookup uses the string exactly
				// as written, so the spelling matters.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.SyncError>("ProcessSession_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ProcessSession_SyncErrors");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.SyncError>("ProcessSession_SyncErrors", null, value);
				this.OnPropertyChanged("ProcessSession_SyncErrors");
			}
		}
		
		/// <summary>
		/// 1:N, 'userentityinstancedata_processsession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_processsession")]
		public System.Collections.Generic.IEnumerable<global::Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_processsession
		{
			get
			{
				// Returns UserEntityInstanceData records stored under this relationship name, or
				// whatever the base returns when none are stored.
				return this.GetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_processsession", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_processsession");
				this.SetRelatedEntities<global::Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_processsession", null, value);
				this.OnPropertyChanged("userentityinstancedata_processsession");
			}
		}
		
		/// <summary>
		/// N:1, 'Account_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Account_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.Account Account_ProcessSessions
		{
			get
			{
				// Every N:1 property from here on carries the same regardingobjectid attribute:
				// one lookup column, one typed navigation property per possible target type.
				// GetRelatedEntity reads the related-entity collection, so this is not derived
				// from RegardingObjectId.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Account>("Account_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Account_ProcessSessions");
				// Writing the account stores it under Account_ProcessSessions only. The
				// regardingobjectid attribute is not written by this call.
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Account>("Account_ProcessSessions", null, value);
				this.OnPropertyChanged("Account_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Annotation_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Annotation_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.Annotation Annotation_ProcessSessions
		{
			get
			{
				// Typed as Annotation. It is populated only when an annotation is stored under
				// this relationship name.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Annotation>("Annotation_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Annotation_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Annotation>("Annotation_ProcessSessions", null, value);
				this.OnPropertyChanged("Annotation_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Appointment_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Appointment_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.Appointment Appointment_ProcessSessions
		{
			get
			{
				// Shares regardingobjectid with the other N:1 properties. Only the relationship
				// name and the type parameter set it apart.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Appointment>("Appointment_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Appointment_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Appointment>("Appointment_ProcessSessions", null, value);
				this.OnPropertyChanged("Appointment_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresource_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresource_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResource bookableresource_ProcessSession
		{
			get
			{
				// A null role, since BookableResource and ProcessSession are different types and
				// the relationship name is unambiguous.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresource_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresource_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebooking_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebooking_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_ProcessSession
		{
			get
			{
				// Returns the booking stored under this relationship name. Other regarding targets
				// stored on the same instance do not affect it.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcebooking_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingheader_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebookingheader_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_ProcessSession
		{
			get
			{
				// Typed as BookableResourceBookingHeader. The stored entity is returned as that
				// type.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcecategory_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecategory_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResourceCategory bookableresourcecategory_ProcessSession
		{
			get
			{
				// A category target for the shared regarding lookup, stored and read by its own
				// relationship name.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("bookableresourcecategory_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategory_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("bookableresourcecategory_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcecategory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcecategoryassn_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecategoryassn_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn bookableresourcecategoryassn_ProcessSession
		{
			get
			{
				// Setting this stores the association record under its relationship only.
				// RegardingObjectId stays as it was.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("bookableresourcecategoryassn_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategoryassn_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("bookableresourcecategoryassn_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcecategoryassn_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcecharacteristic_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecharacteristic_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic bookableresourcecharacteristic_ProcessSession
		{
			get
			{
				// One more regarding target type. Each target has its own navigation property
				// because a property can expose only one type.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("bookableresourcecharacteristic_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecharacteristic_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("bookableresourcecharacteristic_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcecharacteristic_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcegroup_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcegroup_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookableResourceGroup bookableresourcegroup_ProcessSession
		{
			get
			{
				// The getter depends entirely on what was stored under
				// bookableresourcegroup_ProcessSession on this instance.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("bookableresourcegroup_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcegroup_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("bookableresourcegroup_ProcessSession", null, value);
				this.OnPropertyChanged("bookableresourcegroup_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'bookingstatus_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookingstatus_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.BookingStatus bookingstatus_ProcessSession
		{
			get
			{
				// Typed as BookingStatus. Replacing it raises the change events under the
				// navigation property's own name.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("bookingstatus_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_ProcessSession", null, value);
				this.OnPropertyChanged("bookingstatus_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'BusinessUnit_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BusinessUnit_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.BusinessUnit BusinessUnit_ProcessSessions
		{
			get
			{
				// Separate from OwningBusinessUnit: this is the regarding relationship, not the
				// owning attribute.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BusinessUnit>("BusinessUnit_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("BusinessUnit_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BusinessUnit>("BusinessUnit_ProcessSessions", null, value);
				this.OnPropertyChanged("BusinessUnit_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'BusinessUnitNewsArticle_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BusinessUnitNewsArticle_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.BusinessUnitNewsArticle BusinessUnitNewsArticle_ProcessSessions
		{
			get
			{
				// A news article as regarding target, read and written through the related-entity
				// collection like its siblings.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BusinessUnitNewsArticle>("BusinessUnitNewsArticle_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("BusinessUnitNewsArticle_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.BusinessUnitNewsArticle>("BusinessUnitNewsArticle_ProcessSessions", null, value);
				this.OnPropertyChanged("BusinessUnitNewsArticle_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Campaign_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Campaign_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.Campaign Campaign_ProcessSessions
		{
			get
			{
				// Typed as Campaign. CampaignActivity and CampaignResponse below are distinct
				// relationships with their own names.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Campaign_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_ProcessSessions", null, value);
				this.OnPropertyChanged("Campaign_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'CampaignActivity_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignActivity_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.CampaignActivity CampaignActivity_ProcessSessions
		{
			get
			{
				// Stored apart from Campaign_ProcessSessions, so both may be set on one instance
				// at the same time.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignActivity_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_ProcessSessions", null, value);
				this.OnPropertyChanged("CampaignActivity_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'CampaignResponse_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignResponse_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.CampaignResponse CampaignResponse_ProcessSessions
		{
			get
			{
				// Returns a CampaignResponse only if one is stored under this exact relationship
				// name.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignResponse_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_ProcessSessions", null, value);
				this.OnPropertyChanged("CampaignResponse_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'channelaccessprofile_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("channelaccessprofile_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.ChannelAccessProfile channelaccessprofile_ProcessSession
		{
			get
			{
				// Regarding target of type ChannelAccessProfile. The null role follows the same
				// reasoning as the other cross-type relationships.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("channelaccessprofile_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("channelaccessprofile_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("channelaccessprofile_ProcessSession", null, value);
				this.OnPropertyChanged("channelaccessprofile_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'characteristic_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("characteristic_ProcessSession")]
		public global::Microsoft.Xrm.Sdk.Types.Characteristic characteristic_ProcessSession
		{
			get
			{
				// Typed as Characteristic, which differs from BookableResourceCharacteristic above
				// even though the names are alike.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Characteristic>("characteristic_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("characteristic_ProcessSession");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Characteristic>("characteristic_ProcessSession", null, value);
				this.OnPropertyChanged("characteristic_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'Competitor_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Competitor_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.Competitor Competitor_ProcessSessions
		{
			get
			{
				// Competitor as regarding target, through the shared regardingobjectid lookup.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Competitor>("Competitor_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Competitor_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Competitor>("Competitor_ProcessSessions", null, value);
				this.OnPropertyChanged("Competitor_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'Connection_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Connection_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.Connection Connection_ProcessSessions
		{
			get
			{
				// A third link to Connection besides the two 1:N sets above. This N:1 regarding
				// relationship is stored under its own name.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Connection>("Connection_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Connection_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.Connection>("Connection_ProcessSessions", null, value);
				this.OnPropertyChanged("Connection_ProcessSessions");
			}
		}
		
		/// <summary>
		/// N:1, 'ConnectionRole_ProcessSessions'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConnectionRole_ProcessSessions")]
		public global::Microsoft.Xrm.Sdk.Types.ConnectionRole ConnectionRole_ProcessSessions
		{
			get
			{
				// The last regarding target here. Assigning it replaces only what is stored under
				// ConnectionRole_ProcessSessions.
				return this.GetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.ConnectionRole>("ConnectionRole_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ConnectionRole_ProcessSessions");
				this.SetRelatedEntity<global::Microsoft.Xrm.Sdk.Types.ConnectionRole>("ConnectionRole_ProcessSessions", null, value);
				this.OnPropertyChanged("ConnectionRole_ProcessSessions");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processsessionid")]
		public override System.Guid Id
		{
			get
			{
				// Reads base.Id, not the processsessionid attribute. The two agree as long as
				// writes go through the setter below.
				return base.Id;
			}
			set
			{
				// Routing through ProcessSessionId keeps the attribute and base.Id in step, and
				// the change events fire under ProcessSessionId rather than Id.
				this.ProcessSessionId = value;
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processsessionid")]
		public System.Nullable<System.Guid> ProcessSessionId
		{
			get
			{
				// Reads the attribute directly, so it can be null while Id returns a Guid.
				return this.GetAttributeValue<System.Nullable<System.Guid>>("processsessionid");
			}
			set
			{
				// The change event fires before both the attribute and base.Id are written, so a
				// listener sees the old identifier in both.
				this.OnPropertyChanging("ProcessSessionId");
				this.SetAttributeValue("processsessionid", value);
				// Example: assigning a Guid g stores g in processsessionid and sets base.Id to g,
				// so Id and ProcessSessionId both return g.
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					// Assigning null stores null in the attribute and Guid.Empty in base.Id.
					// ProcessSessionId then reads null, while Id reads Guid.Empty.
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("ProcessSessionId");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processstagename")]
		public string ProcessStageName
		{
			get
			{
				// Stage name kept as free text. A missing key reads as null.
				return this.GetAttributeValue<string>("processstagename");
			}
			set
			{
				this.OnPropertyChanging("ProcessStageName");
				this.SetAttributeValue("processstagename", value);
				this.OnPropertyChanged("ProcessStageName");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processstate")]
		public string ProcessState
		{
			get
			{
				// A plain string with no enum or option-set conversion, unlike StateCode below.
				return this.GetAttributeValue<string>("processstate");
			}
			set
			{
				this.OnPropertyChanging("ProcessState");
				this.SetAttributeValue("processstate", value);
				this.OnPropertyChanged("ProcessState");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processid")]
		public global::Microsoft.Xrm.Sdk.EntityReference ProcessId
		{
			get
			{
				// A writable reference to the process record. Only the reference, not the process
				// itself, is stored.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("processid");
			}
			set
			{
				this.OnPropertyChanging("ProcessId");
				this.SetAttributeValue("processid", value);
				this.OnPropertyChanged("ProcessId");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public global::Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
		{
			get
			{
				// The single lookup that all the N:1 regarding navigation properties above share.
				// Its EntityReference logical name says which target type it points at.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid");
			}
			set
			{
				this.OnPropertyChanging("RegardingObjectId");
				// Writing this does not fill or clear any of the typed regarding navigation
				// properties.
				this.SetAttributeValue("regardingobjectid", value);
				this.OnPropertyChanged("RegardingObjectId");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("startedby")]
		public global::Microsoft.Xrm.Sdk.EntityReference StartedBy
		{
			get
			{
				// Read-only reference under startedby. Only StartedOn next to it can be written.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("startedby");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("startedon")]
		public System.Nullable<System.DateTime> StartedOn
		{
			get
			{
				// A missing startedon reads as null. The setter writes the timestamp without
				// touching StartedBy.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("startedon");
			}
			set
			{
				this.OnPropertyChanging("StartedOn");
				this.SetAttributeValue("startedon", value);
				this.OnPropertyChanged("StartedOn");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statecode")]
		public global::Microsoft.Xrm.Sdk.Types.ProcessSessionState? StateCode
		{
			get
			{
				// The state is stored as an OptionSetValue wrapping an int, not as the enum
				// itself, so it has to be converted.
				global::Microsoft.Xrm.Sdk.OptionSetValue optionSet = this.GetAttributeValue<global::Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				// A missing or null statecode reads as a null enum, not as the enum's zero value.
				if ((optionSet != null))
				{
					// Enum.ToObject does not check that the value is defined. Example: a stored
					// value of 1 becomes (ProcessSessionState)1, and a number with no named member
					// still produces an enum value.
					return ((global::Microsoft.Xrm.Sdk.Types.ProcessSessionState)(System.Enum.ToObject(typeof(global::Microsoft.Xrm.Sdk.Types.ProcessSessionState), optionSet.Value)));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("StateCode");
				// Null clears the stored state instead of writing an OptionSetValue.
				if ((value == null))
				{
					// Stores the key with a null value, which is not the same as leaving statecode
					// absent.
					this.SetAttributeValue("statecode", null);
				}
				else
				{
					// A fresh OptionSetValue wraps the enum's integer, the inverse of the getter's
					// conversion. Example: a value whose integer is 1 is stored as
					// OptionSetValue(1).
					this.SetAttributeValue("statecode", new global::Microsoft.Xrm.Sdk.OptionSetValue(((int)(value.Value))));
				}
				this.OnPropertyChanged("StateCode");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statuscode")]
		public global::Microsoft.Xrm.Sdk.OptionSetValue StatusCode
		{
			get
			{
				// Unlike StateCode, the status is exposed as a raw OptionSetValue with no enum
				// mapping, so callers deal with the integer directly.
				return this.GetAttributeValue<global::Microsoft.Xrm.Sdk.OptionSetValue>("statuscode");
			}
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("stepname")]
		public string StepName
		{
			get
			{
				// Step name as free text under stepname. A missing key reads as null.
				return this.GetAttributeValue<string>("stepname");
			}
			set
			{
				this.OnPropertyChanging("StepName");
				this.SetAttributeValue("stepname", value);
				this.OnPropertyChanged("StepName");
			}
		}
		
		/// <summary>
		/// Raised by OnPropertyChanged after each store. Null until a handler subscribes.
		/// </summary>
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised by OnPropertyChanging before each store, so handlers still see the current value.
		/// </summary>
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
	}
}
#pragma warning restore CS1591
