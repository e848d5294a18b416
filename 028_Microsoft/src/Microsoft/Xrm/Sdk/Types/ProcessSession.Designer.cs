namespace Microsoft.Xrm.Sdk.Types
{
	
	
	public partial class ProcessSession : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreement_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreement_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementsubstatus_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementsubstatus_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_agreementsubstatus_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_approval_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_approval_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_batchjob_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_batchjob_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_batchjob_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalert_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalertstatus_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingchange_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingchange msdyn_bookingchange_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingchange_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingchange_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingjournal_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal msdyn_bookingjournal_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingjournal_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingjournal_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingrule_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingsetupmetadata_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_bookingsetupmetadata_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingsetupmetadata_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingsetupmetadata_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82 msdyn_bpf_665e73aa18c247d886bfc50499c73b82_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_989e9b1857e24af18787d5143b67523b_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b msdyn_bpf_989e9b1857e24af18787d5143b67523b_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_989e9b1857e24af18787d5143b67523b_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_989e9b1857e24af18787d5143b67523b_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_characteristicreqforteammember_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_characteristicreqforteammember_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_clientextension_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_clientextension_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_configuration_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_Configuration msdyn_configuration_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_configuration_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_configuration_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_contactpricelist_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_contactpricelist_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_contractlineinvoiceschedule_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_contractlineinvoiceschedule_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_contractlinescheduleofvalue_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_contractlinescheduleofvalue_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_customerasset_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_customerasset_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_dataexport_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_dataexport_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_dataexport_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_delegation_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_delegation_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_delegation_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimate_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_estimate_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_estimate_ProcessSession");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_estimateline_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_estimateline_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_estimateline_ProcessSession");
			}
		}
	}
}
#pragma warning restore CS1591
