namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'import' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("import")]
	public partial class Import : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "import";

		public Import() :
				base(EntityLogicalName)
		{
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("isimport")]
		public bool? IsImport
		{
			get
			{
				return this.GetAttributeValue<bool?>("isimport");
			}
			set
			{
				this.SetAttributeValue("isimport", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue ModeCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("modecode");
			}
			set
			{
				this.SetAttributeValue("modecode", value);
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
				this.SetAttributeValue("name", value);
			}
		}
	}
}
