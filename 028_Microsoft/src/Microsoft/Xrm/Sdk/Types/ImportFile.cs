namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'importfile' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importfile")]
	public partial class ImportFile : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "importfile";

		public ImportFile() :
				base(EntityLogicalName)
		{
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
				this.SetAttributeValue("name", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("source")]
		public string Source
		{
			get
			{
				return this.GetAttributeValue<string>("source");
			}
			set
			{
				this.SetAttributeValue("source", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("sourceentityname")]
		public string SourceEntityName
		{
			get
			{
				return this.GetAttributeValue<string>("sourceentityname");
			}
			set
			{
				this.SetAttributeValue("sourceentityname", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("targetentityname")]
		public string TargetEntityName
		{
			get
			{
				return this.GetAttributeValue<string>("targetentityname");
			}
			set
			{
				this.SetAttributeValue("targetentityname", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("isfirstrowheader")]
		public bool? IsFirstRowHeader
		{
			get
			{
				return this.GetAttributeValue<bool?>("isfirstrowheader");
			}
			set
			{
				this.SetAttributeValue("isfirstrowheader", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("enableduplicatedetection")]
		public bool? EnableDuplicateDetection
		{
			get
			{
				return this.GetAttributeValue<bool?>("enableduplicatedetection");
			}
			set
			{
				this.SetAttributeValue("enableduplicatedetection", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("datadelimitercode")]
		public Microsoft.Xrm.Sdk.OptionSetValue DataDelimiterCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("datadelimitercode");
			}
			set
			{
				this.SetAttributeValue("datadelimitercode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("fielddelimitercode")]
		public Microsoft.Xrm.Sdk.OptionSetValue FieldDelimiterCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("fielddelimitercode");
			}
			set
			{
				this.SetAttributeValue("fielddelimitercode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("filetypecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue FileTypeCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("filetypecode");
			}
			set
			{
				this.SetAttributeValue("filetypecode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("importmapid")]
		public Microsoft.Xrm.Sdk.EntityReference ImportMapId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("importmapid");
			}
			set
			{
				this.SetAttributeValue("importmapid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("importid")]
		public Microsoft.Xrm.Sdk.EntityReference ImportId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("importid");
			}
			set
			{
				this.SetAttributeValue("importid", value);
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

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("content")]
		public string Content
		{
			get
			{
				return this.GetAttributeValue<string>("content");
			}
			set
			{
				this.SetAttributeValue("content", value);
			}
		}
	}
}
