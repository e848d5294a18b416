/*
 * Exposes Organization's related-record collections as properties, each typed as an IEnumerable of
 * one entity class and bound to one relationship schema name. A read calls the base Entity's
 * GetRelatedEntities with that name and a null role. A write calls OnPropertyChanging, then
 * SetRelatedEntities with the same name, role and new collection, then OnPropertyChanged. In each
 * property the identifier, the attribute argument and all five string literals are the same text,
 * so the notification names match the property a binding listener watches. Nothing is cached in
 * this part of the class: every read and write goes straight to the base Entity methods.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Contains information about the organization instance on which you are operating or from which data is returned in the response to a call to the RetrieveMultiple method, retrieving multiple instances of this entity.
	/// 'organization.'
	/// </summary>
	public partial class Organization : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:N, 'organization_msdyn_resourcecategorypricelevel'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_resourcecategorypricelevel")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel> organization_msdyn_resourcecategorypricelevel
		{
			// The getter keeps no field of its own. Each read calls GetRelatedEntities again with
			// the schema name and a null role, so it looks up the same entry the setter below
			// writes to.
			get
			{
				// The null argument is the primary-entity role. The getter and setter both pass
				// null, so they address the same relationship. Changing it on only one side would
				// make reads and writes use different relationship keys.
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel> organization_msdyn_resourcecategorypricelevelValue = this.GetRelatedEntities<msdyn_resourcecategorypricelevel>("organization_msdyn_resourcecategorypricelevel", null);
				return organization_msdyn_resourcecategorypricelevelValue;
			}
			// The setter does no null or equality check of its own: value goes to
			// SetRelatedEntities as given. Both notification calls run on every assignment, even
			// when the same collection is assigned again.
			set
			{
				// This runs before the store is touched, so anything it triggers still sees the
				// old related entities. Its argument equals the property identifier, which a
				// listener matching on the property name relies on.
				this.OnPropertyChanging("organization_msdyn_resourcecategorypricelevel");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("organization_msdyn_resourcecategorypricelevel", null, value);
				// This line is reached only after SetRelatedEntities returns. If that call throws,
				// the earlier changing call is left without a matching changed call.
				this.OnPropertyChanged("organization_msdyn_resourcecategorypricelevel");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_schedulingparameter'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_schedulingparameter")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter> organization_msdyn_schedulingparameter
		{
			// Same read path as the property above, keyed by
			// 'organization_msdyn_schedulingparameter'. The attribute argument and the literals
			// here are separate copies of the name, so an edit must change every copy to keep them
			// in step.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter> organization_msdyn_schedulingparameterValue = this.GetRelatedEntities<msdyn_schedulingparameter>("organization_msdyn_schedulingparameter", null);
				return organization_msdyn_schedulingparameterValue;
			}
			set
			{
				// The setter steps run in the order changing, store, changed. Moving the changed
				// call above SetRelatedEntities would let a listener read the property before the
				// new collection is stored.
				this.OnPropertyChanging("organization_msdyn_schedulingparameter");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("organization_msdyn_schedulingparameter", null, value);
				this.OnPropertyChanged("organization_msdyn_schedulingparameter");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_transactioncategory'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_transactioncategory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory> organization_msdyn_transactioncategory
		{
			// The type argument msdyn_transactioncategory matches the property's element type, so
			// callers get the related records as that class rather than as plain Entity.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory> organization_msdyn_transactioncategoryValue = this.GetRelatedEntities<msdyn_transactioncategory>("organization_msdyn_transactioncategory", null);
				return organization_msdyn_transactioncategoryValue;
			}
			set
			{
				this.OnPropertyChanging("organization_msdyn_transactioncategory");
				// Only the 'organization_msdyn_transactioncategory' relationship is written.
				// Assigning this property leaves every other relationship property in this class
				// untouched.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("organization_msdyn_transactioncategory", null, value);
				this.OnPropertyChanged("organization_msdyn_transactioncategory");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_transactioncategoryclassification'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_transactioncategoryclassification")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification> organization_msdyn_transactioncategoryclassification
		{
			// The value returned is whatever GetRelatedEntities produced for this name and role.
			// The getter adds no filtering, sorting or defaulting on top of it.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification> organization_msdyn_transactioncategoryclassificationValue = this.GetRelatedEntities<msdyn_transactioncategoryclassification>("organization_msdyn_transactioncategoryclassification", null);
				return organization_msdyn_transactioncategoryclassificationValue;
			}
			set
			{
				// The changing notification names
				// 'organization_msdyn_transactioncategoryclassification', the same text as the
				// property, attribute and store calls. A listener comparing names would miss this
				// change if they drifted apart.
				this.OnPropertyChanging("organization_msdyn_transactioncategoryclassification");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("organization_msdyn_transactioncategoryclassification", null, value);
				this.OnPropertyChanged("organization_msdyn_transactioncategoryclassification");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_transactioncategoryhierarchyelement'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_transactioncategoryhierarchyelement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement> organization_msdyn_transactioncategoryhierarchyelement
		{
			// Each property in this class has six literal or attribute copies of its schema name:
			// the attribute, the getter, and three in the setter. Here all six read
			// 'organization_msdyn_transactioncategoryhierarchyelement'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement> organization_msdyn_transactioncategoryhierarchyelementValue = this.GetRelatedEntities<msdyn_transactioncategoryhierarchyelement>("organization_msdyn_transactioncategoryhierarchyelement", null);
				return organization_msdyn_transactioncategoryhierarchyelementValue;
			}
			set
			{
				this.OnPropertyChanging("organization_msdyn_transactioncategoryhierarchyelement");
				// The store call gets the same null role as the getter above. That pairing is what
				// lets a value assigned here be found by the next read of this property.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("organization_msdyn_transactioncategoryhierarchyelement", null, value);
				this.OnPropertyChanged("organization_msdyn_transactioncategoryhierarchyelement");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_transactioncategorypricelevel'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_transactioncategorypricelevel")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel> organization_msdyn_transactioncategorypricelevel
		{
			// Worked trace: reading this property calls
			// GetRelatedEntities<msdyn_transactioncategorypricelevel>("organization_msdyn_transactioncategorypricelevel",
			// null) and hands the result back through the local variable unchanged.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel> organization_msdyn_transactioncategorypricelevelValue = this.GetRelatedEntities<msdyn_transactioncategorypricelevel>("organization_msdyn_transactioncategorypricelevel", null);
				return organization_msdyn_transactioncategorypricelevelValue;
			}
			set
			{
				// Assigning a list of two price-level records runs this changing call first, then
				// stores the two under the relationship name with a null role, then raises the
				// changed call. The next read asks for that same name and role.
				this.OnPropertyChanging("organization_msdyn_transactioncategorypricelevel");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("organization_msdyn_transactioncategorypricelevel", null, value);
				this.OnPropertyChanged("organization_msdyn_transactioncategorypricelevel");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_transactiontype'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_transactiontype")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype> organization_msdyn_transactiontype
		{
			// Like the others, this getter has no side effects of its own. It raises no
			// notifications, so reading it never triggers a change listener from this code.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype> organization_msdyn_transactiontypeValue = this.GetRelatedEntities<msdyn_transactiontype>("organization_msdyn_transactiontype", null);
				return organization_msdyn_transactiontypeValue;
			}
			set
			{
				// The setter raises notifications around the write but never reads the old value.
				// A listener that needs the previous collection must read the property during the
				// changing call, before the store below replaces it.
				this.OnPropertyChanging("organization_msdyn_transactiontype");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("organization_msdyn_transactiontype", null, value);
				this.OnPropertyChanged("organization_msdyn_transactiontype");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_uniquenumber'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_uniquenumber")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber> organization_msdyn_uniquenumber
		{
			// The schema name 'organization_msdyn_uniquenumber' is passed as a plain string. A
			// misspelling would still compile and would only show up as a lookup of a relationship
			// that is not there.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber> organization_msdyn_uniquenumberValue = this.GetRelatedEntities<msdyn_uniquenumber>("organization_msdyn_uniquenumber", null);
				return organization_msdyn_uniquenumberValue;
			}
			set
			{
				this.OnPropertyChanging("organization_msdyn_uniquenumber");
				// This setter does not enumerate value itself. Whatever SetRelatedEntities does
				// with the sequence decides when and how often it is walked.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>("organization_msdyn_uniquenumber", null, value);
				this.OnPropertyChanged("organization_msdyn_uniquenumber");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_wallsavedquery'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_wallsavedquery")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery> organization_msdyn_wallsavedquery
		{
			// Each read of organization_msdyn_wallsavedquery calls the base method afresh. Code
			// that reads it twice in a row makes two lookups rather than reusing one result.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery> organization_msdyn_wallsavedqueryValue = this.GetRelatedEntities<msdyn_wallsavedquery>("organization_msdyn_wallsavedquery", null);
				return organization_msdyn_wallsavedqueryValue;
			}
			set
			{
				// Changing, store and changed all use 'organization_msdyn_wallsavedquery'. Keep
				// all three identical to the attribute argument when renaming.
				this.OnPropertyChanging("organization_msdyn_wallsavedquery");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>("organization_msdyn_wallsavedquery", null, value);
				this.OnPropertyChanged("organization_msdyn_wallsavedquery");
			}
		}

		/// <summary>
		/// N:N, 'organization_msdyn_workorderdetailsgenerationqueue'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_msdyn_workorderdetailsgenerationqueue")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue> organization_msdyn_workorderdetailsgenerationqueue
		{
			// The getter and setter pair here follows exactly the same pattern as every other
			// property in this class, differing only in the element class and schema name.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue> organization_msdyn_workorderdetailsgenerationqueueValue = this.GetRelatedEntities<msdyn_workorderdetailsgenerationqueue>("organization_msdyn_workorderdetailsgenerationqueue", null);
				return organization_msdyn_workorderdetailsgenerationqueueValue;
			}
			set
			{
				this.OnPropertyChanging("organization_msdyn_workorderdetailsgenerationqueue");
				// The element class msdyn_workorderdetailsgenerationqueue is given fully qualified
				// here and unqualified in the getter. Both name the class in this namespace that
				// the property type uses.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("organization_msdyn_workorderdetailsgenerationqueue", null, value);
				this.OnPropertyChanged("organization_msdyn_workorderdetailsgenerationqueue");
			}
		}

		/// <summary>
		/// N:N, 'organization_navigationsetting'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_navigationsetting")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.NavigationSetting> organization_navigationsetting
		{
			// This property's element class is NavigationSetting. The read path is still the
			// schema-name lookup with a null role shared with the setter.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.NavigationSetting> organization_navigationsettingValue = this.GetRelatedEntities<NavigationSetting>("organization_navigationsetting", null);
				return organization_navigationsettingValue;
			}
			set
			{
				// A listener subscribed through INotifyPropertyChanging receives
				// 'organization_navigationsetting' here, the exact property identifier, before the
				// related collection is replaced.
				this.OnPropertyChanging("organization_navigationsetting");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.NavigationSetting>("organization_navigationsetting", null, value);
				this.OnPropertyChanged("organization_navigationsetting");
			}
		}

		/// <summary>
		/// N:N, 'organization_newprocess'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_newprocess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.NewProcess> organization_newprocess
		{
			// The getter's result for organization_newprocess depends only on what the base Entity
			// holds under this name and a null role. No other state of the class is consulted.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.NewProcess> organization_newprocessValue = this.GetRelatedEntities<NewProcess>("organization_newprocess", null);
				return organization_newprocessValue;
			}
			set
			{
				this.OnPropertyChanging("organization_newprocess");
				// Passing null as value goes straight to SetRelatedEntities. This setter has no
				// special branch for null, so the base method alone decides what an empty
				// assignment means.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.NewProcess>("organization_newprocess", null, value);
				this.OnPropertyChanged("organization_newprocess");
			}
		}

		/// <summary>
		/// N:N, 'organization_officegraphdocument'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_officegraphdocument")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OfficeGraphDocument> organization_officegraphdocument
		{
			// The schema name 'organization_officegraphdocument' also sits on the property through
			// RelationshipSchemaNameAttribute, so code that reflects over the attribute and code
			// that calls this getter see the same name.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OfficeGraphDocument> organization_officegraphdocumentValue = this.GetRelatedEntities<OfficeGraphDocument>("organization_officegraphdocument", null);
				return organization_officegraphdocumentValue;
			}
			set
			{
				// The changing call precedes the store, so handlers that inspect
				// organization_officegraphdocument at this point still get the collection held
				// before the assignment.
				this.OnPropertyChanging("organization_officegraphdocument");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OfficeGraphDocument>("organization_officegraphdocument", null, value);
				this.OnPropertyChanged("organization_officegraphdocument");
			}
		}

		/// <summary>
		/// N:N, 'organization_opportunitysalesprocess'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_opportunitysalesprocess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess> organization_opportunitysalesprocess
		{
			// Reading this property returns OpportunitySalesProcess records found under
			// 'organization_opportunitysalesprocess'. Records under any other relationship name
			// are not included.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess> organization_opportunitysalesprocessValue = this.GetRelatedEntities<OpportunitySalesProcess>("organization_opportunitysalesprocess", null);
				return organization_opportunitysalesprocessValue;
			}
			set
			{
				this.OnPropertyChanging("organization_opportunitysalesprocess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("organization_opportunitysalesprocess", null, value);
				// Raised only after the store succeeds, so a handler reading
				// organization_opportunitysalesprocess here sees the collection just assigned.
				this.OnPropertyChanged("organization_opportunitysalesprocess");
			}
		}

		/// <summary>
		/// N:N, 'organization_orginsightsmetric'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_orginsightsmetric")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrgInsightsMetric> organization_orginsightsmetric
		{
			// The local variable only holds the lookup result for the return. Removing it changes
			// nothing, since the getter does no work between the call and the return.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrgInsightsMetric> organization_orginsightsmetricValue = this.GetRelatedEntities<OrgInsightsMetric>("organization_orginsightsmetric", null);
				return organization_orginsightsmetricValue;
			}
			set
			{
				// The three setter calls share one literal. Editing only the notification text
				// would make listeners hear about a property name that does not exist on the
				// class.
				this.OnPropertyChanging("organization_orginsightsmetric");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrgInsightsMetric>("organization_orginsightsmetric", null, value);
				this.OnPropertyChanged("organization_orginsightsmetric");
			}
		}

		/// <summary>
		/// N:N, 'organization_orginsightsnotification'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_orginsightsnotification")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrgInsightsNotification> organization_orginsightsnotification
		{
			// As with every property here, the null role on this lookup must stay equal to the
			// role used in the matching SetRelatedEntities call below.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OrgInsightsNotification> organization_orginsightsnotificationValue = this.GetRelatedEntities<OrgInsightsNotification>("organization_orginsightsnotification", null);
				return organization_orginsightsnotificationValue;
			}
			set
			{
				this.OnPropertyChanging("organization_orginsightsnotification");
				// The new OrgInsightsNotification collection is handed over as is. This class
				// keeps no copy or count of it.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OrgInsightsNotification>("organization_orginsightsnotification", null, value);
				this.OnPropertyChanged("organization_orginsightsnotification");
			}
		}

		/// <summary>
		/// N:N, 'organization_phonetocaseprocess'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_phonetocaseprocess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess> organization_phonetocaseprocess
		{
			// Reads of organization_phonetocaseprocess go straight to the base Entity. Tests that
			// set the relationship through SetRelatedEntities with the same name and a null role
			// will see it here.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess> organization_phonetocaseprocessValue = this.GetRelatedEntities<PhoneToCaseProcess>("organization_phonetocaseprocess", null);
				return organization_phonetocaseprocessValue;
			}
			set
			{
				// Notification, store and notification run in sequence on the calling thread. This
				// setter takes no lock, so concurrent assignments on one instance can interleave
				// their notification pairs.
				this.OnPropertyChanging("organization_phonetocaseprocess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("organization_phonetocaseprocess", null, value);
				this.OnPropertyChanged("organization_phonetocaseprocess");
			}
		}

		/// <summary>
		/// N:N, 'organization_pluginassembly'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_pluginassembly")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PluginAssembly> organization_pluginassembly
		{
			// The type argument PluginAssembly decides the element class of the returned sequence.
			// It must stay compatible with the property's declared element type for this
			// assignment to compile.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PluginAssembly> organization_pluginassemblyValue = this.GetRelatedEntities<PluginAssembly>("organization_pluginassembly", null);
				return organization_pluginassemblyValue;
			}
			set
			{
				// The changing notification text is lowercase, matching
				// 'organization_pluginassembly' in the attribute and the store call exactly.
				this.OnPropertyChanging("organization_pluginassembly");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PluginAssembly>("organization_pluginassembly", null, value);
				this.OnPropertyChanged("organization_pluginassembly");
			}
		}

		/// <summary>
		/// N:N, 'organization_plugintype'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_plugintype")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PluginType> organization_plugintype
		{
			// Each read asks for 'organization_plugintype' with a null role. There is no fallback
			// to another name or role when nothing is found.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PluginType> organization_plugintypeValue = this.GetRelatedEntities<PluginType>("organization_plugintype", null);
				return organization_plugintypeValue;
			}
			set
			{
				this.OnPropertyChanging("organization_plugintype");
				// The element class PluginType is given again in the setter's type argument, so
				// the stored entries and the getter's result use the same class.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PluginType>("organization_plugintype", null, value);
				this.OnPropertyChanged("organization_plugintype");
			}
		}

		/// <summary>
		/// N:N, 'organization_plugintypestatistic'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_plugintypestatistic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PluginTypeStatistic> organization_plugintypestatistic
		{
			// organization_plugintypestatistic follows the shared pattern. Its getter result comes
			// from a single base call keyed by name and null role.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PluginTypeStatistic> organization_plugintypestatisticValue = this.GetRelatedEntities<PluginTypeStatistic>("organization_plugintypestatistic", null);
				return organization_plugintypestatisticValue;
			}
			set
			{
				// Any assignment, including one that leaves the related records unchanged,
				// triggers this changing call and the changed call below.
				this.OnPropertyChanging("organization_plugintypestatistic");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PluginTypeStatistic>("organization_plugintypestatistic", null, value);
				this.OnPropertyChanged("organization_plugintypestatistic");
			}
		}

		/// <summary>
		/// N:N, 'organization_position'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_position")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Position> organization_position
		{
			// The schema name here is the short 'organization_position'. It is still used
			// verbatim, and the getter does no prefix or suffix matching.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Position> organization_positionValue = this.GetRelatedEntities<Position>("organization_position", null);
				return organization_positionValue;
			}
			set
			{
				// Worked trace: setting organization_position to an empty list still runs this
				// changing call, then stores the empty sequence, then raises the changed call.
				this.OnPropertyChanging("organization_position");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Position>("organization_position", null, value);
				this.OnPropertyChanged("organization_position");
			}
		}

		/// <summary>
		/// N:N, 'organization_post'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_post")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Post> organization_post
		{
			// Reading organization_post returns Post records for the name 'organization_post' and
			// a null role, as produced by the base method.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Post> organization_postValue = this.GetRelatedEntities<Post>("organization_post", null);
				return organization_postValue;
			}
			set
			{
				// For an assignment of three Post records, this call receives 'organization_post',
				// the store receives the same name, null and the three records, and the changed
				// call receives 'organization_post' again.
				this.OnPropertyChanging("organization_post");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Post>("organization_post", null, value);
				this.OnPropertyChanged("organization_post");
			}
		}

		/// <summary>
		/// N:N, 'organization_PostComment'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_PostComment")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PostComment> organization_PostComment
		{
			// This schema name has mixed case, 'organization_PostComment'. The getter, setter,
			// attribute and notifications all use that exact casing, and an edit must keep it,
			// since the literal is passed as given with no case folding here.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PostComment> organization_PostCommentValue = this.GetRelatedEntities<PostComment>("organization_PostComment", null);
				return organization_PostCommentValue;
			}
			set
			{
				// The notification argument keeps the capital P and C so that it equals the
				// property identifier organization_PostComment.
				this.OnPropertyChanging("organization_PostComment");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PostComment>("organization_PostComment", null, value);
				this.OnPropertyChanged("organization_PostComment");
			}
		}

		/// <summary>
		/// N:N, 'organization_postlike'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_postlike")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PostLike> organization_postlike
		{
			// Unlike organization_PostComment above, this name is all lowercase,
			// 'organization_postlike'. Each property's literal must follow its own spelling.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PostLike> organization_postlikeValue = this.GetRelatedEntities<PostLike>("organization_postlike", null);
				return organization_postlikeValue;
			}
			set
			{
				// The setter for organization_postlike brackets its store with the two
				// notification calls in the same order as every other setter here.
				this.OnPropertyChanging("organization_postlike");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PostLike>("organization_postlike", null, value);
				this.OnPropertyChanged("organization_postlike");
			}
		}

		/// <summary>
		/// N:N, 'organization_price_levels'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_price_levels")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PriceLevel> organization_price_levels
		{
			// The name contains an underscore inside the relationship part,
			// 'organization_price_levels'. It is matched as the full text, underscores included.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PriceLevel> organization_price_levelsValue = this.GetRelatedEntities<PriceLevel>("organization_price_levels", null);
				return organization_price_levelsValue;
			}
			set
			{
				this.OnPropertyChanging("organization_price_levels");
				// Stores PriceLevel records under 'organization_price_levels' with a null role,
				// the exact key the getter above reads.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PriceLevel>("organization_price_levels", null, value);
				this.OnPropertyChanged("organization_price_levels");
			}
		}

		/// <summary>
		/// N:N, 'organization_ProductAssociation'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_ProductAssociation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProductAssociation> organization_ProductAssociation
		{
			// Another mixed-case name, 'organization_ProductAssociation'. Its five literals and
			// the attribute must keep the same casing.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProductAssociation> organization_ProductAssociationValue = this.GetRelatedEntities<ProductAssociation>("organization_ProductAssociation", null);
				return organization_ProductAssociationValue;
			}
			set
			{
				// The changing notification carries the mixed-case name, matching the property
				// identifier letter for letter.
				this.OnPropertyChanging("organization_ProductAssociation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProductAssociation>("organization_ProductAssociation", null, value);
				this.OnPropertyChanged("organization_ProductAssociation");
			}
		}

		/// <summary>
		/// N:N, 'organization_products'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_products")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Product> organization_products
		{
			// The plural name 'organization_products' differs from the singular element class
			// Product. Only the literal, not the class name, selects the relationship.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Product> organization_productsValue = this.GetRelatedEntities<Product>("organization_products", null);
				return organization_productsValue;
			}
			set
			{
				this.OnPropertyChanging("organization_products");
				// Product records assigned here are stored under 'organization_products'. The
				// class name Product plays no part in choosing the key.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Product>("organization_products", null, value);
				this.OnPropertyChanged("organization_products");
			}
		}

		/// <summary>
		/// N:N, 'organization_ProductSubstitute'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_ProductSubstitute")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProductSubstitute> organization_ProductSubstitute
		{
			// Mixed-case name 'organization_ProductSubstitute'. As with the other capitalised
			// names, getter and setter spell it identically.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProductSubstitute> organization_ProductSubstituteValue = this.GetRelatedEntities<ProductSubstitute>("organization_ProductSubstitute", null);
				return organization_ProductSubstituteValue;
			}
			set
			{
				this.OnPropertyChanging("organization_ProductSubstitute");
				// The store uses the same name and null role as the getter, so a value assigned
				// here is what the next read of organization_ProductSubstitute looks up.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("organization_ProductSubstitute", null, value);
				this.OnPropertyChanged("organization_ProductSubstitute");
			}
		}

		/// <summary>
		/// N:N, 'organization_publisher'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_publisher")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Publisher> organization_publisher
		{
			// Publisher records come from a lookup of 'organization_publisher' with a null role.
			// The getter does no further work.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Publisher> organization_publisherValue = this.GetRelatedEntities<Publisher>("organization_publisher", null);
				return organization_publisherValue;
			}
			set
			{
				// Runs before the store, so a handler still sees the previous
				// organization_publisher collection.
				this.OnPropertyChanging("organization_publisher");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Publisher>("organization_publisher", null, value);
				this.OnPropertyChanged("organization_publisher");
			}
		}

		/// <summary>
		/// N:N, 'organization_queueitems'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_queueitems")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> organization_queueitems
		{
			// The relationship name 'organization_queueitems' is plural while the element class is
			// QueueItem. Only the literal picks the entry.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> organization_queueitemsValue = this.GetRelatedEntities<QueueItem>("organization_queueitems", null);
				return organization_queueitemsValue;
			}
			set
			{
				this.OnPropertyChanging("organization_queueitems");
				// The new QueueItem sequence is passed through without inspection. This setter
				// neither counts it nor checks its elements.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("organization_queueitems", null, value);
				this.OnPropertyChanged("organization_queueitems");
			}
		}

		/// <summary>
		/// N:N, 'organization_queues'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_queues")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Queue> organization_queues
		{
			// organization_queues and organization_queueitems are separate relationships with
			// separate names. Reading one never returns records stored under the other.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Queue> organization_queuesValue = this.GetRelatedEntities<Queue>("organization_queues", null);
				return organization_queuesValue;
			}
			set
			{
				this.OnPropertyChanging("organization_queues");
				// Writing organization_queues touches only that name. organization_queueitems
				// above keeps its own related records.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Queue>("organization_queues", null, value);
				this.OnPropertyChanged("organization_queues");
			}
		}

		/// <summary>
		/// N:N, 'organization_recommendeddocument'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_recommendeddocument")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecommendedDocument> organization_recommendeddocument
		{
			// Each read of organization_recommendeddocument makes a fresh base call. Nothing from
			// an earlier read is kept in this class.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecommendedDocument> organization_recommendeddocumentValue = this.GetRelatedEntities<RecommendedDocument>("organization_recommendeddocument", null);
				return organization_recommendeddocumentValue;
			}
			set
			{
				// The changing notification carries 'organization_recommendeddocument', the same
				// text as the attribute and the getter's lookup.
				this.OnPropertyChanging("organization_recommendeddocument");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecommendedDocument>("organization_recommendeddocument", null, value);
				this.OnPropertyChanged("organization_recommendeddocument");
			}
		}

		/// <summary>
		/// N:N, 'organization_relationship_roles'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_relationship_roles")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RelationshipRole> organization_relationship_roles
		{
			// The name 'organization_relationship_roles' has underscores within it. Together with
			// the null role, the full text forms the lookup key.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RelationshipRole> organization_relationship_rolesValue = this.GetRelatedEntities<RelationshipRole>("organization_relationship_roles", null);
				return organization_relationship_rolesValue;
			}
			set
			{
				this.OnPropertyChanging("organization_relationship_roles");
				// RelationshipRole records assigned here are stored under the same name and null
				// role the getter uses.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RelationshipRole>("organization_relationship_roles", null, value);
				this.OnPropertyChanged("organization_relationship_roles");
			}
		}

		/// <summary>
		/// N:N, 'organization_resource_groups'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_resource_groups")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ResourceGroup> organization_resource_groups
		{
			// Reads ResourceGroup records under 'organization_resource_groups'. The getter's
			// result is returned without change.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ResourceGroup> organization_resource_groupsValue = this.GetRelatedEntities<ResourceGroup>("organization_resource_groups", null);
				return organization_resource_groupsValue;
			}
			set
			{
				// The order changing, store, changed is kept here as in every setter of this
				// class.
				this.OnPropertyChanging("organization_resource_groups");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ResourceGroup>("organization_resource_groups", null, value);
				this.OnPropertyChanged("organization_resource_groups");
			}
		}

		/// <summary>
		/// N:N, 'organization_resource_specs'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_resource_specs")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ResourceSpec> organization_resource_specs
		{
			// 'organization_resource_specs' is matched as exact text. A similar-looking name such
			// as 'organization_resources' below is a different relationship.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ResourceSpec> organization_resource_specsValue = this.GetRelatedEntities<ResourceSpec>("organization_resource_specs", null);
				return organization_resource_specsValue;
			}
			set
			{
				this.OnPropertyChanging("organization_resource_specs");
				// Stores ResourceSpec records. The type argument here names the same class as the
				// getter's type argument and the property's element type.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ResourceSpec>("organization_resource_specs", null, value);
				this.OnPropertyChanged("organization_resource_specs");
			}
		}

		/// <summary>
		/// N:N, 'organization_resources'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_resources")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Resource> organization_resources
		{
			// organization_resources reads Resource records only for its own name. Related records
			// for resource groups or specs live under their own names.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Resource> organization_resourcesValue = this.GetRelatedEntities<Resource>("organization_resources", null);
				return organization_resourcesValue;
			}
			set
			{
				// Listeners receive 'organization_resources' before the store and again after it,
				// once per assignment.
				this.OnPropertyChanging("organization_resources");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Resource>("organization_resources", null, value);
				this.OnPropertyChanged("organization_resources");
			}
		}

		/// <summary>
		/// N:N, 'organization_ribbon_customization'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_ribbon_customization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RibbonCustomization> organization_ribbon_customization
		{
			// Reads RibbonCustomization records under 'organization_ribbon_customization' with a
			// null role.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RibbonCustomization> organization_ribbon_customizationValue = this.GetRelatedEntities<RibbonCustomization>("organization_ribbon_customization", null);
				return organization_ribbon_customizationValue;
			}
			set
			{
				this.OnPropertyChanging("organization_ribbon_customization");
				// Writes the assigned sequence under the same key. If this call throws, the
				// changed call below is never reached.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RibbonCustomization>("organization_ribbon_customization", null, value);
				this.OnPropertyChanged("organization_ribbon_customization");
			}
		}

		/// <summary>
		/// N:N, 'organization_roles'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_roles")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Role> organization_roles
		{
			// The short name 'organization_roles' is distinct from
			// 'organization_relationship_roles' above. The two properties never share entries.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Role> organization_rolesValue = this.GetRelatedEntities<Role>("organization_roles", null);
				return organization_rolesValue;
			}
			set
			{
				// The notification name matches the property identifier organization_roles
				// exactly.
				this.OnPropertyChanging("organization_roles");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Role>("organization_roles", null, value);
				this.OnPropertyChanged("organization_roles");
			}
		}

		/// <summary>
		/// N:N, 'organization_routingruleitems'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_routingruleitems")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RoutingRuleItem> organization_routingruleitems
		{
			// Lowercase 'organization_routingruleitems' is a different literal from the mixed-case
			// 'organization_RoutingRules' below, and each getter uses only its own.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RoutingRuleItem> organization_routingruleitemsValue = this.GetRelatedEntities<RoutingRuleItem>("organization_routingruleitems", null);
				return organization_routingruleitemsValue;
			}
			set
			{
				this.OnPropertyChanging("organization_routingruleitems");
				// Stores RoutingRuleItem records under 'organization_routingruleitems'. Other
				// routing relationships are left untouched.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RoutingRuleItem>("organization_routingruleitems", null, value);
				this.OnPropertyChanged("organization_routingruleitems");
			}
		}

		/// <summary>
		/// N:N, 'organization_RoutingRules'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_RoutingRules")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RoutingRule> organization_RoutingRules
		{
			// Mixed-case 'organization_RoutingRules' is used verbatim in the attribute, the getter
			// and all three setter calls.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RoutingRule> organization_RoutingRulesValue = this.GetRelatedEntities<RoutingRule>("organization_RoutingRules", null);
				return organization_RoutingRulesValue;
			}
			set
			{
				// Keeps the capitals R and R so that the notification names the property
				// organization_RoutingRules exactly.
				this.OnPropertyChanging("organization_RoutingRules");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RoutingRule>("organization_RoutingRules", null, value);
				this.OnPropertyChanged("organization_RoutingRules");
			}
		}

		/// <summary>
		/// N:N, 'organization_sales_literature'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sales_literature")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SalesLiterature> organization_sales_literature
		{
			// Reads SalesLiterature records under 'organization_sales_literature'. Underscores are
			// part of the matched name.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SalesLiterature> organization_sales_literatureValue = this.GetRelatedEntities<SalesLiterature>("organization_sales_literature", null);
				return organization_sales_literatureValue;
			}
			set
			{
				this.OnPropertyChanging("organization_sales_literature");
				// Stores under the same name and null role the getter above uses.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesLiterature>("organization_sales_literature", null, value);
				this.OnPropertyChanged("organization_sales_literature");
			}
		}

		/// <summary>
		/// N:N, 'organization_saved_queries'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_saved_queries")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SavedQuery> organization_saved_queries
		{
			// organization_saved_queries and organization_saved_query_visualizations below have
			// different names, so their related records are kept apart.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SavedQuery> organization_saved_queriesValue = this.GetRelatedEntities<SavedQuery>("organization_saved_queries", null);
				return organization_saved_queriesValue;
			}
			set
			{
				this.OnPropertyChanging("organization_saved_queries");
				// SavedQuery records assigned here go under 'organization_saved_queries' only.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SavedQuery>("organization_saved_queries", null, value);
				this.OnPropertyChanged("organization_saved_queries");
			}
		}

		/// <summary>
		/// N:N, 'organization_saved_query_visualizations'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_saved_query_visualizations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SavedQueryVisualization> organization_saved_query_visualizations
		{
			// Reads SavedQueryVisualization records for the longer name
			// 'organization_saved_query_visualizations'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SavedQueryVisualization> organization_saved_query_visualizationsValue = this.GetRelatedEntities<SavedQueryVisualization>("organization_saved_query_visualizations", null);
				return organization_saved_query_visualizationsValue;
			}
			set
			{
				// The changing notification uses the full name with all three underscores,
				// matching the property identifier.
				this.OnPropertyChanging("organization_saved_query_visualizations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SavedQueryVisualization>("organization_saved_query_visualizations", null, value);
				this.OnPropertyChanged("organization_saved_query_visualizations");
			}
		}

		/// <summary>
		/// N:N, 'organization_savedorginsightsconfiguration'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_savedorginsightsconfiguration")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SavedOrgInsightsConfiguration> organization_savedorginsightsconfiguration
		{
			// Reads SavedOrgInsightsConfiguration records under
			// 'organization_savedorginsightsconfiguration', which is written without underscores.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SavedOrgInsightsConfiguration> organization_savedorginsightsconfigurationValue = this.GetRelatedEntities<SavedOrgInsightsConfiguration>("organization_savedorginsightsconfiguration", null);
				return organization_savedorginsightsconfigurationValue;
			}
			set
			{
				this.OnPropertyChanging("organization_savedorginsightsconfiguration");
				// Stores the assigned sequence under the same name and null role.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SavedOrgInsightsConfiguration>("organization_savedorginsightsconfiguration", null, value);
				this.OnPropertyChanged("organization_savedorginsightsconfiguration");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessage'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessage")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessage> organization_sdkmessage
		{
			// Reads SdkMessage records under 'organization_sdkmessage'. The longer sdkmessage
			// names below are separate relationships and are never matched by this shorter
			// literal.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessage> organization_sdkmessageValue = this.GetRelatedEntities<SdkMessage>("organization_sdkmessage", null);
				return organization_sdkmessageValue;
			}
			set
			{
				this.OnPropertyChanging("organization_sdkmessage");
				// Writes only the 'organization_sdkmessage' entry and leaves the other sdkmessage
				// relationships unchanged.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessage>("organization_sdkmessage", null, value);
				this.OnPropertyChanged("organization_sdkmessage");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessagefilter'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessagefilter")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageFilter> organization_sdkmessagefilter
		{
			// Reads SdkMessageFilter records for 'organization_sdkmessagefilter' with a null role.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageFilter> organization_sdkmessagefilterValue = this.GetRelatedEntities<SdkMessageFilter>("organization_sdkmessagefilter", null);
				return organization_sdkmessagefilterValue;
			}
			set
			{
				// Runs before the store, so handlers still see the old filter collection.
				this.OnPropertyChanging("organization_sdkmessagefilter");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageFilter>("organization_sdkmessagefilter", null, value);
				this.OnPropertyChanged("organization_sdkmessagefilter");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessagepair'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessagepair")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessagePair> organization_sdkmessagepair
		{
			// Reads SdkMessagePair records under 'organization_sdkmessagepair'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessagePair> organization_sdkmessagepairValue = this.GetRelatedEntities<SdkMessagePair>("organization_sdkmessagepair", null);
				return organization_sdkmessagepairValue;
			}
			set
			{
				this.OnPropertyChanging("organization_sdkmessagepair");
				// Stores SdkMessagePair records under the key the getter reads.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessagePair>("organization_sdkmessagepair", null, value);
				this.OnPropertyChanged("organization_sdkmessagepair");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessageprocessingstep'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessageprocessingstep")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStep> organization_sdkmessageprocessingstep
		{
			// Reads SdkMessageProcessingStep records for 'organization_sdkmessageprocessingstep'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStep> organization_sdkmessageprocessingstepValue = this.GetRelatedEntities<SdkMessageProcessingStep>("organization_sdkmessageprocessingstep", null);
				return organization_sdkmessageprocessingstepValue;
			}
			set
			{
				this.OnPropertyChanging("organization_sdkmessageprocessingstep");
				// Writes under 'organization_sdkmessageprocessingstep'. The image and secureconfig
				// relationships below keep their own entries.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStep>("organization_sdkmessageprocessingstep", null, value);
				this.OnPropertyChanged("organization_sdkmessageprocessingstep");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessageprocessingstepimage'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessageprocessingstepimage")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStepImage> organization_sdkmessageprocessingstepimage
		{
			// Reads SdkMessageProcessingStepImage records for
			// 'organization_sdkmessageprocessingstepimage'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStepImage> organization_sdkmessageprocessingstepimageValue = this.GetRelatedEntities<SdkMessageProcessingStepImage>("organization_sdkmessageprocessingstepimage", null);
				return organization_sdkmessageprocessingstepimageValue;
			}
			set
			{
				// The notification name is the full property identifier, including the 'image'
				// suffix that tells it apart from the step relationship.
				this.OnPropertyChanging("organization_sdkmessageprocessingstepimage");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStepImage>("organization_sdkmessageprocessingstepimage", null, value);
				this.OnPropertyChanged("organization_sdkmessageprocessingstepimage");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessageprocessingstepsecureconfig'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessageprocessingstepsecureconfig")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStepSecureConfig> organization_sdkmessageprocessingstepsecureconfig
		{
			// Reads SdkMessageProcessingStepSecureConfig records under its own schema name, with
			// the same null role as the setter.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStepSecureConfig> organization_sdkmessageprocessingstepsecureconfigValue = this.GetRelatedEntities<SdkMessageProcessingStepSecureConfig>("organization_sdkmessageprocessingstepsecureconfig", null);
				return organization_sdkmessageprocessingstepsecureconfigValue;
			}
			set
			{
				this.OnPropertyChanging("organization_sdkmessageprocessingstepsecureconfig");
				// Stores the assigned sequence under the same name and null role.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageProcessingStepSecureConfig>("organization_sdkmessageprocessingstepsecureconfig", null, value);
				this.OnPropertyChanged("organization_sdkmessageprocessingstepsecureconfig");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessagerequest'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessagerequest")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageRequest> organization_sdkmessagerequest
		{
			// Reads SdkMessageRequest records for 'organization_sdkmessagerequest'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageRequest> organization_sdkmessagerequestValue = this.GetRelatedEntities<SdkMessageRequest>("organization_sdkmessagerequest", null);
				return organization_sdkmessagerequestValue;
			}
			set
			{
				this.OnPropertyChanging("organization_sdkmessagerequest");
				// Writes only the request relationship. The request-field relationship below is
				// stored separately.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageRequest>("organization_sdkmessagerequest", null, value);
				this.OnPropertyChanged("organization_sdkmessagerequest");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessagerequestfield'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessagerequestfield")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageRequestField> organization_sdkmessagerequestfield
		{
			// Reads SdkMessageRequestField records under 'organization_sdkmessagerequestfield'.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageRequestField> organization_sdkmessagerequestfieldValue = this.GetRelatedEntities<SdkMessageRequestField>("organization_sdkmessagerequestfield", null);
				return organization_sdkmessagerequestfieldValue;
			}
			set
			{
				// Listeners get the full identifier organization_sdkmessagerequestfield before the
				// write.
				this.OnPropertyChanging("organization_sdkmessagerequestfield");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageRequestField>("organization_sdkmessagerequestfield", null, value);
				this.OnPropertyChanged("organization_sdkmessagerequestfield");
			}
		}

		/// <summary>
		/// N:N, 'organization_sdkmessageresponse'
		/// </summary>
		[RelationshipSchemaNameAttribute("organization_sdkmessageresponse")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageResponse> organization_sdkmessageresponse
		{
			// Reads SdkMessageResponse records under 'organization_sdkmessageresponse', again with
			// no caching between reads.
			get
			{
				System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SdkMessageResponse> organization_sdkmessageresponseValue = this.GetRelatedEntities<SdkMessageResponse>("organization_sdkmessageresponse", null);
				return organization_sdkmessageresponseValue;
			}
			set
			{
				// The last setter follows the same order as the rest: this changing call, then the
				// store, then the changed call.
				this.OnPropertyChanging("organization_sdkmessageresponse");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SdkMessageResponse>("organization_sdkmessageresponse", null, value);
				// Reached only after the response collection is stored, so handlers here read the
				// newly assigned records.
				this.OnPropertyChanged("organization_sdkmessageresponse");
			}
		}
	}
}
