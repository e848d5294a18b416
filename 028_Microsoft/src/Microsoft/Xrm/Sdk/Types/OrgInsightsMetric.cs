namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'orginsightsmetric'.<br />
	/// Organization insights metric
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("orginsightsmetric")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class OrgInsightsMetric : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		public OrgInsightsMetric() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "orginsightsmetric";
		
		public const int EntityTypeCode = 9699;
		
		#region Event

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised when a property on this object is about to change.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Verifies that the `PropertyChanged` event has invocation target and raises it.
		/// </summary>
		/// <param name="propertyName">The name of the property that changed.</param>
		/// <seealso cref="PropertyChanged"/>
		private void OnPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Verifies that the `PropertyChanging` event has invocation target and raises it.
		///  </summary>
		///  <param name="propertyName">The name of the property that is changing.</param>
		///  <seealso cref="PropertyChanging"/>
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		#endregion
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("internalname")]
		public string InternalName
		{
			get
			{
				return this.GetAttributeValue<string>("internalname");
			}
			set
			{
				this.OnPropertyChanging("InternalName");
				this.SetAttributeValue("internalname", value);
				this.OnPropertyChanged("InternalName");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("metrictype")]
		public Microsoft.Xrm.Sdk.OptionSetValue MetricType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("metrictype");
			}
			set
			{
				this.OnPropertyChanging("MetricType");
				this.SetAttributeValue("metrictype", value);
				this.OnPropertyChanged("MetricType");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("name")]
		public string Name
		{
			get
			{
				return this.GetAttributeValue<string>("name");
			}
			set
			{
				this.OnPropertyChanging("Name");
				this.SetAttributeValue("name", value);
				this.OnPropertyChanged("Name");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("orginsightsmetricid")]
		public System.Nullable<System.Guid> OrgInsightsMetricId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("orginsightsmetricid");
			}
			set
			{
				this.OnPropertyChanging("OrgInsightsMetricId");
				this.SetAttributeValue("orginsightsmetricid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("OrgInsightsMetricId");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("orginsightsmetricid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.OrgInsightsMetricId = value;
			}
		}

		/// <summary>
		/// N:1, 'organization_orginsightsmetric'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("organizationid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_orginsightsmetric")]
		public Microsoft.Xrm.Sdk.Types.Organization organization_orginsightsmetric
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("organization_orginsightsmetric", null);
			}
		}
	}
}
