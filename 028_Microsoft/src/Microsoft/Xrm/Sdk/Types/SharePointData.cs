namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'sharepointdata' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sharepointdata")]
	public partial class SharePointData : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "sharepointdata";

		public SharePointData() :
				base(EntityLogicalName)
		{
		}
	}
}
