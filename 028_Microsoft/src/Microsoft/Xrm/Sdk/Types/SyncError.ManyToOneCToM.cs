namespace Microsoft.Xrm.Sdk.Types
{

	#region Entities

	#region SyncError

	public partial class SyncError : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// N:1, ContractTemplate_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractTemplate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ContractTemplate ContractTemplate_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractTemplate>("ContractTemplate_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ContractTemplate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContractTemplate>("ContractTemplate_SyncErrors", null, value);
				this.OnPropertyChanged("ContractTemplate_SyncErrors");
			}
		}
		
		/// N:1, CustomerAddress_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerAddress_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.CustomerAddress CustomerAddress_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerAddress>("CustomerAddress_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("CustomerAddress_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerAddress>("CustomerAddress_SyncErrors", null, value);
				this.OnPropertyChanged("CustomerAddress_SyncErrors");
			}
		}
		
		/// N:1, CustomerOpportunityRole_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerOpportunityRole_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole CustomerOpportunityRole_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole>("CustomerOpportunityRole_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("CustomerOpportunityRole_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CustomerOpportunityRole>("CustomerOpportunityRole_SyncErrors", null, value);
				this.OnPropertyChanged("CustomerOpportunityRole_SyncErrors");
			}
		}
		
		/// N:1, Discount_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Discount_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Discount Discount_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Discount>("Discount_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Discount_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Discount>("Discount_SyncErrors", null, value);
				this.OnPropertyChanged("Discount_SyncErrors");
			}
		}
		
		/// N:1, DiscountType_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DiscountType_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DiscountType DiscountType_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("DiscountType_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("DiscountType_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DiscountType>("DiscountType_SyncErrors", null, value);
				this.OnPropertyChanged("DiscountType_SyncErrors");
			}
		}
		
		/// N:1, DuplicateRule_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DuplicateRule_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DuplicateRule DuplicateRule_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DuplicateRule>("DuplicateRule_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("DuplicateRule_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DuplicateRule>("DuplicateRule_SyncErrors", null, value);
				this.OnPropertyChanged("DuplicateRule_SyncErrors");
			}
		}
		
		/// N:1, DuplicateRuleCondition_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DuplicateRuleCondition_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DuplicateRuleCondition DuplicateRuleCondition_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DuplicateRuleCondition>("DuplicateRuleCondition_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("DuplicateRuleCondition_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DuplicateRuleCondition>("DuplicateRuleCondition_SyncErrors", null, value);
				this.OnPropertyChanged("DuplicateRuleCondition_SyncErrors");
			}
		}
		
		/// N:1, dynamicproperty_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicproperty_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DynamicProperty dynamicproperty_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicproperty_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_SyncErrors", null, value);
				this.OnPropertyChanged("dynamicproperty_SyncErrors");
			}
		}
		
		/// N:1, dynamicpropertyassociation_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyassociation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation dynamicpropertyassociation_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyassociation_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_SyncErrors", null, value);
				this.OnPropertyChanged("dynamicpropertyassociation_SyncErrors");
			}
		}
		
		/// N:1, dynamicpropertyinstance_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyinstance_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance dynamicpropertyinstance_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyinstance_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_SyncErrors", null, value);
				this.OnPropertyChanged("dynamicpropertyinstance_SyncErrors");
			}
		}
		
		/// N:1, dynamicpropertyoptionsetitem_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyoptionsetitem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem dynamicpropertyoptionsetitem_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyoptionsetitem_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_SyncErrors", null, value);
				this.OnPropertyChanged("dynamicpropertyoptionsetitem_SyncErrors");
			}
		}
		
		/// N:1, Email_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Email_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Email Email_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("Email_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Email_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("Email_SyncErrors", null, value);
				this.OnPropertyChanged("Email_SyncErrors");
			}
		}
		
		/// N:1, EmailServerProfile_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("EmailServerProfile_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.EmailServerProfile EmailServerProfile_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("EmailServerProfile_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("EmailServerProfile_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EmailServerProfile>("EmailServerProfile_SyncErrors", null, value);
				this.OnPropertyChanged("EmailServerProfile_SyncErrors");
			}
		}
		
		/// N:1, Entitlement_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Entitlement_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Entitlement Entitlement_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("Entitlement_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Entitlement_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("Entitlement_SyncErrors", null, value);
				this.OnPropertyChanged("Entitlement_SyncErrors");
			}
		}
		
		/// N:1, entitlementchannel_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementchannel_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.EntitlementChannel entitlementchannel_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementchannel_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_SyncErrors", null, value);
				this.OnPropertyChanged("entitlementchannel_SyncErrors");
			}
		}
		
		/// N:1, EntitlementTemplate_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("EntitlementTemplate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate EntitlementTemplate_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("EntitlementTemplate_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("EntitlementTemplate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("EntitlementTemplate_SyncErrors", null, value);
				this.OnPropertyChanged("EntitlementTemplate_SyncErrors");
			}
		}
		
		/// N:1, entitlementtemplatechannel_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementtemplatechannel_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel entitlementtemplatechannel_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplatechannel_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplateChannel>("entitlementtemplatechannel_SyncErrors", null, value);
				this.OnPropertyChanged("entitlementtemplatechannel_SyncErrors");
			}
		}
		
		/// N:1, Equipment_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Equipment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Equipment Equipment_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("Equipment_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Equipment_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("Equipment_SyncErrors", null, value);
				this.OnPropertyChanged("Equipment_SyncErrors");
			}
		}
		
		/// N:1, ExpiredProcess_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ExpiredProcess_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ExpiredProcess ExpiredProcess_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("ExpiredProcess_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ExpiredProcess_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("ExpiredProcess_SyncErrors", null, value);
				this.OnPropertyChanged("ExpiredProcess_SyncErrors");
			}
		}
		
		/// N:1, ExternalParty_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ExternalParty_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ExternalParty ExternalParty_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalParty>("ExternalParty_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ExternalParty_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalParty>("ExternalParty_SyncErrors", null, value);
				this.OnPropertyChanged("ExternalParty_SyncErrors");
			}
		}
		
		/// N:1, ExternalPartyItem_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ExternalPartyItem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ExternalPartyItem ExternalPartyItem_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalPartyItem>("ExternalPartyItem_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ExternalPartyItem_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ExternalPartyItem>("ExternalPartyItem_SyncErrors", null, value);
				this.OnPropertyChanged("ExternalPartyItem_SyncErrors");
			}
		}
		
		/// N:1, Fax_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Fax_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Fax Fax_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Fax>("Fax_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Fax>("Fax_SyncErrors", null, value);
				this.OnPropertyChanged("Fax_SyncErrors");
			}
		}
		
		/// N:1, Feedback_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Feedback_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Feedback Feedback_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Feedback>("Feedback_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Feedback_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Feedback>("Feedback_SyncErrors", null, value);
				this.OnPropertyChanged("Feedback_SyncErrors");
			}
		}
		
		/// N:1, FieldPermission_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("FieldPermission_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.FieldPermission FieldPermission_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.FieldPermission>("FieldPermission_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("FieldPermission_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.FieldPermission>("FieldPermission_SyncErrors", null, value);
				this.OnPropertyChanged("FieldPermission_SyncErrors");
			}
		}
		
		/// N:1, FieldSecurityProfile_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("FieldSecurityProfile_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.FieldSecurityProfile FieldSecurityProfile_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.FieldSecurityProfile>("FieldSecurityProfile_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("FieldSecurityProfile_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.FieldSecurityProfile>("FieldSecurityProfile_SyncErrors", null, value);
				this.OnPropertyChanged("FieldSecurityProfile_SyncErrors");
			}
		}
		
		/// N:1, Goal_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Goal_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Goal Goal_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Goal>("Goal_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Goal_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Goal>("Goal_SyncErrors", null, value);
				this.OnPropertyChanged("Goal_SyncErrors");
			}
		}
		
		/// N:1, GoalRollupQuery_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("GoalRollupQuery_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.GoalRollupQuery GoalRollupQuery_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.GoalRollupQuery>("GoalRollupQuery_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("GoalRollupQuery_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.GoalRollupQuery>("GoalRollupQuery_SyncErrors", null, value);
				this.OnPropertyChanged("GoalRollupQuery_SyncErrors");
			}
		}
		
		/// N:1, ImportMap_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ImportMap_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.ImportMap ImportMap_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ImportMap>("ImportMap_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ImportMap_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ImportMap>("ImportMap_SyncErrors", null, value);
				this.OnPropertyChanged("ImportMap_SyncErrors");
			}
		}
		
		/// N:1, Incident_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Incident_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Incident Incident_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Incident_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_SyncErrors", null, value);
				this.OnPropertyChanged("Incident_SyncErrors");
			}
		}
		
		/// N:1, IncidentResolution_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("IncidentResolution_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.IncidentResolution IncidentResolution_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentResolution>("IncidentResolution_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("IncidentResolution_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.IncidentResolution>("IncidentResolution_SyncErrors", null, value);
				this.OnPropertyChanged("IncidentResolution_SyncErrors");
			}
		}
		
		/// N:1, Invoice_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Invoice_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Invoice Invoice_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Invoice_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_SyncErrors", null, value);
				this.OnPropertyChanged("Invoice_SyncErrors");
			}
		}
		
		/// N:1, InvoiceDetail_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("InvoiceDetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.InvoiceDetail InvoiceDetail_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("InvoiceDetail_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("InvoiceDetail_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.InvoiceDetail>("InvoiceDetail_SyncErrors", null, value);
				this.OnPropertyChanged("InvoiceDetail_SyncErrors");
			}
		}
		
		/// N:1, KbArticle_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticle_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.KbArticle KbArticle_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("KbArticle_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("KbArticle_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("KbArticle_SyncErrors", null, value);
				this.OnPropertyChanged("KbArticle_SyncErrors");
			}
		}
		
		/// N:1, KbArticleTemplate_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleTemplate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.KbArticleTemplate KbArticleTemplate_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticleTemplate>("KbArticleTemplate_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("KbArticleTemplate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticleTemplate>("KbArticleTemplate_SyncErrors", null, value);
				this.OnPropertyChanged("KbArticleTemplate_SyncErrors");
			}
		}
		
		/// N:1, KnowledgeArticle_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeArticle_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle KnowledgeArticle_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeArticle_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_SyncErrors", null, value);
				this.OnPropertyChanged("KnowledgeArticle_SyncErrors");
			}
		}
		
		/// N:1, KnowledgeArticleIncident_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeArticleIncident_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident KnowledgeArticleIncident_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("KnowledgeArticleIncident_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeArticleIncident_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleIncident>("KnowledgeArticleIncident_SyncErrors", null, value);
				this.OnPropertyChanged("KnowledgeArticleIncident_SyncErrors");
			}
		}
		
		/// N:1, KnowledgeArticleViews_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeArticleViews_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticleViews KnowledgeArticleViews_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleViews>("KnowledgeArticleViews_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeArticleViews_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticleViews>("KnowledgeArticleViews_SyncErrors", null, value);
				this.OnPropertyChanged("KnowledgeArticleViews_SyncErrors");
			}
		}
		
		/// N:1, KnowledgeBaseRecord_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KnowledgeBaseRecord_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_SyncErrors", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_SyncErrors");
			}
		}
		
		/// N:1, Lead_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Lead_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_SyncErrors", null, value);
				this.OnPropertyChanged("Lead_SyncErrors");
			}
		}
		
		/// N:1, LeadAddress_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("LeadAddress_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.LeadAddress LeadAddress_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadAddress>("LeadAddress_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("LeadAddress_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadAddress>("LeadAddress_SyncErrors", null, value);
				this.OnPropertyChanged("LeadAddress_SyncErrors");
			}
		}
		
		/// N:1, LeadToOpportunitySalesProcess_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("LeadToOpportunitySalesProcess_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess LeadToOpportunitySalesProcess_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("LeadToOpportunitySalesProcess_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("LeadToOpportunitySalesProcess_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("LeadToOpportunitySalesProcess_SyncErrors", null, value);
				this.OnPropertyChanged("LeadToOpportunitySalesProcess_SyncErrors");
			}
		}
		
		/// N:1, Letter_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Letter_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Letter Letter_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Letter>("Letter_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Letter_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Letter>("Letter_SyncErrors", null, value);
				this.OnPropertyChanged("Letter_SyncErrors");
			}
		}
		
		/// N:1, List_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("List_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.List List_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("List_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("List_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.List>("List_SyncErrors", null, value);
				this.OnPropertyChanged("List_SyncErrors");
			}
		}
		
		/// N:1, lk_syncerrorbase_createdby
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_syncerrorbase_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_syncerrorbase_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_syncerrorbase_createdby", null);
			}
		}
		
		/// N:1, lk_syncerrorbase_createdonbehalfby
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_syncerrorbase_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_syncerrorbase_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_syncerrorbase_createdonbehalfby", null);
			}
		}
		
		/// N:1, lk_syncerrorbase_modifiedby
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_syncerrorbase_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_syncerrorbase_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_syncerrorbase_modifiedby", null);
			}
		}
		
		/// N:1, lk_syncerrorbase_modifiedonbehalfby
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_syncerrorbase_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_syncerrorbase_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_syncerrorbase_modifiedonbehalfby", null);
			}
		}
		
		/// N:1, Mailbox_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Mailbox_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Mailbox Mailbox_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("Mailbox_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Mailbox_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("Mailbox_SyncErrors", null, value);
				this.OnPropertyChanged("Mailbox_SyncErrors");
			}
		}
		
		/// N:1, MailMergeTemplate_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("MailMergeTemplate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.MailMergeTemplate MailMergeTemplate_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("MailMergeTemplate_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("MailMergeTemplate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.MailMergeTemplate>("MailMergeTemplate_SyncErrors", null, value);
				this.OnPropertyChanged("MailMergeTemplate_SyncErrors");
			}
		}
		
		/// N:1, Metric_SyncErrors
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid"),
		Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Metric_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.Metric Metric_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Metric>("Metric_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Metric_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Metric>("Metric_SyncErrors", null, value);
				this.OnPropertyChanged("Metric_SyncErrors");
			}
		}
	}
	#endregion
}
#endregion
