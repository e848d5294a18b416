namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region UserEntityInstanceData

	/// <summary>
	/// 'userentityinstancedata'.<br />
	/// 
	/// </summary>
	public partial class UserEntityInstanceData : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, 'msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_989e9b1857e24af18787d5143b67523b_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_characteristicreqforteammember_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_characteristicreqforteammember_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_characteristicreqforteammember_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_clientextension_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_clientextension_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_clientextension_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_configuration_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_configuration_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_Configuration msdyn_configuration_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_configuration_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_configuration_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_contactpricelist_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_contactpricelist_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_contactpricelist_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_contractlineinvoiceschedule_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_contractlinescheduleofvalue_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_customerasset_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_customerasset_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_customerasset_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_customerasset_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_dataexport_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_dataexport_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_dataexport_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_dataexport_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_delegation_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_delegation_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_delegation_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_delegation_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_estimate_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimate_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_estimate_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_estimate_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_estimateline_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimateline_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_estimateline_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_estimateline_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_expense_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expense_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_expense_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_expense_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_expensecategory_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensecategory_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_expensecategory_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_expensecategory_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_expensereceipt_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_expensereceipt_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt msdyn_expensereceipt_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_expensereceipt_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_expensereceipt_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fact_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fact_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_fact_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_fact_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldcomputation_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldcomputation_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_fieldcomputation_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_fieldcomputation_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicepricelistitem_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicepricelistitem_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_fieldservicepricelistitem_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_fieldservicepricelistitem_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicesetting_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_fieldservicesetting_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_fieldservicesetting_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicesystemjob_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_fieldservicesystemjob_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob msdyn_fieldservicesystemjob_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_fieldservicesystemjob_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_fieldservicesystemjob_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_findworkevent_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_findworkevent_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_findworkevent_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_findworkevent_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttype_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttype_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_incidenttype_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_incidenttype_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypecharacteristic_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_incidenttypecharacteristic_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_incidenttypecharacteristic_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_incidenttypeproduct_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_incidenttypeproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypeservice_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_incidenttypeservice_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_incidenttypeservice_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservicetask_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_incidenttypeservicetask_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_incidenttypeservicetask_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_incidenttypeservicetask_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_integrationjob_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_integrationjob_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_integrationjob msdyn_integrationjob_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_integrationjob_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_integrationjob_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_integrationjobdetail_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_integrationjobdetail_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail msdyn_integrationjobdetail_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_integrationjobdetail_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_integrationjobdetail_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_inventoryadjustment_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_inventoryadjustment_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_inventoryadjustmentproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventoryjournal_UserEntityInstanceDatas")]
		
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_UserEntityInstanceDatas", null);
			}
			
			set
			{
				OnPropertyChanging("msdyn_inventoryjournal_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_inventoryjournal_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_inventorytransfer_UserEntityInstanceDatas")]

		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_UserEntityInstanceDatas", null);
			}

			set
			{
				OnPropertyChanging("msdyn_inventorytransfer_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_inventorytransfer_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, 'msdyn_invoicefrequency_UserEntityInstanceDatas'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid"), Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_invoicefrequency_UserEntityInstanceDatas")]

		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_UserEntityInstanceDatas
		{
			get
			{
				return GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_UserEntityInstanceDatas", null);
			}

			set
			{
				OnPropertyChanging("msdyn_invoicefrequency_UserEntityInstanceDatas");
				SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_UserEntityInstanceDatas", null, value);
				OnPropertyChanged("msdyn_invoicefrequency_UserEntityInstanceDatas");
			}
		}
	}
	#endregion

	#endregion
}
