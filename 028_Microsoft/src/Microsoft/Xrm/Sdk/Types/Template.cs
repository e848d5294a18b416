namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'template' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("template")]
	public partial class Template : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "template";

		public Template() :
				base(EntityLogicalName)
		{
		}
	}
}
