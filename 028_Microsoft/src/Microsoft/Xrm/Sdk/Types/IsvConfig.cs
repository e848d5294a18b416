namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'isvconfig' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("isvconfig")]
	public partial class IsvConfig : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "isvconfig";

		public IsvConfig() :
				base(EntityLogicalName)
		{
		}
	}
}
