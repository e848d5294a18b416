/*
 * Gives the Organization entity typed access to records linked to it through named relationships,
 * which are held in the related-entity collection it inherits from the SDK's Entity base class.
 * Collection properties wrap GetRelatedEntities and SetRelatedEntities for relationships where
 * many records sit on the other side. Single-record properties wrap GetRelatedEntity and
 * SetRelatedEntity for lookups such as the base currency or the acknowledgement template. Every
 * accessor passes a literal relationship schema name and a null entity role, each setter calls
 * OnPropertyChanging before its store and OnPropertyChanged after it, and the four lk_ lookups to
 * SystemUser have getters only.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'Organization'.<br />
	/// Container for your Microsoft Dynamics 365 organization, which acts as a security boundary for your deployment.
	/// </summary>
	public partial class Organization : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// The schema name in this attribute is repeated as string literals in the getter, the
		/// setter and both notification calls; none of these copies is derived from another, so
		/// renaming only one would leave the property addressing a different relationship key than
		/// the attribute declares.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_sdkmessageresponsefield")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageResponseField> organization_sdkmessageresponsefield
		{
			get
			{
				// Builds the key from this schema name and a null role, then returns the records
				// attached under it typed as SdkMessageResponseField; it reads only what is
				// already held on this object and makes no call to the server.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageResponseField>("organization_sdkmessageresponsefield", null);
			}
			set
			{
				// The changing call runs before the store, so code reacting to it can still read
				// the old related set; the changed call runs after the store and sees the new one.
				this.OnPropertyChanging("organization_sdkmessageresponsefield");
				// The role argument is null here and in the getter, so records written here land
				// under the same key the getter reads; giving a role in only one of the two would
				// make them address different keys.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageResponseField>("organization_sdkmessageresponsefield", null, value);
				this.OnPropertyChanged("organization_sdkmessageresponsefield");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_serviceendpoint")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ServiceEndpoint> organization_serviceendpoint
		{
			get
			{
				// The type argument only decides how the held records are typed when read back;
				// the schema name alone selects which records are returned.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceEndpoint>("organization_serviceendpoint", null);
			}
			set
			{
				this.OnPropertyChanging("organization_serviceendpoint");
				// The assigned sequence replaces the set held under this key as a whole; it is not
				// merged with records that were already attached.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ServiceEndpoint>("organization_serviceendpoint", null, value);
				this.OnPropertyChanged("organization_serviceendpoint");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_services")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Service> organization_services
		{
			get
			{
				// The property name is plural while the element type is Service; neither name
				// takes part in the lookup, only the schema name literal does.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Service>("organization_services", null);
			}
			set
			{
				this.OnPropertyChanging("organization_services");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Service>("organization_services", null, value);
				this.OnPropertyChanged("organization_services");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_sharepointdata")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SharePointData> organization_sharepointdata
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointData>("organization_sharepointdata", null);
			}
			set
			{
				// The name given to both notification calls is the property name itself, which is
				// the value that property-change listeners compare against when they react.
				this.OnPropertyChanging("organization_sharepointdata");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointData>("organization_sharepointdata", null, value);
				this.OnPropertyChanged("organization_sharepointdata");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_sharepointdocument")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SharePointDocument> organization_sharepointdocument
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocument>("organization_sharepointdocument", null);
			}
			set
			{
				// Same order as the other setters: notify changing, replace the SharePointDocument
				// set under this key, then notify changed.
				this.OnPropertyChanging("organization_sharepointdocument");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SharePointDocument>("organization_sharepointdocument", null, value);
				this.OnPropertyChanged("organization_sharepointdocument");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_sitemap")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SiteMap> organization_sitemap
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SiteMap>("organization_sitemap", null);
			}
			set
			{
				this.OnPropertyChanging("organization_sitemap");
				// Stores SiteMap records under organization_sitemap with a null role, matching the
				// getter's key exactly.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SiteMap>("organization_sitemap", null, value);
				this.OnPropertyChanged("organization_sitemap");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_sites")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Site> organization_sites
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Site>("organization_sites", null);
			}
			set
			{
				this.OnPropertyChanging("organization_sites");
				// Replaces the Site records held under organization_sites; the singular type and
				// plural schema name are both used as they stand.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Site>("organization_sites", null, value);
				this.OnPropertyChanged("organization_sites");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_socialinsightsconfiguration")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SocialInsightsConfiguration> organization_socialinsightsconfiguration
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialInsightsConfiguration>("organization_socialinsightsconfiguration", null);
			}
			set
			{
				this.OnPropertyChanging("organization_socialinsightsconfiguration");
				// Stores the SocialInsightsConfiguration records under their own relationship key,
				// separate from every other collection on this class.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SocialInsightsConfiguration>("organization_socialinsightsconfiguration", null, value);
				this.OnPropertyChanged("organization_socialinsightsconfiguration");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_solution")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Solution> organization_solution
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Solution>("organization_solution", null);
			}
			set
			{
				this.OnPropertyChanging("organization_solution");
				// Replaces the Solution records attached under organization_solution between the
				// two notification calls.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Solution>("organization_solution", null, value);
				this.OnPropertyChanged("organization_solution");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_subjects")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Subject> organization_subjects
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Subject>("organization_subjects", null);
			}
			set
			{
				this.OnPropertyChanging("organization_subjects");
				// Writes the Subject records under organization_subjects; the getter above uses
				// the same literal and null role, so it reads back what is set here.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Subject>("organization_subjects", null, value);
				this.OnPropertyChanged("organization_subjects");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_suggestioncardtemplate")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SuggestionCardTemplate> organization_suggestioncardtemplate
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SuggestionCardTemplate>("organization_suggestioncardtemplate", null);
			}
			set
			{
				this.OnPropertyChanging("organization_suggestioncardtemplate");
				// Stores SuggestionCardTemplate records under their relationship key in the same
				// changing, store, changed order.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SuggestionCardTemplate>("organization_suggestioncardtemplate", null, value);
				this.OnPropertyChanged("organization_suggestioncardtemplate");
			}
		}
		
		/// <summary>
		/// Unlike most neighbours, this schema name begins with a capital O; the same spelling is
		/// used in every literal below, so keep that casing when editing any of them.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Organization_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> Organization_SyncErrors
		{
			get
			{
				// Uses the capitalised literal identical to the setter's, so both accessors
				// address one key.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("Organization_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Organization_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("Organization_SyncErrors", null, value);
				this.OnPropertyChanged("Organization_SyncErrors");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_system_users")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SystemUser> organization_system_users
		{
			get
			{
				// These SystemUser records are separate from the four single SystemUser lookups
				// further down; the relationship schema name, not the element type, decides which
				// records are read.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemUser>("organization_system_users", null);
			}
			set
			{
				this.OnPropertyChanging("organization_system_users");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemUser>("organization_system_users", null, value);
				this.OnPropertyChanged("organization_system_users");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_systemforms")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SystemForm> organization_systemforms
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemForm>("organization_systemforms", null);
			}
			set
			{
				this.OnPropertyChanging("organization_systemforms");
				// Stores SystemForm records under organization_systemforms between the two
				// notification calls.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemForm>("organization_systemforms", null, value);
				this.OnPropertyChanged("organization_systemforms");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_teams")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Team> organization_teams
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Team>("organization_teams", null);
			}
			set
			{
				this.OnPropertyChanging("organization_teams");
				// Replaces the Team records held under organization_teams; the notification name
				// matches the property name.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Team>("organization_teams", null, value);
				this.OnPropertyChanged("organization_teams");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_territories")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Territory> organization_territories
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Territory>("organization_territories", null);
			}
			set
			{
				this.OnPropertyChanging("organization_territories");
				// Writes the Territory records under organization_territories with a null role.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Territory>("organization_territories", null, value);
				this.OnPropertyChanged("organization_territories");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_textanalyticsentitymapping")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TextAnalyticsEntityMapping> organization_textanalyticsentitymapping
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TextAnalyticsEntityMapping>("organization_textanalyticsentitymapping", null);
			}
			set
			{
				this.OnPropertyChanging("organization_textanalyticsentitymapping");
				// Stores TextAnalyticsEntityMapping records under their own key, in the same order
				// as the other setters.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TextAnalyticsEntityMapping>("organization_textanalyticsentitymapping", null, value);
				this.OnPropertyChanged("organization_textanalyticsentitymapping");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_theme")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Theme> organization_theme
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Theme>("organization_theme", null);
			}
			set
			{
				this.OnPropertyChanging("organization_theme");
				// Replaces the Theme records attached under organization_theme.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Theme>("organization_theme", null, value);
				this.OnPropertyChanged("organization_theme");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_topicmodel")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TopicModel> organization_topicmodel
		{
			get
			{
				// TopicModel, TopicModelConfiguration and TopicModelExecutionHistory each have
				// their own schema name and key here, so assigning one of these three collections
				// never changes the other two.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TopicModel>("organization_topicmodel", null);
			}
			set
			{
				this.OnPropertyChanging("organization_topicmodel");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TopicModel>("organization_topicmodel", null, value);
				this.OnPropertyChanged("organization_topicmodel");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_topicmodelconfiguration")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration> organization_topicmodelconfiguration
		{
			get
			{
				// Reads the TopicModelConfiguration records held under
				// organization_topicmodelconfiguration, not those of the neighbouring topic model
				// relationships.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration>("organization_topicmodelconfiguration", null);
			}
			set
			{
				this.OnPropertyChanging("organization_topicmodelconfiguration");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TopicModelConfiguration>("organization_topicmodelconfiguration", null, value);
				this.OnPropertyChanged("organization_topicmodelconfiguration");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_topicmodelexecutionhistory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory> organization_topicmodelexecutionhistory
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory>("organization_topicmodelexecutionhistory", null);
			}
			set
			{
				this.OnPropertyChanging("organization_topicmodelexecutionhistory");
				// Stores execution history records only under
				// organization_topicmodelexecutionhistory.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TopicModelExecutionHistory>("organization_topicmodelexecutionhistory", null, value);
				this.OnPropertyChanged("organization_topicmodelexecutionhistory");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_tracelog")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TraceLog> organization_tracelog
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TraceLog>("organization_tracelog", null);
			}
			set
			{
				this.OnPropertyChanging("organization_tracelog");
				// Replaces the TraceLog records held under organization_tracelog between the two
				// notification calls.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TraceLog>("organization_tracelog", null, value);
				this.OnPropertyChanged("organization_tracelog");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_transactioncurrencies")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TransactionCurrency> organization_transactioncurrencies
		{
			get
			{
				// This collection and the basecurrency_organization lookup below both involve
				// TransactionCurrency, but they are held under different relationship names and so
				// never share records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("organization_transactioncurrencies", null);
			}
			set
			{
				this.OnPropertyChanging("organization_transactioncurrencies");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("organization_transactioncurrencies", null, value);
				this.OnPropertyChanged("organization_transactioncurrencies");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_translationprocess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TranslationProcess> organization_translationprocess
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TranslationProcess>("organization_translationprocess", null);
			}
			set
			{
				this.OnPropertyChanging("organization_translationprocess");
				// Stores TranslationProcess records under organization_translationprocess with a
				// null role.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TranslationProcess>("organization_translationprocess", null, value);
				this.OnPropertyChanged("organization_translationprocess");
			}
		}
		
		/// <summary>
		/// The schema name and property name read uof while the element type is UoMSchedule; the
		/// literal is the key used for storage and retrieval, so it must stay exactly as written.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_uof_schedules")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UoMSchedule> organization_uof_schedules
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UoMSchedule>("organization_uof_schedules", null);
			}
			set
			{
				this.OnPropertyChanging("organization_uof_schedules");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UoMSchedule>("organization_uof_schedules", null, value);
				this.OnPropertyChanged("organization_uof_schedules");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_UserMapping")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserMapping> organization_UserMapping
		{
			get
			{
				// The mixed-case schema name organization_UserMapping is used verbatim here and in
				// the setter so both accessors address the same key.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserMapping>("organization_UserMapping", null);
			}
			set
			{
				this.OnPropertyChanging("organization_UserMapping");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserMapping>("organization_UserMapping", null, value);
				this.OnPropertyChanged("organization_UserMapping");
			}
		}
		
		/// <summary>
		/// This schema name puts the related entity first and organization last, the reverse of
		/// most neighbours; schema names are matched literally, so it must not be rewritten to the
		/// common pattern.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_organization
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_organization", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_organization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_organization", null, value);
				this.OnPropertyChanged("userentityinstancedata_organization");
			}
		}
		
		/// <summary>
		/// Like the previous relationship, this name leads with the related entity; it is taken as
		/// written.
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("webresource_organization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.WebResource> webresource_organization
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.WebResource>("webresource_organization", null);
			}
			set
			{
				this.OnPropertyChanging("webresource_organization");
				// Replaces the WebResource records held under webresource_organization in the
				// usual changing, store, changed order.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.WebResource>("webresource_organization", null, value);
				this.OnPropertyChanged("webresource_organization");
			}
		}
		
		/// <summary>
		/// N:1, 'basecurrency_organization'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("basecurrencyid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("basecurrency_organization")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency basecurrency_organization
		{
			// Marked N:1, so the getter yields one TransactionCurrency rather than a sequence;
			// basecurrencyid names the lookup column that holds the reference, while the
			// relationship name is what the accessors pass to the base class.
			get
			{
				// Reads the single record held under this relationship key with a null role, typed
				// as TransactionCurrency.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("basecurrency_organization", null);
			}
			set
			{
				this.OnPropertyChanging("basecurrency_organization");
				// Stores the assigned currency record under basecurrency_organization between the
				// two notification calls, in the same order the collection setters use.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("basecurrency_organization", null, value);
				this.OnPropertyChanged("basecurrency_organization");
			}
		}
		
		/// <summary>
		/// N:1, 'calendar_organization'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("businessclosurecalendarid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("calendar_organization")]
		public Microsoft.Xrm.Sdk.Types.Calendar calendar_organization
		{
			get
			{
				// The lookup column for this relationship is businessclosurecalendarid; only the
				// relationship name calendar_organization is passed to the base class here, not
				// the column name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Calendar>("calendar_organization", null);
			}
			set
			{
				this.OnPropertyChanging("calendar_organization");
				// Stores the Calendar record under calendar_organization with a null role, so the
				// getter above reads back the same record.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Calendar>("calendar_organization", null, value);
				this.OnPropertyChanged("calendar_organization");
			}
		}
		
		/// <summary>
		/// N:1, 'DefaultMobileOfflineProfile_Organization'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("defaultmobileofflineprofileid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DefaultMobileOfflineProfile_Organization")]
		public Microsoft.Xrm.Sdk.Types.MobileOfflineProfile DefaultMobileOfflineProfile_Organization
		{
			get
			{
				// Reads the MobileOfflineProfile held under a schema name that begins with
				// capitals; the casing is kept identical in all four literals of this property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.MobileOfflineProfile>("DefaultMobileOfflineProfile_Organization", null);
			}
			set
			{
				this.OnPropertyChanging("DefaultMobileOfflineProfile_Organization");
				// Stores the offline profile record under its relationship key between the
				// changing and changed calls.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.MobileOfflineProfile>("DefaultMobileOfflineProfile_Organization", null, value);
				this.OnPropertyChanged("DefaultMobileOfflineProfile_Organization");
			}
		}
		
		/// <summary>
		/// N:1, 'EmailServerProfile_Organization'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("defaultemailserverprofileid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("EmailServerProfile_Organization")]
		public Microsoft.Xrm.Sdk.Types.EmailServerProfile EmailServerProfile_Organization
		{
			get
			{
				// The column defaultemailserverprofileid backs this relationship, while the
				// relationship key used here is EmailServerProfile_Organization.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("EmailServerProfile_Organization", null);
			}
			set
			{
				this.OnPropertyChanging("EmailServerProfile_Organization");
				// Writes the EmailServerProfile record under its relationship key in the changing,
				// store, changed order.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("EmailServerProfile_Organization", null, value);
				this.OnPropertyChanged("EmailServerProfile_Organization");
			}
		}
		
		/// <summary>
		/// N:1, 'lk_organization_createdonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_organization_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_organization_createdonbehalfby
		{
			// No setter is declared, so the created-on-behalf-by user can be read through this
			// property but not assigned through it.
			get
			{
				// Returns the SystemUser held under lk_organization_createdonbehalfby; the other
				// three user lookups use different schema names and keys.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_organization_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_organization_modifiedonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_organization_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_organization_modifiedonbehalfby
		{
			get
			{
				// Read-only like the other lk_ lookups; reads the modified-on-behalf-by user held
				// under its own key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_organization_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_organizationbase_createdby'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_organizationbase_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_organizationbase_createdby
		{
			get
			{
				// The schema name here starts lk_organizationbase rather than lk_organization; it
				// is used exactly as written.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_organizationbase_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_organizationbase_modifiedby'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_organizationbase_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_organizationbase_modifiedby
		{
			get
			{
				// Reads the modified-by user; with no setter, it is the only accessor for this
				// relationship on the class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_organizationbase_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'Template_Organization'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("acknowledgementtemplateid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Template_Organization")]
		public Microsoft.Xrm.Sdk.Types.Template Template_Organization
		{
			// The column acknowledgementtemplateid backs this relationship; unlike the four user
			// lookups, this one can also be assigned.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Template_Organization", null);
			}
			set
			{
				this.OnPropertyChanging("Template_Organization");
				// Stores the Template record under Template_Organization, between the two
				// notification calls like every other setter here.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Template_Organization", null, value);
				this.OnPropertyChanged("Template_Organization");
			}
		}
	}
}
