/*
 * Exposes a ProcessSession's many-to-one links as typed navigation properties, one per parent
 * entity type, so callers can read or assign a related record without building relationship keys
 * by hand. Each property passes its relationship schema name and a null role to the base Entity's
 * GetRelatedEntity and SetRelatedEntity, which read and write the entity's related-entities
 * collection. Each setter calls OnPropertyChanging, then stores the value, then calls
 * OnPropertyChanged, so listeners hear of the change before and after the value is replaced. Every
 * relationship but one sits on the regardingobjectid lookup; the owning-team link uses owningteam
 * and is read-only.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using System.ComponentModel;

namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region ProcessSession

	public partial class ProcessSession : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
        /// <summary>
        /// Many properties here share the attribute name regardingobjectid. The
        /// RelationshipSchemaName is what tells them apart, and it is also the key that the getter
        /// and setter pass to the base class. The attribute string and both accessor strings must
        /// stay identical, or the accessors would address a different relationship than the
        /// metadata declares.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ratingmodel_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.RatingModel ratingmodel_ProcessSession
		{
			// Reads from the entity's related-entities collection by relationship key. If nothing
			// is stored under that key, the result is null rather than an exception.
			get
			{
				// The null argument is the primary-entity role, so the key is the schema name
				// alone. The setter passes the same null, so both accessors address the same
				// entry.
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_ProcessSession", null);
			}
			// Touches only the entry for this relationship. Other properties that share
			// regardingobjectid use their own schema names as keys, so assigning here does not
			// clear them.
			set
			{
				// Comes first so a listener can still read the previous related record through
				// this property before it is replaced.
				this.OnPropertyChanging("ratingmodel_ProcessSession");
				// Stores value under the key built from the schema name and the null role. The
				// generic argument limits the accepted value to a RatingModel.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_ProcessSession", null, value);
				// Runs only after the store call returns. If SetRelatedEntity throws, this notice
				// is never sent, even though the changing notice already went out.
				this.OnPropertyChanged("ratingmodel_ProcessSession");
			}
		}
		
        /// <summary>
        /// Follows the rating model pattern, keyed by ratingvalue_ProcessSession. The singular
        /// suffix is part of the lookup key and must be kept as written.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ratingvalue_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.RatingValue ratingvalue_ProcessSession
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("ratingvalue_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_ProcessSession", null, value);
				this.OnPropertyChanged("ratingvalue_ProcessSession");
			}
		}
		
        /// <summary>
        /// Links a RecurringAppointmentMaster through regardingobjectid. The base-class lookup
        /// matches the plural schema name exactly, so a mistyped string returns null instead of the
        /// stored record.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("RecurringAppointmentMaster_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster RecurringAppointmentMaster_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("RecurringAppointmentMaster_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("RecurringAppointmentMaster_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("RecurringAppointmentMaster_ProcessSessions", null, value);
				this.OnPropertyChanged("RecurringAppointmentMaster_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a RelationshipRole parent. As with every regardingobjectid link here, the setter
        /// only writes this relationship's key, so records stored under sibling relationships stay
        /// in memory.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("RelationshipRole_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.RelationshipRole RelationshipRole_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RelationshipRole>("RelationshipRole_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("RelationshipRole_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RelationshipRole>("RelationshipRole_ProcessSessions", null, value);
				this.OnPropertyChanged("RelationshipRole_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Report parent, read and written under Report_ProcessSessions with no role.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Report_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Report Report_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Report>("Report_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Report_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Report>("Report_ProcessSessions", null, value);
				this.OnPropertyChanged("Report_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a RollupField parent. The property name and every string inside its accessors keep
        /// the lower-case prefix so they match the schema name exactly.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("rollupfield_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.RollupField rollupfield_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RollupField>("rollupfield_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("rollupfield_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RollupField>("rollupfield_ProcessSessions", null, value);
				this.OnPropertyChanged("rollupfield_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a RoutingRule parent under routingrule_ProcessSessions. The getter converts the
        /// stored entity to RoutingRule.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("routingrule_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.RoutingRule routingrule_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RoutingRule>("routingrule_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("routingrule_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RoutingRule>("routingrule_ProcessSessions", null, value);
				this.OnPropertyChanged("routingrule_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a RoutingRuleItem parent. Its key differs from the routing rule link, so both can
        /// be held at the same time.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("routingruleitem_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.RoutingRuleItem routingruleitem_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RoutingRuleItem>("routingruleitem_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("routingruleitem_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RoutingRuleItem>("routingruleitem_ProcessSessions", null, value);
				this.OnPropertyChanged("routingruleitem_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SalesLiterature parent, keyed by SalesLiterature_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SalesLiterature_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SalesLiterature SalesLiterature_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("SalesLiterature_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SalesLiterature_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("SalesLiterature_ProcessSessions", null, value);
				this.OnPropertyChanged("SalesLiterature_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SalesLiteratureItem parent. It is kept under its own key, separate from the
        /// SalesLiterature link just above.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SalesLiteratureItem_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SalesLiteratureItem SalesLiteratureItem_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiteratureItem>("SalesLiteratureItem_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SalesLiteratureItem_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiteratureItem>("SalesLiteratureItem_ProcessSessions", null, value);
				this.OnPropertyChanged("SalesLiteratureItem_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SalesOrder parent, keyed by SalesOrder_ProcessSessions with a null role.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SalesOrder_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder SalesOrder_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SalesOrder_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_ProcessSessions", null, value);
				this.OnPropertyChanged("SalesOrder_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SalesOrderDetail parent, separate from the SalesOrder link even though both use
        /// regardingobjectid.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SalesOrderDetail_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SalesOrderDetail SalesOrderDetail_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrderDetail>("SalesOrderDetail_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SalesOrderDetail_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrderDetail>("SalesOrderDetail_ProcessSessions", null, value);
				this.OnPropertyChanged("SalesOrderDetail_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Service parent. Like every setter here, it sends the changing and changed
        /// notices around the store call.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Service_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Service Service_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("Service_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Service_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("Service_ProcessSessions", null, value);
				this.OnPropertyChanged("Service_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a ServiceAppointment parent, keyed by ServiceAppointment_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("ServiceAppointment_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.ServiceAppointment ServiceAppointment_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("ServiceAppointment_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("ServiceAppointment_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ServiceAppointment>("ServiceAppointment_ProcessSessions", null, value);
				this.OnPropertyChanged("ServiceAppointment_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SharePointDocumentLocation parent, stored and read under its own schema name.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SharePointDocumentLocation_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation SharePointDocumentLocation_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("SharePointDocumentLocation_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SharePointDocumentLocation_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointDocumentLocation>("SharePointDocumentLocation_ProcessSessions", null, value);
				this.OnPropertyChanged("SharePointDocumentLocation_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SharePointSite parent. It is independent of the document-location link above.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SharePointSite_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SharePointSite SharePointSite_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointSite>("SharePointSite_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SharePointSite_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SharePointSite>("SharePointSite_ProcessSessions", null, value);
				this.OnPropertyChanged("SharePointSite_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Site parent, keyed by Site_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Site_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Site Site_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("Site_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Site_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("Site_ProcessSessions", null, value);
				this.OnPropertyChanged("Site_ProcessSessions");
			}
		}
		
        /// <summary>
        /// The property type is SLA, while the schema name begins with slabase. The generic
        /// argument, not the name, decides which type GetRelatedEntity converts the stored entity
        /// to.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("slabase_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SLA slabase_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("slabase_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("slabase_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("slabase_ProcessSessions", null, value);
				this.OnPropertyChanged("slabase_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SocialActivity parent, keyed by SocialActivity_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SocialActivity_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SocialActivity SocialActivity_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialActivity>("SocialActivity_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SocialActivity_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialActivity>("SocialActivity_ProcessSessions", null, value);
				this.OnPropertyChanged("SocialActivity_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SocialProfile parent. It is kept apart from the SocialActivity link because the
        /// keys differ.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SocialProfile_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SocialProfile SocialProfile_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialProfile>("SocialProfile_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SocialProfile_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SocialProfile>("SocialProfile_ProcessSessions", null, value);
				this.OnPropertyChanged("SocialProfile_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Subject parent, read and written under Subject_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Subject_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Subject Subject_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Subject>("Subject_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Subject_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Subject>("Subject_ProcessSessions", null, value);
				this.OnPropertyChanged("Subject_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a SystemUser parent through regardingobjectid, with the same null-role key as its
        /// siblings.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("SystemUser_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.SystemUser SystemUser_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("SystemUser_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_ProcessSessions", null, value);
				this.OnPropertyChanged("SystemUser_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Task parent, keyed by Task_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Task_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Task Task_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Task>("Task_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Task_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Task>("Task_ProcessSessions", null, value);
				this.OnPropertyChanged("Task_ProcessSessions");
			}
		}
		
        /// <summary>
        /// This is the only relationship here on owningteam rather than regardingobjectid, and the
        /// only property without a setter. Code can read the owning team through it but cannot
        /// assign one, and an assignment fails to compile.
        /// </summary>
        [AttributeLogicalName("owningteam"), RelationshipSchemaName("team_processsession")]
		public Microsoft.Xrm.Sdk.Types.Team team_processsession
		{
			// Uses the same lookup as the other getters, keyed by team_processsession with a null
			// role. It returns null when no team is stored.
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_processsession", null);
			}
		}
		
        /// <summary>
        /// Has the same Team type as team_processsession, but a different schema name and the
        /// regardingobjectid attribute. The two properties read separate entries and can hold
        /// different teams.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Team_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Team Team_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("Team_ProcessSessions", null);
			}
			// Unlike the owning-team property, this link is writable, so assigning a regarding
			// team leaves the owningteam entry untouched.
			set
			{
				this.OnPropertyChanging("Team_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("Team_ProcessSessions", null, value);
				this.OnPropertyChanged("Team_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Template parent, keyed by Template_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Template_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Template Template_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Template_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Template_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Template_ProcessSessions", null, value);
				this.OnPropertyChanged("Template_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Territory parent, read and written under Territory_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("Territory_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.Territory Territory_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("Territory_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Territory_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Territory>("Territory_ProcessSessions", null, value);
				this.OnPropertyChanged("Territory_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a Theme parent under a schema name with a singular suffix. That name is the lookup
        /// key and must be kept exactly as written.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("theme_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.Theme theme_ProcessSession
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Theme>("theme_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("theme_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Theme>("theme_ProcessSession", null, value);
				this.OnPropertyChanged("theme_ProcessSession");
			}
		}
		
        /// <summary>
        /// Links a TransactionCurrency parent through regardingobjectid, with its own relationship
        /// key.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("TransactionCurrency_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrency_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_ProcessSessions", null, value);
				this.OnPropertyChanged("TransactionCurrency_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a TranslationProcess parent, keyed by TranslationProcess_ProcessSessions.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("TranslationProcess_ProcessSessions")]
		public Microsoft.Xrm.Sdk.Types.TranslationProcess TranslationProcess_ProcessSessions
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TranslationProcess>("TranslationProcess_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("TranslationProcess_ProcessSessions");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TranslationProcess>("TranslationProcess_ProcessSessions", null, value);
				this.OnPropertyChanged("TranslationProcess_ProcessSessions");
			}
		}
		
        /// <summary>
        /// Links a UserMapping parent under the singular usermapping_ProcessSession key. A plural
        /// spelling would address a different, empty entry.
        /// </summary>
        [AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("usermapping_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.UserMapping usermapping_ProcessSession
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserMapping>("usermapping_ProcessSession", null);
			}
			set
			{
				// Follows the same order as every setter here: the changing notice, the store
				// call, then the changed notice, all with one name string that matches the
				// property name.
				this.OnPropertyChanging("usermapping_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.UserMapping>("usermapping_ProcessSession", null, value);
				this.OnPropertyChanged("usermapping_ProcessSession");
			}
		}
	}
	
	#endregion
}
#endregion
