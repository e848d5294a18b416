/*
 * Exposes seven typed navigation properties on a sync error, each reading or writing one related
 * record through the base entity's relationship helpers. Every setter raises the property-changing
 * notice, stores the value, then raises the property-changed notice, so listeners see that event
 * pair around each update.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class SyncError : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// All seven properties map to the same regardingobjectid attribute, so only the
		/// relationship schema name on the next line tells them apart and selects which
		/// relationship the helpers use.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("TransactionCurrency_SyncErrors")]
		public TransactionCurrency TransactionCurrency_SyncErrors
		{
			get
			{
				// The string passed here must match the RelationshipSchemaName above; the null
				// second argument is the same in every getter and setter in this file.
				return GetRelatedEntity<TransactionCurrency>("TransactionCurrency_SyncErrors", null);
			}
			set
			{
				// Raising the changing notice before SetRelatedEntity lets a listener still read
				// the old related record; the changed notice follows once the new value is stored.
				OnPropertyChanging("TransactionCurrency_SyncErrors");
				SetRelatedEntity<TransactionCurrency>("TransactionCurrency_SyncErrors", null, value);
				OnPropertyChanged("TransactionCurrency_SyncErrors");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("TranslationProcess_SyncErrors")]
		public TranslationProcess TranslationProcess_SyncErrors
		{
			get
			{
				return GetRelatedEntity<TranslationProcess>("TranslationProcess_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("TranslationProcess_SyncErrors");
				SetRelatedEntity<TranslationProcess>("TranslationProcess_SyncErrors", null, value);
				OnPropertyChanged("TranslationProcess_SyncErrors");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("UoM_SyncErrors")]
		public UoM UoM_SyncErrors
		{
			get
			{
				return GetRelatedEntity<UoM>("UoM_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("UoM_SyncErrors");
				SetRelatedEntity<UoM>("UoM_SyncErrors", null, value);
				OnPropertyChanged("UoM_SyncErrors");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("UoMSchedule_SyncErrors")]
		public UoMSchedule UoMSchedule_SyncErrors
		{
			get
			{
				return GetRelatedEntity<UoMSchedule>("UoMSchedule_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("UoMSchedule_SyncErrors");
				SetRelatedEntity<UoMSchedule>("UoMSchedule_SyncErrors", null, value);
				OnPropertyChanged("UoMSchedule_SyncErrors");
			}
		}
		
		/// <summary>
		/// Same pattern as the properties above; a copy for a new relationship must keep the name
		/// identical in the attribute, the helper calls and both notices.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("UserQuery_SyncErrors")]
		public UserQuery UserQuery_SyncErrors
		{
			get
			{
				return GetRelatedEntity<UserQuery>("UserQuery_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("UserQuery_SyncErrors");
				SetRelatedEntity<UserQuery>("UserQuery_SyncErrors", null, value);
				OnPropertyChanged("UserQuery_SyncErrors");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("UserQueryVisualization_SyncErrors")]
		public UserQueryVisualization UserQueryVisualization_SyncErrors
		{
			get
			{
				return GetRelatedEntity<UserQueryVisualization>("UserQueryVisualization_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("UserQueryVisualization_SyncErrors");
				SetRelatedEntity<UserQueryVisualization>("UserQueryVisualization_SyncErrors", null, value);
				OnPropertyChanged("UserQueryVisualization_SyncErrors");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid"),
		RelationshipSchemaName("Workflow_SyncErrors")]
		public Workflow Workflow_SyncErrors
		{
			get
			{
				return GetRelatedEntity<Workflow>("Workflow_SyncErrors", null);
			}
			set
			{
				OnPropertyChanging("Workflow_SyncErrors");
				SetRelatedEntity<Workflow>("Workflow_SyncErrors", null, value);
				OnPropertyChanged("Workflow_SyncErrors");
			}
		}
	}
}
