/*
 * Gives MailboxTrackingFolder typed many-to-one navigation properties, one per related entity
 * type, and every one of them is bound to the same regardingobjectid lookup column. Each getter
 * passes its relationship schema name, with no entity role, to the base Entity's GetRelatedEntity,
 * so it reads what is already held in the entity's RelatedEntities collection rather than querying
 * a server. Each setter calls OnPropertyChanging, then SetRelatedEntity under the same schema
 * name, then OnPropertyChanged, so the two notifications bracket the stored change. The
 * schema-name string in each accessor has to match its RelationshipSchemaName attribute for reads
 * and writes to meet under one key.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class MailboxTrackingFolder : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		#region Relationships

		#region N:1

		/// <summary>
		/// The attribute pair ties this property both to the regardingobjectid column and to one
		/// relationship schema name; every property in this file names the same column and differs
		/// only in the relationship.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelineanalyticsbreakdown_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_MailboxTrackingFolders", null); }
			set
			{
				// The changing notice is raised before SetRelatedEntity so a listener can still
				// see the previous related entity, and the changed notice comes after the write;
				// swapping them would show listeners a value that is already gone.
				this.OnPropertyChanging("msdyn_quotelineanalyticsbreakdown_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelineanalyticsbreakdown_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// This shares the regardingobjectid column with the property above, but RelatedEntities is
		/// keyed by relationship, so the two values are stored under separate keys and setting one
		/// leaves the other where it was.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelineinvoiceschedule_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotelineinvoiceschedule_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelineinvoiceschedule_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelineresourcecategory_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_MailboxTrackingFolders
		{
			// The generic argument fixes the return type, so callers get an
			// msdyn_quotelineresourcecategory back instead of a plain Entity and need no cast of
			// their own.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotelineresourcecategory_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelineresourcecategory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// The property name, the RelationshipSchemaName text and the accessor strings are all the
		/// same text here; if the property is renamed, the GetRelatedEntity and SetRelatedEntity
		/// strings must stay equal to the schema name, while the notification strings follow the
		/// property name.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelinescheduleofvalue_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotelinescheduleofvalue_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelinescheduleofvalue_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelinetransaction_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction msdyn_quotelinetransaction_MailboxTrackingFolders
		{
			// Nothing in this getter compares the folder's regardingobjectid value with the
			// returned entity; it only reports what RelatedEntities holds under this relationship.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransaction_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransaction_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelinetransactioncategory_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_MailboxTrackingFolders
		{
			// Worked case: on a folder whose RelatedEntities has no entry for this relationship,
			// this getter yields null rather than throwing, so callers have to test for null
			// before using the result.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactioncategory_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactioncategory_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotelinetransactionclassification_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_MailboxTrackingFolders
		{
			// The null second argument means the relationship key carries no primary entity role;
			// a role only distinguishes the two sides when an entity relates to itself, and this
			// relationship joins two different entity types.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactionclassification_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactionclassification_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotepricelist_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist msdyn_quotepricelist_MailboxTrackingFolders
		{
			// The string here must be identical to the one in the setter; if they differed, a
			// value written through the setter would be stored under one key and this getter would
			// read null from the other.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_quotepricelist_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_quotepricelist_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_requirementcharacteristic_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic msdyn_requirementcharacteristic_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_MailboxTrackingFolders", null); }
			set
			{
				// OnPropertyChanging runs before the write, so if SetRelatedEntity throws,
				// listeners will have had the changing notice but no changed notice for this
				// property.
				this.OnPropertyChanging("msdyn_requirementcharacteristic_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_requirementcharacteristic_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_requirementorganizationunit_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit msdyn_requirementorganizationunit_MailboxTrackingFolders
		{
			// Reading this property only returns an entity that is already in RelatedEntities, for
			// example one placed there earlier through this setter; loading it from the server is
			// left to the caller.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_requirementorganizationunit_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_requirementorganizationunit_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// This is a different relationship from
		/// msdyn_quotelineresourcecategory_MailboxTrackingFolders above, with its own entity type
		/// and its own key, so the two must not be used in place of each other.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_requirementresourcecategory_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory msdyn_requirementresourcecategory_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcecategory_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcecategory_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_requirementresourcepreference_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference msdyn_requirementresourcepreference_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcepreference_MailboxTrackingFolders");
				// The value is handed to SetRelatedEntity as given; this setter adds no null check
				// and no check beyond the compile-time type msdyn_requirementresourcepreference.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcepreference_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// Editing the RelationshipSchemaName text alone would not change the key the accessors
		/// use, because each accessor passes its own string literal; the attribute and both
		/// literals have to be kept in step.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_requirementstatus_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus msdyn_requirementstatus_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_requirementstatus_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_requirementstatus_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourceassignment_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment msdyn_resourceassignment_MailboxTrackingFolders
		{
			// Worked case: assigning an msdyn_resourceassignment to this property and then reading
			// it returns an entity from the same relationship key, with no server round trip in
			// between.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_resourceassignment_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourceassignment_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// Kept apart from msdyn_resourceassignment_MailboxTrackingFolders above; the detail type
		/// has its own relationship name, so a value set on one property is not visible through the
		/// other.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourceassignmentdetail_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_resourceassignmentdetail_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourceassignmentdetail_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourcecategorypricelevel_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_MailboxTrackingFolders", null); }
			set
			{
				// The notifications name the property, so a listener that filters change events by
				// property name has to match this exact string to react to assignments here.
				this.OnPropertyChanging("msdyn_resourcecategorypricelevel_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourcecategorypricelevel_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourcepaytype_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype msdyn_resourcepaytype_MailboxTrackingFolders
		{
			// The getter has no side effects: reading this property raises no notification and
			// leaves RelatedEntities as it was.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_resourcepaytype_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourcepaytype_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourcerequest_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest msdyn_resourcerequest_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_MailboxTrackingFolders", null); }
			set
			{
				// There is no comparison with the current value before the write, so assigning the
				// same msdyn_resourcerequest again still raises both the changing and the changed
				// notice.
				this.OnPropertyChanging("msdyn_resourcerequest_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourcerequest_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// Setting this property and then msdyn_resourcerequirementdetail_MailboxTrackingFolders
		/// stores both entries, because their relationship keys differ even though both point at
		/// regardingobjectid.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourcerequirement_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirement_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirement_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourcerequirementdetail_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_MailboxTrackingFolders
		{
			// Like every getter here, this passes the relationship name rather than the column
			// name, so the column name regardingobjectid alone is not enough to find the related
			// entity.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirementdetail_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirementdetail_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourceterritory_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_MailboxTrackingFolders");
				// The type argument given to SetRelatedEntity matches the property type, so only
				// an msdyn_resourceterritory can be stored through this property.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// The property type, the relationship schema name and the notification strings all use
		/// msdyn_rma as it stands; keep that spelling in all four places when editing.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rma_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rma_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rma_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmaproduct_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_MailboxTrackingFolders
		{
			// The getter and setter pass the same null entity role, so a value written here is
			// found again by this getter under the same key.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// Separate relationship from msdyn_rmareceiptproduct_MailboxTrackingFolders below; each
		/// keeps its own entry in RelatedEntities.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmareceipt_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmareceiptproduct_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_MailboxTrackingFolders", null); }
			set
			{
				// The changing notice is keyed by property name, and it is raised before the
				// stored value changes so a listener can still read the old
				// msdyn_rmareceiptproduct.
				this.OnPropertyChanging("msdyn_rmareceiptproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmasubstatus_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_MailboxTrackingFolders
		{
			// Returns null when nothing was loaded for this relationship, so a missing related
			// msdyn_rmasubstatus is signalled by null and not by an exception.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rolecompetencyrequirement_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_MailboxTrackingFolders", null); }
			set
			{
				// The three steps of this setter run in a fixed order; moving OnPropertyChanged
				// above SetRelatedEntity would announce the change before the new value is stored.
				this.OnPropertyChanging("msdyn_rolecompetencyrequirement_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rolecompetencyrequirement_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_roleutilization_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_roleutilization msdyn_roleutilization_MailboxTrackingFolders
		{
			// Reads only local state: the result reflects what was placed in RelatedEntities for
			// this relationship, not what the server currently holds.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_roleutilization_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_roleutilization_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// msdyn_rtv is used here as it stands; its relationship is distinct from msdyn_rtvproduct
		/// and msdyn_rtvsubstatus below, and each has its own key.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtv_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rtv_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rtv_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtvproduct_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_MailboxTrackingFolders");
				// Each assignment replaces what this relationship holds through SetRelatedEntity;
				// other relationships on the same folder are not touched by this call.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtvsubstatus_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_MailboxTrackingFolders
		{
			// The getter's type argument must match the property type, otherwise the returned
			// entity would not fit msdyn_rtvsubstatus and the code would not compile.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_MailboxTrackingFolders");
			}
		}

		/// <summary>
		/// Like every relationship in this file, this one names regardingobjectid, so all of these
		/// properties describe that single lookup from different entity types.
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_scheduleboardsetting_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting msdyn_scheduleboardsetting_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_scheduleboardsetting_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_scheduleboardsetting_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_schedulingparameter_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter msdyn_schedulingparameter_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_schedulingparameter_MailboxTrackingFolders");
				// The relationship schema name is passed unchanged from the attribute text, so a
				// typo in either place would split reads and writes across two keys.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_schedulingparameter_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_servicetasktype_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype msdyn_servicetasktype_MailboxTrackingFolders
		{
			// Null comes back when nothing has been stored for this relationship, which includes a
			// newly constructed folder that no related entity has been attached to yet.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_servicetasktype_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_servicetasktype_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_shipvia_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_MailboxTrackingFolders", null); }
			set
			{
				// The changing notice comes first, so if SetRelatedEntity throws,
				// OnPropertyChanged is skipped and listeners never get a changed notice for this
				// assignment.
				this.OnPropertyChanging("msdyn_shipvia_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_shipvia_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_systemuserschedulersetting_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_MailboxTrackingFolders
		{
			// No entity role is passed, matching the setter below; giving a role on only one side
			// would make the getter and setter look under different keys.
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_MailboxTrackingFolders", null); }
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_MailboxTrackingFolders");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_taxcode_MailboxTrackingFolders")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcode msdyn_taxcode_MailboxTrackingFolders
		{
			get { return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_MailboxTrackingFolders", null); }
			set
			{
				// The last property follows the same three-step order as the rest; when adding a
				// new relationship, copy this shape and change the type, the schema name and every
				// string together.
				this.OnPropertyChanging("msdyn_taxcode_MailboxTrackingFolders");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_taxcode_MailboxTrackingFolders");
			}
		}

		#endregion

		#endregion

	}
}
