namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'newprocess' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("newprocess")]
	public partial class NewProcess : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "newprocess";

		public NewProcess() :
				base(EntityLogicalName)
		{
		}
	}
}
