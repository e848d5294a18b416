namespace Microsoft.Xrm.Sdk.Types
{
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("dataperformance")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class DataPerformance : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public DataPerformance() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "dataperformance";

		public const int EntityTypeCode = 4450;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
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

		[AttributeLogicalName("anyoptimizationapplied")]
		public System.Nullable<bool> AnyOptimizationApplied
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("anyoptimizationapplied");
			}
		}

		[AttributeLogicalName("anyoptimizationavailable")]
		public System.Nullable<bool> AnyOptimizationAvailable
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("anyoptimizationavailable");
			}
		}

		[AttributeLogicalName("component")]
		public string Component
		{
			get
			{
				return this.GetAttributeValue<string>("component");
			}
		}

		[AttributeLogicalName("count")]
		public System.Nullable<int> Count
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("count");
			}
		}
		
		[AttributeLogicalName("dataperformanceid")]
		public System.Nullable<System.Guid> DataPerformanceId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("dataperformanceid");
			}
			set
			{
				this.OnPropertyChanging("DataPerformanceId");
				this.SetAttributeValue("dataperformanceid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("DataPerformanceId");
			}
		}
		
		[AttributeLogicalName("dataperformanceid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.DataPerformanceId = value;
			}
		}

		[AttributeLogicalName("entity")]
		public string Entity
		{
			get
			{
				return this.GetAttributeValue<string>("entity");
			}
		}

		[AttributeLogicalName("estimatedoptimizationimpact")]
		public System.Nullable<decimal> EstimatedOptimizationImpact
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("estimatedoptimizationimpact");
			}
		}

		[AttributeLogicalName("executionperiod")]
		public string ExecutionPeriod
		{
			get
			{
				return this.GetAttributeValue<string>("executionperiod");
			}
		}

		[AttributeLogicalName("lastactionresult")]
		public string LastActionResult
		{
			get
			{
				return this.GetAttributeValue<string>("lastactionresult");
			}
		}

		[AttributeLogicalName("lastoptimizationdate")]
		public System.Nullable<System.DateTime> LastOptimizationDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("lastoptimizationdate");
			}
		}

		[AttributeLogicalName("maxtime")]
		public System.Nullable<decimal> MaxTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("maxtime");
			}
		}

		[AttributeLogicalName("mediantime")]
		public System.Nullable<decimal> MedianTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("mediantime");
			}
		}

		[AttributeLogicalName("mintime")]
		public System.Nullable<decimal> MinTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("mintime");
			}
		}

		[AttributeLogicalName("operation")]
		public string Operation
		{
			get
			{
				return this.GetAttributeValue<string>("operation");
			}
		}

		[AttributeLogicalName("optimizationstatus")]
		public string OptimizationStatus
		{
			get
			{
				return this.GetAttributeValue<string>("optimizationstatus");
			}
		}

		[AttributeLogicalName("optimizationstorage")]
		public System.Nullable<decimal> OptimizationStorage
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("optimizationstorage");
			}
		}

		[AttributeLogicalName("organizationid")]
		public Microsoft.Xrm.Sdk.EntityReference OrganizationId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("organizationid");
			}
		}

		[AttributeLogicalName("realizedoptimizationimpact")]
		public string RealizedOptimizationImpact
		{
			get
			{
				return this.GetAttributeValue<string>("realizedoptimizationimpact");
			}
		}

		[AttributeLogicalName("solution")]
		public string Solution
		{
			get
			{
				return this.GetAttributeValue<string>("solution");
			}
		}

		[AttributeLogicalName("weight")]
		public System.Nullable<decimal> Weight
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("weight");
			}
		}
		
		/// <summary>
		/// N:1, 'lk_dataperformance_organizationid'
		/// </summary>
		[AttributeLogicalName("organizationid")]
		[RelationshipSchemaName("lk_dataperformance_organizationid")]
		public Microsoft.Xrm.Sdk.Types.Organization lk_dataperformance_organizationid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("lk_dataperformance_organizationid", null);
			}
		}
	}
}
