namespace Microsoft.Xrm.Sdk.Types
{
	
	
    /// <summary>
    /// 'processstage'.<br />
    /// 
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    [Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("processstage")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public class ProcessStage : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ProcessStage() : 
                base(EntityLogicalName)
        {
        }
        
		public const string EntityLogicalName = "processstage";
		
		public const int EntityTypeCode = 4724;

		#region Attributes

		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // Override entity property getters/setters to invoke property changing/changed events.
        // The property changing/changed events should be invoked before/after calling the base property setter.

        private void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnPropertyChanging(string propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }


		
		/// <summary>
		/// 'ClientData'.<br />
		/// XML format of the collection of stages within the process.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("clientdata")]
        public string ClientData
        {
			get
			{
				return this.GetAttributeValue<string>("clientdata");
			}
		}


		
		/// <summary>
		/// 'OwnerId'.<br />
		/// Unique identifier of the owner.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
        public Microsoft.Xrm.Sdk.EntityReference OwnerId
        {
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
			}
		}

		
		/// <summary>
		/// 'OwningBusinessUnit'.<br />
		/// Unique identifier for the business unit that owns the record
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
        public System.Nullable<System.Guid> OwningBusinessUnit
        {
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("owningbusinessunit");
			}
		}

		
		/// <summary>
		/// 'PrimaryEntityTypeCode'.<br />
		/// Entity name of the process stage.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("primaryentitytypecode")]
        public string PrimaryEntityTypeCode
        {
			get
			{
				return this.GetAttributeValue<string>("primaryentitytypecode");
			}
			set
			{
				this.OnPropertyChanging("PrimaryEntityTypeCode");
                this.SetAttributeValue("primaryentitytypecode", value);
                this.OnPropertyChanged("PrimaryEntityTypeCode");
            }
		}


		/// <summary>
		/// 'ProcessId'.<br />
		/// Unique identifier of the process.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processid")]
        public Microsoft.Xrm.Sdk.EntityReference ProcessId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("processid");
			}
			set
			{
				this.OnPropertyChanging("ProcessId");
                this.SetAttributeValue("processid", value);
                this.OnPropertyChanged("ProcessId");
            }
		}

		/// <summary>
		/// 'ProcessStageId'.<br />
		/// Unique identifier of the process stage.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processstageid")]
        public System.Nullable<System.Guid> ProcessStageId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("processstageid");
			}
			set
			{
				this.OnPropertyChanging("ProcessStageId");
                this.SetAttributeValue("processstageid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
                this.OnPropertyChanged("ProcessStageId");
            }
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processstageid")]
        public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ProcessStageId = value;
			}
		}
		#endregion
		
		/// <summary>
		/// 'StageCategory'.<br />
		/// Category of the stage.  Used to customize the UI for the process &quot;flows&quot;.  Eg. Lead2Opp has qualification, develop, propose. Product: no category for now.  Ideally this should be (1) edited in app code for the various UI. (2) a subset of the totals &quot;data stages&quot;.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("stagecategory")]
        public Microsoft.Xrm.Sdk.OptionSetValue StageCategory
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("stagecategory");
			}
			set
			{
				this.OnPropertyChanging("StageCategory");
                this.SetAttributeValue("stagecategory", value);
                this.OnPropertyChanged("StageCategory");
            }
		}


		/// <summary>
		/// 'StageName'.<br />
		/// Name of the process stage.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("stagename")]
        public string StageName
        {
			get
			{
				return this.GetAttributeValue<string>("stagename");
			}
			set
			{
				this.OnPropertyChanging("StageName");
                this.SetAttributeValue("stagename", value);
                this.OnPropertyChanged("StageName");
            }
		}


		
		/// <summary>
		/// 'VersionNumber'.<br />
		/// Version number of the processstage.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("versionnumber")]
        public System.Nullable<long> VersionNumber
        {
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}


		#region Relationships

		/// <summary>
		/// 1:N, 'lk_expiredprocess_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_expiredprocess_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ExpiredProcess> lk_expiredprocess_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("lk_expiredprocess_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_expiredprocess_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ExpiredProcess>("lk_expiredprocess_activestageid", null, value);
                this.OnPropertyChanged("lk_expiredprocess_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_leadtoopportunitysalesprocess_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_leadtoopportunitysalesprocess_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess> lk_leadtoopportunitysalesprocess_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("lk_leadtoopportunitysalesprocess_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_leadtoopportunitysalesprocess_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.LeadToOpportunitySalesProcess>("lk_leadtoopportunitysalesprocess_activestageid", null, value);
                this.OnPropertyChanged("lk_leadtoopportunitysalesprocess_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799> lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b> lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82> lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_665e73aa18c247d886bfc50499c73b82_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b> lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_989e9b1857e24af18787d5143b67523b_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3> lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39> lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d> lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid", null, value);
                this.OnPropertyChanged("lk_msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_newprocess_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_newprocess_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.NewProcess> lk_newprocess_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.NewProcess>("lk_newprocess_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_newprocess_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.NewProcess>("lk_newprocess_activestageid", null, value);
                this.OnPropertyChanged("lk_newprocess_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_opportunitysalesprocess_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_opportunitysalesprocess_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess> lk_opportunitysalesprocess_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("lk_opportunitysalesprocess_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_opportunitysalesprocess_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("lk_opportunitysalesprocess_activestageid", null, value);
                this.OnPropertyChanged("lk_opportunitysalesprocess_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_phonetocaseprocess_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_phonetocaseprocess_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess> lk_phonetocaseprocess_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("lk_phonetocaseprocess_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_phonetocaseprocess_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("lk_phonetocaseprocess_activestageid", null, value);
                this.OnPropertyChanged("lk_phonetocaseprocess_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'lk_translationprocess_activestageid'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_translationprocess_activestageid")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.TranslationProcess> lk_translationprocess_activestageid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.TranslationProcess>("lk_translationprocess_activestageid", null);
			}
			set
			{
				this.OnPropertyChanging("lk_translationprocess_activestageid");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.TranslationProcess>("lk_translationprocess_activestageid", null, value);
                this.OnPropertyChanged("lk_translationprocess_activestageid");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_account'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_account")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Account> processstage_account
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Account>("processstage_account", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_account");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Account>("processstage_account", null, value);
                this.OnPropertyChanged("processstage_account");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_appointments'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_appointments")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Appointment> processstage_appointments
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("processstage_appointments", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_appointments");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Appointment>("processstage_appointments", null, value);
                this.OnPropertyChanged("processstage_appointments");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_BookableResource'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_BookableResource")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResource> processstage_BookableResource
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResource>("processstage_BookableResource", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_BookableResource");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResource>("processstage_BookableResource", null, value);
                this.OnPropertyChanged("processstage_BookableResource");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_BookableResourceBooking'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_BookableResourceBooking")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceBooking> processstage_BookableResourceBooking
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("processstage_BookableResourceBooking", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_BookableResourceBooking");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("processstage_BookableResourceBooking", null, value);
                this.OnPropertyChanged("processstage_BookableResourceBooking");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_BookableResourceBookingHeader'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_BookableResourceBookingHeader")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader> processstage_BookableResourceBookingHeader
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("processstage_BookableResourceBookingHeader", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_BookableResourceBookingHeader");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("processstage_BookableResourceBookingHeader", null, value);
                this.OnPropertyChanged("processstage_BookableResourceBookingHeader");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_BookableResourceCharacteristic'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_BookableResourceCharacteristic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic> processstage_BookableResourceCharacteristic
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("processstage_BookableResourceCharacteristic", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_BookableResourceCharacteristic");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("processstage_BookableResourceCharacteristic", null, value);
                this.OnPropertyChanged("processstage_BookableResourceCharacteristic");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_campaignactivities'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_campaignactivities")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignActivity> processstage_campaignactivities
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("processstage_campaignactivities", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_campaignactivities");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignActivity>("processstage_campaignactivities", null, value);
                this.OnPropertyChanged("processstage_campaignactivities");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_campaignresponses'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_campaignresponses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> processstage_campaignresponses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("processstage_campaignresponses", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_campaignresponses");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("processstage_campaignresponses", null, value);
                this.OnPropertyChanged("processstage_campaignresponses");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_campaigns'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_campaigns")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Campaign> processstage_campaigns
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Campaign>("processstage_campaigns", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_campaigns");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Campaign>("processstage_campaigns", null, value);
                this.OnPropertyChanged("processstage_campaigns");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_competitors'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_competitors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Competitor> processstage_competitors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Competitor>("processstage_competitors", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_competitors");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Competitor>("processstage_competitors", null, value);
                this.OnPropertyChanged("processstage_competitors");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_contact'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_contact")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Contact> processstage_contact
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Contact>("processstage_contact", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_contact");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Contact>("processstage_contact", null, value);
                this.OnPropertyChanged("processstage_contact");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_emails'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_emails")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Email> processstage_emails
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("processstage_emails", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_emails");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("processstage_emails", null, value);
                this.OnPropertyChanged("processstage_emails");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_Entitlement'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_Entitlement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Entitlement> processstage_Entitlement
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Entitlement>("processstage_Entitlement", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_Entitlement");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Entitlement>("processstage_Entitlement", null, value);
                this.OnPropertyChanged("processstage_Entitlement");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_faxes'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_faxes")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Fax> processstage_faxes
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("processstage_faxes", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_faxes");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Fax>("processstage_faxes", null, value);
                this.OnPropertyChanged("processstage_faxes");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_incident'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_incident")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Incident> processstage_incident
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Incident>("processstage_incident", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_incident");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Incident>("processstage_incident", null, value);
                this.OnPropertyChanged("processstage_incident");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_invoices'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_invoices")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Invoice> processstage_invoices
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Invoice>("processstage_invoices", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_invoices");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Invoice>("processstage_invoices", null, value);
                this.OnPropertyChanged("processstage_invoices");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_knowledgearticle'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_knowledgearticle")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.KnowledgeArticle> processstage_knowledgearticle
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("processstage_knowledgearticle", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_knowledgearticle");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("processstage_knowledgearticle", null, value);
                this.OnPropertyChanged("processstage_knowledgearticle");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_lead'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_lead")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Lead> processstage_lead
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Lead>("processstage_lead", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_lead");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Lead>("processstage_lead", null, value);
                this.OnPropertyChanged("processstage_lead");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_letters'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_letters")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Letter> processstage_letters
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("processstage_letters", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_letters");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Letter>("processstage_letters", null, value);
                this.OnPropertyChanged("processstage_letters");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_lists'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_lists")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.List> processstage_lists
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.List>("processstage_lists", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_lists");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.List>("processstage_lists", null, value);
                this.OnPropertyChanged("processstage_lists");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_agreement'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_agreement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreement> processstage_msdyn_agreement
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("processstage_msdyn_agreement", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_agreement");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("processstage_msdyn_agreement", null, value);
                this.OnPropertyChanged("processstage_msdyn_agreement");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_agreementbookingsetup'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_agreementbookingsetup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup> processstage_msdyn_agreementbookingsetup
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("processstage_msdyn_agreementbookingsetup", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_agreementbookingsetup");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("processstage_msdyn_agreementbookingsetup", null, value);
                this.OnPropertyChanged("processstage_msdyn_agreementbookingsetup");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_agreementinvoicesetup'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_agreementinvoicesetup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup> processstage_msdyn_agreementinvoicesetup
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("processstage_msdyn_agreementinvoicesetup", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_agreementinvoicesetup");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("processstage_msdyn_agreementinvoicesetup", null, value);
                this.OnPropertyChanged("processstage_msdyn_agreementinvoicesetup");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_expense'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_expense")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_expense> processstage_msdyn_expense
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expense>("processstage_msdyn_expense", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_expense");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expense>("processstage_msdyn_expense", null, value);
                this.OnPropertyChanged("processstage_msdyn_expense");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_iotalert'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_iotalert")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_iotalert> processstage_msdyn_iotalert
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("processstage_msdyn_iotalert", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_iotalert");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("processstage_msdyn_iotalert", null, value);
                this.OnPropertyChanged("processstage_msdyn_iotalert");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_journal'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_journal")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_journal> processstage_msdyn_journal
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_journal>("processstage_msdyn_journal", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_journal");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_journal>("processstage_msdyn_journal", null, value);
                this.OnPropertyChanged("processstage_msdyn_journal");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_project'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_project")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_project> processstage_msdyn_project
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_project>("processstage_msdyn_project", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_project");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_project>("processstage_msdyn_project", null, value);
                this.OnPropertyChanged("processstage_msdyn_project");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_purchaseorder'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_purchaseorder")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder> processstage_msdyn_purchaseorder
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("processstage_msdyn_purchaseorder", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_purchaseorder");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("processstage_msdyn_purchaseorder", null, value);
                this.OnPropertyChanged("processstage_msdyn_purchaseorder");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_purchaseorderbill'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_purchaseorderbill")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill> processstage_msdyn_purchaseorderbill
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("processstage_msdyn_purchaseorderbill", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_purchaseorderbill");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("processstage_msdyn_purchaseorderbill", null, value);
                this.OnPropertyChanged("processstage_msdyn_purchaseorderbill");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_purchaseorderreceipt'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_purchaseorderreceipt")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt> processstage_msdyn_purchaseorderreceipt
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("processstage_msdyn_purchaseorderreceipt", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_purchaseorderreceipt");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("processstage_msdyn_purchaseorderreceipt", null, value);
                this.OnPropertyChanged("processstage_msdyn_purchaseorderreceipt");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_quotebookingsetup'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_quotebookingsetup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup> processstage_msdyn_quotebookingsetup
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("processstage_msdyn_quotebookingsetup", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_quotebookingsetup");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("processstage_msdyn_quotebookingsetup", null, value);
                this.OnPropertyChanged("processstage_msdyn_quotebookingsetup");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_timegroup'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_timegroup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timegroup> processstage_msdyn_timegroup
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("processstage_msdyn_timegroup", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_timegroup");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("processstage_msdyn_timegroup", null, value);
                this.OnPropertyChanged("processstage_msdyn_timegroup");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_timegroupdetail'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_timegroupdetail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail> processstage_msdyn_timegroupdetail
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("processstage_msdyn_timegroupdetail", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_timegroupdetail");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("processstage_msdyn_timegroupdetail", null, value);
                this.OnPropertyChanged("processstage_msdyn_timegroupdetail");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_msdyn_workorder'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_msdyn_workorder")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_workorder> processstage_msdyn_workorder
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("processstage_msdyn_workorder", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_msdyn_workorder");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("processstage_msdyn_workorder", null, value);
                this.OnPropertyChanged("processstage_msdyn_workorder");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_opportunity'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_opportunity")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Opportunity> processstage_opportunity
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Opportunity>("processstage_opportunity", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_opportunity");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Opportunity>("processstage_opportunity", null, value);
                this.OnPropertyChanged("processstage_opportunity");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_phonecalls'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_phonecalls")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PhoneCall> processstage_phonecalls
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("processstage_phonecalls", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_phonecalls");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PhoneCall>("processstage_phonecalls", null, value);
                this.OnPropertyChanged("processstage_phonecalls");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_productpricelevels'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_productpricelevels")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProductPriceLevel> processstage_productpricelevels
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("processstage_productpricelevels", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_productpricelevels");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("processstage_productpricelevels", null, value);
                this.OnPropertyChanged("processstage_productpricelevels");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_products'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_products")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Product> processstage_products
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Product>("processstage_products", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_products");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Product>("processstage_products", null, value);
                this.OnPropertyChanged("processstage_products");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_quotes'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_quotes")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Quote> processstage_quotes
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Quote>("processstage_quotes", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_quotes");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Quote>("processstage_quotes", null, value);
                this.OnPropertyChanged("processstage_quotes");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_recurringappointmentmasters'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_recurringappointmentmasters")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster> processstage_recurringappointmentmasters
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("processstage_recurringappointmentmasters", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_recurringappointmentmasters");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("processstage_recurringappointmentmasters", null, value);
                this.OnPropertyChanged("processstage_recurringappointmentmasters");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_salesliteratures'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_salesliteratures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SalesLiterature> processstage_salesliteratures
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesLiterature>("processstage_salesliteratures", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_salesliteratures");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesLiterature>("processstage_salesliteratures", null, value);
                this.OnPropertyChanged("processstage_salesliteratures");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_salesorders'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_salesorders")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SalesOrder> processstage_salesorders
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesOrder>("processstage_salesorders", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_salesorders");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SalesOrder>("processstage_salesorders", null, value);
                this.OnPropertyChanged("processstage_salesorders");
            }
		}
		
		/// <summary>
		/// 1:N, 'ProcessStage_SyncErrors'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProcessStage_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> ProcessStage_SyncErrors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("ProcessStage_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("ProcessStage_SyncErrors");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("ProcessStage_SyncErrors", null, value);
                this.OnPropertyChanged("ProcessStage_SyncErrors");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_systemusers'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_systemusers")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SystemUser> processstage_systemusers
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemUser>("processstage_systemusers", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_systemusers");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SystemUser>("processstage_systemusers", null, value);
                this.OnPropertyChanged("processstage_systemusers");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_tasks'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_tasks")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Task> processstage_tasks
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("processstage_tasks", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_tasks");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Task>("processstage_tasks", null, value);
                this.OnPropertyChanged("processstage_tasks");
            }
		}
		
		/// <summary>
		/// 1:N, 'processstage_teams'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processstage_teams")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Team> processstage_teams
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Team>("processstage_teams", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_teams");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Team>("processstage_teams", null, value);
                this.OnPropertyChanged("processstage_teams");
            }
		}

		/// <summary>
		/// N:1, 'process_processstage'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("process_processstage")]
		public Microsoft.Xrm.Sdk.Types.Workflow process_processstage
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Workflow>("process_processstage", null);
			}
			set
			{
				this.OnPropertyChanging("process_processstage");
                this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Workflow>("process_processstage", null, value);
                this.OnPropertyChanged("process_processstage");
            }
		}
		#endregion
    }
}
