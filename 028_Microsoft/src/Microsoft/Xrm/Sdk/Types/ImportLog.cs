namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'importlog' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importlog")]
	public partial class ImportLog : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "importlog";

		public ImportLog() :
				base(EntityLogicalName)
		{
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("errornumber")]
		public int? ErrorNumber
		{
			get
			{
				return this.GetAttributeValue<int?>("errornumber");
			}
			set
			{
				this.SetAttributeValue("errornumber", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("linenumber")]
		public int? LineNumber
		{
			get
			{
				return this.GetAttributeValue<int?>("linenumber");
			}
			set
			{
				this.SetAttributeValue("linenumber", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("headercolumn")]
		public string HeaderColumn
		{
			get
			{
				return this.GetAttributeValue<string>("headercolumn");
			}
			set
			{
				this.SetAttributeValue("headercolumn", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("columnvalue")]
		public string ColumnValue
		{
			get
			{
				return this.GetAttributeValue<string>("columnvalue");
			}
			set
			{
				this.SetAttributeValue("columnvalue", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("errordescription")]
		public string ErrorDescription
		{
			get
			{
				return this.GetAttributeValue<string>("errordescription");
			}
			set
			{
				this.SetAttributeValue("errordescription", value);
			}
		}
	}
}
