namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'lookupmapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("lookupmapping")]
	public partial class LookUpMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "lookupmapping";

		public LookUpMapping() :
				base(EntityLogicalName)
		{
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("columnmappingid")]
		public Microsoft.Xrm.Sdk.EntityReference ColumnMappingId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("columnmappingid");
			}
			set
			{
				this.SetAttributeValue("columnmappingid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processcode")]
		public Microsoft.Xrm.Sdk.OptionSetValue ProcessCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("processcode");
			}
			set
			{
				this.SetAttributeValue("processcode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("lookupsourcecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue LookUpSourceCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("lookupsourcecode");
			}
			set
			{
				this.SetAttributeValue("lookupsourcecode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("lookupentityname")]
		public string LookUpEntityName
		{
			get
			{
				return this.GetAttributeValue<string>("lookupentityname");
			}
			set
			{
				this.SetAttributeValue("lookupentityname", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("lookupattributename")]
		public string LookUpAttributeName
		{
			get
			{
				return this.GetAttributeValue<string>("lookupattributename");
			}
			set
			{
				this.SetAttributeValue("lookupattributename", value);
			}
		}
	}
}
