namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'license' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("license")]
	public partial class License : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "license";

		public License() :
				base(EntityLogicalName)
		{
		}
	}
}
