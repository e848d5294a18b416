#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_organizationalunit_pricelevel")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_organizationalunit_pricelevel : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_organizationalunit_pricelevel() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "msdyn_organizationalunit_pricelevel";

		public const int EntityTypeCode = 10103;
		
		#region Events
		
		[method: System.Diagnostics.DebuggerNonUserCode()]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		[method: System.Diagnostics.DebuggerNonUserCode()]
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		[System.Diagnostics.DebuggerNonUserCode()]
		private void OnPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode()]
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		#endregion
		
		/// <summary>
		/// Unique identifier for entity instances
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_organizationalunit_pricelevelid")]
		public System.Nullable<System.Guid> msdyn_organizationalunit_pricelevelId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_organizationalunit_pricelevelid");
			}
		}
		
		[AttributeLogicalNameAttribute("msdyn_organizationalunit_pricelevelid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				base.Id = value;
			}
		}
		
		/// <summary>
		/// Unique identifier for the organizational unit associated with the record.
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_organizationalunitid")]
		public System.Nullable<System.Guid> msdyn_organizationalunitid
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("msdyn_organizationalunitid");
			}
		}
		
		/// <summary>
		/// Unique identifier for the price list associated with the record
		/// </summary>
		[AttributeLogicalNameAttribute("pricelevelid")]
		public System.Nullable<System.Guid> pricelevelid
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("pricelevelid");
			}
		}
		
		/// <summary>
		/// Version Number
		/// </summary>
		[AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		/// <summary>
		/// N:N, 'msdyn_organizationalunit_pricelevel'
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_organizationalunit_pricelevel")]
		public System.Collections.Generic.IEnumerable<msdyn_organizationalunit> msdyn_organizationalunit_pricelevel1
		{
			get
			{
				return this.GetRelatedEntities<msdyn_organizationalunit>("msdyn_organizationalunit_pricelevel", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_organizationalunit_pricelevel1");
				this.SetRelatedEntities<msdyn_organizationalunit>("msdyn_organizationalunit_pricelevel", null, value);
				this.OnPropertyChanged("msdyn_organizationalunit_pricelevel1");
			}
		}
	}
}
#pragma warning restore CS1591
